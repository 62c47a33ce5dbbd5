namespace DrateLin.Engine.Shader.Shaders
{
    using Microsoft.Xna.Framework.Graphics;

    /// The bulle shader.
    internal class bulleShader : ShaderBase
    {
        public Texture2D bulletex;

        public Texture2D glowtex;

        public bulleShader()
        {
            // The base default name must be replaced so that GetTechnique can find a real
            // technique in this effect.
            this.m_defaultTechniqueName = "Sprites";
        }

        /// Sets the parameters.
        public override void SetParams()
        {
            base.SetParams();
            // Base parameters first, then the glow and bulle textures this effect also needs.
            SetGlow();
        }

        public void SetGlow()
        {
            //set the glow texture in the shader
            this.m_effect.Parameters["glow_Tex"].SetValue(this.glowtex);
            //set the bulle texture in the shader
            this.m_effect.Parameters["bulle_Tex"].SetValue(this.bulletex);
        }

    }
}
