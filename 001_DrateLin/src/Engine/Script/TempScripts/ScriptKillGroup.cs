using System.Linq;

namespace DrateLin.Engine.Script.TempScripts
{
    /// <summary>
    /// Takes the group numbered args[1] out of the level (its objects can be spawned again).
    /// Like SpawnGroup, a negative or unparsable id does nothing but the script still ends.
    /// </summary>
    class ScriptKillGroup : BaseScript
    {
        public override void Start()
        {
            int id;
            if (args.Count() > 1 && int.TryParse(args[1], out id) && id > -1)
            {
                m_owner.m_manager.KillGroup(id);
            }
            ended = true;
        }
    }
}
