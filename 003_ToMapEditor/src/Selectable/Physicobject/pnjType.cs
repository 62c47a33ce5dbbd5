using ToMapEditor.Xna;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ToMapEditor.Selectable.Physicobject
{
    /// <summary>
    /// Non-player character kinds. Appending keeps stored values stable.
    /// </summary>
    public enum pnjType
    {        
        CLASSIC,
        GRABY,
        ASTEP,
        SALVAY,
        YLONA,
        ASTRAL_Z,
        MEDY,
        SAFAWAY,
        POPAF,
        OLLON,
        KORLY,
        PLINCTY,
        GERMION,
        BOUC,
        DYER,
        // Names the game (001_DrateLin) uses.
        Astep_Ping,
        AstralZ,
        Buccoly,
        Challenge_Dyer,
        Germion,
        Graby,
        Korly,
        Medy,
        Ollon,
        Plincty,
        Pnj_01,
        Popaf,
        Safaway,
        Salvay,
        Ylona
    }
}
