/*
 * Drives a scripted wake-up for three named objects, Hoova, Frigor and Pixus, when the parent is a
 * Flyn. Start schedules waitsing, which polls every 30 ms through Sleep. When the special jump is
 * pressed near the object named by the second argument while it shows "classic_static_sol",
 * waitsing plays the animation given by the remaining arguments and spends a wing. Once all three
 * objects show a wake-up animation, the chain ending then changeLevel runs with one-second gaps:
 * fade out, save and score the level, and switch to the score screen. The Active flag, shared with
 * Stop, tells whether a poll is still pending.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DrateLin.Actor;
using DrateLin.Actor.Players;
using ToMapEditor.Selectable.Physicobject;
using DrateLin.Actor.Gameobject;
using ToMapEditor.Selectable;
using Microsoft.Xna.Framework;

namespace DrateLin.Engine.Script.TempScripts
{
    class ScriptSingWithDyerCo : BaseScript
    {
        /// <summary>
        /// True while waitsing is still polling; cleared when an activation happens or Stop runs.
        /// </summary>
        private bool Active;

        override public void Start()
        {
            // With a parent that is not a Flyn, nothing is scheduled and ended stays false.
            GameObject gameObj = this.m_owner.m_parent as GameObject;
            if (gameObj is Flyn)
            {
                this.Sleep(30, this.waitsing);
                return;
            }
        }

        /// <summary>
        /// One poll step: it either activates the target or reschedules itself, so the script lives
        /// through a chain of 30 ms sleeps.
        /// </summary>
        public void waitsing()
        {
            Flyn flyn = this.m_owner.m_parent as Flyn;
            this.Active = true;
            if (flyn != null)
            {
                // Activation needs the special jump pressed, at least three arguments, a found
                // target and its "classic_static_sol" animation, checked in that order.
                if (flyn.SpecialJumpDown())
                {
                    if (args.Count() < 3)
                    {
                        return;
                    }


                    GameObject activableObject = this.m_owner.m_manager.GetObjectByName(args[1]);
                    if (activableObject != null)
                    {
                        if (activableObject.m_apm.GetCurrentAnimationName().CompareTo("classic_static_sol") == 0)
                        {

                            // Arguments from index 2 on form the animation list, so for args [cmd,
                            // "Pixus", a, b] prepareAnim gets [a, b].
                            List<string> strListeArgs = new List<string>();
                            for (int i = 2; i < this.args.Count(); i++)
                            {
                                strListeArgs.Add(this.args[i]);
                            }
                            this.m_owner.m_manager.Game.GameContext.CurrentLevelContext.m_currentLevelWings--;
                            activableObject.prepareAnim(strListeArgs, true);
                            // checkOther returns true only when it has just scheduled ending
                            // because the other two are awake; the script must then stay alive
                            // until changeLevel, so ended becomes false. Otherwise the script
                            // finishes here.
                            ended = !checkOther(args[1]);
                            Active = false;
                            timer = 500;
                            // The particle named after the target plus "Ticule" is removed once
                            // the target is activated, if it exists.
                            EnvironnementParticle ep = this.m_owner.m_manager.GetObjectByName(args[1]+"Ticule") as EnvironnementParticle;
                            if(ep!=null)
                            {
                                ep.killMe();
                            }
                        }
                    }
                }
            }

            // Active is still true only when no activation happened during this step.
            if (Active)
            {
                if (AllAwake())
                {
                    Sleep(1000, ending);
                    return;
                }

                // The polling ends with ended set as soon as the target itself is awake, even if
                // the other two are not.
                GameObject activableObject = this.m_owner.m_manager.GetObjectByName(args[1]);
                if (!checkWakeUp(activableObject))
                    Sleep(30, waitsing);
                else
                    ended = true;
                

            }
        }
        
        /// <summary>
        /// True only when all three named objects show a wake-up animation.
        /// </summary>
        private bool AllAwake()
        {
            GameObject hoova = m_owner.m_manager.GetObjectByName("Hoova");
            GameObject frigor = m_owner.m_manager.GetObjectByName("Frigor");
            GameObject pixus = m_owner.m_manager.GetObjectByName("Pixus");
            return  checkWakeUp(frigor) && checkWakeUp(pixus) && checkWakeUp(hoova);
        }

        /// <summary>
        /// Checks the two objects other than p; if both are awake it schedules ending after 1000 ms
        /// and returns true. For an unknown name it returns false and schedules nothing.
        /// </summary>
        private bool checkOther(string p)
        {
            GameObject hoova = m_owner.m_manager.GetObjectByName("Hoova");
            GameObject frigor = m_owner.m_manager.GetObjectByName("Frigor");
            GameObject pixus = m_owner.m_manager.GetObjectByName("Pixus");
            switch (p)
            {
                case "Hoova":
                    if (checkWakeUp(frigor) && checkWakeUp(pixus))
                    {
                        Sleep(1000, ending); return true;
                    }
                    break;
                case "Frigor":
                    if (checkWakeUp(hoova) && checkWakeUp(pixus))
                    {
                        Sleep(1000, ending); return true;
                    }
                    break;
                case "Pixus":
                    if (checkWakeUp(hoova) && checkWakeUp(frigor))
                    {
                        Sleep(1000, ending); return true;
                    }
                    break;
            }

            return false;
        }

        /// <summary>
        /// Fades to black over 1000 ms, giving the fade time to finish before changeLevel runs one
        /// second later.
        /// </summary>
        private void ending()
        {
            m_owner.m_manager.gatherLevelData();
            m_owner.m_manager.fadeEFFect("1", "1000", "0");
            Sleep(1000, changeLevel);
        }

        private void changeLevel()
        {
            // Sound and camera shakes are stopped before the score data is built and the state
            // moves to SCORE_LEVEL.
            m_owner.m_manager.Game.AudioEngine.StopAll();
            m_owner.m_manager.Game.EffectManager.stopAllShake();
            m_owner.m_manager.Game.UiManager.m_scoreUI.prepareScoreData(
                        m_owner.m_manager.Game.GameSaveData.getLevelSaveData(
                        m_owner.m_manager.Game.LevelContainer.m_levelId, true), 81);

            m_owner.m_manager.UnlockAchievment(4);
            m_owner.m_manager.Game.writeEndLEvelData(49);
            m_owner.m_manager.Game.GameSaveData.SaveLevelData(49, 5, m_owner.m_manager.Game.LevelContainer);

            m_owner.m_manager.Game.storeLBData(m_owner.m_manager.Game.LevelContainer.m_levelId, m_owner.m_manager.Game.GameContext.CurrentLevelContext.m_currentTotalScore);

            m_owner.m_manager.Game.GameContext.GameState = GameState.SCORE_LEVEL;
        }

        /// <summary>
        /// Writes the object's name and animation to the console, then matches "classic_reveil" or
        /// "classic_static_reveil" exactly.
        /// </summary>
        private bool checkWakeUp(GameObject obj)
        {
            Console.WriteLine("ob: " + ((Selectable)obj.po).name + ".. anim: " + obj.m_apm.GetCurrentAnimationName());
            return obj.m_apm.GetCurrentAnimationName().CompareTo("classic_reveil") == 0 || obj.m_apm.GetCurrentAnimationName().CompareTo("classic_static_reveil") == 0;
        }

        /// <summary>
        /// Ends the script only while a poll is pending; once an activation has cleared Active, a
        /// pending ending chain is left to run.
        /// </summary>
        override public void Stop()
        {
            if (this.Active)
            {
                this.Active = false;
                this.ended = true;
            }
        }

        /// <summary>
        /// Spawns a 64x64 bubble particle that flies from a fixed point near the top-left of the
        /// view toward target, then spends a wing, plays its sound and particle effect, and links
        /// the bubble to the slot named after target plus "Slot" when one exists.
        /// </summary>
        public void sendBulle(GameObject target)
        {
            PhysicObject b = m_owner.m_manager.Game.LevelContainer.createPhysicObject(
                new Microsoft.Xna.Framework.Rectangle(0, 0, 64, 64), "collectible.png");
            BulleParticleActor p = new BulleParticleActor(b, m_owner.m_manager.Game.LevelContainer, m_owner.m_manager.Game.Camera);

            p.po.m_canMove = true;

            GameCamera gc = m_owner.m_manager.Game.Camera;

            // Converts a screen offset of (150, 125) pixels into world space: the camera position
            // with y flipped, minus half the game area in world units, plus the offset divided by
            // zoom. At zoom 2, area 1280x720 and camera (100, 50): (100, -50) - (320, 180) + (75,
            // 62.5) = (-145, -167.5).
            Vector2 camerapos = gc.Position * (new Vector2(1, -1)) - gc.GameAreaSize / (2.0f * gc.m_Zoom) + new Vector2(150, 125) / gc.m_Zoom;
            m_owner.m_manager.Game.LevelContainer.AddObject(p, 0);
            p.m_orientation = camerapos - target.GetCenterPosition();
            // Normalize is skipped for a zero vector, because normalizing zero length gives NaN
            // components.
            if (p.m_orientation != Vector2.Zero)
            {
                p.m_orientation = Vector2.Normalize(camerapos - target.GetCenterPosition());
            }
            p.startpos = target.GetCenterPosition();
            p.target = camerapos;
            p.m_isGoingtoFlyn = true;
            // These final assignments decide the flight: it starts at the view point, ends at
            // target's center, and is not marked as going to Flyn.
            p.startpos = camerapos;
            p.target = target.GetCenterPosition();
            p.m_isGoingtoFlyn = false;
            m_owner.m_manager.playMusicFX("Environnement", "Flotteurs_out",true);
            m_owner.m_manager.Game.LevelContainer.GameContext.CurrentLevelContext.m_currentLevelWings--;
            m_owner.m_manager.Game.ParticleManager.PlayParticle("bulle_out", new Vector2(135, 110), null, 0, 3);
            B2Slot slot = m_owner.m_manager.GetObjectByName(((Selectable)(target.po)).name + "Slot") as B2Slot;
            if (slot != null)
                p.slot = slot;
            p.force = 40;

        }
    }
}
