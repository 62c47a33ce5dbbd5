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

        public bool IsAchievementUnlocked(int id) { return m_achievements.Contains(id); }

        public void UpdateScore(int levelID, int score) { m_scores[levelID] = score; }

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
