/*
 * Runs a physics-driven projectile that expires on a timer or on contact. intialise turns it into
 * a dynamic body at startpos and pushes it with force, and each update counts down m_lifeTime.
 * Running out of time, touching a game object, the ground or a wall all end in Boom. Boom plays
 * the optional explosion sound, kills both particle systems, flags the physic object for removal
 * and spawns m_BoomTicule at the body's centre. Callers set startpos, force and the particle and
 * sound fields before intialise reads them.
 */
using System;
using DrateLin.Engine;
using ToMapEditor.Selectable.Physicobject;
using Microsoft.Xna.Framework;
using DrateLin.Engine.ToMapParticule;
using NorleZa;
using Box2D.net;
using ToMapEditor.Selectable;

namespace DrateLin.Actor.Enemies.Projectile
{
    class BaseProjectile : GameObject
    {
        public ProjectileType m_type;
        /// <summary>
        /// Remaining life in milliseconds, 5000 by default.
        /// </summary>
        public int m_lifeTime;
        public Vector2 m_orientation;

        public Vector2 startpos;
        public float force;

        public ParticleGameSystem m_particle;
        public ParticleGameSystem m_particleTrainee;
        public string m_particleName;
        public string m_BoomTicule = "projectil_explosion_01";
        public String m_explodeSoundGroupe;
        public String m_explodeSound;

        public BaseProjectile(PhysicObject po, LevelContainer l)
            : base(po, l)
        {
            m_type = ProjectileType.MECHANT ;
            m_lifeTime = 5000;
        }

        public override void intialise()
        {
            base.intialise();

            cSolver.m_Restitution = COLLID_WITH.NONE; 
            m_body._type = BodyType.b2_dynamicBody;
            cSolver.m_collidWith = COLLID_WITH.MOB|COLLID_WITH.GROUND;
            m_fixture._filter.categoryBits = 0x20;
            // Box2D filtering: two fixtures touch only when each one's category bits overlap the
            // other's mask bits.
            m_fixture._filter.maskBits = 0x3B;
            setCenterPosition(startpos);

            applyForce(force * new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle)));
            angle = po.rotation;
            m_visible = false;
        }

        public override void update(GameTime dt)
        {
            angle = m_body.Rotation;

            // With 16 ms frames this reaches 8 after 312 updates and -8 after 313, so the strict
            // test fires on the 313th update; exactly 0 does not fire it.
            m_lifeTime -= dt.ElapsedGameTime.Milliseconds;
            if(m_lifeTime < 0)
            {
                Boom();
            }

            base.update(dt);
        }

        public override void OnCollide(GameObject obj)
        {
            // Only vulnerable objects are told they were hit, but the projectile explodes on any
            // object it touches.
            if (obj.m_vulnerable)
            {
                obj.onHit();
            }
            Boom();
            base.OnCollide(obj);
        }

        public override void onGroundCollide()
        {
            Boom();
            base.onGroundCollide();
        }

        public override void WallCollid()
        {
            Boom();
            base.WallCollid();
        }

        public void Boom()
        {
            // The sound plays only when both the group and the name are set.
            if (!string.IsNullOrEmpty(m_explodeSound) && !string.IsNullOrEmpty(m_explodeSoundGroupe))
            {   
                AudioEngine.PlayFx(m_explodeSoundGroupe,m_explodeSound,false);
            }

            ParticleManager.instantKillSystem(m_particle);
            ParticleManager.forceKillParticle(m_particleTrainee);
            // Removal goes through the ToRemove flag, and the explosion is placed at the centre
            // read just after it.
            po.ToRemove = true;
            Vector2 pos = GetCenterPosition();
            ParticleManager.PlayParticle(m_BoomTicule, pos);
        }
    }
}
