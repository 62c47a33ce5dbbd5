// Stand-in for the Box2D physics engine, written for this project; it is not the real library.
// The game only imports these namespaces (nothing in them is used), so each holds one placeholder.

namespace Box2D.net.Dynamics
{
    internal class DynamicsPlaceholder { }
}

namespace Box2D.net.Collision
{
    internal class CollisionPlaceholder { }
}

namespace Box2D.XNA
{
    internal class XnaPlaceholder { }
}

namespace Box2D.XNA.Testbed
{
    internal class TestbedPlaceholder { }
}
