using System.Collections.Generic;

namespace DrateLin.Engine
{
    /// <summary>
    /// The store's achievement ids the game names, and the player's stats (sing time, dashes,
    /// bounces, ...) added up for the session.
    /// </summary>
    public class SteamStats
    {
        public enum ACHIEVEMENT
        {
            // Ids 4 and 10 are unlocked by number (ScriptSingWithDyerCo, ScoreUi); these follow them.
            VIGNETTE = 11,
            COLLEC_VIGNETTE = 12
        }

        public Dictionary<string, float> m_stats = new Dictionary<string, float>();

        public void Add(string name, float value)
        {
            float current;
            m_stats.TryGetValue(name, out current);
            m_stats[name] = current + value;
        }
    }
}
