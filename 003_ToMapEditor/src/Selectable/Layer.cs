using ToMapEditor.Xna;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ToMapEditor.Selectable
{
    /// <summary>
    /// Drawing layer, listed from the back to the front.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(FirstNameEnumConverter))]
    public enum Layer
    {
        BACKGROUND,
        FRONT,
        FIRSTFRONT,
        // Names the game (001_DrateLin) and the editor's particle use for the layers above.
        BACK = BACKGROUND,
        Back = BACKGROUND,
        BackPlayer = BACKGROUND,
        Front = FRONT,
        FrontPlayer = FRONT,
        FirstFront = FIRSTFRONT
    }

    /// <summary>
    /// Whether an object shows by day, by night, or in both.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(FirstNameEnumConverter))]
    public enum Vision_Layer
    {
        BOTH,
        NIGHT,
        DAY,
        // Views the game (001_DrateLin) tests whose counterpart above no line shows.
        BLACK,
        BLIND,
        DARK,
        FOREGROUND,
        Glow,
        OUTSIDE,
        SHADOW,
        TERRAIN,
        // Names the game uses for the layers above: the game's view starts as DAY (classic) and
        // switches to NIGHT (subtil, drawn with the night sprite).
        ALL = BOTH,
        Black = BOTH,
        Classic = BOTH,
        None = BOTH,
        NULL = BOTH,
        BLUE = DAY,
        Day = DAY,
        DAY_LAYER = DAY,
        INNE = DAY,
        UV = DAY,
        Blue = NIGHT,
        HALLU = NIGHT,
        Night = NIGHT,
        SUBTIL = NIGHT,
        SUBTILE = NIGHT,
        Vision_Subtil = NIGHT,
        YELLOW = NIGHT
    }
}
