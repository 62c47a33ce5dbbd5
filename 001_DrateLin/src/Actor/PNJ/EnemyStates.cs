
/*
 * Enum sets for a non-player character's mood and for a challenge's steps.
 */
namespace DrateLin.Actor.PNJ
{
    public enum PNJState
    {
        ASKING,
        HAPPY,
        DEAD
    }

    public enum dyerChallengeStat
    {
        TAUNT, FALL, SHOUT, EJECT
    }
}
