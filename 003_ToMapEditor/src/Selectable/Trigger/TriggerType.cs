/*
 * Eleven trigger kinds take implicit values 0 to 10 in declaration order. Each has exactly one
 * alias holding the same value, so both names parse to one kind.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ToMapEditor.Xna;


namespace ToMapEditor.Selectable.Trigger
{
    [System.ComponentModel.TypeConverter(typeof(FirstNameEnumConverter))]
    public enum TriggerType
    {
        END_LEVEL,
        SPECIFIC_LEVEL,
        HIT_ZONE,
        INNER,
        FREE_FLYING,
        APPEL,
        CAMERA,
        BUMP,
        RESPAWN_GROUP,
        SCRIPT,
        TELEPORTATION,
        // Names the game (001_DrateLin) uses for the kinds above.
        EndLevelTrigger = END_LEVEL,
        ToSpecificLevel = SPECIFIC_LEVEL,
        HittingTrigger = HIT_ZONE,
        gameInnerTrigger = INNER,
        FlyFreely = FREE_FLYING,
        FlyCall = APPEL,
        CameraTrigger = CAMERA,
        Bumper = BUMP,
        SpawnGroupTrigger = RESPAWN_GROUP,
        executeScript = SCRIPT,
        TeleportationTrigger = TELEPORTATION
    }
}
