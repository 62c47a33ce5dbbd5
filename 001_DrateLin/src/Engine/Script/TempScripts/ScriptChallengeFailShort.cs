/*
 * Plays a short timed camera sequence, with each step scheduling the next through Sleep. After 350
 * it fades out. After 200 more it fades back in and starts a one-second camera travel near the
 * player. After a further 200 it returns the camera to normal play and marks the script ended.
 */
using Microsoft.Xna.Framework;

using DrateLin.Engine.Script;

namespace DrateLin.Engine.Script.TempScripts
{
    class ScriptChallengeFailShort : BaseScript
    {
        /// <summary>
        /// When true, Part5 toggles the level vision before handing back the camera. It starts
        /// false.
        /// </summary>
        bool switchView = false;

        override public void Start()
        {
            Sleep(350, Part2);
        }

        private void Part2()
        {
            this.m_owner.m_manager.fadeEFFect("1", "200", "0");
            Sleep(200, Part4_3);

        }

        private void Part4_3()
        {
            this.m_owner.m_manager.fadeEFFect("0", "500", "1");
           
            // The player's Y is negated. The start point is 800 past it and the target 400 past
            // it, so a player at (100, 50) gives start (100, 750) and target (100, 350).
            Vector2 startPosition = this.m_owner.m_manager.Game.LevelContainer.getPlayer().gameposition * new Vector2(1, -1);
            Vector2 endPosition = startPosition;
            startPosition += new Vector2(0, 800);

            // The position, the shake position and the travel start are all set to the same point,
            // so the travel begins from there.
            this.m_owner.m_manager.Game.Camera.Position = startPosition;
            this.m_owner.m_manager.Game.Camera.m_shakeRealposition = startPosition;
            this.m_owner.m_manager.Game.Camera.startPosition = startPosition;
            this.m_owner.m_manager.Game.Camera.travelTime = 1;
            this.m_owner.m_manager.Game.Camera.m_currentTravelTime = 0;
            endPosition += new Vector2(0, 400);
            this.m_owner.m_manager.Game.Camera.TargetCinematic = endPosition;
            this.m_owner.m_manager.Game.Camera.MvtSpeed = 10;
            Sleep(200,Part5);

        }

        private void Part5()
        {
            if(switchView){
                this.m_owner.m_manager.Game.LevelContainer.switchVision();
            }
            // Gives the camera back to the NORMAL state and clears the cinematic flag before the
            // script is marked ended.
            this.m_owner.m_manager.Game.Camera.State = CameraState.NORMAL;
            this.m_owner.m_manager.Game.Camera.m_onGameCinematic = false;

            ended = true;
        }
    }
}
