using ToMapEditor.Selectable.Physicobject;
using ToMapEditor.Xna;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ToMapEditor.Selectable.Physicobject
{
    /// <summary>
    /// Explicit values keep stored enemy kinds stable if the order changes.
    /// </summary>
    public enum EnemyType
    {
        SHOOTER = 0,
        BOSS_TRICOTON = 1,
        BOSS_LYFT = 2,
        BOSS_LYFT_GENERATOR = 3,
        BOSS_TRILAB = 4,
        BOSS_ELECTRI = 5,
        BOSS_GARBAGE = 6,
        // Names the game (001_DrateLin) uses.
        Boss_Electri,
        Boss_Garbage,
        Boss_Lyft,
        Boss_LyftGenerator,
        Boss_Tricoton,
        Boss_Trilab,
        Shooter
    }


}
