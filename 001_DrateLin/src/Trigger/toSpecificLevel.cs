/*
 * Trigger that leaves the current level on contact. It stops pad one's vibration, freezes the
 * player and cuts off its collisions. It then moves to the level number stored in the editor
 * trigger's Tag and unlocks that level.
 */
#region Using Directives

using DrateLin.Actor;
using DrateLin.Actor.Players;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ToMapEditor.Selectable.Trigger;
using ToMapEditor.Selectable.Physicobject;

#endregion Using Directives


namespace DrateLin.Trigger
{
    class toSpecificLevel : TriggerGeneric
    {
        #region Constructors
        public toSpecificLevel(Texture2D sprite, Rectangle prim, Game g)
            :
            base(sprite, prim, g)
        {
        }

        public toSpecificLevel(ToMapEditor.Selectable.Trigger.TriggerGeneric t, Game g)
            :base(t,g)
        {
        }
        public toSpecificLevel(TriggerShape t, Game g)
            : base(t, g)
        {
            
        }
        #endregion Constructors

        public override void onCollide(GameObject po)
        {
            m_game.LevelContainer.switchCaretaker(1);
            GamePad.SetVibration(PlayerIndex.One, 0, 0);

            Player player = m_game.LevelContainer.getPlayer();
            player.m_currentCheckpoint = null;
            player.po.m_canMove = false;
            player.cSolver.m_collidWith = ToMapEditor.Selectable.COLLID_WITH.NONE;
            player.po.m_State = PlayerStates.ACTIVATE;
            int level;
            if (int.TryParse(EditorTrigger.Tag, out level))
            {
                // NextLevel runs before the unlock and before the level time is set to -1, so that
                // value lands on whichever level context is current after the switch.
                m_game.NextLevel(level,false);
                this.m_game.GameSaveData.UnlockLevel(level);
                m_game.GameContext.CurrentLevelContext.m_currentLevelTime = -1;
            }
            else
            {
                // A failed TryParse leaves level at 0, so a non-numeric tag unlocks level 0
                // without changing the level.
                this.m_game.GameSaveData.UnlockLevel(level);
            }
            
       }
    }
}
