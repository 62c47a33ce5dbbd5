/*
 * Effect wrapper that, on each SetParams call, sends the effect a random value and the player's
 * position. That position is given in 0–1 coordinates of the appelSize rectangle, rotated by
 * rotation around the rectangle's middle.
 */
using System;
using DrateLin.Engine.Shader;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace DrateLin.Engine.Shader.Shaders
{
    class BorderShader : ShaderBase
    {
        public Rectangle appelSize;
        public float rotation;
        public BorderShader()
            : base()
        {
            m_defaultTechniqueName = "Textured";
        }
        public override void SetParams()
        {
            base.SetParams();
            flynPosition();
            m_effect.Parameters["random"].SetValue(random);
        }
        public void flynPosition()
        {
            Vector2 center = new Vector2(0.5f, 0.5f);
            Vector2 appelCenter = new Vector2(appelSize.X + appelSize.Width / 2, appelSize.Y - appelSize.Height / 2);
            // The normalising rectangle starts at Y minus Height, so appelSize.Y is treated as the
            // top edge in a Y-up frame.
            Rectangle appelRotateReck = new Rectangle(appelSize.X, appelSize.Y - appelSize.Height, appelSize.Width, appelSize.Height);
            // Normalised coordinates: a player at X=150 in a rectangle with X=100 and Width=200
            // gives 0.25.
            center.X = (this.LevelLoader.getPlayer().GetCenterPosition().X - appelRotateReck.X) / appelRotateReck.Width;
            center.Y = (this.LevelLoader.getPlayer().GetCenterPosition().Y - appelRotateReck.Y) / appelRotateReck.Height;
            Vector2 vec = center - new Vector2(0.5f);
            // A standard 2D rotation of the offset from (0.5,0.5) by rotation radians, then
            // shifted back so the rectangle's middle stays at (0.5,0.5).
            vec = new Vector2((float)(vec.X * Math.Cos((double)rotation) - vec.Y * Math.Sin((double)rotation)),
                (float)(vec.X * Math.Sin((double)rotation) + vec.Y * Math.Cos((double)rotation)));
            center = vec + new Vector2(0.5f);
            m_effect.Parameters["flyn_posinappel"].SetValue(center);
        }
    }
}
