/*
 * Tests for the level editor, driven through its main window the way a user drives it: menu items
 * are clicked by their text, and mouse and key events are raised on the render control by calling
 * Control's protected handlers. One frame of the form runs after each action so that its effect
 * can be checked. The helpers turn editor coordinates into screen pixels through the camera, type
 * property values through their converters, and stand in for the X11 window manager and the
 * property grid's editor service. The later tests check the model on its own: level XML round
 * trips, polygon winding and tessellation, selection rules and sizes. One test saves a level the
 * game then loads.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ToMapEditor.Forms;
using ToMapEditor.Selectable;
using ToMapEditor.Selectable.Drafts;
using ToMapEditor.Selectable.Physicobject;
using ToMapEditor.Selectable.Trigger;
using ToMapEditor.Tools;
using ToMapEditor.Xna;
using Xunit;
using Keys = System.Windows.Forms.Keys;
using Point = System.Drawing.Point;

namespace Tests
{
    /// <summary>
    /// The level editor: its window and menus as a user drives them (render-area mouse and keys are
    /// raised on the control the way WinForms reports them), then the model rules they rest on.
    /// </summary>
    public class EditorTests
    {
        static EditorTests()
        {
            // Runs once, before the first test of this class, so every editor test starts from the
            // content the harness sets up.
            GameHarness.UseTestContent();
        }

        private static ListSaveData L
        {
            // Read from the renderer on each access rather than kept, so after New or OpenLevel a
            // test always sees the level data the renderer holds at that moment.
            get { return TestRenderer.Instance.LSD; }
        }

        private static string Temp(string name)
        {
            // Gives a fixed file in the system temp folder, for example editortests_level.xml for
            // "level"; the same name always gives the same file, which is why each test deletes
            // it.
            return Path.Combine(Path.GetTempPath(), "editortests_" + name + ".xml");
        }

        private static void Click(MainForm f, string item)
        {
            // FindItem returns null for an unknown text, and then PerformClick throws a
            // NullReferenceException, which fails the test.
            FindItem(f.MainMenuStrip.Items, item).PerformClick();
            // One frame after the click, so assertions see the state after the editor has run with
            // the change.
            f.Frame();
        }

        private static ToolStripMenuItem FindItem(ToolStripItemCollection items, string name)
        {
            // OfType skips separators and any other non-menu items in the strip.
            foreach (ToolStripMenuItem i in items.OfType<ToolStripMenuItem>())
            {
                // Depth-first, in menu order: an item whose own text matches is returned before
                // its submenu is searched, so the first match in that order wins.
                ToolStripMenuItem found = i.Text == name ? i : FindItem(i.DropDownItems, name);
                if (found != null)
                    return found;
            }
            return null;
        }

        private static void Raise(Control c, string handler, EventArgs e)
        {
            // Calls the protected On... method of Control by name, so the control's event handlers
            // run as if WinForms had delivered the event, without real input or focus.
            typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, new object[] { e });
        }

        private static T Find<T>(Control parent, string name = null) where T : Control
        {
            // Depth-first through the control tree; returns the first control of type T (with that
            // Name, when one is given) in Controls order, or null.
            foreach (Control c in parent.Controls)
            {
                T found = c is T && (name == null || c.Name == name) ? (T)c : Find<T>(c, name);
                if (found != null)
                    return found;
            }
            return null;
        }

        private static Point Screen(Vector2 world)
        {
            Camera c = Camera.Instance;
            // Editor to screen pixels: x is (world.X - camera.X) * zoom + width / 2 and y is
            // (world.Y + camera.Y) * zoom + height / 2, so the camera's Y counts the other way
            // from X. With zoom 1, camera at (300, 0) and an 800-wide area, world x 350 maps to 50
            // + 400 = 450. The cast truncates.
            return new Point((int)((world.X - c.position.X) * c.zoom + c.m_width / 2f), (int)((world.Y + c.position.Y) * c.zoom + c.m_height / 2f));
        }

        /// <summary>Left-drags on the render area from one editor point to another (a click when equal).</summary>
        private static void Drag(MainForm f, Vector2 from, Vector2 to, Keys held = Keys.None)
        {
            GraphicsDeviceControl gdc = Find<GraphicsDeviceControl>(f);
            f.Frame();
            // The modifier, when given, goes down before the mouse and up only after the last
            // frame, so it is held through the whole press, move and release.
            if (held != Keys.None)
                Raise(gdc, "OnKeyDown", new KeyEventArgs(held));
            // The same point for from and to gives a click; the move event is still raised, with
            // no distance.
            Point a = Screen(from), b = Screen(to);
            Raise(gdc, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, a.X, a.Y, 0));
            // A frame runs after each event, so the press, the move and the release each fall in a
            // frame of their own.
            f.Frame();
            Raise(gdc, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, b.X, b.Y, 0));
            f.Frame();
            Raise(gdc, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, b.X, b.Y, 0));
            f.Frame();
            if (held != Keys.None)
                Raise(gdc, "OnKeyUp", new KeyEventArgs(held));
        }

        /// <summary>Types a value into a property of the grid's object, read by the property's converter.</summary>
        private static void Enter(PropertyGrid grid, string property, string text)
        {
            PropertyDescriptor p = TypeDescriptor.GetProperties(grid.SelectedObject)[property];
            // The text is read by the property's own converter with the invariant culture, so "0,
            // 0, 300, 40" is read as a Rectangle the same way on any machine's locale.
            p.SetValue(grid.SelectedObject, p.Converter.ConvertFromInvariantString(text));
        }

        /// <summary>
        /// Xlib calls, used only by Activate to mark a window active on the X display the tests run
        /// on.
        /// </summary>
        [DllImport("libX11")]
        private static extern IntPtr XOpenDisplay(IntPtr name);
        [DllImport("libX11")]
        private static extern IntPtr XInternAtom(IntPtr display, string name, bool onlyIfExists);
        [DllImport("libX11")]
        private static extern IntPtr XDefaultRootWindow(IntPtr display);
        [DllImport("libX11")]
        private static extern int XChangeProperty(IntPtr display, IntPtr window, IntPtr property, IntPtr type, int format, int mode, ref IntPtr data, int count);
        [DllImport("libX11")]
        private static extern int XCloseDisplay(IntPtr display);

        /// <summary>Stands for the window manager (Xvfb has none): makes the window the active one, where typed keys go.</summary>
        private static void Activate(Form f)
        {
            // A display connection is opened for this one change and closed at its end;
            // IntPtr.Zero opens the default display.
            IntPtr display = XOpenDisplay(IntPtr.Zero);
            // Reading Handle creates the native window if it does not exist yet.
            IntPtr window = f.Handle;
            // Writes the window handle as one 32-bit item into the root window's
            // _NET_ACTIVE_WINDOW property, which is where keyboard input is routed without a
            // window manager.
            XChangeProperty(display, XDefaultRootWindow(display), XInternAtom(display, "_NET_ACTIVE_WINDOW", false), (IntPtr)33, 32, 0, ref window, 1);
            XCloseDisplay(display);
        }

        private static ToMapShape Shape(params float[] xy)
        {
            ToMapShape shape = new ToMapShape();
            // The values are taken in pairs as x, y of successive vertices: Shape(0, 0, 100, 0, 0,
            // 100) gives three vertices. An odd count throws IndexOutOfRangeException on the last
            // pair.
            for (int i = 0; i < xy.Length; i += 2)
                shape.vertex.Add(new ToMapVertex { realpositionFloat = new Vector2(xy[i], xy[i + 1]) });
            return shape;
        }

        /// <summary>Stands for the property grid's editor service: the dialog is "shown" by a callback.</summary>
        private class GridService : ITypeDescriptorContext, IWindowsFormsEditorService
        {
            /// <summary>
            /// The object being edited, handed to the editor as the context's Instance.
            /// </summary>
            public object Instance { get; set; }
            /// <summary>
            /// Must be set before the editor runs: ShowDialog calls it with no null check.
            /// </summary>
            public Func<Form, DialogResult> Dialog;
            public IContainer Container { get { return null; } }
            public PropertyDescriptor PropertyDescriptor { get { return null; } }
            public bool OnComponentChanging() { return true; }
            public void OnComponentChanged() { }
            /// <summary>
            /// Answers only for the editor service, returning itself, so a UITypeEditor that asks
            /// for it gets this object's ShowDialog; any other service is null.
            /// </summary>
            public object GetService(Type t) { return t == typeof(IWindowsFormsEditorService) ? this : null; }
            public void CloseDropDown() { }
            public void DropDownControl(Control control) { }
            public DialogResult ShowDialog(Form dialog) { return Dialog(dialog); }
        }

        [Fact]
        public void Editor_builds_a_level_saves_it_and_opens_it_again()
        {
            using (MainForm f = new MainForm())
            {
                Click(f, "New");
                // The camera is moved before each Add: the reopened level shows each object placed
                // at the camera's position then (the checkpoint at x -300, the trigger at 300
                // before its nudge).
                Camera.Instance.position = Vector2.Zero;
                Click(f, "Platform");
                Click(f, "Polygon shape");
                Camera.Instance.position = new Vector2(300, 0);
                Click(f, "Trigger");
                Camera.Instance.position = new Vector2(-300, 0);
                Click(f, "Checkpoint");

                // Ctrl-click inside the trigger (its box spans y -100..0 in editor space) selects it alone.
                Drag(f, new Vector2(350, -50), new Vector2(350, -50), Keys.ControlKey);
                // Single also proves that the menu added exactly one trigger.
                TriggerGeneric trigger = L.Triggers.Single();
                PropertyGrid grid = Find<PropertyGrid>(f);
                Assert.Equal(new object[] { trigger }, grid.SelectedObjects);

                // D held for five frames nudges it right by one unit a frame.
                GraphicsDeviceControl gdc = Find<GraphicsDeviceControl>(f);
                Raise(gdc, "OnKeyDown", new KeyEventArgs(Keys.D));
                for (int i = 0; i < 5; i++)
                    f.Frame();
                Raise(gdc, "OnKeyUp", new KeyEventArgs(Keys.D));
                // Set straight through the descriptor with a string, without a converter, since
                // name takes text as it is.
                TypeDescriptor.GetProperties(grid.SelectedObject)["name"].SetValue(grid.SelectedObject, "door");

                string path = Temp("level");
                f.SaveLevel(path);
                Click(f, "New");
                // New leaves no selectable element, so everything after OpenLevel comes from the
                // file.
                Assert.Empty(L.getElementsAsSelectables());
                f.OpenLevel(path);
                f.Frame();

                Assert.Equal(new Rectangle(0, 0, 200, 20), L.Rectangles.Single().primitive);
                Assert.Equal(new Vector2(100, 0), L.Shape.Single().vertex[0].realpositionFloat);
                // The trigger was added at x 300; five frames of D at one unit a frame give 305.
                Assert.Equal(new Rectangle(305, 0, 100, 100), L.Triggers.Single().primitive);
                Assert.Equal("door", L.Triggers.Single().name);
                Assert.Equal(new Rectangle(-300, 0, 64, 64), L.checkpoints.Single().primitive);
                File.Delete(path);
            }
        }

        [Fact]
        public void Editor_imports_deletes_duplicates_flips_tessellates_and_splits()
        {
            ListSaveData other = new ListSaveData();
            other.Rectangles.Add(new Plateforme(10, 10, 50, 20));
            other.particules.Add(new EditorParticule());
            other.Drafts.Add(new draftsEditor(false));
            other.Drafts[0].NodeList.Add(new draftNodeEditor(new Rectangle(5, 5, 0, 0)));
            string path = Temp("import");
            XmlSerializable.SaveToFile(other, path);
            using (MainForm f = new MainForm())
            {
                Click(f, "New");
                Camera.Instance.position = Vector2.Zero;
                Click(f, "Platform");
                f.ImportLevel(path, new Vector2(-100, -200));
                // Import subtracts the offset: the imported platform at (10, 10) lands at (10 +
                // 100, 10 + 200). It is index 1 because the menu's platform comes first.
                Assert.Equal(new Vector2(110, 210), L.Rectangles[1].position);
                // The particle's default position (0, 0) with the same offset gives (100, 200),
                // and the draft node at (5, 5) gives (105, 205).
                Assert.Equal(new Vector2(100, 200), L.particules.Single().position);
                Assert.Equal(new Vector2(105, 205), L.Drafts.Single().NodeList[0].position);

                Click(f, "Duplicate");
                // The platform at the origin is still the selection; its copy lands 20 units on in
                // each axis. Delete then removes the origin platform, leaving the copy and the
                // imported one.
                Assert.Equal(new Vector2(20, 20), L.Rectangles[2].position);
                Click(f, "Delete");
                Assert.Equal(2, L.Rectangles.Count);
                Assert.DoesNotContain(L.Rectangles, p => p.position == Vector2.Zero);

                Click(f, "Background");
                Click(f, "Flip");
                Assert.Equal(Direction.LEFT, L.Backgrounds.Single().m_direction);

                // An L-shaped polygon is concave: tessellating replaces it by convex pieces.
                L.Shape.Add(Shape(0, 0, 0, 200, 200, 200, 200, 100, 100, 100, 100, 0));
                // The new shape is made the only selection by hand and a frame runs, so Tessellate
                // acts on it alone.
                EditorUpdater.Instance.ClearSelection();
                L.Shape[0].isSelected = true;
                f.Frame();
                Click(f, "Tessellate");
                Assert.True(L.Shape.Count > 1);
                // -1 from checkValidity means a valid shape, as the winding test below shows.
                Assert.All(L.Shape, s => Assert.Equal(-1, s.checkValidity()));

                // Ctrl-click on one corner of a square, then Split: two triangles.
                Click(f, "New");
                Click(f, "Polygon shape");
                // The camera is still at the origin, so the new polygon has a corner at (100, 0),
                // as in the first test.
                Drag(f, new Vector2(100, 0), new Vector2(100, 0), Keys.ControlKey);
                Click(f, "Split");
                Assert.Equal(2, L.Shape.Count);
                Assert.All(L.Shape, s => Assert.Equal(3, s.vertex.Count));
            }
            // Deleted after the form is disposed; the import file was written before the form was
            // made.
            File.Delete(path);
        }

        [Fact]
        public void Editor_colour_picker_tints_the_object_and_its_memos_come_back_on_next_start()
        {
            // The colour memos live in this file beside the application; it is deleted at the end
            // so that later runs do not start with this test's memo.
            string memos = PathManager.GetAppPath("userConfig\\unserconfig.xml");
            using (MainForm f = new MainForm())
            {
                Click(f, "Background");
                Background background = L.Backgrounds.Single();
                // The grid's selected object is what the editor works on; the colour is checked on
                // the background itself.
                object target = Find<PropertyGrid>(f).SelectedObject;
                PropertyDescriptor teinte = TypeDescriptor.GetProperties(target)["m_teinte"];
                UITypeEditor editor = (UITypeEditor)teinte.GetEditor(typeof(UITypeEditor));
                Assert.IsType<ToMapColorPickerUIEditor>(editor);

                // The dialog "shows": a click on the palette (band 1, halfway) picks yellow-green.
                GridService grid = new GridService { Instance = target };
                grid.Dialog = dialog =>
                {
                    // The click point is in the palette panel's own pixels.
                    Raise(Find<Panel>(dialog, "panel3"), "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 39, 0, 0));
                    return DialogResult.OK;
                };
                object picked = editor.EditValue(grid, grid, teinte.GetValue(target));
                // The colour is already on the background before EditValue's result is set back;
                // setting it then keeps it.
                Assert.Equal(new Color(127, 255, 0, 255), background.teinte);
                teinte.SetValue(target, picked);
                Assert.Equal(new Color(127, 255, 0, 255), background.teinte);

                ToMapColorPicker picker = ToMapColorPicker.Instance;
                // A right click on the first memo panel stores the current colour there; okAndSave
                // then writes the memos out.
                Raise(Find<Panel>(picker, "memo0"), "OnMouseClick", new MouseEventArgs(MouseButtons.Right, 1, 1, 1, 0));
                Raise(Find<Button>(picker, "okAndSave"), "OnClick", EventArgs.Empty);
                // A new picker through its non-public constructor reads the memos back, as the
                // editor does on its next start.
                using (ToMapColorPicker next = (ToMapColorPicker)Activator.CreateInstance(typeof(ToMapColorPicker), true))
                {
                    Assert.Equal(System.Drawing.Color.FromArgb(255, 127, 255, 0).ToArgb(), Find<Panel>(next, "memo0").BackColor.ToArgb());
                }
                picker.Dispose();
                // The picker is a static instance: clearing s_instance after disposing it makes
                // the next test build a fresh one.
                typeof(ToMapColorPicker).GetField("s_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            }
            File.Delete(memos);
        }

        [Fact]
        public void Editor_opens_a_malformed_level_as_an_empty_level()
        {
            string path = Temp("malformed");
            // The XML is cut off after the first open Plateforme element.
            File.WriteAllText(path, "<ListSaveData><Rectangles><Plateforme>");
            using (MainForm f = new MainForm())
            {
                // A platform is added first, so an empty result shows that the loaded level
                // replaced it rather than adding to it.
                Click(f, "Platform");
                f.OpenLevel(path);
                f.Frame();
                Assert.Empty(L.getElementsAsSelectables());
            }
            File.Delete(path);
        }

        [Fact]
        public void Level_xml_keeps_each_kind_and_its_settings()
        {
            ListSaveData lsd = new ListSaveData();
            // A Rope stored in the Rectangles list: the check below shows the XML keeps the
            // subclass, not only the list's element type.
            lsd.Rectangles.Add(new Rope(5, 6, 70, 5) { rotation = 0.5f });
            lsd.Backgrounds.Add(new Background { primitive = new Rectangle(1, 2, 30, 40), teinte = new Color(10, 20, 30, 40), m_scrollSpeed = 0.5f });
            lsd.Triggers.Add(new TriggerGeneric(new Rectangle(7, 8, 9, 10)) { m_Type = TriggerType.HIT_ZONE, Tag = "boss" });
            lsd.Shape.Add(Shape(100, 0, 0, -100, -100, 0));
            draftsEditor draft = new draftsEditor(false);
            draft.NodeList.Add(new draftNodeEditor(new Rectangle(3, 4, 0, 0)) { m_speed = 2 });
            lsd.Drafts.Add(draft);
            checkpointEditor checkpoint = new checkpointEditor();
            checkpoint.exitList.Add(new ExitCheckpoint { direction = Vector2.UnitX, IdConcierge = 4 });
            lsd.checkpoints.Add(checkpoint);

            // A round trip through a string only; no file is written.
            ListSaveData back = XmlSerializable.LoadFromString<ListSaveData>(XmlSerializable.SaveToString(lsd));

            Assert.IsType<Rope>(back.Rectangles.Single());
            Assert.Equal(0.5f, back.Rectangles[0].rotation);
            Assert.Equal(new Color(10, 20, 30, 40), back.Backgrounds.Single().teinte);
            Assert.Equal(0.5f, back.Backgrounds[0].m_scrollSpeed);
            Assert.Equal("boss", back.Triggers.Single().Tag);
            Assert.Equal(new Rectangle(7, 8, 9, 10), back.Triggers[0].primitive);
            Assert.Equal(new[] { new Vector2(100, 0), new Vector2(0, -100), new Vector2(-100, 0) }, back.Shape.Single().vertex.Select(v => v.realpositionFloat));
            Assert.Equal(2, back.Drafts.Single().NodeList.Single().m_speed);
            Assert.Equal(4, back.checkpoints.Single().exitList.Single().IdConcierge);
        }

        [Fact]
        public void Polygon_winding_is_checked_and_solved_and_tessellation_gives_triangles()
        {
            ToMapShape square = Shape(100, 0, 0, -100, -100, 0, 0, 100);
            // Clockwise order in these coordinates gives -1; the reversed order is reported and
            // isValid turns false.
            Assert.Equal(-1, square.checkValidity());
            square.vertex.Reverse();
            Assert.NotEqual(-1, square.checkValidity());
            Assert.False(square.isValid);

            ToMapShape triangle = Shape(0, 0, 100, 0, 0, 100);
            Assert.NotEqual(-1, triangle.checkValidity());
            // Solve3points turns the triangle's order so that checkValidity returns -1.
            triangle.Solve3points();
            Assert.Equal(-1, triangle.checkValidity());

            // Concave: the inner corner is reported; ear clipping gives n - 2 triangles.
            ToMapShape ell = Shape(0, 0, 0, 200, 200, 200, 200, 100, 100, 100, 100, 0);
            // The six vertices run (0, 0), (0, 200), (200, 200), (200, 100), (100, 100), (100, 0);
            // index 4 is (100, 100), the inner corner.
            Assert.Equal(4, ell.checkValidity());
            ell.computeTesselation();
            // Six vertices give 6 - 2 = 4 triangles of three points, 12 in all.
            Assert.Equal(4 * 3, ell.m_trianglePts.Count);
        }

        [Fact]
        public void Selection_by_box_keeps_whole_objects_and_a_ctrl_click_selects_only_the_hit_one()
        {
            using (MainForm f = new MainForm())
            {
                Click(f, "New");
                Camera.Instance.position = Vector2.Zero;
                L.Triggers.Add(new TriggerGeneric(new Rectangle(0, 100, 100, 100)));
                L.Triggers.Add(new TriggerGeneric(new Rectangle(150, 100, 100, 100)));
                L.Triggers.Add(new TriggerGeneric(new Rectangle(50, 150, 100, 100)));

                // The box holds the first trigger whole and only part of the third.
                Drag(f, new Vector2(-10, -10), new Vector2(120, 110), Keys.ControlKey);
                Assert.Equal(new[] { true, false, false }, L.Triggers.Select(t => t.isSelected));

                // Where the first and third overlap a click takes one object only.
                Drag(f, new Vector2(75, 90), new Vector2(75, 90), Keys.ControlKey);
                // The click is in the overlap of the first and third triggers, yet exactly one is
                // selected.
                Assert.Equal(1, L.Triggers.Count(t => t.isSelected));
                Drag(f, new Vector2(200, 50), new Vector2(200, 50), Keys.ControlKey);
                Assert.Equal(new[] { false, true, false }, L.Triggers.Select(t => t.isSelected));
                // The editor's own selection list holds the second trigger alone, matching the
                // flags.
                Assert.Equal(new[] { L.Triggers[1] }, EditorUpdater.Instance.m_SelectedObject);
            }
        }

        [Fact]
        public void Platform_is_resized_by_typing_its_size_and_selected_where_it_is_drawn()
        {
            using (MainForm f = new MainForm())
            {
                Click(f, "New");
                Camera.Instance.position = Vector2.Zero;
                Click(f, "Platform");
                Plateforme platform = L.Rectangles.Single();
                PropertyGrid grid = Find<PropertyGrid>(f);
                // The default size, read back through the converter used by the grid.
                Assert.Equal("0, 0, 200, 20", TypeDescriptor.GetProperties(platform)["primitive"].Converter.ConvertToInvariantString(platform.primitive));
                Enter(grid, "primitive", "0, 0, 300, 40");
                // Setting the position moves the platform and keeps the size typed before.
                Enter(grid, "realpositionFloat", "10, 5");
                Assert.Equal(new Rectangle(10, 5, 300, 40), platform.primitive);

                // It is drawn over y -35..5: a Ctrl box around that selects it, and so does a Ctrl click
                // inside it, but not one below it.
                Drag(f, new Vector2(0, -40), new Vector2(320, 10), Keys.ControlKey);
                Assert.True(platform.isSelected);
                // A Ctrl click on an empty place clears the selection.
                Drag(f, new Vector2(100, 20), new Vector2(100, 20), Keys.ControlKey);
                Assert.False(platform.isSelected);
                Drag(f, new Vector2(100, -20), new Vector2(100, -20), Keys.ControlKey);
                Assert.True(platform.isSelected);
            }
        }

        [Fact]
        public void Ctrl_D_duplicates_after_a_click_in_the_render_area()
        {
            using (MainForm f = new MainForm())
            {
                Click(f, "New");
                Camera.Instance.position = Vector2.Zero;
                Click(f, "Platform");
                // Application.Run starts a real message loop, so the typed keys go through the
                // window's own key handling; the input is sent from the Shown handler and Run
                // returns when the form closes.
                f.Shown += new EventHandler(ClickThenCtrlD);
                Application.Run(f);
                Assert.Equal(2, L.Rectangles.Count);
                // The copy lands 20 units on from the platform at the origin, as with the menu's
                // Duplicate.
                Assert.Equal(new Vector2(20, 20), L.Rectangles[1].position);
            }
        }

        /// <summary>
        /// In the running editor: a click on an empty place of the render area, then Ctrl+D typed,
        /// then the window closes.
        /// </summary>
        private static void ClickThenCtrlD(object sender, EventArgs e)
        {
            MainForm f = (MainForm)sender;
            // Without an active window the keys sent below would not reach this form.
            Activate(f);
            // A plain click on an empty place, with no modifier.
            Drag(f, new Vector2(300, 200), new Vector2(300, 200));
            SendKeys.Send("^d");
            // Posted to the message loop rather than called here, so the form closes only after
            // this handler returns.
            f.BeginInvoke(new MethodInvoker(f.Close));
        }

        [Fact]
        public void Breakable_and_button_are_placed_at_their_sprites_size()
        {
            using (MainForm f = new MainForm())
            {
                Click(f, "New");
                // Camera y -50 gives primitive y 50, the same flip of Y as in Screen.
                Camera.Instance.position = new Vector2(100, -50);
                Click(f, "Breakable");
                Click(f, "Button");
                Assert.Equal(new Rectangle(100, 50, 64, 64), L.breakables.Single().primitive);
                Assert.Equal(new Rectangle(100, 50, 64, 64), L.Buttons.Single().primitive);
            }
        }

        [Fact]
        public void Draft_is_named_in_the_grid_given_a_third_node_and_the_saved_level_loads_in_the_game()
        {
            const int LevelId = 55;
            // Saved among the game's levels under id 55, so GameHarness.Start(55) loads it; the
            // file is deleted at the end.
            string path = PathManager.GetContentPath("Levels\\level" + LevelId + ".xml");
            using (MainForm f = new MainForm())
            {
                Click(f, "New");
                Camera.Instance.position = Vector2.Zero;
                PropertyGrid grid = Find<PropertyGrid>(f);
                Click(f, "Platform");
                Enter(grid, "primitive", "0, 200, 300, 40");
                Camera.Instance.position = new Vector2(-300, 0);
                Click(f, "Breakable");
                Enter(grid, "name", "crate");

                // Nodes at (0, 0) and (0, -100). A click on the mark drawn on the first node picks the draft.
                Camera.Instance.position = Vector2.Zero;
                Click(f, "Wind current");
                draftsEditor draft = L.Drafts.Single();
                // A Ctrl click on an empty place first clears the selection, then a plain click at
                // (25, -25) picks the draft by its mark.
                Drag(f, new Vector2(300, 300), new Vector2(300, 300), Keys.ControlKey);
                Drag(f, new Vector2(25, -25), new Vector2(25, -25));
                Assert.Equal(new object[] { draft }, grid.SelectedObjects);
                Enter(grid, "name", "windy");
                Enter(grid, "Activable", "False");

                // A click on the last node, then Add node: a third node 100 units on.
                Drag(f, new Vector2(300, 300), new Vector2(300, 300), Keys.ControlKey);
                // The second node is at (0, -100); a click near it selects that node rather than
                // the draft.
                Drag(f, new Vector2(5, -105), new Vector2(5, -105));
                Assert.Equal(new object[] { draft.NodeList[1] }, grid.SelectedObjects);
                Click(f, "Add node");
                // The third node follows the step from the first node to the second, 100 units up
                // again.
                Assert.Equal(new Vector2(0, -200), draft.NodeList[2].realpositionFloat);
                f.SaveLevel(path);
            }

            using (DrateLin.Game game = GameHarness.Start(LevelId))
            {
                DrateLin.Controller.Draft wind = game.LevelContainer.getDraftByName("windy");
                Assert.Equal(3, wind.m_draftEditor.NodeList.Count);
                Assert.Equal(8, wind.m_Catmulnode.Count);
                Assert.False(wind.m_Activable);
                // The breakable was added with the camera at x -300 and keeps its sprite size of
                // 64.
                Assert.Equal(new Rectangle(-300, 0, 64, 64), game.LevelContainer.getObjectByName("crate").po.primitive);
                ToMapShape ground = game.LevelContainer.m_shape.Keys.Single();
                // The platform 0, 200, 300, 40 becomes a ground shape with Y negated: its corners
                // read y -160 and -200, and the first and third vertices sit at x 0 and 300.
                Assert.Equal(new Vector2(0, -160), ground.vertex[0].realpositionFloat);
                Assert.Equal(new Vector2(300, -200), ground.vertex[2].realpositionFloat);
            }
            File.Delete(path);
        }
    }
}
