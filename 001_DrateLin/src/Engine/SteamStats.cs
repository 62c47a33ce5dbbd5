namespace DrateLin.Engine
{
    /// <summary>
    /// The store's achievement ids the game names.
    /// </summary>
    public class SteamStats
    {
        public enum ACHIEVEMENT
        {
            // Ids 4 and 10 are unlocked by number (ScriptSingWithDyerCo, ScoreUi); these follow them.
            VIGNETTE = 11,
            COLLEC_VIGNETTE = 12
        }
    }
}
