using ToMapEditor.Selectable.Physicobject;
using ToMapEditor.Xna;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ToMapEditor.Selectable.Physicobject
{
    /// <summary>
    /// How a body reacts to contact.
    /// </summary>
    public enum BODY_STRUCTURE_TYPE
    {
        NORMAL,
        MECHANT_PAS_BEAU,
        BREAKABLE,
        NO_CRUSH,
        // Names the game (001_DrateLin) uses.
        BODY_STATIC,
        BOUNCING,
        COMPLEX,
        FLOOR,
        MAJOR_STATIC,
        STATIC
    }
}
