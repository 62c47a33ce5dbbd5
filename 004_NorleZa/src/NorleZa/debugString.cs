/*
 * Plain data holder pairing a text string with a Vector2 position, a color that defaults to white
 * and a size that defaults to 1.
 */
using NorleZa.ParticleSystem;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace NorleZa
{
    public class debugString
    {
        public string txt = "";
        public Vector2 position = Vector2.Zero;
        public Color c = Color.White;
        public float size = 1;
    }
}
