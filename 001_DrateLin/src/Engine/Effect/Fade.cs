/*
 * Moves the subtile shader's fadeTime linearly from m_startValue to m_endValue over m_fadeTime
 * milliseconds, then removes itself from the EffectManager.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using DrateLin.Engine.Shader;
using DrateLin.Engine.Shader.Shaders;
using ToMapEditor.Selectable;

namespace DrateLin.Engine.Effect
{
    class Fade : ToMapEffect
    {
        public int m_startValue;
        public int m_fadeTime;
        public int m_endValue;
        public float m_blackValue;
        public float m_blackTimer;

        public override void initialise(EffectManager e)
        {
            base.initialise(e);
            m_blackValue = m_startValue;
            m_blackTimer = 0;
            m_freezeUpdate = false;
        }

        public override void update(GameTime dt)
        {
            base.update(dt);
            // The value is computed before the timer advances, so the first update yields
            // m_startValue. With start 1, end 0, m_fadeTime 500 and m_blackTimer 250, the result
            // is 0.5. With m_fadeTime 0, the first update computes 0/0 as a float, which is NaN.
            m_blackValue = m_startValue + (m_blackTimer / m_fadeTime) * (m_endValue - m_startValue);
            // TimeSpan.Milliseconds is only the millisecond part (0 to 999) of the frame time.
            m_blackTimer += dt.ElapsedGameTime.Milliseconds;
            if (m_blackTimer > m_fadeTime)
            {
                // The clamp affects only the stored timer; setParams still sends the value
                // computed above this frame.
                m_blackTimer = m_fadeTime;
                m_freezeUpdate = false;
                effectManager.removeEffect(this);
            }
            setParams();
        }

        public override void setParams()
        {
            TexQuadRenderer texQuadRenderer = effectManager.Rendermanager.TexQuadRenderer;
            subtileVision subtile = effectManager.Rendermanager.ShaderManager.getShader("subtile") as subtileVision;
            if (subtile != null)
            {
                subtile.fadeTime = m_blackValue;
            }
        }

        public override void reset()
        {
            base.reset();
        }
    }
}
