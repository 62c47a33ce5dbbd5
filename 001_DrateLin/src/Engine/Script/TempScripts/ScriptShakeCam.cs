/*
 * Two script steps that act through the owning script's manager and then mark themselves ended:
 * one starts a camera shake, the other spawns a challenge's exit group and breaks its cages.
 */
using DrateLin.Actor;
using DrateLin.Actor.Gameobject;

namespace DrateLin.Engine.Script.TempScripts
{
    public class ScriptShakeCam : BaseScript
    {
        public override void Start()
        {
            // Defaults are passed as strings; positional args 1-3 override curve, amplitude and
            // duration, and args[0] is unused here.
            string curve = "5";
            string amplitude = "75";
            string timeDuring = "5000";
            if (args.Length>1)
            {
                curve = args[1];
            }
            if (args.Length > 2)
            {
                amplitude = args[2];
            }
            if (args.Length > 3)
            {
                timeDuring = args[3];
            }

            m_owner.m_manager.shakeEffect(curve, amplitude, timeDuring);
            ended = true;
        }
    }

    public class ScriptEndChallengeGeneric : BaseScript
    {
        public override void Start()
        {
            //spawn the real exit
            m_owner.m_manager.SpawnGroup(10);
            //Close the shape
            m_owner.m_manager.removeShape("EndShape");
            // With PNJKilled at 1, the cages stay intact and ended is not set.
            if (m_owner.m_manager.GetGlobalVariable("PNJKilled") == 1f)
            {
                return;
            }
            //break all the cages
            foreach (GameObject go in m_owner.m_manager.GetListByName("PNJBreakable"))
            {
                gameBreakable gmObj = go as gameBreakable;
                if (gmObj != null)
                {
                    gmObj.m_mustBreak = true;
                }
             }
            ended = true;    
        }
    }
}
