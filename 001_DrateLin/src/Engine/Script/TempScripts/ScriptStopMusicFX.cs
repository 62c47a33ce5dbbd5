/*
 * Stops the music effect named by the second argument; with fewer than two arguments it returns
 * without setting ended.
 */
using System.Linq;

namespace DrateLin.Engine.Script.TempScripts {
    class ScriptStopMusicFX :BaseScript
    {
        public override void Start ()
        {
            if (args.Count() < 2)
            {
                return;
            }
            
            m_owner.m_manager.StopMusicFX(args[1]);
            
            ended = true;
        }
    }
}
