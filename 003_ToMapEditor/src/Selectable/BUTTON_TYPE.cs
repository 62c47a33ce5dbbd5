/*
 * Four button kinds numbered 0 to 3 in declaration order; each alias below takes its member's
 * value, so either name parses to the same kind.
 */
using ToMapEditor.Xna;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ToMapEditor.Selectable
{
    [System.ComponentModel.TypeConverter(typeof(FirstNameEnumConverter))]
    public enum BUTTON_TYPE
    {
        CLASSIC,
        LEVEL_SELECT,
        ILLU_VIEWER,
        WORLD_SELECTOR,
        // Names the game (001_DrateLin) uses for the kinds above.
        classic = CLASSIC,
        playlvl = LEVEL_SELECT,
        EXTRA = ILLU_VIEWER,
        CHANGEWORD = WORLD_SELECTOR
    }
}
