/*
 * While a player is in this trigger, sets colliding to true on every gameCacheObjet in the level
 * whose name matches the trigger's Tag. The lookup repeats on each collideUpdate call, and nothing
 * here sets those flags back to false.
 */
using System.Collections.Generic;
using DrateLin.Actor;
using DrateLin.Actor.Enemies;
using DrateLin.Actor.Players;
using DrateLin.Controller;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using DrateLin.Actor.Gameobject;
using ToMapEditor.Selectable.Trigger;

namespace DrateLin.Trigger
{
    class gameInnerTrigger: TriggerGeneric
    {
        public gameInnerTrigger(Texture2D sprite, Rectangle prim, Game g)
            : base(sprite, prim, g)
        {
        }



        public gameInnerTrigger(ToMapEditor.Selectable.Trigger.TriggerGeneric t, Game g): base (t, g)
            
        {
            
        }
        public gameInnerTrigger(TriggerShape t, Game g)
            : base(t, g)
        {

        }
        public override void collideUpdate()
        {
           
            if (!colliding)
                return;

            // Objects other than players in the trigger do nothing, and matching objects of other
            // types are skipped.
            if (m_CurrentGo is Player)
            {
                List<GameObject> list = m_game.LevelContainer.getObjectsByName(EditorTrigger.Tag);
                foreach (GameObject go in list)
                {
                    if (go as gameCacheObjet != null)
                        (go as gameCacheObjet).colliding = true;
                }
            }
        }
    }
}
