/*
 * Sets a slot texture, a random value and a fill amount on an effect. filling decides which of two
 * parameters carries m_Full, and a separate method sets an ambient color from isActive.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DrateLin.Engine.Shader.Shaders
{
    class bulleAncreShader : ShaderBase
    {
        public Texture2D slot;
        public bool isActive;
        public float m_Full;
        public float m_PersonnalRandom;
        public bool filling;

        public bulleAncreShader()
            : base()
        {
            isActive = false;
        }

        public override void SetParams()
        {
            base.SetParams();
            m_effect.Parameters["random"].SetValue( m_PersonnalRandom );
            m_effect.Parameters["slot_Tex"].SetValue((Texture)slot);

            // Only one of the two parameters carries m_Full; the other gets 0. With m_Full 0.4 and
            // filling set, vide_plein is 0.4 and nobulle is 0; otherwise the values are swapped.
            if (filling)
            {
                m_effect.Parameters["vide_plein"].SetValue(m_Full);
                m_effect.Parameters["nobulle"].SetValue(0);
            }
            else
            {
                m_effect.Parameters["vide_plein"].SetValue(0);
                m_effect.Parameters["nobulle"].SetValue(m_Full);
            }
        }

        /// <summary>
        /// Not called from SetParams. The color is green when isActive is set and white otherwise.
        /// </summary>
        public void SetAmbiantColorV2()
        {
            Color ambiantColor = Color.White;
            if (isActive)
            {
                ambiantColor = Color.Green;
            }
            m_effect.Parameters["ambientColor"].SetValue(ambiantColor.ToVector4());
        }
    }
}
