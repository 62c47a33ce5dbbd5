// Stand-in for the Box2D physics engine (Box2D.net dialect), written for this project from the game's
// calls; it is not the real library. A fixture ties a shape to a body with its filter and material.

using Microsoft.Xna.Framework;

namespace Box2D.net
{
    public struct Filter
    {
        public ushort categoryBits;
        public ushort maskBits;
        public short groupIndex;
    }

    public struct AABB
    {
        public Vector2 lowerBound;
        public Vector2 upperBound;
    }

    public class Fixture
    {
        private static int s_nextId;

        public Filter _filter;
        public Body _body;
        public object _userData;
        public float _friction;
        public float _restitution;

        internal Shape m_shape;
        internal float m_density;
        internal bool m_isSensor;
        internal Fixture m_next;
        internal int m_id;

        internal Fixture(Body body, Shape shape, float density)
        {
            _body = body;
            m_shape = shape;
            m_density = density;
            _friction = 0.2f;
            _filter.categoryBits = 0x0001;
            _filter.maskBits = 0xFFFF;
            m_id = s_nextId++;
        }

        public Shape GetShape() { return m_shape; }

        public Body GetBody() { return _body; }

        public Fixture GetNext() { return m_next; }

        public object GetUserData() { return _userData; }

        public void SetSensor(bool sensor) { m_isSensor = sensor; }

        public bool IsSensor() { return m_isSensor; }

        public void SetDensity(float density) { m_density = density; }

        public void SetFriction(float friction) { _friction = friction; }

        public void SetRestitution(float restitution) { _restitution = restitution; }

        /// <summary>
        /// The shape's box in world space, at the body's current position and angle.
        /// </summary>
        public void GetAABB(out AABB aabb) { aabb = m_shape.Bounds(_body.m_position, _body.GetAngle()); }
    }
}
