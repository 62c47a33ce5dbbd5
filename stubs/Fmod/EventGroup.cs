// Stand-in for the FMOD Ex event system's .NET wrapper (Fmod.net), written for this project from the
// game's calls; it is not the real library. A group hands out sub-groups and events by name; the
// same name always gives the same object, so an event started by name can be stopped by name.

using System.Collections.Generic;

namespace Fmod.net
{
    public class EventGroup
    {
        private EventSystem m_eventSystem;
        private Dictionary<string, EventGroup> m_groups = new Dictionary<string, EventGroup>();
        private Dictionary<string, Event> m_events = new Dictionary<string, Event>();
        internal string m_path;

        internal EventGroup(EventSystem eventSystem, string path)
        {
            m_eventSystem = eventSystem;
            m_path = path;
        }

        public RESULT getGroup(string name, bool cacheevents, ref EventGroup group)
        {
            if (!m_groups.TryGetValue(name, out group))
            {
                group = new EventGroup(m_eventSystem, m_path + "/" + name);
                m_groups.Add(name, group);
            }
            return RESULT.OK;
        }

        /// <summary>
        /// Any named event is found (the placeholder .fev lists none); an empty name is not an event.
        /// </summary>
        public RESULT getEvent(string name, EVENT_MODE mode, ref Event evt)
        {
            if (string.IsNullOrEmpty(name))
            {
                return RESULT.ERR_EVENT_NOTFOUND;
            }
            if (!m_events.TryGetValue(name, out evt))
            {
                evt = new Event(m_eventSystem, this);
                m_events.Add(name, evt);
                m_eventSystem.m_events.Add(evt);
            }
            return RESULT.OK;
        }

        public RESULT freeEventData() { return RESULT.OK; }
    }
}
