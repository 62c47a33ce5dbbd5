/*
 * Ends a bonus level in three timed steps: a fade with music, then a second fade, then ending the
 * level and saving its data.
 */
using DrateLin.Actor.Enemies.Boss;
using System;
using System.Linq;

namespace DrateLin.Engine.Script.TempScripts
{
    class ScriptEndBonusLevel : BaseScript
    {
        public override void Start()
        {
            m_owner.m_manager.fadeEFFect("1","2000","0");
            m_owner.m_manager.playMusic();
            Sleep(2050, new Action(changelevel));


       
        }

        public void changelevel()
        {
            // Needs args[1] as the next level id. With fewer args the chain stops here without
            // scheduling the next step.
            if (args.Count() < 2)
            {
                return;
            }
            m_owner.m_manager.fadeEFFect("0","50","1");
            Sleep(50,new Action(changelevel2));
        }

        public void changelevel2()
        {
            int nextLvlId =0;
            // An id that does not parse falls back to level 0, so "abc" ends into level 0.
            if(int.TryParse(args[1],out nextLvlId))
            {
                m_owner.m_manager.EndCurrentLevel(nextLvlId, true);
            }
            else
            {
                m_owner.m_manager.EndCurrentLevel(0, true);
            }
            m_owner.m_manager.Game.GameSaveData.SaveLevelData(m_owner.m_manager.Game.m_levelId, m_owner.m_manager.Game.LevelContainer.getWorldId(), m_owner.m_manager.Game.LevelContainer);
            ended = true;

        }
    }
}
