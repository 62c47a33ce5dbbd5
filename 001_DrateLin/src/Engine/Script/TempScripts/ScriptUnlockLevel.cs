/*
 * Unlocks, in the save data, the level whose id is the second script argument. ended is set only
 * when parsing succeeds, so a missing or non-numeric argument leaves the script unfinished.
 */
using System;
using System.Linq;
using DrateLin.Engine.Script;

namespace DrateLin.Engine.Script.TempScripts
{
    class ScriptUnlockLevel : BaseScript
    {
        public override void Start()
        {
            if (args.Count() < 2)
            {
                return;
            }
            int levelId = 0;
            if (int.TryParse(args[1], out levelId))
            {
                m_owner.m_manager.Game.GameSaveData.UnlockLevel(levelId);
                ended = true;
            }
        }
    }
}
