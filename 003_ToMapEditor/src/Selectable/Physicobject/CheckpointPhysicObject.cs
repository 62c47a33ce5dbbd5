/*
 * Defines an editor checkpoint that holds a list of exits, each a direction vector plus an int
 * IdConcierge. The checkpoint is created with m_canMove false, and its exits appear in the
 * property grid through a collection editor under the Checkpoint category. Clone builds a fresh
 * checkpoint and copies each exit through the ExitCheckpoint copy constructor, so editing a
 * clone's exits leaves the source's exits unchanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Input;
using System.Drawing.Design;

namespace ToMapEditor.Selectable.Physicobject
{
    /// <summary>
    /// One exit of a checkpoint; the parameterless constructor lets XML serialization and the
    /// collection editor create empty exits.
    /// </summary>
    [Serializable]
    public class ExitCheckpoint
    {
         private Vector2 m_direction;
        public ExitCheckpoint() {

           
        }
        /// <summary>
        /// Copy constructor used by Clone; both fields are value types, so the copy shares no state
        /// with e.
        /// </summary>
        public ExitCheckpoint(ExitCheckpoint e)
        {
            this.m_direction =  e.m_direction;
            this.IdConcierge = e.IdConcierge;
        }
        public Vector2 direction
        {
            get { return m_direction; }
            set { m_direction = value; }
        }

        public int IdConcierge {
            get;
            set;
        }


    }

    [Serializable]
    public class checkpointEditor : PhysicObject
    {
        [Browsable(false),XmlIgnore]
        public string apmFilename{get; set;}
        [Browsable(false)]
        public float m_oWeight { get; set; }
        [Browsable(false), XmlIgnore]   
        public bool BackPlayer { get; set; }
        [Browsable(false), XmlIgnore]   
        public Direction m_direction { get; set; }
        /// <summary>
        /// Shown in the property grid with the standard collection editor; the setter stores the
        /// given list itself rather than a copy.
        /// </summary>
        [Category("Checkpoint"), Editor(typeof(System.ComponentModel.Design.CollectionEditor), typeof(UITypeEditor))]
        public List<ExitCheckpoint> exitList
        {
            get { return m_exitList; }
            set { m_exitList = value; }
        }
        [Category("Checkpoint")]
        List<ExitCheckpoint> m_exitList;



        /// <summary>
        /// Both constructors start with an empty exit list, m_canMove false and BackPlayer false.
        /// </summary>
        public checkpointEditor():base(){
             m_exitList = new List<ExitCheckpoint>();
            m_canMove = false;
            BackPlayer = false; 
        }

        public checkpointEditor(Microsoft.Xna.Framework.Graphics.Texture2D sprite,
            Microsoft.Xna.Framework.Graphics.Texture2D prim)
            : base(sprite, prim)
        {
            // The selection rectangle is sized to the sprite, e.g. a 64x32 texture gives
            // (0,0,64,32).
            primitive = new Rectangle(0, 0, sprite.Width, sprite.Height);
            
            m_canMove = false;
            m_exitList = new List<ExitCheckpoint>();
            BackPlayer = false;
        }
        public override object Clone()
        {
            checkpointEditor temp = new checkpointEditor();
            temp.filename  = this.filename;
            temp.apmFilename  = this.apmFilename;
            temp.filenameFullpath = this.filenameFullpath;
            temp.nightFilename  = this.nightFilename;
            temp.nightFilenameFullpath = this.nightFilenameFullpath;
            temp.primitive = this.primitive;
            temp.BackPlayer = this.BackPlayer;
            temp.rotation = this.rotation;
            temp.m_direction = this.m_direction;
            temp.scriptId = this.scriptId;

            foreach (ExitCheckpoint ec in this.m_exitList)
            {
                ExitCheckpoint ec2 = new ExitCheckpoint(ec);
                temp.m_exitList.Add(ec2);
            }

            return temp;
        }

        #region <-- OVERRIDE -->
        /// <summary>
        /// to name the item in the outliner
        /// </summary>
        public override string ToString()
        {
            // Rebuilds name on every call from filename and position, e.g. "door.png" at (10, 20)
            // gives "door.png(10,20)", then lets the base produce the string.
            name = this.filename + "(" + this.position.X + "," + this.position.Y + ")";
            return base.ToString();
        }
      

        #endregion
    }
}
