/*
 * Represents a textured, rotatable map background in the editor. It holds the background's layer,
 * parallax scroll speed, shader and animation settings. It decides whether a pick rectangle hits
 * it and adds itself to or removes itself from the editor's shared selection list. It also orders
 * itself against other backgrounds for drawing and renders itself through the shared textured-quad
 * renderer. Hit testing and drawing both shift the rectangle by m_scrollSpeed times the viewport
 * origin, so a scroll speed of 0 keeps it fixed in world space. The cached bounding box is cleared
 * by EditorUpdate and rebuilt on demand by getAABB, unless computeAABB or setAABB fills it first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ToMapEditor.Xna;
using System.Xml.Serialization;
using System.ComponentModel;
using ToMapEditor.Selectable.Physicobject;


namespace ToMapEditor.Selectable
{
    [Serializable]
    public class Background : DrawableSelectable
    {
        /// <summary>
        /// Cached bounding box; while it is the empty rectangle, getAABB refills it from the base
        /// class.
        /// </summary>
        private Rectangle m_AABB;
        [XmlIgnore]
        [Browsable(false)]
        public Vision_Layer m_vision_layer { get; set; }
        [Category("Animation")]
        public String animationName { get; set; }
        [Category("Animation")]
        public Vector2 animationCenter { get; set; }
        [Category("Animation")]
        public bool RenderToTexture { get; set; }
        [Category("Animation")]
        public bool Construtor { get; set; }

        /// <summary>
        /// Parameterless constructor, also the starting point for Clone: no texture, a zero-sized
        /// rectangle on the BACKGROUND layer, scroll speed 0 and NORMAL shader settings.
        /// </summary>
        public Background()
        {
            RenderToTexture = false;
            this.m_layer = Layer.BACKGROUND;
            this.sprite = null;
            this.primitive = new Rectangle(0, 0, 0, 0);
            this.filename = "";
            this.name = "";
            this.m_vision_layer = Vision_Layer.BOTH;
            this.m_subLayer = 0;
            this.m_scrollSpeed = 0.0f;
            this.Technique = shaderTechnique.NORMAL;
            this.shaderSpeed = 1;
            this.wrapTexture = false;
            this.shader = shaderType.NORMAL;
            this.m_AABB = new Rectangle();
            this.animationCenter = new Vector2(0.5F, 0.0F);
            this.Construtor = false;
        }

        /// <summary>
        /// Sizes the rectangle to the texture at p and sets SpriteSize to match, so Draw's wrap
        /// ratio starts at 1; a 256x128 texture at (10,20) gives primitive (10,20,256,128).
        /// </summary>
        public Background(Texture2D texture, Layer layer, Vector2 p)
        {
            RenderToTexture = false;
            this.m_layer = layer;
            this.sprite = texture;
            this.primitive = new Rectangle((int)p.X, (int)p.Y, texture.Width, texture.Height);
            this.SpriteSize = new Vector2(primitive.Width, primitive.Height);
            this.filename = "";
            this.name = "";
            this.m_vision_layer = Vision_Layer.BOTH;
            this.m_subLayer = 0;
            this.m_scrollSpeed = 0.0f;
            this.Technique = shaderTechnique.NORMAL;
            this.shaderSpeed = 1;
            this.wrapTexture = false;
            this.shader = shaderType.NORMAL;
            this.animationCenter = new Vector2(0.5F, 0.0F);
            this.Construtor = false;
        }

        /// <summary>
        /// Copies the settings of b, but the sprite is left null and the name empty; the rectangle
        /// is rebuilt from b's four values.
        /// </summary>
        public Background(Background b)
        {
            RenderToTexture = b.RenderToTexture;
            this.m_layer = b.m_layer;
            this.sprite = null;
            this.primitive = new Rectangle(b.primitive.X, b.primitive.Y, b.primitive.Width, b.primitive.Height);
            this.name = "";
            this.filename = b.filename;
            this.filenameFullpath = b.filenameFullpath;
            this.m_vision_layer = b.m_vision_layer;
            this.m_subLayer = b.m_subLayer;
            this.teinte = b.teinte;
            this.m_scrollSpeed = b.m_scrollSpeed;
            this.shaderSpeed = b.shaderSpeed;
            this.Technique = b.Technique;
            this.wrapTexture = b.wrapTexture;
            this.BackPlayer = b.BackPlayer;
            this.shader = b.shader;
            this.animationName = b.animationName;
            this.animationCenter = b.animationCenter;
            this.Construtor = b.Construtor;
        }

        /// <summary>
        /// Side effect: a name equal to "default" is replaced by the filename before the base text
        /// is built.
        /// </summary>
        public override string ToString()
        {
            if (this.name.CompareTo("default") == 0)
            {
                this.name = this.filename;
            }
            return base.ToString();
        }

        /// <summary>
        /// Copies the listed fields onto a fresh default instance, so RenderToTexture, Construtor
        /// and m_vision_layer keep the parameterless constructor's values and the sprite stays
        /// null.
        /// </summary>
        public override object Clone()
        {
            Background clone = new Background();
            clone.filename = this.filename;
            clone.filenameFullpath = this.filenameFullpath;
            clone.nightFilename = this.nightFilename;
            clone.nightFilenameFullpath = this.nightFilenameFullpath;
            clone.name = this.name;
            clone.primitive = this.primitive;
            clone.rotation = this.rotation;
            clone.m_direction = this.m_direction;
            clone.m_subLayer = this.m_subLayer;
            clone.m_scrollSpeed = this.m_scrollSpeed;
            clone.teinte = this.teinte;
            clone.Technique = this.Technique;
            clone.shaderSpeed = this.shaderSpeed;
            clone.wrapTexture = this.wrapTexture;
            clone.m_layer = this.m_layer;
            clone.shader = this.shader;
            clone.BackPlayer = this.BackPlayer;
            clone.apmFilename = this.apmFilename;
            clone.animationName = animationName;
            clone.animationCenter = animationCenter;
            return clone;
        }

        /// <summary>
        /// Detect if a given 2D vector belong to the inner of the given Polygon ( in fact a quadrilateral)
        /// </summary>
        /// <param name="pos"></param>
        /// <returns></returns>
        public bool BelongToPoly(Vector2 pos)
        {
            Vector3 currentPos = new Vector3(this.primitive.X + this.m_scrollSpeed * TestRenderer.Instance.viewportOrigine.X - 1, -this.primitive.Y + this.m_scrollSpeed * TestRenderer.Instance.viewportOrigine.Y - 1, 0);
            // Flip the query point's Y so it lives in the same Y-up space as the corners built
            // below from -primitive.Y.
            pos *= new Vector2(1, -1);

            Vector2[] poly = new Vector2[4];
            List<Vector2> listpoly = new List<Vector2>();


            // Corners are listed in order around the rectangle, so each consecutive pair, wrapping
            // from 3 back to 0, forms an edge.
            poly[0] = new Vector2(primitive.X, -primitive.Y);
            poly[1] = new Vector2(primitive.X + primitive.Width, -primitive.Y);
            poly[2] = new Vector2(primitive.X + primitive.Width, -primitive.Y + primitive.Height);
            poly[3] = new Vector2(primitive.X, -primitive.Y + primitive.Height);


            Matrix m;

            m = new Matrix();

            // 2D rotation by rotation radians: a point n maps to (n.X cos r - n.Y sin r, n.X sin r
            // + n.Y cos r).
            m.M11 = (float)Math.Cos(rotation);
            m.M12 = (float)Math.Sin(-rotation);
            m.M21 = (float)Math.Sin(rotation);
            m.M22 = (float)Math.Cos(rotation);

            foreach (Vector2 p in poly)
            {
                // Each corner is rotated about getCenterPosition and then shifted by the same
                // parallax offset minus 1 that Draw uses for its position.
                Vector2 n = p - getCenterPosition();
                listpoly.Add(getCenterPosition() + new Vector2(n.X * m.M11 + n.Y * m.M12 + this.m_scrollSpeed * TestRenderer.Instance.viewportOrigine.X - 1,
                    n.X * m.M21 + n.Y * m.M22 + this.m_scrollSpeed * TestRenderer.Instance.viewportOrigine.Y - 1));
            }
            poly = listpoly.ToArray();

            // Convex test: for each edge the cross product of (pos - start) and (end - pos) must
            // keep the sign of the first non-zero one. A later zero counts as outside. For the
            // square (0,0),(10,0),(10,10),(0,10), point (5,5) gives -50 on every edge and is
            // inside. Point (15,5) gives -50 on the first edge, then 50, and is rejected.
            float D = 0;
            int count = poly.Length;
            for (int i = 0; i < count; i++)
            {
                int j = i;
                int k = (i + 1) % count;
                Vector2 U = pos - poly[j];
                Vector2 V = poly[k] - pos;
                float cross = U.X * V.Y - V.X * U.Y;
                if (D == 0)
                {
                    D = cross;
                }
                if (Math.Sign(cross) != Math.Sign(D))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Only the pick rectangle's top-left point is tested against the rotated shape. A hit runs
        /// the box-based selection with FullContain false. A miss with Ctrl held deselects this
        /// background and removes it from the shared list.
        /// </summary>
        public override void findSelect(Rectangle collid, ref bool found, bool ctrlPressed, bool EPressed)
        {
            if (this.BelongToPoly(new Vector2(collid.X, collid.Y)))
            {
                findSelect(collid, ref found, ctrlPressed, EPressed, false);
            }

            else if (ctrlPressed)
            {
                this.onUnselect();
                EditorUpdater.Instance.m_SelectedObject.Remove(this);
            }
        }

        public virtual void findSelect(Rectangle collid, ref bool found, bool ctrlPressed, bool EPressed, bool FullContain)
        {
            Rectangle aabb = this.getAABB();
            // The cached box is offset by the parallax shift, added on X and subtracted on Y to
            // follow the flipped Y used for world coordinates. Its Y is then moved by its height
            // before the intersection test.
            aabb.X += (int)(m_scrollSpeed * TestRenderer.Instance.viewportOrigine.X);
            aabb.Y -= (int)(m_scrollSpeed * TestRenderer.Instance.viewportOrigine.Y);
            aabb.Y -= aabb.Height;
            // found makes only the first hit object per pass react. An object not yet selectable
            // is skipped unless E is held, which makes it selectable from then on.
            if (collid.Intersects(aabb) == true && !found)
            {
                if (!EPressed && !this.m_Selectable)
                {
                    return;
                }

                m_Selectable = true;

                // With Ctrl, selection is additive. Under FullContain the overlap must cover the
                // whole box: a 100x50 box with a 100x50 overlap is selected, but with a 60x50
                // overlap it is unselected and removed.
                if (ctrlPressed == true)
                {
                    Rectangle inter = Rectangle.Intersect(collid, aabb);
                    if (FullContain)
                    {
                        if (inter.Width >= aabb.Width && inter.Height >= aabb.Height)
                        {
                            isSelected = true;
                            EditorUpdater.Instance.m_SelectedObject.Add(this);
                        }
                        else
                        {
                            this.onUnselect();
                            EditorUpdater.Instance.m_SelectedObject.Remove(this);
                        }
                    }
                    else
                    {
                        isSelected = true;
                        EditorUpdater.Instance.m_SelectedObject.Add(this);
                    }
                }
                else
                {
                    // A plain click toggles the state: selecting adds to the shared list, and
                    // deselecting goes through onUnselect.
                    isSelected = !isSelected;

                    if (isSelected)
                    {
                        EditorUpdater.Instance.m_SelectedObject.Add(this);
                    }
                    else
                    {
                        this.onUnselect();
                    }
                }
                found = true;
            }
            else
                if (ctrlPressed)
                {
                    this.onUnselect();
                }
        }

        /// <summary>
        /// After the base handling, the current position is copied into m_realPosition.
        /// </summary>
        public override void onUnselect()
        {
            base.onUnselect();
            m_realPosition = position;
        }

        /// <summary>
        /// Ordering: a non-Background compares equal. When this background is on the FRONT layer, a
        /// BackPlayer one sorts first. Next, the higher scroll speed sorts first (0.5 against 1.0
        /// returns 1). Then the lower sub-layer sorts first, and ties fall to the base comparison.
        /// </summary>
        public override int CompareTo(object obj)
        {
            Background b = obj as Background;
            if (b == null)
                return 0;

            if (this.BackPlayer != b.BackPlayer && this.m_layer == Layer.FRONT)
            {
                if (this.BackPlayer)
                {
                    return -1;
                }
                return 1;
            }

            if (this.m_scrollSpeed != ((Background)obj).m_scrollSpeed)
            {
                if (this.m_scrollSpeed < ((Background)obj).m_scrollSpeed)
                {
                    return 1;
                }
                return -1;
            }
            else
            {
                if (this.m_subLayer == ((Background)obj).m_subLayer)
                    return base.CompareTo(obj);
                else if (this.m_subLayer > ((Background)obj).m_subLayer)
                    return 1;
                else
                    return -1;
            }
        }

        /// <summary>
        /// Maps the shader enum to the name string used for it; any value not listed falls back to
        /// "normal".
        /// </summary>
        public string getShaderType()
        {
            switch (this.shader)
            {
                case shaderType.NORMAL :    return "normal";
                case shaderType.HIT_ZONE :  return "HitZone";
                case shaderType.BULLE:      return "bulle";
                case shaderType.BORDER:     return "border";
                case shaderType.FLASH:      return "flash";
                
                default: return "normal";
            }
        }
        /// <summary>
        /// Maps the technique enum to its name string, with "normal" for any value not listed.
        /// </summary>
        public string getShaderTechnique()
        {
            switch (this.Technique)
            {
                case shaderTechnique.NORMAL : return "normal";
                case shaderTechnique.INNE_ROTATE : return "inneRotate";
                case shaderTechnique.INNE_TENTACLE : return "inneTentacle";
                case shaderTechnique.PLATEFORME_SUBTILE : return "subtil";
                case shaderTechnique.PLATEFORME_INNE : return "inne";
                case shaderTechnique.ROTATE : return "rotate";
                case shaderTechnique.SUBTIL_ROTATE : return "subtilRotate";
                case shaderTechnique.SUBTIL_TENTACLE : return "subtileTentacle";
                case shaderTechnique.TENTACLE : return "tentacle";
                case shaderTechnique.POUSSE : return "pousse";
                case shaderTechnique.POUSSE_TENTACLE : return "tentacle_pousse";
                case shaderTechnique.NOEUD : return "noeud";
                case shaderTechnique.CONNECTION : return "connection";
                case shaderTechnique.GAZ : return "gaz";
                case shaderTechnique.NUAGE: return "nuages";
                default: return "normal";
            }
        }

        /// <summary>
        /// Compute the AABB of this object taking into account the rotation
        /// </summary>
        public void computeAABB()
        {

            // Works on a copy of primitive, and the result goes only into the cache.
            Rectangle AABB = this.primitive;

            int width = AABB.Width;
            int height = AABB.Height;
            int x = AABB.X;
            int y = AABB.Y;

            // Center in Y-up terms; integer division truncates, so a width of 101 counts as 50 on
            // each side.
            Vector2 center = new Vector2(x + width / 2, y - height / 2);

            // Extent of the rotated rectangle. At rotation 0 a 100x50 rectangle stays 100x50; at
            // π/2 it becomes 50x100.
            AABB.Width = (int)(Math.Abs(Math.Cos(rotation) * width) + Math.Abs(Math.Sin(rotation) * height));
            AABB.Height = (int)(Math.Abs(Math.Cos(rotation) * height) + Math.Abs(Math.Sin(rotation) * width));

            // Left edge and top (Y-up) edge measured from the center; at rotation 0 they give back
            // the original X and Y.
            AABB.X = (int)(center.X - (Math.Abs(Math.Cos(rotation) * width) / 2f) - (Math.Abs(Math.Sin(rotation) * height) / 2f));
            AABB.Y = (int)(center.Y + (Math.Abs(Math.Cos(rotation) * height) / 2f) + (Math.Abs(Math.Sin(rotation) * width) / 2f));



            m_AABB = AABB;
        }

        /// <summary>
        /// The given box stays in use until the next EditorUpdate clears the cache.
        /// </summary>
        public void setAABB(Rectangle r)
        {
            m_AABB = r;
        }

        public override Rectangle getAABB()
        {

            // An empty cache means nothing has been computed since the last EditorUpdate, so the
            // base box is taken and kept.
            if (m_AABB.IsEmpty)
            {
                this.m_AABB = base.getAABB();
            }

            return m_AABB;
        }

        public override void EditorUpdate()
        {

           // Cleared before the base update so that the next getAABB rebuilds the box from the
           // updated state.
           this.m_AABB = new Rectangle();
            base.EditorUpdate();
        }

        public void Draw(float rotateModifier)
        {
            // Nothing is drawn while m_validateCondition is false.
            if (!m_validateCondition) return;
            TexQuadRenderer renderer = EditorRenderManager.Instance.m_tqr;
            Texture2D tex = EditorRenderManager.Instance.PrepareTexture(this);
            // Tiling ratio: a 512x256 rectangle over a 256x256 sprite gives (2,1), used when
            // wrapTexture selects the wrapping render type.
            renderer.m_wrapRatio = new Vector2(primitive.Width, primitive.Height) / SpriteSize;
            renderer.SelectRenderType(wrapTexture);
            if (TestRenderer.Instance.EnableOverdrawMode)
            {
                // Overdraw mode replaces the tint with translucent red so that overlapping quads
                // show up denser.
                renderer.m_color = new Color(255, 0, 0, 50);
            }else{
            renderer.m_color = this.teinte;
            }

            renderer.Texture = tex;
            // The quad is 2 units larger than the rectangle and positioned 1 unit lower on each
            // axis, extending it by one unit on every side.
            renderer.Width = primitive.Width+2;
            renderer.Height = primitive.Height+2;

            Vector2 worldScale = Vector2.One;
            
            // Facing LEFT mirrors the quad by a negative X scale.
            if (m_direction == Direction.LEFT)
            {
                worldScale.X = -1;
            }
            
            renderer.worldScaleVector = worldScale;
            renderer.rotateCenter = worldScale / 2;
            // rotateModifier scales the stored rotation for this draw only.
            renderer.rotation = this.rotation*rotateModifier;

            Vector3 currentPos = new Vector3(
                this.primitive.X + m_scrollSpeed * TestRenderer.Instance.viewportOrigine.X - 1,
                -this.primitive.Y + m_scrollSpeed * TestRenderer.Instance.viewportOrigine.Y - 1, 0);
            renderer.Position = currentPos;

            renderer.Draw(isSelected);
            // The renderer is shared, so the wrap ratio is put back to 1 for the next object.
            renderer.m_wrapRatio = Vector2.One;
        }
    }
}
