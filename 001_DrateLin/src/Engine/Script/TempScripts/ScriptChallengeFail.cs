/*
 * Plays a failed-challenge cutscene as a chain of steps, each started by Sleep with a delay and
 * the next method. Start freezes the player, queues group 1000, leaves dark vision if needed and
 * fades. Part2 puts the camera on the "PNJpos" world tag and Part3 fades back. Part4 makes the
 * dyer shout and sets the end flags. Part4_2 and Part4_3 pan the camera and move it near the
 * player, and Part5 restores vision and camera and removes the dyer.
 */
using DrateLin.Actor;
using DrateLin.Actor.Gameobject;
using ToMapEditor.Selectable;

namespace DrateLin.Engine.Script.TempScripts
{
    public class ScriptChallengeFail : BaseScript
    {
        /// <summary>
        /// The tag position is read in Start and reused by later steps; it stays (0, 0) if "PNJpos"
        /// is missing.
        /// </summary>
        int x = 0;
        int y = 0;
        /// <summary>
        /// Records whether Start switched vision, so Part5 switches it back.
        /// </summary>
        bool switchView = false;
        public override void Start()
        {
            // Once ChallengeEnded is 1, as Part4 sets it, a later failure does not replay the
            // cutscene.
            if (m_owner.m_manager.GetGlobalVariable("ChallengeEnded") == 1f)
                return;

            m_owner.m_manager.Game.LevelContainer.getPlayer().FreezeControl = 8000;

            m_owner.m_manager.Game.LevelContainer.m_remoteLoadGroup.Add(1000);

            m_owner.m_manager.Game.Camera.m_onGameCinematic = true;
            if (this.m_owner.m_manager.Game.GameContext.vision == Vision_Layer.DARK)
            {
                this.switchView = true;
                this.m_owner.m_manager.Game.LevelContainer.switchVision();
            }
            

            m_owner.m_manager.getWorldTagposition("PNJpos", ref x, ref y);

            this.m_owner.m_manager.fadeEFFect("1", "500", "0");
            // Waits 50 past the 500 fade before moving the camera.
            this.Sleep(500 + 50, this.Part2);
        }
        private void Part2()
        {
            m_owner.m_manager.Game.Camera.m_Zoom = 1.0f;
            m_owner.m_manager.Game.Camera.m_ExpectedZoom = 1.0f;
            m_owner.m_manager.Game.Camera.State = CameraState.CINEMATIC;
            // Camera coordinates use the tag's y negated, as Part4_3 does with the player's
            // position.
            m_owner.m_manager.Game.Camera.m_shakeRealposition = new Microsoft.Xna.Framework.Vector2(x, -y);
            m_owner.m_manager.Game.Camera.Position = new Microsoft.Xna.Framework.Vector2(x, -y);
            m_owner.m_manager.Game.Camera.TargetCinematic = new Microsoft.Xna.Framework.Vector2(x, -y);
            this.Sleep(500, this.Part3);
        }
        private void Part3()
        {

            this.m_owner.m_manager.fadeEFFect("0", "500", "1");
            this.Sleep(500, this.Part4);
        }
        private void Part4()
        {
            Actor.PNJ.DyerChallenge dy = this.m_owner.m_manager.GetObjectByName("dyer") as Actor.PNJ.DyerChallenge;
            if (dy != null)
            {
                dy.lockCollision();
                dy.forceChangeState(Actor.PNJ.dyerChallengeStat.SHOUT);
            }
            m_owner.m_manager.SetGlobalVariable("ChallengeEnded", 1f);
            m_owner.m_manager.SetGlobalVariable("PNJKilled", 1f);
            DrateLin.Controller.Draft d = m_owner.m_manager.Game.LevelContainer.getDraftByName("PNJDraft");
            if (d != null)
            {
                d.m_Activable = true;
            }
            this.Sleep(5000, Part4_2);
        }


        private void Part4_2()
        {
            m_owner.m_manager.playMusicFX("Environnement", "Camera", true);
            m_owner.m_manager.Game.Camera.startPosition = new Microsoft.Xna.Framework.Vector2(x, -y);
            m_owner.m_manager.Game.Camera.travelTime = 1;
            m_owner.m_manager.Game.Camera.m_currentTravelTime = 0;
            // Pans from the tag to a point 2048 less in camera y, with travelTime 1.
            m_owner.m_manager.Game.Camera.TargetCinematic = new Microsoft.Xna.Framework.Vector2(x, - y - 2048);
            m_owner.m_manager.fadeEFFect("1", "1000", "0");


        
            this.Sleep(1000, this.Part4_3);
        }

        private void Part4_3()
        {
            this.m_owner.m_manager.fadeEFFect("0", "500", "1");
            // Example: a player at (300, 200) gives a camera position of (300, 600) after the 800
            // offset, and a cinematic target of (300, 200).
            Microsoft.Xna.Framework.Vector2 target = m_owner.m_manager.Game.LevelContainer.getPlayer().gameposition * new Microsoft.Xna.Framework.Vector2(1, -1);
            target += new Microsoft.Xna.Framework.Vector2(0, 800);
            m_owner.m_manager.Game.Camera.Position = target;
            m_owner.m_manager.Game.Camera.m_shakeRealposition = target;
            m_owner.m_manager.Game.Camera.startPosition = target;
            m_owner.m_manager.Game.Camera.travelTime = 1;
            m_owner.m_manager.Game.Camera.m_currentTravelTime = 0;
            target -= new Microsoft.Xna.Framework.Vector2(0, 400);
            m_owner.m_manager.Game.Camera.TargetCinematic = target;
            m_owner.m_manager.Game.Camera.MvtSpeed = 10;
            this.Sleep(200, this.Part5);
        
        }
        private void Part5()
        {
            
            Actor.PNJ.DyerChallenge dy = this.m_owner.m_manager.GetObjectByName("dyer") as Actor.PNJ.DyerChallenge;
            
            if (this.switchView)
            {
                this.m_owner.m_manager.Game.LevelContainer.switchVision();
            }
            m_owner.m_manager.Game.Camera.State = CameraState.NORMAL;
            m_owner.m_manager.Game.Camera.m_onGameCinematic = false;
           

            // The dyer is looked up again after the waits and is only flagged for removal.
            if (dy != null)
            {
                dy.po.ToRemove = true;

            }
            this.ended = true;
        }
    }
}
