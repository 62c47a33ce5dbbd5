// Stand-in for the Box2D physics engine (Box2D.net dialect), written for this project from the game's
// calls; it is not the real library. A joint holds its two bodies as Box2D's joint of its kind does, in
// the plainest way: each World.Step first gives the bodies the velocities the joint allows (its motor's
// speed, whatever the motor's force or torque), then moves them back onto the joint (anchors together,
// limits kept), each body by its share of the inverse masses. As in Box2D, two jointed bodies do not
// collide with each other.

using System;
using Microsoft.Xna.Framework;

namespace Box2D.net
{
    public class JointDef
    {
        public Body bodyA;
        public Body bodyB;
    }

    public class DistanceJointDef : JointDef
    {
        public Vector2 localAnchorA;
        public Vector2 localAnchorB;
        public float length;
        public float frequencyHz;
        public float dampingRatio;
    }

    public class RevoluteJointDef : JointDef
    {
        public bool enableMotor;
        public float motorSpeed;
        public float maxMotorTorque;
        internal Vector2 m_localAnchorA;
        internal Vector2 m_localAnchorB;
        internal float m_referenceAngle;

        /// <summary>
        /// Both bodies are pinned at the world point anchor, at their present angles.
        /// </summary>
        public void Initialize(Body bA, Body bB, Vector2 anchor)
        {
            bodyA = bA;
            bodyB = bB;
            m_localAnchorA = bA.GetLocalPoint(anchor);
            m_localAnchorB = bB.GetLocalPoint(anchor);
            m_referenceAngle = bB.GetAngle() - bA.GetAngle();
        }
    }

    public class PrismaticJointDef : JointDef
    {
        public bool enableLimit;
        public bool enableMotor;
        public float lowerTranslation;
        public float upperTranslation;
        public float maxMotorForce;
        public float motorSpeed;
        internal Vector2 m_localAnchorA;
        internal Vector2 m_localAnchorB;
        internal Vector2 m_localAxisA;
        internal float m_referenceAngle;

        /// <summary>
        /// Body B slides along the world axis (unit) through the world point anchor, where the
        /// translation is 0.
        /// </summary>
        public void Initialize(Body bA, Body bB, Vector2 anchor, Vector2 axis)
        {
            bodyA = bA;
            bodyB = bB;
            m_localAnchorA = bA.GetLocalPoint(anchor);
            m_localAnchorB = bB.GetLocalPoint(anchor);
            m_localAxisA = Body.Rotate(axis, -bA.GetAngle());
            m_referenceAngle = bB.GetAngle() - bA.GetAngle();
        }
    }

    public class Joint
    {
        public Body _bodyA;
        public Body _bodyB;
        internal Vector2 m_localAnchorA;
        internal Vector2 m_localAnchorB;

        internal Joint(JointDef def)
        {
            _bodyA = def.bodyA;
            _bodyB = def.bodyB;
        }

        internal virtual void SolveVelocity(float dt) { }

        internal virtual void SolvePosition() { }

        internal Vector2 AnchorA() { return _bodyA.GetWorldPoint(m_localAnchorA); }

        internal Vector2 AnchorB() { return _bodyB.GetWorldPoint(m_localAnchorB); }

        /// <summary>
        /// Velocity of anchor B less that of anchor A.
        /// </summary>
        internal Vector2 RelativeVelocity()
        {
            return PointVelocity(_bodyB, AnchorB()) - PointVelocity(_bodyA, AnchorA());
        }

        private static Vector2 PointVelocity(Body body, Vector2 point)
        {
            Vector2 r = point - body.m_position;
            return body._linearVelocity + body._angularVelocity * new Vector2(-r.Y, r.X);
        }

        internal static float InverseMass(Body body)
        {
            return body._type == BodyType.Dynamic ? 1.0f / body._mass : 0.0f;
        }

        /// <summary>
        /// Changes the velocity of B relative to A by change, shared by the inverse masses.
        /// </summary>
        internal void Push(Vector2 change)
        {
            float invA = InverseMass(_bodyA);
            float invB = InverseMass(_bodyB);
            if (invA + invB > 0.0f)
            {
                _bodyA._linearVelocity -= change * invA / (invA + invB);
                _bodyB._linearVelocity += change * invB / (invA + invB);
            }
        }

        /// <summary>
        /// Moves B relative to A by change, shared by the inverse masses.
        /// </summary>
        internal void Move(Vector2 change)
        {
            float invA = InverseMass(_bodyA);
            float invB = InverseMass(_bodyB);
            if (invA + invB > 0.0f)
            {
                _bodyA.m_position -= change * invA / (invA + invB);
                _bodyB.m_position += change * invB / (invA + invB);
            }
        }

        /// <summary>
        /// Turns B relative to A by change (an angle, or an angular velocity when velocity is set),
        /// shared by the bodies free to turn: dynamic ones without a fixed rotation.
        /// </summary>
        internal void Turn(float change, bool velocity)
        {
            bool turnA = _bodyA._type == BodyType.Dynamic && !_bodyA.m_fixedRotation;
            bool turnB = _bodyB._type == BodyType.Dynamic && !_bodyB.m_fixedRotation;
            float shareA = turnA ? (turnB ? 0.5f : 1.0f) : 0.0f;
            float shareB = turnB ? 1.0f - shareA : 0.0f;
            if (velocity)
            {
                _bodyA._angularVelocity -= change * shareA;
                _bodyB._angularVelocity += change * shareB;
            }
            else
            {
                _bodyA.Rotation -= change * shareA;
                _bodyB.Rotation += change * shareB;
            }
        }
    }

    /// <summary>
    /// Keeps its anchors at the rest length: rigid, or a spring of frequencyHz and dampingRatio.
    /// </summary>
    public class DistanceJoint : Joint
    {
        private float m_length;
        private float m_frequencyHz;
        private float m_dampingRatio;

        internal DistanceJoint(DistanceJointDef def) : base(def)
        {
            m_localAnchorA = def.localAnchorA;
            m_localAnchorB = def.localAnchorB;
            m_length = def.length;
            m_frequencyHz = def.frequencyHz;
            m_dampingRatio = def.dampingRatio;
        }

        internal override void SolveVelocity(float dt)
        {
            Vector2 d = AnchorB() - AnchorA();
            float length = d.Length();
            if (length == 0.0f)
            {
                return;
            }
            Vector2 n = d / length;
            float stretch = Vector2.Dot(RelativeVelocity(), n);
            float soft = 1.0f;
            if (m_frequencyHz > 0.0f)
            {
                // Box2D's soft constraint: the spring's stiffness and damping, per unit of mass.
                float omega = 2.0f * (float)Math.PI * m_frequencyHz;
                float gamma = dt * (2.0f * m_dampingRatio * omega + dt * omega * omega);
                gamma = gamma != 0.0f ? 1.0f / gamma : 0.0f;
                stretch += (length - m_length) * dt * omega * omega * gamma;
                soft = 1.0f / (1.0f + gamma);
            }
            Push(-stretch * soft * n);
        }

        internal override void SolvePosition()
        {
            Vector2 d = AnchorB() - AnchorA();
            float length = d.Length();
            if (m_frequencyHz > 0.0f || length == 0.0f)
            {
                return;
            }
            Move((m_length - length) / length * d);
        }
    }

    /// <summary>
    /// Pins its anchors together; the motor turns B against A at the motor speed, and the limit
    /// (Box2D's default limit angles, 0 and 0) holds the joint angle at 0.
    /// </summary>
    public class RevoluteJoint : Joint
    {
        public bool _enableLimit;
        public bool _enableMotor;
        public float _maxMotorTorque;
        public float _motorSpeed;
        public float _referenceAngle;

        internal RevoluteJoint(RevoluteJointDef def) : base(def)
        {
            m_localAnchorA = def.m_localAnchorA;
            m_localAnchorB = def.m_localAnchorB;
            _enableMotor = def.enableMotor;
            _maxMotorTorque = def.maxMotorTorque;
            _motorSpeed = def.motorSpeed;
            _referenceAngle = def.m_referenceAngle;
        }

        public float GetJointAngle() { return _bodyB.GetAngle() - _bodyA.GetAngle() - _referenceAngle; }

        public void EnableLimit(bool flag) { _enableLimit = flag; }

        public void SetMotorSpeed(float speed) { _motorSpeed = speed; }

        public float GetMotorSpeed() { return _motorSpeed; }

        internal override void SolveVelocity(float dt)
        {
            if (_enableLimit || _enableMotor)
            {
                float speed = _enableLimit ? 0.0f : _motorSpeed;
                Turn(speed - (_bodyB._angularVelocity - _bodyA._angularVelocity), true);
            }
            Push(-RelativeVelocity());
        }

        internal override void SolvePosition()
        {
            if (_enableLimit)
            {
                Turn(-GetJointAngle(), false);
            }
            Move(AnchorA() - AnchorB());
        }
    }

    /// <summary>
    /// Lets B slide against A along the axis only, at A's angle; the motor drives the slide at the
    /// motor speed, and the limit keeps the translation between the lower and upper ones.
    /// </summary>
    public class PrismaticJoint : Joint
    {
        public bool _enableMotor;
        public float _motorSpeed;
        private bool m_enableLimit;
        private float m_lowerTranslation;
        private float m_upperTranslation;
        private Vector2 m_localAxisA;
        private float m_referenceAngle;
        private float m_motorTranslation;

        internal PrismaticJoint(PrismaticJointDef def) : base(def)
        {
            m_localAnchorA = def.m_localAnchorA;
            m_localAnchorB = def.m_localAnchorB;
            m_localAxisA = def.m_localAxisA;
            m_referenceAngle = def.m_referenceAngle;
            m_enableLimit = def.enableLimit;
            m_lowerTranslation = def.lowerTranslation;
            m_upperTranslation = def.upperTranslation;
            _enableMotor = def.enableMotor;
            _motorSpeed = def.motorSpeed;
        }

        public void SetMotorSpeed(float speed) { _motorSpeed = speed; }

        public float GetMotorSpeed() { return _motorSpeed; }

        private Vector2 Axis() { return Body.Rotate(m_localAxisA, _bodyA.GetAngle()); }

        internal override void SolveVelocity(float dt)
        {
            Turn(_bodyA._angularVelocity - _bodyB._angularVelocity, true);
            Vector2 axis = Axis();
            Vector2 relative = RelativeVelocity();
            float speed = _enableMotor ? _motorSpeed : Vector2.Dot(relative, axis);
            float translation = Vector2.Dot(AnchorB() - AnchorA(), axis);
            if (m_enableLimit && dt > 0.0f)
            {
                // No faster than reaches a limit within the step.
                speed = MathHelper.Clamp(speed, (m_lowerTranslation - translation) / dt, (m_upperTranslation - translation) / dt);
            }
            Push(speed * axis - relative);
            // A running motor's force is far above what a contact can push against it.
            m_motorTranslation = translation + speed * dt;
        }

        internal override void SolvePosition()
        {
            Turn(_bodyA.GetAngle() + m_referenceAngle - _bodyB.GetAngle(), false);
            Vector2 axis = Axis();
            Vector2 d = AnchorB() - AnchorA();
            float translation = _enableMotor ? m_motorTranslation : Vector2.Dot(d, axis);
            if (m_enableLimit)
            {
                translation = MathHelper.Clamp(translation, m_lowerTranslation, m_upperTranslation);
            }
            Move(translation * axis - d);
        }
    }
}
