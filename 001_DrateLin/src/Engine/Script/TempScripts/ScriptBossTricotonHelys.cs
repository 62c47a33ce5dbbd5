/*
 * Timed boss script: Start plays the boss01_bullepop particle with args[1], then Sleep runs part2
 * after 4000 ms, which may spawn args[1].
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using DrateLin.Actor.Enemies.Boss;
namespace DrateLin.Engine.Script.TempScripts
{
    class ScriptBossTricotonHelys : BaseScript
    {
        public override void Start()
        {
          var boss =m_owner.m_manager.Game.LevelContainer.getObjectByName("boss") as BossTricoton;
            m_owner.m_manager.AddParticle("boss01_bullepop",args[1]);
            Sleep(4000, part2);
            return;
        }

        void part2()
        {
            var boss =m_owner.m_manager.Game.LevelContainer.getObjectByName("boss") as BossTricoton;
            if (boss != null)
            {
                // With a boss present, the spawn needs it in the BAD state and a Helys count of
                // zero; with no boss found, it spawns unconditionally.
                if (boss.m_state == BossState.BAD && m_owner.m_manager.getHelysCount() == 0)
                    m_owner.m_manager.SpawnActor(args[1], 0);
            }
            else
            {
                m_owner.m_manager.SpawnActor(args[1], 0);
            }

            ended = true;
        }
    }
}
