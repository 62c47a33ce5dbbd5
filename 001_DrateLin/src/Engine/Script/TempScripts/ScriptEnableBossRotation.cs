/*
 * A one-shot script that looks up the level object named boss and, if it is a BossLyft, starts its
 * rotation. The script ends at once either way.
 */
using ToMapEditor.Selectable;
using Microsoft.Xna.Framework.Input;
using ToMapEditor.Selectable.Physicobject;
using DrateLin.Engine;
using Microsoft.Xna.Framework;
using DrateLin.Actor.Enemies.Boss;

namespace DrateLin.Engine.Script.TempScripts
{
    class ScriptEnableBossRotation : BaseScript
    {


        public override void Start()
        {
            BossLyft l=m_owner.m_manager.Game.LevelContainer.getObjectByName("boss") as BossLyft ;
            
            if (l != null)
            {
                l.startBossRotation();
            }
            ended = true;
        }
    }
}
