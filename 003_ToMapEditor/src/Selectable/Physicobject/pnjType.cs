/*
 * Fifteen character kinds take implicit values 0 to 14 in declaration order; the aliases below
 * reuse those values by member name.
 */
using ToMapEditor.Xna;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ToMapEditor.Selectable.Physicobject
{
    [System.ComponentModel.TypeConverter(typeof(FirstNameEnumConverter))]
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
        // Names the game (001_DrateLin) uses for the kinds above (Pnj_01 is Graby's movie).
        Graby = GRABY,
        Pnj_01 = GRABY,
        Astep_Ping = ASTEP,
        Salvay = SALVAY,
        Ylona = YLONA,
        AstralZ = ASTRAL_Z,
        Medy = MEDY,
        Safaway = SAFAWAY,
        Popaf = POPAF,
        Ollon = OLLON,
        Korly = KORLY,
        Plincty = PLINCTY,
        Germion = GERMION,
        Buccoly = BOUC,
        Challenge_Dyer = DYER
    }
}
