
/*
 * Runs a timed cinematic as a chain of Sleep callbacks. Start queues remote load group 1000,
 * zeroes the challenge speed, freezes player control and centres the camera on the "PNJpos" world
 * tag. After 5000 the camera pans away and the screen fades. After 1100 the camera jumps near the
 * player, and after 200 it fades back. After another 200 group 1000 is killed and the camera
 * returns to normal. ended is set only in the last step.
 */
namespace DrateLin.Engine.Script.TempScripts
{
    public class ScriptStartChallenge:BaseScript
    {
        /// <summary>
        /// Hold the tag position from Start for fin2, because the Sleep callbacks take no
        /// arguments.
        /// </summary>
        int x = 0, y = 0;
        
        public override void Start()
        {
            m_owner.m_manager.Game.LevelContainer.m_remoteLoadGroup.Add(1000);
            m_owner.m_manager.Game.LevelContainer.challengeSpeed = 0;
           
            // The chained waits total 5000 + 1100 + 200 + 200 = 6500.
            m_owner.m_manager.Game.LevelContainer.getPlayer().FreezeControl = 5100;
            m_owner.m_manager.getWorldTagposition("PNJpos", ref x, ref y);
            
            m_owner.m_manager.Game.Camera.State = CameraState.CINEMATIC;
            m_owner.m_manager.Game.Camera.m_onGameCinematic = true;
            // The camera uses the tag's y negated. Position, shake position and target are all set
            // to that same point.
            m_owner.m_manager.Game.Camera.m_shakeRealposition = new Microsoft.Xna.Framework.Vector2(x, -y);
            m_owner.m_manager.Game.Camera.Position = new Microsoft.Xna.Framework.Vector2(x, -y);
            m_owner.m_manager.Game.Camera.TargetCinematic = new Microsoft.Xna.Framework.Vector2(x, -y );
            Sleep(5000, fin2);
            
        }        
        private void fin2()
        {
            m_owner.m_manager.Game.Camera.startPosition = new Microsoft.Xna.Framework.Vector2(x, -y);
            m_owner.m_manager.Game.Camera.travelTime = 1;
            m_owner.m_manager.Game.Camera.m_currentTravelTime = 0;
            // The pan runs from the tag point to a point 2048 lower in Y, with travel restarted by
            // resetting m_currentTravelTime to 0.
            m_owner.m_manager.Game.Camera.TargetCinematic = new Microsoft.Xna.Framework.Vector2(x, -y - 2048);
            m_owner.m_manager.fadeEFFect("1", "1000", "0");
            m_owner.m_manager.playMusicFX("Environnement", "Camera", true);
            Sleep(1100, Fin2_2);
        }
        private void Fin2_2()
        {
            // The player position gets the same Y flip. A player at (100, 300) gives (100, -300),
            // then +800 gives (100, 500), and the target becomes (100, 100).
            Microsoft.Xna.Framework.Vector2 pos = m_owner.m_manager.Game.LevelContainer.getPlayer().gameposition * new Microsoft.Xna.Framework.Vector2(1, -1);
            pos += new Microsoft.Xna.Framework.Vector2(0, 800);

            m_owner.m_manager.Game.Camera.Position = pos;
            m_owner.m_manager.Game.Camera.m_shakeRealposition = pos;

            m_owner.m_manager.Game.Camera.startPosition = pos;
            m_owner.m_manager.Game.Camera.travelTime = 1;
            m_owner.m_manager.Game.Camera.m_currentTravelTime = 0;

            pos -= new Microsoft.Xna.Framework.Vector2(0, 400);
            m_owner.m_manager.Game.Camera.TargetCinematic = pos;
            
            m_owner.m_manager.Game.Camera.MvtSpeed = 10;
            Sleep(200, Fin2_3);
        }
        private void Fin2_3()
        {
            m_owner.m_manager.fadeEFFect("0", "200", "1");          
            Sleep(200, Fin2_4);
        }
        private void Fin2_4()
        {
            // Removes group 1000, which Start queued, before the camera leaves cinematic mode.
            m_owner.m_manager.Game.LevelContainer.killGroup(1000);
            m_owner.m_manager.Game.Camera.State = CameraState.NORMAL;            
            m_owner.m_manager.Game.Camera.m_onGameCinematic = false;
            ended = true;
        }
        public void fin1()
        {
        }
    }
}
