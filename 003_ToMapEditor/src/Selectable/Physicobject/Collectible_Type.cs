using ToMapEditor.Selectable.Physicobject;
using ToMapEditor.Xna;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace ToMapEditor.Selectable.Physicobject
{
    /// <summary>
    /// Kinds of pickup. BULLE is pinned to zero.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(FirstNameEnumConverter))]
    public enum Collectible_Type
    {
        BULLE = 0,
        SCORE,
        LETTER,
        // Names the game (001_DrateLin) uses for the kinds above.
        Wings = BULLE,
        Pollen = SCORE
    }
}
