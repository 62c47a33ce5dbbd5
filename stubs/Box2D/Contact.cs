// Stand-in for the Box2D physics engine (Box2D.net dialect), written for this project from the game's
// calls; it is not the real library. A contact joins two fixtures whose world boxes overlap; its
// normal is the axis of shallower overlap, pointing from fixture A to fixture B.

using System;
using Microsoft.Xna.Framework;

namespace Box2D.net
{
    public interface IContactListener
    {
        void BeginContact(Contact contact);

        void EndContact(Contact contact);

        void PreSolve(Contact contact, ref Manifold oldManifold);

        void PostSolve(Contact contact, ref ContactImpulse impulse);
    }

    public struct Manifold
    {
        public Vector2 _localNormal;
    }

    public struct WorldManifold
    {
        public Vector2 _normal;
    }

    public struct ContactImpulse
    {
    }

    public class Contact
    {
        public Fixture _fixtureA;
        public Fixture _fixtureB;

        internal bool m_enabled = true;
        internal bool m_touching = true;
        internal bool m_begun;
        internal bool m_ended;
        internal float m_depth;
        internal Manifold m_manifold;
        internal Manifold m_oldManifold;

        internal Contact(Fixture fixtureA, Fixture fixtureB)
        {
            _fixtureA = fixtureA;
            _fixtureB = fixtureB;
        }

        internal static long Key(Fixture a, Fixture b)
        {
            return ((long)Math.Min(a.m_id, b.m_id) << 32) | (uint)Math.Max(a.m_id, b.m_id);
        }

        /// <summary>
        /// The unit axis of shallower overlap between two boxes, pointing from a to b; depth is how
        /// far a must move against it to leave b (more than the overlap when b is thinner than a on
        /// that axis, as a rope pressed from below; zero or less when the boxes only touch or are apart).
        /// </summary>
        internal static Vector2 Separation(AABB a, AABB b, out float depth)
        {
            float overlapX = Math.Min(a.upperBound.X, b.upperBound.X) - Math.Max(a.lowerBound.X, b.lowerBound.X);
            float overlapY = Math.Min(a.upperBound.Y, b.upperBound.Y) - Math.Max(a.lowerBound.Y, b.lowerBound.Y);
            Vector2 normal = overlapX < overlapY
                ? new Vector2(b.lowerBound.X + b.upperBound.X >= a.lowerBound.X + a.upperBound.X ? 1.0f : -1.0f, 0.0f)
                : new Vector2(0.0f, b.lowerBound.Y + b.upperBound.Y >= a.lowerBound.Y + a.upperBound.Y ? 1.0f : -1.0f);
            depth = normal.X + normal.Y > 0 ? Vector2.Dot(a.upperBound - b.lowerBound, normal) : Vector2.Dot(a.lowerBound - b.upperBound, normal);
            return normal;
        }

        internal void Measure()
        {
            AABB a;
            AABB b;
            _fixtureA.GetAABB(out a);
            _fixtureB.GetAABB(out b);
            m_oldManifold = m_manifold;
            m_manifold._localNormal = Separation(a, b, out m_depth);
        }

        public Fixture GetFixtureA() { return _fixtureA; }

        public Fixture GetFixtureB() { return _fixtureB; }

        public bool IsTouching() { return m_touching; }

        public void SetEnabled(bool flag) { m_enabled = flag; }

        public bool IsEnabled() { return m_enabled; }

        public void GetWorldManifold(out WorldManifold worldManifold) { worldManifold._normal = m_manifold._localNormal; }

        public void GetManifold(ref Manifold manifold) { manifold = m_manifold; }
    }
}
