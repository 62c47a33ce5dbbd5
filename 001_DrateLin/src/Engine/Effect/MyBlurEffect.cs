/*
 * A screen effect that turns a flag on the subtile vision shader on or off. The flag is kept in
 * m_activeBeure: the manager-driven initialise turns it on, the bool overload sets it directly,
 * setParams pushes it to the shader, and reset clears both the field and the shader's value.
 */
using DrateLin.Engine.Shader.Shaders;
using Microsoft.Xna.Framework;

namespace DrateLin.Engine.Effect
{
    class MyBlurEffect : ToMapEffect
    {
        public bool m_activeBeure;

        public override void initialise(EffectManager e)
        {
            base.initialise(e);
            
            m_activeBeure = true;
        }


        /// <summary>
        /// Only stores the flag. It reaches the shader at the next setParams call.
        /// </summary>
        public void initialise(bool active)
        {
            m_activeBeure = active;
        }

        public override void setParams()
        {
            base.setParams();

            

            subtileVision s = effectManager.Rendermanager.ShaderManager.getShader("subtile") as subtileVision;

            // When nothing is registered under subtile, or the shader there is not a
            // subtileVision, the flag is simply not applied.
            if (s != null)
            {
                s.m_applyButter = m_activeBeure;
            }
        }

        public override void reset()
        {
            m_activeBeure = false;

            subtileVision s = effectManager.Rendermanager.ShaderManager.getShader("subtile") as subtileVision;

            if (s != null)
            {
                s.m_applyButter = false;
            }
        }
    }
}
