/*
 * Contact handling for a map button. Only players reach the base begin-contact logic, and
 * menu-only buttons also need the player in the USED state. Every contact is disabled before
 * solving, so bodies pass through the button.
 */
using Box2D.net;
using DrateLin.Actor.Players;
using DrateLin.Engine.Physic.ContactSolver;
using DrateLin.Engine.UI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using ToMapEditor.Selectable;
using ToMapEditor.Selectable.Physicobject;
using Microsoft.Xna.Framework.Input;


namespace DrateLin.Engine.Physic.ContactSolver
{
    class buttonContactSolver : gameobjectContactSolver
    {
        public buttonContactSolver(ToMapButton b, GameContext gc)
            : base(b, gc)
        {
            m_type = COLLID_WITH.PLAYERTRIGGER;
        }

        public override void BeginContact(Contact contact)
        {
            //To check if the player collid with the button
            Player player = getPlayerFromContact(contact);
            if (player == null)
            {
                return;
            }
            // Menu-only buttons ignore players in any state other than USED, so base.BeginContact
            // never runs for them.
            if (((DrateLin.Engine.UI.ToMapButton)m_owner).po.mustBeOnMenu && player.po.m_State != PlayerStates.USED)
            {
                return;
            }
            base.BeginContact(contact);
        }

        public override void EndContact(Contact contact)
        {
            base.EndContact(contact);
        }

        public override void PreSolve(Contact contact, ref Manifold oldManifold)
        {
            // Disabling in PreSolve affects only the current step, so it happens again on every
            // step. Begin and end events are still reported.
            contact.SetEnabled(false);
        }
    }
}
