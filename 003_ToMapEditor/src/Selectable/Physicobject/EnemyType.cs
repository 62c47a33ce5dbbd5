/*
 * Seven enemy kinds, a shooter and six bosses, each given an explicit value from 0 to 6. The
 * mixed-case aliases copy those values, so both spellings name one kind.
 */
using ToMapEditor.Selectable.Physicobject;
using ToMapEditor.Xna;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ToMapEditor.Selectable.Physicobject
{
    [System.ComponentModel.TypeConverter(typeof(FirstNameEnumConverter))]
    public enum EnemyType
    {
        /// <summary>
        /// Explicit numbers keep each kind's value fixed even if members are reordered.
        /// </summary>
        SHOOTER = 0,
        BOSS_TRICOTON = 1,
        BOSS_LYFT = 2,
        BOSS_LYFT_GENERATOR = 3,
        BOSS_TRILAB = 4,
        BOSS_ELECTRI = 5,
        BOSS_GARBAGE = 6,
        // Names the game (001_DrateLin) uses for the kinds above.
        Shooter = SHOOTER,
        Boss_Tricoton = BOSS_TRICOTON,
        Boss_Lyft = BOSS_LYFT,
        Boss_LyftGenerator = BOSS_LYFT_GENERATOR,
        Boss_Trilab = BOSS_TRILAB,
        Boss_Electri = BOSS_ELECTRI,
        Boss_Garbage = BOSS_GARBAGE
    }


}
