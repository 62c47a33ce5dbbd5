using ToMapEditor.Xna;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ToMapEditor.Selectable
{
    /// <summary>
    /// Bit flags, so values can be combined. The combined members are ORs of the single bits, and
    /// ALL sets the six low bits.
    /// </summary>
    public enum COLLID_WITH
    {
        NONE = 0b00000000,
        PLATEFORME = 0b00000001,
        GAME_OBJECT = 0b00000010,
        PLAYER = 0b00000100,
        PLAYER_AND_GO = 0b00000110,
        DRAFT = 0b00001000,
        BUTTON = 0b00010000,
        TRIGGER = 0b00100000,
        TRIG_AND_PLAYER = 0b00100100,
        ALL = 0b00111111
    }

}
