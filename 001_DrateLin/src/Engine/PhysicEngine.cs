using System;
using System.Collections.Generic;
using Box2D.net;
using DrateLin.Actor;
using DrateLin.Engine.Physic.ContactSolver;
using DrateLin.Engine.Physic.Listener;
using Microsoft.Xna.Framework;

namespace DrateLin.Engine
{
    /// <summary>
    /// The game's Box2D world (units: pixels / Constants.BOX2D_SPEED_RATIO, Y down). Its contacts
    /// reach the contact solver each body holds as user data, through the GroundListener.
    /// </summary>
    public class PhysicEngine
    {
        // Box2D's usual 10 m/s per second, pointing down the screen (a jump of 700 on mass 2 rises ~1.7 m).
        private static readonly Vector2 GRAVITY = new Vector2(0.0f, 10.0f);
        // One step per update of the game's fixed 60 Hz loop.
        private const float TIME_STEP = 1.0f / 60.0f;

        public World m_world;

        /// <summary>
        /// A static body without fixtures, anchoring the joints that have no object on one side.
        /// </summary>
        public Body m_referenceBody;

        private Game m_game;
        private List<Body> m_bodies = new List<Body>();

        public PhysicEngine(Game game)
        {
            m_game = game;
            m_world = new World(GRAVITY, true);
            m_world.ContactListener = new GroundListener();
            m_referenceBody = CreateBody(new BodyDef());
        }

        public Body CreateBody(BodyDef def)
        {
            Body body = m_world.CreateBody(def);
            m_bodies.Add(body);
            return body;
        }

        public void DestroyBody(Body body)
        {
            m_bodies.Remove(body);
            m_world.DestroyBody(body);
        }

        public void update(GameTime gameTime)
        {
            m_world.Step(TIME_STEP, 8, 3);
        }

        /// <summary>
        /// Empties the level: every body goes but the players' (made once, at start) and the
        /// reference body.
        /// </summary>
        public void clear()
        {
            foreach (Body body in m_bodies.ToArray())
            {
                if (body != m_referenceBody && !(body._userData is playerContactSolver))
                {
                    DestroyBody(body);
                }
            }
        }

        /// <summary>
        /// Finds the contacts of the level just loaded without moving time on, so the objects start
        /// in the triggers and on the ground they were placed in.
        /// </summary>
        public void initialseObject()
        {
            m_world.Step(0.0f, 8, 3);
        }

        /// <summary>
        /// The garbage of a challenge spans the level from its left edge; its height is moved by
        /// the level, the checkpoints and the scripts.
        /// </summary>
        public void setChallengeParams(Rectangle boundingLevel)
        {
            m_game.LevelContainer.garbagePosition.X = boundingLevel.X;
        }

        /// <summary>
        /// The axis-aligned box around a rectangle turned by angle about its centre.
        /// </summary>
        public Rectangle getAABBRect(Rectangle rect, float angle)
        {
            float cos = Math.Abs((float)Math.Cos(angle));
            float sin = Math.Abs((float)Math.Sin(angle));
            int width = (int)Math.Ceiling(rect.Width * cos + rect.Height * sin);
            int height = (int)Math.Ceiling(rect.Width * sin + rect.Height * cos);
            return new Rectangle(rect.X + (rect.Width - width) / 2, rect.Y + (rect.Height - height) / 2, width, height);
        }

        public GameObject getInGameObjByName(string name)
        {
            return m_game.LevelContainer.getObjectByName(name);
        }

        /// <summary>
        /// Whether the body, moved to position, would stay clear of every ground solid for it
        /// (ropes aside: the player hangs from them or climbs over them).
        /// </summary>
        public bool IsAvailableArea(Body body, Vector2 position)
        {
            contactSolver mine = (contactSolver)body._userData;
            Vector2 shift = position - body.GetPosition();
            for (Fixture f = body.GetFixtureList(); f != null; f = f.GetNext())
            {
                AABB box;
                f.GetAABB(out box);
                foreach (Body other in m_bodies)
                {
                    groundShapeContactSolver ground = other._userData as groundShapeContactSolver;
                    if (ground == null || ground is ropeContactSolver || !ground.isSolidFor(mine))
                    {
                        continue;
                    }
                    for (Fixture g = other.GetFixtureList(); g != null; g = g.GetNext())
                    {
                        AABB solid;
                        g.GetAABB(out solid);
                        if (box.lowerBound.X + shift.X < solid.upperBound.X && solid.lowerBound.X < box.upperBound.X + shift.X
                            && box.lowerBound.Y + shift.Y < solid.upperBound.Y && solid.lowerBound.Y < box.upperBound.Y + shift.Y)
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        public string getPlayerNameFromId(int id)
        {
            return m_game.LevelContainer.m_players[id].po.name;
        }
    }
}
