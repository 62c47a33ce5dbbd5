/*
 * Defines a placeable editor object that is created with m_canMove false and carries an inverse
 * flag shown in the property grid under Gameplay. The sprite constructor sizes the selection
 * rectangle to the texture and sets inverse and BackPlayer to false. Clone builds a new object and
 * copies the file, drawing, naming, tint and sub-layer fields across.
 */
using System.ComponentModel;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Input;

namespace ToMapEditor.Selectable.Physicobject
{
    public class cacheObject : PhysicObject
    {
        [Browsable(false)]
        public float m_oWeight { get; set; }
      
        [Category("Gameplay")]
        public bool inverse { get; set; }

        public cacheObject()
            : base()
        {
            m_canMove = false;
           
        }







        public cacheObject(Microsoft.Xna.Framework.Graphics.Texture2D sprite,
            Microsoft.Xna.Framework.Graphics.Texture2D prim)
            : base(sprite, prim)
        {
            // For example, a 128x64 sprite gives a primitive of (0,0,128,64).
            primitive = new Rectangle(0, 0, sprite.Width, sprite.Height);
            m_canMove = false;
            inverse = false;
            BackPlayer = false;
        }
        /// <summary>
        /// The clone comes from the parameterless constructor, so it also has m_canMove false; any
        /// field not assigned here keeps the value that constructor gives it.
        /// </summary>
        public override object Clone()
        {
            cacheObject temp = new cacheObject();
            temp.filename  = this.filename;
            temp.apmFilename  = this.apmFilename;
            temp.filenameFullpath = this.filenameFullpath;
            temp.primitive = this.primitive;
            temp.rotation  = this.rotation;
            temp.m_direction  = this.m_direction;
            temp.inverse = inverse;

             temp.name = this.name;
             temp.BackPlayer = this.BackPlayer;
             temp.teinte = this.teinte;
             temp.m_subLayer = this.m_subLayer;

             temp.BackPlayer = this.BackPlayer; 

            return temp;
        }

        #region <-- OVERRIDE -->
        /// <summary>
        /// to name the item in the outliner
        /// </summary>
        public override string ToString()
        {
            return base.ToString();
        }

        #endregion
    }
}
