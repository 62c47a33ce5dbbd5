/*
 * Declares a plain bag of vertex data for textured shapes and the editable vertex of a map shape.
 * A vertex is a 15x15 handle that forwards tint, texture paths, vision layer and render-only flag
 * to its parent shape. Without a parent, reads return defaults and writes are dropped. While a
 * vertex with a parent is selected, each EditorUpdate marks the parent and asks it to
 * retessellate. A vertex can register itself in the renderer's global list, which also gives its
 * numbered name.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ToMapEditor.Xna;
using ToMapEditor.Selectable.Physicobject;
using ToMapEditor.Xna.Input;
using System.ComponentModel;
using System.Xml.Serialization;

namespace ToMapEditor.Selectable
{
    #region Classe pour les vertex
    /// <summary>
    /// Public fields only, with no logic; whatever fills and reads them decides their meaning.
    /// </summary>
    public class GameVertexPositionTextureConfig
    {
        public VertexPositionTexture[] m_vertexPositionTexture;
        public Int32 m_triangleIndex;
        public Vector2 m_wrapRatio;
        public Vector3 m_position;
        public Vector2 m_size;
        public Color m_teinte;
    }

    #endregion
    [Serializable]
    public class ToMapVertex : DrawableSelectable
    {
        /// <summary>
        /// Not serialized, so a vertex loaded from XML has no parent until one is assigned; until
        /// then every forwarding property below falls back to its default.
        /// </summary>
        [Browsable(false), XmlIgnore]
        public ToMapBaseShape m_Parent;

        [Browsable(false)]
        [XmlIgnore]
        public string apmFilename { get; set; }

        [Browsable(false), XmlIgnore]
        public string sprite { get; set; }

        [Browsable(false)]
        [XmlIgnore]
        public Vector2 SpriteSize { get; set; }

        [Browsable(false)]
        [XmlIgnore]
        public String filename { get; set; }

        [Browsable(false)]
        [XmlIgnore]
        public string nightFilename { get; set; }

        [XmlIgnore, Browsable(false)]
        public Boolean BackPlayer { get; set; }

        [XmlIgnore, Browsable(false)]
        public Direction m_direction { get; set; }

        [XmlIgnore, Browsable(false)]
        public Layer m_layer { get; set; }

        /// <summary>
        /// Forwards to the parent shape, so every vertex of one shape shares a single tint. Without
        /// a parent it reads as White and ignores writes.
        /// </summary>
        [Category("Render")]
        [XmlIgnore]
        public System.Drawing.Color m_teinte
        {
            get
            {
                if (this.m_Parent == null)
                {
                    return System.Drawing.Color.White;
                }
                return m_Parent.m_teinte;
            }
            set
            {
                if (this.m_Parent == null)
                {
                    return;
                }
                m_Parent.m_teinte = value;
            }
        }

        [XmlIgnore, Browsable(false)]
        public float m_scrollSpeed { get; set; }

        [XmlIgnore, Browsable(false)]
        public int m_subLayer { get; set; }

        /// <summary>
        /// Forwards to the parent. Without a parent it reads "" and any value set is lost.
        /// </summary>
        public string filenameFullpath
        {
            get
            {
                if (this.m_Parent == null)
                {
                    return "";
                }
                return this.m_Parent.filenameFullpath;
            }
            set
            {
                if (this.m_Parent == null)
                {
                    return;
                }
                this.m_Parent.filenameFullpath = value;
            }
        }

        public string nightFilenameFullpath
        {
            get
            {
                if (this.m_Parent == null)
                {
                    return "";
                }
                return this.m_Parent.nightFilenameFullpath;
            }
            set
            {
                if (this.m_Parent == null)
                {
                    return;
                }
                this.m_Parent.nightFilenameFullpath = value;
            }
        }

        [Category("World")]
        public Vision_Layer m_vision_layer
        {
            get
            {
                if (this.m_Parent == null)
                {
                    return Vision_Layer.BOTH;
                }
                return this.m_Parent.m_vision_layer;
            }
            set
            {
                if (this.m_Parent == null)
                {
                    return;
                }
                this.m_Parent.m_vision_layer = value;
            }
        }

        [XmlIgnore, Browsable(false)]
        public Boolean wrapTexture { get; set; }

        [XmlIgnore, Browsable(false)]
        public float rotation { get; set; }

        /// <summary>
        /// Reads false when there is no parent.
        /// </summary>
        public Boolean m_renderOnly
        {
            get
            {
                if (this.m_Parent == null)
                {
                    return false;
                }

                return this.m_Parent.m_renderOnly;
            }
            set
            {
                if (this.m_Parent == null)
                {
                    return;
                }
                this.m_Parent.m_renderOnly = value;
            }
        }

        /// <summary>
        /// A public field; nothing here sets or reads it.
        /// </summary>
        public Boolean isValid;

        public ToMapVertex()
        {
            this.primitive = new Rectangle(0, 0, 15, 15);
            this.m_Parent = null;
        }

        /// <summary>
        /// With noMemorise false the vertex is added first, so with four vertices already listed it
        /// is named "vertex_5". With true it is not added and takes "vertex_4", the same name the
        /// next registered vertex would get.
        /// </summary>
        public ToMapVertex(Boolean noMemorise)
        {
            if( !noMemorise)
                TestRenderer.Instance.m_GlobalVertexList.Add(this);
            this.name = "vertex_" + TestRenderer.Instance.m_GlobalVertexList.Count; 
            this.primitive = new Rectangle(0, 0, 15, 15);
            m_Parent = null;
        }
        public override void onUnselect()
        {
            base.onUnselect();
            // On deselect the real position snaps to the box's integer X and Y, dropping any
            // fractional part.
            this.m_realPosition = new Vector2(this.primitive.X, this.primitive.Y);
        }
        public override void EditorUpdate()
        {
            float m_Grid = TestRenderer.Instance.GridValue;
            base.EditorUpdate();
            // Captured before the box is rebuilt, then written back, so rebuilding the box does
            // not change the stored real position.
            Vector2 pos = this.realpositionFloat ;
          

            this.primitive = new Rectangle((int)this.position.X, (int)this.position.Y, 15, 15);

            this.m_realPosition = pos;

            //////=============== Rotation =============
            this.rotation = 0 ;
            // Runs every frame the vertex stays selected, so the parent retessellates continuously
            // while it is dragged.
            if (this.isSelected)
            {
                if (this.m_Parent != null)
                {
                    this.m_Parent.hasVertexSelected = true;
                    this.m_Parent.computeTesselation();
                }
            }
        }

        public override Rectangle GetBox()
        {
            Rectangle rec = this.primitive;
            // Centres the box on the stored point using integer halves: a 15x15 box at (100,100)
            // becomes (93,93).
            rec.X = this.primitive.X - this.primitive.Width / 2;
            rec.Y = this.primitive.Y - this.primitive.Height / 2;
            return rec;
        }

        /// <summary>
        /// Copies only the position; the copy has no parent, is not in the global list and keeps
        /// its default name.
        /// </summary>
        public ToMapVertex clone()
        {
            ToMapVertex toReturn = new ToMapVertex();
            toReturn.realpositionFloat = this.realpositionFloat;
            return toReturn;
        }
    }
}
