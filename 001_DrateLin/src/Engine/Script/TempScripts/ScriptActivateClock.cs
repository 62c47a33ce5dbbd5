/*
 * Sets the shaderSpeed of three backgrounds found by name to 0.5, 1.0 and 0.1, and finishes within
 * the same Start call.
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
using DrateLin.Engine;
using DrateLin.Engine.Background;
using DrateLin.Actor.Enemies.Boss;

namespace DrateLin.Engine.Script.TempScripts
{
    class ScriptActivateClock : BaseScript
    {
        public override void Start()
        {
            GameBackground bg = m_owner.m_manager.getBackgroundByName("horloge006.png");
            // A background the manager does not find is skipped; the others are still set.
            if (bg != null)
            {
                bg.m_EditorBg.shaderSpeed = 0.5f;
            }

            bg = m_owner.m_manager.getBackgroundByName("horloge005.png");
            if (bg != null)
            {
                bg.m_EditorBg.shaderSpeed = 1.0f;
            }

            bg = m_owner.m_manager.getBackgroundByName("horloge004");
            if (bg != null)
            {
                bg.m_EditorBg.shaderSpeed = 0.1f;
            }
            // ended is set unconditionally, so the script never runs past Start.
            ended = true;
        }
    }
}
