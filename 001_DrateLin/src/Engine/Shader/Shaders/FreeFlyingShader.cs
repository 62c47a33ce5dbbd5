/*
 * Shader wrapper for the FreeFlying technique. On each SetParams it passes two positions to the
 * effect, both normalized to the appelSize rectangle: a world tag's position and the player's
 * center. appelSize must be set before SetParams, because both calculations divide by its width
 * and height.
 */
#region Using Directives

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
#endregion

namespace DrateLin.Engine.Shader.Shaders
{
    class FreeFlyingShader : ShaderBase
    {
        public Rectangle appelSize;

        public FreeFlyingShader()
        {
            m_defaultTechniqueName = "FreeFlying";
        }

        public override void SetParams()
        {
            base.SetParams();
            CenterPosition();
            flynPosition();
        }

        public void CenterPosition()
        {
            Vector2 centerpos = new Vector2(0.5f);
            // Without the tag, the center stays at 0.5, 0.5, which is the middle of the rectangle.
            if (LevelLoader.getWorldTag("ConciergerieCenter") != null)
            {
                Vector2 temp = LevelLoader.getWorldTag("ConciergerieCenter").getposition();
                Rectangle myappelsize = new Rectangle(appelSize.X , appelSize.Y, appelSize.Width, appelSize.Height);
                // Maps world space to rectangle space. With X at 100 and a width of 400, a tag at
                // 300 gives (300 - 100) / 400 = 0.5.
                centerpos.X = (temp.X - myappelsize.X) / ((float)myappelsize.Width);
                centerpos.Y = (temp.Y - myappelsize.Y) / ((float)myappelsize.Height);
            }
            m_effect.Parameters["CenterPosition"].SetValue(centerpos);
        }


        public void flynPosition()
        {
            Vector2 flynpos = new Vector2(0.5f);
            Rectangle myappelsize = new Rectangle(appelSize.X , appelSize.Y, appelSize.Width, appelSize.Height);
            flynpos.X = (LevelLoader.getPlayer().GetCenterPosition().X - myappelsize.X) / ((float)myappelsize.Width);
            flynpos.Y = (LevelLoader.getPlayer().GetCenterPosition().Y - myappelsize.Y) / ((float)myappelsize.Height);
            m_effect.Parameters["flyn_posinappel"].SetValue(flynpos);
        }
    }
}
