/*
 * Holds game state that many systems share. It covers the current GameState and pause flags, the
 * current and previous vision layers, screen and camera values, a list of named music parameters
 * with dirty flags, and a CurrentLevelContext of counters. update adds elapsed milliseconds to the
 * level time. reset sets blue vision and GAME state, zeroes the counters and refills the music
 * list with "Pet" and "subtil" at 0. gatherlevelData adds a level's saved bests into those same
 * counters.
 */
using System;
using System.Collections.Generic;
using DrateLin.Controller;
using ToMapEditor.Selectable;
using Microsoft.Xna.Framework;

using Microsoft.Xna.Framework.Graphics;


namespace DrateLin.Engine
{
    public class MusicParameterInfo
    {
        public string name;
        public float value;
        /// <summary>
        /// The constructor and setParameter set dirty, so a newly added or changed value counts as
        /// changed. No member of GameContext clears it.
        /// </summary>
        public bool dirty;

        public MusicParameterInfo(string paramName, float paramValue)
        {
            name = paramName;
            value = paramValue;
            dirty = true;

        }
    }

    public class CurrentLevelContext
    {
        public int m_currentLevelWingsMax;
        public int m_currentLevelWings;

        /// <summary>
        /// This counts milliseconds when driven by GameContext.update. gatherlevelData also adds
        /// saved best times to it.
        /// </summary>
        public int m_currentLevelTime;
        public int m_currentLevelTimeReference;

        public int m_currentLevelPollenMax;
        public int m_currentLevelPollen;

        public int m_currentLevelDeathCount;

        public int m_nbPetUnlocked;

        public int m_currentTotalScore;

        /// <summary>
        /// Leaves m_currentLevelTimeReference untouched, so it carries over across resets.
        /// </summary>
        public void reset()
        {
            m_currentTotalScore = 0;
            m_currentLevelPollen = 0;
            m_currentLevelPollenMax = 0;
            m_currentLevelTime = 0;
            m_currentLevelWings = 0;
            m_currentLevelWingsMax = 0;
            m_nbPetUnlocked = 0;
            m_currentLevelDeathCount = 0;
        }
    }
    public class GameContext
    {

        public GameConfig m_gameConfig { get; private set; }

        public Vector2 playerposition;

        public Vector2 cameraPosition;

        public Vector2 screenRatio;

        public Vector2 ScreenOffset;

        private bool m_focused;

        public Vision_Layer OldVision;

        // Shared scratch manifold the contact solvers fill per contact (passed by ref).
        public Box2D.net.WorldManifold worldManifold;

        public int slotSave = 1;

        private CurrentLevelContext m_currentLevelContext;
        
        //if debugMode is true, we use debug stuff
        public bool DebugMode = true;

        //can Yellow frame go in the blue world
        public bool tracing{get;set;}

        //is currently colliding multiple vision_layer
        public bool switchingPlayer { get; set; }

        //Disable Inputs if cinematique is playing
        public bool CinematiqueBlockingMode = false;

        //state of game (pause, in game, menu, credits, ecc...)
        private Vision_Layer m_CurrentVision = Vision_Layer.BLUE;
        public GameState GameState = GameState.GAME;

        public List<MusicParameterInfo> m_musicParameterList = new List<MusicParameterInfo>();

        public bool debugPause = false;
        public bool challengePause = false;

        public bool DemoPause = false;
        public bool forcePause
        {
            get
            {
                // Any one of the three flags forces a pause.
                return debugPause || challengePause || DemoPause;
            }
        }

        public bool focused
        {
            set
            {
                m_focused = value;
            }

            get
            {
                return m_focused;
            }
        }

        public bool Pause
        {
            get { return GameState == GameState.PAUSE; }
            // Setting true pauses only from GAME. Setting false returns to GAME from any state
            // except the two loading states, so a false in a menu state also switches to GAME.
            set
            {
                if (value)
                {
                    if (GameState == GameState.GAME) GameState = GameState.PAUSE;
                }
                else
                {
                    if (GameState != GameState.LOADING_GAME && GameState != GameState.LOADING_ENDED) GameState = GameState.GAME;
                }
            }
        }

        public Vision_Layer vision {
            get
            {
                return m_CurrentVision;
            }
            set {
                m_CurrentVision = value;
            }
        }

        private float m_actualRatio = 1;
        public float ActualRatio { get { return m_actualRatio; } set { m_actualRatio = value; } }

        public GameContext(GameConfig gc,float actualRatio)
        {
            m_actualRatio = actualRatio;
            
            m_gameConfig = gc;

            m_currentLevelContext = new CurrentLevelContext();

            vision = Vision_Layer.BLUE;
            // OldVision starts equal to the current vision, so isSwitching is false right after
            // construction.
            OldVision = vision;
            screenRatio = Vector2.One;
        }

        public bool m_screnType { get; set; }

        public void update(GameTime dt)
        {
            // Milliseconds is the millisecond component (0 to 999) of the TimeSpan, not its total.
            // A frame longer than a second therefore adds only the remainder: for example, 1.2 s
            // adds 200.
            m_currentLevelContext.m_currentLevelTime += dt.ElapsedGameTime.Milliseconds;
        }

        public void reset()
        {
            m_CurrentVision = Vision_Layer.BLUE;
            GameState = GameState.GAME;

            m_currentLevelContext.reset();

            // Clearing the list before adding the two defaults leaves exactly "Pet" and "subtil"
            // after a reset, with any value set earlier dropped.
            m_musicParameterList.Clear();

            m_musicParameterList.Add(new MusicParameterInfo("Pet", 0));
            m_musicParameterList.Add(new MusicParameterInfo("subtil", 0));
            
        }

        public CurrentLevelContext CurrentLevelContext
        {
            get
            {
                return m_currentLevelContext;
            }
        }

        /// <summary>
        /// A linear search by string comparison that returns the first match, or null if none is
        /// found.
        /// </summary>
        public MusicParameterInfo getParameterInfo(string name)
        {
            foreach (MusicParameterInfo parameter in m_musicParameterList)
            {
                if (parameter.name.CompareTo(name) == 0) return parameter;
            }

            return null;
        }

        public float getParameter(string name)
        {
            MusicParameterInfo parameter = getParameterInfo(name);

            if (parameter != null) return parameter.value;
            else
            {
                // Reading a missing name adds it with value 0, marked dirty, so a plain read grows
                // the list.
                m_musicParameterList.Add(new MusicParameterInfo(name, 0));
                return 0;
            }
        }

        public void setParameter(string name, float value)
        {
            MusicParameterInfo parameter = getParameterInfo(name);

            if (parameter != null)
            {
                parameter.value = value;
                parameter.dirty = true;
            }
            else m_musicParameterList.Add(new MusicParameterInfo(name, value));
            
        }

        /// <summary>
        /// Any value other than BLUE maps to BLUE.
        /// </summary>
        public Vision_Layer getOtherVision(Vision_Layer vision)
        {
            if (vision == Vision_Layer.BLUE)
            {
                return Vision_Layer.YELLOW;
            }
            else
            {
                return Vision_Layer.BLUE;
            }
        }

        public bool isSwitching()
        {
            // This is true whenever the current vision differs from OldVision. In this class,
            // OldVision is set only in the constructor.
            return OldVision != vision;
        }

        /// <summary>
        /// Each call adds one level's saved bests onto the running counters. For example, two
        /// levels with best times 30000 and 45000 leave 75000 in m_currentLevelTime, plus whatever
        /// was already there.
        /// </summary>
        public void gatherlevelData(LevelSaveData tmpSaveData)
        {
            CurrentLevelContext.m_currentLevelWings += tmpSaveData.m_maxWingCollected;
            CurrentLevelContext.m_currentLevelPollen += tmpSaveData.m_maxPollenCollected;
            CurrentLevelContext.m_currentLevelTime += tmpSaveData.m_bestTime;
            CurrentLevelContext.m_currentLevelDeathCount += tmpSaveData.m_deathCount;
            CurrentLevelContext.m_nbPetUnlocked += tmpSaveData.m_maxPetSaved;
            CurrentLevelContext.m_currentTotalScore += tmpSaveData.m_bestScore;

        }
    }
}
