/*
 * Calls ActivatePhase on every BossElectri in the manager's "popa" list and ends at once. The
 * as-cast yields null for other types, so they are skipped.
 */
using DrateLin.Actor.Enemies.Boss;

namespace DrateLin.Engine.Script.TempScripts
{
    class ScriptBossNylsActivation : BaseScript
    {
        public override void Start()
        {
            foreach (var item in m_owner.m_manager.GetListByName("popa"))
	        {
                BossElectri electri = item as BossElectri;
                if(electri != null)
                {
                    electri.ActivatePhase();
                }
	        }
            ended = true;
        }
    }
}
