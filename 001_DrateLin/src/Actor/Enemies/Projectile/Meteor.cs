/*
 * Enemy projectile that flies along the angle it had when it was set up. The constructor picks the
 * body type and collision mask, intialise copies them into the physics body and solver and starts
 * its particle, and update then rebuilds speed each frame from the stored spawn angle.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Box2D.net;
using ToMapEditor.Selectable.Physicobject;
using DrateLin.Engine;
using ToMapEditor.Selectable;

namespace DrateLin.Actor.Enemies.Projectile
{
    class Meteor : BaseProjectile
    {
        public BodyType m_bodyType;
        /// <summary>
        /// Angle captured in intialise; update builds the heading from this value, not from the
        /// current angle.
        /// </summary>
        float initialOrientation;
        public COLLID_WITH m_collisionType;
        public Meteor(PhysicObject po, LevelContainer l)
            : base(po, l)
        {
            m_type = ProjectileType.MECHANT;
            m_bodyType = BodyType.Dynamic;

            m_particleName = "projectil_01";
            m_BoomTicule = "boss01_shootboom01";
            // Public so it can be changed after construction; intialise copies it into cSolver.
            m_collisionType = (COLLID_WITH.PLAYER|COLLID_WITH.TERRAIN|COLLID_WITH.DYNAMIC);
        }
        public override void intialise()
        {
            base.intialise();
            m_body._linearDamping = 1;
            initialOrientation = angle;
            m_body._type = m_bodyType;
            cSolver.m_Restitution = COLLID_WITH.EMPTY;
            cSolver.m_collidWith = m_collisionType;

            setCenterPosition(startpos);

            // Only kinematic bodies get a launch velocity here; the angle is negated, so an angle
            // of 0 gives (force, 0).
            if (m_bodyType == BodyType.Kinematic)
                m_body._linearVelocity = force * new Vector2((float)Math.Cos(-this.angle), (float)Math.Sin(-this.angle));

            Vector2 dist = GetCenterPosition() - gameposition;

            m_particle = ParticleManager.PlayParticle(m_particleName, dist, this);


            // As a sensor the fixture reports contacts without a physical response; with m_visible
            // cleared, the particle is what is seen.
            m_fixture.SetSensor(true);
            m_visible = false;
        }
        public override void update(GameTime dt)
        {
            base.update(dt);
            speed = force*FlynTools.getVectorFromAngle(-initialOrientation);
            
           
        }
    }
}
