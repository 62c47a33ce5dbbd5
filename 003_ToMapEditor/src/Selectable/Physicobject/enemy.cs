/*
 * Represents an enemy placed in the editor, with its AI settings grouped under IA in the property
 * grid. Both constructors set the same defaults: SHOOTER type, speed 3, force 70, collision with
 * ALL, rebound enabled and a count of 0. Clone copies these together with the file, geometry, tint
 * and rotation onto a fresh instance.
 */
using Microsoft.Xna.Framework;
using System.Xml.Serialization;
using ToMapEditor.Xna;
using ToMapEditor.Selectable.Physicobject;
using System.ComponentModel;
using Microsoft.Xna.Framework.Graphics;

namespace ToMapEditor.Selectable.Physicobject
{
    public class enemy : PhysicObject
    {
        [Category("IA")]
        public EnemyType m_type { get; set; }

        [Category("IA")]
        public int m_bulleNumber { get; set; }

        [Category("IA")]
        public int speed { get; set; }

        [Category("IA")]
        public COLLID_WITH Restitution_Type { get; set; }

        [Category("IA")]
        public int force { get; set; }

        public enemy()
        {
            this.m_type = EnemyType.SHOOTER;
            this.m_enableYwokRebound = true;
            this.m_bulleNumber = 0;
            this.speed = 3;
            this.Restitution_Type = COLLID_WITH.ALL;
            this.force = 70;
        }

        /// <summary>
        /// Same defaults as the parameterless constructor, plus a rectangle sized to the sprite and
        /// movement enabled.
        /// </summary>
        public enemy(Texture2D sprite, Texture2D prim)
            : base(sprite, prim)
        {
            this.primitive = new Rectangle(0, 0, sprite.Width, sprite.Height);
            this.m_canMove = true;
            this.m_type = EnemyType.SHOOTER;
            this.m_enableYwokRebound = true;
            this.m_bulleNumber = 0;
            this.speed = 3;
            this.Restitution_Type = COLLID_WITH.ALL;
            this.force = 70;

        }

        /// <summary>
        /// Built from the parameterless constructor, so values not copied here, such as the sprite,
        /// keep that constructor's state.
        /// </summary>
        public override object Clone()
        {
            enemy clone = new enemy();
            clone.filename = this.filename;
            clone.apmFilename = this.apmFilename;
            clone.filenameFullpath = this.filenameFullpath;
            clone.primitive = this.primitive;
            clone.name = this.name;
            clone.m_bulleNumber = this.m_bulleNumber;
            clone.speed = this.speed;
            clone.m_type = this.m_type;
            clone.rotation = this.rotation;
            clone.Restitution_Type = this.Restitution_Type;
            clone.teinte = this.teinte;
            clone.force = this.force;
            return clone;
        }
        public override string ToString()
        {
            return base.ToString();
        }

        public override void findSelect(Rectangle collid, ref bool found, bool ctrlPressed, bool EPressed)
        {
            // Only the first hit per pass reacts. Without E, an object not yet selectable is
            // skipped. Ctrl selects and adds to the shared list, a plain click toggles isSelected,
            // and a miss with Ctrl deselects.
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
