using ToMapEditor.Selectable.Physicobject;
using ToMapEditor.Xna;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ToMapEditor.Selectable.Physicobject
{
    /// <summary>
    /// How a body reacts to contact.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(FirstNameEnumConverter))]
    public enum BODY_STRUCTURE_TYPE
    {
        NORMAL,
        MECHANT_PAS_BEAU,
        BREAKABLE,
        NO_CRUSH,
        // Names the game (001_DrateLin) uses.
        BOUNCING,
        COMPLEX,
        MAJOR_STATIC,
        STATIC,
        // The game's names for kinds above: a FLOOR never crushes the player; a dead boss's body
        // turns STATIC under both names.
        FLOOR = NO_CRUSH,
        BODY_STATIC = STATIC
    }
}
