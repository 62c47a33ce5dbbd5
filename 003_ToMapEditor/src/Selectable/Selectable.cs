/*
 * Holds the editable map objects: an abstract Selectable base, the Plateforme and TriggerGeneric
 * kinds, and an abstract DrawableSelectable that adds textures, file paths and render settings.
 * Every object keeps an integer rectangle and a float position, and the two are kept in step. Its
 * Y is the top edge in a Y-up world, and the box extends downward from there. Render space negates
 * Y, so the centre helpers, BelongToPoly and Draw flip the sign. EditorUpdate nudges selected
 * objects with keys and snaps them to the TestRenderer grid. findSelect hit-tests a rectangle
 * against each object and shares a found flag, so only the first hit object reacts.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using ToMapEditor.Selectable.Trigger;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;
using System.Xml.Serialization;
using ToMapEditor.Xna;
using ToMapEditor.Xna.Input;
using ToMapEditor.Selectable.Physicobject;

namespace ToMapEditor.Selectable
{
    /// <summary>
    /// Base of every editable map object. It sorts by displayed text, and the base Clone returns
    /// null.
    /// </summary>
    [Serializable]
    public abstract class Selectable : ICloneable, IComparable
    {
        /// <summary>
        /// Float position whose truncated X and Y form m_position. The primitive and
        /// realpositionFloat setters write it, and EditorUpdate also writes it directly.
        /// </summary>
        protected Vector2 m_realPosition;
        /// <summary>
        /// Integer box. X and Y are the top-left corner with Y pointing up, so the box covers Y
        /// down to Y - Height.
        /// </summary>
        private Rectangle m_position;
        private String m_Name;

        private float m_rotation;

        /// <summary>
        /// Set by DrawableSelectable.m_subLayer. Nothing shown here clears it.
        /// </summary>
        [XmlIgnore()]
        [Browsable(false)]
        public bool hasChange = false;
        /// <summary>
        /// Raw selection flag. The isSelected setter writes it, and onUnselect also clears it.
        /// </summary>
        [XmlIgnore()]
        [Browsable(false)]
        public bool m_isSelected = false;

        /// <summary>
        /// When false, findSelect skips the object unless EPressed, and ToString wraps the name in
        /// "***". A hit that gets through sets it back to true.
        /// </summary>
        [Category("Editor")]
        public bool m_Selectable { get; set; }

        public String name
        {
            get { return m_Name; }
            set
            {
                m_Name = value;
            }
        }

        /// <summary>
        /// Backing field for m_validateCondition.
        /// </summary>
        [XmlIgnore()]
        [Browsable(false)]
        private bool validateCondition = false;
        /// <summary>
        /// The setter also copies the value into m_Selectable, so setting this false locks the
        /// object against plain selection.
        /// </summary>
        [XmlIgnore()]
        [Browsable(false)]
        public bool m_validateCondition
        {
            get { return validateCondition; }
            set
            {
                validateCondition = value;
                m_Selectable = value;
            }
        }
        /// <summary>
        /// Integer view of the top-left corner. The setter keeps the size and goes through
        /// primitive, so any fraction is dropped: (12.7, 3.2) gives X=12, Y=3 and m_realPosition
        /// (12, 3).
        /// </summary>
        [XmlIgnore()]
        [Browsable(false)]
        public Vector2 position
        {
            get { return new Vector2(this.primitive.X, this.primitive.Y); }
            set { this.primitive = new Rectangle((int)value.X, (int)value.Y, this.primitive.Width, this.primitive.Height); }
        }

        /// <summary>
        /// The setter resets m_realPosition to the integer corner, so fractions built up by
        /// realpositionFloat are lost whenever the whole rectangle is assigned.
        /// </summary>
        [Category("World")]
        public virtual Rectangle primitive
        {
            get
            {
                return m_position;
            }
            set
            {
                m_position = value;
                m_realPosition = new Vector2(m_position.X,m_position.Y);
            }
        }

        /// <summary>
        /// The setter keeps the fraction in m_realPosition and casts toward zero into m_position,
        /// so -2.5 becomes -2. It writes m_position directly and so bypasses any primitive
        /// override.
        /// </summary>
        [Category("World")]
        [XmlIgnore()]
        public Vector2 realpositionFloat
        {
            get { return m_realPosition; }
            set { m_realPosition = value; m_position.X = (int)m_realPosition.X; m_position.Y = (int)m_realPosition.Y; }
        }

        /// <summary>
        /// Radians, since getAABB and BelongToPoly pass it to Math.Cos and Math.Sin.
        /// </summary>
        [Category("World")]
        public virtual float rotation
        {
            get { return m_rotation; }
            set { m_rotation = value; }
        }
        [XmlIgnore()]
        [Browsable(false)]
        public bool ToRemove { get; set; }

        /// <summary>
        /// Clearing calls onUnselect before storing false. Neither direction touches
        /// EditorUpdater's m_SelectedObject.
        /// </summary>
        [XmlIgnore()]
        [Browsable(false)]
        public bool isSelected
        {
            get { return m_isSelected; }
            set
            {
                if (!value)
                    onUnselect();

                m_isSelected = value;
            }
        }

        /// <summary>
        /// The name starts as the text of the empty rectangle. Setting m_validateCondition to true
        /// also sets m_Selectable to true. Derived constructors then replace primitive and usually
        /// the name.
        /// </summary>
        public Selectable()
        {
            m_position = new Rectangle();
            this.name = primitive.ToString();
            m_Selectable = true;
            m_validateCondition = true;
        }
        #region virtual


        /// <summary>
        /// TriggerGeneric declares its own Tag, which hides this one. Which value a caller reads
        /// depends on the static type of its reference.
        /// </summary>
        public string Tag { get; set; }

        /// <summary>
        /// Returns null unless overridden. Plateforme and TriggerGeneric override it.
        /// </summary>
        public virtual object Clone()
        {
            return null;
        }


        /// <summary>
        /// Centre of the rotated bounds, in render space with Y negated. Integer division applies:
        /// bounds X=10, Y=50, W=20, H=30 give (20, 35), which becomes (20, -35).
        /// </summary>
        public virtual Vector2 getCenterPosition()
        {
            Rectangle r = this.getAABB();
            return new Vector2(r.X + r.Width / 2, r.Y - r.Height / 2) * new Vector2(1, -1);
        }
        /// <summary>
        /// Same as getCenterPosition but on the unrotated primitive.
        /// </summary>
        public virtual Vector2 getCenterPrimitive()
        {
            Rectangle r = this.primitive;
            return new Vector2(r.X + r.Width / 2, r.Y - r.Height / 2) * new Vector2(1, -1);
        }

        /// <summary>
        /// Inverse of the centre getters. It places the primitive so its centre lands on the given
        /// point, and Y is negated back out of render space. It goes through
        /// realpositionFloat, so fractions are truncated in the primitive but kept in
        /// m_realPosition.
        /// </summary>
        public void setCenterPosition(Vector2 center)
        {
            Rectangle r = this.primitive;
            // Example: width 20, height 30 and centre (20, -35) give X=10 and Y=50, matching the
            // getCenterPosition example.
            realpositionFloat = new Vector2(center.X - r.Width / 2, -center.Y + r.Height / 2);
        }

        /// <summary>
        /// The selection marker wins, so a selected locked object shows only "[S]". CompareTo sorts
        /// on this text.
        /// </summary>
        public override string ToString()
        {
            string name = m_Name;
            if (isSelected)
                return "[S]" + name;
            else
                if (!m_Selectable)
                    return "***" + name + "***";
            
            return name;
        }

        /// <summary>
        /// Moves a selected object with Z and S (Y down and up) and Q and D (X down and up).
        /// Nothing moves while Ctrl is held.
        /// </summary>
        public virtual void EditorUpdate()
        {
            if (EditorInput.CtrlPressed)
                return;

            bool moved = false;
            if (isSelected)
            {
                // One unit per call, or ten while Alt is held.
                int step = 1;
                if (EditorInput.AltPressed)
                    step = 10;

                if (EditorInput.ZPressed)
                {
                    m_realPosition.Y -= step;
                    moved = true;
                }
                if (EditorInput.SPressed)
                {
                    m_realPosition.Y += step;
                    moved = true;
                }
                if (EditorInput.QPressed)
                {
                    m_realPosition.X -= step;
                    moved = true;
                }
                if (EditorInput.DPressed)
                {
                    m_realPosition.X += step;
                    moved = true;
                }

                // Rounds the real position down to a grid multiple with %, which truncates toward
                // zero. With grid 16, X=37 gives 32 and X=-5 gives 0. m_realPosition keeps the
                // unsnapped value, so nudges below one grid step still add up.
                if (moved)
                {
                    float grid = TestRenderer.Instance.GridValue;
                    Rectangle r = this.primitive;
                    r.X = (int)(m_realPosition.X - m_realPosition.X % grid);
                    r.Y = (int)(m_realPosition.Y - m_realPosition.Y % grid);
                    // Written straight to m_position rather than through primitive, so the snapped
                    // value does not overwrite m_realPosition.
                    m_position.X = r.X;
                    m_position.Y = r.Y;
                }
            }
        }
        #endregion

        #region virtual_physic
        
        /// <summary>
        /// Clears only the flag. Callers of findSelect remove the object from EditorUpdater's list
        /// themselves where needed.
        /// </summary>
        public virtual void onUnselect()
        {
            m_isSelected = false;
        }

        /// <summary>
        /// Box tested by findSelect. The base returns the primitive unchanged, Plateforme moves it
        /// down by its height, and TriggerGeneric returns rotated bounds.
        /// </summary>
        public virtual Rectangle GetBox()
        {
            return this.primitive;
        }

        /// <summary>
        /// Bounds of the primitive rotated about its centre (x + w/2, y - h/2), with Y kept as the
        /// top edge. Example: (0, 0, 40, 20) at rotation π/2 gives width 20, height 40 and centre
        /// (20, -10), so X=10 and Y=10.
        /// </summary>
        public virtual Rectangle getAABB()
        {
            Rectangle r = this.primitive;
            int w = r.Width, h = r.Height;
            int x = r.X; int y = r.Y;

            Vector2 center = new Vector2(x + w / 2, y - h / 2);

            r.Width = (int)(Math.Abs(Math.Cos(this.rotation) * w) + Math.Abs(Math.Sin(this.rotation) * h));
            r.Height = (int)(Math.Abs(Math.Cos(this.rotation) * h) + Math.Abs(Math.Sin(this.rotation) * w));

            r.X = (int)(center.X - (Math.Abs(Math.Cos(this.rotation) * w) / 2) - (Math.Abs(Math.Sin(this.rotation) * h) / 2));

            r.Y = (int)(center.Y + (Math.Abs(Math.Cos(this.rotation) * h) / 2) + (Math.Abs(Math.Sin(this.rotation) * w) / 2));

            return r;
        }

        #region selection
        /// <summary>
        /// Forwards with FullContain false, so any overlap counts.
        /// </summary>
        public virtual void findSelect(Rectangle collid, ref bool found, bool ctrlPressed, bool EPressed)
        {
            findSelect(collid, ref found, ctrlPressed, EPressed, false);
        }

        /// <summary>
        /// found is shared across objects: once one claims the hit, later calls only clear
        /// selection under Ctrl. With Ctrl the selection adds to m_SelectedObject. Without Ctrl it
        /// toggles isSelected and leaves the list alone.
        /// </summary>
        public virtual void findSelect(Rectangle collid, ref bool found, bool ctrlPressed, bool EPressed, bool FullContain)
        {
            Rectangle box = this.GetBox();

            if (collid.Intersects(this.GetBox()) && !found)
            {
                // A locked object is hit only with EPressed, and that hit unlocks it.
                if (!EPressed && !m_Selectable)
                    return;

                m_Selectable = true;
                if (ctrlPressed)
                {
                    Rectangle inter = Rectangle.Intersect(collid, box);
                    if (FullContain)
                    {
                        // The intersection covers the whole box only when the box lies inside
                        // collid. A 10x10 box fully inside gives a 10x10 intersection.
                        if (inter.Width >= box.Width && inter.Height >= box.Height)
                        {
                            this.isSelected = true;
                            EditorUpdater.Instance.m_SelectedObject.Add(this);
                        }
                        else
                        {
                            this.onUnselect();
                            EditorUpdater.Instance.m_SelectedObject.Remove(this);
                        }
                    }
                    else
                    {
                        this.isSelected = true;
                        EditorUpdater.Instance.m_SelectedObject.Add(this);
                    }
                }
                else
                {
                    this.isSelected = !this.isSelected;
                }
                // Set even when FullContain rejected the object, so a partly covered object still
                // stops the objects after it.
                found = true;
            }
            else
                if (ctrlPressed)
                    this.onUnselect();
        }
        #endregion


        #endregion

        #region virtual_render

        /// <summary>
        /// No-op here. DrawableSelectable switches the direction.
        /// </summary>
        public virtual void flip(int FlipOrigine)
        {
        }

        public virtual void verticalFlip(int FlipOrigine)
        {
        }
        #endregion


        /// <summary>
        /// Orders objects by their displayed text, character by character. This includes the "[S]"
        /// and "***" markers, so selected and locked objects group together. When one text is a
        /// prefix of the other, the shorter one comes first, and equal texts give 0.
        /// </summary>
        public virtual int CompareTo(object obj)
        {
             int j;
             // obj is cast straight to Selectable: null throws NullReferenceException and any
             // other type throws InvalidCastException. Plateforme.ToString may rewrite its name on
             // each of these calls.
             int maxlength = Math.Min(this.ToString().Length, ((Selectable)obj).ToString().Length);
            for (j = 0; j<maxlength; j++)
            {
                if (this.ToString(   )[j] != ((Selectable)obj).ToString()[j])
                {
                    // Ordinal comparison of character codes, so "*" (42) sorts before uppercase
                    // letters, then "[" (91), then lowercase letters.
                    if (this.ToString()[j] > ((Selectable)obj).ToString()[j])
                        return 1;
                    else
                        return -1;
                }
                
            }
            return this.ToString().Length.CompareTo(((Selectable)obj).ToString().Length);
        }
    }


    /// <summary>
    /// A rectangle with one texture slot per Vision_Layer value. XmlInclude lets the XML serializer
    /// accept Rope as a derived type.
    /// </summary>
    [Serializable()]
    [XmlInclude(typeof(Rope))]
    public class Plateforme : Selectable
    {
        [Browsable(false)]
        private Texture2D m_bothTexture;
        private Texture2D m_dayTexture;
        /// <summary>
        /// Holds the NIGHT texture slot.
        /// </summary>
        private Texture2D sprite_subtile;

        private string m_tex = string.Empty;

        [Category("World")]
        public Vision_Layer m_visionLayer { get; set; }

        /// <summary>
        /// Assigning through primitive also zeroes m_realPosition.
        /// </summary>
        public Plateforme()
        {
            this.primitive = new Rectangle();

            m_visionLayer = Vision_Layer.BOTH;
            name = "plateforme(0,0)";
        }

        public Plateforme(int _x, int _y, int _w, int _h)
        {
            this.primitive = new Rectangle(_x, _y, _w, _h);
            m_visionLayer = Vision_Layer.BOTH;
            name = "plateforme(" + _x + "," + _y + ")";
        }

        /// <summary>
        /// Copies only the primitive, layer, name and rotation. Textures, Tag and selection state
        /// are not copied, and the base constructor leaves the copy selectable.
        /// </summary>
        public Plateforme(Plateforme r)
        {
            this.primitive = r.primitive;
            this.m_visionLayer = r.m_visionLayer;
            this.name = r.name;
            this.rotation = r.rotation;
           
        }

        /// <summary>
        /// Returns a copy of the primitive.
        /// </summary>
        public static explicit operator Rectangle(Plateforme r)
        {
            return new Rectangle(r.primitive.X, r.primitive.Y, r.primitive.Width, r.primitive.Height);
        }


        /// <summary>
        /// A name containing "plateforme" is rewritten to the current corner, so default names
        /// follow moves. Any other name is kept.
        /// </summary>
        public override string ToString()
        {
            if (name.Contains("plateforme"))
                name = "plateforme(" + this.primitive.X + "," + this.primitive.Y + ")";

            return base.ToString();
        }

        public override object Clone()
        {
            return new Plateforme(this);
        }

        #region texture
        /// <summary>
        /// Values outside the three layers are ignored.
        /// </summary>
        public void SetTexture(Texture2D t, Vision_Layer vl)
        {
            switch (vl)
            {
                default:
                    return;

                case Vision_Layer.BOTH:
                    {
                        this.m_bothTexture = t;
                    }
                    break;

                case Vision_Layer.DAY:
                    {
                        this.m_dayTexture = t;
                    }
                    break;

                case Vision_Layer.NIGHT:
                    {
                        this.sprite_subtile = t;
                    }
                    break;
            }
        }
        /// <summary>
        /// Unknown values fall back to the BOTH slot. An empty DAY or NIGHT slot returns null
        /// without any fallback.
        /// </summary>
        public Texture2D GetTexture(Vision_Layer vl)
        {
            switch (vl)
            {
                case (Vision_Layer.BOTH):
                    return this.m_bothTexture;
                case (Vision_Layer.DAY):
                    return this.m_dayTexture;
                case (Vision_Layer.NIGHT):
                    return this.sprite_subtile;

                default:
                    return this.m_bothTexture;
            }
        }
        #endregion

        /// <summary>
        /// The box as drawn: Y moved from the top edge to the bottom edge. base.findSelect tests it.
        /// </summary>
        public override Rectangle GetBox()
        {
            Rectangle r = this.primitive;
            r.Y = this.primitive.Y - this.primitive.Height;
            return r;
        }


        public void update(float dt)
        {
        }

        #region physic

        /// <summary>
        /// Same bounds as getAABB, then moved down by the height so Y is the bottom edge. The
        /// getAABB example (10, 10, 20, 40) becomes Y=-30.
        /// </summary>
        public Rectangle getAABBBox()
        {
            Rectangle r = this.primitive;
            int w = r.Width, h = r.Height;
            int x = r.X; int y = r.Y;

            Vector2 center = new Vector2(x + w / 2, y - h / 2);

            r.Width = (int)(Math.Abs(Math.Cos(this.rotation) * w) + Math.Abs(Math.Sin(this.rotation) * h));
            r.Height = (int)(Math.Abs(Math.Cos(this.rotation) * h) + Math.Abs(Math.Sin(this.rotation) * w));

            r.X = (int)(center.X - (Math.Abs(Math.Cos(this.rotation) * w) / 2) - (Math.Abs(Math.Sin(this.rotation) * h) / 2));

            r.Y = (int)(center.Y + (Math.Abs(Math.Cos(this.rotation) * h) / 2) + (Math.Abs(Math.Sin(this.rotation) * w) / 2));

            r.Y = r.Y - r.Height;
            return r;
        }
        #endregion

        /// <summary>
        /// BOTH is active for every layer. Any other value matches only itself.
        /// </summary>
        public bool IsActive(Vision_Layer vl)
        {
            if (vl == m_visionLayer || (m_visionLayer == Vision_Layer.BOTH))
                return true;
            return false;
        }

        #region selection

        /// <summary>
        /// Tries the unrotated box through base first. If that found nothing, it retries against
        /// the rotated bounds. A Ctrl miss on the base test calls onUnselect, but the rotated test
        /// may still select the object afterwards.
        /// </summary>
        public override void findSelect(Rectangle collid, ref bool found, bool ctrlPressed, bool EPressed)
        {
            base.findSelect(collid, ref found, ctrlPressed, EPressed);
            if (found)
                return;

            if (collid.Intersects(this.getAABBBox()) && !found)
            {
                if (!EPressed && !m_Selectable)
                    return;

                m_Selectable = true;
                if (ctrlPressed)
                {
                    this.isSelected = true;
                    EditorUpdater.Instance.m_SelectedObject.Add(this);
                }
                else
                {
                    this.isSelected = !this.isSelected;
                }
                found = true;
            }
            else
                if (ctrlPressed)
                    this.isSelected = false;
        }
        #endregion
    }
}
namespace ToMapEditor.Selectable.Trigger
{
    /// <summary>
    /// A rectangular trigger zone that can rotate. It hit-tests against its rotated outline and
    /// carries camera and collision settings.
    /// </summary>
    [Serializable()]
    public class TriggerGeneric : Selectable
    {
        [Category("Trigger")]
        public bool m_unique { get; set; }
        [Category("Trigger")]
        public TriggerType m_Type { get; set; }
        [XmlIgnore()]
        [Browsable(false)]
        public Texture2D m_sprite;

        /// <summary>
        /// Hides Selectable.Tag. Clone copies this property.
        /// </summary>
        [Category("Trigger")]
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string Tag { get; set; }

        [Category("Trigger")]
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string EffectOut { get; set; }

        [Category("Trigger")]
        public Vision_Layer m_visionLayer { get; set; }
        [Category("Trigger")]
        public bool forceEwokContact { get; set; }

        #region camera
        
        [Category("TriggerCamera")]
        public string CameraTarget { get; set; }
        [Category("TriggerCamera")]
        public float CameraSpeed { get; set; }
        [Category("TriggerCamera")]
        public float CameraZoom { get; set; }
        [Category("TriggerCamera")]
        public float CameraZoomSpeed { get; set; }
        #endregion

        [Category("Physic")]
        public COLLID_WITH m_CollidWith { get; set; }

        [Category("Trigger")]
        public int groupe { get; set; }

        /// <summary>
        /// The primitive moved down by its height, like Plateforme.GetBox.
        /// </summary>
        public Rectangle GetGameBox()
        {
            Rectangle r = this.primitive;
            r.Y = this.primitive.Y - this.primitive.Height;
            return r;
        }
        #region constructor

        /// <summary>
        /// The name is not set here, so it stays the text of the empty rectangle from the base
        /// constructor.
        /// </summary>
        public TriggerGeneric(Rectangle primitive)
        {
            m_unique = false;
            this.primitive = primitive;
            m_Type = TriggerType.HIT_ZONE;
            m_visionLayer = Vision_Layer.BOTH;
            CameraSpeed = 10;
            CameraZoom = 1;
            CameraZoomSpeed = 1;
            forceEwokContact = false;
            m_CollidWith = COLLID_WITH.PLAYER;
        }
        /// <summary>
        /// A 40x40 box at the origin, named after HIT_ZONE before any other type is assigned.
        /// </summary>
        public TriggerGeneric()
        {
            m_unique = false;
            this.primitive = new Rectangle(0, 0, 40, 40);
            m_Type = TriggerType.HIT_ZONE;
            m_visionLayer = Vision_Layer.BOTH;
            this.name = m_Type.ToString();
            CameraSpeed = 10;
            CameraZoom = 1;
            CameraZoomSpeed = 1;
            forceEwokContact = false;
            m_CollidWith = COLLID_WITH.PLAYER;
        }
        #endregion

        public override string ToString()
        {
           return base.ToString();
        }

        public override object Clone()
        {
            // Built with the default constructor, so the clone keeps that constructor's name and
            // m_Selectable rather than the source's.
            TriggerGeneric r = new TriggerGeneric();
            r.m_unique = this.m_unique;
            r.m_Type = this.m_Type;
            r.primitive = this.primitive;

            // Restores the fractional position that the primitive setter on the line before
            // dropped.
            r.realpositionFloat = this.realpositionFloat;
            r.m_realPosition = this.m_realPosition;
            r.m_visionLayer = this.m_visionLayer;
            r.rotation = this.rotation;
            r.Tag = this.Tag;
            r.EffectOut = this.EffectOut;
            r.CameraTarget = this.CameraTarget;
            r.CameraSpeed = this.CameraSpeed;
            r.CameraZoom = this.CameraZoom;
            r.CameraZoomSpeed = this.CameraZoomSpeed;
            r.forceEwokContact = this.forceEwokContact;
            r.m_CollidWith = this.m_CollidWith;
            r.groupe = this.groupe;
            return r;
        }

        #region physic

        /// <summary>
        /// Rotated bounds as in getAABB, moved down by the height so Y is the bottom edge.
        /// </summary>
        public override Rectangle GetBox()
        {
            Rectangle r = this.primitive;
            int w = r.Width, h = r.Height;
            int x = r.X; int y = r.Y;

            Vector2 center = new Vector2(x + w / 2, y - h / 2);

            r.Width = (int)(Math.Abs(Math.Cos(this.rotation) * w) + Math.Abs(Math.Sin(this.rotation) * h));
            r.Height = (int)(Math.Abs(Math.Cos(this.rotation) * h) + Math.Abs(Math.Sin(this.rotation) * w));

            r.X = (int)(center.X - (Math.Abs(Math.Cos(this.rotation) * w) / 2) - (Math.Abs(Math.Sin(this.rotation) * h) / 2));

            r.Y = (int)(center.Y + (Math.Abs(Math.Cos(this.rotation) * h) / 2) + (Math.Abs(Math.Sin(this.rotation) * w) / 2));

            r.Y = r.Y - r.Height;
            return r;
        }

        #region virtual_physic
        /// <summary>
        /// Tests whether a world point lies inside the rotated rectangle. The point and the four
        /// corners are put in render space with Y negated. The corners are turned about the centre,
        /// and then the code checks that pos lies on the same side of every edge.
        /// </summary>
        public bool BelongToPoly(Vector2 pos)
        {
            Vector3 transform = new Vector3(this.primitive.X + TestRenderer.Instance.viewportOrigine.X - 1, -this.primitive.Y + TestRenderer.Instance.viewportOrigine.Y - 1, 0);
        
            pos *= new Vector2(1,-1);
            Vector2[] bounds = new Vector2[4];
            System.Collections.Generic.List<Vector2> newBounds = new List<Vector2>();


            bounds[0] = new Vector2(this.primitive.X,-this.primitive.Y);
            bounds[1] = new Vector2(this.primitive.X + this.primitive.Width, -this.primitive.Y);
            bounds[2] = new Vector2(this.primitive.X + this.primitive.Width, -this.primitive.Y+this.primitive.Height);
            bounds[3] = new Vector2(this.primitive.X, -this.primitive.Y+this.primitive.Height);

            // A new Matrix is all zeros and only the 2x2 part is filled. With M12 = -sin, the loop
            // computes x cos - y sin and x sin + y cos.
            Matrix rotationMatrix = new Matrix();
            rotationMatrix.M11 =  (float)(Math.Cos(rotation));
            rotationMatrix.M12 =  (float)(Math.Sin(-rotation));

            rotationMatrix.M21 =  (float)(Math.Sin(rotation));
            rotationMatrix.M22 =   (float)(Math.Cos(rotation));

            foreach (Vector2 star in bounds)
            {
                // getCenterPosition is the centre of the rotated bounds. Up to integer truncation
                // that equals the primitive's own centre, so the corners turn about the box
                // middle.
                Vector2 temp = star - this.getCenterPosition();
                newBounds.Add(this.getCenterPosition() + 
                                new Vector2(temp.X * rotationMatrix.M11 + temp.Y * rotationMatrix.M12,
                                            temp.X * rotationMatrix.M21 + temp.Y * rotationMatrix.M22));
            }

            // A zero aggregate takes the first non-zero cross product. Unit square, pos (0.5,
            // 0.5): edges 0 and 1 both give -0.5, so the signs agree. A later zero, meaning pos
            // lies on an edge line, has sign 0, which differs from the aggregate and returns
            // false.
            float zCrossProductAggregate = 0.0f;
            for (int i = 0, n = newBounds.Count; i < n; i++)
            {
                int j = i;
                int k = (i + 1) % n;

                Vector2 resultI = pos - newBounds[j];
                Vector2 resultJ = newBounds[k] - pos;

                float crossProduct = (resultI.X * resultJ.Y) - (resultJ.X * resultI.Y);

                if (zCrossProductAggregate == 0.0f)
                    zCrossProductAggregate = crossProduct;

                if (Math.Sign(crossProduct) != Math.Sign(zCrossProductAggregate))
                {
                    return false;
                }
            }

            return true;
        }
        #endregion

        #region selection

        /// <summary>
        /// Only the top-left corner of collid is tested against the rotated outline. Inside, the
        /// base runs its overlap test with FullContain false. A Ctrl miss unselects the object and
        /// removes it from the list.
        /// </summary>
        public override void findSelect(Rectangle collid, ref bool found, bool ctrlPressed, bool EPressed)
        {
            if (BelongToPoly(new Vector2(collid.X, collid.Y)))
                base.findSelect( collid, ref found, ctrlPressed, EPressed,false);
            else
                if (ctrlPressed)
                {
                    this.onUnselect();
                    EditorUpdater.Instance.m_SelectedObject.Remove(this);
                }
                
        }
        #endregion


        #endregion

        #region render


        /// <summary>
        /// Sets up the shared quad renderer m_tqr and draws it, so every property must be set
        /// before Draw. Alpha is 0.8 when the layer matches the current day or night view or is
        /// BOTH, and 0.4 otherwise. angleModifier scales the rotation.
        /// </summary>
        public void Draw(float angleModifier)
        {
            EditorRenderManager.Instance.m_tqr.Texture = TestRenderer.Instance.TriggerPrimitive;
            EditorRenderManager.Instance.m_tqr.m_color = Color.White;
            EditorRenderManager.Instance.m_tqr.Width = this.primitive.Width;
            EditorRenderManager.Instance.m_tqr.Height = this.primitive.Height;
            EditorRenderManager.Instance.m_tqr.rotation = this.rotation * angleModifier;

            if (TestRenderer.Instance.DayVision)
            {
                if (m_visionLayer == Vision_Layer.DAY || (m_visionLayer == Vision_Layer.BOTH))
                    EditorRenderManager.Instance.m_tqr.m_color = new Color(1,1,1,0.8f);
                else
                    EditorRenderManager.Instance.m_tqr.m_color = new Color(1, 1, 1, 0.4f);
            }
            else
                if (m_visionLayer == Vision_Layer.NIGHT || (m_visionLayer == Vision_Layer.BOTH))
                    EditorRenderManager.Instance.m_tqr.m_color = new Color(1, 1, 1, 0.8f);
                else
                    EditorRenderManager.Instance.m_tqr.m_color = new Color(1, 1, 1, 0.4f);
            

            // Y is negated into render space.
            EditorRenderManager.Instance.m_tqr.Position = new Vector3(this.primitive.X, -this.primitive.Y, 0);
            EditorRenderManager.Instance.m_tqr.Draw(this.isSelected); 
        }

        #endregion
    }
}
namespace ToMapEditor.Selectable
{
    /// <summary>
    /// Base for textured objects. It holds day and night file paths, tint, layering, shader
    /// settings and left-right direction.
    /// </summary>
    public abstract class DrawableSelectable : Selectable
    {
        #region texture

        /// <summary>
        /// Night texture. The path setters reset it to null, and clearing the night path reuses
        /// sprite.
        /// </summary>
        [Category("Fichier")][XmlIgnore]
        public Texture2D sprite_subtile;
        protected string m_apmFileName;
        [ReadOnly(true)]
        [XmlIgnore()]
        [Category("Fichier")]
        public Vector2 SpriteSize { get; set; }

        [XmlIgnore()]
        [Category("Fichier")]
        public Texture2D sprite { get; set; }

        [Category("Animation")]
        [Editor(typeof(System.Windows.Forms.Design.FileNameEditor), typeof(UITypeEditor))]
        public virtual string apmFilename
        {
            get { return m_apmFileName; }
            set { m_apmFileName = value; }
        }

      

        /// <summary>
        /// Short name derived only by the path setters.
        /// </summary>
        protected string m_filename;
        [Category("Fichier")]
        [ReadOnly(true)]
        public string filename
        {
            get { return m_filename; }
            // Leaves m_filename alone and only fills name when name is empty.
            set
            {
                if (name.CompareTo("") == 0)
                    name = value;
            }
        }
        protected String m_filenameFullPath;
        
        [Editor(typeof(System.Windows.Forms.Design.FileNameEditor), typeof(UITypeEditor))]
        [Category("Fichier")]
        public String filenameFullpath
        {
            get { return m_filenameFullPath; }
            set
            {
                m_filenameFullPath = value;
                this.sprite = null;

                m_nightFilenameFullpath = value;
                this.sprite_subtile = null;

                if (string.IsNullOrEmpty(m_filenameFullPath))
                {
                    m_filename =  string.Empty;
                    nightFilename = string.Empty;
                    return;
                }

                // Takes the second-to-last part after splitting on separators and dots:
                // "C:\art\rock.png" gives "rock", "rock.v2.png" gives "v2", and a path with no
                // extension such as "C:\art\rock" gives "art".
                string[] words = m_filenameFullPath.Split(new char[] { '\\', System.IO.Path.DirectorySeparatorChar, '.' });
                m_filename = words[words.Length - 2];

                string[] wordsN = m_nightFilenameFullpath.Split(new char[] { '\\', System.IO.Path.DirectorySeparatorChar, '.' });
                nightFilename = wordsN[wordsN.Length - 2];


            }
        }

        [ReadOnly(true)]
        [Category("Fichier")]
        public string nightFilename { get; set; }
        protected string m_nightFilenameFullpath { get; set; }

        [Editor(typeof(System.Windows.Forms.Design.FileNameEditor), typeof(UITypeEditor))]
        [Category("Fichier")]
        public String nightFilenameFullpath
        {
            get { return m_nightFilenameFullpath; }
            // An empty night path falls back to whatever sprite holds, but only while a day path
            // is set.
            set
            {                
                m_nightFilenameFullpath = value;
                this.sprite_subtile = null;

                if (string.IsNullOrEmpty(m_nightFilenameFullpath))
                {
                    if (!string.IsNullOrEmpty(m_filenameFullPath))
                        this.sprite_subtile = sprite;
                    nightFilename = string.Empty;
                    return;
                }

                string[] wordsN = m_nightFilenameFullpath.Split(new char[] { '\\', System.IO.Path.DirectorySeparatorChar, '.' });
                nightFilename = wordsN[wordsN.Length - 2];
            }
        }

        [Category("Render")]
        public float m_scrollSpeed { get; set; }

        

        [Category("Render")]
        public virtual bool BackPlayer { get; set; }

        #endregion

        public Vision_Layer m_vision_layer { get; set; }
        [Category("Render")]
        public Direction m_direction { get; set; }

        #region lower/upper

        /// <summary>
        /// Backing field. The m_subLayer setter also sets hasChange.
        /// </summary>
        private int subLayer;
        [Category("Render")]
        public int m_subLayer
        {
            get { return subLayer; }
            set { subLayer = value; this.hasChange = true; }
        }

        [ReadOnly(true)]
        [Category("Render")]
        public Layer m_layer { get; set; }

        #endregion

        #region render

        /// <summary>
        /// The stored tint. m_teinte is its property-grid view and is excluded from XML, so only
        /// this value is serialized.
        /// </summary>
        [Browsable(false)]
        public Color teinte { get; set; }

        [XmlIgnore()]
        [Category("Render")]
        [Editor(typeof(ToMapEditor.Forms.ToMapColorPickerUIEditor), typeof(UITypeEditor))]
        public System.Drawing.Color m_teinte
        {
            get { return System.Drawing.Color.FromArgb(teinte.A, teinte.R, teinte.G, teinte.B); }
            set { teinte = new Color(value.R, value.G, value.B, value.A); }
        }
        #region Texture shader

        [Category("Render")]
        public bool wrapTexture { get; set; }

        #endregion

        #endregion

        [Category("Shader")]
        public shaderTechnique Technique { get; set; }

        [Category("Shader")]
        public shaderType shader { get; set; }

        [Category("Shader")]
        public float shaderSpeed { get; set; }

        /// <summary>
        /// Starts with a white tint and a 1x1 SpriteSize.
        /// </summary>
        public DrawableSelectable()
            : base()
        {
            teinte = Color.White;
            this.SpriteSize = Vector2.One;
        }

        #region flip
        /// <summary>
        /// FlipOrigine is unused. LEFT becomes RIGHT, and any other direction becomes LEFT.
        /// </summary>
        public override void flip(int FlipOrigine)
        {

            if (m_direction == Direction.LEFT)
            {
                m_direction = Direction.RIGHT;
            }
            else
            {
                m_direction = Direction.LEFT;
            }
        }
        #endregion
        #region rotate
        /// <summary>
        /// Adds π to the rotation, which keeps growing: two calls give 2π. It then switches
        /// direction through flip.
        /// </summary>
        public override void verticalFlip(int FlipOrigine)
        {
            this.rotation += (float)Math.PI;
            this.flip(FlipOrigine);

        }
        #endregion
    }
}
