using ToMapEditor.Selectable.Physicobject;
using ToMapEditor.Selectable;
using DrateLin;
using DrateLin.Actor;
using DrateLin.Actor.Players;
using Box2D.net;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DrateLin.Engine.Shader;
using DrateLin.Engine.Physic.ContactSolver;
using DrateLin.Engine;
using Microsoft.Xna.Framework.Input;

using ToMapEditor.Selectable.Trigger;
using DrateLin.Engine.UI;

namespace DrateLin.Trigger
{
    /// <summary>
    /// Triggger OOF permettant de gerer la fin d'un niveau lorsque le joueur entre dans cette trigger
    /// </summary>
    class EndLevelTrigger : TriggerGeneric
    {
        /// <summary>
        /// Constructeur
        /// </summary>
        /// <param name="sprite"></param>
        /// <param name="prim"></param>
        /// <param name="g"></param>
        public EndLevelTrigger(Texture2D sprite, Rectangle prim, Game g)
            : base(sprite, prim, g)
        {
        }

        /// <summary>
        /// Constructeur
        /// </summary>
        /// <param name="t"></param>
        /// <param name="g"></param>
        public EndLevelTrigger(ToMapEditor.Selectable.Trigger.TriggerGeneric t, Game g)
            : base(t, g)
        {
        }

        /// <summary>
        /// constructeur
        /// </summary>
        /// <param name="t"></param>
        /// <param name="g"></param>
        public EndLevelTrigger(ToMapEditor.Selectable.Trigger.TriggerShape t, Game g)
            : base(t, g)
        {
        }

        /// <summary>
        /// Ce declanche lorsque un gameobject entre dans le trigger, a ce moment la on void
        /// les donnes de niveaux dans le GameSaveData charge ce niveau par la suite
        /// </summary>
        /// <param name="po">le gameobject qui rentre dans le collider du trigger</param>
        public override void onCollide(DrateLin.Actor.GameObject po)
        {
            if (!(po is Player))
                return;
            //on repasse sur le niveau principal du LC (qui charge le menu)
            m_game.LevelContainer.switchCaretaker(1);
            // The tag holds the level number to unlock; a non-numeric tag leaves the level without
            // a score screen, though the caretaker switch above has already happened.
            int i;
            if (!int.TryParse(EditorTrigger.Tag, out i)) //this shouldn't happen, actually
                return;
            else
            {
                // Level sounds and shakes are stopped before the score screen is filled so none
                // carry over into it.
                m_game.AudioEngine.stopAllFX();
                m_game.EffectManager.stopAllShake();
                //on mets a jour l'affichage du niveau dans le scoreManager
                m_game.UiManager.m_scoreUI.prepareScoreData(m_game.GameSaveData.getLevelSaveData(m_game.LevelContainer.m_levelId,true), i);
                m_game.UiManager.m_scoreUI.PnjsavedFirstTime = m_game.GameSaveData.PnjSavedFirstTime;
                // challengeSucces is copied here because the level container is switched away
                // afterwards.
                m_game.UiManager.m_scoreUI.justSavePnj = m_game.LevelContainer.challengeSucces;
                //on debloque les niveaux dans le sauvegarde
                m_game.GameSaveData.UnlockLevel(i);

                //on sauvegarde le niveau
                m_game.GameSaveData.SaveLevelData(m_game.LevelContainer.m_levelId, m_game.LevelContainer.getWorldId(), m_game.LevelContainer);
                // The leaderboard gets the running total score from the current level context, not
                // the saved data.
                m_game.storeLBData(m_game.LevelContainer.m_levelId, m_game.GameContext.CurrentLevelContext.m_currentTotalScore);
                m_game.writeEndLEvelData(i);
            }
            //on stop la musique
            m_game.AudioEngine.StopMusic();
            //on met la musique
            m_game.AudioEngine.PlayMusic("Monde_01", "End_level");
            //particule blur pour eclaircir les alentour
            m_game.ScriptManager.BlurEFFect(true);
            //on arrete le son du joueur
            Player p = m_game.LevelContainer.getPlayer();
            // Looping swim and state sounds would otherwise keep playing under the end-level
            // music.
            p.StopSound("Flyn_swim");
            p.stopStateSounds();

            //arret du player 
            p.stopAllEmitters();
            // Clearing the checkpoint, movement, collisions and state together locks the player in
            // place so nothing can respawn or move it during the score screen.
            p.m_currentCheckpoint = null;
            p.po.m_canMove = false;
            p.cSolver.m_collidWith = COLLID_WITH.NOTHING;
            p.po.m_State = PlayerStates.LOCK;
            // The game state changes last, once the player is fully frozen.
            m_game.GameContext.GameState = DrateLin.Engine.GameState.SCORE_LEVEL;
        }
    }
}
