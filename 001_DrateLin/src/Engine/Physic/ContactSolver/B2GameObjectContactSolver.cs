/*
 * Contact solver for a B2GameObject that marks its own type as Wall and what it collides with as
 * Flyn, passing PreSolve straight to the base class.
 */
using Box2D.net;
using DrateLin.Actor.Gameobject;

namespace DrateLin.Engine.Physic.ContactSolver
{
    class B2GameObjectContactSolver:gameobjectContactSolver
    {
        public B2GameObjectContactSolver( B2GameObject g, GameContext gc ):base( g, gc )
        {
            m_collidWith = ToMapEditor.Selectable.COLLID_WITH.Flyn;
            m_type = ToMapEditor.Selectable.COLLID_WITH.Wall;
        }

        public override void PreSolve( Contact contact, ref Manifold oldManifold )
        {
            base.PreSolve( contact, ref oldManifold );
        }

    }
}
