// Stand-in for the store client wrapper (SteamNet), written for this project from the game's calls;
// it is not the real library. The store is never running here: CanStart() answers false, stats and
// achievements are kept in memory, and leaderboards are empty and unavailable.

using System;
using System.Collections.Generic;

namespace SteamNet
{
    public class SteamWrapper : IDisposable
    {
        public bool m_steamOk = false;
        public ulong userID = 1;
        private List<int> m_achievements = new List<int>();
        private Dictionary<int, int> m_scores = new Dictionary<int, int>();
        private Dictionary<string, float> m_stats = new Dictionary<string, float>();

        public static bool CanStart() { return false; }

        public void RequestStats()
        {
        }

        public void Update()
        {
        }

        public void UnlockAchievment(int id)
        {
            if (!m_achievements.Contains(id))
            {
                m_achievements.Add(id);
            }
        }

        public void UpdateScore(int levelID, int score) { m_scores[levelID] = score; }

        /// <summary>
        /// Adds value to the stat (a count or a time the game adds up).
        /// </summary>
        public void AddStat(string name, float value)
        {
            float current;
            m_stats.TryGetValue(name, out current);
            m_stats[name] = current + value;
        }

        public void RequestLeaderboard(int levelID)
        {
        }

        public bool LeaderboardStatsValide(int levelID) { return false; }

        public bool LeaderboardAvailable(int levelID) { return false; }

        public List<LeaderboardEntry> LBEntriesTop7(int levelID) { return new List<LeaderboardEntry>(); }

        public List<LeaderboardEntry> LBEntriesAround3(int levelID) { return new List<LeaderboardEntry>(); }

        public void Dispose()
        {
        }
    }

    public class LeaderboardEntry
    {
        public ulong m_steamIDUser;
        public string m_steamName;
        public int m_nGlobalRank;
        public int m_nScore;
    }
}
