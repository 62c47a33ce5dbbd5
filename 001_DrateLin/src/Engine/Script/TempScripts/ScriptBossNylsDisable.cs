/*
 * Passes args[1], parsed as a bool, to Disable on every BossElectri named "popa", then ends at
 * once.
 */
using System;
using System.Linq;
using DrateLin.Actor;
using DrateLin.Actor.Enemies.Boss;

namespace DrateLin.Engine.Script.TempScripts
{
    class ScriptBossNylsDisable : BaseScript
    {
        public override void Start()
        {
            if (args.Count() < 2)
                return;
            foreach (GameObject g in m_owner.m_manager.GetListByName("popa"))
            {
                BossElectri be = g as BossElectri;
                bool result = false;
                if (be != null)
                {
                    // bool.TryParse leaves result false for any text other than true or false,
                    // ignoring case.
                    bool.TryParse(args[1],out result);
                    be.Disable(result);
                }
            }
            this.ended = true;
        }
    }
}
