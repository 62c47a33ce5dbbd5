/*
 * Finds the object named "boss" and, if it is a BossLyft, resets its position; the script ends
 * either way.
 */
using DrateLin.Actor.Enemies.Boss;
using DrateLin.Actor.Enemies;

namespace DrateLin.Engine.Script.TempScripts
{
    class ScriptResetBossPosition : BaseScript
    {
        public override void Start()
        {
            BossLyft boss = m_owner.m_manager.Game.LevelContainer.getObjectByName("boss") as BossLyft;
            if (boss != null)
            {
                boss.resetBossPosition();
            }
            ended = true;
        }
    }
}
