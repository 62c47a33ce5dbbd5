/*
 * Looks up the level object named "boss" and, only if it is a BossTricoton, restarts its attack
 * mode. The script marks itself ended inside Start whether or not the boss was found.
 */
using System.Collections.Generic;
using DrateLin.Actor.Enemies.Boss;

namespace DrateLin.Engine.Script.TempScripts
{
    public class ScriptRestartBossPhase:BaseScript
    {
        public override void Start()
        {
            BossTricoton boss = m_owner.m_manager.Game.LevelContainer.getObjectByName("boss") as BossTricoton;
            if (boss != null)
            {
                boss.restartAttackMode();
                if (m_owner.m_manager.Game.LevelContainer.getWorldTag("bgtokill")!=null)
                {
                    m_owner.m_manager.Game.LevelContainer.m_worldtags.Remove("bgtokill");
                    // Camera bounds are recomputed only when the "bgtokill" tag existed and has
                    // just been removed from m_worldtags.
                    m_owner.m_manager.Game.Camera.m_boundinglevel = m_owner.m_manager.Game.LevelContainer.GetBoundingLevel();
                }
            }
            ended = true;
        }
    }
}
