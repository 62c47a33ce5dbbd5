/*
 * Script command that removes the shape named by its second argument, then ends at once.
 */
namespace DrateLin.Engine.Script.TempScripts
{
    public class ScriptKillShape : BaseScript
    {
        public override void Start()
        {
            m_owner.m_manager.removeShape(args[1]);
            ended = true;
        }

    }
}
