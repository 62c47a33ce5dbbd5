using System.Linq;
using DrateLin.Actor.Enemies.Boss;

namespace DrateLin.Engine.Script.TempScripts
{
    /// <summary>
    /// Tells the boss named "boss" which phase starts: args[1] is the value handed to
    /// BossTrilab.onInitPhase. Without the boss or a number, nothing happens but the script ends.
    /// </summary>
    class ScriptBossTrilabInitialisation : BaseScript
    {
        public override void Start()
        {
            BossTrilab boss = m_owner.m_manager.GetObjectByName("boss") as BossTrilab;
            int phase;
            if (boss != null && args.Count() > 1 && int.TryParse(args[1], out phase))
            {
                boss.onInitPhase(phase);
            }
            ended = true;
        }
    }
}
