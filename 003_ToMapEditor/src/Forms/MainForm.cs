/*
 * Hosts the level editor: a render control filling the window, a property grid on the right, a
 * status line, and menus whose items act on the level data that TestRenderer holds. A Windows
 * Forms timer, started when the form loads, calls Frame about every 16 ms. Frame polls input,
 * updates and draws through TestRenderer, then points the grid at EditorUpdater's selection. The
 * menu handlers tell their items apart by text. They create, copy, flip, split or merge objects in
 * the current level's lists, and new objects are placed at the view centre and selected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ToMapEditor.Selectable;
using ToMapEditor.Selectable.Drafts;
using ToMapEditor.Selectable.Physicobject;
using ToMapEditor.Selectable.Trigger;
using ToMapEditor.Tools;
using ToMapEditor.Xna;
using ToMapEditor.Xna.Input;
using Rectangle = Microsoft.Xna.Framework.Rectangle;
using SelectableItem = ToMapEditor.Selectable.Selectable;

namespace ToMapEditor.Forms
{
    /// <summary>
    /// The editor's window: the render area, a property grid on the selection, and menus for the
    /// level file, adding objects, and the edit and shape commands of the model. A timer runs the
    /// frames once the window is shown.
    /// </summary>
    public class MainForm : Form
    {
        private GraphicsDeviceControl m_gdc = new GraphicsDeviceControl();
        private PropertyGrid m_grid = new PropertyGrid();
        private ToolStripStatusLabel m_status = new ToolStripStatusLabel();
        private Timer m_timer = new Timer();
        /// <summary>
        /// Restarted every frame, so its reading is the time since the previous frame.
        /// </summary>
        private Stopwatch m_clock = new Stopwatch();
        /// <summary>
        /// The selection last given to the grid, compared each frame to detect a change.
        /// </summary>
        private SelectableItem[] m_shown = new SelectableItem[0];
        /// <summary>
        /// Path of the open or last saved level, or null for a new one; it prefills the save
        /// dialog.
        /// </summary>
        private string m_fileName;
        /// <summary>
        /// Counts frames that have an unchanged, non-empty selection and an unfocused grid, to
        /// space out grid refreshes.
        /// </summary>
        private int m_frames;

        public MainForm()
        {
            Text = "ToMapEditor";
            ClientSize = new System.Drawing.Size(1280, 800);
            m_gdc.Dock = DockStyle.Fill;
            m_grid.Dock = DockStyle.Right;
            m_grid.Width = 320;
            StatusStrip status = new StatusStrip();
            status.Items.Add(m_status);
            MenuStrip menu = new MenuStrip();

            // One handler serves every File item and switches on the item text, so these texts
            // must match the cases in file_Click.
            EventHandler fileClick = new EventHandler(this.file_Click);
            ToolStripMenuItem file = Menu(menu, "File");
            Item(file, "New", fileClick, Keys.Control | Keys.N);
            Item(file, "Open...", fileClick, Keys.Control | Keys.O);
            Item(file, "Save...", fileClick, Keys.Control | Keys.S);
            Item(file, "Import...", fileClick);

            ToolStripMenuItem add = Menu(menu, "Add");
            // Each name must match a case in add_Click; a name without a case adds nothing.
            string[] kinds = { "Platform", "Rope", "Trigger", "Polygon shape", "Trigger shape", "Body shape", "Wind current",
                "World tag", "Sound emitter", "Particle", "Background", "Front background", "First front", "Checkpoint",
                "Collectible", "Enemy", "Pnj", "Pet", "Cache", "Breakable", "Button", "Box2D object", "Joint", "Bubble slot" };
            foreach (string kind in kinds)
                Item(add, kind, new EventHandler(this.add_Click));

            EventHandler editClick = new EventHandler(this.edit_Click);
            ToolStripMenuItem edit = Menu(menu, "Edit");
            Item(edit, "Delete", editClick);
            Item(edit, "Duplicate", editClick, Keys.Control | Keys.D);
            Item(edit, "Flip", editClick);
            Item(edit, "Vertical flip", editClick);
            Item(edit, "Add node", editClick);
            EventHandler shapeClick = new EventHandler(this.shape_Click);
            ToolStripMenuItem shape = Menu(menu, "Shape");
            Item(shape, "Check winding", shapeClick);
            Item(shape, "Solve winding", shapeClick);
            Item(shape, "Tessellate", shapeClick);
            Item(shape, "Split", shapeClick);
            Item(shape, "Merge", shapeClick);
            Item(shape, "Box trigger", shapeClick);

            // Windows Forms docks controls in reverse of the order they were added. The menu
            // therefore takes the top, the status strip the bottom, the grid the right side, and
            // the render area fills the rest.
            Controls.Add(m_gdc);
            Controls.Add(m_grid);
            Controls.Add(status);
            Controls.Add(menu);
            MainMenuStrip = menu;

            // The renderer gets the control before the quad renderer is built on its graphics
            // device, and before NewLevel hands it an empty level, so no frame runs without level
            // data.
            TestRenderer.Instance.GDC = m_gdc;
            EditorRenderManager.Instance.m_tqr = new TexQuadRenderer(m_gdc.GraphicsDevice);
            NewLevel();
            // 16 ms gives roughly sixty frames a second; the ticks run on the UI thread, the same
            // thread as the menu handlers.
            m_timer.Interval = 16;
            m_timer.Tick += new EventHandler(this.timer_Tick);
        }

        /// <summary>
        /// Shorthand for the level being edited; it reads TestRenderer each time, so it follows
        /// SetLevel.
        /// </summary>
        private static ListSaveData L
        {
            get { return TestRenderer.Instance.LSD; }
        }

        /// <summary>
        /// The centre of the view in editor space: where new objects go.
        /// </summary>
        private static Vector2 Here
        {
            // The camera's Y is negated into editor space: a camera at (100, 50) gives (100, -50).
            get { return new Vector2(Camera.Instance.position.X, -Camera.Instance.position.Y); }
        }

        private static int X
        {
            // The cast truncates toward zero, so 12.7 gives 12 and -12.7 gives -12; Y works the
            // same way.
            get { return (int)Here.X; }
        }

        private static int Y
        {
            get { return (int)Here.Y; }
        }

        /// <summary>
        /// The renderer's primitive texture, passed to the textured objects along with their
        /// sprite.
        /// </summary>
        private static Texture2D Prim
        {
            get { return TestRenderer.Instance.RectangleDrawPrimitive; }
        }

        private static Texture2D Sprite(string name)
        {
            // Loads Textures\name.png under the content path through the editor's render manager.
            return EditorRenderManager.Instance.loadSprite(SpritePath(name));
        }

        private static string SpritePath(string name)
        {
            return PathManager.GetContentPath("Textures\\" + name + ".png");
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            Frame();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The clock and timer start only here, so the first frame runs after the window is
            // shown and its dt counts from this point.
            m_clock.Start();
            m_timer.Start();
        }

        protected override void Dispose(bool disposing)
        {
            // Disposing the timer stops it, so Tick no longer calls Frame once the form is gone.
            if (disposing)
                m_timer.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// One frame: input, update, drawing, then the property grid follows the selection.
        /// </summary>
        public void Frame()
        {
            // Elapsed is read before the restart, so dt is this frame's length in seconds, about
            // 0.016 at the timer's interval.
            float dt = (float)m_clock.Elapsed.TotalSeconds;
            m_clock.Reset();
            m_clock.Start();
            // The order is input, then update, then prepare and render, so each picture shows the
            // changes made in that frame.
            EditorInput.Update();
            TestRenderer.Instance.HandleInput(Microsoft.Xna.Framework.Input.Mouse.GetState(), Microsoft.Xna.Framework.Input.Keyboard.GetState(), dt);
            TestRenderer.Instance.Update(dt);
            TestRenderer.Instance.PrepareRender();
            TestRenderer.Instance.Render();

            SelectableItem[] selection = EditorUpdater.Instance.m_SelectedObject.ToArray();
            // Reassigning SelectedObjects rebuilds the grid, so it happens only when the selection
            // differs item by item from the last one shown. Otherwise the grid refreshes every
            // 30th counted frame, about twice a second, and never while it has focus, so a value
            // being typed is not overwritten.
            if (!selection.SequenceEqual(m_shown))
            {
                m_shown = selection;
                m_grid.SelectedObjects = selection;
            }
            else if (selection.Length > 0 && !m_grid.ContainsFocus && ++m_frames % 30 == 0)
            {
                // Shows moves made in the render area.
                m_grid.Refresh();
            }
            // An error is shown once and then cleared, so it stays on the status line until
            // another message replaces it.
            if (TestRenderer.Instance.m_lastError.Length > 0)
            {
                m_status.Text = TestRenderer.Instance.m_lastError;
                TestRenderer.Instance.m_lastError = "";
            }
        }

        #region level file

        public void NewLevel()
        {
            // Starts from a fresh ListSaveData with no file name, so the save dialog opens empty.
            SetLevel(new ListSaveData(), null);
        }

        /// <summary>
        /// A file that does not read as a level opens as an empty level (LoadFromFile's rule).
        /// </summary>
        public void OpenLevel(string path)
        {
            SetLevel(XmlSerializable.LoadFromFile<ListSaveData>(path), path);
        }

        public void SaveLevel(string path)
        {
            // The path is kept so the next save dialog offers this file.
            XmlSerializable.SaveToFile(L, path);
            m_fileName = path;
            m_status.Text = "Saved " + path;
        }

        /// <summary>
        /// Adds the objects of another level, moved by -offset (ConcatentLSD's rule).
        /// </summary>
        public void ImportLevel(string path, Vector2 offset)
        {
            // file_Click passes -Here, so imported objects move by Here: with the view centred at
            // (300, -40) they shift by (300, -40).
            L.ConcatentLSD(XmlSerializable.LoadFromFile<ListSaveData>(path), offset);
            m_status.Text = "Imported " + path;
        }

        private void SetLevel(ListSaveData lsd, string path)
        {
            // The selection is cleared first, so no object of the old level stays selected or
            // shown in the grid.
            EditorUpdater.Instance.ClearSelection();
            TestRenderer.Instance.LSD = lsd;
            m_fileName = path;
            // The count covers every selectable element of the level.
            m_status.Text = (path ?? "New level") + ": " + lsd.getElementsAsSelectables().Count + " objects";
        }

        /// <summary>
        /// The file the user picks, or null.
        /// </summary>
        private string AskFile(FileDialog dialog)
        {
            // The dialog is disposed here however it closes, so each caller hands over a new one.
            using (dialog)
            {
                dialog.Filter = "Level (*.xml)|*.xml|All files (*.*)|*.*";
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    return dialog.FileName;
                return null;
            }
        }

        private void file_Click(object sender, EventArgs e)
        {
            string path;
            // Switches on the item text set in the constructor.
            switch (((ToolStripItem)sender).Text)
            {
                case "New":
                    NewLevel();
                    break;
                case "Open...":
                    path = AskFile(new OpenFileDialog());
                    if (path != null)
                        OpenLevel(path);
                    break;
                case "Save...":
                    SaveFileDialog save = new SaveFileDialog();
                    // Prefills the dialog with the current file, or nothing for a new level.
                    save.FileName = m_fileName;
                    path = AskFile(save);
                    if (path != null)
                        SaveLevel(path);
                    break;
                case "Import...":
                    path = AskFile(new OpenFileDialog());
                    if (path != null)
                        ImportLevel(path, -Here);
                    break;
            }
        }

        #endregion

        #region objects

        private void add_Click(object sender, EventArgs e)
        {
            switch (((ToolStripItem)sender).Text)
            {
                // Each new object sits at the view centre and becomes the only selection: a
                // platform is 200 by 20, a rope 200 by 5, and a trigger 100 by 100.
                case "Platform": Put(L.Rectangles, new Plateforme(X, Y, 200, 20)); break;
                case "Rope": Put(L.Rectangles, new Rope(X, Y, 200, 5)); break;
                case "Trigger": Put(L.Triggers, new TriggerGeneric(new Rectangle(X, Y, 100, 100))); break;
                // Placed moves every vertex of the new shape by Here.
                case "Polygon shape": Put(L.Shape, Placed(new ToMapShape(true))); break;
                case "Trigger shape": Put(L.TriggerShape, Placed(new TriggerShape(true))); break;
                case "Body shape": Put(L.BodyShape, Placed(new BodyShape(true))); break;
                // A wind current is added as built, without being moved to the view centre.
                case "Wind current": Put(L.Drafts, new draftsEditor(true)); break;
                case "World tag": Put(L.worldtags, Boxed(new WorldTag())); break;
                case "Sound emitter": Put(L.emitters, Boxed(new EditorEmiter())); break;
                case "Particle": Put(L.particules, new EditorParticule(Sprite("particule"), Here)); break;
                case "Background": Put(L.Backgrounds, Textured(new Background(Sprite("object"), Layer.BACKGROUND, Here))); break;
                case "Front background": Put(L.FrontBackgounds, Textured(new Background(Sprite("object"), Layer.FRONT, Here))); break;
                case "First front": Put(L.FirstFronts, Textured(new Background(Sprite("object"), Layer.FIRSTFRONT, Here))); break;
                case "Checkpoint": Put(L.checkpoints, Textured(new checkpointEditor(Sprite("object"), Prim))); break;
                case "Collectible": Put(L.collectibles, Textured(new CollectibleEditor(Sprite("object"), Prim))); break;
                case "Enemy": Put(L.enemies, Textured(new enemy(Sprite("object"), Prim))); break;
                case "Pnj": Put(L.Pnjs, Textured(new pnj(Sprite("object"), Prim))); break;
                case "Pet": Put(L.pets, Textured(new petEditor(Sprite("object"), Prim))); break;
                case "Cache": Put(L.caches, Textured(new cacheObject(Sprite("object"), Prim))); break;
                case "Breakable": Put(L.breakables, Textured(new Breakable(Sprite("object"), Prim))); break;
                case "Button": Put(L.Buttons, Textured(new EditorButton(Sprite("object"), Prim))); break;
                case "Box2D object": Put(L.B2Object, Textured(new Box2dObject(Sprite("object"), Prim))); break;
                case "Joint": Put(L.B2Joins, Textured(new B2EditorJoin(Sprite("object"), Prim))); break;
                case "Bubble slot": Put(L.B2Slots, Textured(new B2BulleSlot(Sprite("object"), Prim))); break;
            }
        }

        private void Put<T>(List<T> list, T item) where T : SelectableItem
        {
            // The item goes into its level list before it is selected; the selected flag and the
            // selection list are set together so they agree.
            list.Add(item);
            EditorUpdater.Instance.ClearSelection();
            item.isSelected = true;
            EditorUpdater.Instance.m_SelectedObject.Add(item);
        }

        private static T Placed<T>(T shape) where T : ToMapBaseShape
        {
            // A shape is moved through its vertices, one by one.
            foreach (ToMapVertex v in shape.vertex)
                v.realpositionFloat += Here;
            return shape;
        }

        private static T Boxed<T>(T item) where T : SelectableItem
        {
            // A 50 by 50 box with its corner at the view centre.
            item.primitive = new Rectangle(X, Y, 50, 50);
            return item;
        }

        /// <summary>
        /// Drawn with the editor's object texture, reloaded from its file after a level is opened.
        /// </summary>
        private static T Textured<T>(T item) where T : DrawableSelectable
        {
            item.filenameFullpath = SpritePath("object");
            // The box takes the sprite's size, cast to whole units.
            item.primitive = new Rectangle(X, Y, (int)item.SpriteSize.X, (int)item.SpriteSize.Y);
            return item;
        }

        private void edit_Click(object sender, EventArgs e)
        {
            switch (((ToolStripItem)sender).Text)
            {
                case "Delete": EditorUpdater.Instance.DeleteSelection(); break;
                case "Duplicate": DuplicateSelection(); break;
                case "Flip": FlipSelection(false); break;
                case "Vertical flip": FlipSelection(true); break;
                case "Add node": AddDraftNodes(); break;
            }
        }

        public void DuplicateSelection()
        {
            // Iterates over a snapshot of the selection. Copies go into the level lists only, so
            // the selection stays on the originals.
            foreach (SelectableItem s in EditorUpdater.Instance.m_SelectedObject.ToArray())
            {
                SelectableItem copy = s.Clone() as SelectableItem;
                IList list = null;
                // Finds which of the level's lists holds the original; if more than one does, the
                // last one found is used.
                foreach (IList l in EditorUpdater.Lists(L))
                {
                    if (l.Contains(s))
                        list = l;
                }
                // The original is skipped when Clone gives no selectable or when no list holds it.
                if (copy == null || list == null)
                    continue;
                ToMapBaseShape shape = copy as ToMapBaseShape;
                // The copy is offset by (20, 20): a shape through each of its vertices, any other
                // object through its position.
                if (shape != null)
                    foreach (ToMapVertex v in shape.vertex)
                        v.realpositionFloat += new Vector2(20, 20);
                else
                    copy.realpositionFloat += new Vector2(20, 20);
                list.Add(copy);
            }
        }

        /// <summary>
        /// Flips each selected object about the middle of the selection.
        /// </summary>
        public void FlipSelection(bool vertical)
        {
            SelectableItem[] selection = EditorUpdater.Instance.m_SelectedObject.ToArray();
            if (selection.Length == 0)
                return;
            // middle is the mean position, so objects at x 100 and 300 flip about x 200; the value
            // is truncated to whole units.
            Vector2 middle = Vector2.Zero;
            foreach (SelectableItem s in selection)
                middle += s.realpositionFloat;
            middle /= selection.Length;
            foreach (SelectableItem s in selection)
            {
                if (vertical)
                    s.verticalFlip((int)middle.Y);
                else
                    s.flip((int)middle.X);
            }
        }

        /// <summary>
        /// Adds a node after each selected node of a wind current (AddNodeAt's rule: halfway to the
        /// next node, or 100 units up after the last one).
        /// </summary>
        public void AddDraftNodes()
        {
            // Every wind current in the level is checked, not only the selection: any node whose
            // selected flag is set gets a new neighbour.
            foreach (draftsEditor draft in L.Drafts)
            {
                // A copy of the list is walked because AddNodeAt inserts into NodeList; the index
                // is looked up at each call, so earlier insertions are counted.
                foreach (draftNodeEditor node in draft.NodeList.ToArray())
                {
                    if (node.isSelected)
                        draft.AddNodeAt(draft.NodeList.IndexOf(node));
                }
            }
        }

        #endregion

        #region shapes

        private void shape_Click(object sender, EventArgs e)
        {
            switch (((ToolStripItem)sender).Text)
            {
                case "Check winding": CheckWinding(); break;
                case "Solve winding":
                    foreach (ToMapBaseShape s in SelectedShapes())
                        s.solve();
                    break;
                case "Tessellate":
                    foreach (ToMapBaseShape s in SelectedShapes())
                        s.Tesselate();
                    break;
                case "Split": SplitSelection(); break;
                case "Merge": MergeSelection(); break;
                case "Box trigger":
                    // Only trigger shapes make a box trigger; other selected shapes are passed
                    // over.
                    foreach (ToMapBaseShape s in SelectedShapes())
                    {
                        TriggerShape trigger = s as TriggerShape;
                        if (trigger != null)
                            L.Triggers.Add(trigger.CreateBoxTrigger());
                    }
                    break;
            }
        }

        private static ToMapBaseShape[] SelectedShapes()
        {
            // A snapshot of the selected shapes of every kind.
            return EditorUpdater.Instance.m_SelectedObject.OfType<ToMapBaseShape>().ToArray();
        }

        public void CheckWinding()
        {
            string text = "";
            foreach (ToMapBaseShape s in SelectedShapes())
            {
                // -1 means the winding holds; any other value is the vertex where it fails, giving
                // text such as "wrong winding at vertex 3".
                int corner = s.checkValidity();
                text += s.name + (corner == -1 ? ": winding ok  " : ": wrong winding at vertex " + corner + "  ");
            }
            m_status.Text = text.Length > 0 ? text : "No shape selected";
        }

        /// <summary>
        /// Splits each shape with selected vertices: one vertex cuts to the opposite one, two
        /// vertices cut between them. The new piece joins the level.
        /// </summary>
        public void SplitSelection()
        {
            List<ToMapBaseShape> cuts = new List<ToMapBaseShape>();
            foreach (SelectableItem s in EditorUpdater.Instance.m_SelectedObject)
            {
                ToMapVertex selected = s as ToMapVertex;
                // Each shape is cut once, however many of its vertices are selected.
                if (selected != null && selected.m_Parent != null && !cuts.Contains(selected.m_Parent))
                    cuts.Add(selected.m_Parent);
            }
            foreach (ToMapBaseShape cut in cuts)
            {
                List<ToMapVertex> v = new List<ToMapVertex>();
                foreach (ToMapVertex x in cut.vertex)
                {
                    if (x.isSelected)
                        v.Add(x);
                }
                ToMapShape shape = cut as ToMapShape;
                TriggerShape trigger = cut as TriggerShape;
                BodyShape body = cut as BodyShape;
                if (shape != null)
                    L.Shape.Add(v.Count == 1 ? shape.split(v[0]) : shape.splitDoubleVertex(v[0], v[1]));
                if (trigger != null)
                    L.TriggerShape.Add(v.Count == 1 ? trigger.split(v[0]) : trigger.splitDoubleVertex(v[0], v[1]));
                if (body != null)
                    L.BodyShape.Add(v.Count == 1 ? body.split(v[0]) : body.splitDoubleVertex(v[0], v[1]));
                foreach (ToMapVertex x in v)
                    x.isSelected = false;
            }
        }

        public void MergeSelection()
        {
            // Each kind merges on its own and only when two or more are selected; the first of the
            // kind merges the whole list, so shapes of different kinds never join.
            List<ToMapShape> shapes = EditorUpdater.Instance.m_SelectedObject.OfType<ToMapShape>().ToList();
            if (shapes.Count > 1)
                shapes[0].compactList(shapes, false);
            List<TriggerShape> triggers = EditorUpdater.Instance.m_SelectedObject.OfType<TriggerShape>().ToList();
            if (triggers.Count > 1)
                triggers[0].compactList(triggers);
            List<BodyShape> bodies = EditorUpdater.Instance.m_SelectedObject.OfType<BodyShape>().ToList();
            if (bodies.Count > 1)
                bodies[0].compactList(bodies, false);
        }

        #endregion

        #region menus

        private static ToolStripMenuItem Menu(MenuStrip strip, string text)
        {
            ToolStripMenuItem menu = new ToolStripMenuItem(text);
            strip.Items.Add(menu);
            return menu;
        }

        /// <summary>
        /// Each menu's items share one click handler, which tells them apart by their text.
        /// </summary>
        private static void Item(ToolStripMenuItem menu, string text, EventHandler click, Keys keys = Keys.None)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(text);
            // Keys.None, the default, leaves the item without a shortcut.
            item.ShortcutKeys = keys;
            item.Click += click;
            menu.DropDownItems.Add(item);
        }

        #endregion
    }
}
