/*
 * An editor element carrying two strings under the Sound category, plus a texture and rotation
 * kept out of XML and the property grid. Clone copies it, getposition gives the centre of its
 * rectangle, and findSelect selects or toggles it when the pick rectangle hits it.
 */
using System;

using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using System.Xml.Serialization;

using ToMapEditor.Xna;
using ToMapEditor.Forms;

namespace ToMapEditor.Selectable
{
    public class EditorEmiter : Selectable
    {
        #region Attributes

        [Browsable(false), XmlIgnore]
        public float rotation { get; set; }
        
        [Browsable(false), XmlIgnore]
        public Texture2D Texture { get; set; }

        [Category("Sound")]
        public String groupe { get; set; }
        [Category("Sound")]
        public String soundName { get; set; }

        #endregion

        public EditorEmiter()
        {
        }


        #region Operateur

        /// <summary>
        /// The copy shares the same Texture reference; rotation is not copied and stays 0 in the
        /// new object.
        /// </summary>
        public override object Clone()
        {
            EditorEmiter e = new EditorEmiter();
           
            e.Texture = Texture;
            e.groupe = groupe;
            e.soundName = soundName;
            e.primitive = primitive;
            
            return e;
        }

        #endregion

        #region GetterSetter

        public Vector2 getposition()
        {
            // Y is treated as the bottom edge, and integer division truncates: primitive
            // (100,200,15,16) gives (107,192).
            return new Vector2(primitive.X + primitive.Width / 2, primitive.Y - primitive.Height / 2);
        }

        #endregion

        // Find selected items and set selected tag
        public override void findSelect(Rectangle collid, ref bool found, bool ctrlPressed, bool EPressed)
        {
            // The hit box is moved up by its height to match that bottom-anchored layout.
            Rectangle z = primitive;
            z.Y -= z.Height;
            
            if(  collid.Intersects(z) && !found)
            {
                // An unselectable emitter is skipped unless E is held, and a hit with E held makes
                // it selectable from then on.
                if (!EPressed && !m_Selectable)
                    return;

                m_Selectable = true;

                if (ctrlPressed)
                {
                    isSelected = true;
                    EditorUpdater.Instance.m_SelectedObject.Add(this);
                }
                else
                {
                    // A plain click only toggles the flag and does not add the emitter to the
                    // shared selection list.
                    isSelected = !isSelected;
                }
                // Stops later emitters in the same pass from reacting to this pick.
                found = true;
            }

            else if(ctrlPressed)
                isSelected = false;
        }
    }
}
