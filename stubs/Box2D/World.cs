// Stand-in for the Box2D physics engine (Box2D.net dialect), written for this project from the game's
// calls; it is not the real library. Step moves the bodies, finds the touching fixtures by their world
// boxes and reports them to the contact listener, and holds the bodies on their joints; an enabled,
// solid contact pushes its bodies apart along the shallower axis, each by its share of the inverse
// masses (so a static or kinematic body stays put).

using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Box2D.net
{
    public class World
    {
        private Vector2 m_gravity;
        private List<Body> m_bodies = new List<Body>();
        private List<Joint> m_joints = new List<Joint>();
        private List<Contact> m_contacts = new List<Contact>();

        public World(Vector2 gravity, bool doSleep) { m_gravity = gravity; }

        public Vector2 Gravity
        {
            get { return m_gravity; }
            set { m_gravity = value; }
        }

        public IContactListener ContactListener { get; set; }

        public Body CreateBody(BodyDef def)
        {
            Body body = new Body(this, def);
            m_bodies.Add(body);
            return body;
        }

        /// <summary>
        /// Ends the body's contacts and drops the joints that hold it.
        /// </summary>
        public void DestroyBody(Body body)
        {
            EndContactsOf(body);
            foreach (Joint joint in m_joints.ToArray())
            {
                if (joint._bodyA == body || joint._bodyB == body)
                    m_joints.Remove(joint);
            }
            m_bodies.Remove(body);
            body.m_world = null;
        }

        public Joint CreateJoint(JointDef def)
        {
            Joint joint = def is RevoluteJointDef ? new RevoluteJoint((RevoluteJointDef)def)
                : def is PrismaticJointDef ? (Joint)new PrismaticJoint((PrismaticJointDef)def) : new DistanceJoint((DistanceJointDef)def);
            m_joints.Add(joint);
            return joint;
        }

        public void DestroyJoint(Joint joint) { m_joints.Remove(joint); }

        /// <summary>
        /// Forces, gravity and damping change the velocities of dynamic bodies, the joints keep
        /// what they allow of them, the bodies move and turn, the contacts push them apart, and
        /// the joints take them back onto themselves (a joint's limit holds against a contact).
        /// </summary>
        public void Step(float dt, int velocityIterations, int positionIterations)
        {
            foreach (Body body in m_bodies)
            {
                if (body.m_active && body._type == BodyType.Dynamic)
                {
                    float invMass = body._mass > 0.0f ? 1.0f / body._mass : 0.0f;
                    body._linearVelocity += dt * (m_gravity + invMass * body._force);
                    body._linearVelocity *= MathHelper.Clamp(1.0f - dt * body._linearDamping, 0.0f, 1.0f);
                    body._angularVelocity *= MathHelper.Clamp(1.0f - dt * body.m_angularDamping, 0.0f, 1.0f);
                }
                body._force = Vector2.Zero;
            }
            foreach (Joint joint in m_joints)
            {
                if (joint._bodyA.m_active && joint._bodyB.m_active)
                {
                    joint.SolveVelocity(dt);
                }
            }
            foreach (Body body in m_bodies)
            {
                if (body.m_active && body._type != BodyType.Static)
                {
                    body.m_position += dt * body._linearVelocity;
                    body.Rotation += dt * body._angularVelocity;
                }
            }
            UpdateContacts();
            foreach (Joint joint in m_joints)
            {
                if (joint._bodyA.m_active && joint._bodyB.m_active)
                {
                    joint.SolvePosition();
                }
            }
        }

        internal void EndContactsOf(Body body)
        {
            foreach (Contact contact in m_contacts.ToArray())
            {
                if (contact._fixtureA._body == body || contact._fixtureB._body == body)
                {
                    m_contacts.Remove(contact);
                    End(contact);
                }
            }
        }

        private void End(Contact contact)
        {
            contact.m_touching = false;
            contact.m_ended = true;
            if (ContactListener != null)
                ContactListener.EndContact(contact);
        }

        private void UpdateContacts()
        {
            List<Fixture> fixtures = new List<Fixture>();
            List<AABB> boxes = new List<AABB>();
            foreach (Body body in m_bodies)
            {
                for (Fixture f = body._fixtureList; body.m_active && f != null; f = f.m_next)
                {
                    AABB box;
                    f.GetAABB(out box);
                    fixtures.Add(f);
                    boxes.Add(box);
                }
            }
            Dictionary<long, Contact> previous = new Dictionary<long, Contact>();
            foreach (Contact contact in m_contacts)
            {
                previous[Contact.Key(contact._fixtureA, contact._fixtureB)] = contact;
            }
            List<Contact> current = new List<Contact>();
            for (int i = 0; i < fixtures.Count; i++)
            {
                if (fixtures[i]._body._type == BodyType.Static)
                {
                    continue;
                }
                for (int j = 0; j < fixtures.Count; j++)
                {
                    // A pair of moving fixtures is visited once, from its lower index.
                    if ((fixtures[j]._body._type != BodyType.Static && j <= i)
                        || !Overlap(boxes[i], boxes[j]) || !ShouldCollide(fixtures[i], fixtures[j]))
                    {
                        continue;
                    }
                    long key = Contact.Key(fixtures[i], fixtures[j]);
                    Contact contact;
                    if (!previous.TryGetValue(key, out contact))
                    {
                        contact = new Contact(fixtures[i], fixtures[j]);
                    }
                    previous.Remove(key);
                    contact.m_enabled = true;
                    contact.Measure();
                    current.Add(contact);
                }
            }
            // The deepest contacts are solved first, so a body resting across two grounds is
            // lifted by the one it sits in before the other can push it sideways.
            current.Sort(DeeperFirst);
            m_contacts = current;
            Contact[] solved = current.ToArray();
            foreach (Contact contact in previous.Values)
            {
                // A contact whose bodies both stopped being dynamic is kept while they still touch
                // (Box2D re-filters a pair only when its filter changes).
                AABB a;
                AABB b;
                contact._fixtureA.GetAABB(out a);
                contact._fixtureB.GetAABB(out b);
                if (contact._fixtureA._body._type != BodyType.Dynamic && contact._fixtureB._body._type != BodyType.Dynamic && Overlap(a, b))
                    m_contacts.Add(contact);
                else
                    End(contact);
            }
            foreach (Contact contact in solved)
            {
                Solve(contact);
            }
        }

        private static int DeeperFirst(Contact a, Contact b)
        {
            return b.m_depth.CompareTo(a.m_depth);
        }

        private static bool Overlap(AABB a, AABB b)
        {
            return a.lowerBound.X <= b.upperBound.X && b.lowerBound.X <= a.upperBound.X
                && a.lowerBound.Y <= b.upperBound.Y && b.lowerBound.Y <= a.upperBound.Y;
        }

        private bool ShouldCollide(Fixture a, Fixture b)
        {
            Body bodyA = a._body;
            Body bodyB = b._body;
            if (bodyA == bodyB || (bodyA._type != BodyType.Dynamic && bodyB._type != BodyType.Dynamic))
            {
                return false;
            }
            foreach (Joint joint in m_joints)
            {
                if ((joint._bodyA == bodyA && joint._bodyB == bodyB) || (joint._bodyA == bodyB && joint._bodyB == bodyA))
                {
                    return false;
                }
            }
            if (a._filter.groupIndex == b._filter.groupIndex && a._filter.groupIndex != 0)
            {
                return a._filter.groupIndex > 0;
            }
            return (a._filter.categoryBits & b._filter.maskBits) != 0 && (b._filter.categoryBits & a._filter.maskBits) != 0;
        }

        /// <summary>
        /// Begin for a new contact; then, unless a fixture is a sensor, PreSolve, the push and
        /// PostSolve while the contact stays enabled. A listener may end the contact meanwhile.
        /// </summary>
        private void Solve(Contact contact)
        {
            if (contact.m_ended)
            {
                return;
            }
            if (!contact.m_begun)
            {
                contact.m_begun = true;
                if (ContactListener != null)
                    ContactListener.BeginContact(contact);
            }
            if (contact.m_ended || contact._fixtureA.m_isSensor || contact._fixtureB.m_isSensor)
            {
                return;
            }
            Manifold oldManifold = contact.m_oldManifold;
            if (ContactListener != null)
                ContactListener.PreSolve(contact, ref oldManifold);
            if (contact.m_ended || !contact.m_enabled)
            {
                return;
            }
            PushOut(contact._fixtureA, contact._fixtureB);
            ContactImpulse impulse = new ContactImpulse();
            if (ContactListener != null)
                ContactListener.PostSolve(contact, ref impulse);
        }

        /// <summary>
        /// Moves the fixtures' bodies apart along the axis of shallower overlap, each by its share of
        /// the inverse masses (none for a static or kinematic body), and stops their velocity
        /// towards each other on that axis the same way.
        /// </summary>
        private static void PushOut(Fixture a, Fixture b)
        {
            Body bodyA = a._body;
            Body bodyB = b._body;
            float invA = Joint.InverseMass(bodyA);
            float invB = Joint.InverseMass(bodyB);
            AABB boxA;
            AABB boxB;
            float depth;
            a.GetAABB(out boxA);
            b.GetAABB(out boxB);
            Vector2 normal = Contact.Separation(boxA, boxB, out depth);
            if (depth <= 0.0f)
            {
                return;
            }
            bodyA.m_position -= depth * invA / (invA + invB) * normal;
            bodyB.m_position += depth * invB / (invA + invB) * normal;
            float inwards = Vector2.Dot(bodyA._linearVelocity - bodyB._linearVelocity, normal);
            if (inwards > 0.0f)
            {
                bodyA._linearVelocity -= inwards * invA / (invA + invB) * normal;
                bodyB._linearVelocity += inwards * invB / (invA + invB) * normal;
            }
        }
    }
}
