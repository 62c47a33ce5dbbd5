/*
 * Shader wrapper defaulting to the "Textured" technique, whose SetParams pushes apparitionTimer
 * into the effect's "apparition" parameter before the base parameters are set.
 */
using Microsoft.Xna.Framework.Graphics;

namespace DrateLin.Engine.Shader.Shaders
{
    class ShaderApparitionTelecran : ShaderBase
    {
        public float apparitionTimer;

        public ShaderApparitionTelecran()
        {
            m_defaultTechniqueName = "Textured";
        }

        public override void SetParams()
        {
            m_effect.Parameters["apparition"].SetValue(apparitionTimer);
            base.SetParams();
        }
    }
}
