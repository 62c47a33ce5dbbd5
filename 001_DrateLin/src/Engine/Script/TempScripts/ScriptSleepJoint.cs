/*
 * Slows the joint named in args[1] to a speed of 0.01 for the time given in args[2], then restores
 * the saved speed and ends. With fewer than three arguments it does nothing and does not set
 * ended.
 */
namespace DrateLin.Engine.Script.TempScripts
{
    public class ScriptSleepJoint : BaseScript
    {
        private float m_savedJointSpeed = 0;

        public override void Start()
        {
            if (args.Length > 2)
            {
                m_savedJointSpeed = m_owner.m_manager.getJointSpeed(args[1]);
                int timeout = 0;
                int.TryParse(args[2],out timeout);
                m_owner.m_manager.setJointSpeed(args[1], 0.01f);
                Sleep(timeout, Part2);
            }
        }

        private void Part2()
        {
            m_owner.m_manager.setJointSpeed(args[1], m_savedJointSpeed);
            ended = true;
        }
    }
}
