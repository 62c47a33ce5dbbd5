using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using ToMapEditor.Selectable;
using ToMapEditor.Selectable.Drafts;
using ToMapEditor.Xna.Input;
using SelectableItem = ToMapEditor.Selectable.Selectable;

namespace ToMapEditor.Xna
{
    /// <summary>
    /// Per-frame editing of the level: mouse selection and drag, the objects' own EditorUpdate, and
    /// the sweep of objects flagged ToRemove.
    /// A left click toggles the object under it (Ctrl: selects only that one, E: also locked ones);
    /// a Ctrl drag selects the objects fully inside the box; a plain drag moves the selection.
    /// Arrows pan the view, PageUp/PageDown zoom, Delete removes the selection.
    /// </summary>
    public class EditorUpdater
    {
        private static EditorUpdater s_instance;
        private WorldInputStruct m_input = new WorldInputStruct();
        private Vector2 m_pressPoint;
        private Vector2 m_lastPoint;
        private bool m_moving;

        public List<SelectableItem> m_SelectedObject = new List<SelectableItem>();

        public static EditorUpdater Instance
        {
            get
            {
                if (s_instance == null)
                    s_instance = new EditorUpdater();
                return s_instance;
            }
        }

        private static ListSaveData LSD
        {
            get { return TestRenderer.Instance.LSD; }
        }

        public void HandleInput(MouseState m, KeyboardState k, float elapsedTime)
        {
            m_input.HandleInput(m, k, elapsedTime);
            Vector2 mouse = Camera.Instance.ScreenToWorld(m.X, m.Y);

            if (m_input.MOUSECLICK)
            {
                m_pressPoint = m_lastPoint = mouse;
                m_moving = false;
            }
            if (m_input.DRAG && !m_input.CTRL)
            {
                if ((mouse - m_pressPoint).Length() >= 5)
                    m_moving = true;
                if (m_moving)
                {
                    Move(mouse - m_lastPoint);
                    m_lastPoint = mouse;
                }
            }
            if (m_input.MOUSEUNCLICKLEFT && !m_moving)
            {
                // A click covers the pixel under the mouse: draft nodes take a plain click by overlap.
                Rectangle box = new Rectangle((int)Math.Min(m_pressPoint.X, mouse.X), (int)Math.Min(m_pressPoint.Y, mouse.Y),
                    Math.Max(1, (int)Math.Abs(mouse.X - m_pressPoint.X)), Math.Max(1, (int)Math.Abs(mouse.Y - m_pressPoint.Y)));
                Select(box, m_input.CTRL, m_input.E);
            }
            if (m_input.IsJustPressed(Keys.Delete))
                DeleteSelection();

            Camera camera = Camera.Instance;
            camera.position += new Vector2((m_input.RIGHT ? 10 : 0) - (m_input.LEFT ? 10 : 0), (m_input.UP ? 10 : 0) - (m_input.DOWN ? 10 : 0)) / camera.zoom;
            if (m_input.PAGEUP)
                camera.zoom = Math.Min(camera.zoom * 1.02f, 8);
            if (m_input.PAGEDOWN)
                camera.zoom = Math.Max(camera.zoom / 1.02f, 0.05f);

            m_input.DiscardInput(m, k, elapsedTime);
        }

        /// <summary>
        /// One selection pass over the level (shape vertices first, so a click on a vertex picks the
        /// vertex). A box under 5x5 is a click: one shared found flag, at most one object hit. A
        /// larger box acts with Ctrl and FullContain, each object tested on its own.
        /// </summary>
        public void Select(Rectangle box, bool ctrlPressed, bool EPressed)
        {
            bool click = box.Width < 5 && box.Height < 5;
            bool found = false;
            foreach (SelectableItem s in AllItems())
            {
                // A selected shape reselects its vertices each frame; they follow the shape here.
                ToMapBaseShape shape = s as ToMapBaseShape;
                if (shape != null && shape.isSelected)
                    foreach (ToMapVertex v in shape.vertex)
                        v.isSelected = false;
            }
            foreach (SelectableItem s in AllItems())
            {
                // A click reaches the nodes through their draft (draftsEditor.findSelect).
                if (click && s is draftNodeEditor)
                    continue;
                if (click)
                    s.findSelect(box, ref found, ctrlPressed, EPressed);
                else
                {
                    found = false;
                    s.findSelect(box, ref found, true, EPressed, true);
                }
            }
            RefreshSelection();
        }

        public void ClearSelection()
        {
            foreach (SelectableItem s in AllItems())
                s.isSelected = false;
            m_SelectedObject.Clear();
        }

        public void DeleteSelection()
        {
            foreach (SelectableItem s in m_SelectedObject)
                s.ToRemove = true;
        }

        /// <summary>
        /// Moves the selection in editor space; a shape moves through its selected vertices.
        /// </summary>
        public void Move(Vector2 delta)
        {
            foreach (SelectableItem s in AllItems())
            {
                if (s.isSelected && !(s is ToMapBaseShape) && !(s is draftsEditor))
                    s.realpositionFloat += delta;
            }
        }

        public void Update(float elapsedTime)
        {
            foreach (SelectableItem s in LSD.getElementsAsSelectables())
            {
                s.EditorUpdate();
                ToMapBaseShape shape = s as ToMapBaseShape;
                if (shape != null)
                    foreach (ToMapVertex v in shape.vertex)
                        v.EditorUpdate();
            }
            foreach (draftsEditor d in LSD.Drafts)
                d.Update();
            Sweep();
            RefreshSelection();
        }

        /// <summary>
        /// Drops objects and shape vertices flagged ToRemove; a shape left with fewer than three
        /// vertices goes too.
        /// </summary>
        private void Sweep()
        {
            foreach (IList list in Lists(LSD))
            {
                for (int i = list.Count - 1; i >= 0; i--)
                {
                    ToMapBaseShape shape = list[i] as ToMapBaseShape;
                    if (shape != null && shape.vertex.RemoveAll(IsToRemove) > 0)
                    {
                        shape.resetAABB();
                        shape.computeTesselation();
                    }
                    if (shape != null && shape.vertex.Count < 3)
                        shape.ToRemove = true;
                    if (((SelectableItem)list[i]).ToRemove)
                        list.RemoveAt(i);
                }
            }
        }

        private static bool IsToRemove(ToMapVertex v)
        {
            return v.ToRemove;
        }

        /// <summary>
        /// The selection is what the objects' flags say; vertices of a selected shape stand for it.
        /// </summary>
        private void RefreshSelection()
        {
            m_SelectedObject.Clear();
            foreach (SelectableItem s in AllItems())
            {
                ToMapVertex v = s as ToMapVertex;
                if (s.isSelected && !(v != null && v.m_Parent != null && v.m_Parent.isSelected))
                    m_SelectedObject.Add(s);
            }
        }

        /// <summary>
        /// Every selectable thing of the level: shape vertices, the objects, wind currents and
        /// their nodes.
        /// </summary>
        private List<SelectableItem> AllItems()
        {
            List<SelectableItem> items = new List<SelectableItem>();
            List<SelectableItem> elements = LSD.getElementsAsSelectables();
            foreach (SelectableItem s in elements)
            {
                ToMapBaseShape shape = s as ToMapBaseShape;
                if (shape != null)
                    items.AddRange(shape.vertex);
            }
            items.AddRange(elements);
            foreach (draftsEditor d in LSD.Drafts)
            {
                items.Add(d);
                items.AddRange(d.NodeList);
            }
            return items;
        }

        /// <summary>
        /// The level's lists, each holding one kind of object.
        /// </summary>
        public static IList[] Lists(ListSaveData lsd)
        {
            return new IList[]
            {
                lsd.Rectangles, lsd.Backgrounds, lsd.FrontBackgounds, lsd.FirstFronts, lsd.Triggers, lsd.Drafts,
                lsd.checkpoints, lsd.worldtags, lsd.collectibles, lsd.enemies, lsd.Pnjs, lsd.caches, lsd.breakables,
                lsd.Buttons, lsd.pets, lsd.B2Object, lsd.B2Joins, lsd.B2Slots, lsd.Shape, lsd.TriggerShape,
                lsd.BodyShape, lsd.particules, lsd.emitters
            };
        }
    }
}
