/*
 * Forwards each Box2D contact callback to the contactSolver objects stored as user data on the two
 * touching bodies, one per body, A first then B. A callback reaches the solvers only when both
 * bodies carry one, so contacts involving a body without a solver are left to default handling.
 */
using Microsoft.Xna.Framework;
using Box2D.net;
using DrateLin.Engine.Physic.ContactSolver;

namespace DrateLin.Engine.Physic.Listener
{
    class GroundListener : IContactListener
    {
        #region IContactListener Members

        void IContactListener.BeginContact(Contact contact)
        {
            // The explicit cast throws if a body's user data holds some other type; null user data
            // yields null and is filtered below.
            contactSolver cs_a = (contactSolver)contact._fixtureA._body._userData;
            contactSolver cs_b = (contactSolver)contact._fixtureB._body._userData;
            // If only one body has a solver, neither is notified, so one-sided contacts get no
            // Begin/End pairing.
            if (cs_a != null && cs_b != null)
            {
                cs_a.BeginContact(contact);
                cs_b.BeginContact(contact);
            }
        }

        void IContactListener.EndContact(Contact contact)
        {
            contactSolver cs_a = (contactSolver)contact._fixtureA._body._userData;
            contactSolver cs_b = (contactSolver)contact._fixtureB._body._userData;
            if (cs_a != null && cs_b != null)
            {
                cs_a.EndContact(contact);
                cs_b.EndContact(contact);
            }
        }

        void IContactListener.PreSolve(Contact contact, ref Manifold oldManifold)
        {
            // Enabling before the solvers run lets either one disable the contact for this step;
            // moving this after them would undo their choice.
            contact.SetEnabled(true);
            contactSolver cs_a = (contactSolver)contact._fixtureA._body._userData;
            contactSolver cs_b = (contactSolver)contact._fixtureB._body._userData;
            if (cs_a != null && cs_b != null)
            {
                // Both solvers receive the same manifold by reference, so B sees anything A
                // changed.
                cs_a.PreSolve(contact, ref oldManifold);
                cs_b.PreSolve(contact, ref oldManifold);
            }
        }

        void IContactListener.PostSolve(Contact contact, ref ContactImpulse impulse)
        {
            contactSolver cs_a = (contactSolver)contact._fixtureA._body._userData;
            contactSolver cs_b = (contactSolver)contact._fixtureB._body._userData;
            if (cs_a != null && cs_b != null)
            {
                cs_a.PostSolve(contact, ref impulse);
                cs_b.PostSolve(contact, ref impulse);
            }
        }

        #endregion
    }
}
