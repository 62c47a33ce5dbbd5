/*
 * Plain data holder pairing a text with a position, colour and size, defaulting to an empty string
 * at the origin, white, size 1.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace ToMapEditor.Xna
{
    public class debugString
    {
        public string txt = "";
        public Vector2 position = Vector2.Zero;
        public Color c = Color.White;
        public float size = 1;
    }
}
