/*
 * Defines a breakable physics object for the map editor, built on PhysicObject. The parameterless
 * constructor starts it with an empty box, the texture constructor sizes the box to the sprite,
 * and the copy constructor carries over placement and look. Clone goes through the copy
 * constructor. Its extra properties are hidden from the property grid and left out of XML. Every
 * constructor makes the object immovable and turns on m_enableYwokRebound.
 */
using System;
using Microsoft.Xna.Framework;
using System.Windows.Forms;
using ToMapEditor.Xna.Input;
using ToMapEditor.Xna;
using System.ComponentModel;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Graphics;


namespace ToMapEditor.Selectable.Physicobject
{
    public class Breakable : PhysicObject
    {
        [Browsable(false)]
        [XmlIgnore]
        public string apmFilename { get; set; }

        [Browsable(false)]
        [XmlIgnore]
        public Vector2 SpriteSize { get; set; }

        [Browsable(false)]
        [XmlIgnore]
        public float m_oWeight { get; set; }


        [Browsable(false)]
        [XmlIgnore]
        public Boolean wrapTexture { get; set; }

        #region Constructeur
        /// <summary>
        /// Zero-sized box and empty names; the box only gets a size when set later.
        /// </summary>
        public Breakable()
        {
            this.primitive = new Rectangle(0, 0, 0, 0);
            this.filename = "";
            this.name = "";
            m_canMove = false;
            this.m_enableYwokRebound = true;
            this.BackPlayer = false;
        }

        /// <summary>
        /// The sprite size sets the bounds.
        /// </summary>
        public Breakable(Texture2D texture, Texture2D prim)
            : base(texture, prim)
        {
            // A 256x128 texture gives a box from (0,0) to (256,128), placed at the origin.
            this.primitive = new Rectangle(0, 0, texture.Width, texture.Height);
            this.filename = "";
            this.name = "";
            m_canMove = false;
            this.m_enableYwokRebound = true;
            this.BackPlayer = false;
        }

        /// <summary>
        /// Copies box, file paths, real position, rotation, tint, group, name and direction from b.
        /// Movement and rebound are reset to the class defaults rather than copied.
        /// </summary>
        public Breakable(Breakable b)
        {
            this.primitive = new Rectangle(b.primitive.X, b.primitive.Y, b.primitive.Width, b.primitive.Height);
            this.name = "";
            this.filename = b.filename;
            this.filenameFullpath = b.filenameFullpath;
            m_canMove = false;
            m_enableYwokRebound = true;
            this.m_realPosition = b.m_realPosition;
            this.rotation = b.rotation;
            this.BackPlayer = b.BackPlayer;
            this.teinte = b.teinte;
            this.m_groupe = b.m_groupe;
            this.name = b.name;
            this.m_direction = b.m_direction;
        }
        #endregion

        public override object Clone()
        {
            // Rectangle and Vector2 are structs, so the clone's box and position are independent
            // of the source.
            return new Breakable(this);
        }

       
    }
}
