using System;
using Box2D.net;
using DrateLin.Actor;
using Microsoft.Xna.Framework;
using ToMapEditor.Selectable;

namespace DrateLin.Engine.Physic.ContactSolver
{
    /// <summary>
    /// Solver of a level's ground body. The ground is solid for a body when it is in the current
    /// view and both restitution masks accept the other's type; a solid contact gives the game
    /// object touching it the normal towards the ground, and the ground under its feet (landing on
    /// it: onGroundCollide).
    /// </summary>
    public class groundShapeContactSolver : contactSolver
    {
        protected Vision_Layer m_visionLayer;

        public groundShapeContactSolver(ToMapShape shape, GameContext gc)
            : this(shape.m_vision_layer, gc)
        {
        }

        protected groundShapeContactSolver(Vision_Layer visionLayer, GameContext gc)
            : base(gc)
        {
            m_visionLayer = visionLayer;
            // Also solid for whatever restitutes with players (BossElectri resets a shape to PLAYER).
            m_type = COLLID_WITH.GROUNDSHAPE | COLLID_WITH.PLAYER;
            enableContact = true;
        }

        /// <summary>
        /// A ground drawn for the other view is not there; any other layer is there in both views.
        /// </summary>
        public bool isSolidFor(contactSolver other)
        {
            return m_visionLayer != m_gameContext.getOtherVision(m_gameContext.vision)
                && (m_Restitution & other.m_type) != 0 && (other.m_Restitution & m_type) != 0;
        }

        public override void PreSolve(Contact contact, ref Manifold oldManifold)
        {
            bool groundIsA = contact._fixtureA._body._userData == this;
            Body body = (groundIsA ? contact._fixtureB : contact._fixtureA)._body;
            contactSolver other = (contactSolver)body._userData;
            enableContact = isSolidFor(other);
            if (!enableContact
                || !((fixtureUserData)contact._fixtureA._userData).m_EnableCollision
                || !((fixtureUserData)contact._fixtureB._userData).m_EnableCollision)
            {
                contact.SetEnabled(false);
                return;
            }

            if (!contact.IsEnabled() || !contact.IsTouching())
            {
                return;
            }

            WorldManifold manifold;
            contact.GetWorldManifold(out manifold);
            // From the body to the ground: +Y when the ground is under it.
            Vector2 normal = groundIsA ? -manifold._normal : manifold._normal;
            gameobjectContactSolver go = other as gameobjectContactSolver;
            GameObject owner = go == null ? null : go.m_owner;
            if ((owner != null && !owner.m_contactEnable) || !holds(body, owner, normal))
            {
                contact.SetEnabled(false);
                return;
            }
            if (owner == null)
            {
                return;
            }

            owner.m_WallNormal += normal;
            owner.m_normalList.Add(normal);
            if (Math.Abs(normal.Y) > Math.Abs(normal.X) && normal.Y > 0)
            {
                owner.m_groundCollidDeteced = true;
                if (!owner.m_onGround)
                    owner.onGroundCollide();
            }
        }

        /// <summary>
        /// Whether the ground holds a body (of a game object, or null) touching it along this
        /// normal: always, for a shape.
        /// </summary>
        protected virtual bool holds(Body body, GameObject owner, Vector2 normal)
        {
            return true;
        }
    }
}
