/*
 * Pauses the challenge for a float parsed from the second argument; if that argument is missing or
 * unparsable, no pause is made, but the script still ends.
 */
namespace DrateLin.Engine.Script.TempScripts
{
    public class ScriptSetChallengePause:BaseScript
    {
        public override void Start()
        {
            if (args.Length > 1)
            {
                float b = 0;
                if (float.TryParse(args[1], out b))
                {
                    this.m_owner.m_manager.pauseChallenge(b);
                }
            }

            this.ended = true;
        }
    }
}
