/*
 * Provides the shared polygon behaviour for editor map shapes: an ordered vertex list whose
 * winding is checked, repaired and ear-clipped into triangles, plus selection, flipping, rotation,
 * bounding boxes, per-vision-layer textures and drawing. EditorUpdate recomputes the centre, runs
 * checkValidity and repairs three-vertex shapes. While the shape or one of its vertices is
 * selected, EditorUpdate also rebuilds m_trianglePts through computeTesselation and clears the
 * cached box. draw culls against the render frame using getAABB, outlines each edge, fills the
 * triangles from m_trianglePts via optimisedDrawTriangle and then draws vertex handles. Drawing
 * code negates Y on every position it hands to the quad renderer, and getGameAABB applies the same
 * flip to bounding boxes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.ComponentModel;
using ToMapEditor.Selectable.Physicobject;
using System.Xml.Serialization;
using ToMapEditor.Xna;

namespace ToMapEditor.Selectable
{
    public abstract class ToMapBaseShape : DrawableSelectable
    {
        #region variable
        /// <summary>
        /// Mean of the vertex positions. EditorUpdate and computeCenter recompute it and
        /// getCenterPosition returns it, so after vertices move it holds the old value until one of
        /// them runs.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public Vector2 center;
        [Browsable(false)]
        [XmlIgnore]
        public bool visible;

        /// <summary>
        /// Flat triangle list built by computeTesselation: entries 3k, 3k+1 and 3k+2 form one
        /// triangle as (previous, ear, next) corner positions. optimisedDrawTriangle and Triangles
        /// read it in steps of three. It stays null until the first tesselation of a shape with at
        /// least three vertices.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public List<Vector2> m_trianglePts;

        /// <summary>
        /// Cached result of getAABB; a default Rectangle means it must be recomputed. EditorUpdate,
        /// Solve3points and resetAABB clear it after geometry changes.
        /// </summary>
        private Rectangle m_aabb;

        /// <summary>
        /// Liste de points 
        /// </summary>
        protected List< ToMapVertex> m_vertex;

        //Texture
        [Browsable(false)]
        [XmlIgnore]
        public string apmFilename { get; set; }

        [Browsable(false)]
        [XmlIgnore]
        public Physicobject.Direction m_direction { get; set; }

        [Browsable(false)]
        [XmlIgnore]
        public bool BackPlayer { get; set; }

        [XmlIgnore]
        [Browsable(false)]
        public bool wrapTexture { get; set; }

        /// <summary>
        /// Texture slots filled by SetTexture(t, vl) for BOTH and DAY; the NIGHT texture goes into
        /// the inherited sprite_subtile instead.
        /// </summary>
        protected Texture2D m_bothTexture;
        protected Texture2D m_dayTexture;
        protected Texture2D m_sprite_subtile;

        [Browsable(false)]
        [XmlIgnore]
        public Vector2 SpriteSize { get; set; }

        [Browsable(false)]
        [XmlIgnore]
        public Layer m_layer { get; set; }

        [Browsable(false)]
        [XmlIgnore]
        public float m_scrollSpeed { get; set; }

        [XmlIgnore]
        [Browsable(false)]
        public int m_subLayer { get; set; }


        [XmlIgnore]
        [Browsable(false)]
        public float rotation { get; set; }

        public bool m_renderOnly { get; set; }

        /// <summary>
        /// Nothing in this class sets it to true. EditorUpdate uses it to keep the tesselation
        /// current, and optimisedDrawTriangle tints the fill with it and clears it at the end of
        /// every fill pass, so it has to be set again before each update and draw.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public bool hasVertexSelected { get; set; }

        /// <summary>
        /// Of the members declared in this class, only vertex, isValid and m_renderOnly lack
        /// XmlIgnore, so XmlSerializer writes the geometry through this property. The list is
        /// returned and replaced by reference, so callers edit the same list the shape uses.
        /// </summary>
        public List<ToMapVertex> vertex
        {
            get
            {
                return m_vertex;

            }
            set
            {
                m_vertex = value;
            }
        }

        /// <summary>
        /// Holds the result of the last checkValidity or checkValidityRerversSide call; solve
        /// relies on it without re-running the check.
        /// </summary>
        [Browsable(false)]
        public bool isValid
        {
            get;
            set;
        }

        public ToMapBaseShape()
        {
            m_renderOnly = false;
        }
        #endregion

        /// <summary>
        /// Retourne le centre du polygone
        /// </summary>
        /// <returns></returns>
        public override Vector2 getCenterPosition()
        {
            // Returns the stored centre as is; call computeCenter or EditorUpdate first if
            // vertices have moved.
            return center;
        }

        /// <summary>
        /// Détermine la texture utilisé en fonction du Vision_Layer actuel
        /// </summary>
        /// <param name="t"></param>
        public void SetTexture(Texture2D t)
        {
            // Only replaces the current sprite; the per-layer slots and sprite_subtile keep their
            // values.
            sprite = t;
        }

        /// <summary>
        /// Défini une texture précisément pour la conception
        /// </summary>
        /// <param name="t"></param>
        /// <param name="vl"></param>
        public void SetTexture(Texture2D t, Vision_Layer vl)
        {
            // First stores the texture in the slot for the given layer. NIGHT has no slot of its
            // own and writes sprite_subtile directly.
            switch (vl)
            {
                case Vision_Layer.BOTH:
                    m_bothTexture = t;
                    break;
                case Vision_Layer.DAY:
                    m_dayTexture = t;
                    break;
                case Vision_Layer.NIGHT:
                    sprite_subtile = t;
                    break;
                default:
                    break;
            }


            // Then refreshes the displayed pair for the shape's own m_vision_layer. For BOTH and
            // DAY, sprite_subtile is overwritten with the same texture as sprite, so a NIGHT
            // texture stored earlier does not survive a BOTH or DAY refresh. For NIGHT only sprite
            // changes.
            switch (m_vision_layer)
            {
                case Vision_Layer.BOTH:
                    sprite = sprite_subtile = m_bothTexture;
                    break;
                case Vision_Layer.DAY:
                    sprite = sprite_subtile = m_dayTexture;
                    break;
                case Vision_Layer.NIGHT:
                    sprite = sprite_subtile;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Relatif à la map
        /// </summary>
        /// <returns></returns>
        public override Rectangle getAABB()
        {
            // A default Rectangle is the "not computed" mark, and resetAABB restores it. A box
            // that is really all zeros would be recomputed every call. getGameAABB does not use
            // this cache.
            if (!m_aabb.IsEmpty)
            {
                return m_aabb;
            }
            // Scans all vertices for the minimum and maximum of the truncated coordinates.
            // vertex[0] seeds both, so an empty list throws. Example: (10.7, 20), (30, 5) and (25,
            // 40) give X 10, Y 5 and maxima 30 and 40, so Width is 20 and Height is 35. The int
            // cast truncates toward zero, so -3.7 becomes -3.
            Rectangle aabb = new Rectangle();
            aabb.X = (int)vertex[0].realpositionFloat.X;
            aabb.Y = (int)vertex[0].realpositionFloat.Y;
            int xmax = (int)vertex[0].realpositionFloat.X;
            int ymax = (int)vertex[0].realpositionFloat.Y;

            aabb.Width = 5;
            aabb.Height = 5;

            int x, y;
            foreach (ToMapVertex v in vertex)
            {
                x = (int)v.realpositionFloat.X;
                y = (int)v.realpositionFloat.Y;

                if (x < aabb.X)
                    aabb.X = x;
                if (y < aabb.Y)
                    aabb.Y = y;
                if (x > xmax)
                    xmax = x;
                if (y > ymax)
                    ymax = y;

            }

            // Width and Height are maximum minus minimum with no padding, so a shape whose
            // vertices all share one X gets Width 0.
            aabb.Width = xmax - aabb.X;
            aabb.Height = ymax - aabb.Y;

            m_aabb = aabb;
            return m_aabb;
        }

        /// <summary>
        /// Relatif au jeux
        /// </summary>
        /// <returns></returns>
        public Rectangle getGameAABB()
        {
            // Performs the same scan as getAABB but recomputes on every call, since this result is
            // never cached.
            Rectangle aabb = new Rectangle();
            aabb.X = (int)vertex[0].realpositionFloat.X;
            aabb.Y = (int)vertex[0].realpositionFloat.Y;
            int xmax = (int)vertex[0].realpositionFloat.X;
            int ymax = (int)vertex[0].realpositionFloat.Y;

            aabb.Width = 5;
            aabb.Height = 5;

            int x, y;
            foreach (ToMapVertex v in vertex)
            {
                x = (int)v.realpositionFloat.X;
                y = (int)v.realpositionFloat.Y;

                if (x < aabb.X)
                    aabb.X = x;
                if (y < aabb.Y)
                    aabb.Y = y;
                if (x > xmax)
                    xmax = x;
                if (y > ymax)
                    ymax = y;

            }

            aabb.Width = xmax - aabb.X;
            aabb.Height = ymax - aabb.Y;

            //correction de l'espace
            aabb.Y = aabb.Y * -1;
            // Together with the negation above, Y becomes -(minY) - Height, which equals -maxY, so
            // the box keeps its size but is mirrored across the X axis. Example: minY 5 and maxY
            // 40 give Height 35 and Y -40, covering -40 to -5.
            aabb.Y = aabb.Y - aabb.Height;

            return aabb;
        }

        /// <summary>
        /// Le polygone ayant été modifié on réinitialise son AABB
        /// </summary>
        public void resetAABB()
        {
            // A default Rectangle is the not-computed mark that getAABB tests. Call this after
            // moving vertices outside EditorUpdate, for example after applyRotation or a flip;
            // otherwise getAABB keeps returning the old box for culling and selection.
            m_aabb = new Rectangle();
        }

        /// <summary>
        /// Retourne la texture relative au vision_layer actuel
        /// </summary>
        /// <returns></returns>
        public  Texture2D GetTexture()
        {
            // Returns whatever the last SetTexture or selectSpritFromVision call left in sprite.
            return sprite;
        }

        /// <summary>
        /// Retourne la texture pour le Vision_Layer donné
        /// </summary>
        /// <param name="vl"></param>
        /// <returns></returns>
        public Texture2D GetTexture(Vision_Layer vl)
        {
            // DAY and NIGHT first return the currently displayed sprite or sprite_subtile when
            // set, which may be a BOTH or DAY texture copied in by SetTexture. The switch is
            // reached for DAY only when sprite is null and for NIGHT only when sprite_subtile is
            // null, so the NIGHT case then returns null. Unknown layers fall back to the BOTH
            // slot.
            if (vl == Vision_Layer.DAY && sprite != null)
                return sprite;
            if (vl == Vision_Layer.NIGHT && sprite_subtile != null)
                return sprite_subtile;
            switch (vl)
            {
                case Vision_Layer.BOTH:
                    return m_bothTexture;
                case Vision_Layer.DAY:
                    return m_dayTexture;
                case Vision_Layer.NIGHT:
                    return sprite_subtile;
                default:
                    return m_bothTexture;
            }
        }
        

        /// <summary>
        /// Lors de la déselection du polygone on met à jour les données de tesselation
        /// </summary>
        public override void onUnselect()
        {
            // Runs after base deselection so that the triangle list matches the final vertex
            // positions once editing of the shape ends.
            base.onUnselect();
            computeTesselation();
        }

        public override void EditorUpdate()
        {
            base.EditorUpdate();
            // Walks every vertex to link it to this shape, mark it selected when the shape is
            // selected, copy m_Selectable and add its position to the centre sum. Example: (0,0),
            // (10,0) and (0,10) give a centre of (3.33, 3.33). With no vertices, s is 0 and the
            // division yields NaN.
            int s = vertex.Count;
            center = Vector2.Zero;
            for (int i = 0; i < s; i++)
            {
                vertex[i].m_Parent = this;
                center += vertex[i].realpositionFloat;
                if (isSelected)
                    vertex[i].isSelected = true;
                vertex[i].m_Selectable = this.m_Selectable;
            }
            center /= (float)s;
            m_realPosition = center;
            // checkValidity also refreshes isValid on the shape and the isValid and ToRemove flags
            // on each vertex. A three-vertex shape with a flagged corner is repaired at once by
            // Solve3points, which needs the non -1 index this test guarantees.
            int retVal = checkValidity();
            if (retVal != -1 && vertex.Count == 3)
            {
                Solve3points();
            }
            // Only a shape being edited rebuilds its triangles and clears the cached box.
            // Unselected shapes keep their last triangles and box, and the clear makes the next
            // getAABB rescan the vertices.
            if (isSelected || hasVertexSelected)
            {
                computeTesselation();
                m_aabb = new Rectangle();
            }
        }
        public void solve()
        {
            // Trusts the isValid left by the last check instead of re-testing. Three-vertex shapes
            // are repaired by a swap, and larger shapes go to Tesselate, which is virtual and
            // empty in this class.
            if (isValid)
                return;
            if (vertex.Count == 3)
            {
                Solve3points();
            }
            else
            {
                Tesselate();
            }
        }
        
        /// <summary>
        /// Résolution s'il s'agit d'un triangle abstrait
        /// </summary>
        public void Solve3points()
        {
            // Swapping two neighbouring vertices of a triangle reverses its winding, which flips
            // the sign of every corner's cross product. Example: (0,0), (10,0), (0,10) has cross
            // +100 at each corner, and after swapping the first two, (10,0), (0,0), (0,10) has
            // -100 at each. checkValidity must flag a corner here, since index -1 would throw.
            int retVal = checkValidity();
            ToMapVertex v1 = vertex[retVal];
            ToMapVertex v2 = vertex[(retVal + 1) % (vertex.Count)];
            ToMapVertex v4 = v1;
            vertex[retVal] = v2;
            vertex[(retVal + 1) % (vertex.Count)] = v4;
            // The swapped order invalidates both the triangle list and the cached box, so the
            // triangles are rebuilt and the box is cleared here.
            computeTesselation();
            m_aabb = new Rectangle();
        }

        public int checkValidity()
        {

            // Returns the index of the last corner found invalid, or -1 when every corner passes.
            // As a side effect it rewrites isValid on the shape and on every vertex.
            int retVal = -1;

            isValid = true;
            var polyIsClockwise = 0f;
            int s = vertex.Count;
            for (int i = 0; i < s; i++)
            {
                vertex[i].isValid = true;
                int previous = (i - 1 + s) % s;
                int nextVertex = (i + 1) % s;
                // AB is the edge arriving at vertex i and BC the edge leaving it, with indices
                // wrapping so that vertex 0's previous is the last vertex. A leaving edge shorter
                // than 2.5 marks its end vertex ToRemove; this method only marks it and does not
                // remove it.
                Vector2 AB = vertex[i].realpositionFloat - vertex[previous].realpositionFloat;
                Vector2 BC = vertex[nextVertex].realpositionFloat - vertex[i].realpositionFloat;
                if (BC.Length() < 2.5)
                {
                    vertex[nextVertex].ToRemove = true;
                }
                // A corner passes only when this 2D cross product is strictly negative, so
                // straight corners (zero) and turns the other way fail. Example: (0,0), (0,10),
                // (10,10), (10,0) gives AB (-10,0) and BC (0,10) at vertex 0, so cross is -100 and
                // the corner is valid. The same square listed in reverse gives +100 at each corner
                // and fails everywhere.
                var isClockwise = AB.X * BC.Y - BC.X * AB.Y;

                if (polyIsClockwise == 0)
                    polyIsClockwise = isClockwise;


                if (isClockwise >= 0)
                {
                    
                    vertex[i].isValid = false;
                    isValid = false;
                    retVal = i;
                }
            }
            return retVal;

        }

        protected int checkValidityRerversSide()
        {

            // Runs the same test as checkValidity but walks from the last vertex down. The
            // returned index is therefore the lowest invalid corner rather than the highest, and
            // the ToRemove threshold is an edge length below 1 instead of 2.5.
            int retVal = -1;

            isValid = true;
            var polyIsClockwise = 0f;
            int s = vertex.Count;
            for (int i = s-1; i > -1; i--)
            {
                vertex[i].isValid = true;
                int previous = (i - 1 + s) % s;
                int nextVertex = (i + 1) % s;
                Vector2 AB = vertex[i].realpositionFloat - vertex[previous].realpositionFloat;
                Vector2 BC = vertex[nextVertex].realpositionFloat - vertex[i].realpositionFloat;
                if (BC.Length() < 1)
                {
                    vertex[nextVertex].ToRemove = true;
                }
                var isClockwise = AB.X * BC.Y - BC.X * AB.Y;

                if (polyIsClockwise == 0)
                    polyIsClockwise = isClockwise;

                //horraire ! 

                if (isClockwise >= 0)
                {

                    vertex[i].isValid = false;
                    isValid = false;
                    retVal = i;
                }
            }
            return retVal;

        }

        protected ToMapVertex getFromListFromPsoition(Vector2 pos, List<ToMapVertex> list)
        {
            // Matches by exact float equality, so a vertex off by any rounding error is not found.
            // Returns the first match or null.
            foreach (ToMapVertex v in list)
            {
                if (v.realpositionFloat == pos)
                {
                    return v;
                }
            }
            return null;
        }
        protected int getIdFromListFromPsoition(Vector2 pos, List<ToMapVertex> list)
        {
            // Index variant of the lookup above: returns the position of the first exact match in
            // the list, or -1. The merge checks below treat -1 as "position not shared".
            int i = 0;
            foreach (ToMapVertex v in list)
            {
                if (v.realpositionFloat == pos)
                {
                    return i;
                }
                i++;
            }
            return -1;
        }


        /// <summary>
        /// Retourne s'il y a appartenance de la position donnée dans le polygone
        /// </summary>
        /// <param name="pos"></param>
        /// <returns></returns>
        protected bool BelongPoly(Vector2 pos)
        {
            // A point is inside when it lies on the same side of every edge: for the edge from
            // vertex i to i+1, the cross of (pos - start) and (end - pos) must share the sign of
            // the first non-zero result. Once a sign is fixed, a zero result, meaning pos is on
            // that edge's line, also fails, because Math.Sign(0) differs from ±1.
            int count = vertex.Count;
            float polyIsClockwise = 0f;
            for (int i = 0; i < count; i++)
            {
                int previous = i;
                int nextVertex = (i + 1) % count;
                Vector2 AB = pos - vertex[previous].realpositionFloat;
                Vector2 BC = vertex[nextVertex].realpositionFloat - pos;

                var isClockwise = AB.X * BC.Y - BC.X * AB.Y;

                if (polyIsClockwise == 0)
                    polyIsClockwise = isClockwise;


                if (Math.Sign(isClockwise) != Math.Sign(polyIsClockwise))
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Teste s'il s'agit répond à une collision avec le rectangle donné en param
        /// </summary>
        /// <param name="collid"></param>
        /// <param name="found"></param>
        /// <param name="ctrlPressed"></param>
        /// <param name="EPressed"></param>
        public override void findSelect(Rectangle collid, ref bool found, bool ctrlPressed, bool EPressed)
        {
            // Plain selection is the variant with FullContain false, so a ctrl box that only
            // partly covers a shape still selects it.
            findSelect(collid, ref found, ctrlPressed, EPressed, false);
        }
        /// <summary>
        /// Similaire à findSelect , ajout de la prise en compte ou non de si la sélection
        /// contient le polygone
        /// </summary>
        /// <param name="collid"></param>
        /// <param name="found"></param>
        /// <param name="ctrlPressed"></param>
        /// <param name="EPressed"></param>
        /// <param name="FullContain"></param>
        public override void findSelect(Rectangle collid, ref bool found, bool ctrlPressed, bool EPressed, Boolean FullContain)
        {
            // Only the first shape hit in a pass reacts, because found is set true below and later
            // calls skip this branch.
            if (collid.Intersects(this.getAABB()) && !found)
            {
                // A box smaller than 5 by 5 is treated as a click. Its top-left corner must lie
                // inside the polygon itself, not just inside its box; otherwise the shape is
                // deselected and found stays false, so a shape underneath can take the click.
                if (collid.Width < 5 && collid.Height < 5 && !BelongPoly(new Vector2(collid.X, collid.Y)))
                {
                    this.isSelected = false;
                    return;
                }

                // Without E pressed, only shapes already marked m_Selectable respond. Pressing E
                // makes this shape selectable from then on.
                if (!EPressed && !m_Selectable)
                    return;

                this.m_Selectable = true;

                // Ctrl means box selection. With FullContain, the intersection must cover the
                // whole AABB. Example: a box from (0,0) to (100,100) selects a shape spanning
                // (10,10) to (50,50), but deselects a shape reaching x 120 and removes it from the
                // editor's selected list.
                if (ctrlPressed)
                {
                    Rectangle self = this.getAABB();
                    Rectangle interesection = Rectangle.Intersect(collid, self);

                    if (FullContain)
                    {
                        if (interesection.Width >= self.Width && interesection.Height >= self.Height)
                        {
                            this.isSelected = true;
                            ToMapEditor.Xna.EditorUpdater.Instance.m_SelectedObject.Add(this);
                        }
                        else
                        {
                            this.isSelected = false;
                            ToMapEditor.Xna.EditorUpdater.Instance.m_SelectedObject.Remove(this);
                        }
                    }
                    else
                    {
                        this.isSelected = true;
                        ToMapEditor.Xna.EditorUpdater.Instance.m_SelectedObject.Add(this);
                    }
                }
                else
                {
                    // Without ctrl, a hit toggles the selection, and a newly selected shape is
                    // appended to the editor's selected list.
                    this.isSelected = !this.isSelected;
                    if (this.isSelected)
                    {
                        ToMapEditor.Xna.EditorUpdater.Instance.m_SelectedObject.Add(this);
                    }
                }
                found = true;
            }
            else
            {
                // With ctrl, a shape the box misses is deselected, so a box pass clears isSelected
                // on every shape outside it.
                if (ctrlPressed)
                {
                    this.isSelected = false;
                }
            }
        }
        /// <summary>
        /// Algorithme Horizontal flip
        /// </summary>
        /// <param name="FlipOrigine"></param>
        public override void flip(int FlipOrigine)
        {
            base.flip(FlipOrigine);
            // Mirrors each X around the vertical line x = FlipOrigine using x' = 2·FlipOrigine -
            // x; for example, origin 100 turns 30 into 170.
            foreach (ToMapVertex v in vertex)
            {
                v.realpositionFloat = new Vector2(-v.realpositionFloat.X + 2 * FlipOrigine, v.realpositionFloat.Y);
            }
            // Mirroring reverses the winding, so the list is reversed in place to restore the
            // corner order checkValidity accepts. Neither the cached box nor the triangles are
            // refreshed here.
            vertex.Reverse();
        }
        /// <summary>
        /// Algorithme Vertical Flip
        /// </summary>
        /// <param name="FlipOrigine"></param>
        public override void verticalFlip(int FlipOrigine)
        {
            base.flip(FlipOrigine);
            foreach (ToMapVertex v in vertex)
            {
                // Mirrors each Y around y = FlipOrigine using y' = 2·FlipOrigine - y.
                v.realpositionFloat = new Vector2(v.realpositionFloat.X, -v.realpositionFloat.Y + 2 * FlipOrigine);
            }
            // Unlike flip, the order is reversed only when checkValidity reports an invalid corner
            // after mirroring. That call also rewrites isValid and the vertex flags.
            if (checkValidity() != -1)
            {
                vertex.Reverse();
            }
        }

        public override string ToString()
        {
            // Prefixes selected shapes with [S] in their text form.
            return (isSelected) ? ("[S]" + base.ToString()) : (base.ToString());
        }

        /// <summary>
        /// Méthode qui sert à dessiner le polygone en génerale sans le query avant le draw
        /// </summary>
        /// <param name="RenderTexture"></param>
        /// <param name="c"></param>
        public void draw(Texture2D RenderTexture, Color c)
        {
            //No More rendering if out of range
            Rectangle cadre = EditorRenderManager.Instance.GetCadre();

            // A shape whose cached box misses the visible frame returns before anything is drawn,
            // vertex handles included.
            if (!cadre.Intersects(getAABB()))
            {
                return;
            }

            int w = 1;
            int h = 1;



            // Each edge from vertex i to i+1, with the last wrapping to 0, is drawn as a line
            // across its bounding box. The box is sized by the absolute X and Y differences,
            // clamped to at least 1 so that horizontal and vertical edges keep a size.
            int s = vertex.Count;
            for (int i = 0; i < s; i++)
            {
                int nextVertex = (i + 1) % s;
                int angle = 1;
                // An invalid shape swaps RenderTexture for the red square here. The swapped
                // texture also reaches optimisedDrawTriangle below, so the fill turns red too.
                if (!isValid)
                {
                    RenderTexture = TestRenderer.Instance.redsquare;
                }
                EditorRenderManager.Instance.m_tqr.Texture = RenderTexture;

                Vector2 nextPos = this.m_vertex[nextVertex].realpositionFloat;
                Vector2 curPos = this.m_vertex[i].realpositionFloat;
                // The outline is built from each vertex's position rather than realpositionFloat.
                nextPos = new Vector2(this.m_vertex[nextVertex].position.X, this.m_vertex[nextVertex].position.Y);
                curPos = new Vector2(this.m_vertex[i].position.X, this.m_vertex[i].position.Y);
                w = (int)Math.Abs(nextPos.X - curPos.X);
                h = (int)Math.Abs(nextPos.Y - curPos.Y);
                if (h == 0)
                    h = 1;
                if (w == 0)
                    w = 1;
                EditorRenderManager.Instance.m_tqr.Width = w;
                EditorRenderManager.Instance.m_tqr.Height = h;
                EditorRenderManager.Instance.m_tqr.rotation = 0;
                // post ends at the box corner (min X, -max Y). angle starts at 1 and gains 2 (mod
                // 4) for each axis along which the edge increases, so it is 1 when both or neither
                // coordinate grows and 3 when exactly one does. Example: (0,0) to (10,5) gives
                // post (0,-5) and angle 1, while (0,5) to (10,0) gives post (0,-5) and angle 3.
                Vector3 post = new Vector3(nextPos.X, -curPos.Y, 0);
                if (nextPos.X > curPos.X)
                {
                    post.X = curPos.X;
                    angle += 2;
                    angle %= 4;
                }
                if (nextPos.Y > curPos.Y)
                {
                    post.Y = -nextPos.Y;
                    angle += 2;
                    angle %= 4;
                }
                EditorRenderManager.Instance.m_tqr.Position = post;
                EditorRenderManager.Instance.m_tqr.Drawline(angle);

            }

            
            // The fill receives color c before optimisedDrawTriangle, which may override it per
            // triangle. Vertex handles are drawn last, on top of the fill.
            EditorRenderManager.Instance.m_tqr.m_color = c;
            optimisedDrawTriangle(RenderTexture, c);

            DrawVertex();
        }

        public void DrawVertex()
        {
            // Each vertex is drawn as a handle the size of its primitive, shifted by 7.5 on both
            // axes with Y negated, always at 80% opacity. Invalid vertices use the red square, and
            // valid ones use the platform texture chosen for the shape's vision layer.
            Texture2D textureForVertex = TestRenderer.Instance.m_blanc;
            foreach (ToMapVertex v in vertex)
            {
                if (!v.isValid)
                {
                    textureForVertex = TestRenderer.Instance.redsquare;
                }
                else
                {
                    textureForVertex = EditorRenderManager.Instance.SelectPlateformeTexture(m_vision_layer);
                }
                EditorRenderManager.Instance.m_tqr.m_color = new Color(1, 1, 1, 0.8f);
                EditorRenderManager.Instance.m_tqr.Texture = textureForVertex;
                EditorRenderManager.Instance.m_tqr.Width = v.primitive.Width;
                EditorRenderManager.Instance.m_tqr.Height = v.primitive.Height;
                EditorRenderManager.Instance.m_tqr.rotation = v.rotation;
                EditorRenderManager.Instance.m_tqr.Position = new Vector3(v.primitive.X - 7.5f, -v.primitive.Y - 7.5f, 0);
                EditorRenderManager.Instance.m_tqr.Draw(v.isSelected);
            }
        }
        /// <summary>
        /// Calcul le milieu de la forme
        /// </summary>
        public void computeCenter()
        {
            // Computes the arithmetic mean of the vertex positions, the same value EditorUpdate
            // computes. An empty list gives NaN from 0/0.
            center = Vector2.Zero;
            foreach (ToMapVertex v in vertex)
            {
                center += v.realpositionFloat;
            }
            center /= (float)vertex.Count();
        }
        /// <summary>
        /// Applique une rotarion des vertex en fonction d'un point de référence donné en paramètre
        /// </summary>
        /// <param name="angle"></param>
        /// <param name="Wcenter"></param>
        public void applyRotation(float angle, Vector2 Wcenter)
        {

            // Builds only the 2x2 rotation part: M11 is cos, M12 is -sin, M21 is sin and M22 is
            // cos. Each vertex is shifted to Wcenter, rotated and shifted back, giving x' = x·cos
            // - y·sin and y' = x·sin + y·cos. Example: angle π/2 around (0,0) sends (1,0) to
            // (0,1). The cached box and triangle list are not refreshed here.
            Matrix rotationMatrix = new Matrix();
            rotationMatrix.M11 = (float)Math.Cos(angle);
            rotationMatrix.M12 = (float)Math.Sin(-angle);
            rotationMatrix.M21 = (float)Math.Sin(angle);
            rotationMatrix.M22 = (float)Math.Cos(angle);
            foreach (ToMapVertex v in vertex)
            {
                Vector2 p = (v.realpositionFloat - Wcenter);
                v.realpositionFloat = Wcenter + new Vector2(p.X * rotationMatrix.M11 + p.Y * rotationMatrix.M12,
                                               p.X * rotationMatrix.M21 + p.Y * rotationMatrix.M22);
            }
        }


        public virtual Texture2D getSprite()
        {
            // Only BOTH shapes may show their own textures. DAY and NIGHT shapes always use the
            // fixed primitive for their layer, and an unknown layer gives null.
            switch (m_vision_layer)
            {
                case Vision_Layer.BOTH:
                    return selectSpritFromVision();
                case Vision_Layer.DAY:
                    return TestRenderer.Instance.RectangleDayPrimitive;
                case Vision_Layer.NIGHT:
                    return TestRenderer.Instance.RectangleNightPrimitive;
                default:
                    return null;
            }


        }

        protected virtual Texture2D selectSpritFromVision()
        {
            // On vérifie en fonction du son mode actuel si il a déja une texture
            // Sinon on donne un carré rouge 100% visible
            if (TestRenderer.Instance.EnableShapeTex)
            {
                // Textures are loaded from their full paths the first time they are needed and
                // then kept in sprite and sprite_subtile. A path change therefore does not trigger
                // a reload while a texture is already held.
                if (!String.IsNullOrEmpty(filenameFullpath) && sprite == null)
                {
                    sprite = EditorRenderManager.Instance.loadSprite(filenameFullpath);
                }
                if (!String.IsNullOrEmpty(nightFilenameFullpath) && sprite_subtile == null)
                {
                    sprite_subtile = EditorRenderManager.Instance.loadSprite(nightFilenameFullpath);
                }
                // Day vision shows the day sprite only, while night vision prefers the night
                // sprite and falls back to the day one. With no usable texture, or with shape
                // textures disabled, the generic rectangle primitive is returned.
                if (TestRenderer.Instance.DayVision)
                {
                    if (sprite != null)
                        return sprite;
                }
                else
                {
                    if (sprite_subtile != null)
                        return sprite_subtile;
                    else if (sprite != null)
                        return sprite;
                }
            }
            return TestRenderer.Instance.RectangleDrawPrimitive;
        }

        /// <summary>
        /// Optimise la méthode de draw en utilisant les triangles issus de la tesselation
        /// </summary>
        /// <param name="RenderTexture"></param>
        /// <param name="c"></param>
        public void optimisedDrawTriangle(Texture2D RenderTexture, Color c)
        {


            // Builds the triangle list on demand. If the shape has fewer than three vertices,
            // computeTesselation leaves the list null, so an empty list is created and nothing is
            // drawn.
            if (m_trianglePts == null)
            {
                if (vertex == null)
                    return;
                computeTesselation();
                if (m_trianglePts == null)
                    m_trianglePts = new List<Vector2>();
            }
            // An empty list triggers another tesselation attempt, for example after an earlier
            // attempt found every corner reflex and stopped without triangles.
            if (m_trianglePts.Count == 0)
            {
                if (vertex == null)
                    return;
                computeTesselation();
            }
            for (int i = 0; i < m_trianglePts.Count; i += 3)
            {
                // With shape textures off, the fill is 70% white, or chocolate while a vertex is
                // selected. With them on, the fill uses c, chocolate for a selected vertex, and c
                // again when the whole shape is selected, which takes priority over the vertex
                // tint.
                int convex = 0;
                EditorRenderManager.Instance.m_tqr.m_color = c;
                if (!TestRenderer.Instance.EnableShapeTex)
                {
                    EditorRenderManager.Instance.m_tqr.m_color = new Color(1, 1, 1, 0.7f);
                    if (hasVertexSelected)
                        EditorRenderManager.Instance.m_tqr.m_color = Color.Chocolate;
                }
                else
                {
                    if (hasVertexSelected)
                        EditorRenderManager.Instance.m_tqr.m_color = Color.Chocolate;

                    if (isSelected)
                        EditorRenderManager.Instance.m_tqr.m_color = c;

                }

                // Each triangle is drawn as a unit quad scaled to the box spanned by its first two
                // points, with w and h their absolute differences and at least 1. The third point
                // is expressed in that unit space with Y negated. Example: first (0,0), second
                // (100,50) and third (100,0) give w 100, h 50 and vpt[1] at (1, 0).
                Vector3 post = new Vector3(m_trianglePts[i].X, -m_trianglePts[i].Y, 0);
                EditorRenderManager.Instance.m_tqr.Position = post;
                int w = (int)Math.Abs(m_trianglePts[i + 1].X - m_trianglePts[i].X);
                int h = (int)Math.Abs(m_trianglePts[i + 1].Y - m_trianglePts[i].Y);
                if (h == 0)
                    h = 1;
                if (w == 0)
                    w = 1;
                Vector2 wrapRatio = new Vector2(RenderTexture.Width, RenderTexture.Height);

                EditorRenderManager.Instance.m_tqr.Width = w;
                EditorRenderManager.Instance.m_tqr.Height = h;

                VertexPositionTexture[] vpt = new VertexPositionTexture[4];
                vpt[0].Position = new Vector3(0, 0, 0);
                vpt[0].TextureCoordinate = new Vector2(0, 0);


                // Transform the position
                vpt[1].Position = new Vector3((float)(m_trianglePts[i + 2].X - m_trianglePts[i].X) / w, -(float)(m_trianglePts[i + 2].Y - m_trianglePts[i].Y) / h, 0);
                vpt[1].TextureCoordinate = new Vector2((float)(m_trianglePts[i + 2].X - m_trianglePts[i].X) / w, -(float)(m_trianglePts[i + 2].Y - m_trianglePts[i].Y) / h);
                vpt[2].Position = new Vector3(1, 1, 0);
                vpt[2].TextureCoordinate = new Vector2(1, 1);
                vpt[3].Position = new Vector3(1, 0, 0);
                vpt[3].TextureCoordinate = new Vector2(1, 0);

                // When the second point has a smaller X, a larger Y, or both, the quad is
                // re-anchored and the third point is recomputed from the new anchor. In every
                // branch, post ends at (min X, -max Y) of the first two points. convex becomes 1
                // only when exactly one of the two conditions holds, and it is passed on to
                // DrawTriangle.
                if (m_trianglePts[i + 1].X < m_trianglePts[i].X && m_trianglePts[i + 1].Y > m_trianglePts[i].Y)
                {
                    vpt[0].Position = new Vector3(0, 0, 0);
                    vpt[1].Position = new Vector3((float)(m_trianglePts[i + 2].X - m_trianglePts[i + 1].X) / w, -(float)(m_trianglePts[i + 2].Y - m_trianglePts[i + 1].Y) / h, 0);
                    vpt[1].TextureCoordinate = new Vector2((float)(m_trianglePts[i + 2].X - m_trianglePts[i + 1].X) / w, -(float)(m_trianglePts[i + 2].Y - m_trianglePts[i + 1].Y) / h);
                    vpt[2].Position = new Vector3(1, 1, 0);
                    vpt[3].Position = new Vector3(0, 1, 0);
                    post = new Vector3(m_trianglePts[i + 1].X, -m_trianglePts[i + 1].Y, 0);
                }
                else
                {
                    if (m_trianglePts[i + 1].X < m_trianglePts[i].X)
                    {
                        post = new Vector3(m_trianglePts[i + 1].X, -m_trianglePts[i].Y, 0);
                        vpt[0].Position = new Vector3(0, 0, 0);
                        vpt[1].Position = new Vector3(0, 1, 0);
                        vpt[1].TextureCoordinate = new Vector2(0, 1);
                        vpt[2].Position = new Vector3((float)(m_trianglePts[i + 2].X - m_trianglePts[i + 1].X) / w, -(float)(m_trianglePts[i + 2].Y - m_trianglePts[i].Y) / h, 0);
                        vpt[2].TextureCoordinate = new Vector2((float)(m_trianglePts[i + 2].X - m_trianglePts[i + 1].X) / w, -(float)(m_trianglePts[i + 2].Y - m_trianglePts[i].Y) / h);
                        convex = 1;
                    }
                    if (m_trianglePts[i + 1].Y > m_trianglePts[i].Y)
                    {
                        post = new Vector3(m_trianglePts[i].X, -m_trianglePts[i + 1].Y, 0);
                        vpt[0].Position = new Vector3(0, 0, 0);
                        vpt[1].Position = new Vector3(0, 1, 0);
                        vpt[1].TextureCoordinate = new Vector2(0, 1);
                        vpt[2].Position = new Vector3((float)(m_trianglePts[i + 2].X - m_trianglePts[i].X) / w, -(float)(m_trianglePts[i + 2].Y - m_trianglePts[i + 1].Y) / h, 0);
                        vpt[2].TextureCoordinate = new Vector2((float)(m_trianglePts[i + 2].X - m_trianglePts[i].X) / w, -(float)(m_trianglePts[i + 2].Y - m_trianglePts[i + 1].Y) / h);
                        convex = 1;
                    }
                }

                for (int j = 0; j < 4; j++)
                {
                    // Texture coordinates are shifted by the anchor divided by the box size, so
                    // the texture is placed by world position rather than restarting in each
                    // triangle. For example, post X 300 with w 200 adds 1.5.
                    vpt[j].TextureCoordinate = vpt[j].TextureCoordinate + new Vector2(post.X / w, post.Y / h);
                }
                // Sets the repeat factor of the texture across the box, computed as box size over
                // texture size. For example, a 200 by 100 box with a 100 by 100 texture gives (2,
                // 1).
                EditorRenderManager.Instance.m_tqr.m_wrapRatio = new Vector2(w, h) / wrapRatio;
                EditorRenderManager.Instance.m_tqr.Position = post;


                EditorRenderManager.Instance.m_tqr.DrawTriangle(vpt, convex, isSelected);

            }
            // Clears the vertex-selection tint flag after each fill pass; it has to be set again
            // before the next EditorUpdate or draw to keep its effect.
            hasVertexSelected = false;
        }

        [Browsable(false)]
        [XmlIgnore]
        public List<Vector3> Triangles
        {
            get
            {
                // Copies m_trianglePts into Vector3 values with Z 0, three per triangle. The list
                // must already have been built by computeTesselation, since a null list makes the
                // foreach throw.
                List<Vector3> l = new List<Vector3>();
                foreach (Vector2 v in m_trianglePts)
                {
                    l.Add(new Vector3(v, 0));
                }
                return l;
            }
        }
        /// <summary>
        /// Methode de récupération des indices du vertex pour la tesselation 
        /// (voir la version orignale dans le pack XNA de MS)
        /// </summary>
        /// <param name="_list"></param>
        /// <param name="_p"></param>
        /// <param name="_before"></param>
        /// <param name="_point"></param>
        /// <param name="_after"></param>
        public void GetIndices(List<int> _list, int _p, ref int _before, ref int _point, ref int _after)
        {
            // Returns the list entries before, at and after position _p, wrapping at both ends.
            // The returned values are vertex indices, not positions in the list. Example: list [0,
            // 2, 5] with _p 0 gives 5, 0 and 2.
            if (_p - 1 < 0)
                _before = _list.Last();
            else
                _before = _list[_p - 1];
            _point = _list[_p];
            _after = _list[(_p + 1) % _list.Count];
        }
        /// <summary>
        /// Calcul l'angle entre deux vecteurs (voir la version orignale dans le pack XNA DE MS)
        /// </summary>
        /// <param name="v1"></param>
        /// <param name="v2"></param>
        /// <returns></returns>
        public float GetOrientedAngleZ(Vector2 v1, Vector2 v2)
        {
            // Both vectors are normalised, and the dot product is clamped to [-1, 1] because
            // rounding can push it slightly outside that range, where Acos would return NaN. The
            // result lies in [-π, π] and is negative when the 2D cross of v1 and v2 is positive.
            // Example: (1,0) and (0,1) give Acos(0) = π/2 and cross 1, so the result is -π/2.
            v1 = Vector2.Normalize(v1);
            v2 = Vector2.Normalize(v2);
            float d = Vector2.Dot(v1, v2);
            if (d > 1) d = 1;
            if (d < -1) d = -1;
            d = (float)System.Math.Acos(d);
            float cross = v1.X * v2.Y - v2.X * v1.Y;

            if (cross > 0)
            {
                d = -d;
            }
            return d;
        }

        /// <summary>
        /// Calcul du nombre de points partagés entre deux polygones
        /// </summary>
        /// <param name="s1"></param>
        /// <param name="s2"></param>
        /// <returns></returns>
        public int nbSharedPoints(ToMapBaseShape s1, ToMapBaseShape s2)
        {
            // Counts the vertices of s1 whose exact position appears in s2. The shape it is called
            // on is not involved, and a position repeated in s1 is counted each time.
            int nbP = 0;
            foreach (ToMapVertex v in s1.vertex)
            {
                if (this.getIdFromListFromPsoition(v.realpositionFloat, s2.vertex) != -1)
                {
                    nbP++;
                }
            }
            return nbP;
        }

        /// <summary>
        /// methode de récupération de chemin de texture (bouton alt)
        /// </summary>
        /// <param name="s1"></param>
        /// <param name="s2"></param>
        /// <returns></returns>
        public KeyValuePair<string, string> getValidTexturePath(ToMapBaseShape s1, ToMapBaseShape s2)
        {
            // Takes s1's filenameFullpath and nightFilenameFullpath as a pair when s1's
            // filenameFullpath is non-empty; otherwise it takes both from s2, even if they are
            // empty. Key holds filenameFullpath and Value holds nightFilenameFullpath.
            if (!String.IsNullOrEmpty(s1.filenameFullpath))
            {
                return new KeyValuePair<string, string>(s1.filenameFullpath, s1.nightFilenameFullpath);
            }
            else
            {
                return new KeyValuePair<string, string>(s2.filenameFullpath, s2.nightFilenameFullpath);
            }
        }
        /// <summary>
        /// Méthode de check de la compatibilité entre les polygones pour les fusion
        /// </summary>
        /// <param name="s1"></param>
        /// <param name="s2"></param>
        /// <returns></returns>
        protected bool checkCompactValidity(ToMapBaseShape s1, ToMapBaseShape s2)
        {
            // Returns true to mark the pair as incompatible and false to accept it. Rejections
            // checked first are: different vision layers, more than 15 vertices together (8 + 8 =
            // 16 fails), two non-empty but different filenameFullpath values, or different teinte.
            bool retVal = false;

            if (s1.m_vision_layer != s2.m_vision_layer || s1.vertex.Count + s2.vertex.Count > 15)
            {
                retVal = true;
                return retVal;
            }
            if (!String.IsNullOrEmpty(s1.filenameFullpath) && !String.IsNullOrEmpty(s2.filenameFullpath) && s1.filenameFullpath.CompareTo(s2.filenameFullpath) != 0)
            {
                retVal = true;
                return retVal;
            }
            if (s1.teinte != s2.teinte)
            {
                retVal = true;
                return retVal;
            }


            // Next it finds the first vertex of s1 whose exact position also occurs in s2. If
            // neither of that vertex's neighbours is shared, the shapes touch at a single point
            // and are rejected. Only that first shared vertex is examined, since both branches
            // break.
            for (int i = 0; i < s1.vertex.Count; i++)
            {
                if (getIdFromListFromPsoition(s1.vertex[i].realpositionFloat, s2.vertex) != -1)
                {
                    if (getIdFromListFromPsoition(s1.vertex[(i + 1) % s1.vertex.Count].realpositionFloat, s2.vertex) == -1
                        && getIdFromListFromPsoition(s1.vertex[(i - 1 + s1.vertex.Count) % s1.vertex.Count].realpositionFloat, s2.vertex) == -1)
                    {
                        retVal = true;
                        break;
                    }
                    else
                        break;
                }
            }
            // Repeats the check from s2's side; it can only add a rejection, never clear one.
            // Shapes with no shared position at all pass both loops and return false.
            for (int i = 0; i < s2.vertex.Count; i++)
            {
                if (getIdFromListFromPsoition(s2.vertex[i].realpositionFloat, s1.vertex) != -1)
                {
                    if (getIdFromListFromPsoition(s2.vertex[(i + 1) % s2.vertex.Count].realpositionFloat, s1.vertex) == -1
                        && getIdFromListFromPsoition(s2.vertex[(i - 1 + s2.vertex.Count) % s2.vertex.Count].realpositionFloat, s1.vertex) == -1)
                    {
                        retVal = true;
                        break;
                    }
                    else
                        break;
                }
            }
            return retVal;
        }
        /// <summary>
        /// Converti les polygones en des triangles
        /// pour le traitement de la CAO
        /// </summary>
        public void computeTesselation()
        {
            // Ear clipping over the vertex indices in l. Each round drops duplicate or zero-angle
            // corners, records which corners are reflex, then cuts the first convex corner whose
            // triangle holds no other remaining vertex. Fewer than three vertices leave
            // m_trianglePts as it was. A full run on n vertices yields n - 2 triangles; for
            // example, a quad gives 2 triangles and 6 points.
            if (vertex.Count < 3)
            {
                return;
            }
            List<int> l = new List<int>();
            List<int> l2 = new List<int>();
            m_trianglePts = new List<Vector2>();
            for (int i = 0; i < vertex.Count; i++)
            {
                l.Add(i);
            }

            do
            {
                l2 = new List<int>();

                for (int i = 0; i < l.Count; i++)
                {
                    int pre;
                    int nex;
                    int point = nex = pre = 0; // explicite l'assignation du compilo
                    // Argument order matters here: pre receives the previous index, nex the corner
                    // at position i, and point the following index. So nexpos is the corner being
                    // tested, and the vectors below run from it to its neighbours.
                    GetIndices(l, i, ref pre, ref nex, ref point);

                    Vector2 prepos = vertex[pre].realpositionFloat;
                    Vector2 nexpos = vertex[nex].realpositionFloat;
                    Vector2 pointpos = vertex[point].realpositionFloat;
                    // prenext points from the current corner to the next one, and prepoint from
                    // the current corner to the previous one. If either neighbour coincides with
                    // the corner, normalising yields NaN, but the check below removes the corner
                    // and restarts before the angle is used.
                    Vector2 prenext = pointpos - nexpos;
                    Vector2 prepoint = prepos - nexpos;

                    prenext = Vector2.Normalize(prenext);
                    prepoint = Vector2.Normalize(prepoint);


                    if (prepos == nexpos || pointpos == nexpos)
                    {
                        // Removing by value drops that vertex index. Clearing l2 and setting i to
                        // -1 restarts the scan at 0, because positions in l have shifted.
                        l.Remove(nex);
                        l2.Clear();
                        i = -1;
                        continue;
                    }

                    // A negative angle marks a reflex corner, and its list position goes into l2.
                    // An angle near zero means both neighbours lie in the same direction, forming
                    // a spike, so the corner is dropped and the scan restarts.
                    float angle = GetOrientedAngleZ(prenext, prepoint);
                    if (angle < 0 || Math.Abs(angle) > Math.PI)
                    {
                        l2.Add(i);
                    }
                    else if (Math.Abs(angle) < 0.00001)
                    {
                        l.Remove(nex);
                        l2.Clear();
                        i = -1;
                    }

                }

                // When every remaining corner is reflex no ear can be found, so the method stops
                // and keeps only the triangles found so far.
                if (l2.Count >= l.Count) // Otherwise confused.
                    return;

                // Candidates are the convex positions, those not listed in l2. l2 holds positions
                // in l, which stay valid because l has not changed since the classification loop.
                for (int i = 0; i < l.Count; i++)
                {
                    if (!l2.Contains(i)) //Use l2
                    {
                        int prep;
                        int nextp;
                        int pop = prep = nextp = 0;
                        GetIndices(l, i, ref prep, ref nextp, ref pop);

                        Vector2 pre = vertex[prep].realpositionFloat;
                        Vector2 next = vertex[nextp].realpositionFloat;
                        Vector2 point = vertex[pop].realpositionFloat;

                        bool Empty = true;
                        for (int j = 0; j < l.Count; j++)
                        {

                            if (l[j] != prep && l[j] != nextp && l[j] != pop)
                            {
                                Vector2 CHECKP = vertex[l[j]].realpositionFloat;

                                // These are signed-area tests of CHECKP against the three edges of
                                // the candidate triangle. If all three share the same non-zero
                                // sign, the point lies strictly inside and blocks this ear; a
                                // point on an edge gives zero and does not block it.
                                float b1 = (CHECKP.Y - pre.Y) * (next.X - pre.X) - (CHECKP.X - pre.X) * (next.Y - pre.Y);
                                float b2 = (CHECKP.Y - point.Y) * (pre.X - point.X) - (CHECKP.X - point.X) * (pre.Y - point.Y);
                                float b3 = (CHECKP.Y - next.Y) * (point.X - next.X) - (CHECKP.X - next.X) * (point.Y - next.Y);

                                if (b1 * b3 > 0 && b3 * b2 > 0)
                                {
                                    Empty = false;
                                    break;
                                }
                            }
                        }

                        // if ears triangle don't have place another triangle
                        if (Empty)
                        {
                            // The ear is stored as previous, corner and next positions. Removing
                            // the corner's index shrinks the polygon by one vertex, and the break
                            // starts a new round so that classification uses the new neighbours.
                            m_trianglePts.Add(pre);
                            m_trianglePts.Add(next);
                            m_trianglePts.Add(point);
                            l.Remove(nextp);  // Get rid of solved point
                            break;
                        }
                    }
                }

            } while (l.Count > 2);

            return;
        }

        #region override methods

        /// <summary>
        /// Méthode virtuelle pour la procédure de tesselation (cf DrawableTriangle)
        /// </summary>
        public virtual void Tesselate()
        {

        }
        #endregion
    }
}
