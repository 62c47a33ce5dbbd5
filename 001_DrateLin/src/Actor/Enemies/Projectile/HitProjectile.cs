/*
 * Sets up an enemy projectile from an editor physics object. The constructor fixes its type, its
 * dynamic body, its launch angle, its particle names and what it collides with, and intialise
 * applies these to the body after the base setup has run. Its sprite is hidden, and a particle
 * system attached to it is played instead.
 */
using System;
using Microsoft.Xna.Framework;
using DrateLin.Engine;
using DrateLin.Actor.Players;
using DrateLin.Actor;
using Box2D.net;
using ToMapEditor.Selectable.Physicobject;
using DrateLin.Engine.ToMapParticule;
using ToMapEditor.Selectable;

namespace DrateLin.Actor.Enemies.Projectile
{
    class HitProjectile : BaseProjectile
    {
        public BodyType m_bodyType;
        public COLLID_WITH m_collisionType;

        public HitProjectile(PhysicObject po, LevelContainer l) : base(po, l)
        {
            m_type = ProjectileType.MECHANT;
            m_bodyType = BodyType.Dynamic;
            angle = po.rotation;

            m_particleName = "projectil_01";
            m_BoomTicule = "boss01_shootboom01";
            m_collisionType = COLLID_WITH.PlayerAndRest;
        }

        public override void intialise()
        {
            base.intialise();

            // These assignments come after base.intialise, so they act on the body and solver it
            // created. A damping of 1 makes the shot slow down over time.
            m_body._linearDamping = 1;
            m_body._type =  m_bodyType;
            cSolver.m_Restitution = COLLID_WITH.None;
            cSolver.m_collidWith = m_collisionType;

            setCenterPosition(startpos);

            // Kinematic bodies ignore forces, so speed is set directly; this path negates the
            // angle. A dynamic body already took its launch force in base.intialise.
            if (m_bodyType == BodyType.Kinematic)
            {
                m_body._linearVelocity = force * new Vector2((float)Math.Cos(-angle), (float)Math.Sin(-angle));
            }

            m_body.Rotation = po.rotation;
            // The particle is placed relative to gameposition, so it is positioned as an offset
            // from the object's origin.
            Vector2 pc = GetCenterPosition() -gameposition;
            m_particle = ParticleManager.PlayParticle(m_particleName, pc, this);


            // A sensor fixture reports contacts but gets no physical response, so the shot passes
            // through whatever it touches.
            m_fixture.SetSensor(true);
            m_visible = false;
        }
    }
}
