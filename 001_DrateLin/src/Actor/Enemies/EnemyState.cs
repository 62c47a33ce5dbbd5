/*
 * Two enemy modes, hostile BAD and CALM.
 */
namespace DrateLin.Actor.Enemies
{
    public enum EnemyState
    {
        BAD,
        CALM
    }
}
