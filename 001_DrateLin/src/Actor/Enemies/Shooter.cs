/*
 * A stationary turret that, while in the BAD state, spawns a 32 by 32 HitProjectile each time its
 * countdown falls below zero and then rewinds the countdown to a rate taken from the editor's
 * speed value; in CALM it does nothing.
 */
using System;
using Microsoft.Xna.Framework;
using ToMapEditor.Selectable.Physicobject;
using DrateLin.Engine;
using DrateLin.Actor.Enemies.Projectile;
using ToMapEditor.Selectable;

namespace DrateLin.Actor.Enemies
{
    class Shooter : gameEnemy
    {
        public float m_shootingTime;
        public float m_shootRate;

        public Shooter(enemy po, LevelContainer l)
            : base(po, l)
        {
            po.m_canMove = false;
        }

        public override void intialise()
        {
            base.intialise();
            cSolver.m_Restitution = ((enemy)po).Restitution_Type;
            angle = -po.rotation;
            m_rotateCenter = new Vector2((float)po.primitive.Width, (float)po.primitive.Height) / 2;
            // The editor's speed is reused as the delay in milliseconds between shots, since the
            // countdown is reduced by elapsed milliseconds.
            m_shootRate = ((enemy)po).speed;
        }

        public bool toStart = true;
        public override void update(GameTime dt)
        {
            // The countdown starts at zero, so the first shot comes on the first BAD update with
            // nonzero elapsed time.
            m_shootingTime -= dt.ElapsedGameTime.Milliseconds;
            executeIA();
            base.update(dt);
        }
        public override void executeIA()
        {
            if (eState == EnemyState.BAD)
            {
                executeBadIA();
            }
            if (eState == EnemyState.CALM)
            {
                executeCalmIA();
            }
        }

        public void executeCalmIA()
        {
        }
        public void executeBadIA()
        {
            if (m_shootingTime < 0)
            {
                HitProjectile j = new HitProjectile(new PhysicObject(null, null), LevelLoader);
                j.po.primitive = new Rectangle(0, 0, 32, 32);
                j.po.m_canMove = true;
                LevelLoader.AddObject(j);
                // The spawn point sits (Height + 64) / 2 units from the center along the aim, with
                // integer division first: a height of 64 gives 64 units.
                j.startpos = GetCenterPosition() + new Vector2((float)((po.primitive.Height + 64) / 2)) * new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle));
                j.force = ((enemy)po).force;
                j.angle = angle;
                // The projectile flies the way its spawn object is turned (HitProjectile reads po.rotation).
                j.po.rotation = angle;

                m_shootingTime = m_shootRate;
            }
        }
    }
}
