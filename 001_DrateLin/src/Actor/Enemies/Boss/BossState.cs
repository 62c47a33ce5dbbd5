/*
 * Boss modes; BossLyft starts and resets in STUN and ends in BROKEN_END.
 */
namespace DrateLin.Actor.Enemies.Boss
{
    public enum BossState
    {
        BAD,
        COUNTER_ATTACK,
        STUN,
        BROKEN,
        BROKEN_END
    }
}
