// Stand-in for the FMOD Ex event system's .NET wrapper (Fmod.net), written for this project from the
// game's calls; it is not the real library. A category holds the events whose group path has a part
// of its name ("FX" holds "Flyn/FX/...", "music" holds "Flyn/Music/..."); it pauses and stops them.

using System;

namespace Fmod.net
{
    public class EventCategory
    {
        private EventSystem m_eventSystem;
        private string m_name;
        private float m_volume = 1.0f;
        private bool m_paused;

        internal EventCategory(EventSystem eventSystem, string name)
        {
            m_eventSystem = eventSystem;
            m_name = name;
        }

        public float Volume { get { return m_volume; } }

        internal bool Paused { get { return m_paused; } }

        internal bool Holds(Event evt)
        {
            foreach (string part in evt.m_group.m_path.Split('/'))
            {
                if (string.Equals(part, m_name, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        public RESULT setVolume(float volume)
        {
            m_volume = volume;
            return RESULT.OK;
        }

        public RESULT setPaused(bool paused)
        {
            m_paused = paused;
            return RESULT.OK;
        }

        public RESULT stopAllEvents()
        {
            foreach (Event evt in m_eventSystem.m_events)
            {
                if (Holds(evt))
                {
                    evt.stop();
                }
            }
            return RESULT.OK;
        }
    }
}
