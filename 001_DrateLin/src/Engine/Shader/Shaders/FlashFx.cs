/*
 * Effect wrapper that picks the "habitants" technique by default and sets no parameters beyond the
 * base ones.
 */
using DrateLin.Engine.Shader;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace DrateLin.Engine.Shader.Shaders
{
    class FlashFX : ShaderBase
    {
        public FlashFX()
            : base()
        {
            m_defaultTechniqueName = "habitants";
        }

        public override void SetParams()
        {
            base.SetParams();
        }
    }
}
