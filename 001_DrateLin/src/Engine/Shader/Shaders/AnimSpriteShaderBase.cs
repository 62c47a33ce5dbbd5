/*
 * Drives animated sprites with the "normal" technique. After the base parameters it pushes the
 * animation rate, the frame counts and the age, so callers set these fields before SetParams.
 */
using Microsoft.Xna.Framework;
using ToMapEditor.Selectable;

namespace DrateLin.Engine.Shader.Shaders
{
    class AnimSpriteShaderBase : ShaderBase
    {
        public float m_animRate = 0f;
        public Vector2 m_frameCount;
        public float m_age = 0f;

        public AnimSpriteShaderBase():base()
        {
            m_defaultTechniqueName = "normal";
        }

        public override void SetParams()
        {
            base.SetParams();
            m_effect.Parameters["anim_speed"].SetValue(m_animRate);
            m_effect.Parameters["frame_number"].SetValue(m_frameCount);
            m_effect.Parameters["m_age"].SetValue(m_age);
        }
    }
}
