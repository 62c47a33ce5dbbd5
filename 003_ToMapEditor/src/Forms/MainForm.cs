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
        private Stopwatch m_clock = new Stopwatch();
        private SelectableItem[] m_shown = new SelectableItem[0];
        private string m_fileName;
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

            ToolStripMenuItem file = Menu(menu, "File");
            Item(file, "New", NewLevel, Keys.Control | Keys.N);
            Item(file, "Open...", () => WithFile(new OpenFileDialog(), OpenLevel), Keys.Control | Keys.O);
            Item(file, "Save...", () => WithFile(new SaveFileDialog { FileName = m_fileName }, SaveLevel), Keys.Control | Keys.S);
            Item(file, "Import...", () => WithFile(new OpenFileDialog(), path => ImportLevel(path, -Here)));

            ToolStripMenuItem add = Menu(menu, "Add");
            Item(add, "Platform", () => Put(L.Rectangles, new Plateforme(X, Y, 200, 20)));
            Item(add, "Rope", () => Put(L.Rectangles, new Rope(X, Y, 200, 5)));
            Item(add, "Trigger", () => Put(L.Triggers, new TriggerGeneric(new Rectangle(X, Y, 100, 100))));
            Item(add, "Polygon shape", () => Put(L.Shape, Placed(new ToMapShape(true))));
            Item(add, "Trigger shape", () => Put(L.TriggerShape, Placed(new TriggerShape(true))));
            Item(add, "Body shape", () => Put(L.BodyShape, Placed(new BodyShape(true))));
            Item(add, "Wind current", () => Put(L.Drafts, new draftsEditor(true)));
            Item(add, "World tag", () => Put(L.worldtags, Boxed(new WorldTag())));
            Item(add, "Sound emitter", () => Put(L.emitters, Boxed(new EditorEmiter())));
            Item(add, "Particle", () => Put(L.particules, new EditorParticule(Sprite("particule"), Here)));
            Item(add, "Background", () => Put(L.Backgrounds, Textured(new Background(Sprite("object"), Layer.BACKGROUND, Here))));
            Item(add, "Front background", () => Put(L.FrontBackgounds, Textured(new Background(Sprite("object"), Layer.FRONT, Here))));
            Item(add, "First front", () => Put(L.FirstFronts, Textured(new Background(Sprite("object"), Layer.FIRSTFRONT, Here))));
            Item(add, "Checkpoint", () => Put(L.checkpoints, Textured(new checkpointEditor(Sprite("object"), Prim))));
            Item(add, "Collectible", () => Put(L.collectibles, Textured(new CollectibleEditor(Sprite("object"), Prim))));
            Item(add, "Enemy", () => Put(L.enemies, Textured(new enemy(Sprite("object"), Prim))));
            Item(add, "Pnj", () => Put(L.Pnjs, Textured(new pnj(Sprite("object"), Prim))));
            Item(add, "Pet", () => Put(L.pets, Textured(new petEditor(Sprite("object"), Prim))));
            Item(add, "Cache", () => Put(L.caches, Textured(new cacheObject(Sprite("object"), Prim))));
            Item(add, "Breakable", () => Put(L.breakables, Textured(new Breakable(Sprite("object"), Prim))));
            Item(add, "Button", () => Put(L.Buttons, Textured(new EditorButton(Sprite("object"), Prim))));
            Item(add, "Box2D object", () => Put(L.B2Object, Textured(new Box2dObject(Sprite("object"), Prim))));
            Item(add, "Joint", () => Put(L.B2Joins, Textured(new B2EditorJoin(Sprite("object"), Prim))));
            Item(add, "Bubble slot", () => Put(L.B2Slots, Textured(new B2BulleSlot(Sprite("object"), Prim))));

            ToolStripMenuItem edit = Menu(menu, "Edit");
            Item(edit, "Delete", EditorUpdater.Instance.DeleteSelection);
            Item(edit, "Duplicate", DuplicateSelection, Keys.Control | Keys.D);
            Item(edit, "Flip", () => FlipSelection(false));
            Item(edit, "Vertical flip", () => FlipSelection(true));
            ToolStripMenuItem shape = Menu(menu, "Shape");
            Item(shape, "Check winding", CheckWinding);
            Item(shape, "Solve winding", () => ForShapes(s => s.solve()));
            Item(shape, "Tessellate", () => ForShapes(s => s.Tesselate()));
            Item(shape, "Split", SplitSelection);
            Item(shape, "Merge", MergeSelection);
            Item(shape, "Box trigger", () => ForShapes(s => { if (s is TriggerShape) L.Triggers.Add(((TriggerShape)s).CreateBoxTrigger()); }));

            Controls.Add(m_gdc);
            Controls.Add(m_grid);
            Controls.Add(status);
            Controls.Add(menu);
            MainMenuStrip = menu;

            TestRenderer.Instance.GDC = m_gdc;
            EditorRenderManager.Instance.m_tqr = new TexQuadRenderer(m_gdc.GraphicsDevice);
            NewLevel();
            m_timer.Interval = 16;
            m_timer.Tick += (s, e) => Frame();
        }

        private static ListSaveData L
        {
            get { return TestRenderer.Instance.LSD; }
        }

        /// <summary>
        /// The centre of the view in editor space: where new objects go.
        /// </summary>
        private static Vector2 Here
        {
            get { return new Vector2(Camera.Instance.position.X, -Camera.Instance.position.Y); }
        }

        private static int X
        {
            get { return (int)Here.X; }
        }

        private static int Y
        {
            get { return (int)Here.Y; }
        }

        private static Texture2D Prim
        {
            get { return TestRenderer.Instance.RectangleDrawPrimitive; }
        }

        private static Texture2D Sprite(string name)
        {
            return EditorRenderManager.Instance.loadSprite(SpritePath(name));
        }

        private static string SpritePath(string name)
        {
            return PathManager.GetContentPath("Textures\\" + name + ".png");
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            m_clock.Start();
            m_timer.Start();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                m_timer.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// One frame: input, update, drawing, then the property grid follows the selection.
        /// </summary>
        public void Frame()
        {
            float dt = (float)m_clock.Elapsed.TotalSeconds;
            m_clock.Reset();
            m_clock.Start();
            EditorInput.Update();
            TestRenderer.Instance.HandleInput(Microsoft.Xna.Framework.Input.Mouse.GetState(), Microsoft.Xna.Framework.Input.Keyboard.GetState(), dt);
            TestRenderer.Instance.Update(dt);
            TestRenderer.Instance.PrepareRender();
            TestRenderer.Instance.Render();

            SelectableItem[] selection = EditorUpdater.Instance.m_SelectedObject.ToArray();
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
            if (TestRenderer.Instance.m_lastError.Length > 0)
            {
                m_status.Text = TestRenderer.Instance.m_lastError;
                TestRenderer.Instance.m_lastError = "";
            }
        }

        #region level file

        public void NewLevel()
        {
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
            XmlSerializable.SaveToFile(L, path);
            m_fileName = path;
            m_status.Text = "Saved " + path;
        }

        /// <summary>
        /// Adds the objects of another level, moved by -offset (ConcatentLSD's rule).
        /// </summary>
        public void ImportLevel(string path, Vector2 offset)
        {
            L.ConcatentLSD(XmlSerializable.LoadFromFile<ListSaveData>(path), offset);
            m_status.Text = "Imported " + path;
        }

        private void SetLevel(ListSaveData lsd, string path)
        {
            EditorUpdater.Instance.ClearSelection();
            TestRenderer.Instance.LSD = lsd;
            m_fileName = path;
            m_status.Text = (path ?? "New level") + ": " + lsd.getElementsAsSelectables().Count + " objects";
        }

        private void WithFile(FileDialog dialog, Action<string> action)
        {
            using (dialog)
            {
                dialog.Filter = "Level (*.xml)|*.xml|All files (*.*)|*.*";
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    action(dialog.FileName);
            }
        }

        #endregion

        #region objects

        private void Put<T>(List<T> list, T item) where T : SelectableItem
        {
            list.Add(item);
            EditorUpdater.Instance.ClearSelection();
            if (!(item is draftsEditor))
            {
                item.isSelected = true;
                EditorUpdater.Instance.m_SelectedObject.Add(item);
            }
        }

        private static T Placed<T>(T shape) where T : ToMapBaseShape
        {
            foreach (ToMapVertex v in shape.vertex)
                v.realpositionFloat += Here;
            return shape;
        }

        private static T Boxed<T>(T item) where T : SelectableItem
        {
            item.primitive = new Rectangle(X, Y, 50, 50);
            return item;
        }

        /// <summary>
        /// Drawn with the editor's object texture, reloaded from its file after a level is opened.
        /// </summary>
        private static T Textured<T>(T item) where T : DrawableSelectable
        {
            item.filenameFullpath = SpritePath("object");
            item.primitive = new Rectangle(X, Y, (int)item.SpriteSize.X, (int)item.SpriteSize.Y);
            return item;
        }

        public void DuplicateSelection()
        {
            foreach (SelectableItem s in EditorUpdater.Instance.m_SelectedObject.ToArray())
            {
                SelectableItem copy = s.Clone() as SelectableItem;
                IList list = EditorUpdater.Lists(L).FirstOrDefault(l => l.Contains(s));
                if (copy == null || list == null)
                    continue;
                ToMapBaseShape shape = copy as ToMapBaseShape;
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

        #endregion

        #region shapes

        private void ForShapes(Action<ToMapBaseShape> action)
        {
            foreach (ToMapBaseShape shape in EditorUpdater.Instance.m_SelectedObject.OfType<ToMapBaseShape>().ToArray())
                action(shape);
        }

        public void CheckWinding()
        {
            string text = "";
            ForShapes(s =>
            {
                int corner = s.checkValidity();
                text += s.name + (corner == -1 ? ": winding ok  " : ": wrong winding at vertex " + corner + "  ");
            });
            m_status.Text = text.Length > 0 ? text : "No shape selected";
        }

        /// <summary>
        /// Splits each shape with selected vertices: one vertex cuts to the opposite one, two
        /// vertices cut between them. The new piece joins the level.
        /// </summary>
        public void SplitSelection()
        {
            foreach (IGrouping<ToMapBaseShape, ToMapVertex> cut in EditorUpdater.Instance.m_SelectedObject.OfType<ToMapVertex>()
                .Where(v => v.m_Parent != null).GroupBy(v => v.m_Parent).ToArray())
            {
                ToMapVertex[] v = cut.OrderBy(x => cut.Key.vertex.IndexOf(x)).ToArray();
                ToMapShape shape = cut.Key as ToMapShape;
                TriggerShape trigger = cut.Key as TriggerShape;
                BodyShape body = cut.Key as BodyShape;
                if (shape != null)
                    L.Shape.Add(v.Length == 1 ? shape.split(v[0]) : shape.splitDoubleVertex(v[0], v[1]));
                if (trigger != null)
                    L.TriggerShape.Add(v.Length == 1 ? trigger.split(v[0]) : trigger.splitDoubleVertex(v[0], v[1]));
                if (body != null)
                    L.BodyShape.Add(v.Length == 1 ? body.split(v[0]) : body.splitDoubleVertex(v[0], v[1]));
                foreach (ToMapVertex x in v)
                    x.isSelected = false;
            }
        }

        public void MergeSelection()
        {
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

        private static void Item(ToolStripMenuItem menu, string text, Action action, Keys keys = Keys.None)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(text);
            item.ShortcutKeys = keys;
            item.Click += (s, e) => action();
            menu.DropDownItems.Add(item);
        }

        #endregion
    }
}
