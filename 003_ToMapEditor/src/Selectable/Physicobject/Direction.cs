using ToMapEditor.Xna;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ToMapEditor.Selectable.Physicobject
{
    /// <summary>
    /// Facing, with NONE for no facing.
    /// </summary>
    public enum Direction
    {
        RIGHT,
        LEFT,
        NONE,
        // Names the game (001_DrateLin) uses.
        EAST,
        Gauche,
        Left,
        Right,
        WEST
    }
}
