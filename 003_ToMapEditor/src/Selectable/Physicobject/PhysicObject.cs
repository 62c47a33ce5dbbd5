/*
 * Base editor object for physics-backed map items. It holds gameplay, animation, physics and
 * button settings for the property grid, picks a day or night texture, hit-tests its rotated
 * rectangle and draws through the shared textured quad renderer m_tqr. Textures load lazily: when
 * sprite is null, Draw loads the day and night sprites from their paths and draws nothing that
 * frame, and GetDrawingTexture also loads them on demand. findSelect tests the click point with
 * BelongToPoly and resets m_realPosition to position. CompareTo orders objects by BackPlayer, then
 * sub-layer, then the base ordering.
 */
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Xml.Serialization;
using ToMapEditor.Xna;
using Matrix = Microsoft.Xna.Framework.Matrix;
using Point = Microsoft.Xna.Framework.Point;
using Rectangle = Microsoft.Xna.Framework.Rectangle;
using Vector2 = Microsoft.Xna.Framework.Vector2;

namespace ToMapEditor.Selectable.Physicobject
{
    [System.Serializable]
    public class PhysicObject : DrawableSelectable
    {
        [Browsable(false)]
        [XmlIgnore]
        public PlayerStates m_State;
        [Browsable(false)]
        [XmlIgnore]
        public Layer m_layer { get; set; }
        
        [Category("Animation")]
        public string animationName { get; set; }
        [Category("Animation")]
        public Vector2 animationCenter { get; set; }
        [Category("Animation")]
        public bool RenderToTexture { get; set; }
        [Category("Gameplay")][Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(UITypeEditor))]
        public string scriptId { get; set; }
        [Category("Gameplay")]
        public int m_groupe { get; set; }
        [Category("Gameplay")]
        public bool m_enableYwokRebound { get; set; }
        [Category("Physic")]
        public float m_oWeight { get; set; }
        [Category("Gameplay")]
        public bool m_canMove { get; set; }
        
        [Browsable(false)][XmlIgnore]
        public Texture2D m_primitiveTexture { get; set; }
        [Browsable(false)]
        [XmlIgnore]
        public Vector2 m_editorPosition { get; set; }
        [XmlIgnore][Browsable(false)]
        public float m_scrollSpeed { get; set;}

        [Category("Button")]
        public virtual bool mustBeOnMenu { get; set; }
        [Category("Button")]
        public virtual bool canGetOutOfMenu { get; set; }
        [Category("Button")]
        public virtual List<NextButton> nextButtonMap { get; set; }

        
        public PhysicObject(): base()
        {
            sprite = null;
            this.m_primitiveTexture = null;
            this.m_oWeight = 1f;
            this.m_canMove = true;
            // Set to an empty string rather than left null, because GetDrawingTexture calls
            // CompareTo on it.
            this.m_nightFilenameFullpath = "";
            this.m_groupe = 0;
            this.scriptId = "0";
        }
        /// <summary>
        /// Runs the parameterless constructor first, then stores both textures.
        /// </summary>
        public PhysicObject(Texture2D texture,Texture2D primitive) : this()
        {
            sprite = texture;
            this.m_primitiveTexture = primitive;

            m_oWeight = 1f;
            this.m_canMove = true;
            m_enableYwokRebound = false;

            // Falls back to (1,1) when texture is null, so the wrap ratio in Draw divides by a
            // non-zero size.
            this.SpriteSize = Vector2.One;
            if (texture != null)
            {
                this.SpriteSize = new Vector2((float)texture.Width, (float)texture.Height);
            }
            this.m_nightFilenameFullpath = "";
            this.m_groupe = 0;
            // Replaces the "0" that the parameterless constructor stored, so objects built from
            // textures start with an empty script id.
            this.scriptId = "";
        }
        /// <summary>
        /// In overdraw mode every object returns the renderer's plain rectangle texture. Otherwise
        /// the day sprite is loaded if missing, and DAY returns it. The night layer with a night
        /// path loads the night sprite once and returns it, falling back to the day sprite when the
        /// load yields null. With no night path, the day sprite is returned.
        /// </summary>
        public Texture2D GetDrawingTexture(GraphicsDevice g, Vision_Layer v)
        {
            if (TestRenderer.Instance.EnableOverdrawMode)
            {
                return TestRenderer.Instance.RectangleDrawPrimitive;
            }
            if (sprite == null)
            {
                sprite = EditorRenderManager.Instance.loadSprite(filenameFullpath);
            }
            if (v == Vision_Layer.DAY)
            {
                return base.sprite;
            }
            if (this.m_nightFilenameFullpath.CompareTo("") != 0)
            {
                if (base.sprite_subtile == null)
                {
                    base.sprite_subtile = EditorRenderManager.Instance.loadSprite(this.m_nightFilenameFullpath);
                }
                if (base.sprite_subtile != null)
                {
                    return base.sprite_subtile;
                }
                return base.sprite;

            }
            
            return base.sprite;
        }

        /// <summary>
        /// Makes the same day and night choice but loads nothing and ignores overdraw mode, so it
        /// can return null before Draw or the other overload has loaded the sprites.
        /// </summary>
        public Texture2D GetDrawingTexture(Vision_Layer v)
        {
            if (v == Vision_Layer.DAY)
            {
                return base.sprite;
            }
            if (this.m_nightFilenameFullpath.CompareTo("") != 0)
            {
                if (base.sprite_subtile != null)
                {
                    return base.sprite_subtile;
                }
                return base.sprite;

            }
           
            return base.sprite;
        }

        /// <summary>
        /// Sized from the sprite, which must already be loaded.
        /// </summary>
        public virtual Rectangle GetPrimitive()
        {
            return new Rectangle((int)this.m_editorPosition.X, (int)this.m_editorPosition.Y, sprite.Width, sprite.Height);
        }

        /// <summary>
        /// Moves the box from getAABB up by its own height, for example Y 100 with height 20
        /// becomes Y 80.
        /// </summary>
        public override Rectangle GetBox()
        {
            
                Rectangle AABB =  getAABB();
                AABB.Y -= AABB.Height;
                return AABB;
        }
        /// <summary>
        /// Tests whether pos lies inside the primitive rectangle after it is rotated by rotation
        /// radians around getCenterPrimitive. The corners and pos are both taken into a Y-up frame
        /// by negating Y, the same flip Draw applies to its position. The cross-product test below
        /// works because the rotated rectangle stays convex.
        /// </summary>
        public bool BelongToPoly(Vector2 pos)
        {
            pos *= new Vector2(1, -1);
            var poly = new[]
            {
                new Vector2((float) primitive.X, (float) -primitive.Y),
                new Vector2((float) primitive.X + (float) primitive.Width, (float) -primitive.Y),
                new Vector2((float) primitive.X + (float) primitive.Width, (float) -primitive.Y + primitive.Height),
                new Vector2((float) primitive.X, (float) -primitive.Y + primitive.Height)
            };
            //matrice de rotation
            Matrix rotMatrix = new Matrix();
            // Only the 2x2 rotation part is filled, giving x' = x cos r - y sin r and y' = x sin r
            // + y cos r, a counter-clockwise turn by r. With r = 0 the corners stay where they
            // are.
            rotMatrix.M11 = (float) System.Math.Cos(rotation);
            rotMatrix.M12 = (float) System.Math.Sin(-rotation);
            rotMatrix.M21 = (float) System.Math.Sin(rotation);
            rotMatrix.M22 = (float) System.Math.Cos(rotation);

            //calcul des points transformés
            List<Vector2> transPoly = new List<Vector2>();
            foreach (Vector2 p in poly)
            {
                // Each corner is offset from the centre, rotated and moved back, so the rectangle
                // turns in place.
                Vector2 pp = p - getCenterPrimitive();
                transPoly.Add(getCenterPrimitive() + new Vector2(
                                                         pp.X*rotMatrix.M11 + pp.Y*rotMatrix.M12,
                                                         pp.X*rotMatrix.M21 + pp.Y*rotMatrix.M22));
            }
            {
                // Currently calculated direction of cross products will be
                // stored here, so we can compare whether it remains the
                // same or it's changed one or more times.
                float direction = 0;

                int pointsCount = transPoly.Count;

                // A cross of zero means the point lies on an edge's line. It passes only while
                // direction is still 0; once a non-zero direction is stored it counts as outside.
                for (int i = 0; i < pointsCount; ++i)
                {
                    int a = i, b = (i + 1) % pointsCount;
                    Vector2 pointToTest = pos - transPoly[a];
                    Vector2 testedSection = transPoly[b] - pos;

                    // This will be a cross product value
                    float cross = pointToTest.X * testedSection.Y - testedSection.X * pointToTest.Y;

                    // Remember the first direction encounter
                    if (direction == 0)
                    {
                        direction = cross;
                    }

                    // If cross sign doesn't match the current direction, vector
                    // defined by tested polygon's edge and the point is outside of polygon.
                    // No need to test the rest of edges, we can finish here.
                    if (System.Math.Sign(cross) != System.Math.Sign(direction))
                    {
                        return false;
                    }
                }

                // If we got here, all cross products had the same sign,
                // so the point is inside polygon.
                return true;
            }
        }

        public virtual Vector2 GetCenterPosition()
        {
            // Integer halves are used, so a 15-wide sprite puts the centre 7 units from the left.
            return m_editorPosition + new Vector2(sprite.Width / 2, sprite.Height / 2);
        }
        /// <summary>
        /// Example: a 100x50 sprite centred at (200,100) with percent 0.5 gives X 200-25 = 175, Y
        /// 100-12 = 88, width 50 and height 25, because 12.5 is truncated.
        /// </summary>
        public Rectangle GetPercentPrimitive(float percent)
        {
            Vector2 centerBox = GetCenterPosition();
            // Gives a rectangle of percent times the sprite size around the centre. The offset
            // uses percent / 2, so the rectangle is centred on the object.
            return new Rectangle((int)(centerBox.X) - (int)(sprite.Width / 2f * percent), (int)(centerBox.Y) - (int)(sprite.Height / 2f * percent), (int)(sprite.Width * percent), (int)(sprite.Height * percent));

        }
        /// <summary>
        /// Anything that is not a PhysicObject compares equal. A BackPlayer object sorts before one
        /// without. When BackPlayer matches, the higher m_subLayer sorts later, and equal
        /// sub-layers defer to the base comparison.
        /// </summary>
        public override int CompareTo(object obj)
        {
            var item = obj as PhysicObject;

            if (item == null)
            {
                return 0;
            }

            if (BackPlayer != item.BackPlayer)
            {
                return (BackPlayer) ? -1 : 1;
            }
            else if (m_subLayer == item.m_subLayer)
            {
                return base.CompareTo(obj);
            }
            else
            {
                return (m_subLayer > item.m_subLayer) ? 1 : -1;
            }
        }

        public override void onUnselect()
        {
            base.onUnselect();
            // After the base unselect, position is copied back into m_realPosition.
            m_realPosition = position;
        }

        /// <summary>
        /// Only the top-left corner of collid is used as the click point. A hit goes to the
        /// five-argument overload with false. A miss with Ctrl held unselects the object and
        /// removes it from the editor's selected list.
        /// </summary>
        public override void findSelect(Rectangle collid, ref bool found, bool ctrlPressed, bool EPressed)
        {
            if (BelongToPoly(new Vector2(collid.X, collid.Y)))
            {
                m_realPosition = position;
                findSelect(collid, ref found, ctrlPressed, EPressed, false);
                return;
            }

            m_realPosition = position;
            if (ctrlPressed)
            {
                onUnselect();
                EditorUpdater.Instance.m_SelectedObject.Remove(this);
            }
        }

        public virtual void Draw()
        {
            if (sprite != null)
            {
                var v = Vision_Layer.DAY;
                // The night texture is chosen whenever the renderer is not in day vision.
                if (!TestRenderer.Instance.DayVision)
                {
                    v = Vision_Layer.NIGHT;
                }

                EditorRenderManager.Instance.m_tqr.Texture = GetDrawingTexture(TestRenderer.Instance.GDC.GraphicsDevice, v);

                if (TestRenderer.Instance.EnableOverdrawMode)
                {
                    // Overdraw mode tints every object translucent red (alpha 50), so overlapping
                    // areas build up colour.
                    EditorRenderManager.Instance.m_tqr.m_color = new Microsoft.Xna.Framework.Graphics.Color(255, 0, 0, 50);
                }
                else
                {
                    EditorRenderManager.Instance.m_tqr.m_color = teinte;
                }

                Vector2 scale = new Vector2(1.0f);
                // A LEFT direction mirrors the quad by scaling X by -1, and the rotation centre
                // below is mirrored with it, becoming (-0.5, 0.5).
                if (m_direction == Direction.LEFT)
                {
                    scale.X = -1.0f;
                }

                // Ratio of box size to texture size, for example a 200x100 box over a 100x100
                // texture gives (2,1).
                EditorRenderManager.Instance.m_tqr.m_wrapRatio = new Vector2(primitive.Width, primitive.Height) / SpriteSize;
                EditorRenderManager.Instance.m_tqr.SelectRenderType(wrapTexture);
                EditorRenderManager.Instance.m_tqr.worldScaleVector = scale;
                EditorRenderManager.Instance.m_tqr.Width = primitive.Width;
                EditorRenderManager.Instance.m_tqr.Height = primitive.Height;
                EditorRenderManager.Instance.m_tqr.rotation = rotation;
                EditorRenderManager.Instance.m_tqr.rotateCenter = new Vector2(0.5f) * scale;
                // Y is negated to move from the editor's downward Y into the world's upward Y.
                EditorRenderManager.Instance.m_tqr.Position = new Microsoft.Xna.Framework.Vector3(primitive.X, -primitive.Y, 0.0f);
                EditorRenderManager.Instance.m_tqr.Draw(isSelected);
            }
            else
            {
                // Nothing is drawn on the frame that loads the sprite; SpriteSize is only updated
                // when the load succeeds.
                sprite = EditorRenderManager.Instance.loadSprite(filenameFullpath);

                if (sprite != null)
                {
                    SpriteSize = new Vector2(sprite.Width, sprite.Height);
                }

                // The night sprite is loaded only when its path is set and differs from the day
                // path, so a missing night texture falls back to the day sprite.
                if (sprite_subtile == null && !string.IsNullOrEmpty(nightFilenameFullpath) && this.nightFilenameFullpath != this.filenameFullpath)
                {
                    sprite_subtile = EditorRenderManager.Instance.loadSprite(nightFilenameFullpath);
                }
            }
        }
    }
}
