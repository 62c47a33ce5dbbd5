/*
 * Looks up the object named boss. If it is a BossGarbage, the script starts the phase given by
 * args[1] and ends; otherwise it returns without ending.
 */
using DrateLin.Actor.Enemies.Boss;
namespace DrateLin.Engine.Script.TempScripts
{
    class ScriptBossFinalActive : BaseScript
    {
        public override void Start()
        {
            BossGarbage m_boss = m_owner.m_manager.GetObjectByName("boss") as BossGarbage;

            if (m_boss ==  null)
            {
                return;
            }

            m_boss.StartPhase(args[1]);
            ended = true;
        }
    }
}
