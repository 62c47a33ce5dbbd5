/*
 * Keeps a game object fixed in place. After the base setup it stops movement, recentres the object
 * on its editor rectangle and sets the collision solver's collide-with, restitution and type
 * fields to ALL.
 */
using ToMapEditor.Selectable.Physicobject;
using Microsoft.Xna.Framework;
using DrateLin.Engine;
using ToMapEditor.Selectable;
using DrateLin.Engine.ToMapParticule;

namespace DrateLin.Actor.Gameobject
{
    class persistantActor : GameObject
    {
        public persistantActor(PhysicObject po, LevelContainer l)
            : base(po, l)
        {

        }

        public override void intialise()
        {
            base.intialise();
            po.m_canMove = false;
            // The centre is X plus half the width and Y minus half the height: a 40x20 primitive
            // at (100,200) centres at (120,190).
            setCenterPosition(new Vector2(po.primitive.X + po.primitive.Width / 2, po.primitive.Y - po.primitive.Height / 2));
            cSolver.m_collidWith = COLLID_WITH.ALL;
            cSolver.m_Restitution = COLLID_WITH.ALL;
            cSolver.m_type = COLLID_WITH.ALL;
        }
    }
}
