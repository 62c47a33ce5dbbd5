using System.ComponentModel;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Input;
using System.Drawing.Design;

namespace ToMapEditor.Selectable.Physicobject
{
    /// <summary>
    /// Non-player character placed in the editor, carrying the AI type chosen in the "IA" category.
    /// </summary>
    public class pnj : PhysicObject
    {
        [XmlIgnore,Browsable(false)]
        public string apmFilename { get; set; }
        [Browsable(false), XmlIgnore]
        public string nightFilename { get; set; }
        [Browsable(false), XmlIgnore]
        public string nightFilenameFullpath { get; set; }
        [Browsable(false), XmlIgnore]
        public Vector2 SpriteSize { get; set; }
        [XmlIgnore, Browsable(false)]
        public float m_oWeight { get; set; }
        [XmlIgnore, Browsable(false)]
        public System.Drawing.Color m_teinte { get; set; }
        [XmlIgnore, Browsable(false)]
        public bool wrapTexture { get; set; }
        /// <summary>
        /// Hides the base gameplay flag from the property grid; the sprite constructor sets it to
        /// true so characters can be moved.
        /// </summary>
        [Category("Gameplay"), Browsable(false)]
        public bool m_canMove { get; set; }

      
        [Category("IA")]
        public pnjType myType { get; set; }

        /// <summary>
        /// Parameterless constructor used by Clone and deserialization; the default AI type is
        /// GRABY.
        /// </summary>
        public pnj()
            : base()
        {
            m_enableYwokRebound = true;
            myType = pnjType.GRABY;

        }

        public pnj(Microsoft.Xna.Framework.Graphics.Texture2D sprite,
            Microsoft.Xna.Framework.Graphics.Texture2D prim)
            : base(sprite, prim)
        {
            primitive = new Rectangle(0, 0, sprite.Width, sprite.Height);
            m_canMove = true;
            m_enableYwokRebound = true;
            myType = pnjType.GRABY;
            // Characters created from a sprite start with script id "0" and an empty Tag (Graby
            // splits it into its tutorial's object and button).
            scriptId = "0";
            Tag = "";
        }


        /// <summary>
        /// The copy gets name, Tag, script id and AI type, but not position, rotation, tint or
        /// night textures.
        /// </summary>
        public override object Clone()
        {
            pnj temp = new pnj();
            temp.filename  = this.filename;
            temp.apmFilename  = this.apmFilename;
            temp.filenameFullpath = this.filenameFullpath;
            temp.primitive = this.primitive;
            temp.name = this.name;
            temp.myType = this.myType;
            temp.scriptId = this.scriptId;
            temp.Tag = this.Tag;
            temp.myType = this.myType;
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
        /// <summary>
        /// find if a object is selected with a rectangle if the object render area collids with
        /// </summary>
        /// <param name="collid">the area of the mouse selection</param>
        /// <param name="found">result is passed to the calling listmanager to see if it is found or not</param>
        public override void findSelect(Rectangle collid, ref bool found,bool ctrlPressed,bool EPressed)
        {
            // Selection is left entirely to the base rectangle test.
            base.findSelect(collid, ref found,ctrlPressed,EPressed);
        }

        #endregion

     
    }
}
