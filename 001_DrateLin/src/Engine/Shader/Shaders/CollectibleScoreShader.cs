/*
 * Feeds an effect two textures, a timer and a transition value on each SetParams, plus random and
 * distance values set by separate calls.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DrateLin.Engine.Shader.Shaders
{
    class CollectibleScoreShader : ShaderBase
    {
        public Texture2D boule;
        public Texture2D poile;
        public CollectibleScoreShader() : base()
        { 
        }
    
        public override void SetParams()
        {
            base.SetParams();
            // Both textures are rebound on every call, so reassigning boule or poile takes effect
            // at the next SetParams.
            SetGlow();
            m_effect.Parameters["fTime0_X"].SetValue(m_timer);
            m_effect.Parameters["transition"].SetValue(transition);
        }

        public void SetGlow()
        {
            m_effect.Parameters["boule_Tex"].SetValue((Texture)boule);
            m_effect.Parameters["poils_Tex"].SetValue((Texture)poile);         
        }

        /// <summary>
        /// setRandParam and PositionParam write their parameter immediately; SetParams does not
        /// write them again.
        /// </summary>
        public void setRandParam(float rand)
        {            
            m_effect.Parameters["random"].SetValue(rand);
        }


        public void PositionParam(float distance)
        {
            m_effect.Parameters["distance"].SetValue(distance);
        }

        
    }
}
