/*
 * Enemy projectile that homes on the player. Until it is within 200 units it pushes toward the
 * player with a force that grows each frame. Once that close it locks the direction and pushes
 * along it at double force. Each update replaces the force on the body, cancels gravity while
 * homing, and calls base.update last unless the object is marked for removal.
 */
using Box2D.net;
using DrateLin.Engine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using ToMapEditor.Selectable;
using ToMapEditor.Selectable.Physicobject;

namespace DrateLin.Actor.Enemies.Projectile
{
    class ProjectilFollower : BaseProjectile
    {
        public BodyType m_bodyType;
        /// <summary>
        /// Set once the player is within 200 units and never cleared in this class, so steering
        /// stops from then on.
        /// </summary>
        public bool Targetting = false;
        public Vector2 targetDirection = Vector2.Zero;
        public ProjectilFollower(PhysicObject po, LevelContainer l)
            : base(po, l)
        {
            m_type = ProjectileType.MECHANT;
            m_bodyType = BodyType.Dynamic;
            m_lifeTime = 7500;
        }

        public override void intialise()
        {
            base.intialise();

            m_body._linearDamping = 1;
            m_body._type = m_bodyType;
            cSolver.m_Restitution = COLLID_WITH.EMPTY;
            cSolver.m_collidWith = (COLLID_WITH.PLAYER | COLLID_WITH.TERRAIN | COLLID_WITH.DYNAMIC);

            setCenterPosition(startpos);

            if (m_bodyType == BodyType.Kinematic)
                m_body._linearVelocity = force * new Vector2((float)Math.Cos(-this.angle), (float)Math.Sin(-this.angle));

            Vector2 dist = GetCenterPosition() - gameposition;

            m_particle = ParticleManager.PlayParticle(m_particleName, dist, this);

            m_fixture.SetSensor(true);
            m_visible = false;
        }
        public override void update(GameTime dt)
        {
            // Objects marked for removal skip both steering and base.update.
            if (((Selectable)po).ToRemove)
                return;
            if (Targetting)
            {
                speed = Vector2.Zero;
                // ApplyForce adds to the accumulated force, so subtracting it first makes the next
                // call set this step's force outright.
                m_body.ApplyForce(-m_body._force, m_body.GetWorldCenter());
                m_body.ApplyForce(2 * force * targetDirection, m_body.GetWorldCenter());
            }
            else
            {
                speed = Vector2.Zero;

                Vector2 ppos = LevelLoader.m_Player.GetCenterPosition();
                m_body.ApplyForce(-m_body._force, m_body.GetWorldCenter());
                m_body.ApplyForce(force * m_orientation, m_body.GetWorldCenter());
                // Grows by elapsed ms / 10 and is clamped to [-20, 20]: at 16 ms a frame it adds
                // 1.6, so from 0 it reaches 20 in about 13 frames. The new value takes effect next
                // frame.
                force = (float)MathHelper.Clamp(force + dt.ElapsedGameTime.Milliseconds / 10.0f, -20, 20);
                // Normalizing a zero vector gives NaN, so the old orientation is kept when the
                // projectile sits exactly on the player's center.
                if (GetCenterPosition()-ppos != Vector2.Zero)
                    m_orientation = Vector2.Normalize(ppos - GetCenterPosition());

                if ((GetCenterPosition() - ppos).Length() < 200)
                {
                    Targetting = true;

                    // Unit vector toward the player, frozen at lock-on.
                    targetDirection = -Vector2.Normalize(GetCenterPosition() - ppos);
                }



                float directionMultiple = 1;
                if ( ((DrawableSelectable)po).m_direction == Direction.LEFT)
                {
                    directionMultiple = -1.0f;
                }

                directionMultiple /= m_body._mass;

                m_body.ApplyForce(m_body._force, m_body.GetWorldCenter());
                // Multiplying Gravity by UnitY keeps only its Y part, so this mass-scaled opposite
                // force cancels gravity and the projectile does not fall while homing.
                m_body.ApplyForce(-m_body._mass * PhysicEngine.m_world.Gravity * Vector2.UnitY, m_body.GetWorldCenter());

            }
            base.update(dt);
        }
    }
}
