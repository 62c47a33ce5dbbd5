/*
 * Holds five preset tint, power and luminance settings, and SetParams writes the selected one into
 * the effect's teinte, pow_level and lum_level parameters after the base parameters; the default
 * technique is "normal".
 */
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;

namespace DrateLin.Engine.Shader.Shaders {
    public class backgroundShader : ShaderBase
    {
        public List<ShaderConfig> m_ShaderConfigList;
        /// <summary>
        /// This class never assigns this field, so SetParams sends whatever a caller has put here.
        /// </summary>
        public ShaderConfig m_currentShaderConfig;

        public backgroundShader ()
        {
            m_defaultTechniqueName = "normal";
            // Presets are indexed 0 to 4 in the order they are added; entries 0 and 2 hold the
            // same values.
            m_ShaderConfigList = new List<ShaderConfig>();
            ShaderConfig conf;
            conf = new ShaderConfig ();
            conf.m_spriteTeinte = new Color (0.9158f, 0.9229f, 1.0f, 1.0f);
            conf.m_spritePow_level = 3.0f;
            conf.m_spriteLum = 1.5f;
            m_ShaderConfigList.Add (conf);
            conf = new ShaderConfig ();
            conf.m_spriteTeinte = new Color (0.85f, 0.85f, 1.0f, 1.0f);
            conf.m_spritePow_level = 2.5f;
            conf.m_spriteLum = 1.5f;
            m_ShaderConfigList.Add (conf);
            conf = new ShaderConfig ();
            conf.m_spriteTeinte = new Color (0.9158f, 0.9229f, 1.0f, 1.0f);
            conf.m_spritePow_level = 3.0f;
            conf.m_spriteLum = 1.5f;
            m_ShaderConfigList.Add (conf);
            conf = new ShaderConfig ();
            conf.m_spriteTeinte = new Color (0.85f, 0.85f, 1.0f, 1.0f);
            conf.m_spritePow_level = 5.0f;
            conf.m_spriteLum = 1.00f;
            m_ShaderConfigList.Add (conf);
            conf = new ShaderConfig ();
            conf.m_spriteTeinte = new Color (1.0f, 1.0f, 0.95f, 1.0f);
            conf.m_spritePow_level = 3.0f;
            conf.m_spriteLum = 1.5f;
            m_ShaderConfigList.Add (conf);
        }

        public override void SetParams ()
        {
            // Base parameters go first, then the three values from m_currentShaderConfig; the tint
            // Color becomes a Vector4 with channels from 0 to 1.
            base.SetParams ();
            m_effect.Parameters ["teinte"].SetValue (m_currentShaderConfig.m_spriteTeinte.ToVector4 ());
            m_effect.Parameters ["pow_level"].SetValue (m_currentShaderConfig.m_spritePow_level);
            m_effect.Parameters ["lum_level"].SetValue (m_currentShaderConfig.m_spriteLum);
        }
    }
}
