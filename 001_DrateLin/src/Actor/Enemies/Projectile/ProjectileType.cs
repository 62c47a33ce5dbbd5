/*
 * Three projectile kinds: MECHANT, GENTIL and BOTH.
 */
using ToMapEditor.Selectable.Physicobject;

namespace DrateLin.Actor.Enemies.Projectile
{
    public enum ProjectileType
    {
        MECHANT,
        GENTIL,
        BOTH
    }
}
