/*
 * Holds the physics, collision and sound settings for a map object with a physics body, grouped
 * under Physic, Collision and Sound in the property grid. Both constructors set the same defaults
 * except friction: 0.2 in the parameterless one and 1 in the one built from a sprite. Clone starts
 * from the parameterless constructor and assigns each setting by hand, so any field it leaves out
 * keeps that constructor's value. findSelect joins the editor's selection pass, driven by the
 * shared found flag and the Ctrl and E keys.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Drawing.Design;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ToMapEditor;
using ToMapEditor.Xna;


namespace ToMapEditor.Selectable.Physicobject
{
    /// <summary>
    /// Object with a physics body. :)
    /// </summary>
    public class Box2dObject : PhysicObject
    {

        /// <summary>
        /// if true, selected box2dobject will generate first type physicbody with polygon structure .
        /// </summary>
        [Category("Physic")]
        public bool OldPhysicVersion { get; set; }


        /// <summary>
        /// Neither constructor sets this, so a new object starts at 0.
        /// </summary>
        [Category("Physic")]
        public float Restitution { get; set; }

        [Category("Physic")]
        public float Friction { get; set; }

        [Category("Physic")]
        public float angularDampling { get; set; }

        [Category("Physic")]
        public float LinearDampling { get; set; }

        [Category("Physic")]
        public string parent { get; set; }


        [Category("Physic")]
        public bool FixRotation { get; set; }

        [Category("Physic")]
        public BODY_STRUCTURE_TYPE m_type { get; set; }

        /// <summary>
        /// Both constructors start this setting and Collision_Type at ALL.
        /// </summary>
        [Category("Collision")]
        public COLLID_WITH Restitution_Type { get; set; }

        [Category("Collision")]
        public COLLID_WITH Collision_Type { get; set; }


        [Category("Physic")]
        public bool onlyRender { get; set; }


        [Category("Sound")]
        public string frictionSound { get; set; }
        [Category("Sound")]
        public string impactSound { get; set; }
        [Category("Sound")]
        public string JointSound { get; set; }
        [Category("Sound")]
        public string Emitter { get; set; }




        /// <summary>
        /// Clone builds its copy from this constructor.
        /// </summary>
        public Box2dObject() : base()
        {
            this.OldPhysicVersion = false;
            this.m_canMove = true;
            this.m_enableYwokRebound = true;
            this.Friction = 0.2f;
            this.LinearDampling = this.angularDampling = 1f;
            this.FixRotation = false;
            this.m_type = BODY_STRUCTURE_TYPE.NORMAL;
            this.Restitution_Type = COLLID_WITH.ALL;
            this.Collision_Type = COLLID_WITH.ALL;
            this.onlyRender = false;
        }




        public Box2dObject(Texture2D sprite, Texture2D prim)
            : base(sprite, prim)
        {
            this.OldPhysicVersion = false;
            // The box sits at the origin and takes the sprite's size, e.g. a 128×64 sprite gives
            // Rectangle(0, 0, 128, 64).
            this.primitive = new Rectangle(0, 0, sprite.Width, sprite.Height);
            this.m_canMove = true;
            this.m_enableYwokRebound = true;
            // An object built from a sprite starts with friction 1, not the 0.2 set by the
            // parameterless constructor.
            this.Friction = 1;
            this.LinearDampling = this.angularDampling = 1f;
            this.FixRotation = false;
            this.m_type = BODY_STRUCTURE_TYPE.NORMAL;
            this.Restitution_Type = COLLID_WITH.ALL;
            this.Collision_Type = COLLID_WITH.ALL;
            this.onlyRender = false;
        }






        public override object Clone()
        {
            // Settings are assigned one by one onto a fresh instance. A setting added to the class
            // must also be added here, or the copy keeps the constructor's default.
            Box2dObject t = new Box2dObject();
            t.apmFilename = this.apmFilename;
            t.filename = this.filename;
            t.filenameFullpath = this.filenameFullpath;
            t.FixRotation = this.FixRotation;
            t.Friction = this.Friction;
            t.m_direction = this.m_direction;
            t.m_enableYwokRebound = this.m_enableYwokRebound;
            t.nightFilenameFullpath = this.nightFilenameFullpath;
            t.name = this.name;
            t.primitive = this.primitive;
            t.parent = this.parent;
            t.rotation = this.rotation;
            t.scriptId = this.scriptId;
            t.Tag = this.Tag;
            t.LinearDampling = this.LinearDampling;
            t.angularDampling = this.angularDampling;
            t.Restitution = this.Restitution;
            t.OldPhysicVersion = this.OldPhysicVersion;
            t.m_type = this.m_type;
            t.Restitution_Type = this.Restitution_Type;
            t.Collision_Type = this.Collision_Type;
            t.onlyRender = this.onlyRender;
            t.m_groupe = this.m_groupe; t.m_oWeight = this.m_oWeight;
            t.m_vision_layer = this.m_vision_layer; t.teinte = this.teinte;
            t.scriptId = this.scriptId; t.shader = this.shader; t.shaderSpeed = this.shaderSpeed;
            t.Technique = Technique; t.wrapTexture = this.wrapTexture; t.BackPlayer = this.BackPlayer;
            t.m_subLayer = this.m_subLayer; t.m_canMove = this.m_canMove;
            t.frictionSound = this.frictionSound;t.impactSound = this.impactSound;t.JointSound = this.JointSound;t.Emitter = this.Emitter;
            t.m_subLayer = this.m_subLayer;
            t.animationName = this.animationName; t.animationCenter=this.animationCenter;
                   
            return t;
        }


        public override string ToString()
        {
            return base.ToString();

        }

        public override void findSelect(Rectangle collid, ref bool found, bool ctrlPressed, bool EPressed)
        {
            // found is shared across one selection pass: the first object hit sets it, and every
            // later object goes to the miss branch.
            if (collid.Intersects(this.GetBox()) && !found)
            {
                // Without E, an object whose m_Selectable flag is off lets the hit pass on to the
                // next object. With E, the flag is turned back on.
                if (!EPressed && !m_Selectable)
                    return;
                m_Selectable = true;
                // With Ctrl, the object is added to the editor's shared selection list; without
                // Ctrl, a hit toggles the selection.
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
                // With Ctrl held, a missed object only has isSelected cleared; no other unselect
                // step runs here.
                if (ctrlPressed)
                {
                    this.isSelected = false;
                }
            }
        }
    }
}
