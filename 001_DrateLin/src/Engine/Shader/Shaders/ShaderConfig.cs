/*
 * Per-sprite shader settings: a tint, a pow level and a luminance.
 */
using Microsoft.Xna.Framework.Graphics;

namespace DrateLin.Engine.Shader.Shaders
{
    public struct ShaderConfig
    {
        public Color m_spriteTeinte;
        public float m_spritePow_level;
        public float m_spriteLum;
    }
}
