using ToMapEditor.Xna;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ToMapEditor.Selectable
{
    /// <summary>
    /// Drawing layer, listed from the back to the front.
    /// </summary>
    public enum Layer
    {
        BACKGROUND,
        FRONT,
        FIRSTFRONT
    }

    /// <summary>
    /// Whether an object shows by day, by night, or in both.
    /// </summary>
    public enum Vision_Layer
    {
        BOTH,
        NIGHT,
        DAY
    }
}
