/*
 * Defines the editor object for a pet, a movable physics object whose AI type is set in the
 * property grid under "IA" and defaults to TOURNEFLYN. Asset and render properties are hidden from
 * the grid and from XML. Clone copies only the identity, file, box, type and script fields onto a
 * fresh instance.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using System.Xml.Serialization;
using System.ComponentModel;

namespace ToMapEditor.Selectable.Physicobject
{
    /// <summary>
    /// Only myType is shown in the grid; the other properties added here are both Browsable(false)
    /// and XmlIgnore.
    /// </summary>
    public class petEditor : Physicobject.PhysicObject
    {

        [Browsable(false)]
        [XmlIgnore]
        public string apmFilename { get; set; }

        [Browsable(false)]
        [XmlIgnore]
        public string nightFilename { get; set; }

        [XmlIgnore, Browsable(false)]
        public string nightFilenameFullpath { get; set; }

        [XmlIgnore, Browsable(false)]
        public Vector2 SpriteSize { get; set; }

        [Browsable(false)]
        [XmlIgnore]
        public float m_oWeight { get; set; }

        [XmlIgnore, Browsable(false)]
        public System.Drawing.Color m_teinte { get; set; }


        [Browsable(false)]
        [XmlIgnore]
        public Boolean wrapTexture { get; set; }

        [Category("IA")]
        public petType myType
        {
            get;
            set;
        }

        #region Constructeur
        /// <summary>
        /// Unlike the texture constructor, this one leaves the box and m_canMove at their base
        /// defaults.
        /// </summary>
        public petEditor()
        {            
            this.m_enableYwokRebound = true;
            this.myType = petType.TOURNEFLYN;
           
        }

        public petEditor(Texture2D sprite, Texture2D prim)
            : base(sprite, prim)
        {
            // The box takes the sprite's pixel size at the origin, and the pet can move.
            this.primitive = new Rectangle(0, 0, sprite.Width, sprite.Height);
            m_canMove = true;
            m_enableYwokRebound = true;
            this.myType = petType.TOURNEFLYN;
        }
        #endregion

        #region clone
        public override object Clone()
        {
            // Built with the parameterless constructor, so every field not assigned below keeps
            // that constructor's default, including night file, tint, weight and m_canMove.
            petEditor toclone = new petEditor();
            toclone.filename = this.filename;
            toclone.apmFilename = this.apmFilename;
            toclone.filenameFullpath = this.filenameFullpath;
            toclone.primitive = this.primitive;
            toclone.name = this.name;
            toclone.myType = this.myType;
            toclone.scriptId = this.scriptId;
            return toclone;
        }
        #endregion

        public override string ToString()
        {
            return base.ToString();
        }
    }
}
