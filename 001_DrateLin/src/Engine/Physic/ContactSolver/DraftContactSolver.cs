/*
 * Handles contacts for a Draft object: when a player's body begins touching it, the Draft's Start
 * is called with that player. Contacts are ignored while the game is in the terrain vision layer.
 * PreSolve disables every contact, so the Draft never pushes bodies physically. EndContact does
 * nothing.
 */
using Box2D.net;
using ToMapEditor.Selectable;
using DrateLin.Actor.Gameobject;
using DrateLin.Controller;
using DrateLin.Actor.Players;
using Microsoft.Xna.Framework;
using ToMapEditor;
using DrateLin.Actor;


namespace DrateLin.Engine.Physic.ContactSolver
{
    class DraftContactSolver : contactSolver
    {
        public Draft m_owner;

        public DraftContactSolver(Draft g, GameContext gc)
            : base(gc)
        {
            m_owner = g;
            // Registers as an obstacle with no restitution, so other solvers' collidWith masks
            // decide whether they react to it.
            m_type = COLLID_WITH.OBSTACLE;
            m_Restitution = COLLID_WITH.NONE;
        }

        public override void BeginContact(Contact contact)
        {

            if (m_gameContext.vision == Vision_Layer.TERRAIN)
            {
                return;
            }
            base.BeginContact(contact);

            contactSolver userDataA = (contactSolver)contact._fixtureA._body._userData;
            contactSolver userDataB = (contactSolver)contact._fixtureB._body._userData;

            // Each side must list the other's type. For example, a solver whose collidWith lacks
            // OBSTACLE never triggers the Draft.
            if (((userDataA.m_collidWith & userDataB.m_type) == COLLID_WITH.NONE) || ((userDataB.m_collidWith & userDataA.m_type) == COLLID_WITH.NONE))
            {
                return;
            }

            DrateLin.Actor.Players.Player p = null;
            if (userDataA is playerContactSolver)
            {
                p = (Player)((playerContactSolver)userDataA).m_owner;

            }
            // If both sides are player solvers, the player on side B is the one passed to Start.
            if (userDataB is playerContactSolver)
            {
                p = (Player)((playerContactSolver)userDataB).m_owner;

            }

            if (p != null)
            {
                m_owner.Start(p);
            }
        }


        public override void EndContact(Contact contact)
        {
        }

        public override void PreSolve(Contact contact, ref Manifold oldManifold)
        {

            base.PreSolve(contact, ref oldManifold);

            // Disabling the contact lets bodies pass through, but in Box2D a disabled contact
            // still keeps reporting begin and end events.
            contact.SetEnabled(false);
        }
    }
}
