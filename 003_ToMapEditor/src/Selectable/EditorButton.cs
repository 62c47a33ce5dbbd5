/*
 * Defines a menu button that sits in the editor as a physics object, along with links that name
 * which button comes next in a given direction. Each EditorButton keeps a list of NextButton
 * links, and the property grid edits that list through a collection editor. Clone rebuilds the
 * list with fresh NextButton copies, so a cloned button shares no link objects with its source.
 * findSelect takes part in the editor's selection pass: depending on Ctrl and E, it toggles the
 * button or adds it to the shared selection list.
 */
using System;
using System.Collections.Generic;
using ToMapEditor.Selectable.Physicobject;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.ComponentModel;
using System.Drawing.Design;
using ToMapEditor.Tools;
using System.Xml.Serialization;

namespace ToMapEditor.Selectable
{
    /// <summary>
    ///  Specific becauseof button type. It has a direction. 
    /// </summary>
    [Serializable]
    public class NextButton
    {
        private Microsoft.Xna.Framework.Vector2 m_direction;

        public NextButton()
        {

        }
        /// <summary>
        /// Copies the stored direction without going through the setter, so it is not normalized a
        /// second time. Clone uses this constructor to give each cloned button its own links.
        /// </summary>
        public NextButton(NextButton e)
        {
            this.m_direction = e.m_direction;
            this.m_Button = e.m_Button;
        }

        public Microsoft.Xna.Framework.Vector2 direction
        {
            get { return m_direction; }
            set
            {
                // The direction is stored as a unit vector, so (3, 4) becomes (0.6, 0.8). A zero
                // vector has no length to divide by, so XNA returns NaN components for it.
                Vector2 nv = value;
                m_direction = Vector2.Normalize(nv);
            }
        }
        public String m_Button { get; set; }
    }

    /// <summary>
    /// Physic object used as a selectable menu button.
    /// </summary>
    public class EditorButton : ToMapEditor.Selectable.Physicobject.PhysicObject
    {
        private List<NextButton> m_NextButtonMap;

        [Category("Button")]
        public BUTTON_TYPE m_ButtonType { get; set; }


        [Category("Button"),
        Editor(typeof(System.ComponentModel.Design.CollectionEditor), typeof(UITypeEditor))]
        public override List<NextButton> nextButtonMap
        {
            get { return m_NextButtonMap; }
            set { m_NextButtonMap = value; }
        }

        [Category("Button")]
        public override bool mustBeOnMenu { get; set; }

        [Category("Button")]
        public override bool canGetOutOfMenu { get; set; }



        /// <summary>
        /// Clone builds its copy from this constructor. It starts with an empty link list, a
        /// CLASSIC button type and both menu flags off.
        /// </summary>
        public EditorButton():base()
        {
            m_NextButtonMap = new List<NextButton>();
            mustBeOnMenu = false;
            canGetOutOfMenu = false;
            m_ButtonType = BUTTON_TYPE.CLASSIC;
        }
        /// <summary>
        /// The size comes from the sprite.
        /// </summary>
        public EditorButton(Texture2D sprite, Texture2D prim):base(sprite, prim)
        {
            // The box sits at the origin and takes the sprite's size, e.g. a 64×32 sprite gives
            // Rectangle(0, 0, 64, 32).
            this.primitive = new Rectangle(0, 0, sprite.Width, sprite.Height);
            m_NextButtonMap = new List<NextButton>();
            mustBeOnMenu = false;
            canGetOutOfMenu = false;
            m_ButtonType = BUTTON_TYPE.CLASSIC;
        }

        public override object Clone()
        {
            EditorButton p = new EditorButton();

            //Cloning all base
            p.filename = this.filename;
            p.filenameFullpath = this.filenameFullpath;
            p.nightFilename = this.nightFilename;
            p.nightFilenameFullpath = this.nightFilenameFullpath;
            p.primitive = this.primitive;
            p.rotation = this.rotation;
            p.Tag = this.Tag;
            p.mustBeOnMenu = this.mustBeOnMenu;
            p.canGetOutOfMenu = this.canGetOutOfMenu;
            p.m_ButtonType = this.m_ButtonType;
            p.name = this.name;
            p.nextButtonMap = new List<NextButton>();
            // Each link is copied, so changing a direction on the clone leaves the source button
            // unchanged.
            foreach (NextButton n in m_NextButtonMap)
            {
                p.nextButtonMap.Add(new NextButton(n));
            }
            return p;
        }


        public override string ToString()
        {
            return base.ToString();

        }

        public override void findSelect(Rectangle collid, ref bool found, bool ctrlPressed, bool EPressed)
        {
            // found is shared by every object tested in one pass. Once one object sets it, the
            // rest skip this branch, so one click changes at most one object here.
            if (collid.Intersects(this.GetBox()) && !found)
            {
                // Without E held, an object whose m_Selectable flag is off ignores the hit and
                // leaves found unset for the next object. Holding E turns the flag back on.
                if (!EPressed && !m_Selectable)
                    return;
                m_Selectable = true;
                if (ctrlPressed)
                {
                    this.isSelected = true;
                    ToMapEditor.Xna.EditorUpdater.Instance.m_SelectedObject.Add(this);
                }
                else
                {
                    this.isSelected = !this.isSelected;
                }
                found = true;
            }
            else
            {
                // With Ctrl held, every object that misses the rectangle is unselected, and so is
                // every object tested after the hit.
                if (ctrlPressed)
                {
                    this.onUnselect();
                }
            }
        }
    }
}
