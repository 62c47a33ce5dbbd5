using Box2D.net;
using DrateLin.Actor;
using Microsoft.Xna.Framework;
using ToMapEditor.Selectable;

namespace DrateLin.Engine.Physic.ContactSolver
{
    /// <summary>
    /// Solver of a rope: a platform crossed from below and stood on from above, which tells the
    /// object standing on it that it is on a rope.
    /// </summary>
    public class ropeContactSolver : plateformeContactSolver
    {
        public ropeContactSolver(Plateforme rope, GameContext gc)
            : base(rope, gc)
        {
        }

        /// <summary>
        /// Holds a body above it that is not rising, unless its object is dropping through it, and
        /// an object climbing under it (Player pushes it up against the rope).
        /// </summary>
        protected override bool holds(Body body, GameObject owner, Vector2 normal)
        {
            bool held = normal.Y > 0 && body.GetLinearVelocity().Y >= 0 && (owner == null || !owner.m_disableRopeCollision)
                || normal.Y < 0 && owner != null && owner.po.m_State == ToMapEditor.Selectable.Physicobject.PlayerStates.CLIMB;
            if (held && owner != null)
            {
                owner.m_onRope = true;
            }
            return held;
        }

        public override void EndContact(Contact contact)
        {
            gameobjectContactSolver go = contact._fixtureA._body._userData as gameobjectContactSolver;
            if (go == null)
            {
                go = contact._fixtureB._body._userData as gameobjectContactSolver;
            }
            if (go != null)
            {
                go.m_owner.m_onRope = false;
            }
        }
    }
}
