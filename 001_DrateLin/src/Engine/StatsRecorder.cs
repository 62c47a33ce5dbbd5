using System.Collections.Generic;

namespace DrateLin.Engine
{
    /// <summary>
    /// Times named tasks for the info display. Start makes the task on first use; Stop of a task
    /// never started (or cleared since) does nothing.
    /// </summary>
    public class StatsRecorder
    {
        private static StatsRecorder s_instance;

        public static StatsRecorder Instance
        {
            get
            {
                if (s_instance == null)
                    s_instance = new StatsRecorder();
                return s_instance;
            }
        }

        public Dictionary<string, StatsTask> Tasks = new Dictionary<string, StatsTask>();

        public void Start(string name)
        {
            StatsTask task;
            if (!Tasks.TryGetValue(name, out task))
            {
                task = new StatsTask();
                Tasks.Add(name, task);
            }
            task.Start();
        }

        public void Stop(string name)
        {
            StatsTask task;
            if (Tasks.TryGetValue(name, out task))
                task.Stop();
        }
    }
}
