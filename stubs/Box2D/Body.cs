// Stand-in for the Box2D physics engine (Box2D.net dialect), written for this project from the game's
// calls; it is not the real library. A body holds its transform, velocity, force and mass; the world
// moves it (see World.Step). No rotation dynamics: a body turns only as a joint turns it.

using System;
using Microsoft.Xna.Framework;

namespace Box2D.net
{
    /// <summary>
    /// The upper-case and b2_ names are aliases the game also uses; they share the values.
    /// </summary>
    public enum BodyType
    {
        Static = 0,
        Kinematic = 1,
        Dynamic = 2,
        STATIC = Static,
        DYNAMIC = Dynamic,
        b2_staticBody = Static,
        b2_dynamicBody = Dynamic
    }

    public class BodyDef
    {
        public BodyType type;
        public Vector2 position;
        public float angle;
        public object userData;
    }

    public struct MassData
    {
        public float mass;
        public Vector2 center;
        public float I;
    }

    public class Body
    {
        public BodyType _type;
        public object _userData;
        public Vector2 _force;
        public float _mass;
        public float _linearDamping;
        public Vector2 _linearVelocity;
        public float _angularVelocity;
        public Fixture _fixtureList;

        internal World m_world;
        internal bool m_active = true;
        internal Vector2 m_position;
        private float m_angle;
        private Vector2 m_localCenter;
        private float m_I;
        internal float m_angularDamping;
        private bool m_allowSleep = true;
        internal bool m_fixedRotation;

        internal Body(World world, BodyDef def)
        {
            m_world = world;
            _type = def.type;
            m_position = def.position;
            m_angle = def.angle;
            _userData = def.userData;
            // A dynamic body always has mass: 1 until its fixtures give it another.
            _mass = _type == BodyType.Dynamic ? 1.0f : 0.0f;
        }

        public Vector2 Position
        {
            get { return m_position; }
            set { m_position = value; }
        }

        public float Rotation
        {
            get { return m_angle; }
            set { m_angle = value; }
        }

        public Fixture CreateFixture(Shape shape, float density)
        {
            Fixture fixture = new Fixture(this, shape, density);
            fixture.m_next = _fixtureList;
            _fixtureList = fixture;
            if (density > 0.0f)
            {
                ResetMassData();
            }
            return fixture;
        }

        public Vector2 GetPosition() { return m_position; }

        public float GetAngle() { return m_angle; }

        public Vector2 GetWorldPoint(Vector2 localPoint) { return m_position + Rotate(localPoint, m_angle); }

        public Vector2 GetWorldCenter() { return GetWorldPoint(m_localCenter); }

        internal Vector2 GetLocalPoint(Vector2 worldPoint) { return Rotate(worldPoint - m_position, -m_angle); }

        public Vector2 GetLinearVelocity() { return _linearVelocity; }

        public void SetLinearVelocity(Vector2 velocity) { _linearVelocity = velocity; }

        /// <summary>
        /// Only a dynamic body gathers force; the world clears it after each step.
        /// </summary>
        public void ApplyForce(Vector2 force, Vector2 point)
        {
            if (_type == BodyType.Dynamic)
            {
                _force += force;
            }
        }

        public void GetMassData(out MassData massData)
        {
            massData.mass = _mass;
            massData.center = m_localCenter;
            massData.I = m_I;
        }

        public void SetMassData(ref MassData massData)
        {
            if (_type != BodyType.Dynamic)
            {
                return;
            }
            _mass = massData.mass > 0.0f ? massData.mass : 1.0f;
            m_localCenter = massData.center;
            m_I = massData.I;
        }

        /// <summary>
        /// Mass is density times shape area summed over the fixtures, centred on their centroid;
        /// a dynamic body without any gets 1.
        /// </summary>
        public void ResetMassData()
        {
            _mass = 0.0f;
            m_localCenter = Vector2.Zero;
            m_I = 0.0f;
            if (_type != BodyType.Dynamic)
            {
                return;
            }
            Vector2 center = Vector2.Zero;
            for (Fixture f = _fixtureList; f != null; f = f.m_next)
            {
                Vector2 centroid;
                float mass = f.m_density * f.m_shape.Area(out centroid);
                _mass += mass;
                center += mass * centroid;
            }
            if (_mass > 0.0f)
            {
                m_localCenter = center / _mass;
            }
            else
            {
                _mass = 1.0f;
            }
        }

        public void SetType(BodyType type)
        {
            _type = type;
            ResetMassData();
            if (type == BodyType.Static)
            {
                _linearVelocity = Vector2.Zero;
                _angularVelocity = 0.0f;
            }
        }

        public void AllowSleeping(bool flag) { m_allowSleep = flag; }

        /// <summary>
        /// An inactive body is neither moved nor touched; its contacts end at once.
        /// </summary>
        public void SetActive(bool flag)
        {
            m_active = flag;
            if (!flag && m_world != null)
            {
                m_world.EndContactsOf(this);
            }
        }

        public void SetFixedRotation(bool flag) { m_fixedRotation = flag; }

        public void SetLinearDamping(float linearDamping) { _linearDamping = linearDamping; }

        public void SetAngularDamping(float angularDamping) { m_angularDamping = angularDamping; }

        public Fixture GetFixtureList() { return _fixtureList; }

        public object GetUserData() { return _userData; }

        public void SetUserData(object data) { _userData = data; }

        internal static Vector2 Rotate(Vector2 v, float angle)
        {
            float c = (float)Math.Cos(angle);
            float s = (float)Math.Sin(angle);
            return new Vector2(c * v.X - s * v.Y, s * v.X + c * v.Y);
        }
    }

    /// <summary>
    /// Lets callers pass the mass data by ref as well as out (C# cannot overload on the two).
    /// </summary>
    public static class RefOverloads
    {
        public static void GetMassData(this Body body, ref MassData massData)
        {
            body.GetMassData(out massData);
        }

        public static void GetWorldManifold(this Contact contact, ref WorldManifold worldManifold)
        {
            contact.GetWorldManifold(out worldManifold);
        }
    }
}
