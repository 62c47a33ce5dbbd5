/*
 * Starts a shake effect with three fixed string arguments and marks the script finished at once.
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
    public class ScriptBigShake : BaseScript
    {
        public override void Start()
        {
            // The arguments are text and are handed to shakeEffect as written.
            m_owner.m_manager.shakeEffect("15", "150", "150000");
            ended = true;
        }

    }
}
