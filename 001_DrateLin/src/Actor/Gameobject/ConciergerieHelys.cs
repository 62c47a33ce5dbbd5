/*
 * A floating bubble-like object that places itself from its editor primitive, bounces with full
 * restitution, cancels gravity's vertical pull every update, plays a bounce sound on any
 * collision, and draws with the "Conciergerie" technique of the "bulle" shader.
 */
namespace DrateLin.Actor.Gameobject
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using ToMapEditor.Selectable.Physicobject;
    using DrateLin.Engine;
    internal class ConciergerieHelys : GameObject
    {
        /// <summary>
        /// Must be assigned before intialise runs, because intialise copies it into speed.
        /// </summary>
        public Vector2 initialSpeed;
        public ConciergerieHelys(PhysicObject po, LevelContainer l)
            : base(po, l)
        {
        }
        
        public override void intialise()
        {
            // Subtracting Height puts the position one height above primitive.Y, e.g. Y=200,
            // Height=40 gives 160.
            gameposition = new Vector2(po.primitive.X, po.primitive.Y - po.primitive.Height);
            base.intialise(true, 0.5f);
            cSolver.m_collidWith = ToMapEditor.Selectable.COLLID_WITH.COLLID_FLYN | ToMapEditor.Selectable.COLLID_WITH.COLLID_ENEMIES;
            cSolver.m_Restitution = ToMapEditor.Selectable.COLLID_WITH.COLLID_FLYN | ToMapEditor.Selectable.COLLID_WITH.COLLID_BULLE | ToMapEditor.Selectable.COLLID_WITH.COLLID_ENEMIES | ToMapEditor.Selectable.COLLID_WITH.COLLID_SCENERY | ToMapEditor.Selectable.COLLID_WITH.COLLID_PROP | ToMapEditor.Selectable.COLLID_WITH.COLLID_HITBOX;
            m_body._linearDamping = 1f;
            m_fixture._restitution = 1f;
            m_fixture._filter.categoryBits = 32;
            m_fixture._filter.maskBits = 58;

            // Width=60, X=100, Y=200, Height=40 gives a centre of (130, 180).
            setCenterPosition(new Vector2((po.primitive.X + po.primitive.Width / 2), po.primitive.Y - po.primitive.Height / 2));
            speed = initialSpeed;
        }

        public override void OnCollide(GameObject obj)
        {
            playSound("Flyn_normal", "Flyn_bubble_bounce");
        }

        public override void update(GameTime dt)
        {
            base.update(dt);
            // The force is mass times the vertical component of gravity, reversed, so the object
            // hovers.
            m_body.ApplyForce(-m_body._mass * Vector2.UnitY * PhysicEngine.m_world.Gravity, m_body.GetWorldCenter());
        }

        public override string getShaderName()
        {
            return "bulle";
        }
        public override string getTechniqueName()
        {
            return "Conciergerie";
        }
    }
}
