/*
 * Filters Box2D contact callbacks for a player body before they reach the player's own handling.
 * BeginContact and EndContact keep the owner's m_IsColliding counter in step. BeginContact runs
 * the category and mask checks, the per-fixture collision flags, the rebound flags and the rope
 * rule, and only then forwards the contact to Player.onContact. PreSolve lets a Nyls owner turn
 * its dash fixture back on while it touches a static body. Each side's contactSolver is read from
 * the body user data, so every body in such a contact must carry one.
 */
using DrateLin.Actor;
using DrateLin.Actor.Players;
using DrateLin.Engine;
using Microsoft.Xna.Framework;
using ToMapEditor.Selectable.Physicobject;
using ToMapEditor.Selectable;
using Physicobject = ToMapEditor.Selectable.Physicobject;
using DrateLin.Actor.Gameobject;

namespace DrateLin.Engine.Physic.ContactSolver
{
    class playerContactSolver : gameobjectContactSolver
    {
        public playerContactSolver(Player p,GameContext gc): base(p,gc)
        {

        }
        public override void BeginContact(Box2D.net.Contact contact)
        {
            // Counted before any early return, so it rises even for contacts that are filtered
            // out.
            m_owner.m_IsColliding ++; ;
            var A = (contactSolver)contact._fixtureA._body._userData;
            var B = (contactSolver)contact._fixtureB._body._userData;

            // In the TOUCH_RED_BULL state, a contact whose masks do not match returns here, before
            // the enableContact reset below.
            if (m_owner is Ywok && m_owner.po.m_State == Physicobject.PlayerStates.TOUCH_RED_BULL)
            {

                // Both directions must match: A's m_collidWith must share a bit with B's m_type,
                // and B's with A's. A single zero result rejects the contact.
                if ((A.m_collidWith & B.m_type) == 0 || (B.m_collidWith & A.m_type) == 0)
                {
                    return;
                }
            }
            // A cleared enableContact flag absorbs one BeginContact: the flag is re-armed and the
            // contact is not forwarded.
            if (enableContact == false || contact.IsEnabled() == false)
            {
                enableContact = true;
            }
            else
            {
               
               
                if (((fixtureUserData)(contact._fixtureA._userData)).m_EnableCollision == false || ((fixtureUserData)(contact._fixtureB._userData)).m_EnableCollision == false)
                {
                    return;
                }

                if ((A.m_collidWith & B.m_type) == 0 || (B.m_collidWith & A.m_type) == 0)
                {
                    return;
                }
                Player player= null;
                contactSolver other=null;
                // If both sides are player solvers, the B branch runs last, so other ends up as A.
                if (A is playerContactSolver)
                {
                    player = (Player) ((playerContactSolver) A).m_owner;
                    other = B;
                    if (!B.enableContact)
                    {
                        return;
                    }
                }
                if (B is playerContactSolver)
                {
                    other = A;
                    player = (Player)((playerContactSolver)B).m_owner;
                    if (!A.enableContact)
                    {
                        return;
                    }
                }
                

                // Game objects whose m_enableYwokRebound is false never reach onContact.
                if (other is gameobjectContactSolver)
                {
                    GameObject ob = ((gameobjectContactSolver) other).m_owner;
                    if (!ob.po.m_enableYwokRebound)
                    {
                        return;
                    }
                }

                if (other is ropeContactSolver)
                {
                    if (m_owner is Ywok)
                    {

                        if (m_owner.po.m_State == Physicobject.PlayerStates.TOUCH_RED_BULL)
                        {
                            Box2D.net.Manifold _manifold = default(Box2D.net.Manifold);
                            contact.GetManifold(ref _manifold);
                            Vector2 norm = _manifold._localNormal;
                            // The manifold normal is flipped when the rope is fixture A, so its
                            // sign is always read relative to the player side.
                            if (other == A)
                            {
                                norm *= -1;
                            }
                            // For example, a normal of (0, -1) or a negative vertical player speed
                            // disables the contact, so the player passes through the rope.
                            if (norm.Y < 0 || player.speed.Y < 0)
                            {
                                contact.SetEnabled(false);
                                return;
                            }
                        }
                    }
                }
                   ((Player)m_owner).onContact(contact);
            }
        }

        public override void EndContact(Box2D.net.Contact contact)
        {

            m_owner.m_IsColliding--;
            
            // Disabling the contact on exit keeps a contact that is later reused from starting out
            // enabled.
            contact.SetEnabled(false);
        }
        public override void PreSolve(Box2D.net.Contact contact, ref Box2D.net.Manifold oldManifold)
        {
            var A = (contactSolver)contact._fixtureA._body._userData;
            var B = (contactSolver)contact._fixtureB._body._userData;

            if ((A.m_collidWith & B.m_type) == 0 || (B.m_collidWith & A.m_type) == 0)
            {
                return;
            }
            // Dash re-arming is skipped while dying or in TOUCH_RED_BULL.
            if (m_owner.po.m_State == Physicobject.PlayerStates.DIE || m_owner.po.m_State == Physicobject.PlayerStates.TOUCH_RED_BULL)
            {
                return;
            }
            var nyls = (m_owner as Nyls);
            if (nyls == null)
            {
                return;
            }
            // Fixture A is checked first unless it is this player's own body, so if both bodies are
            // other game objects, A's owner is used.
            var b = contact._fixtureA._body._userData as gameobjectContactSolver;
            if (b == null || b == this)
            { 
                b = contact._fixtureB._body._userData as gameobjectContactSolver;
            }
            if (b == null)
            {
                return;
            }
            var gameo = b.m_owner as B2GameObject;
            if (gameo != null)
            {
                // The dash fixture is re-armed only on a static body, while isColliding holds and
                // m_specialjumpCount is nonzero.
                if (((gameo.po as Box2dObject).m_type == BODY_STRUCTURE_TYPE.STATIC) && gameo.isColliding(contact) && nyls.m_specialjumpCount != 0)
                {
                    var f = (nyls.m_dashFixture._userData as fixtureUserData);
                    // The flag is set only when the dash fixture's collision is off, so a dash
                    // fixture that is already active is left as it is.
                    if (f.m_EnableCollision != true)
                    {
                        nyls.activeDashFixture = true;
                    }
                }
            }
           
        }

        /// <summary>
        /// Adds no player-specific handling and defers to gameobjectContactSolver.
        /// </summary>
        public override void PostSolve(Box2D.net.Contact contact, ref Box2D.net.ContactImpulse impulse)
        {
            base.PostSolve(contact, ref impulse);
        }


    }
}
