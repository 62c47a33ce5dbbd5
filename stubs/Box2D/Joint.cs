// Stand-in for the Box2D physics engine (Box2D.net dialect), written for this project from the game's
// calls; it is not the real library. Joints only hold their data: they do not constrain the bodies,
// though (as in Box2D) two jointed bodies do not collide with each other.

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
        internal float m_referenceAngle;

        public void Initialize(Body bA, Body bB, Vector2 anchor)
        {
            bodyA = bA;
            bodyB = bB;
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

        public void Initialize(Body bA, Body bB, Vector2 anchor, Vector2 axis)
        {
            bodyA = bA;
            bodyB = bB;
        }
    }

    public class Joint
    {
        public Body _bodyA;
        public Body _bodyB;

        internal Joint(JointDef def)
        {
            _bodyA = def.bodyA;
            _bodyB = def.bodyB;
        }
    }

    public class RevoluteJoint : Joint
    {
        public bool _enableLimit;
        public bool _enableMotor;
        public float _maxMotorTorque;
        public float _motorSpeed;
        public float _referenceAngle;

        internal RevoluteJoint(RevoluteJointDef def) : base(def)
        {
            _enableMotor = def.enableMotor;
            _maxMotorTorque = def.maxMotorTorque;
            _motorSpeed = def.motorSpeed;
            _referenceAngle = def.m_referenceAngle;
        }

        public float GetJointAngle() { return _bodyB.GetAngle() - _bodyA.GetAngle() - _referenceAngle; }

        public void EnableLimit(bool flag) { _enableLimit = flag; }

        public void SetMotorSpeed(float speed) { _motorSpeed = speed; }

        public float GetMotorSpeed() { return _motorSpeed; }
    }

    public class PrismaticJoint : Joint
    {
        public bool _enableMotor;
        public float _motorSpeed;

        internal PrismaticJoint(PrismaticJointDef def) : base(def)
        {
            _enableMotor = def.enableMotor;
            _motorSpeed = def.motorSpeed;
        }

        public void SetMotorSpeed(float speed) { _motorSpeed = speed; }

        public float GetMotorSpeed() { return _motorSpeed; }
    }
}
