using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using NorleZa.CurveEngine.CurveType;
using ToMapEditor.Xna;

namespace NorleZa.ParticleEngine
{
    /// <summary>
    /// Shared state of the particle engine: id counters, loaded systems, the timeline cursor and
    /// the device. It creates itself on first use and needs no window: GDC stays null until an
    /// editor hosts a device.
    /// </summary>
    public class ParticleControler
    {
        private static ParticleControler m_instance;

        public static ParticleControler Instance
        {
            get
            {
                if (m_instance == null)
                    m_instance = new ParticleControler();
                return m_instance;
            }
        }

        public Random rand = new Random();

        /// <summary>
        /// Counter for default system names.
        /// </summary>
        public int m_currentID;

        /// <summary>
        /// Next unique id; loading shifts the loaded ids past it.
        /// </summary>
        public int UniqueId;

        public List<ParticleSystem.ParticleSystem> m_systems = new List<ParticleSystem.ParticleSystem>();

        public Texture2D m_DefaultSprite;

        /// <summary>
        /// Timeline cursor in milliseconds.
        /// </summary>
        public float m_currentDrawTime;

        /// <summary>
        /// True while the timeline drives the particles' age.
        /// </summary>
        public bool m_timeLineDraw;

        public GraphicsDeviceControl GDC;

        public NorleZaForm m_Form = new NorleZaForm();

        /// <summary>
        /// Frame under the timeline cursor, in the 16 ms steps the emitters simulate with.
        /// </summary>
        public int getCurrentKeyFrame()
        {
            return (int)(m_currentDrawTime / 16f);
        }

        public ParticleSystem.ParticleSystem getSystemById(int id)
        {
            return getSystemById(id, m_systems);
        }

        public ParticleSystem.ParticleSystem getSystemById(int id, List<ParticleSystem.ParticleSystem> lsys)
        {
            foreach (ParticleSystem.ParticleSystem sys in lsys)
            {
                if (sys.uniqueId == id)
                    return sys;
            }
            return null;
        }

        /// <summary>
        /// Searches the systems, their emitters and the emitters' curves, the personal curve
        /// included, since it is kept out of the curve list.
        /// </summary>
        public ParticleBaseItem getItemByUniqueId(int id, List<ParticleSystem.ParticleSystem> lsys)
        {
            foreach (ParticleSystem.ParticleSystem sys in lsys)
            {
                if (sys.uniqueId == id)
                    return sys;
                foreach (ParticleSystem.ParticleEmiter emiter in sys.m_emiters)
                {
                    if (emiter.uniqueId == id)
                        return emiter;
                    if (emiter.PersonalCurve.uniqueId == id)
                        return emiter.PersonalCurve;
                    foreach (LanreVanCurve curve in emiter.m_curves)
                    {
                        if (curve.uniqueId == id)
                            return curve;
                    }
                }
            }
            return null;
        }
    }
}
