/*
 * Provides the base for per-body contact handlers kept as Box2D body user data. Each handler
 * carries COLLID_WITH flag masks for what it is, what it reacts to and what it pushes against,
 * plus empty virtual hooks matching Box2D's four contact callbacks for subclasses to override.
 */
using ToMapEditor;
using Selectable = ToMapEditor.Selectable;
using DrateLin.Actor;
using Microsoft.Xna.Framework;
using Box2D.net;
using DrateLin.Actor.Players;

namespace DrateLin.Engine.Physic.ContactSolver
{
    public abstract class contactSolver
    {
        public Selectable.COLLID_WITH m_collidWith;
        public Selectable.COLLID_WITH m_type;
        public Selectable.COLLID_WITH m_Restitution;

        protected GameContext m_gameContext;

        public bool enableContact
        {
            get;
            set;
        }

        public contactSolver(GameContext gc)
        {
            m_gameContext = gc;
            m_collidWith = Selectable.COLLID_WITH.ALL;
            m_type = Selectable.COLLID_WITH.ALL;
            // m_collidWith is ALL at this point, so m_Restitution also starts as ALL.
            m_Restitution = m_collidWith;
        }

        public virtual void BeginContact(Contact contact)
        {

        }

        public virtual void EndContact(Contact contact)
        {

        }

        public virtual void PreSolve(Contact contact, ref Manifold oldManifold)
        {

        }

        public virtual void PostSolve(Contact contact, ref ContactImpulse impulse)
        {

        }


        /// <summary>
        /// Checks body A's user data before body B's; if A holds a playerContactSolver whose owner
        /// is not a Player, the result is null without looking at B.
        /// </summary>
        protected Player getPlayerFromContact(Contact c)
        {
            playerContactSolver pcs;

            pcs = c.GetFixtureA().GetBody().GetUserData() as playerContactSolver;
            if(pcs != null)
            {
                return pcs.m_owner as Player;
            }

            pcs = c.GetFixtureB().GetBody().GetUserData() as playerContactSolver;
            if (pcs != null)
            {
                return pcs.m_owner as Player;
            }

            return null;
        }
    }
}
