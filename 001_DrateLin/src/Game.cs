/*
 * Runs the game as an XNA Game subclass: the constructor reads the active save slot's settings and
 * sizes the back buffer, Initialize builds the subsystems in dependency order and starts the first
 * level, and Update and Draw drive them each frame according to GameContext.GameState. Level
 * changes are deferred: NextLevel only records the target and raises a flag, and the next Update
 * clears every subsystem and asks LevelContainer to load. After that the state moves from
 * LOADING_GAME to LOADING_ENDED, GAME or VIDEO. Progress comes from a per-slot binary save file
 * with a backup fallback, and settings come from Config.xml in the same slot folder. Leaderboard,
 * score and achievement calls are forwarded to the Steam wrapper, and leaderboard results are
 * shaped into fixed seven-row tables.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using ScaleformNet;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using ToMapEditor.Tools;
using ToMapEditor.Selectable;
using ToMapEditor.Selectable.Physicobject;
using Box2D.XNA;

using DrateLin.Engine.ToMapParticule;
using DrateLin.Engine;
using DrateLin.Engine.Sound;
using DrateLin.Engine.Background;
using DrateLin.Engine.Script;
using DrateLin.Engine.Effect;
using DrateLin.Engine.UI;
using DrateLin.Actor;
using DrateLin.Actor.Players;
using DrateLin.Controller;

using System.Collections;
using System.Threading;
using SteamNet;
using DrateLin.Forms;


namespace DrateLin
{
    /// <summary>
    /// Owns one instance of each subsystem and hands them out through read-only properties, so
    /// objects built with this Game can reach one another. Those properties return null until
    /// Initialize has run.
    /// </summary>
    public class Game : Microsoft.Xna.Framework.Game
    {
        public GraphicsDeviceManager m_graphicsDeviceManager;
        /// <summary>
        /// Shown in the constructor so something is on screen while the device and content are
        /// prepared; Initialize hides it once the first level has been requested.
        /// </summary>
        private static System.Windows.Forms.Form loadingForm = null;
        private Input m_inputs;
        /// <summary>
        /// Set by NextLevel and consumed at the top of the next Update, which runs GoToNextLevel on
        /// m_nextLevelId and skips the rest of that frame.
        /// </summary>
        private bool m_needChangeLevel;
        private int m_nextLevelId;

        // Subsystems
        private PhysicEngine m_physicEngine;
        private RenderManager m_renderManager;
        private AudioEngine m_audioEngine;
        private ControlerManager m_controlerManager;
        private UIManager m_uiManager;
        private LevelContainer m_levelContainer;
        private ParticleManager m_particleManager;
        private ScriptManager m_scriptManager;
        private TextureManager m_textureManager;
        private VideoManager m_videoManager;
        private GameSaveData m_gameSaveData;
        private GameContext m_gameContext;
        private backgroundManager m_backgroundManager;
        private GameCamera m_camera;
        private EffectManager m_effectManager;

        /// <summary>
        /// Holds the first fatal error message; see the setter for why later messages don't open a
        /// dialog.
        /// </summary>
        private string m_errorString;
        private LevelLoader m_levelloader;

        //debug datas
        public float m_FPS { get; set; }
        /// <summary>
        /// The update times are copied from the "Update" stats task at the end of each non-loading
        /// Update, and the draw times from the "draw" task at the end of Draw.
        /// </summary>
        public float m_updateTime { get; set; }
        public float m_updateTimeAverage { get; set; }
        public float m_DrawTime { get; set; }
        public float m_DrawTimeAverage { get; set; }

        /// <summary>
        /// Any assignment ends the game: the setter logs the value and calls Exit. A dialog appears
        /// only for the first error, so checkCompatibility failing on both shader checks shows one
        /// box, while m_errorString keeps the last message.
        /// </summary>
        public string ErrorString
        {
            get
            {
                return m_errorString;
            }
            set
            {
                //Only show the message if there is no prior error
                if (String.IsNullOrEmpty(m_errorString))
                {
                    System.Windows.Forms.MessageBox.Show(value);
                }
                m_errorString = value;
                Console.WriteLine("ErrorString : " + value);
                this.Exit();
            }
        }

        #region getAccessor
        public Input Inputs
        {
            get { return m_inputs; }
        }

        public PhysicEngine PhysicEngine
        {
            get { return m_physicEngine; }
        }

        public RenderManager RenderManager
        {
            get { return m_renderManager; }
        }

        public AudioEngine AudioEngine
        {
            get { return m_audioEngine; }
        }

        public ControlerManager ControlerManager
        {
            get { return m_controlerManager; }
        }

        public UIManager UiManager
        {
            get { return m_uiManager; }
        }

        public LevelContainer LevelContainer
        {
            get { return m_levelContainer; }
        }

        public LevelLoader levelLoader
        {
            get { return m_levelloader; }
        }

        public ParticleManager ParticleManager
        {
            get { return m_particleManager; }
        }

        public GameCamera Camera
        {
            get { return m_camera; }
        }

        public EffectManager EffectManager
        {
            get { return m_effectManager; }
        }

        public ScriptManager ScriptManager
        {
            get { return m_scriptManager; }
        }

        public TextureManager TextureManager
        {
            get { return m_textureManager; }
        }

        public VideoManager VideoManager
        {
            get { return m_videoManager; }
        }

        public GameSaveData GameSaveData { get { return m_gameSaveData; } }
        public GameContext GameContext { get { return m_gameContext; } }

        public backgroundManager BackgroundManager { get { return m_backgroundManager; } }

        #endregion

        /// <summary>
        /// Starts as defaults and is replaced in the constructor. ToggleFullScreen, setConfig and
        /// RewriteConfig change it in memory, and only saveConfig (or RewriteConfig's direct file
        /// edit) writes it back to the slot's Config.xml.
        /// </summary>
        private GameConfig m_config = new GameConfig();

        /// <summary>
        /// Reference size used before CalculateBestWidthHeight runs; 1280 also serves as the base
        /// width that m_actualRatio is measured against.
        /// </summary>
        private int m_preferredWidth = 1280;
        private int m_preferredHeight = 720;

        /// <summary>
        /// Initialize overwrites m_levelId with 75 before the first GoToNextLevel, which then
        /// copies 75 into m_previousLevel. The 75/75 pair is what Update checks to show the main
        /// menu as the game opens.
        /// </summary>
        public int m_levelId = 73;
        public int m_previousLevel = 70;

        /// <summary>
        /// One-second window for the FPS counter: Draw increments frameCount, and Update publishes
        /// and resets it once at least ts has passed since lastDT.
        /// </summary>
        TimeSpan ts = TimeSpan.FromSeconds(1);
        DateTime lastDT = DateTime.Now;
        int frameCount = 0;

        public int PreferredWidth { get { return m_preferredWidth; } }
        public int PreferredHeight { get { return m_preferredHeight; } }

        /// <summary>
        /// Preferred back-buffer width divided by 1280, so a 1024-pixel-wide buffer gives 0.8; it
        /// is handed to GameContext and GameCamera.
        /// </summary>
        private float m_actualRatio;

        public float ActualRatio { get { return m_actualRatio; } }

        /// <summary>
        /// Work here runs before any GraphicsDevice exists, so it only reads settings and
        /// configures the GraphicsDeviceManager; everything that needs the device waits for
        /// Initialize.
        /// </summary>
        public Game()
        {
            // Must run before the config is read so the slot folder has a Config.xml.
            checkFilesDataValiditie();
            loadingForm = new startingForm();
            loadingForm.Show();

            Content.RootDirectory = PathManager.ContentPath;

            Window.Title = "Flyn";
            IsMouseVisible = false;

            // A launcher slot of 0 is treated as slot 1; checkFilesDataValiditie and Initialize
            // apply the same mapping.
            int activeSlotSave = Launcher.m_slot;
            if (activeSlotSave == 0)
            {
                activeSlotSave = 1;
            }


            // Config.xml is only deserialized when the slot already has a saveFile.dat. For a slot
            // with no save the in-memory config stays at GameConfig defaults.
            if (!File.Exists(PathManager.GetContentPath("Config\\slot" + activeSlotSave+ "\\saveFile.dat")))
            {
                m_config = new GameConfig();
            }

            else
            {
                m_config = XmlSerializable.LoadFromFile<GameConfig>(PathManager.GetContentPath("Config\\slot" + activeSlotSave + "\\Config.xml"));
            }
          
            m_graphicsDeviceManager = new GraphicsDeviceManager(this);

            // With a fixed time step Update runs at a steady rate, and the per-frame rates below
            // (camera delta, vision transition) are computed from ElapsedGameTime.
            IsFixedTimeStep = true;
          
            m_graphicsDeviceManager.SynchronizeWithVerticalRetrace = m_config.VSync;

            // No device exists yet, so this sizes from the default adapter's current display mode.
            // m_camera is still null, so only the fields are set here.
            CalculateBestWidthHeight();

            m_graphicsDeviceManager.PreferredBackBufferWidth = PreferredWidth;
            m_graphicsDeviceManager.PreferredBackBufferHeight = PreferredHeight;        

            // checkCompatibility repeats this shader-model requirement on the created device and
            // exits with a message when it isn't met.
            m_graphicsDeviceManager.MinimumPixelShaderProfile = ShaderProfile.PS_3_0;
            m_graphicsDeviceManager.MinimumVertexShaderProfile = ShaderProfile.VS_3_0;

            // The game always starts windowed; Initialize switches to full screen afterwards when
            // the config asks, because ToggleFullScreen reads GraphicsDevice.DisplayMode.
            m_graphicsDeviceManager.IsFullScreen = false;
            // The handler reapplies the preferred size every time the manager prepares device
            // settings, including after ApplyChanges and full-screen toggles.
            m_graphicsDeviceManager.PreparingDeviceSettings += new EventHandler<PreparingDeviceSettingsEventArgs>(graphics_PreparingDeviceSettings);
        }

        /// <summary>
        /// Writes a default Config.xml for the active slot when none exists, so the rest of the
        /// game can assume the file is present.
        /// </summary>
        private void checkFilesDataValiditie()
        {
            int activeSlotSave = Launcher.m_slot;
            if (activeSlotSave == 0)
            {
                activeSlotSave = 1;
            }



            if (!File.Exists(PathManager.GetContentPath("Config\\slot" + activeSlotSave + "\\Config.xml")))
            {
                GameConfig NewConfig = new GameConfig();
                XmlSerializable.SaveToFile(NewConfig, PathManager.GetContentPath("Config\\slot" + activeSlotSave + "\\Config.xml"));
            }
        }
       

        /// <summary>
        /// Fits a 16:9 size inside the display, capped at 1280x720 scaled by ResolutionRatio.
        /// Example with ratio 1: a 2560x1080 display is wider than 16:9, width becomes 1920, and
        /// height 1080 exceeds 720, giving 1280x720. A 1024x768 display is narrower, height becomes
        /// 576, and width 1024 does not exceed 1280, giving 1024x576 and an actual ratio of 0.8.
        /// </summary>
        private void CalculateBestWidthHeight()
        {
            DisplayMode displayMode = GraphicsDevice != null ? GraphicsDevice.DisplayMode : GraphicsAdapter.DefaultAdapter.CurrentDisplayMode;

            float defWidth = 16f / 9f;

            int width = displayMode.Width;
            int height = displayMode.Height;

            int baseWidth = (int)(1280 * m_config.ResolutionRatio);
            int baseHeight = (int)(720 * m_config.ResolutionRatio);

            // Displays wider than 16:9 are limited by their height, and narrower ones by their
            // width. The limiting side is compared with the base size, and the smaller of the two
            // sizes wins.
            if (displayMode.AspectRatio > defWidth)
            {
                width = (int)(height * defWidth);

                if (height > baseHeight)
                {
                    m_preferredWidth = baseWidth;
                    m_preferredHeight = baseHeight;
                }
                else
                {
                    m_preferredWidth = width;
                    m_preferredHeight = height;
                }
            }
            else
            {
                height = (int)(width / defWidth);
                if (width > baseWidth)
                {
                    m_preferredWidth = baseWidth;
                    m_preferredHeight = baseHeight;
                }
                else
                {
                    m_preferredWidth = width;
                    m_preferredHeight = height;
                }
            }

            // Measured against 1280 rather than the base width, so a ResolutionRatio of 1.5 on a
            // large display gives an actual ratio of 1.5.
            m_actualRatio = m_preferredWidth / (float)1280;

            // m_camera is only set in Initialize, after m_gameContext, so this test also
            // guarantees the context exists; calls from the constructor skip it.
            if (m_camera != null)
            {
                m_gameContext.ActualRatio = m_actualRatio;
                Camera.m_actualRatio = m_actualRatio;
            }
        }

        /// <summary>
        /// Reads VSync from m_config, so callers must update the config first. ApplyChanges
        /// failures are swallowed and the previous device settings stay in effect.
        /// </summary>
        public void SwitchScreenSynchro()
        {
            m_graphicsDeviceManager.SynchronizeWithVerticalRetrace = m_config.VSync;

            try
            {
                this.m_graphicsDeviceManager.ApplyChanges();
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Runs whenever the device is about to be created or reset. Windowed mode uses the
        /// computed preferred size, full screen uses the display's own mode once a device exists,
        /// and presentation waits for one retrace.
        /// </summary>
        private void graphics_PreparingDeviceSettings(object sender, PreparingDeviceSettingsEventArgs e)
        {
            m_graphicsDeviceManager.PreferredBackBufferWidth = PreferredWidth;
            m_graphicsDeviceManager.PreferredBackBufferHeight = PreferredHeight;
            e.GraphicsDeviceInformation.PresentationParameters.PresentationInterval = PresentInterval.One;

            if (!m_graphicsDeviceManager.IsFullScreen)
            {
                m_graphicsDeviceManager.PreferredBackBufferWidth = PreferredWidth;
                m_graphicsDeviceManager.PreferredBackBufferHeight = PreferredHeight;
            }
            else
            {
                if (GraphicsDevice != null)
                {
                    m_graphicsDeviceManager.PreferredBackBufferWidth = GraphicsDevice.DisplayMode.Width;
                    m_graphicsDeviceManager.PreferredBackBufferHeight = GraphicsDevice.DisplayMode.Height;
                }
            }
        }

        /// <summary>
        /// Sizes the back buffer for the mode being entered before toggling: leaving full screen
        /// restores the preferred size, and entering it uses the display mode's size. The new state
        /// is stored in m_config but not saved to disk here.
        /// </summary>
        private void ToggleFullScreen()
        {
            CalculateBestWidthHeight();

            if (m_graphicsDeviceManager.IsFullScreen)
            {
                m_graphicsDeviceManager.PreferredBackBufferWidth = PreferredWidth;
                m_graphicsDeviceManager.PreferredBackBufferHeight = PreferredHeight;
            }
            else
            {
                m_graphicsDeviceManager.PreferredBackBufferWidth = GraphicsDevice.DisplayMode.Width;
                m_graphicsDeviceManager.PreferredBackBufferHeight = GraphicsDevice.DisplayMode.Height;
            }
            m_config.isFullScreen = !m_graphicsDeviceManager.IsFullScreen;
            m_graphicsDeviceManager.ToggleFullScreen();
        }

        /// <summary>
        /// Construction order follows the dependencies: GameContext feeds audio, controllers and
        /// video, TextureManager needs LevelContainer, and ParticleManager needs TextureManager and
        /// Camera. LoadContent, called from base.Initialize, needs LevelContainer, ControlerManager
        /// and Camera to exist.
        /// </summary>
        protected override void Initialize()
        {
            m_gameContext = new GameContext(m_config, m_actualRatio);

            int slotToload = Launcher.m_slot;
            if(slotToload == 0)
            {
                slotToload = 1;
            }
            m_gameContext.slotSave = slotToload;



            // When the slot has no readable save, including when both the main and backup files
            // fail, a fresh save is created instead.
            if(!readFileData(slotToload))
            {
            m_gameSaveData = new GameSaveData(this);
            m_gameSaveData.initialiseNewSaveData();  
            }
            // Tags the save data with its slot on both paths, whether it was loaded or newly
            // created.
            m_gameSaveData.setFileId(slotToload);

            // The asset path file tells LevelContainer where level content lives; TextureManager
            // depends on it.
            m_levelContainer = new LevelContainer(this, PathManager.GetContentPath("Config\\AssetPath.txt"));
            m_levelloader = new LevelLoader(this);

            m_physicEngine = new PhysicEngine(this);
            m_camera = new GameCamera(GraphicsDevice, m_config, m_actualRatio);

            m_audioEngine = new AudioEngine(GameContext);
            m_audioEngine.Initialize();

            m_textureManager = new TextureManager(GraphicsDevice, LevelContainer);
            
            // Load NorleZa
            m_particleManager = new ParticleManager(PathManager.GetContentPath("Particles\\particules_generic.xml"), TextureManager, Camera);
            // The generic file is passed to the constructor and the boss, environment and UI
            // particle files are added on top, all sharing one TextureManager.
            m_particleManager.LoadParticleXmlFile(PathManager.GetContentPath("Particles\\particules_boss.xml"), TextureManager);
            m_particleManager.LoadParticleXmlFile(PathManager.GetContentPath("Particles\\particules_environment.xml"), TextureManager);
            m_particleManager.LoadParticleXmlFile(PathManager.GetContentPath("Particles\\particules_ui.xml"), TextureManager);
            
            m_controlerManager = new ControlerManager(GameContext);
            m_controlerManager.intialize();
            
            m_renderManager = new RenderManager(this);
            
            // A failure here sets ErrorString, which calls Exit, but Initialize still runs to the
            // end.
            checkCompatibility();

            // Subscribe to device event
            GraphicsDevice.DeviceResetting += new EventHandler(GraphicsDevice_DeviceResetting);
            // Scaleform keeps its own device resources, so it must be told about resets and
            // losses. Render targets are also dropped when the device starts resetting.
            GraphicsDevice.DeviceReset += new EventHandler(GraphicsDevice_DeviceReset);
            GraphicsDevice.DeviceLost += new EventHandler(GraphicsDevice_DeviceLost);
            m_inputs = new Input();
            m_uiManager = new UIManager(this, PathManager.GetContentPath("Fonts\\trad.xml"));
            m_scriptManager = new ScriptManager(this);

            m_videoManager = new VideoManager(m_controlerManager, m_gameContext);

            m_effectManager = new EffectManager(m_renderManager, m_audioEngine);

            m_backgroundManager = new backgroundManager(m_renderManager, LevelContainer);

            // The config stores volume on a 0 to 10 scale, while the audio engine takes 0 to 1, so
            // 7 becomes 0.7.
            m_audioEngine.SetVolume(m_config.Volume / 10f);

            // Start level; GoToNextLevel moves this value into m_previousLevel as well, so the
            // first load sees 75 and 75 and opens the main menu.
            m_levelId = 75;

          
           

            // XNA's base Initialize calls LoadContent, which creates the player actors and the
            // Scaleform runtime before the first level is requested below.
            base.Initialize();
            // Called directly rather than through NextLevel, so the first load starts in this call
            // instead of waiting a frame for the m_needChangeLevel flag.
            GoToNextLevel(m_levelId);
            m_effectManager.ChangeLevel(m_levelId);
          
            GameContext.focused = true;
            loadingForm.Visible = false;
            // Full screen is entered only now because ToggleFullScreen reads the created device's
            // display mode.
            if (m_config.isFullScreen)
            {
                ToggleFullScreen();
            }
        }

        /// <summary>
        /// Returns false when the slot has no saveFile.dat. Otherwise it deserializes a Hashtable
        /// into m_gameSaveData, falling back to saveBackupFile.dat when the main file fails to
        /// deserialize. A good backup is copied over the main file, and a failed backup makes the
        /// result false. Errors other than SerializationException from the main file are not
        /// caught.
        /// </summary>
        private bool readFileData(int slotToload)
        {
            if(!File.Exists(PathManager.GetContentPath("Config\\slot" + slotToload + "\\saveFile.dat")))
            {
                return false;
            }
            m_gameSaveData = new GameSaveData(this);
            FileStream fs = new FileStream(PathManager.GetContentPath("Config\\slot" + slotToload + "\\saveFile.dat"), FileMode.Open);
            BinaryFormatter formatter = new BinaryFormatter();
            Hashtable myHash = null;
            bool result = true;
            try
            {
                myHash = (Hashtable)formatter.Deserialize(fs);
                m_gameSaveData.loadHashTable(myHash);
            } 
            catch (System.Runtime.Serialization.SerializationException)
            {
                
                // Without a backup the result is false, and Initialize replaces the partly built
                // m_gameSaveData with a new one.
                if(!File.Exists(PathManager.GetContentPath("Config\\slot" + slotToload + "\\saveBackupFile.dat")))
                {
                    result= false;
                }
                else
                {
                    FileStream bfs = new FileStream(PathManager.GetContentPath("Config\\slot" + slotToload + "\\saveBackupFile.dat"), FileMode.Open);
                    // The main file must be closed before File.Copy overwrites it below; the
                    // finally block's later Close on the same stream has no further effect.
                    fs.Close();

                    try
                    {
                        myHash = (Hashtable)formatter.Deserialize(bfs);
                        m_gameSaveData.loadHashTable(myHash);
                        // Restores the main save from the backup so the next start reads a good
                        // file directly.
                        File.Copy(PathManager.GetContentPath("Config\\slot" + slotToload + "\\saveBackupFile.dat"), PathManager.GetContentPath("Config\\slot" + slotToload + "\\saveFile.dat"),true);
                    }
                    catch
                    {
                        result = false;
                    }
                    finally
                    {
                        bfs.Close();
                    }
                }

            }

            finally
            {
                // Closes the main stream on every path, including when the backup branch has
                // already closed it.
                fs.Close();
            }
            return result;
        }

        /// <summary>
        /// Passes device loss on to Scaleform so it can release its own resources.
        /// </summary>
        void GraphicsDevice_DeviceLost(object sender, EventArgs e)
        {
            ScaleformNet.GFXManager.DeviceLost(null, EventArgs.Empty);
        }

        /// <summary>
        /// Scaleform needs the native device pointer again after a reset to rebuild its resources.
        /// </summary>
        unsafe void GraphicsDevice_DeviceReset(object sender, EventArgs e)
        {
            ScaleformNet.GFXManager.DeviceReset(FlynTools.GetNativePtr(this.GraphicsDevice), EventArgs.Empty);
        }

        /// <summary>
        /// Render targets held by level objects are cleared here and recreated later.
        /// </summary>
        void GraphicsDevice_DeviceResetting(object sender, EventArgs e)
        {
            ScaleformNet.GFXManager.DeviceResetting(null, EventArgs.Empty);
            LevelContainer.ClearRenderTargets();
        }

        /// <summary>
        /// Checks the created device's vertex and pixel shader versions; any major version below 3
        /// ends the game through ErrorString.
        /// </summary>
        public void checkCompatibility()
        {
            System.Version shaderVersion;
            shaderVersion = GraphicsDevice.GraphicsDeviceCapabilities.VertexShaderVersion;
            if (shaderVersion.Major < 3)
            {
                ErrorString = "Vertex Shader Version must be at least 3.0\nExit";
            }

            shaderVersion = GraphicsDevice.GraphicsDeviceCapabilities.PixelShaderVersion;
            if (shaderVersion.Major < 3)
            {
                ErrorString = "Pixel Shader Version must be at least 3.0\nExit";
            }
        }
        #region Scaleform
        void GFXManager_LogEvent(string value)
        {
            System.Console.WriteLine("Scaleform : " + value);
        }
        #endregion


        /// <summary>
        /// The base dispose runs first, then the subsystems. Only the level container and UI are
        /// null-checked, so the other subsystems must have been built by Initialize.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (m_levelContainer != null) m_levelContainer.Dispose();

            if (UiManager != null) UiManager.Dispose();
            VideoManager.Dispose();
            m_textureManager.Dispose();
            m_renderManager.Dispose();

            DrateLin.Engine.ScreenSaver.Dispose();
        }

        bool isContentLoaded = false;

        /// <summary>
        /// The flag makes the body run only once even if LoadContent is called again. The body
        /// starts Scaleform and then creates the four player actors, each with its own animation
        /// file, so every actor exists before any level loads.
        /// </summary>
        protected override unsafe void LoadContent()
        {
            base.LoadContent();

            if (isContentLoaded)
                return;

            isContentLoaded = true;


            // Init Scaleform
            ScaleformNet.GFXManager.LogEvent += new ScaleformNet.GFXManager.LogEventHandler(GFXManager_LogEvent);
            // Must precede every LoadAnimation call below; Scaleform is bound to the current
            // thread and to the native device.
            ScaleformNet.GFXManager.Initialize(FlynTools.GetNativePtr(GraphicsDevice), Thread.CurrentThread.ManagedThreadId);

            DrateLin.Engine.Logger.Debug("Load Content has been called !");

            m_renderManager.LoadContent();


            // Each actor starts invisible with physics group -1 and the static animation, and the
            // level load positions and shows whichever one is in play.
            Flyn flyn = new Flyn(new PhysicObject(null, null), LevelContainer, ControlerManager, Camera);
            flyn.po.name = "flyn";
              flyn.m_apm = ScaleformNet.GFXManager.LoadAnimation( PathManager.GetContentPath("SWF\\Pl_Flyn.swf"));

            flyn.m_apm.SetAnimation("classic_static", true);
            flyn.gameposition = new Vector2(40, 0);
            flyn.isActive = true;
            flyn.m_visible = false;
            flyn.po.m_groupe = -1;
            flyn.intialise();
            // All four actors are stored under keys 1 to 4 in m_players, but only the first is
            // passed to AddPlayer.
            LevelContainer.m_players.Add(1, flyn);
            LevelContainer.AddPlayer(flyn);


            Lyft lyft = new Lyft(new B2Player(null, null), LevelContainer, ControlerManager, Camera);
            lyft.po.name = "lyft";
            lyft.m_apm = ScaleformNet.GFXManager.LoadAnimation( PathManager.GetContentPath("SWF\\Pl_Lyft.swf"));
         
            lyft.m_apm.SetAnimation("classic_static", true);
            lyft.m_visible = false;
            lyft.po.m_groupe = -1;
            // Three of the actors get a FreezeControl of 500 at creation; the first gets none.
            lyft.FreezeControl = 500;
            lyft.intialise();
            LevelContainer.m_players.Add(2, lyft);

            Ywok ywok = new Ywok(new PhysicObject(null, null), LevelContainer, ControlerManager, Camera);
            ywok.po.name = "ywok";
            ywok.m_apm = ScaleformNet.GFXManager.LoadAnimation(PathManager.GetContentPath("SWF\\Pl_Ywok.swf"));
             
            ywok.m_apm.SetAnimation("classic_static", true);
            ywok.m_visible = false;
            ywok.po.m_groupe = -1;
            ywok.intialise();
            ywok.FreezeControl = 500;
            LevelContainer.m_players.Add(3, ywok);

            Nyls nyls = new Nyls(new PhysicObject(null, null), LevelContainer, ControlerManager, Camera);
            nyls.po.name = "nyls";
            nyls.m_apm = ScaleformNet.GFXManager.LoadAnimation( PathManager.GetContentPath("SWF\\Pl_Nyls.swf"));
          
            nyls.m_apm.SetAnimation("classic_static", true);
            nyls.m_visible = false;
            nyls.po.m_groupe = -1;
            nyls.FreezeControl = 500;
            nyls.intialise();
            LevelContainer.m_players.Add(4, nyls);

            // Loaded here so the loading screen drawn during LOADING_GAME has its sprite from the
            // first level load onward.
            m_levelContainer.m_loadSprite = TextureManager.Load("Loading.png");

            m_uiManager.initialize(m_config.language);
        }

        /// <summary>
        /// Losing focus pauses any playing video and clears the focused flag that other systems
        /// read.
        /// </summary>
        protected override void OnDeactivated(object sender, EventArgs args)
        {
            GameContext.focused = false;
            VideoManager.PauseVideo(true);
            base.OnDeactivated(sender, args);

        }

        /// <summary>
        /// Activation can arrive before Initialize has created GameContext, hence the null check
        /// before resuming video.
        /// </summary>
        protected override void OnActivated(object sender, EventArgs args)
        {
            base.OnActivated(sender, args);
            if (GameContext != null)
            {
                GameContext.focused = true;
                VideoManager.PauseVideo(false);
            }
        }

        /// <summary>
        /// Time from the start of EndDraw to the start of the next Update, read from the "Test"
        /// stats task.
        /// </summary>
        public float m_testTime = 0;
        /// <summary>
        /// A pending level change takes the whole frame. Otherwise, during LOADING_GAME only audio
        /// and the level loader run. In the other states controllers, input, UI and effects always
        /// update, and the world systems (camera, physics, level, shaders, scripts, particles)
        /// update only when unpaused and in a playable state.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            // Stops the timer started in EndDraw, so m_testTime covers the present and whatever
            // wait falls between frames.
            StatsRecorder.Instance.Stop("Test");
            StatsTask statsTask;
            if (StatsRecorder.Instance.Tasks.TryGetValue("Test", out statsTask))
            {
                m_testTime = statsTask.LastMilliseconds;
            }
            StatsRecorder.Instance.Start("Update");
            // m_SteamWrapper is set from outside this class and must be assigned before the first
            // Update.
            m_SteamWrapper.Update();
            base.Update(gameTime);

            DateTime now = DateTime.Now;

            // m_FPS becomes the number of frames drawn in the last window of at least one second;
            // for example, 60 Draw calls in the window give 60.
            if (now - lastDT >= ts)
            {
                m_FPS = frameCount;
                frameCount = 0;
                lastDT = now;
            }

            // GoToNextLevel runs here, at the start of a frame, so nothing else is mid-update
            // while every subsystem is cleared.
            if (m_needChangeLevel)
            {
                GoToNextLevel(m_nextLevelId);
                m_needChangeLevel = false;
            }
            else
            {
                m_audioEngine.Update(gameTime);
                
                // Each frame the loader advances the level load; once it reports completion, the
                // level is finished and the next state is chosen.
                if (GameContext.GameState == GameState.LOADING_GAME)
                {
                    m_levelloader.Update();

                    //if the graph for the next level is fully loaded, jump to the playable (or semi-playable if there is a validation page) level
                    if (m_levelloader.LoadEnded())
                    {
                        // Per the existing comment, level 70 always shows the main menu, and level
                        // 75 shows it only when it was reached from itself, which is the case on
                        // the first load from Initialize.
                        m_levelContainer.finishLoadLevel();
                        // Main menu: on level 70 (where Quit leads; Quit there exits) and on the start level 75 as the game opens.
                        if (m_levelId == 70 || (m_levelId == 75 && m_previousLevel == 75))
                            m_uiManager.setMainMenu(true);
                        // Levels that need a validation press stop in LOADING_ENDED, and the next
                        // frame's LOADING_ENDED step finishes them. Other levels go straight to
                        // GAME here.
                        if (LevelContainer.needLoadPresseValidation())
                        {
                            GameContext.GameState = GameState.LOADING_ENDED;
                        }
                        else
                        {
                            
                            m_effectManager.ChangeLevel(m_levelId);
                            GameContext.GameState = GameState.GAME;
                        }

                        // A video level overrides the state chosen above, so VIDEO wins even when
                        // a validation press was required, and the bounds and physics setup are
                        // skipped.
                        if (m_levelContainer.isCurrentLevelVideo())
                        {
                            GameContext.GameState = GameState.VIDEO;
                            m_effectManager.ChangeLevel(m_levelId);
                        }
                        else
                        {
                            System.Console.WriteLine("COMPUTING LEVEL SIZE");
                            // The camera bounds must be known before the physics challenge
                            // parameters and object initialization, which take them from the
                            // camera.
                            m_camera.m_boundinglevel = LevelContainer.GetBoundingLevel();
                            m_physicEngine.setChallengeParams(m_camera.m_boundinglevel);
                            System.Console.WriteLine("LOADING TRIGGERS IN QUAD");
                            System.Console.WriteLine("INITIALISE OBJECT");
                            m_physicEngine.initialseObject();
                            System.Console.WriteLine("MOVING VIEWPORT");

                            m_levelContainer.loadLevelMusic(m_levelId, m_previousLevel);
                            Logger.StopWatch("Code took");
                            // Frees loading-time textures and memory once, right after the level
                            // is ready, rather than during play.
                            m_textureManager.Flush();
                            GC.Collect();
                        }


                    }
                }
                else
                {
                    // When the video reports it has finished, the following level is unlocked,
                    // requested through NextLevel and recorded in the config by RewriteConfig.
                    if (GameState == GameState.VIDEO)
                    {
                        if (m_videoManager.updateVideo(gameTime))
                        {
                            m_gameSaveData.UnlockLevel(VideoManager.m_nextLevelId);
                            NextLevel(VideoManager.m_nextLevelId);
                            RewriteConfig(VideoManager.m_nextLevelId);
                        }

                    }
                    // Controller handling runs before updateAllwaysControler and the UI so they
                    // see this frame's buttons; it also runs while paused so the pause menu can be
                    // used.
                    m_controlerManager.Update(gameTime);
                    updateAllwaysControler(gameTime);

                    m_inputs.Update();
                    m_uiManager.update(gameTime);
                    m_effectManager.update(gameTime);

                    // Runs once, on the first frame after a validation-press level finishes
                    // loading. One physics step places the objects before the challenge and the
                    // level effects start, then play and audio resume.
                    if (m_gameContext.GameState == GameState.LOADING_ENDED)
                    {
                        m_physicEngine.update(gameTime);
                        LevelContainer.initializeChallenge();
                        //must  be initialized AFTER physic update
                        m_effectManager.ChangeLevel(m_levelId);
                        m_gameContext.GameState = GameState.GAME;
                        m_audioEngine.onPause(false);
                    }

                    // World systems are frozen while paused or force-paused and in the loading and
                    // video states. SCORE_LEVEL also keeps the camera still.
                    if ((!m_gameContext.Pause && !m_gameContext.forcePause)&& (m_gameContext.GameState != GameState.LOADING_GAME && m_gameContext.GameState != GameState.LOADING_ENDED && m_gameContext.GameState != GameState.VIDEO))
                    {
                        if (m_gameContext.GameState != GameState.SCORE_LEVEL)
                        {
                            // ElapsedGameTime.Milliseconds is only the milliseconds component, so
                            // a 16 ms frame passes 0.016 seconds.
                            m_camera.Update(gameTime.ElapsedGameTime.Milliseconds / 1000.0f);
                            // While the effect manager's freeze time is zero or positive the
                            // camera still moves, but the world does not advance.
                            if (m_effectManager.m_freezeTime < 0)
                            {
                                updateVisionParameter(gameTime);

                                m_backgroundManager.update(gameTime);
                                m_physicEngine.update(gameTime);
                                LevelContainer.Update(gameTime);

                                RenderManager.ShaderManager.Update(gameTime);

                                m_scriptManager.update(gameTime);

                                m_particleManager.update(gameTime);
                            }
                        }
                    }
                    // The "Update" timing is stopped and published only on frames that reach this
                    // branch, not on loading frames.
                    StatsRecorder.Instance.Stop("Update");
                    StatsTask task;
                    if (StatsRecorder.Instance.Tasks.TryGetValue("Update", out task))
                    {
                        m_updateTime = StatsRecorder.Instance.Tasks["Update"].LastMilliseconds;
                        m_updateTimeAverage = StatsRecorder.Instance.Tasks["Update"].AverageMilliseconds;
                    }
                }
            }
        }

        /// <summary>
        /// Handles inputs that must work regardless of play state: debug collision display, pause,
        /// cursor visibility, full screen and screenshots.
        /// </summary>
        private void updateAllwaysControler(GameTime dt)
        {
            if (m_controlerManager.DebugMode)
            {
                // The flag flips on every frame DebugMode is reported, so it alternates for as
                // long as that stays true.
                RenderManager.BoiteDeCol = !RenderManager.BoiteDeCol;
            }

            // Pause toggles only when the UI allows it, and never during LOADING_ENDED, VIDEO or a
            // forced pause, or on levels 70, 75 and 76. Each toggle updates the context, the UI,
            // the controllers, the audio and the active player together so they agree.
            if (m_controlerManager.PausePressed && UiManager.CanPressPause() && GameContext.GameState != GameState.LOADING_ENDED && GameContext.GameState != GameState.VIDEO && LevelContainer.m_levelId != 70 && LevelContainer.m_levelId != 75 && LevelContainer.m_levelId != 76 && !GameContext.forcePause)
            {
                bool pause = !GameContext.Pause;
                this.GameContext.Pause = pause;
                m_uiManager.ActivePause(pause);
                m_controlerManager.onMenu = pause;
                m_audioEngine.onPause(pause);
                LevelContainer.m_Player.onPause(pause);
            }

            // The cursor is hidden only when playing with the keyboard and neither pause flag is
            // set; mouse or pad use, or any pause, shows it.
            if(m_controlerManager.isUsingKeyboard && !GameContext.Pause && !GameContext.forcePause)
            {
                RenderManager.m_cursor.isVisible = false;
            }
            else
            {
                RenderManager.m_cursor.isVisible = true;
            }

            if (m_controlerManager.FullScreenTogglePressed)
            {
                ToggleFullScreen();
            }
            
            if (m_controlerManager.PrintScreenPressed)
            {
                RenderManager.ScreenShot = true;
            }
        }

        /// <summary>
        /// Moves the "subtil" parameter toward 0 in the UV vision layer and toward 1 otherwise, at
        /// 4 units per second and clamped to 0 to 1. A 16 ms frame moves it by 0.064, so a full
        /// transition takes about a quarter of a second.
        /// </summary>
        private void updateVisionParameter(GameTime dt)
        {
            float TransitionTime = m_gameContext.getParameter("subtil");
            if (m_gameContext.vision == Vision_Layer.UV)
            {
                TransitionTime = MathHelper.Clamp(TransitionTime - 4 * dt.ElapsedGameTime.Milliseconds / 1000f, 0, 1);
            }
            else
            {
                TransitionTime = MathHelper.Clamp(TransitionTime + 4 * dt.ElapsedGameTime.Milliseconds / 1000f, 0, 1);
            }

            m_gameContext.setParameter("subtil", TransitionTime);
        }

        /// <summary>
        /// Changes to the level already stored as the pending target.
        /// </summary>
        public void onChangeLevel()
        {
            onChangeLevel(m_nextLevelId);
        }

        /// <summary>
        /// Clears the active player's per-level state (jump, checkpoint), the challenge speed and
        /// the particles, marks the level time as unset with -1, then requests the level and
        /// unlocks it in the save.
        /// </summary>
        public void onChangeLevel(int levelId)
        {
            m_particleManager.reset();
            LevelContainer.m_Player.resetJump();
            LevelContainer.challengeSpeed = 0;
            LevelContainer.switchCaretaker(1);
            LevelContainer.m_Player.m_currentCheckpoint = null;
            int nextLevelId = levelId;
            GameContext.CurrentLevelContext.m_currentLevelTime = -1;

            NextLevel(nextLevelId);
            GameSaveData.UnlockLevel(nextLevelId);
        }

        /// <summary>
        /// With needSave false the current level context is passed to SaveTmpData before being
        /// reset; with needSave true it is only reset. Either way the state becomes LOADING_GAME at
        /// once and the actual switch happens on the next Update.
        /// </summary>
        public void NextLevel(int nextLevelId, bool needSave = false)
        {
            if (needSave)
            {
                m_gameContext.CurrentLevelContext.reset();
            }
            else
            {
                m_gameSaveData.SaveTmpData(m_gameContext.CurrentLevelContext);
                m_gameContext.CurrentLevelContext.reset();
            }

            m_camera.Reset();
            m_gameContext.vision = Vision_Layer.UV;
            m_gameContext.GameState = GameState.LOADING_GAME;
            m_nextLevelId = nextLevelId;
            // Clears timing statistics so the averages for the new level don't include the
            // previous one.
            StatsRecorder.Instance.Tasks.Clear();
            m_needChangeLevel = true;
        }

        /// <summary>
        /// Only while the highest unlocked level is 69 or below, stores the start of the world
        /// containing the given level as StartLevel. Ids below 49 advance by one, and ids above 70
        /// map to 10 times their offset. For example, 72 becomes 20, and a world id of 3 stores
        /// StartLevel 20.
        /// </summary>
        public void RewriteConfig(int LevelId)
        {
            if (GameSaveData.getMaxLevelId() > 69)
            {
                return;
            }


            if(LevelId<49)
            {
                LevelId++;
            }

            if(LevelId > 70)
            {
                LevelId = 10 * (LevelId - 70);
            }

            int worldId = m_levelContainer.getWorldId(LevelId);

            string filePath = PathManager.GetContentPath("Config\\slot" + m_gameContext.slotSave + "\\Config.xml");
            // Edits the file text instead of reserializing, which assumes StartLevel is the file's
            // third line as XmlSerializable writes it; m_config is then updated to match.
            string[] datasString = System.IO.File.ReadAllLines(filePath);
            datasString[2] = "<StartLevel>" + ((worldId - 1) * 10) + "</StartLevel>\t";
            System.IO.File.WriteAllLines(filePath, datasString);
            m_config.StartLevel = ((worldId - 1) * 10);

        }

        public void writeEndLEvelData(int nextLevelId)
        {
            RewriteConfig(nextLevelId);
        }

        /// <summary>
        /// Clears every subsystem before loading so nothing from the old level survives, records
        /// the old id as m_previousLevel, and starts the load in LevelContainer. The temporary save
        /// data is cleared afterwards.
        /// </summary>
        private void GoToNextLevel( int nextLevelId)
        {
            Logger.StartWatch();
            Logger.StartMemoryProfileGC();
            System.Console.WriteLine("START CLEARING LEVEL: " + m_levelId);
           
            LevelContainer.clear();
            levelLoader.clear();
            m_physicEngine.clear();
            m_camera.Reset();
            m_scriptManager.Reset();
            m_audioEngine.StopAll();
            m_uiManager.reset();
            m_effectManager.Reset();
            m_particleManager.reset();
            // Removing Pause
            m_controlerManager.reset();

            // m_previousLevel is what Update and loadLevelMusic compare against, so it must be
            // updated before m_levelId changes.
            m_previousLevel = m_levelId;
            m_levelId = nextLevelId;
            System.Console.WriteLine("START LOADING LEVEL: " + m_levelId);
            m_levelContainer.LoadLevel(m_levelId);
            GameContext.GameState = GameState.LOADING_GAME;
            GameSaveData.clearTmpDatas();

        }


        public GameState GameState { get { return m_gameContext.GameState; } }

        /// <summary>
        /// Assigned outside this class; Update and every leaderboard and achievement method use it
        /// without a null check.
        /// </summary>
        public SteamNet.SteamWrapper m_SteamWrapper { get; internal set; }

        /// <summary>
        /// Render-target users draw first, then the scene is built into the main render target:
        /// video, world layers with particles between them, or the loading screen. The target is
        /// then composited, and UI, HUD, info and cursor are drawn over it before the final
        /// full-screen output.
        /// </summary>
        protected override void Draw(GameTime gameTime)
        {            
            StatsRecorder.Instance.Start("draw");
            base.Draw(gameTime);

            // Objects that render into their own textures do so before the scene starts, so the
            // layers below can sample those textures.
            List<iRenderTargetUser> users = LevelContainer.getRenderTagetUsers();
            foreach (iRenderTargetUser user in users)
            {
                user.DrawToTexture(m_renderManager);
            }

           
            // Counted per Draw call, so m_FPS reports drawn frames rather than updates.
            frameCount++;
            // Cleared for the world passes and set again just before compositing.
            RenderManager.TexQuadRenderer.final = false;

            RenderManager.StartScene();
            RenderManager.SetRenderTarget();

            if (GameState == GameState.VIDEO)
            {
                Texture2D nextFYP = VideoManager.getVideoTexture();
                if (nextFYP != null)
                    RenderManager.DrawVideo(nextFYP);
            }

            // Layers are drawn back to front: back layer, back particles, front layer, front
            // particles, front elements excluding the back player, first-front particles, then the
            // first-front layer. Additive blending is set before each layer that follows
            // particles.
            if (GameState == GameState.GAME || GameState == GameState.SCORE_LEVEL || GameState == GameState.PAUSE)
            {
                RenderManager.InitializeDraw();
                RenderManager.ResetSamplerState();
                RenderManager.DrawBack();
                RenderManager.InitializeDraw();
                RenderManager.ResetSamplerState();
                ParticleManager.DrawBack(RenderManager);
                RenderManager.SetRenderState(NorleZa.ParticleSystem.FusionType.ADDITIVE);
                RenderManager.DrawFront();

                ParticleManager.DrawFront(RenderManager);
                RenderManager.SetRenderState(NorleZa.ParticleSystem.FusionType.ADDITIVE);
                RenderManager.DrawFrontNotBackPlayer();

                RenderManager.InitializeDraw();
                RenderManager.ResetSamplerState();
                ParticleManager.DrawFirstFront(RenderManager);
                RenderManager.SetRenderState(NorleZa.ParticleSystem.FusionType.ADDITIVE);
                RenderManager.DrawFirstFront();
            }

            // The loading screen is also shown in LOADING_ENDED while waiting for the validation
            // press. During LOADING_GAME the effects are reset every frame so none run over it.
            if (GameState == GameState.LOADING_GAME || m_gameContext.GameState == GameState.LOADING_ENDED)
            {
                RenderManager.InitializeDraw();
                if (GameState == GameState.LOADING_GAME) EffectManager.Reset();
                RenderManager.DrawLoad();
            }

            // Everything drawn from here on is part of the final pass; UI and HUD are drawn after
            // the composite so they sit on top of the scene.
            RenderManager.TexQuadRenderer.final = true;
            // Render the render target.
            m_renderManager.DrawRenderTarget();
            // The HUD appears only in GAME, while the menu UI also draws in SCORE_LEVEL and PAUSE;
            // SCORE_LEVEL forces the cursor on so the score screen can be used.
            if (GameState == GameState.GAME || GameState == GameState.SCORE_LEVEL || GameState == GameState.PAUSE)
            {
                UiManager.Draw();
            }

            if (GameState == GameState.GAME)
            {
                m_uiManager.DrawHud(m_renderManager);
            }
            if (GameState == GameState.SCORE_LEVEL)
            {
                m_renderManager.m_cursor.isVisible = true;
            }

            // HUD particles are hidden while paused.
            if(!m_gameContext.Pause)
                ParticleManager.DrawHud(RenderManager);
            RenderManager.DrawInfo();
            RenderManager.SetRenderState(NorleZa.ParticleSystem.FusionType.ADDITIVE);
            if (RenderManager.m_cursor.isVisible)
            {
                RenderManager.DrawCursor();
            }

            // Presents everything drawn this frame to the back buffer.
            m_renderManager.DrawRenderTargetFullscreen();

            StatsRecorder.Instance.Stop("draw");

            StatsTask task;
            if (StatsRecorder.Instance.Tasks.TryGetValue("draw", out task))
            {
                m_DrawTime = task.LastMilliseconds;
                m_DrawTimeAverage = task.AverageMilliseconds;                
            }
        }

        /// <summary>
        /// Starts the "Test" timer that the next Update stops.
        /// </summary>
        protected override void EndDraw()
        {
            StatsRecorder.Instance.Start("Test");
            base.EndDraw();
        }

        /// <summary>
        /// Resets the scripts when the game loop ends.
        /// </summary>
        protected override void EndRun()
        {
            m_scriptManager.Reset();
            base.EndRun();
        }

        internal GameConfig getConfig()
        {
            return m_config;
        }
        /// <summary>
        /// Writes the whole in-memory config to the active slot's Config.xml.
        /// </summary>
        public void saveConfig()
        {
            XmlSerializable.SaveToFile(m_config, PathManager.GetContentPath("Config\\slot" + m_gameContext.slotSave + "\\Config.xml"));
        }
        /// <summary>
        /// Applies settings from the options screen. When any display setting changed the game
        /// leaves full screen first, then updates and saves the config, recomputes the size and
        /// reapplies VSync, and returns to full screen if requested. Volume is truncated to an int
        /// for the config but kept fractional for the audio engine.
        /// </summary>
        internal void setConfig(float ScreenRatio, bool Vsync, float soundVol, bool fullscreen)
        {

            bool screenChanged = false;

            screenChanged = fullscreen != m_graphicsDeviceManager.IsFullScreen;
            screenChanged |= ScreenRatio != m_config.ResolutionRatio;
            screenChanged |= Vsync != m_config.VSync;

            // Leaving full screen first lets the new size be applied to a windowed device before
            // switching back.
            if (m_graphicsDeviceManager.IsFullScreen && screenChanged)
            {
                ToggleFullScreen();
            }

            m_config.ResolutionRatio = (ScreenRatio);
            m_config.VSync = (Vsync);
            // A slider value of 6.5 is stored as 6 in the config but sets the engine to 0.65.
            m_config.Volume = ((int)soundVol);
            m_config.isFullScreen = (fullscreen);
            m_config.language = m_uiManager.TemporaryLanguage;

            m_audioEngine.m_volume = (soundVol / 10f);

            m_uiManager.restTranslator(m_uiManager.TemporaryLanguage);
            saveConfig();

            // The size is recomputed after the config update so the new ResolutionRatio is used.
            if (screenChanged)
            {
                CalculateBestWidthHeight();
                m_graphicsDeviceManager.PreferredBackBufferWidth = PreferredWidth;
                m_graphicsDeviceManager.PreferredBackBufferHeight = PreferredHeight;
                Console.WriteLine(PreferredWidth + "//" + PreferredHeight);
                SwitchScreenSynchro();
            }
            // Re-enters full screen with the new settings; CalculateBestWidthHeight runs again
            // inside ToggleFullScreen.
            if (fullscreen && screenChanged)
            {
                ToggleFullScreen();
            }
        }

        /// <summary>
        /// Forwards a level score to the Steam leaderboard.
        /// </summary>
        public void storeLBData(int lvlID, int Score)
        {
            m_SteamWrapper.UpdateScore(lvlID, Score);
        }

        internal void RequestLederboard(int LvlId)
        {
            m_SteamWrapper.RequestLeaderboard(LvlId);            
        }

        /// <summary>
        /// Always returns seven rows of three strings: rank, name, score. Without valid stats the
        /// rows are blank except the middle row, index 3, which says Steam is unavailable or the
        /// board is loading.
        /// </summary>
        public List<List<string>> getLeaderboardDatas(int levelID)
        {
            var leaderboardData = new List<List<string>>();
            
            if (!m_SteamWrapper.LeaderboardStatsValide(levelID)) // si il n'y a pas de donnée atteingnable 7 lignes vides
            {
                // Row 3 is the middle of the seven rows, where the status message goes.
                for (int i = 0; i < 7; i++)
                {
                    if (i == 3)
                    {
                        if (m_SteamWrapper.m_steamOk == false)
                        {
                            leaderboardData.Add(new List<string>() { " ", "Steam unavailable", " " });
                        }
                        else
                        {
                            leaderboardData.Add(new List<string>() { " ", "Loading Leaderboard", " " });
                        }
                    }
                    else
                        leaderboardData.Add(new List<string>() { " ", " ", " " });
                }
            }
            else // sinon on les remplis dans l'ordre + sort selon le cas joueur est dans le TOP7 ou pas et complete en conséquence
            {
                sortLBdatas(levelID, ref leaderboardData);
            }


            return leaderboardData;
        }

        /// <summary>
        /// Fills rows 0 to 6 from the top-seven entries, padding with blanks when there are fewer.
        /// If the user is not among them, row 3 becomes a "..." separator and rows 4 to 6 take up
        /// to three entries around the user. For example, a user ranked 40 sees the top three rows,
        /// the dots, and the entries around rank 40.
        /// </summary>
        private void sortLBdatas(int levelID, ref List<List<string>> leaderboardData)
        {
            bool playerInTop = false;

            //tous les joueurs en top 7 on les met à leur place dans l'ordre
            for (int i = 0; i < 7; i++)
            {
                List<LeaderboardEntry> lBmodels;
                // The wrapper is asked for the list on each row, and a row counts as filled only
                // when the list has more than i entries.
                if (m_SteamWrapper.LBEntriesTop7(levelID).Count > i)
                {
                    lBmodels = m_SteamWrapper.LBEntriesTop7(levelID);
                    var BoardData = new List<string>();
                    BoardData.Add(lBmodels[i].m_nGlobalRank.ToString()); //rang
                    BoardData.Add(lBmodels[i].m_steamName.ToString()); //pseudo 
                    BoardData.Add(lBmodels[i].m_nScore.ToString()); //score
                    leaderboardData.Add(BoardData);
                    if (m_SteamWrapper.userID == lBmodels[i].m_steamIDUser)
                    {
                        playerInTop = true; //pour éviter de traiter la gestion des x joueurs entourants
                    }
                }
                else //sinon ligne vide
                {
                    var BoardData = new List<string>();
                    BoardData.Add(" ");
                    BoardData.Add(" ");
                    BoardData.Add(" ");
                    leaderboardData.Add(BoardData);
                }
            }

            // The top-seven rows at indexes 3 to 6 are overwritten here. When the around list has
            // fewer than three entries, the remaining rows keep their top-seven values.
            if (!playerInTop) //si le joueur n'est pas dans le top, on rajoute
            {
                for (int i = 0; i < 3; i++)
                {
                    List<LeaderboardEntry> lBmodels;
                    if (m_SteamWrapper.LBEntriesAround3(levelID).Count > i)
                    {
                        lBmodels = m_SteamWrapper.LBEntriesAround3(levelID);
                        var BoardData = new List<string>();
                        LeaderboardEntry model1 = lBmodels[i];
                        BoardData.Add(model1.m_nGlobalRank.ToString()); //rang
                        BoardData.Add(model1.m_steamName.ToString()); //pseudo 
                        BoardData.Add(model1.m_nScore.ToString()); //score
                        // Rows 4, 5 and 6 take the first three entries of the around list, in
                        // order.
                        leaderboardData[4 + i] = BoardData;
                    }
                }
                // remplace les 3 dernieres lignes 

                var Dots = new List<string>()
                {
                    " ",
                    "...",
                    " "
                };
                // Placed last so the separator sits between the top three rows and the entries
                // around the user.
                leaderboardData[3] = Dots;
            }
        }

        internal bool leaderboardDataValid(int lvlID)
        {
            return m_SteamWrapper.LeaderboardStatsValide(lvlID);
        }

        internal bool leaderboardAvailable(int lvlID)
        {
            return m_SteamWrapper.LeaderboardAvailable(lvlID);
        }

        internal void unlockAchievment(int id)
        {
            m_SteamWrapper.UnlockAchievment(id);
        }
    }
}
