/*
 * A mutable progress record for travel along a path: node index, elapsed time, speed factor and
 * step vector.
 */
using Microsoft.Xna.Framework;

namespace DrateLin.Controller
{
    public class draftTravelInfo
    {
        public int currentNode = 0;
        public float travelTime = 0;
        public float m_currentSpeed = 1;

        public Vector2 m_Step = Vector2.Zero;
    }
}
