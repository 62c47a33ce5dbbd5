using ToMapEditor.Xna;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ToMapEditor.Selectable.Physicobject
{
    /// <summary>
    /// Facing, with NONE for no facing.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(FirstNameEnumConverter))]
    public enum Direction
    {
        RIGHT,
        LEFT,
        NONE,
        // Names the game (001_DrateLin) uses for the facings above.
        EAST = RIGHT,
        Right = RIGHT,
        Gauche = LEFT,
        Left = LEFT,
        WEST = LEFT
    }
}
