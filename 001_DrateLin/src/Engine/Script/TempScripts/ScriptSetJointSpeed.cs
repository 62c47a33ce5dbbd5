/*
 * Sets a named joint's speed from a percentage argument, then ends.
 */
namespace DrateLin.Engine.Script.TempScripts
{

    public class ScriptSetJointSpeed : BaseScript
    {
        public override void Start()
        {
            // Needs a name in args[1] and a percent in args[2]. With fewer args the script only
            // ends.
            if(args.Length > 2)
            {
                int percent = 0;
                //args[1] = name , args[2] = speed
                int.TryParse(args[2],out percent);
                // The percent becomes a fraction: "50" gives 0.5, and a failed parse leaves 0.
                m_owner.m_manager.setJointSpeed(args[1],(percent/100f));
            }
            ended = true;
        }
    }
}
