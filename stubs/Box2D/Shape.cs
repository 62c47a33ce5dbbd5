// Stand-in for the Box2D physics engine (Box2D.net dialect), written for this project from the game's
// calls; it is not the real library. Circle and polygon shapes keep their geometry in body space.

using System;
using Microsoft.Xna.Framework;

namespace Box2D.net
{
    public enum ShapeType
    {
        Circle,
        Polygon
    }

    public abstract class Shape
    {
        public float _radius;

        public abstract ShapeType ShapeType { get; }

        public virtual int GetVertexCount() { return 0; }

        public virtual Vector2 GetVertex(int index) { return Vector2.Zero; }

        /// <summary>
        /// The shape's area, and its centroid in body space.
        /// </summary>
        internal abstract float Area(out Vector2 centroid);

        internal abstract AABB Bounds(Vector2 position, float angle);
    }

    public class CircleShape : Shape
    {
        public Vector2 _p;

        public override ShapeType ShapeType { get { return ShapeType.Circle; } }

        internal override float Area(out Vector2 centroid)
        {
            centroid = _p;
            return (float)Math.PI * _radius * _radius;
        }

        internal override AABB Bounds(Vector2 position, float angle)
        {
            Vector2 center = position + Body.Rotate(_p, angle);
            AABB aabb;
            aabb.lowerBound = new Vector2(center.X - _radius, center.Y - _radius);
            aabb.upperBound = new Vector2(center.X + _radius, center.Y + _radius);
            return aabb;
        }
    }

    public class PolygonShape : Shape
    {
        public int _vertexCount;
        private Vector2[] m_vertices = new Vector2[0];

        public override ShapeType ShapeType { get { return ShapeType.Polygon; } }

        /// <summary>
        /// This stub copies the first count vertices as given and checks nothing, whereas Box2D
        /// requires between 3 and its maximum number of vertices.
        /// </summary>
        public void Set(Vector2[] vertices, int count)
        {
            m_vertices = new Vector2[count];
            Array.Copy(vertices, m_vertices, count);
            _vertexCount = count;
        }

        public void SetAsBox(float hx, float hy) { SetAsBox(hx, hy, Vector2.Zero, 0.0f); }

        public void SetAsBox(float hx, float hy, Vector2 center, float angle)
        {
            Vector2[] corners = { new Vector2(-hx, -hy), new Vector2(hx, -hy), new Vector2(hx, hy), new Vector2(-hx, hy) };
            for (int i = 0; i < 4; i++)
            {
                corners[i] = center + Body.Rotate(corners[i], angle);
            }
            Set(corners, 4);
        }

        public override int GetVertexCount() { return _vertexCount; }

        public override Vector2 GetVertex(int index) { return m_vertices[index]; }

        /// <summary>
        /// Shoelace sums over the outline; the signed area follows the winding.
        /// </summary>
        internal override float Area(out Vector2 centroid)
        {
            Vector2 sum = Vector2.Zero;
            float area = 0.0f;
            for (int i = 0; i < m_vertices.Length; i++)
            {
                Vector2 p = m_vertices[i];
                Vector2 q = m_vertices[(i + 1) % m_vertices.Length];
                float cross = p.X * q.Y - p.Y * q.X;
                area += 0.5f * cross;
                sum += (p + q) * cross;
            }
            centroid = area == 0.0f ? Vector2.Zero : sum / (6.0f * area);
            return Math.Abs(area);
        }

        /// <summary>
        /// The box covers only the rotated vertices and ignores _radius, unlike Box2D, which widens
        /// a polygon's box by the polygon's skin radius.
        /// </summary>
        internal override AABB Bounds(Vector2 position, float angle)
        {
            AABB aabb;
            aabb.lowerBound = new Vector2(float.MaxValue, float.MaxValue);
            aabb.upperBound = new Vector2(float.MinValue, float.MinValue);
            foreach (Vector2 vertex in m_vertices)
            {
                Vector2 v = position + Body.Rotate(vertex, angle);
                aabb.lowerBound = new Vector2(Math.Min(aabb.lowerBound.X, v.X), Math.Min(aabb.lowerBound.Y, v.Y));
                aabb.upperBound = new Vector2(Math.Max(aabb.upperBound.X, v.X), Math.Max(aabb.upperBound.Y, v.Y));
            }
            return aabb;
        }
    }
}
