/*
 * Maintains an editable curve made of draft nodes. NodeList holds the control points the user
 * places and moves. Each Update relinks those nodes to this draft, updates them, rebuilds a
 * Catmull-Rom preview list from them and then drops nodes flagged for removal. A draft left with
 * fewer than two nodes flags itself for removal. Draw renders the control points as squares, the
 * first larger and tinted, and the preview samples as small dots, all through one shared quad
 * renderer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.ComponentModel;
using Microsoft.Xna.Framework;
using System.Xml.Serialization;

namespace ToMapEditor.Selectable.Drafts
{
    [Serializable]
    public class draftsEditor : Selectable
    {
        /// <summary>
        /// Preview samples along the curve, cleared and rebuilt by CalculateCatMulNode on every
        /// Update that finds at least two control points.
        /// </summary>
        private List<draftNodeEditor> m_Catmulnode;

        /// <summary>
        /// The control points in user order; the curve runs through them from first to last.
        /// </summary>
        private List<draftNodeEditor> m_nodeListe;
        /// <summary>
        /// False until the first Update, which then points every node in NodeList back to this
        /// draft, covering nodes that came in through the NodeList setter rather than being built
        /// here.
        /// </summary>
        private Boolean initialised;

        public Boolean Activable { get; set; }

        public Boolean isFull { get; set; }

        [XmlIgnore]
        public Texture2D Texture { get; set; }

        /// <summary>
        /// Serialized, and editable in the property grid through the collection editor; replacing
        /// the list leaves parent links to be fixed on the next Update only while initialised is
        /// still false.
        /// </summary>
        [Editor(typeof(CollectionEditor), typeof(UITypeEditor))]
        public List<draftNodeEditor> NodeList
        {
            get { return this.m_nodeListe; }
            set { m_nodeListe = value; }
        }

        /// <summary>
        /// Hidden from the grid and from XML because it is derived data that Update rebuilds.
        /// </summary>
        [Browsable(false)]
		[XmlIgnore]
        public List<draftNodeEditor> catmulnode
        {
            get { return this.m_Catmulnode; }
            set { m_Catmulnode = value; }
        }


        public draftsEditor()
        {
            this.Activable = true;
            this.m_nodeListe = new List<draftNodeEditor>();
            this.m_Catmulnode = new List<draftNodeEditor>();
            isFull = true;

            draftNodeEditor n1 = new draftNodeEditor(this);
            n1.realpositionFloat = (ToMapEditor.Xna.Camera.Instance.position) * new Vector2(1, -1);
            draftNodeEditor n2 = new draftNodeEditor(this);
            n2.realpositionFloat = (ToMapEditor.Xna.Camera.Instance.position + new Vector2(0, 100)) * new Vector2(1, -1);

            this.initialised = false;
        }

        /// <summary>
        /// With createNod true the draft starts with two nodes 100 units apart, taken from the
        /// camera position with Y negated: a camera at (10,20) gives (10,-20) and (10,-120). With
        /// false the list starts empty, and the first Update will flag the draft for removal unless
        /// nodes are added first.
        /// </summary>
        public draftsEditor(Boolean createNod)
        {
            if (!createNod)
            {
                this.Activable = true;
                this.m_nodeListe = new List<draftNodeEditor>();
                this.m_Catmulnode = new List<draftNodeEditor>();
                isFull = true;
                this.initialised = false;
                return;
            }
            else
            {
                this.Activable = true;
                this.m_nodeListe = new List<draftNodeEditor>();
                this.m_Catmulnode = new List<draftNodeEditor>();
                isFull = true;

                draftNodeEditor n1 = new draftNodeEditor(this);
                n1.realpositionFloat = (ToMapEditor.Xna.Camera.Instance.position) * new Vector2(1, -1);
                draftNodeEditor n2 = new draftNodeEditor(this);
                n2.realpositionFloat = (ToMapEditor.Xna.Camera.Instance.position + new Vector2(0, 100)) * new Vector2(1, -1);

                this.m_nodeListe.Add(n1);
                this.m_nodeListe.Add(n2);
                this.initialised = false;
            }
        }

        public Boolean Update()
        {
            // Parent links are restored once, before any node is updated.
            if (!this.initialised)
            {
                this.initialised = true;
                foreach (draftNodeEditor oDraftNode in this.NodeList)
                {
                    oDraftNode.parent = this;
                }
            }
            Boolean returnValue = false;

            base.EditorUpdate();
            // Flagged nodes are collected and removed only after the loop, because removing from
            // NodeList while enumerating it would throw.
            List<draftNodeEditor> nodeToRemove = new List<draftNodeEditor>();
            foreach (draftNodeEditor oDraft in this.NodeList)
            {
                if (oDraft.ToRemove)
                {
                    nodeToRemove.Add(oDraft);
                    returnValue = true;
                }
                oDraft.EditorUpdate();
            }

            // This count still includes the nodes flagged this frame, so a two-node draft losing
            // one still gets its curve this pass and is flagged itself on the next Update.
            if (this.m_nodeListe.Count < 2)
            {
                this.ToRemove = true;
            }
            else
            {
                CalculateCatMulNode();
               
            }
            foreach (draftNodeEditor pi_oDraftNodeEditor in nodeToRemove)
            {
                this.m_nodeListe.Remove(pi_oDraftNodeEditor);
            }
            nodeToRemove.Clear();
            // True when at least one node was removed this pass.
            return returnValue;
        }

        /// <summary>
        /// index must be a valid position. On the last node the new node goes 100 units below it in
        /// Y; otherwise it goes at the midpoint of the segment and is inserted right after index,
        /// so nodes at (0,0) and (0,100) gain one at (0,50).
        /// </summary>
        public void AddNodeAt(int index)
        {
            Vector2 firstPointOfSegment = this.m_nodeListe[index].realpositionFloat;
            if (index == m_nodeListe.Count - 1)
            {
                draftNodeEditor oDraftNode = new draftNodeEditor(this);
                oDraftNode.realpositionFloat = firstPointOfSegment - new Vector2(0,100);
                this.m_nodeListe.Add(oDraftNode);
            }
            else
            {
                Vector2 secondPointOfSegment = this.m_nodeListe[index + 1].realpositionFloat;
                draftNodeEditor oDraftNode = new draftNodeEditor(this);
                oDraftNode.realpositionFloat = (firstPointOfSegment + secondPointOfSegment) / 2;

                this.m_nodeListe.Insert(index + 1, oDraftNode);
            }
        }

        /// <summary>
        /// Needs at least two nodes. Each end gets a mirrored phantom point, 2·end − neighbour;
        /// nodes (0,0),(0,100) give phantoms (0,-100) and (0,200). The phantoms are added
        /// temporarily so that every real segment has four control points.
        /// </summary>
        public void CalculateCatMulNode()
        {
            this.m_Catmulnode.Clear();
            draftNodeEditor firstdraft = new draftNodeEditor(this);
            firstdraft.realpositionFloat = this.m_nodeListe[0].realpositionFloat * 2 - this.m_nodeListe[1].realpositionFloat ;
            draftNodeEditor lastdraft = new draftNodeEditor(this);
            lastdraft.realpositionFloat = this.m_nodeListe[this.m_nodeListe.Count-1].realpositionFloat * 2 - this.m_nodeListe[this.m_nodeListe.Count - 2].realpositionFloat;


            this.m_nodeListe.Insert(0, firstdraft);
            this.m_nodeListe.Insert(this.m_nodeListe.Count, lastdraft);

            // On the extended list of n+2 points, i runs from 1 to n−1, one pass per real segment.
            // Each segment is sampled at t = 0, 0.25, 0.5 and 0.75, so two nodes yield 4 samples
            // and the final endpoint at t = 1 is never sampled.
            for (int i = 1; i < this.m_nodeListe.Count - 2; i++)
            {
                for (int t = 0; t < 4; t++)
                {

                    Vector2 pos = Vector2.CatmullRom(this.m_nodeListe[i - 1].realpositionFloat, this.m_nodeListe[i].realpositionFloat, this.m_nodeListe[i + 1].realpositionFloat, this.m_nodeListe[i + 2].realpositionFloat, t * 0.25f);

                    draftNodeEditor sonNode = new draftNodeEditor(this);
                    // Samples keep only a 5x5 box at the truncated integer position; their
                    // realpositionFloat is not set.
                    sonNode.primitive = new Rectangle((int)pos.X, (int)pos.Y, 5, 5);
                    this.m_Catmulnode.Add(sonNode);
                }
            }
            // Removing the phantoms restores NodeList to the user's points, so nothing can read
            // the list in its extended state after this returns.
            this.m_nodeListe.RemoveAt(0);
            this.m_nodeListe.RemoveAt(this.m_nodeListe.Count - 1);

        }

        /// <summary>
        /// The draft is picked by the mark drawn on its first node (see Draw); one left with no node
        /// keeps its own box until Update drops it.
        /// </summary>
        public override Rectangle GetBox()
        {
            if (this.m_nodeListe.Count == 0)
                return base.GetBox();
            Rectangle first = this.m_nodeListe[0].primitive;
            // The box spans from the node's Y up to 35 units above it, matching the 35-unit square
            // drawn for the first node.
            return new Rectangle(first.X, first.Y - 35, 35, 35);
        }

        public override void findSelect(Rectangle collid, ref Boolean found, Boolean ctrlPressed, Boolean EPressed)
        {
            // The same found flag is passed by reference to the draft and then to each node, so
            // whatever one call sets is seen by the ones after it.
            base.findSelect(collid,ref found,ctrlPressed,EPressed);
            foreach (draftNodeEditor oDraftNode in this.NodeList)
            {
                oDraftNode.findSelect(collid,ref found,ctrlPressed,EPressed,false);
            }
        }

        public void Draw()
        {

            int i = 0;
            foreach (draftNodeEditor oDraftNode in this.NodeList)
            {
                // m_tqr is one renderer shared by every draw; each draw sets texture, size and
                // position on it before calling Draw.
                Xna.EditorRenderManager.Instance.m_tqr.Texture = Xna.TestRenderer.Instance.TriggerPrimitive;
                if (i == 0)
                {
                    Xna.EditorRenderManager.Instance.m_tqr.Width = 35;
                    Xna.EditorRenderManager.Instance.m_tqr.Height = 35;
                    // Color is assigned only for the first node; later nodes and samples here do
                    // not reassign m_color.
                    Xna.EditorRenderManager.Instance.m_tqr.m_color = new Color(1, 0.5f, 0.5f, 1);
                }
                else
                {
                    Xna.EditorRenderManager.Instance.m_tqr.Width = 15;
                    Xna.EditorRenderManager.Instance.m_tqr.Height = 15;
                }
                // Y is negated when turning the node box into a render position.
                Xna.EditorRenderManager.Instance.m_tqr.Position = new Vector3(oDraftNode.primitive.X, -oDraftNode.primitive.Y, 0);
                Xna.EditorRenderManager.Instance.m_tqr.Draw(oDraftNode.isSelected);
                i++;
            }

            foreach (draftNodeEditor oDraftNode in this.catmulnode)
            {
                Xna.EditorRenderManager.Instance.m_tqr.Texture = Xna.TestRenderer.Instance.TriggerPrimitive;
                Xna.EditorRenderManager.Instance.m_tqr.Width = 5;
                Xna.EditorRenderManager.Instance.m_tqr.Height = 5;
                Xna.EditorRenderManager.Instance.m_tqr.Position = new Vector3(oDraftNode.primitive.X, -oDraftNode.primitive.Y, 0);
                Xna.EditorRenderManager.Instance.m_tqr.Draw(oDraftNode.isSelected);
            }
        }
    }
}
