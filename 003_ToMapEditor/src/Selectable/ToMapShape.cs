/*
 * Editable polygon made of ToMapVertex points, with operations that reshape the map's shape list:
 * cloning, cutting one shape in two, merging shapes that share points and tessellating into
 * triangles. Cuts do not delete vertices. They copy positions into a new shape and mark this
 * shape's inner vertices ToRemove. Merges and Tesselate likewise mark whole shapes ToRemove, so
 * actual removal happens where those flags are read. compactShapes and Tesselate add their new
 * shapes straight to TestRenderer.Instance.LSD.Shape. Most produced shapes take the vision layer,
 * render-only flag and non-empty texture paths of their source.
 */
using System.Collections.Generic;
using System;
using Microsoft.Xna.Framework;
using System.Windows.Forms;
using ToMapEditor.Xna;

namespace ToMapEditor.Selectable
{
    public class ToMapShape : ToMapBaseShape
    {
        // Constructors
        public ToMapShape():base()
        {
            m_vertex = new List<ToMapVertex>();
            primitive = new Rectangle();
            m_vision_layer = Vision_Layer.BOTH;
            name = "Shape(0,0)";
        }
        /// <summary>
        /// Places four 25x25 vertices on a circle of radius 100 around realpositionFloat, at about
        /// 0, 90, 180 and 270 degrees, giving a diamond. For example, i = 1 gives an offset of
        /// roughly (0,100).
        /// </summary>
        public ToMapShape(bool createVertex) : this()
        {
            // create vertex
            
            for (int i = 0; i < 4; i++)
            {
                Vector2 position = this.realpositionFloat + new Vector2((float)(100 * Math.Cos(2 * i * 3.14159f / 4)), (float)(100 * Math.Sin(2 * i * 3.14159f / 4)));
                ToMapVertex newVertex = new ToMapVertex();
                // The stored Y is negated, the same flip between editor and world Y that
                // PhysicObject uses.
                newVertex.primitive = new Rectangle((int)position.X, (int)-position.Y, 25, 25);
                m_vertex.Add(newVertex);
            }
            this.checkValidity();
        }

        public override object Clone()
        {
            ToMapShape tms = new ToMapShape();
            tms.m_vision_layer = this.m_vision_layer;
            tms.SetTexture(sprite);
         
            tms.vertex.Clear();
            tms.teinte = teinte;
            tms.m_renderOnly = m_renderOnly;
            if(!string.IsNullOrEmpty(filenameFullpath))
            {
                tms.filenameFullpath = filenameFullpath;
            }
            if(!string.IsNullOrEmpty(nightFilenameFullpath))
            {
                tms.nightFilenameFullpath = nightFilenameFullpath;
            }
            // New vertices carry only realpositionFloat, so the copy shares no vertex objects with
            // this shape.
            foreach (var item in vertex)
            {
                ToMapVertex vertex = new ToMapVertex();
                vertex.realpositionFloat = item.realpositionFloat;
                tms.vertex.Add(vertex);
            }
            tms.checkValidity();
            return tms;
        }

        /// <summary>
        /// Decoupe un shape en deux shape différents.
        /// </summary>
        /// <param name="initial">Un point definissant la position pour decouper le shape.</param>
        /// <returns>Un shape de moitie vertex.</returns>
        public ToMapShape split(ToMapVertex initial)
        {
            // initial must be one of this shape's vertices. With an even count, the vertices from
            // initial forward to the opposite one inclusive (Count/2 + 1 of them) are copied into
            // a new shape, and those strictly between are marked ToRemove, so both end vertices
            // stay in both shapes. For example, with 6 vertices and initial at index 4, the new
            // shape gets indices 4, 5, 0, 1 and indices 5 and 0 are marked.
            ToMapShape newShape = null;
            // Holds when the count is even, because the integer half equals the real half.
            if (vertex.Count / 2 == vertex.Count / 2f)
            {
                newShape = new ToMapShape();
                int pos = vertex.IndexOf(initial);
                int posInv = (pos + vertex.Count / 2)%vertex.Count;
                ToMapVertex vInv = vertex[posInv];
                newShape.vertex.Clear();
                newShape.m_vision_layer = this.m_vision_layer;
                newShape.m_renderOnly = this.m_renderOnly;
                if (!string.IsNullOrEmpty(filenameFullpath))
                {
                    newShape.filenameFullpath = filenameFullpath;
                }
                if (!string.IsNullOrEmpty(nightFilenameFullpath))
                {
                    newShape.nightFilenameFullpath = nightFilenameFullpath;
                }
                for (int i = 0; i < this.vertex.Count / 2 + 1; i++)
                {
                    ToMapVertex newVertex = new ToMapVertex();
                    newVertex.realpositionFloat = vertex[(pos + i) % vertex.Count].realpositionFloat;
                    newShape.vertex.Add(newVertex);
                    if (i != 0 && i != vertex.Count / 2)
                    {
                        vertex[(pos + i) % vertex.Count].ToRemove = true;
                    }
                }
            }
            else
            {
                // With an odd count, a midpoint is inserted between the vertex Count/2 steps after
                // initial and the next one, which makes the count even before recursing. For
                // example, with 5 vertices and initial 0, the midpoint of vertices 2 and 3 becomes
                // index 3 of 6, and the recursive split cuts from 0 to that midpoint.
                int pos = vertex.IndexOf(initial);
                int posInv = pos + vertex.Count / 2;
                ToMapVertex vInv = vertex[(posInv + 1) % vertex.Count];
                ToMapVertex middleVertex = new ToMapVertex();
                middleVertex.realpositionFloat = (vertex[(posInv) % vertex.Count].realpositionFloat + vInv.realpositionFloat) / 2;
                vertex.Insert((posInv + 1) % vertex.Count, middleVertex);
                return this.split(initial);
            }
            return newShape;
        }

        /// <summary>
        /// Coupe en déux un shape en manipulant les vertexs.
        /// </summary>
        /// <param name="initial">Premier vertex pour la découpe.</param>
        /// <param name="second">Second vertex pour la découpe.</param>
        /// <returns>Le shape résultant de la découpe.</returns>
        public ToMapShape splitDoubleVertex(ToMapVertex initial, ToMapVertex second)
        {
            // Cuts along the chord from initial to second. The new shape takes the vertices
            // walking forward from initial to second inclusive, and those strictly between are
            // marked ToRemove on this shape. For example, with 6 vertices, initial at 1 and second
            // at 4, i is 3, the new shape gets 1, 2, 3, 4 and vertices 2 and 3 are marked. If both
            // arguments are the same vertex, i is 0 and the new shape holds just that one point.
            ToMapShape newShape = null;
            {
                newShape = new ToMapShape();
                int pos = vertex.IndexOf(initial);
                int posInv = vertex.IndexOf(second);
                newShape.vertex.Clear();
                // The distance is taken forward around the list, so the walk below always goes
                // forward from the first vertex to the second. Adjacent vertices give 1 or Count - 1,
                // and the method then returns an empty shape because there is nothing to cut.
                int i = (posInv - pos + vertex.Count) % vertex.Count;
                if (i == 1 || i == vertex.Count - 1)
                {
                    return newShape;
                }
                newShape.m_vision_layer = this.m_vision_layer;
                newShape.m_renderOnly = this.m_renderOnly;
                if (!string.IsNullOrEmpty(filenameFullpath))
                {
                    newShape.filenameFullpath = filenameFullpath;
                }
                if (!string.IsNullOrEmpty(nightFilenameFullpath))
                {
                    newShape.nightFilenameFullpath = nightFilenameFullpath;
                }
                for (int j = 0; j < i + 1; j++)
                {
                    ToMapVertex newVertex = new ToMapVertex();
                    newVertex.realpositionFloat = vertex[(pos + j) % vertex.Count].realpositionFloat;
                    newShape.vertex.Add(newVertex);
                    if (j != 0 && j != i)
                    {
                        vertex[(pos + j) % vertex.Count].ToRemove = true;
                    }
                }
            }
            return newShape;
        }

        /// <summary>
        /// Gere la fusion de deux shape en en shape unique ayant moins de vertex.
        /// </summary>
        /// <param name="s1">Shape 1 a modifier.</param>
        /// <param name="s2">Shape 2 a modifier.</param>
        /// <param name="forceCompact">forcer la fusion meme si le point d'intersection n'es pas le meme.</param>
        /// <returns>le nouveau shape fusionner.</returns>
        public ToMapShape compactShapes(ToMapShape s1, ToMapShape s2, bool forceCompact)
        {
            // Returns null when checkCompactValidity(s1, s2) is true or when the merged result is
            // rejected below. Shared points are matched by position through
            // getIdFromListFromPsoition, not by reference.
            ToMapShape newShape = new ToMapShape();

            if (checkCompactValidity(s1, s2))
            {
                return null;
            }
            int nbShared = nbSharedPoints(s1, s2);
            if (nbShared > 1)
            {
                // Starts s1 at its first shared vertex, or at the next one when that is shared
                // too. The s1 walk then runs from the second of two neighbouring shared points
                // round to the first.
                int startPos = 0;
                // get a shared point in shape1
                for (int i = 0; i < s1.vertex.Count; i++)
                {
                    if (getIdFromListFromPsoition(s1.vertex[i].realpositionFloat, s2.vertex) != -1)
                    {
                        startPos = i % s1.vertex.Count;
                        if (getIdFromListFromPsoition(s1.vertex[(i + 1) % s1.vertex.Count].realpositionFloat, s2.vertex) != -1)
                        {
                            startPos = (i + 1) % s1.vertex.Count;
                        }
                        break;
                    }
                }
                // add all value from first shape
                for (int i = 0; i < s1.vertex.Count; i++)
                {
                    int valStart = (i + startPos) % s1.vertex.Count;
                    newShape.vertex.Add(s1.vertex[valStart].clone());
                }
                // get a shared point in shape2
                startPos = 0;
                // The same start rule is applied to s2. The loop after it skips the first and last
                // of its vertices, which are the shared points already taken from s1. For example,
                // square A, B, C, D sharing C and D with triangle D, C, G gives D, A, B, C, G.
                for (int i = 0; i < s2.vertex.Count; i++)
                {
                    if (getIdFromListFromPsoition(s2.vertex[i].realpositionFloat, s1.vertex) != -1)
                    {
                        startPos = i % s2.vertex.Count;
                        if (getIdFromListFromPsoition(s2.vertex[(i + 1) % s2.vertex.Count].realpositionFloat, s1.vertex) != -1)
                        {
                            startPos = (i + 1) % s2.vertex.Count;
                        }
                        break;
                    }
                }
                // add all value for second shape but not the first or last
                for (int i = 1; i < s2.vertex.Count - 1; i++)
                {
                    int valStart = (i + startPos) % s2.vertex.Count;
                    newShape.vertex.Add(s2.vertex[valStart].clone());
                }
            }
            // With one or no shared point no vertices are added, so the Count > 2 check rejects
            // the result even when forceCompact is set.
            int valid = newShape.checkValidity();
            // si on force la fusion a soit des positions communes, soit pas
            if (valid == -1 || forceCompact)
            {
                if (newShape.vertex.Count > 2)
                {
                    newShape.m_vision_layer = s1.m_vision_layer;
                    newShape.m_renderOnly = s1.m_renderOnly;
                    var filenames = this.getValidTexturePath(s1, s2);
                    newShape.filenameFullpath = filenames.Key;
                    newShape.nightFilenameFullpath = filenames.Value;
                    newShape.teinte = s1.teinte;
                    // Both sources are flagged for removal and the merged shape goes straight into
                    // the level's shape list. Updating the caller's list is left to the caller, as
                    // compactList does.
                    s1.ToRemove = true;
                    s2.ToRemove = true;
                    TestRenderer.Instance.LSD.Shape.Add(newShape);
                    return newShape;
                }
            }
            return null;
        }

        /// <summary>
        /// Gere le merge de tout les elements d'une liste de shape.
        /// </summary>
        /// <param name="shapeList">La liste des shapes a merger.</param>
        /// <param name="forceCompact">forcer la fusion meme si il n'existe pas de vertex en commun.</param>
        /// <returns>true lorsque le processus est terminé.</returns>
        public bool compactList(List<ToMapShape> shapeList, bool forceCompact)
        {
            List<ToMapShape> clonedList = new List<ToMapShape>();
            foreach (var item in shapeList)
            {
                clonedList.Add((ToMapShape)item.Clone()); 
            }
            // Tries every ordered pair. On the first successful merge it swaps the pair for the
            // merged shape and starts over by recursion, returning at once because the list has
            // just changed under both loops. Each merge shrinks the list by one, so the recursion
            // ends after at most Count - 1 merges, once a full pass finds nothing to merge.
            foreach (ToMapShape s1 in shapeList)
            {
                foreach (ToMapShape s2 in shapeList)
                {
                    if (s1 != s2)
                    {
                        ToMapShape newShape = compactShapes(s1, s2, forceCompact);
                        if (newShape != null)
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

        public override void Tesselate()
        {
            // The loop reads m_trianglePts in groups of three, so computeTesselation must leave a
            // multiple of three points. Each group becomes one triangle shape.
            computeTesselation();
            int nbPoints = m_trianglePts.Count;
            List<ToMapShape> triangles = new List<ToMapShape>();
            for (int i = 0; i < nbPoints; i += 3)
            {
                ToMapShape triangle = new ToMapShape();
                for (int k = 0; k < 3; k++)
                {
                    ToMapVertex newVertex = new ToMapVertex();
                    newVertex.realpositionFloat = m_trianglePts[i + k];
                    triangle.vertex.Add(newVertex);
                }
                triangle.m_vision_layer = this.m_vision_layer;
                if (!string.IsNullOrEmpty(filenameFullpath))
                {
                    triangle.filenameFullpath = filenameFullpath;
                }
                if (!string.IsNullOrEmpty(nightFilenameFullpath))
                {
                    triangle.nightFilenameFullpath = nightFilenameFullpath;
                }
                triangle.teinte = teinte;
                triangle.m_renderOnly = m_renderOnly;
                triangles.Add(triangle);
            }
            // The triangles are added to the level before merging, so shapes merged by
            // compactShapes are both flagged and replaced there.
            foreach (ToMapShape triangle in triangles)
            {
                TestRenderer.Instance.LSD.Shape.Add(triangle);
            }
            // Merges triangles that share points back into larger shapes without forcing, and then
            // marks this shape for removal.
            compactList(triangles, false);
            ToRemove = true;
        }
    }
}
