// Stand-in for the FMOD Ex event system's .NET wrapper (Fmod.net), written for this project from the
// game's calls; it is not the real library. An event keeps its state (playing, volume, 3D position,
// parameters) and is paused while a category holding it is paused. Nothing is heard.

using System.Collections.Generic;

namespace Fmod.net
{
    public class Event
    {
        private EventSystem m_eventSystem;
        internal EventGroup m_group;
        private bool m_playing;
        private float m_volume = 1.0f;
        private VECTOR m_position;
        private Dictionary<string, EventParameter> m_parameters = new Dictionary<string, EventParameter>();

        internal Event(EventSystem eventSystem, EventGroup group)
        {
            m_eventSystem = eventSystem;
            m_group = group;
        }

        public bool Playing { get { return m_playing; } }

        public bool Paused { get { return m_eventSystem.IsPaused(this); } }

        public float Volume { get { return m_volume; } }

        public VECTOR Position { get { return m_position; } }

        public RESULT start()
        {
            m_playing = true;
            return RESULT.OK;
        }

        public RESULT stop() { return stop(false); }

        public RESULT stop(bool immediate)
        {
            m_playing = false;
            return RESULT.OK;
        }

        public RESULT setVolume(float volume)
        {
            m_volume = volume;
            return RESULT.OK;
        }

        public RESULT set3DAttributes(ref VECTOR position, ref VECTOR velocity)
        {
            m_position = position;
            return RESULT.OK;
        }

        public RESULT getParameter(string name, ref EventParameter parameter)
        {
            if (!m_parameters.TryGetValue(name, out parameter))
            {
                parameter = new EventParameter();
                m_parameters.Add(name, parameter);
            }
            return RESULT.OK;
        }
    }

    /// <summary>
    /// A parameter ranges over 0..1 and keeps the value set.
    /// </summary>
    public class EventParameter
    {
        private float m_value;

        public RESULT getRange(ref float rangemin, ref float rangemax)
        {
            rangemin = 0.0f;
            rangemax = 1.0f;
            return RESULT.OK;
        }

        public RESULT setValue(float value)
        {
            m_value = value;
            return RESULT.OK;
        }
    }
}
