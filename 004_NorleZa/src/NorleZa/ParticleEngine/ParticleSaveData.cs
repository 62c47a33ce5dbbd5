/*
 * Holds the flat lists of particle systems, emitters, curves and curve points that make up a saved
 * effect, and relinks them into a tree after loading. Each bind method handles a list of systems
 * first, then asks every emitter, curve and point to attach itself to that list, so systems must
 * be in place before the children bind. The parameterless form registers systems in
 * ParticleControler.Instance.m_systems and keeps saved ids. The other forms build a local list and
 * then call addOffsetOnNewElement, which shifts every id by the controller's shared UniqueId
 * counter so imported elements do not collide with ones already loaded.
 */
using System.Collections.Generic;
using NorleZa.ParticleSystem;
using NorleZa.CurveEngine.CurveType;

namespace NorleZa.ParticleEngine
{
    public class ParticleSaveData
    {
        List<ParticleSystem.ParticleSystem> m_particleSystem;
        List<ParticleEmiter> m_particleEmiter;
        List<LanreVanCurve> m_particlecurve;
        List<LanreVanCurvePoint> m_particlePoint;

        public List<ParticleSystem.ParticleSystem> particleSystem
        {
            get
            {
                return m_particleSystem;
            }
            set 
            {
                m_particleSystem = value;
            }
        }
        
        public List<ParticleEmiter> particleEmiter
        {
            get
            {
                return m_particleEmiter;
            }
            set
            {
                m_particleEmiter = value;
            }
        }
        public List<LanreVanCurve> particlecurve
        {
            get
            {
                return m_particlecurve;
            }
            set
            {
                m_particlecurve = value;
            }
        }
        public List<LanreVanCurvePoint> points
        {
            get
            {
                return m_particlePoint;
            }
            set
            {
                m_particlePoint = value;
            }
        }

        /// <summary>
        /// Starting with empty lists means an empty save binds to nothing: the loops skip, and
        /// addOffsetOnNewElement leaves the counter unchanged because i stays 0 and top equals the
        /// counter.
        /// </summary>
        public ParticleSaveData()
        {
            m_particleSystem = new List<ParticleSystem.ParticleSystem>();
            m_particleEmiter = new List<ParticleEmiter>();
            m_particlecurve = new List<LanreVanCurve>();
            m_particlePoint = new List<LanreVanCurvePoint>();
        }

        /// <summary>
        /// Binds straight into the controller's global system list with no id shift; emitters use
        /// their parameterless BindParent while curves and points search
        /// ParticleControler.Instance.m_systems.
        /// </summary>
        public void BindStructure()
        {
            foreach (ParticleSystem.ParticleSystem psys in this.particleSystem)
            {
                // Emptied first so each system starts with no emitters before the emitters below
                // attach to it.
                psys.m_emiters.Clear();
                ParticleControler.Instance.m_systems.Add(psys);
            }
            
            foreach (ParticleEmiter emiter in this.particleEmiter)
            {
                emiter.BindParent();
            }
            foreach (LanreVanCurve curve in this.particlecurve)
            {
                curve.BindParent(ParticleControler.Instance.m_systems);
            }
            
            foreach (LanreVanCurvePoint point in this.points)
            {
                point.BindParent(ParticleControler.Instance.m_systems);
            }
        }
        /// <summary>
        /// Systems come from the saveData argument while emitters, curves and points come from this
        /// instance; the systems go into a new local list that binding and the id shift act on, and
        /// the controller's m_systems is not touched.
        /// </summary>
        public List<ParticleSystem.ParticleSystem> BindStructure(ParticleSaveData saveData)
        {
            List<ParticleSystem.ParticleSystem> ls_psystem = new List<ParticleSystem.ParticleSystem>();
            foreach (ParticleSystem.ParticleSystem psys in saveData.particleSystem)
            {
                psys.m_emiters.Clear();
                ls_psystem.Add(psys);
            }

            foreach (ParticleEmiter emiter in this.particleEmiter)
            {
                emiter.BindParent(ls_psystem);
            }
            foreach (LanreVanCurve curve in this.particlecurve)
            {
                curve.BindParent(ls_psystem);
            }

            foreach (LanreVanCurvePoint point in this.points)
            {
                point.BindParent(ls_psystem);
            }
            // The shift runs after binding because it reaches emitters, curves and points only
            // through each system's m_emiters and each emitter's m_curves.
            addOffsetOnNewElement(ls_psystem);
            return ls_psystem;
        }
        /// <summary>
        /// Imports this instance's emitters, curves and points into an existing system; saveData is
        /// not read. A temporary system stands in as parent so curves and points can bind and ids
        /// can be shifted, then the emitters are moved onto forcedSystem.
        /// </summary>
        public List<ParticleSystem.ParticleSystem> BindStructure(ParticleSaveData saveData, ParticleSystem.ParticleSystem forcedSystem)
        {
            List<ParticleSystem.ParticleSystem> ls_psystem = new List<ParticleSystem.ParticleSystem>();
            ParticleSystem.ParticleSystem system = new ParticleSystem.ParticleSystem();
            // The temporary system is the only entry, so every curve and point below binds against
            // it.
            ls_psystem.Add(system);

            foreach (ParticleEmiter emiter in this.particleEmiter)
            {
                emiter.m_parent = system;
                emiter.parentUniqueId = system.uniqueId;
                system.m_emiters.Add(emiter);
                emiter.PersonalCurve = new LanreVanEmiterCurve(emiter, Microsoft.Xna.Framework.Graphics.Color.White);
                // The personal curve spans the emitter's saved active time, from startTime to
                // endTime.
                emiter.PersonalCurve.m_CurvePoint[0].realpositionFloat = new Microsoft.Xna.Framework.Vector2(emiter.startTime,0);
                emiter.PersonalCurve.m_CurvePoint[1].realpositionFloat = new Microsoft.Xna.Framework.Vector2(emiter.endTime,0);
                emiter.PersonalCurve.validate();
            }
            foreach (LanreVanCurve curve in this.particlecurve)
            {
                curve.BindParent(ls_psystem);
            }

            foreach (LanreVanCurvePoint point in this.points)
            {
                point.BindParent(ls_psystem);
            }
            addOffsetOnNewElement(ls_psystem);

            // After the shift, each emitter is reparented to forcedSystem with parentUniqueId set
            // to forcedSystem's id, which addOffsetOnNewElement never changed because forcedSystem
            // was not in the list.
            foreach (ParticleEmiter emiter in system.m_emiters)
            {
                emiter.m_parent = forcedSystem;
                emiter.parentUniqueId = forcedSystem.uniqueId;
                forcedSystem.m_emiters.Add(emiter);
                emiter.PersonalCurve = new LanreVanEmiterCurve(emiter, Microsoft.Xna.Framework.Graphics.Color.White);
                
                emiter.PersonalCurve.validate();
            }
            // The returned list holds only forcedSystem; the temporary system is dropped.
            ls_psystem.Clear();
            ls_psystem.Add(forcedSystem);
            return ls_psystem;
        }


        /// <summary>
        /// Same binding as the list form, but returns the saved systems keyed by name.
        /// Dictionary.Add throws if two systems share a name, after the earlier systems' emitter
        /// lists have already been cleared.
        /// </summary>
        public Dictionary<string, ParticleSystem.ParticleSystem> BindDictionaryStructure(ParticleSaveData saveData)
        {
            Dictionary<string, ParticleSystem.ParticleSystem> dic_psys = new Dictionary<string, ParticleSystem.ParticleSystem>();
            List<ParticleSystem.ParticleSystem> ls_psystem = new List<ParticleSystem.ParticleSystem>();
            foreach (ParticleSystem.ParticleSystem psys in saveData.particleSystem)
            {
                psys.m_emiters.Clear();
                dic_psys.Add(psys.name, psys);
                ls_psystem.Add(psys);
            }

            foreach (ParticleEmiter emiter in this.particleEmiter)
            {
                emiter.BindParent(ls_psystem);
            }
            foreach (LanreVanCurve curve in this.particlecurve)
            {
                curve.BindParent(ls_psystem);
            }

            foreach (LanreVanCurvePoint point in this.points)
            {
                point.BindParent(ls_psystem);
            }
            addOffsetOnNewElement(ls_psystem);
            return dic_psys;
        }
        /// <summary>
        /// Shifts every id reachable from lsys by the controller's current UniqueId, together with
        /// each parent reference, so links between imported elements stay consistent. Example: with
        /// the counter at 100, a system with id 0 and an emitter with id 1 and parentUniqueId 0
        /// become 100, 101 and 100. The counter is only changed after the loop, so every element
        /// gets the same offset.
        /// </summary>
        void addOffsetOnNewElement(List<ParticleSystem.ParticleSystem> lsys)
        {
            int i = 0;
            // top tracks one past the highest shifted id, starting from the counter itself.
            var top = ParticleControler.Instance.UniqueId;
            foreach (ParticleSystem.ParticleSystem psys in lsys)
            {
                i++;
                psys.uniqueId += ParticleControler.Instance.UniqueId;
                if (psys.uniqueId >= top) top = psys.uniqueId + 1;
                
                foreach (ParticleEmiter emiter in psys.m_emiters)
                {
                    i++;
                    emiter.uniqueId += ParticleControler.Instance.UniqueId;
                    if (emiter.uniqueId >= top) top = emiter.uniqueId + 1;
                    emiter.parentUniqueId += ParticleControler.Instance.UniqueId;
                    foreach (LanreVanCurve curve in emiter.m_curves)
                    {
                        i++;
                        curve.uniqueId += ParticleControler.Instance.UniqueId;
                        if (curve.uniqueId >= top) top = curve.uniqueId + 1;
                        curve.m_parentUniqueId += ParticleControler.Instance.UniqueId;
                        foreach (LanreVanCurvePoint mapPoint in curve.m_CurvePoint)
                        {
                            i++;
                            mapPoint.uniqueId += ParticleControler.Instance.UniqueId;
                            if (mapPoint.uniqueId >= top) top = mapPoint.uniqueId + 1;
                            mapPoint.m_parentID += ParticleControler.Instance.UniqueId;
                        }
                    }

                }
            }
            // Advance the shared counter by the number of elements visited, and past the highest
            // id shifted here, so the next import's offset starts past every id shifted here.
            // Example: one system with one emitter, one curve and two points gives i = 5.
            ParticleControler.Instance.UniqueId += i;
            // Taking top as well covers saved ids larger than the element count: with the counter
            // at 100 and one system with saved id 7, i is 1 but top is 108, so the counter becomes
            // 108 rather than 101.
            if (top > ParticleControler.Instance.UniqueId) ParticleControler.Instance.UniqueId = top;
        }
    }
}
