/*
 * If the level's object named boss is a BossLyft, calls its ScriptUpdateIa, then finishes.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ToMapEditor.Selectable;
using DrateLin;
using DrateLin.Trigger;
using DrateLin.Actor;
using DrateLin.Actor.Enemies.Boss;

namespace DrateLin.Engine.Script.TempScripts
{
    class ScriptBossLyftIa : BaseScript
    {
        public override void Start()
        {
            BossLyft bossLyft = m_owner.m_manager.Game.LevelContainer.getObjectByName("boss") as BossLyft;
            // Any other object, or no object, is ignored; ended is still set.
            if (bossLyft != null)
                bossLyft.ScriptUpdateIa();
            ended = true;
        }
    }
}
