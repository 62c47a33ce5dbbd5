using System.Diagnostics;

namespace DrateLin.Engine
{
    /// <summary>
    /// One named timing (a frame's update, its draw, ...): the last measured time and the mean of
    /// every measure since the task was made.
    /// </summary>
    public class StatsTask
    {
        private Stopwatch m_watch = new Stopwatch();
        private double m_totalMilliseconds;
        private int m_count;

        public float LastMilliseconds { get; private set; }
        public float AverageMilliseconds { get; private set; }

        internal void Start()
        {
            m_watch.Reset();
            m_watch.Start();
        }

        internal void Stop()
        {
            // A stop without a running start measures nothing.
            if (!m_watch.IsRunning)
                return;
            m_watch.Stop();
            LastMilliseconds = (float)m_watch.Elapsed.TotalMilliseconds;
            m_totalMilliseconds += LastMilliseconds;
            m_count++;
            AverageMilliseconds = (float)(m_totalMilliseconds / m_count);
        }
    }
}
