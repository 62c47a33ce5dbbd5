/*
 * Unlocks the achievement whose number is the second script argument. With fewer than two
 * arguments it returns without ending; an argument that does not parse still ends the script, but
 * unlocks nothing.
 */
using System;
using System.Linq;
using DrateLin.Engine.Script;

namespace DrateLin.Engine.Script.TempScripts
{
    class ScriptUnlockAchievment : BaseScript
    {
        public override void Start()
        {
            if (args.Count() < 2)
            {
                return;
            }
            int achievm = 0;
            if (int.TryParse(args[1], out achievm))
            {
                m_owner.m_manager.UnlockAchievment(achievm);
            }
            ended = true;
        }
    }
}
