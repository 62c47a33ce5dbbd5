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
        FIRSTFRONT,
        // Names the game (001_DrateLin) uses.
        Back,
        BackPlayer,
        FirstFront,
        Front,
        FrontPlayer
    }

    /// <summary>
    /// Whether an object shows by day, by night, or in both.
    /// </summary>
    public enum Vision_Layer
    {
        BOTH,
        NIGHT,
        DAY,
        // Names the game (001_DrateLin) uses.
        ALL,
        BLACK,
        Black,
        BLIND,
        BLUE,
        Blue,
        Classic,
        DARK,
        Day,
        DAY_LAYER,
        FOREGROUND,
        Glow,
        HALLU,
        INNE,
        Night,
        OUTSIDE,
        SHADOW,
        SUBTIL,
        SUBTILE,
        TERRAIN
    }
}
