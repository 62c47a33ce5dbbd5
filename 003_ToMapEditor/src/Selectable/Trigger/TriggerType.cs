using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ToMapEditor.Xna;


namespace ToMapEditor.Selectable.Trigger
{
    /// <summary>
    /// What a trigger does when it fires.
    /// </summary>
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
        // Names the game (001_DrateLin) uses.
        Bumper,
        CameraTrigger,
        EndLevelTrigger,
        executeScript,
        FlyCall,
        FlyFreely,
        gameInnerTrigger,
        HittingTrigger,
        SpawnGroupTrigger,
        TeleportationTrigger,
        ToSpecificLevel
    }
}
