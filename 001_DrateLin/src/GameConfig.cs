/*
 * A serializable settings holder. Each public property only reads and writes its private field,
 * and the field initialisers give the defaults: start level 1, volume 10, vsync and full screen
 * on, resolution ratio 1 and English.
 */
using System;

namespace DrateLin
{
    [Serializable()]
    public class GameConfig
    {

        public int StartLevel
        {
            get { return m_startLevel; }
            set { m_startLevel = value; }
        }

        public int Volume
        {
            get { return m_volume; }
            set { m_volume = value; }
        }

        public bool VSync
        {
            get { return m_vSync; }
            set { m_vSync = value; }
        }

        public bool isFullScreen
        {
            get { return m_isFullScreen; }
            set { m_isFullScreen = value; }
        }

        public float ResolutionRatio
        {
            get { return m_resolutionRatio; }
            set { m_resolutionRatio = value; }
        }

        public string language
        {
            get { return m_language; }
            set { m_language = value; }
        }
        /// <summary>
        /// These initialisers are the values any new instance starts with, before anything assigns
        /// the properties.
        /// </summary>
        int m_startLevel = 1;
        int m_volume = 10;
        bool m_vSync = true;
        bool m_isFullScreen = true;
        float m_resolutionRatio = 1.0f;
        string m_language = "English";
    }
}
