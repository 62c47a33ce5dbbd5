using System;
using Box2D.net;
using DrateLin;
using DrateLin.Engine;
using DrateLin.Engine.Physic.ContactSolver;
using Microsoft.Xna.Framework;
using ToMapEditor.Selectable;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The game's physics: the contacts of the PhysicEngine's world reach the contact solver each
    /// body holds (through the GroundListener it installs), then the ground solvers' rules.
    /// </summary>
    public class GamePhysicsTests
    {
        private readonly PhysicEngine m_engine = new PhysicEngine(null);
        private readonly GameContext m_context = new GameContext(new GameConfig(), 1.0f);

        /// <summary>
        /// A body's solver (typed as a player) counting the contacts it begins.
        /// </summary>
        private class Probe : contactSolver
        {
            public int m_begun;

            public Probe(GameContext gc, COLLID_WITH restitution) : base(gc)
            {
                m_type = COLLID_WITH.HERO;
                m_Restitution = restitution;
            }

            public override void BeginContact(Contact contact)
            {
                m_begun++;
            }
        }

        private Body Add(BodyType type, contactSolver solver, float x, float y, float halfWidth, float halfHeight)
        {
            BodyDef def = new BodyDef();
            def.type = type;
            def.position = new Vector2(x, y);
            Body body = m_engine.CreateBody(def);
            PolygonShape box = new PolygonShape();
            box.SetAsBox(halfWidth, halfHeight);
            // Every game fixture carries the (internal) fixtureUserData the solvers read.
            body.CreateFixture(box, 1.0f)._userData = Activator.CreateInstance(
                typeof(PhysicEngine).Assembly.GetType("DrateLin.Engine.Physic.ContactSolver.fixtureUserData"));
            body._userData = solver;
            return body;
        }

        private Body Ground(float x, Vision_Layer layer)
        {
            ToMapShape shape = new ToMapShape();
            shape.m_vision_layer = layer;
            return Add(BodyType.Static, new groundShapeContactSolver(shape, m_context), x, 2.0f, 1.0f, 0.5f);
        }

        private void Run(int steps)
        {
            for (int i = 0; i < steps; i++)
            {
                m_engine.update(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1.0 / 60.0)));
            }
        }

        [Fact]
        public void GroundHoldsOnlyWhatRestitutesWithItInTheCurrentView()
        {
            Ground(0.0f, Vision_Layer.BOTH);
            Ground(5.0f, Vision_Layer.BOTH);
            Ground(10.0f, m_context.getOtherVision(m_context.vision));
            // The challenge rival bounces off players and characters, and stands on the ground.
            Body rival = Add(BodyType.Dynamic, new Probe(m_context, COLLID_WITH.PLAYER | COLLID_WITH.PNJ), 0.0f, 0.0f, 0.2f, 0.2f);
            // A player in a draft goes through everything.
            Body drafted = Add(BodyType.Dynamic, new Probe(m_context, COLLID_WITH.NORESTITUTION), 5.0f, 0.0f, 0.2f, 0.2f);
            // A ground drawn for the other view is not there.
            Body elsewhere = Add(BodyType.Dynamic, new Probe(m_context, COLLID_WITH.ALL), 10.0f, 0.0f, 0.2f, 0.2f);

            Run(120);

            Assert.Equal(1.3f, rival.GetPosition().Y, 3);
            Assert.True(drafted.GetPosition().Y > 3.0f);
            Assert.True(elsewhere.GetPosition().Y > 3.0f);
        }

        [Fact]
        public void RopeIsCrossedFromBelowAndStoodOnFromAbove()
        {
            Add(BodyType.Static, new ropeContactSolver(new Rope(), m_context), 0.0f, 0.0f, 1.0f, 0.025f);
            Body body = Add(BodyType.Dynamic, new Probe(m_context, COLLID_WITH.ALL), 0.0f, 0.5f, 0.2f, 0.2f);
            body.SetLinearVelocity(new Vector2(0.0f, -6.0f));

            float highest = body.GetPosition().Y;
            for (int i = 0; i < 180; i++)
            {
                Run(1);
                highest = Math.Min(highest, body.GetPosition().Y);
            }

            Assert.True(highest < -1.0f);
            Assert.Equal(-0.025f - 0.2f, body.GetPosition().Y, 3);
        }
    }
}
