/*
 * Represents a fixed-size physics slot in the editor, with fill, reversibility and strength
 * settings in the Physic category. Its file, direction and tint properties are hidden from XML and
 * the property grid. When it has no sprite it falls back to a shared slot texture. Every
 * EditorUpdate forces its rectangle to 64x64 and its rotation to zero while keeping the float
 * position. Selection tests the pick rectangle against GetBox, and only the first hit per pass
 * reacts through the found flag.
 */
using Microsoft.Xna.Framework;
using System.ComponentModel;
using Microsoft.Xna.Framework.Graphics;
using ToMapEditor.Xna;
using System.Xml.Serialization;

namespace ToMapEditor.Selectable.Physicobject
{
    public class B2BulleSlot : PhysicObject
    {
        [XmlIgnore]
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

        [XmlIgnore]
        [Browsable(false)]
        public string nightFilenameFullpath { get; set; }

        [XmlIgnore]
        [Browsable(false)]
        public Vision_Layer m_vision_layer { get; set; }

        [Browsable(false)]
        [XmlIgnore]
        public Direction m_direction { get; set; }

        [Browsable(false)]
        [XmlIgnore]
        public bool wrapTexture { get; set; }

        [XmlIgnore]
        [Browsable(false)]
        public Color m_teinte { get; set; }

        [Category("Physic")]
        public bool isFull { get; set; }

        [Category("Physic")]
        public bool isReversible { get; set; }

        /// <summary>
        /// Backing value for Strength; being private, it is seen by neither XmlSerializer nor the
        /// property grid, which both go through Strength.
        /// </summary>
        [Category("Physic")]
        private float m_strength { get; set; }

        [Category("Physic")]
        public float Strength
        {
            get
            {
                return this.m_strength;
            }
            set
            {
                this.m_strength = value;
            }
        }

        /// <summary>
        /// Defaults: movable, empty, reversible, strength 1.
        /// </summary>
        public B2BulleSlot()
        {
            this.m_canMove = true;
            this.isFull = false;
            this.isReversible = true;
            this.Strength = 1;
        }

        /// <summary>
        /// Sizes the rectangle to the sprite; isFull keeps its field default here.
        /// </summary>
        public B2BulleSlot(Texture2D sprite, Texture2D prim)
            : base(sprite, prim)
        {
            this.primitive = new Rectangle(0, 0, sprite.Width, sprite.Height);
            this.m_canMove = true;
            this.Strength = 1;
            this.isReversible = true;
        }

        /// <summary>
        /// Copies the listed settings onto a fresh default instance; the sprite is not copied, so
        /// checkTexture supplies the fallback when the clone is drawn.
        /// </summary>
        public override object Clone()
        {
            B2BulleSlot clone = new B2BulleSlot();
            clone.filename = this.filename;
            clone.apmFilename = this.apmFilename;
            clone.filenameFullpath = this.filenameFullpath;
            clone.primitive = this.primitive;
            clone.rotation = this.rotation;
            clone.m_direction = this.m_direction;
            clone.isFull = this.isFull;
            clone.Tag = this.Tag;
            clone.name = this.name;
            clone.Strength = this.Strength;
            clone.isReversible = this.isReversible;
            clone.BackPlayer = this.BackPlayer;
            clone.m_subLayer = this.m_subLayer;

            return clone;
        }
        public override string ToString()
        {
            return base.ToString();
        }

        public override void EditorUpdate()
        {
            base.EditorUpdate();

            // The float position is read before primitive is replaced and written back afterwards,
            // so the 64x64 resize keeps it unchanged.
            Vector2 pos = realpositionFloat;
            this.primitive = new Rectangle(primitive.X, primitive.Y, 64, 64);
            this.realpositionFloat = pos;
            this.rotation = 0;
        }

        public override void Draw()
        {
            // The fallback texture must be in place before the base draw uses the sprite.
            checkTexture();
            base.Draw();
        }

        private void checkTexture()
        {
            if (this.sprite == null)
            {
                this.sprite = TestRenderer.Instance.primitiveSlot;
            }
        }

        public override void findSelect(Rectangle collid, ref bool found, bool ctrlPressed, bool EPressed)
        {
            // With Ctrl, a hit selects and adds to the shared list; a plain click only toggles
            // isSelected. A miss with Ctrl deselects.
            if (collid.Intersects(this.GetBox()) && !found)
            {
                if (!EPressed && !this.m_Selectable)
                {
                    return;
                }

                m_Selectable = true;

                if (ctrlPressed == true)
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
                if (ctrlPressed)
                {
                    this.onUnselect();
                }
        }
    }
}
