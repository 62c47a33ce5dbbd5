using ToMapEditor.Xna;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ToMapEditor.Selectable
{
    /// <summary>
    /// Bit flags, so values can be combined. The combined members are ORs of the single bits, and
    /// ALL sets the six low bits.
    /// </summary>
    // Game names (read off the contact solvers' tests): the category bits (low six) of what each names plus a bit
    // of its own, so no value repeats; names of nothing are that bit alone. GROUNDSHAPEOUT/DEFAULT stay ushort.
    public enum COLLID_WITH : long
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
        ALL = 0b00111111,
        // What the game's solvers are (m_type).
        GROUNDSHAPEOUT = GAME_OBJECT | PLAYER | 1L << 6,
        DEFAULT = ALL | 1L << 7,
        GAMEOBJCT = GAME_OBJECT | 1L << 8,
        HERO = PLAYER | 1L << 9,
        OBJECT = GAME_OBJECT | 1L << 10,
        BPM = PLAYER | 1L << 11,
        Wall = PLATEFORME | GAME_OBJECT | 1L << 12,
        SLOT = GAME_OBJECT | 1L << 13,
        PNJ = GAME_OBJECT | 1L << 14,
        CONTACT_EVT = TRIGGER | 1L << 15,
        OBSTACLE = GAME_OBJECT | DRAFT | 1L << 16,
        PLAYERTRIGGER = BUTTON | 1L << 17,
        GROUNDSHAPE = PLATEFORME | 1L << 18,
        PLATFORM = PLATEFORME | 1L << 19,
        // Players.
        Player = PLAYER | 1L << 20,
        FLYN = PLAYER | 1L << 21,
        Flyn = PLAYER | 1L << 22,
        COLLID_FLYN = PLAYER | 1L << 23,
        // Ground and scenery.
        GROUND = PLATEFORME | 1L << 24,
        TERRAIN = PLATEFORME | 1L << 25,
        TerrainBlue = PLATEFORME | 1L << 26,
        TerrainYellow = PLATEFORME | 1L << 27,
        THORNBUSH = PLATEFORME | 1L << 28,
        COLLID_SCENERY = PLATEFORME | 1L << 29,
        // Objects.
        HAZARD = GAME_OBJECT | 1L << 30,
        MOB = GAME_OBJECT | 1L << 31,
        ENNEMIES = GAME_OBJECT | 1L << 32,
        PROJECTILE_ENNEMY = GAME_OBJECT | 1L << 33,
        COLLID_ENEMIES = GAME_OBJECT | 1L << 34,
        COLLID_BULLE = GAME_OBJECT | 1L << 35,
        COLLID_PROP = GAME_OBJECT | 1L << 36,
        // Zones (the player's full masks, after a respawn or a draft, cover every category).
        AUDIO_ZONE = TRIGGER | 1L << 37,
        HITZONE = TRIGGER | 1L << 38,
        COLLID_HITBOX = TRIGGER | 1L << 39,
        HERO_ZONE = PLAYER | BUTTON | TRIGGER | 1L << 40,
        OBJECTIF = BUTTON | 1L << 41,
        PASSE = PLATEFORME | DRAFT | 1L << 42,
        SM_CHAT = DRAFT | BUTTON | 1L << 43,
        // Mixed sets.
        DYNAMIC = GAME_OBJECT | PLAYER | 1L << 44,
        PlayerAndRest = PLATEFORME | GAME_OBJECT | PLAYER | 1L << 45,
        Block = PLATEFORME | GAME_OBJECT | PLAYER | 1L << 46,
        Full = ALL | 1L << 47,
        // Nothing.
        None = 1L << 48,
        NOTHING = 1L << 49,
        EMPTY = 1L << 50,
        NORESTITUTION = 1L << 51
    }

}
