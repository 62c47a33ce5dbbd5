/*
 * Runs a one-shot scripted fade: the optional second, third and fourth arguments replace the
 * start, duration and tint strings (defaults "1", "500", "0"), which reach the manager unparsed,
 * and the script ends immediately.
 */
namespace DrateLin.Engine.Script.TempScripts
{
    class ScriptFadeEffect:BaseScript
    {
        public override void Start()
        {


            string start = "1";
            string duration = "500";
            string tint = "0";
            if (args.Length > 1)
            {
                start = args[1];
            }

            if (args.Length > 2)
            {
                duration = args[2];
            }

            if (args.Length > 3)
            {
                tint = args[3];
            }

            m_owner.m_manager.fadeEFFect(start, duration, tint);
            
            ended = true;
        }
    }
}
