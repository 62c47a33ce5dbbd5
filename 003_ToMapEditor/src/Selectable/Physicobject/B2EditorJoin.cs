/*
 * Represents a physics joint in the map editor as a placeable object linking two objects named in
 * objectA and objectB. Its joint settings appear under the Physic category of the property grid.
 * It builds on PhysicObject for placement, drawing and ordering, and keeps its extra display data
 * out of the grid and out of XML through Browsable(false) and XmlIgnore. When no sprite is set it
 * draws the renderer's shared joint texture. Each editor update flattens its box to 5 units high,
 * and selection is decided by plain box overlap.
 */
using Microsoft.Xna.Framework.Graphics;
using System.ComponentModel;
using System.Xml.Serialization;
using ToMapEditor.Xna;
using Rectangle = Microsoft.Xna.Framework.Rectangle;
using Vector2 = Microsoft.Xna.Framework.Vector2;

namespace ToMapEditor.Selectable.Physicobject
{
    public class B2EditorJoin : PhysicObject
    {
        [Category("Physic")]
        public float frequencyHz { get; set; }
        [Category("Physic")]
        public float dampingRatio { get; set; }
        [Category("Physic")]
        public float rotorSpeed { get; set; }
        [Category("Physic")]
        public string objectA { get; set; }
        [Category("Physic")]
        public string objectB { get; set; }
        [Category("Physic")]
        public JoinType type { get; set; }
        [Category("Physic")]
        public bool forcedCenter { get; set;}
        [Category("Physic")]
        public bool GoAndBack { get; set; }

        [Browsable(false)][XmlIgnore]
        public Direction m_direction { get; set; }
        [Browsable(false)][XmlIgnore]
        public bool BackPlayer { get; set; }
        [Browsable(false)][XmlIgnore]
        public bool wrapTexture { get; set; }
        [XmlIgnore][Browsable(false)]
        public string apmFilename { get; set; }
        [Browsable(false)][XmlIgnore]
        public Vector2 SpriteSize { get; set; }
        [XmlIgnore][Browsable(false)]
        public string filename { get; set; }
        [Browsable(false)][XmlIgnore]
        public string nightFilename { get; set; }
        [XmlIgnore][Browsable(false)]
        public string filenameFullpath { get; set; }
        [XmlIgnore][Browsable(false)]
        public string nightFilenameFullpath { get; set; }
        [Browsable(false)][XmlIgnore]
        public Color m_teinte { get; set; }
        /// <summary>
        /// Parameterless form, used by Clone and needed by XmlSerializer. It leaves the joint
        /// unmovable as an ANCHOR with dampingRatio 1, frequencyHz 0 and GoAndBack on.
        /// </summary>
        public B2EditorJoin()
        {
            m_canMove = false;
            this.dampingRatio = 0;
            this.frequencyHz = 0;
            this.type = JoinType.ANCHOR;
            this.forcedCenter = false;
            this.dampingRatio = 1;
            this.GoAndBack = true;
        }

        /// <summary>
        /// The box takes the width and height of the passed sprite, which must not be null. Only
        /// afterwards is the drawn sprite swapped for the renderer's joint texture, so a 32x16
        /// texture gives a 32x16 box even though a different texture is drawn.
        /// </summary>
        public B2EditorJoin (Texture2D sprite, Texture2D prim) : base(sprite,prim)
        {
            this.type = JoinType.ANCHOR;
            primitive = new Rectangle(0, 0, sprite.Width, sprite.Height);
            m_canMove = false;
            this.forcedCenter = false;
            this.sprite = TestRenderer.Instance.primitiveJoin;
            dampingRatio = 1;
            GoAndBack = true;//default is true
        }

        /// <summary>
        /// The sprite is not copied, so the copy picks up the shared joint texture on its first
        /// Draw.
        /// </summary>
        public override object Clone()
        {
            B2EditorJoin o = new B2EditorJoin();
            o.filename = this.filename;
            o.apmFilename = this.apmFilename;
            o.filenameFullpath = this.filenameFullpath;
            o.primitive = this.primitive;
            o.rotation = this.rotation;
            o.m_direction = this.m_direction;
            o.forcedCenter = this.forcedCenter;
            o.type = this.type;
            o.rotorSpeed = this.rotorSpeed;
            o.frequencyHz = this.frequencyHz;
            o.dampingRatio = this.dampingRatio;
            o.objectA = this.objectA;
            o.objectB = this.objectB;
            o.dampingRatio = this.dampingRatio;
            o.m_groupe = this.m_groupe;
            o.m_vision_layer = this.m_vision_layer;
            o.GoAndBack = this.GoAndBack;
            o.name = this.name;
            return o;
        }

        public override string ToString()
        {
            return base.ToString();
        }

        public override void Draw()
        {
            // Without this, base.Draw would find a null sprite, try to load one from
            // filenameFullpath and draw nothing that frame.
            checkTexture();
           
            base.Draw();
        }
        private void checkTexture()
        {
            if (this.sprite == null)
            {
                this.sprite = TestRenderer.Instance.primitiveJoin;
            }
        }

        public override Rectangle GetBox()
        {
            return base.GetBox();
        }

        public override void EditorUpdate()
        {
            base.EditorUpdate();
           
            // realpositionFloat is saved before the box is forced to 5 units high and written back
            // after, so the value set by base.EditorUpdate survives. For example, a 40x40 box
            // becomes 40x5 at the same X and Y.
            Vector2 tmprealpositionFloat = this.realpositionFloat;
            primitive = new Rectangle(primitive.X, primitive.Y, primitive.Width, 5);
            this.realpositionFloat = tmprealpositionFloat;
        }

        /// <summary>
        /// Hits are found by overlap of collid with GetBox rather than the base rotated-polygon
        /// test, and only the first hit in a pass counts because found is then set. Without E
        /// pressed, an object whose m_Selectable is false is skipped; pressing E makes it
        /// selectable. With Ctrl a hit forces selection and adds the object to the selected list,
        /// otherwise a hit toggles isSelected. A miss with Ctrl unselects it.
        /// </summary>
        public override void findSelect(Rectangle collid, ref bool found, bool ctrlPressed, bool EPressed)
        {
            if (collid.Intersects(GetBox()) && !found)
            {
                if (!EPressed && !m_Selectable)
                {
                    return;
                }
                m_Selectable = true;
                if (ctrlPressed)
                {
                    isSelected = true;
                    EditorUpdater.Instance.m_SelectedObject.Add(this);
                }
                else
                {
                    isSelected = !isSelected;
                }
                found = true;
            }
            else
            {
                if (ctrlPressed)
                {
                    onUnselect();
                }
            }
        }
    }
}
