/*
 * Background shader wrapper holding five preset looks, each a tint colour, a power level and a
 * luminosity. The constructor fills the preset list. Whichever preset is placed in
 * m_currentShaderConfig is pushed to the effect by SetParams, after the base parameters.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace DrateLin.Engine.Shader.Shaders
{
    public class backgroundBGShader : ShaderBase
    {
        /// <summary>
        /// Presets in insertion order, so index 0 is the warm tint with power 3 and luminosity 1.3,
        /// and index 4 is the near-white tint with power 5.
        /// </summary>
        public List<ShaderConfig> m_ShaderConfigList;

        /// <summary>
        /// The constructor never assigns this, so callers must set it, for instance to an entry of
        /// m_ShaderConfigList, before SetParams runs.
        /// </summary>
        public ShaderConfig m_currentShaderConfig;

        public backgroundBGShader()
        {
            m_defaultTechniqueName = "normal";

            m_ShaderConfigList = new List<ShaderConfig>();
            ShaderConfig a = new ShaderConfig();
            a.m_spriteTeinte = new Color(0.93f, 0.83f, 0.7f, 1.0f);
            a.m_spritePow_level = 3f;
            a.m_spriteLum = 1.3f;
            m_ShaderConfigList.Add(a);

            ShaderConfig b = new ShaderConfig();
            b.m_spriteTeinte = new Color(0.94f, 0.96f, 0.8f, 1f);
            b.m_spritePow_level = 4.5f;
            b.m_spriteLum = 0.8f;
            m_ShaderConfigList.Add(b);
            

            ShaderConfig c = new ShaderConfig();
            c.m_spriteTeinte = new Color(0.84f, 0.87f, 1.0f, 1f);
            c.m_spritePow_level = 1.8f;
            c.m_spriteLum = 1.1f;
            m_ShaderConfigList.Add(c);

            ShaderConfig d = new ShaderConfig();
            d.m_spriteTeinte = new Color(0.7f, 0.8f, 0.75f, 1f);
            d.m_spritePow_level = 2f;
            d.m_spriteLum = 1.2f;
            m_ShaderConfigList.Add(d);

            ShaderConfig e = new ShaderConfig();
            e.m_spriteTeinte = new Color(0.95f, 0.95f, 0.97f, 1f);
            e.m_spritePow_level = 5f;
            e.m_spriteLum = 0.8f;
            m_ShaderConfigList.Add(e);
        }

        public override void SetParams()
        {
             base.SetParams();

             // The tint goes to the effect as a Vector4 with components in 0..1, so (0.93, 0.83,
             // 0.7, 1) reaches "teinte" unchanged.
             m_effect.Parameters["teinte"].SetValue(m_currentShaderConfig.m_spriteTeinte.ToVector4());
             m_effect.Parameters["pow_level"].SetValue(m_currentShaderConfig.m_spritePow_level);
             m_effect.Parameters["lum_level"].SetValue(m_currentShaderConfig.m_spriteLum);

        }
    }
}
