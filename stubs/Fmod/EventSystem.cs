// Stand-in for the FMOD Ex event system's .NET wrapper (Fmod.net), written for this project from the
// game's calls; it is not the real library. The event system loads a .fev file that exists and
// hands out groups and categories by name.

using System.Collections.Generic;
using System.IO;

namespace Fmod.net
{
    public class EventSystem
    {
        private System m_system = new System();
        private bool m_loaded;
        private Dictionary<string, EventGroup> m_groups = new Dictionary<string, EventGroup>();
        private Dictionary<string, EventCategory> m_categories = new Dictionary<string, EventCategory>();
        internal List<Event> m_events = new List<Event>();

        public RESULT getSystemObject(ref System system)
        {
            system = m_system;
            return RESULT.OK;
        }

        public RESULT init(int maxchannels, INITFLAGS flags, global::System.IntPtr extradriverdata, EVENT_INITFLAGS eventflags) { return RESULT.OK; }

        public RESULT load(string filename)
        {
            if (!File.Exists(filename))
            {
                return RESULT.ERR_FILE_NOTFOUND;
            }
            m_loaded = true;
            return RESULT.OK;
        }

        /// <summary>
        /// Groups come from the loaded file: without one, no group is found.
        /// </summary>
        public RESULT getGroup(string name, bool cacheevents, ref EventGroup group)
        {
            if (!m_loaded)
            {
                return RESULT.ERR_EVENT_NOTFOUND;
            }
            if (!m_groups.TryGetValue(name, out group))
            {
                group = new EventGroup(this, name);
                m_groups.Add(name, group);
            }
            return RESULT.OK;
        }

        public RESULT getCategory(string name, ref EventCategory category)
        {
            if (!m_categories.TryGetValue(name, out category))
            {
                category = new EventCategory(this, name);
                m_categories.Add(name, category);
            }
            return RESULT.OK;
        }

        internal bool IsPaused(Event evt)
        {
            foreach (EventCategory category in m_categories.Values)
            {
                if (category.Paused && category.Holds(evt))
                {
                    return true;
                }
            }
            return false;
        }

        public RESULT update() { return RESULT.OK; }

        public RESULT release() { return RESULT.OK; }
    }
}
