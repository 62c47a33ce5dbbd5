/*
 * A post-process shader whose only extra parameter is fTime0_X. Each SetParams call sets it to
 * m_speed times m_timer; for example, a speed of 0.5 at timer 10 gives 5.
 */
using DrateLin.Engine.Shader;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using ToMapEditor.Selectable;

namespace DrateLin.Engine.Shader.Shaders
{
    class draftPostprocess : ShaderBase
    {


        public draftPostprocess()
            : base()
        {
        }


        public override void SetParams()
        {
            base.SetParams();
            m_effect.Parameters["fTime0_X"].SetValue((float)((float)m_speed*(float)m_timer));
        }

    }
}
