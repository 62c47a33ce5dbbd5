/*
 * Calls onChoc on every object named "popa" that is a BossElectri, then marks the script ended
 * within the same Start call.
 */
using DrateLin.Actor;
using DrateLin.Actor.Enemies.Boss;

namespace DrateLin.Engine.Script.TempScripts
{
    class ScriptBossNylsChoc : BaseScript
    {
        public override void Start()
        {
            foreach (GameObject g in m_owner.m_manager.GetListByName("popa"))
            {
                BossElectri be = g as BossElectri;
                if (be != null)
                {
                    be.onChoc();
                }
            }
            this.ended = true;
            
        }
    }
}
