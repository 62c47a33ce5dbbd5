/*
 * Edits polygon body shapes made of ToMapVertex points: it copies them, cuts one in two, merges
 * shapes that share points, and breaks one into triangles that are then merged again. Cuts return
 * the new piece and only flag the original's inner vertices ToRemove. Merges and tesselation flag
 * whole shapes ToRemove and append their new shapes to TestRenderer.Instance.LSD.BodyShape, the
 * list they share. Tesselate drives compactList, which calls compactShapes until no pair merges.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Xml.Serialization;
using System.ComponentModel;
using ToMapEditor.Xna;

namespace ToMapEditor.Selectable.Physicobject
{
    public class BodyShape : ToMapBaseShape
    {

        /// <summary>
        /// This XmlIgnore binds to apmFilename past the region directive. Of the properties
        /// declared here, only Sensor and parentName lack XmlIgnore and Browsable(false), so only
        /// they reach XmlSerializer and a property grid.
        /// </summary>
        [XmlIgnore]
        #region member
        [Browsable(false)]
        public string apmFilename { get; set; }

        [XmlIgnore]
        [Browsable(false)]
        public Vector2 SpriteSize { get; set; }

        [Browsable(false)]
        [XmlIgnore]
        public string filename { get; set; }
        [Browsable(false)]
        [XmlIgnore]
        public string nightFilename { get; set; }
        [XmlIgnore]
        [Browsable(false)]
        public string filenameFullpath { get; set; }
        [Browsable(false)]
        [XmlIgnore]
        public string nightFilenameFullpath { get; set; }
        [Browsable(false)]
        [XmlIgnore]
        public Vision_Layer m_vision_layer { get; set; }
        [Category("PhysicAction")]
        public bool Sensor { get; set; }
        public string parentName { get; set; }
        #endregion

        #region Initialisation
        public BodyShape()
        {
            m_vertex = new List<ToMapVertex>();
            primitive = new Rectangle();
            name = "Shape(0,0)";
        }
        public BodyShape(bool createVertex)
        {
            m_vertex = new List<ToMapVertex>();
            primitive = new Rectangle();
            name = "BodyShape(0,0)";
            for (int i = 0; i < 4; i++)
            {
                // Angles are 2πi/4 for i = 0..3 around realpositionFloat as it stands at
                // construction, giving offsets of about (100,0), (0,100), (-100,0) and (0,-100);
                // with π as 3.14159f the zero terms are only near zero.
                Vector2 pos = realpositionFloat + new Vector2((float)(100 * Math.Cos(2 * i * 3.14159f / 4f)), (float)(100 * Math.Sin(2 * i * 3.14159f / 4f)));
                ToMapVertex v = new ToMapVertex();
                // X and Y are truncated to int and Y is negated, so a position of (0,100) gives a
                // 25 by 25 box at (0,-100).
                v.primitive = new Rectangle((int)pos.X, -(int)pos.Y, 25, 25);
                m_vertex.Add(v);
            }
            checkValidity();
        }
        #endregion

        /// <summary>
        /// Copies sprite, parentName, isValid, vision layer and Sensor, and each vertex by
        /// realpositionFloat alone into a new ToMapVertex; name and the file properties keep the
        /// blank constructor's values.
        /// </summary>
        public override object Clone()
        {
            BodyShape tmp = new BodyShape();
            tmp.SetTexture(sprite);
            tmp.parentName = parentName;
            tmp.vertex.Clear();
            tmp.isValid = isValid;
            tmp.m_vision_layer = m_vision_layer;
            foreach (ToMapVertex vert in vertex)
            {
                ToMapVertex v = new ToMapVertex();
                v.realpositionFloat = vert.realpositionFloat;
                tmp.vertex.Add(v);
            }
            tmp.checkValidity();
            tmp.Sensor = Sensor;
            return tmp;
        }

        /// <summary>
        /// Cuts from initial, which must be one of the vertices, to the vertex halfway round; the
        /// piece copies that run with both ends, and the original flags only the vertices between
        /// them ToRemove. With six vertices and initial at 1, the piece gets 1 to 4 and vertices 2
        /// and 3 are flagged. The test holds only for even counts: 6/2 equals 6/2.0, but 5/2 gives
        /// 2 against 2.5.
        /// </summary>
        public BodyShape split(ToMapVertex initial)
        {
            BodyShape toReturn = null;
            if (vertex.Count / 2 == vertex.Count / 2.0)
            {
                toReturn = new BodyShape();
                int id = vertex.IndexOf(initial);
                int idOpposed = (id + vertex.Count / 2) % vertex.Count;
                ToMapVertex opposed = vertex[idOpposed];
                toReturn.vertex.Clear();
                for (int i = 0; i < vertex.Count / 2 + 1; i++)
                {
                    ToMapVertex v1 = new ToMapVertex();
                    v1.realpositionFloat = vertex[(id + i) % vertex.Count].realpositionFloat;
                    toReturn.vertex.Add(v1);
                    if (i != 0 && i != vertex.Count / 2)
                        vertex[(id + i) % vertex.Count].ToRemove = true;

                }
            }
            else
            {
                // Odd count: the midpoint of the vertex n/2 steps on and its successor is inserted
                // between them, and the cut reruns on the even count. With five vertices and
                // initial at 0, the midpoint of 2 and 3 lands at index 3 and becomes the opposite
                // vertex; IndexOf finds initial again if the insert shifted it.
                int id = vertex.IndexOf(initial);
                int idOpposed = id + vertex.Count / 2;
                ToMapVertex next = vertex[(idOpposed + 1) % vertex.Count];
                ToMapVertex add = new ToMapVertex();
                add.realpositionFloat = (vertex[idOpposed % vertex.Count].realpositionFloat + next.realpositionFloat) / 2;
                vertex.Insert((idOpposed + 1) % vertex.Count, add);
                return split(initial);
            }
            return toReturn;
        }


        /// <summary>
        /// Cuts the run of vertices from initial to second. The walk always moves forward from
        /// initial to second around the list, whatever their order. Adjacent vertices, the list's
        /// first and last among them, give an empty shape.
        /// </summary>
        public BodyShape splitDoubleVertex(ToMapVertex initial, ToMapVertex second)
        {
            BodyShape toReturn = null;
            toReturn = new BodyShape();

            int id = vertex.IndexOf(initial);
            int idOpposed = vertex.IndexOf(second);
            toReturn.vertex.Clear();
            toReturn.parentName = parentName;
            // Forward steps from id to idOpposed, wrapped: with six vertices, 4 to 1 gives (1 - 4
            // + 6) % 6 = 3, so 4, 5, 0 and 1 are copied and 5 and 0 are flagged. The same vertex
            // twice gives 0 and a one-vertex piece.
            int length = (idOpposed - id + vertex.Count) % vertex.Count;
            if (length == 1 || length == vertex.Count - 1)
                return toReturn;
            for (int i = 0; i < length + 1; i++)
            {
                ToMapVertex v1 = new ToMapVertex();
                v1.realpositionFloat = vertex[(id + i) % vertex.Count].realpositionFloat;
                toReturn.vertex.Add(v1);
                if (i != 0 && i != length)
                    vertex[(id + i) % vertex.Count].ToRemove = true;

            }
            return toReturn;
        }

        /// <summary>
        /// Merges s1 and s2, not this shape. Returns null when checkCompactValidity reports true,
        /// or when at most one point is shared, since the result then stays empty. On success both
        /// inputs are flagged ToRemove and the result joins the LSD list with s1's parentName.
        /// </summary>
        public BodyShape compactShapes(BodyShape s1, BodyShape s2, bool forceCompact)
        {
            BodyShape s = new BodyShape();
            if (checkCompactValidity(s1, s2))
                return null;
            if (nbSharedPoints(s1, s2) > 1)
            {
                int startId = 0;
                // s1's walk starts at its first vertex also found in s2, moved one on if the next
                // vertex is shared too, so it begins at the far end of that shared pair.
                for (int id1 = 0; id1 < s1.vertex.Count; id1++)
                {
                    if (getIdFromListFromPsoition(s1.vertex[id1].realpositionFloat, s2.vertex) != -1)
                    {
                        startId = id1 % s1.vertex.Count;
                        if (getIdFromListFromPsoition(s1.vertex[(id1 + 1) % s1.vertex.Count].realpositionFloat, s2.vertex) == -1)
                            break;
                        else startId = (id1 + 1) % s1.vertex.Count;
                        break;
                    }
                }
                for (int i = 0; i < s1.vertex.Count; i++)
                {
                    int id = (i + startId) % s1.vertex.Count;
                    s.vertex.Add(s1.vertex[id].clone());
                }
                startId = 0;
                for (int id2 = 0; id2 < s2.vertex.Count; id2++)
                {
                    if (getIdFromListFromPsoition(s2.vertex[id2].realpositionFloat, s1.vertex) != -1)
                    {
                        startId = id2 % s2.vertex.Count;
                        if (getIdFromListFromPsoition(s2.vertex[(id2 + 1) % s2.vertex.Count].realpositionFloat, s1.vertex) == -1)
                            break;
                        else startId = (id2 + 1) % s2.vertex.Count;
                        break;
                    }
                }
                // From s2 the start and the vertex before it are skipped, so shared points are not
                // added twice. For triangles A,B,C and C,B,D sharing B and C, s1 starts at C
                // giving C,A,B, and s2 starts at B and adds only D, giving C,A,B,D.
                for (int i = 1; i < s2.vertex.Count - 1; i++)
                {
                    int id = (i + startId) % s2.vertex.Count;
                    s.vertex.Add(s2.vertex[id].clone());
                }

            }
            if (s.checkValidity() == -1 || forceCompact)
            {
                if (s.vertex.Count > 2)
                {
                    s1.ToRemove = true;
                    s2.ToRemove = true;
                    TestRenderer.Instance.LSD.BodyShape.Add(s);
                    s.parentName = s1.parentName;
                    return s;
                }
            }
            return null;
        }

        /// <summary>
        /// Merges pairs in shapeList in place, trying each ordered pair, until none merges, and
        /// always returns true. After a merge it returns straight into a recursive call, so the
        /// foreach loops never continue over the changed list; each merge shortens the list by one.
        /// </summary>
        public bool compactList(List<BodyShape> shapeList, bool forceCompact)
        {
            List<BodyShape> copyList = new List<BodyShape>();
            foreach (BodyShape s in shapeList)
            {
                copyList.Add((BodyShape)s.Clone());
            }
            foreach (BodyShape s1 in shapeList)
            {
                foreach (BodyShape s2 in shapeList)
                {
                    if (s1 != s2)
                    {
                        BodyShape newShape = compactShapes(s1, s2, forceCompact);
                        if ( newShape != null)
                        {
                            shapeList.Remove(s1);
                            shapeList.Remove(s2);
                            shapeList.Add(newShape);
                            return compactList(shapeList, forceCompact);
                        }
                        
                    }

                }
            }
            return true;
        }

        /// <summary>
        /// computeTesselation fills m_trianglePts, and each group of three points becomes a
        /// triangle with this parentName. All triangles go into the LSD list, compactList merges
        /// what it can, and this shape is flagged ToRemove. Merged triangles stay in that list,
        /// flagged ToRemove.
        /// </summary>
        public override void Tesselate()
        {
            computeTesselation();
            int tessCount = m_trianglePts.Count;
            List<BodyShape> shapes = new List<BodyShape>();
            for (int i = 0; i < tessCount; i += 3)
            {
                BodyShape shape = new BodyShape();
                shape.parentName = parentName;
                ToMapVertex vertex = new ToMapVertex();
                vertex.realpositionFloat = m_trianglePts[i];
                shape.vertex.Add(vertex);
                vertex = new ToMapVertex();
                vertex.realpositionFloat = m_trianglePts[i + 1];
                shape.vertex.Add(vertex);

                vertex = new ToMapVertex();
                vertex.realpositionFloat = m_trianglePts[i + 2];
                shape.vertex.Add(vertex);
                shapes.Add(shape);
            }
            foreach (BodyShape s in shapes)
            {
                TestRenderer.Instance.LSD.BodyShape.Add(s);
            }
            compactList(shapes, false);
            ToRemove = true;
        }

    }
}
