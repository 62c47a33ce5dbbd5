/*
 * Runtime instance of a particle system placed in the game, optionally tied to a parent actor. The
 * constructor wraps each emitter of the source system in a ParticleGameEmiter that points back to
 * this instance. Those emitters call the position, angle, rotation and size helpers here. update
 * advances the age in milliseconds, handles the kill flags and reports whether every emitter has
 * finished, so the caller can drop the system. Draw simply delegates to the emitters.
 */
using System.Collections.Generic;
using NorleZa.ParticleSystem;
using Microsoft.Xna.Framework;
using DrateLin.Actor;
using ToMapEditor.Selectable;
using Microsoft.Xna.Framework.Graphics;

namespace DrateLin.Engine.ToMapParticule
{
    public class ParticleGameSystem
    {
        public ParticleSystem m_system;

        public float m_age;

        public List<ParticleGameEmiter> m_emiterList;

        public Vector2 m_systemPosition;

        public GameObject m_ActorParent;

        public Vector2 m_ActorParentStartPosition;

        public float m_systemGloblaRotation;

        public float m_ScrollSpeed = 0;

        public bool m_AtLeastOneEmiterFollow;

        private bool forceKillSystem;

        public bool m_instantKill;
        public bool m_forceKillSystem { get { return forceKillSystem; } set { forceKillSystem = value; } }

        private ParticleManager m_particleManager;

        public GameCamera camera { get { return m_particleManager.camera; } }

        public ParticleGameSystem(ParticleSystem s, Vector2 position)
        {
        }

        public ParticleGameSystem(ParticleSystem s, Vector2 position, GameObject parent)
        {
        }

        /// <summary>
        /// m_ActorParentStartPosition is captured here, so getStartPosition measures how far the
        /// parent has moved since creation.
        /// </summary>
        public ParticleGameSystem(ParticleManager pm, ParticleSystem s, Vector2 position, GameObject parent, float rotation)
        {
            m_particleManager = pm;
            m_systemGloblaRotation = rotation;
            m_AtLeastOneEmiterFollow = false;
            m_instantKill = false;
            m_system = s;
            m_systemPosition = position;
            if (parent != null)
            {
                m_ActorParent = parent;
                m_ActorParentStartPosition = parent.gameposition;
            }

            m_emiterList= new List<ParticleGameEmiter>();
            m_age = 0f;
            foreach (ParticleEmiter e in s.m_emiters)
            {
                m_emiterList.Add(new ParticleGameEmiter(e, this));
                // The flag becomes true if any single emitter follows its parent.
                m_AtLeastOneEmiterFollow = e.m_followParent || m_AtLeastOneEmiterFollow;
            }
            
        }
        public bool update(GameTime dt, Rectangle camViewport)
        {
            if (m_AtLeastOneEmiterFollow)
            {
                if (m_ActorParent != null)
                {
                    if (m_ActorParent.m_body == null)
                    {
                        m_forceKillSystem = true;
                    }
                }
            }
            // An infinite system only reports completion when it is being killed. A finite one
            // also needs every emitter to return true below.
            bool ret = !m_system.Isinfinite || m_forceKillSystem;
            
            if (m_instantKill)
            {
                m_forceKillSystem = true;
                // The age is pushed past the duration, and particle lists are cleared, so the
                // system vanishes this frame instead of fading out.
                m_age = m_system.dure + 1f;
                foreach (ParticleGameEmiter item in m_emiterList)
                {
                    item.m_particleList.Clear();
                }
            }
            if (m_forceKillSystem)
                m_age = m_system.dure + 1f;
            m_age += dt.ElapsedGameTime.Milliseconds;
            if (m_age > m_system.dure)
            {
                if (m_system.Isinfinite && !m_forceKillSystem)
                {
                    // Infinite systems loop: with dure 1000, an age of 990 plus 20 ms becomes 1010
                    // and then wraps to 10.
                    m_age = m_age % m_system.dure;
                }

            }
            
            foreach (ParticleGameEmiter e in m_emiterList)
            {
                bool emiterRet = e.update(dt, camViewport);
                // Every emitter is updated even when ret is already false, because the call order
                // keeps each emitter advancing.
                ret = ret && emiterRet;
            }
            return ret;
            
        }

        public void changeEmiterParticleLifeTime(float lifeTime)
        {
            foreach(ParticleGameEmiter gameEmiter in m_emiterList)
            {
                gameEmiter.m_emiter.particleLifeTime = lifeTime;
            }
        }

        public Vector2 getDrawPos()
        {
            Vector2 camPos = m_particleManager.cameraPosition;
            float zoom = m_particleManager.camera.m_Zoom;
                if (m_system.m_onScreen)
                {
                    // On-screen systems treat their position as pixels on a 1280x720 view. With
                    // zoom 1 and camera (640, -360), the offset is (0, 0), so the position maps
                    // straight to world space.
                    return m_systemPosition/zoom + new Vector2(camPos.X - 1280/(2f*zoom) + 0, -camPos.Y - 720/(2f*zoom));
                }
                else if (m_system.m_followParent)
                {
                    if (m_ActorParent != null)
                    {
                        return m_systemPosition + m_ActorParent.gameposition;
                    }
                }
                // Parallax fallback, also reached by a following system whose parent is gone. A
                // scroll speed of 0 pins the system to its world position, and the result is
                // truncated to whole pixels.
                Vector2 ret = new Vector2((int)(m_systemPosition.X + m_ScrollSpeed * camPos.X), (int)(m_systemPosition.Y - m_ScrollSpeed * camPos.Y));

                return ret;
        }

        public Vector2 getStartPosition()
        {
            if (m_system.m_followParent)
            {
                if (m_ActorParent != null)
                {
                    // The parent's displacement since creation. If the parent is missing, the
                    // system is flagged ToRemove and zero is returned.
                    return m_ActorParent.gameposition- m_ActorParentStartPosition;
                }
                else m_system.ToRemove = true;
            }
            return Vector2.Zero;
            
        }

        public float getStartAngle()
        {
            if (m_system.m_followParent)
            {
                if (m_ActorParent != null)
                {
                    // The parent's angle is negated before adding the system's base rotation,
                    // which matches getRotation.
                    return -m_ActorParent.angle + m_systemGloblaRotation ;
                }
                else m_system.ToRemove = true;
            }
            return 0;
        }

        public float getRotation()
        {
            float ownerRotation = m_systemGloblaRotation;
            if (m_system.m_followParent)
                if (m_ActorParent != null)
                {
                    ownerRotation += -m_ActorParent.angle;
                }

            return ownerRotation;
        }

        public Vector2 getOwnerSize()
        {
            if (m_ActorParent != null)
            {
                // The size of the parent's primitive, or zero without a parent.
                return new Vector2(m_ActorParent.po.primitive.Width, m_ActorParent.po.primitive.Height);
            }
            return Vector2.Zero;
        }

        public void Draw(RenderManager rm)
        {
            foreach (ParticleGameEmiter e in m_emiterList)
            {
                e.Draw(rm);
            }
        }

        public void reset()
        {
            foreach(ParticleGameEmiter ge in m_emiterList)
            {
                ge.reset();
            }
        }
    }
}
