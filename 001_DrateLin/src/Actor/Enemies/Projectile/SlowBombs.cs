/*
 * Enemy projectile that drifts under a steady push. It is drawn behind the player and lives on a
 * countdown. Each update it applies ForceDirection to a dynamic, heavily damped body, and it
 * strikes any vulnerable object it touches.
 */
using DrateLin.Actor.Players;
using DrateLin.Engine;
using Microsoft.Xna.Framework;
using ToMapEditor.Selectable;
using ToMapEditor.Selectable.Physicobject;
using Box2D.net;

namespace DrateLin.Actor.Enemies.Projectile
{
    class SlowBombs : BaseProjectile
    {
        public bool Targetting = false;
        public Vector2 ForceDirection = Vector2.Zero;

        public SlowBombs(PhysicObject po, LevelContainer l)
            : base(po, l)
        {
            po.BackPlayer = true;
            po.m_subLayer = -11;
            this.m_type = ProjectileType.MECHANT;
            m_lifeTime = 7500;
        }

        public override void intialise()
        {
            base.intialise();
            po.m_enableYwokRebound = true;
            // A damping of 8 bleeds speed off quickly, so the constant push from update settles
            // into a steady drift instead of building up speed.
            m_body._linearDamping = 8f;
            m_body._type = BodyType.DYNAMIC;
            this.cSolver.m_collidWith = COLLID_WITH.ENNEMIES | COLLID_WITH.PROJECTILE_ENNEMY;
            this.cSolver.m_Restitution = COLLID_WITH.ENNEMIES;
           setCenterPosition(startpos);
           Vector2 vel = (GetCenterPosition() - gameposition);
           m_visible = true;
        }

        public override void update(GameTime dt)
        {
            if (m_lifeTime < 0)
            {
                ParticleManager.PlayParticle(m_BoomTicule, GetCenterPosition());
            }
            base.update(dt);
            // The push is applied after base.update on every frame. ForceDirection starts at zero,
            // so the bomb stays put until a caller sets a direction.
            this.applyForce(1f * this.ForceDirection);
        }
        public override void OnCollide(GameObject obj)
        {
            if (obj.m_vulnerable)
            {
                obj.onHit();
            }
        }

    }
}
