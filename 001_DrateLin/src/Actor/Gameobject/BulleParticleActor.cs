/*
 * Moves a bubble projectile that has no collision groups toward one of two targets and removes it
 * when it gets there. One target is a bulle slot, which it marks full. The other is a point fixed
 * relative to the camera view, where it adds one to the level's wing count. Each update cancels
 * the body's accumulated force, pushes along m_orientation, runs the base projectile update, tests
 * for arrival, then re-aims and cancels gravity. m_isGoingtoFlyn picks the target; when it is
 * false, slot is read on every update.
 */
using System;
using DrateLin.Engine;
using DrateLin.Actor.Enemies;
using DrateLin.Actor.Players;
using DrateLin.Actor.Enemies.Projectile;
using DrateLin.Actor.Gameobject;
using DrateLin.Controller;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using ToMapEditor.Selectable.Physicobject;
using ToMapEditor.Selectable;
using ToMapEditor.Selectable.Trigger;

namespace DrateLin.Actor.Gameobject
{
    class BulleParticleActor : BaseProjectile
    {
        /// <summary>
        /// Destination slot, read on every update while m_isGoingtoFlyn is false; giveBulle marks
        /// it full.
        /// </summary>
        public B2Slot slot;
        /// <summary>
        /// Point the bubble steers toward; it is refreshed after the arrival test, so arrival is
        /// measured against the previous update's target.
        /// </summary>
        public Vector2 target;
        public bool m_isGoingtoFlyn;
        GameCamera m_camera;

        public BulleParticleActor(PhysicObject po, LevelContainer l, GameCamera Camera) : base(po, l)
        {
            m_camera = Camera;
            m_isGoingtoFlyn = false;

        }

        public override void intialise()
        {
            base.intialise();
            // Once m_lifeTime drops below zero, the bubble is delivered as if it had arrived.
            m_lifeTime = 3000;
            cSolver.m_Restitution = COLLID_WITH.None;
            setCenterPosition(startpos);

            // Cancels the force the body already holds before the push, so the launch does not add
            // to leftover force.
            applyForce(-m_body._force + this.force * m_orientation);
            

            // With no collision groups, the empty collision callbacks below are the bubble's whole
            // reaction to contact.
            cSolver.m_collidWith = COLLID_WITH.None;

            m_visible = true;

            ParticleManager.instantKillSystem(m_particle);
            ParticleManager.instantKillSystem(m_particleTrainee);

        }

        public override void update(GameTime dt)
        {
            if (po.ToRemove)
                return;

            // The camera position with Y flipped, moved back by half the zoomed visible area to a
            // corner of the view, plus 150 by 125 scaled by the zoom, so the point keeps its place
            // on screen at any zoom.
            Vector2 backPos = (
                m_camera.Position * new Vector2(1, -1)
                            - m_camera.GameAreaSize / (2 * m_camera.m_Zoom)
                            + new Vector2(150, 125) / (m_camera.m_Zoom));
            this.speed = Vector2.Zero;

            // Cancel, then re-apply along m_orientation, so thrust never builds up from one update
            // to the next.
            m_body.ApplyForce(-m_body._force, m_body.GetWorldCenter());

            m_body.ApplyForce(this.force * m_orientation, m_body.GetWorldCenter());
            

            
            base.update(dt);
            
            // Arriving within 32 units of the target, or running out of lifetime, ends the flight.
            if ((GetCenterPosition()-target).Length()<32
                || m_lifeTime<0)
            {
                if (m_isGoingtoFlyn)
                    catchBulle();
                    else
                   giveBulle();
            }

            if (m_isGoingtoFlyn)
            {
                // Thrust grows by one unit per 10 ms of frame time and is clamped to ±120; a 16 ms
                // frame adds 1.6.
                this.force = MathHelper.Clamp(this.force + dt.ElapsedGameTime.Milliseconds / 10f, -120 , 120); 
                target = backPos;
            }
            else
            {

                target = slot.GetCenterPosition();

            }

            // Skips re-aiming when the bubble sits exactly on the target, where normalizing a zero
            // vector would give NaN.
            if (GetCenterPosition() - target != Vector2.Zero)
                m_orientation = Vector2.Normalize(target - GetCenterPosition());

            m_body.ApplyForce(m_body._force*8, m_body.GetWorldCenter()); // *8 pour compenser le amss ridiculement basse
            // Keeps only the vertical part of world gravity and applies its opposite scaled by
            // mass, so the bubble flies without falling.
            m_body.ApplyForce(-m_body._mass * PhysicEngine.m_world.Gravity*Vector2.UnitY, m_body.GetWorldCenter());
        }

        private void catchBulle()
        {

            po.ToRemove = true;

            // Adds one to the current level's wing count; the particle plays at a fixed point, not
            // at the bubble.
            LevelLoader.GameContext.CurrentLevelContext.m_currentLevelWings++;
            ParticleManager.PlayParticle("bulle_in", new Vector2(135, 110), null);
            AudioEngine.PlayFx("Flyn_normal", "Flyn_helys_hub");
        }

        private void giveBulle()
        {

            // With no slot, nothing is marked full, but the bubble is still removed below.
            if (this.slot != null)
            {
                (this.slot.po as B2BulleSlot).isFull = true;
                this.slot.WaitingForBulle = false;
                AudioEngine.PlayFx("Environnement", "Flotteurs_in");
                AudioEngine.PlayFx("Flyn_normal", "Flyn_helys_hub");
                // The particle is placed at the slot's center offset from its game position, and
                // the slot is passed along with it.
                ParticleManager.PlayParticle("bulle_in_slot", (this.slot.GetCenterPosition()-this.slot.gameposition), this.slot );


            }
              
            po.ToRemove = true;

        }

        /// <summary>
        /// The empty handlers mean objects, ground and walls do not affect the bubble.
        /// </summary>
        public override void OnCollide(GameObject obj)
        {
            
        }

        public override void onGroundCollide()
        {
        }

        public override void WallCollid()
        {
        }
        public override string getShaderName() { return "bulle"; }

    }
}
