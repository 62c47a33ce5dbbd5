/*
 * Looks up the level object named "boss" and, if it is a BossLyft, calls ScriptUpdateHalfIa on it.
 * The script ends after one Start whether or not the boss was found.
 */
using DrateLin.Engine.Script;
using DrateLin.Actor.Enemies.Boss;

namespace DrateLin.Engine.Script.TempScripts
{
    class ScriptBossLyftHalfIa : BaseScript
    {
        public override void Start()
        {
            BossLyft boss = m_owner.m_manager.Game.LevelContainer.getObjectByName("boss") as BossLyft;
            if (boss != null)
            {
                boss.ScriptUpdateHalfIa();
            }
            ended = true;
        }
    }
}
