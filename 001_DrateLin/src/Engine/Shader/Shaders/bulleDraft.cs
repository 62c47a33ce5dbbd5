/*
 * Shader wrapper whose SetParams, after the base parameters, uploads m_Full as vide_plein and
 * m_timer as fTime0_X.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace DrateLin.Engine.Shader.Shaders
{
    class bulleDraft : ShaderBase
    {
        public bool isActive;
        public float m_Full;
        public bulleDraft()
        {
           
            isActive = false;
        }
        public override void SetParams()
        {
            base.SetParams();
            videPlein();
            m_effect.Parameters["fTime0_X"].SetValue(m_timer);
        }
        /// <summary>
        /// Not called by SetParams, so ambientColor follows isActive only when a caller invokes
        /// this: green when active, white otherwise.
        /// </summary>
        public void SetAmbiantColorV2()
        {
            Color toUse = Color.White;
            if (isActive)
                toUse = Color.Green;
            m_effect.Parameters["ambientColor"].SetValue(toUse.ToVector4());
        }
        public void videPlein()
        {
            m_effect.Parameters["vide_plein"].SetValue(m_Full);
        }
    }
}
