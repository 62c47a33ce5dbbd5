// Stand-in for XNA 3.1 (Game, its window and loop, GraphicsDeviceManager), written for this project.
// The window is a WinForms Form; the loop runs Update/Draw at a fixed step of 1/60 s.
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework
{
    public class GameTime
    {
        private readonly TimeSpan m_totalGameTime;
        private readonly TimeSpan m_elapsedGameTime;

        public GameTime(TimeSpan totalGameTime, TimeSpan elapsedGameTime)
        {
            m_totalGameTime = totalGameTime;
            m_elapsedGameTime = elapsedGameTime;
        }

        public TimeSpan TotalGameTime { get { return m_totalGameTime; } }
        public TimeSpan ElapsedGameTime { get { return m_elapsedGameTime; } }
    }

    public class GameWindow
    {
        private string m_title = "";
        private Form m_form;

        public string Title
        {
            get { return m_title; }
            set
            {
                m_title = value;
                if (m_form != null)
                {
                    m_form.Text = value;
                }
            }
        }

        /// <summary>The form's handle (Control.FromHandle gives the form back).</summary>
        public IntPtr Handle
        {
            get { return Form.Handle; }
        }

        internal Form Form
        {
            get
            {
                if (m_form == null)
                {
                    m_form = new Form();
                    m_form.Text = m_title;
                }
                return m_form;
            }
        }

        internal void Close()
        {
            if (m_form != null)
            {
                m_form.Close();
                m_form.Dispose();
                m_form = null;
            }
        }
    }

    public class GraphicsDeviceInformation
    {
        public PresentationParameters PresentationParameters { get; set; }
    }

    public class PreparingDeviceSettingsEventArgs : EventArgs
    {
        private readonly GraphicsDeviceInformation m_graphicsDeviceInformation;

        public PreparingDeviceSettingsEventArgs(GraphicsDeviceInformation graphicsDeviceInformation)
        {
            m_graphicsDeviceInformation = graphicsDeviceInformation;
        }

        public GraphicsDeviceInformation GraphicsDeviceInformation
        {
            get { return m_graphicsDeviceInformation; }
        }
    }

    public class GraphicsDeviceManager
    {
        private readonly Game m_game;
        private GraphicsDevice m_graphicsDevice;

        public GraphicsDeviceManager(Game game)
        {
            m_game = game;
            game.m_graphicsDeviceManager = this;
            PreferredBackBufferWidth = 800;
            PreferredBackBufferHeight = 600;
        }

        public event EventHandler<PreparingDeviceSettingsEventArgs> PreparingDeviceSettings;

        public GraphicsDevice GraphicsDevice { get { return m_graphicsDevice; } }
        public bool IsFullScreen { get; set; }
        public int PreferredBackBufferWidth { get; set; }
        public int PreferredBackBufferHeight { get; set; }
        public bool SynchronizeWithVerticalRetrace { get; set; }
        public ShaderProfile MinimumPixelShaderProfile { get; set; }
        public ShaderProfile MinimumVertexShaderProfile { get; set; }

        /// <summary>Gives the device and the window the preferred back buffer size.</summary>
        public void ApplyChanges()
        {
            if (m_graphicsDevice != null)
            {
                PresentationParameters pp = m_graphicsDevice.PresentationParameters;
                pp.BackBufferWidth = PreferredBackBufferWidth;
                pp.BackBufferHeight = PreferredBackBufferHeight;
                // Full screen is only recorded: the window is just resized and keeps its border,
                // where XNA switches the display.
                pp.IsFullScreen = IsFullScreen;
                m_game.Window.Form.ClientSize = new System.Drawing.Size(pp.BackBufferWidth, pp.BackBufferHeight);
            }
        }

        public void ToggleFullScreen()
        {
            IsFullScreen = !IsFullScreen;
            ApplyChanges();
        }

        internal void CreateDevice(IntPtr windowHandle)
        {
            PresentationParameters pp = new PresentationParameters();
            pp.BackBufferWidth = PreferredBackBufferWidth;
            pp.BackBufferHeight = PreferredBackBufferHeight;
            pp.IsFullScreen = IsFullScreen;
            GraphicsDeviceInformation info = new GraphicsDeviceInformation();
            info.PresentationParameters = pp;
            if (PreparingDeviceSettings != null)
            {
                PreparingDeviceSettings(this, new PreparingDeviceSettingsEventArgs(info));
            }
            m_graphicsDevice = new GraphicsDevice(GraphicsAdapter.DefaultAdapter, DeviceType.Hardware, windowHandle, info.PresentationParameters);
        }
    }

    public class Game : IDisposable
    {
        private static readonly TimeSpan s_step = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);
        internal GraphicsDeviceManager m_graphicsDeviceManager;
        private readonly GameWindow m_window = new GameWindow();
        private readonly ContentManager m_content = new ContentManager();
        private TimeSpan m_totalGameTime;
        private bool m_started;
        private bool m_exit;
        private bool m_closed;

        public GameWindow Window { get { return m_window; } }
        public ContentManager Content { get { return m_content; } }
        public bool IsMouseVisible { get; set; }
        /// <summary>
        /// Not read in this stub: Run always advances game time by one fixed step per frame, where
        /// XNA with this false passes the real elapsed time.
        /// </summary>
        public bool IsFixedTimeStep { get; set; }

        public GraphicsDevice GraphicsDevice
        {
            get { return m_graphicsDeviceManager != null ? m_graphicsDeviceManager.GraphicsDevice : null; }
        }

        /// <summary>Sets up, then runs frames at the fixed step until Exit() or the window closes.</summary>
        public void Run()
        {
            StartUp();
            Stopwatch clock = Stopwatch.StartNew();
            long frames = 0;
            while (!m_exit && !m_closed)
            {
                Tick();
                frames++;
                // Frames are paced against the total time since start, not against the last frame.
                // After 3 frames the target is 3 × 166666 ticks, about 50 ms, so at 40 ms on the
                // clock the loop sleeps 10 ms. A late frame only skips the sleep, where XNA would
                // run extra Updates to catch up.
                TimeSpan wait = TimeSpan.FromTicks(frames * s_step.Ticks) - clock.Elapsed;
                if (wait > TimeSpan.Zero)
                {
                    Thread.Sleep(wait);
                }
            }
            EndRun();
        }

        /// <summary>XNA 4.0's name: sets up on the first call, then runs exactly one frame.</summary>
        public void RunOneFrame()
        {
            // Unlike Run, this checks neither Exit nor a closed window, and it never calls EndRun.
            StartUp();
            Tick();
        }

        public void Exit()
        {
            m_exit = true;
        }

        protected virtual void Initialize()
        {
            LoadContent();
        }

        protected virtual void LoadContent()
        {
        }

        protected virtual void Update(GameTime gameTime)
        {
        }

        protected virtual void Draw(GameTime gameTime)
        {
        }

        protected virtual void EndDraw()
        {
        }

        protected virtual void EndRun()
        {
        }

        protected virtual void OnActivated(object sender, EventArgs args)
        {
        }

        protected virtual void OnDeactivated(object sender, EventArgs args)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_window.Close();
                if (GraphicsDevice != null)
                {
                    GraphicsDevice.Dispose();
                }
            }
        }

        private void StartUp()
        {
            if (m_started)
            {
                return;
            }
            m_started = true;
            Form form = m_window.Form;
            form.Text = m_window.Title;
            Keyboard.AttachTo(form);
            Mouse.AttachTo(form);
            form.Activated += new EventHandler(form_Activated);
            form.Deactivate += new EventHandler(form_Deactivate);
            form.FormClosed += new FormClosedEventHandler(form_FormClosed);
            int width = 800;
            int height = 600;
            if (m_graphicsDeviceManager != null)
            {
                m_graphicsDeviceManager.CreateDevice(form.Handle);
                width = m_graphicsDeviceManager.PreferredBackBufferWidth;
                height = m_graphicsDeviceManager.PreferredBackBufferHeight;
            }
            form.ClientSize = new System.Drawing.Size(width, height);
            form.Show();
            Initialize();
        }

        private void form_Activated(object sender, EventArgs e)
        {
            OnActivated(this, e);
        }

        private void form_Deactivate(object sender, EventArgs e)
        {
            OnDeactivated(this, e);
        }

        private void form_FormClosed(object sender, FormClosedEventArgs e)
        {
            m_closed = true;
        }

        private void Tick()
        {
            // Pumps the form's messages, which is how activation, input and FormClosed reach this
            // class between frames.
            Application.DoEvents();
            m_totalGameTime += s_step;
            GameTime gameTime = new GameTime(m_totalGameTime, s_step);
            Update(gameTime);
            Draw(gameTime);
            EndDraw();
        }
    }
}
