/*
 * Script command that kills each rotor named in the arguments after the first, then marks itself
 * ended.
 */
namespace DrateLin.Engine.Script.TempScripts
{
    // suppression des rotors
    //kill:RotorName:RotorName2
    public class ScriptKillRotor : BaseScript
    {
        public override void Start()
        {
            for (int i = 1; i < args.Length; i++)
            {
                m_owner.m_manager.killRotor(args[i]);
            }

            ended = true;
        }
    }

}
