/*
 * An editor element that belongs to a draftsEditor owner and carries a speed shown under the World
 * category plus a flag read and written through isFull. Its selection test treats the primitive's
 * position as the bottom-left corner of a fixed 15-by-15 square and adds hits to the editor's
 * shared selection list.
 */
using System.Linq;

using Microsoft.Xna.Framework;
using System.ComponentModel;
using System.Xml.Serialization;
using ToMapEditor.Xna;

namespace ToMapEditor.Selectable.Drafts
{
    public class draftNodeEditor : Selectable
    {
        #region Attributes
        /// <summary>
        /// Kept out of XML and the property grid, so a node built by the parameterless or Rectangle
        /// constructor has a null parent until one is assigned.
        /// </summary>
        [XmlIgnore, Browsable(false)]
        public draftsEditor parent;

        [Category("World")]
        public float m_speed { get; set; }
        private bool m_isFull;

        public bool isFull
        {
            get { return m_isFull; }
            set { m_isFull = value; }
        }

        #endregion

        /// <summary>
        /// Leaves m_speed at 0 and parent null, whereas the other constructors set the speed to 1.
        /// </summary>
        public draftNodeEditor()
            : base()
        {
            m_isFull = true;
        }

        public draftNodeEditor(draftsEditor p)
        {
            primitive = new Rectangle();
            m_speed = 1;
            parent = p;
            m_isFull = true;
        }

        public draftNodeEditor(Rectangle entry)
        {
            primitive = entry;
            m_speed = 1;
            m_isFull = true;
        }

        #region Operateur

        /// <summary>
        /// Rectangle is an XNA struct, so the copy gets its own primitive, while parent stays a
        /// shared reference to the same owner.
        /// </summary>
        public draftNodeEditor(draftNodeEditor d )
        {
            primitive = d.primitive;
            m_speed = d.m_speed;
            parent = d.parent;
            m_isFull = d.isFull;
        }

        #endregion
        
        #region selection

        // Find selected items and set selected tag
        public override void findSelect(Rectangle collid, ref bool found, bool ctrlPressed, bool EPressed, bool FullContain)
        {
            // transform it in different rectangle
            Rectangle globalcollid = primitive;
            // Only the position of the primitive is used: a primitive at (100,200) yields a hit
            // square from (100,185) to (115,200) whatever its own size.
            globalcollid.Width = globalcollid.Height = 15; //TILE_SIZE
            globalcollid.Y -= globalcollid.Height;

            // A node that is not selectable returns before any selection state changes, including
            // the unselect in the ctrl branch.
            if (!m_Selectable)
                return;
            
            if (!ctrlPressed)
            {
                // Without ctrl, every node overlapping the box by at least one pixel is selected,
                // so one drag box can pick several; nodes outside are left as they were.
                Rectangle intersect = Rectangle.Intersect(collid, globalcollid);
                if (intersect.Width >= 1 && intersect.Height >= 1 && m_Selectable)
                {
                    isSelected = true;
                    EditorUpdater.Instance.m_SelectedObject.Add(this);
                }
            }
            else
            {
                // control pressed, we are adding coordinates to selection
                if (collid.Intersects(globalcollid) && m_Selectable && !found)
                {
                    // With ctrl, only the first hit in this pass is added, because found then
                    // blocks later nodes, and every node not taken is unselected.
                    isSelected = true;
                    EditorUpdater.Instance.m_SelectedObject.Add(this);
                    found = true;
                }
                else
                    onUnselect();
            }
        }
        #endregion

    }
}
