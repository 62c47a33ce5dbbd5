/*
 * Represents a collectible in the map editor as a physics object. In the property grid only the
 * collectible type is visible; file names, direction, size, weight, tint and wrapping are hidden,
 * and most are also left out of the XML. Both constructors default the type to SCORE and set
 * BackPlayer. The sprite constructor also sizes the primitive from the texture and locks movement.
 * findSelect handles mouse picking and adds hits to the selection list shared through
 * EditorUpdater.
 */
using ToMapEditor.Forms;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Drawing.Design;
using ToMapEditor.Xna;

namespace ToMapEditor.Selectable.Physicobject
{
    public class CollectibleEditor : PhysicObject
    {
        [Category("Collectible")]
        public Collectible_Type m_type { get; set; }

        [Browsable(false), XmlIgnore]
        public string apmFilename { get; set; }

        [XmlIgnore, Browsable(false)]
        public string nightFilename { get; set; }

        [XmlIgnore, Browsable(false)]
        public string nightFilenameFullpath { get; set; }

        [XmlIgnore, Browsable(false)]
        public Direction m_direction { get; set; }

        [Browsable(false)]
        public override bool BackPlayer { get; set; }

        [Browsable(false)]
        [XmlIgnore]
        public Vector2 SpriteSize { get; set; }


        [XmlIgnore, Browsable(false)]
        public float m_oWeight { get; set; }

        [XmlIgnore, Browsable(false)]
        public System.Drawing.Color m_teinte { get; set; }

        [XmlIgnore, Browsable(false)]
        public bool wrapTexture { get; set; }

        public CollectibleEditor() : base()
        {
            m_type = Collectible_Type.SCORE;
            this.BackPlayer = true;
        }
        public CollectibleEditor(Texture2D sprite, Texture2D prim)
            : base(sprite, prim)
        {
            // The box starts at the origin with the texture's size, so a 32 by 48 sprite gives
            // Rectangle(0, 0, 32, 48) until the object is placed.
            this.primitive = new Rectangle(0, 0, sprite.Width, sprite.Height);
            m_canMove = false;
            m_type = Collectible_Type.SCORE;
            this.BackPlayer = true;
        }

        public override object Clone()
        {
            // BackPlayer is not copied here but is set to true again by this constructor; only the
            // fields assigned below carry over.
            CollectibleEditor clone = new CollectibleEditor();
            clone.filename = this.filename;
            clone.apmFilename = this.apmFilename;
            clone.filenameFullpath = this.filenameFullpath;
            clone.m_canMove = this.m_canMove;
            clone.primitive = this.primitive;
            clone.m_type = this.m_type;
            clone.m_groupe = this.m_groupe;
            clone.m_vision_layer = this.m_vision_layer;
            return clone;
        }

        public override string ToString()
        {
            return base.ToString();
        }

        public override void findSelect(Rectangle collid, ref bool found, bool ctrlPressed, bool EPressed)
        {
            if (collid.Intersects(GetBox()) && !found)
            {
                // An object not yet marked selectable is skipped unless E is held, and found stays
                // false so the next object can still take the click.
                if (!EPressed && !m_Selectable)
                    return;

                m_Selectable = true;
                if (ctrlPressed)
                {
                    isSelected = true;
                    EditorUpdater.Instance.m_SelectedObject.Add((Selectable)this);
                }
                else
                {
                    // Without Ctrl a hit toggles the selection instead of adding to the shared
                    // list.
                    isSelected = !isSelected;
                }
                found = true;
                return;
            }

            // A miss while Ctrl is held deselects this object through onUnselect.
            if (ctrlPressed)
                onUnselect();
        }
    }
}
