/*
 * Groups particle emitters into one system that forwards drawing, timeline drawing, updates and
 * painting updates to each emitter in list order, and gathers or validates their curves. Each
 * construction increments the shared ParticleControler.Instance.m_currentID counter and uses the
 * new value in the default name, so a counter at 4 gives ParticleSystem5. Only the system-category
 * settings are serialized. The properties marked XmlIgnore are left out of XML and hidden from
 * property grids by Browsable(false).
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.ComponentModel;
using NorleZa.ParticleEngine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using NorleZa.CurveEngine;
using NorleZa.CurveEngine.CurveType;
namespace NorleZa.ParticleSystem
{
    [Serializable]
    public class ParticleSystem : ParticleBaseItem
    {
        [XmlIgnore()]
        [Browsable(false)]
        public float rotation { get;set;}

        [XmlIgnore()]
        [Browsable(false)]
        public Boolean m_Selectable{get;set;}

        [XmlIgnore()]
        [Browsable(false)]
        public String Tag { get; set; }

        [XmlIgnore()]
        [Browsable(false)]
        public Rectangle primitive { get; set; }

        [XmlIgnore()]
        [Browsable(false)]
        public Vector2 realpositionFloat { get; set; }

        /// <summary>
        /// Emitters owned by this system. Both constructors create the list, and every loop below
        /// relies on it being non-null.
        /// </summary>
        [XmlIgnore()]
        [Browsable(false)]
        public List<ParticleEmiter> m_emiters { get; set; }

        [Category("system")]
        public bool m_followParent { get; set; }

        [Category("system")]
        public bool m_onScreen{ get; set; }

        private bool m_IsInfinite;
        [Category("system")]
        public bool Isinfinite
        {
            get { return m_IsInfinite; }
            set
            {
                    m_IsInfinite = value;
            }
        }

       
        /// <summary>
        /// constructor of a Particle System
        /// </summary>
        public ParticleSystem()
        {
            // Default duration is 1000. This constructor leaves the emitter list empty, unlike the
            // other one called with createEmiter true.
            dure = 1000f;
            m_emiters = new List<ParticleEmiter>();
            // The counter is incremented before it is read, so the name carries the new value and
            // not the previous one.
            ParticleControler.Instance.m_currentID++;
            this.name = "ParticleSystem" + ParticleControler.Instance.m_currentID;

            this.m_IsInfinite = false;
        }

        public ParticleSystem(bool createEmiter)
        {
            dure = 1000f;
            m_emiters = new List<ParticleEmiter>();
            ParticleControler.Instance.m_currentID++;
            this.name = "ParticleSystem" + ParticleControler.Instance.m_currentID;

            this.m_IsInfinite = false;

            // When true, one emitter is created with this system passed as its parent.
            if (createEmiter)
                m_emiters.Add(new ParticleEmiter(this));
        }

        /// <summary>
        /// draw the Particle System
        /// </summary>
        public override void draw()
        {

            this.draw(Vector2.Zero);
        }

        public override void draw(Vector2 offset)
        {
            foreach (ParticleEmiter sys in m_emiters)
            {
                sys.draw();
            }
        }

        public override void TimeLineForceDraw()
        {
            foreach (ParticleEmiter sys in m_emiters)
            {
                sys.TimeLineForceDraw();
            }

        }
        /// <summary>
        /// update the position....
        /// </summary>
        public override void update(float elapsedTime)
        {
            foreach (ParticleEmiter sys in m_emiters)
            {
                sys.update(elapsedTime);
            }
        }

        public override void PaintingUpdate(float elapsedTime)
        {
            foreach (ParticleEmiter sys in m_emiters)
            {
                sys.PaintingUpdate(elapsedTime);
            }
        }

        /// <summary>
        /// A system is its own owning system, so the lookup stops here.
        /// </summary>
        public override ParticleSystem getSystem()
        {
      
                return this;
   
        }

        /// <summary>
        /// Returns one entry per emitter, namely that emitter's PersonalCurve, and not the full
        /// per-emitter curve lists that ValidateAllEmiters walks.
        /// </summary>
        public override List<LanreVanCurve> getCurveList()
        {
            List<LanreVanCurve> lstres = new List<LanreVanCurve>();

            foreach (ParticleEmiter sys in m_emiters)
            {
                lstres.Add(sys.PersonalCurve);
            }

            return lstres;
        }

        /// <summary>
        /// Walks every curve of every emitter, calling GetPointList on each curve before calling
        /// validate on it.
        /// </summary>
        public void ValidateAllEmiters()
        {
            foreach (ParticleEmiter sys in m_emiters)
            {
                foreach (LanreVanCurve curve in sys.getCurveList())
                {
                    curve.GetPointList();
                    curve.validate();
                }
            }
        }
    }
}
