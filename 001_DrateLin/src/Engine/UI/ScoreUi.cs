/*
 * Runs the end-of-level score screen, a Scaleform movie loaded from ScoreUI.swf. initialise must
 * run first, since it loads the movie that every other method drives. prepareScoreData then
 * captures the best record and restarts a count-up: across several update calls, the pollen, time,
 * wing and death figures grow toward their real values on a shared timer while Flash animations
 * fire at fixed thresholds. After that, found pets are revealed and the total is settled. The
 * integer currentPhase is the state shared by update, HandleInput and the setters, and g_OnCommand
 * routes the movie's button and data commands back into the game.
 */
using System;
using System.Runtime.CompilerServices;
using Microsoft.Xna.Framework;
using System.Collections.Generic;
using ScaleformNet;
using System.Linq;
using ToMapEditor.Tools;
using DrateLin.Controller;

namespace DrateLin.Engine.UI {
    /// <summary>
    /// Owns one loaded movie and disposes it. Callers must call initialise before reset, update,
    /// Draw or any data setter, because until then m_scoreInterface is null.
    /// </summary>
    public class ScoreUi : IDisposable {
        private UIManager m_uiManager;
        private GFXInterface m_scoreInterface;
        private ControlerManager m_controlerManager;

        public int nextLevelId;
        public LevelSaveData currentBestState;
        public int currentLevelScore;
        /// <summary>
        /// Countdown in milliseconds before the level-unlock end animation plays. The value -1
        /// means idle.
        /// </summary>
        private int unlockBonusTimer = -1;

        /// <summary>
        /// Set on every reset so that setPnj runs once per new display rather than every frame.
        /// </summary>
        private bool needSetPnj;
        public bool PnjsavedFirstTime = false;
        public bool justSavePnj = false;
        /// <summary>
        /// When true, the next update writes the home button state and clears the flag. reset,
        /// resetDefaultState and the setScoreData command raise it.
        /// </summary>
        public bool isDirty = true;
        
        public bool requestingLeaderboard = false;
        
        /// <summary>
        /// Phases 1 to 4 count up the four stats in turn, 10 to 98 reveal pets, 99 finalises, and
        /// 100 means the screen has settled. Phase 0 lasts only until setPollen starts the first
        /// animation.
        /// </summary>
        public int currentPhase = 0;
        /// <summary>
        /// Length in milliseconds of the count-up. Each stat's animation threshold is a fifth of
        /// it.
        /// </summary>
        public int DefilTime = 2000;
        /// <summary>
        /// Milliseconds left in the current step. update clamps it to 0 to 5000.
        /// </summary>
        public int TimerUpdate = 2000;
        /// <summary>
        /// Holds the TimerUpdate value from before this frame's decrement, so each threshold test
        /// fires on the single frame the timer crosses it.
        /// </summary>
        private int previousTime = 2000;
        /// <summary>
        /// Equals (5000 - TimerUpdate) / 5000. A timer of 2000 gives 0.6, 1000 gives 0.8 and 0
        /// gives 1.0, so each displayed count starts at 60 percent of its real value and reaches
        /// the full value as the timer runs out.
        /// </summary>
        private float timeRatio = 1f;
        
        public int currentPolen = 0;
        public int currentTime = 0;
        public int currentHelys = 0;
        public int currentDeath = 0;
        public int currentPetIndex = 0;
        /// <summary>
        /// Taken from the level context on reset. A value of 3 makes phase 99 play the bloom
        /// animation.
        /// </summary>
        private int petSaveNum = 0;
        public int currentTotalScore = 0;

        /// <summary>
        /// Decremented every frame. HandleInput passes events to the movie only once this is below
        /// zero, so a skip press is not also read as a button press.
        /// </summary>
        private int freezInputTimer = 0;

        public ScoreUi(UIManager manager, ControlerManager ctrlManager)
        {
            this.m_uiManager = manager;
            this.m_controlerManager = ctrlManager;
        }

        public void initialise()
        {
            // The cast yields null if the global handler is another type, and then no callback is
            // attached.
            GFXExternalInterfaceEx gfxExternalInterface = GFXManager.GetExternalInterface() as GFXExternalInterfaceEx;

            if (gfxExternalInterface != null)
                gfxExternalInterface.OnExternalInterface += new GFXExternalInterfaceEx.ExternalInterfaceDelegateEx(this.e_OnExternalInterface);

            GFXFSCommandHandlerEx gfxFsCommandHandler = GFXManager.GetFSCommandHandler() as GFXFSCommandHandlerEx;

            // The handler is global, so commands from any movie arrive here. The instance argument
            // is not checked.
            if (gfxFsCommandHandler != null)
                gfxFsCommandHandler.OnCommand += new GFXFSCommandHandlerEx.FSCommandHandlerDelegateEx(this.g_OnCommand);

            this.m_scoreInterface = GFXManager.LoadInterface(PathManager.GetContentPath("UI\\ScoreUI.swf"));
            
        }

        void e_OnExternalInterface(GFXInstance instance, string methodName, List<GFXValue> args)
        {
        }

        public void reset()
        {
            this.m_scoreInterface.Restart();
            this.currentPhase = 0;
            this.needSetPnj = true;
            this.isDirty = true;
        }

        /// <summary>
        /// Unknown commands return before the pause line, so they leave the game's pause state as
        /// it was. Navigation commands unpause. Leaderboard and data requests pause the game while
        /// the screen is in use.
        /// </summary>
        private void g_OnCommand(GFXInstance instance, string command, string arg)
        {
            bool activateIntercept = false;
            switch (command)
            {
                case ("ScoreValidate"):
                    // Moves on to the level that prepareScoreData stored, then notifies the game
                    // of the change.
                    m_uiManager.m_game.NextLevel(nextLevelId, true);
                    m_uiManager.m_game.onChangeLevel();
                    break;
                case ("ScoreRestart"):
                    m_uiManager.onRestart();
                    break;
                case ("ScoreHome"):
                    m_uiManager.onHome();
                    break;
                case ("ScoreQuit"):
                    m_uiManager.onQuit();
                    break;
                case ("requestLeaderboard"):
                    this.requestLeaderboard(m_uiManager.m_game.m_levelId);
                    activateIntercept = true;
                    break;
                case ("setScoreData"):
                    setDatas();
                    activateIntercept = true;
                    isDirty = true;
                    break;
                default:
                    return;
            }
            m_uiManager.m_game.GameContext.Pause = activateIntercept;
        }
        
        /// <summary>
        /// Writes whatever data is already cached right away. The requestingLeaderboard flag then
        /// makes update poll until the data turns valid or the board is reported unavailable.
        /// </summary>
        private void requestLeaderboard(int levelID)
        {
            m_uiManager.m_game.RequestLederboard(levelID);
            this.requestingLeaderboard = true;
            
            var data = m_uiManager.m_game.getLeaderboardDatas(levelID);
            this.writeLeaderboardEntries(data);
        }
        
        /// <summary>
        /// Fills at most seven rows, Line1 to Line7, with rank, player and score text. Each inner
        /// list needs at least three strings. If fewer than seven rows exist, the loop stops and
        /// the remaining rows keep their old text. An empty list gets seven placeholder rows added
        /// to it, and the message sits in the middle row.
        /// </summary>
        private void writeLeaderboardEntries(List<List<string>> data)
        {
            if (data.Count() == 0)
            {
                data.Add(new List<string>{ "", " ", " " });
                data.Add(new List<string>{ "", " ", " " });
                data.Add(new List<string>{ "", " ", " " });
                data.Add(new List<string>{ "", "No data available", " " });
                data.Add(new List<string>{ "", " ", " " });
                data.Add(new List<string>{ "", " ", " " });
                data.Add(new List<string>{ "", " ", " " });
            }
            
            for (int i = 0; i < 7; i ++)
            {
                if (data.Count < (i + 1))
                    return;
                
                // Rank
                GFXValue fsValue = new GFXValue(data[i][0]);
                this.m_scoreInterface.SetVariable("_level0.Line"+(i+1)+"_rank.text", fsValue);
                fsValue.Dispose();
                
                // Player name
                fsValue = new GFXValue(data[i][1]);
                this.m_scoreInterface.SetVariable("_level0.Line"+(i+1)+"_player.text", fsValue);
                fsValue.Dispose();
                
                // Score
                fsValue = new GFXValue(data[i][2]);
                this.m_scoreInterface.SetVariable("_level0.Line"+(i+1)+"_score.text", fsValue);
                fsValue.Dispose();
            }
        }
        
        public void update(GameTime dt)
        {
            // DisablerCoconOnDemo always writes true to the home button's enabled flag, and here
            // it runs once per dirty flag.
            if (isDirty)
            {
                DisablerCoconOnDemo();
                isDirty = false;
            }
            
            if (this.requestingLeaderboard)
            {
                // Polling uses the LevelContainer's level id, while requestLeaderboard was given
                // m_game.m_levelId.
                int currentId = this.m_uiManager.m_game.LevelContainer.m_levelId;
                if (this.m_uiManager.m_game.leaderboardDataValid(currentId))
                {
                    var data = m_uiManager.m_game.getLeaderboardDatas(currentId);
                    this.writeLeaderboardEntries(data);
                    this.requestingLeaderboard = false;
                }
                
                // An unavailable board is written as an empty list, which becomes the placeholder
                // rows. This check runs even after valid data was written in the same frame.
                if (!m_uiManager.m_game.leaderboardAvailable(currentId))
                {
                    var data = new List<List<string>>();
                    this.writeLeaderboardEntries(data);
                    this.requestingLeaderboard = false;
                }
            }
            
            
            // The input freeze timer counts down before HandleInput reads it, so a 500 ms freeze
            // covers this frame.
            this.freezInputTimer -= dt.ElapsedGameTime.Milliseconds;

            // A click or Return refreshes the score, the pets and the total at once, so the skip
            // takes effect in this frame.
            if (HandleInput()) {
                updateTotalScore(dt);
                setPet();
                setTotalScore();
                unlockNewLevel();
            }
            SetGfxParams(m_uiManager.m_game.RenderManager);
            m_scoreInterface.Advance(dt.ElapsedGameTime.Milliseconds / 1000.0f);
            
            // previousTime is not updated while the timer sits at 0. After a skip sets TimerUpdate
            // to 0 in phase 2, previousTime stays at about its old value, for example 1500. The
            // 1200, 800 and 400 thresholds all count as crossed, so the remaining animations fire
            // and the phase reaches 10 within one frame.
            if (this.TimerUpdate != 0) 
                this.previousTime = this.TimerUpdate;
                
                
            this.TimerUpdate -= dt.ElapsedGameTime.Milliseconds;
            this.TimerUpdate = (int)MathHelper.Clamp(this.TimerUpdate, 0, 5000);
            this.timeRatio = (5000f - this.TimerUpdate) / 5000f;

            // Every frame until phase 100, the labels are rewritten from the current count values,
            // which come from the previous frame's ratio. The total is also recomputed.
            if (this.currentPhase < 100) {
                updateTotalScore(dt);
                setPollen();
                setTime();
                setHelys();
                setDeath();
                setTotalScore();

                if (needSetPnj) {
                    needSetPnj = false;
                    setPnj();
                }
                setPet();
                setTotalScore();
                
                // Phase 99 is set by the pet step below. The next frame plays the bloom if three
                // pets were saved, moves to phase 100 and tries the level unlock.
                if (currentPhase == 99) {
                    if (petSaveNum == 3)
                        m_scoreInterface.Invoke("_level0.playBloom", new List<GFXValue>());
                    
                    currentPhase++;
                    unlockNewLevel();
                }
            }
            
            // After unlockNewLevel sets 3000, the end animation plays once fewer than 100 ms
            // remain, about 2.9 seconds later.
            if (this.unlockBonusTimer > 0) {
                this.unlockBonusTimer -= dt.ElapsedGameTime.Milliseconds;
                if (this.unlockBonusTimer < 100) {
                    m_scoreInterface.Invoke("_level0.UnlockLevelEndAnim", new List<GFXValue>());
                    this.unlockBonusTimer = -1;
                }
            }
            
            // The phase ranges overlap, so a stat keeps updating after later ones start.
            // updatePolen bumps the phase before updateTime is checked, which lets the next stat
            // begin in the same frame.
            if (this.currentPhase > 0 && this.currentPhase < 10)
            {
                this.updatePolen(dt);
            }
            
            if (this.currentPhase > 1 && this.currentPhase < 10)
            {
                this.updateTime(dt);
            }
            
            if (this.currentPhase > 2 && this.currentPhase < 10)
            {
                this.updateHelys(dt);
            }
            
            if (this.currentPhase > 3 && this.currentPhase < 10)
            {
                this.updateDeath(dt);
            }
            
            if (this.currentPhase >= 10 && this.currentPhase < 100)
            {
                if (needSetPnj) {
                    needSetPnj = false;
                    setPnj();
                }

                if (!(this.TimerUpdate > 0))
                {
                    // Pets are revealed one every 500 ms, but only on levels whose pollen maximum
                    // is 300. Otherwise the screen goes straight to phase 99 once the 2000 ms step
                    // set by updateDeath runs out.
                    if (currentPetIndex < 3 && m_uiManager.m_game.GameContext.CurrentLevelContext.m_currentLevelPollenMax == 300)
                    {
                        this.TimerUpdate = 500;
                        this.currentPetIndex++;
                    }
                    else
                    {
                        this.currentPhase = 99;
                    }
                }
                
            }
        }

        /// <summary>
        /// Consumes the PnjsavedFirstTime flag, so the unlock animation and the bonus countdown
        /// start only once per time the flag is set.
        /// </summary>
        private void unlockNewLevel()
        {
            if (this.PnjsavedFirstTime) {
                this.m_scoreInterface.Invoke("_level0.UnlockLevel", new List<GFXValue>());
                this.unlockBonusTimer = 3000;
                this.PnjsavedFirstTime = false;
            }
        }

        private void updateHelys(GameTime dt) {
            this.currentHelys = (int)(this.m_uiManager.m_game.GameContext.CurrentLevelContext.m_currentLevelWings * this.timeRatio);
            // The threshold is 2/5 of DefilTime, 800 ms with the default 2000. The death animation
            // receives true when the level had no deaths.
            if (this.TimerUpdate < (this.DefilTime * 2 / 5f) && previousTime >= (this.DefilTime * 2 / 5f) ) {
                List<GFXValue> args = new List<GFXValue>();
                bool isValide  = this.m_uiManager.m_game.GameContext.CurrentLevelContext.m_currentLevelDeathCount == 0;
                args.Add(new GFXValue(isValide));
                this.m_scoreInterface.Invoke("_level0.playDeathAnim", args);
                this.currentPhase++;
                foreach (GFXValue value in args) {
                    value.Dispose();
                }
            }
        }
        
        /// <summary>
        /// Fires the total animation at 1/5 of DefilTime and ends the count-up when the timer hits
        /// 0. It resets the timer to 2000 for the pet step and jumps to phase 10.
        /// </summary>
        private void updateDeath(GameTime dt) {
            this.currentDeath = (int)(this.m_uiManager.m_game.GameContext.CurrentLevelContext.m_currentLevelDeathCount * this.timeRatio);
            if (this.TimerUpdate < (this.DefilTime / 5f) && previousTime >= (this.DefilTime / 5f) ) {
                this.m_scoreInterface.Invoke("_level0.playTotalAnim", new List<GFXValue>());
            }
            if (this.TimerUpdate == 0) {
                this.TimerUpdate = 2000;
                this.currentPhase = 10;
            }
        }

        private void updateTime(GameTime dt) {
            this.currentTime = (int)(this.m_uiManager.m_game.GameContext.CurrentLevelContext.m_currentLevelTime * this.timeRatio);
            // The threshold is 3/5 of DefilTime, 1200 ms by default.
            if (this.TimerUpdate < (this.DefilTime * 3 / 5f) && previousTime >= (this.DefilTime * 3 / 5f) ) {
                this.m_scoreInterface.Invoke("_level0.playHelysAnim", new List<GFXValue>());
                this.currentPhase++;
            }
        }

        private void updatePolen(GameTime dt) {
            this.currentPolen = (int)(this.m_uiManager.m_game.GameContext.CurrentLevelContext.m_currentLevelPollen * this.timeRatio);
            // The threshold is 4/5 of DefilTime, 1600 ms by default, and this is where the time
            // count begins.
            if (this.TimerUpdate < (this.DefilTime * 4 / 5f) && previousTime >= (this.DefilTime * 4 / 5f) ) {
                this.m_scoreInterface.Invoke("_level0.playTimeAnim", new List<GFXValue>());
                this.currentPhase++;
            }
        }

        /// <summary>
        /// The score is the sum of four parts. Pollen counts 100 each and wings 1000 each. The time
        /// part is 10000 at or under the reference time and falls linearly to 0 at five times it.
        /// Deaths add 10000 for none, otherwise 5000 - 500 per death floored at 0. The sum is then
        /// multiplied by 1 + found/3. For example, pollen 200, wings 3, 120 s against a 60 s
        /// reference and no deaths gives 20000 + 3000 + 7500 + 10000 = 40500, or 81000 with three
        /// pets found.
        /// </summary>
        private void updateTotalScore(GameTime dt)
        {
            int newScore = this.currentPolen * 100 + this.currentHelys * 1000;
            int refTime = this.m_uiManager.m_game.GameContext.CurrentLevelContext.m_currentLevelTimeReference;
            // Seconds over the reference, capped at four times the reference. For 120000 ms with a
            // reference of 60, this is 60, worth 10000 - 10000 * 60 / 240 = 7500.
            float time = MathHelper.Clamp(((float)this.currentTime / 1000f) - refTime, 0f , 4f * refTime);
            newScore += (int)(10000 - 10000 * time / (4 * refTime));
            if (this.currentDeath == 0) {
                newScore += 10000;
            } else {
                newScore += (int)MathHelper.Clamp(5000 - this.currentDeath * 500, 0, 5000);
            }
            int found = 0;
            // Only pets already revealed count, so the multiplier grows as currentPetIndex
            // advances.
            for (int i = 0; i < this.currentPetIndex; ++i) {
                if (m_uiManager.m_hud.m_petsFounds[i] != 0) {
                    ++found;
                }
            }
            newScore = (int)(newScore * (1f + found / 3f));

            if (m_uiManager.m_game.LevelContainer.isChallenge && m_uiManager.m_game.LevelContainer.challengeNoobMode)
            {
                // For the Novice challenge, only calculate score on time
                time = MathHelper.Clamp(((float)this.currentTime / 1000f) - refTime, 0f , 4f * refTime);
                this.currentLevelScore = (int)(10000 - 10000 * time / (4 * refTime));
            }
            else
            {
                // Once settled at phase 100, the total comes back from the level context, where
                // setTotalScore stored the last computed value. Further frames therefore do not
                // change it.
                this.currentLevelScore = (this.currentPhase == 100) ? this.m_uiManager.m_game.GameContext.CurrentLevelContext.m_currentTotalScore :  newScore;
            }
        }

        /// <summary>
        /// Copies the best-record fields into a new object, so the display shows the record as it
        /// stood when the level ended. It then focuses the OK button, resets the movie, blanks the
        /// total and starts a fresh count-up.
        /// </summary>
        public void prepareScoreData(LevelSaveData levelData, int nextlevel) {
            this.currentBestState = new LevelSaveData();
            this.currentBestState.m_bestScore = levelData.m_bestScore;
            this.currentBestState.m_bestTime = levelData.m_bestTime;
            this.currentBestState.m_maxPollenCollected = levelData.m_maxPollenCollected;
            this.currentBestState.m_deathCount = levelData.m_deathCount;
            this.currentBestState.m_levelID = levelData.m_levelID;
            this.currentTotalScore = levelData.m_bestScore;
            this.nextLevelId = nextlevel;
            GFXValue fsValue = new GFXValue(true);
            this.m_scoreInterface.SetVariable("_level0.ScoreOkbtn.focused", fsValue);
            fsValue.Dispose();
            this.m_scoreInterface.Invoke("_level0.reset", new List<GFXValue>());
            
            fsValue = new GFXValue(" ");
            this.m_scoreInterface.SetVariable("_level0.GlobalScore.TextCartouche.totalNb.text", fsValue);
            fsValue.Dispose();
            
            setDatas();
            
        }
        
        /// <summary>
        /// Resets the state and then writes each stat's labels. setPollen sees phase 0 here, plays
        /// the first animation and moves to phase 1.
        /// </summary>
        private void setDatas()
        {
            resetDefaultState();
            
            setTime();
            setPollen();
            setHelys();
            setPet();
            setDeath();
        }
        
        private void resetDefaultState()
        {
            this.isDirty = true;
            this.freezInputTimer = 0;
            this.needSetPnj = true;
            this.currentPhase = 0;
            this.currentPetIndex = 0;
            // Restarts the count-up timer at its full length, which sets timeRatio back to 0.6 on
            // the next update.
            this.TimerUpdate = this.DefilTime;
            this.m_scoreInterface.Invoke("_root.clearAllPet", new List<GFXValue>());
            this.petSaveNum = m_uiManager.m_game.GameContext.CurrentLevelContext.m_nbPetUnlocked;
        }

        /// <summary>
        /// Returns true if any event this frame was a mouse click or the Return key. Other keys
        /// only play the move sound. Before phase 10, a press ends the count-up by zeroing the
        /// timer. From phase 10 on, a press, or any event while the freeze is active, jumps to the
        /// settled phase 100 with all three pets shown.
        /// </summary>
        private bool HandleInput()
        {
            bool isClick = false;
            foreach (GFXEvent event2 in m_controlerManager.getMenuEvent()) {
                bool send = event2 is MouseClickEvent;
                KeyEvent keyPressed = event2 as KeyEvent;
                if (keyPressed != null) {
                    if (keyPressed.code != KeyCode.Return) {
                        this.m_uiManager.PlaySound("interface", "Move");
                    }
                    else
                    {
                        send = true;
                        this.m_uiManager.PlaySound("interface", "Click");
                    }
                }
                
                if (currentPhase >= 10) {
                    if (send || this.freezInputTimer > 0) {
                        this.m_scoreInterface.Invoke("_root.playTotalStatic", new List<GFXValue>());
                        this.setPollen();
                        this.setTime();
                        this.setHelys();
                        this.setDeath();
                        this.setPet();
                        this.currentPetIndex = 3;
                        // The freeze is set only on the first jump to phase 100. Later presses do
                        // not extend it.
                        if (this.currentPhase != 100)
                            this.freezInputTimer = 500;
                        this.currentPhase = 100;
                    }
                    // Events reach the movie's own buttons only after the freeze has expired.
                    if (this.freezInputTimer < 0)
                        this.m_scoreInterface.HandleEvent(event2);
                } else {
                    if (send) {
                        this.currentPetIndex = 3;
                        this.TimerUpdate = 0;
                    }
                }
                isClick |= send;
            }
            return isClick;
        }
        
        /// <summary>
        /// Rebuilt every frame, so a change in camera scale is picked up immediately. The movie is
        /// drawn at the origin, unrotated.
        /// </summary>
        private void SetGfxParams(RenderManager renderManager)
        {
            Vector2 scaleValue = Vector2.One * renderManager.Camera.m_resolutionRatioAndScale;
            Vector2 position = Vector2.Zero;
            
            this.m_scoreInterface.SetRotation(0f);
            this.m_scoreInterface.SetScale(scaleValue.X, scaleValue.Y);
            this.m_scoreInterface.SetPosition(position.X, position.Y);
        }

        public void Draw(RenderManager rm)
        {
            m_scoreInterface.Render();
        }
        
        private void setHelys()
        {
            // Shows one icon per wing up to four. For example, currentHelys 2 shows helys0 and
            // helys1.
            for (int i = 0; i < 4; i++) {
                using (GFXValue value = new GFXValue(currentHelys > i)) {
                    m_scoreInterface.SetVariable("_level0.CartHelys.helys" + i + ".visible", value);
                }
            }
        }

        private void setPollen()
        {
            // Starts the first animation when the phase is 0, which begins the count-up driven by
            // update.
            if (currentPhase == 0) {
                m_scoreInterface.Invoke("_level0.playPolenAnim", new List<GFXValue>());
                currentPhase++;
            }
            string str = this.currentPolen + "/" + m_uiManager.m_game.GameContext.CurrentLevelContext.m_currentLevelPollenMax;
            
            // In novice challenges the pollen text becomes "-", and the level context's pollen is
            // set to 0. Later counts and the score then treat pollen as zero.
            if (m_uiManager.m_game.LevelContainer.isChallenge && m_uiManager.m_game.LevelContainer.challengeNoobMode)
            {
                str = "-";
                m_uiManager.m_game.GameContext.CurrentLevelContext.m_currentLevelPollen = 0;
            }
            
            GFXValue value = new GFXValue(str);
            m_scoreInterface.SetVariable("_level0.CartPolen.polenText.scoreNb.text", value);
            value.Dispose();
            
            str = this.currentBestState.m_maxPollenCollected.ToString();
            
            // When the stored best death count is above 990, the best pollen shows "-" instead of
            // a number.
            if (this.currentBestState.m_deathCount > 990)
            {
                str = "-";
            }
            value = new GFXValue(str);
            m_scoreInterface.SetVariable("_level0.CartPolen.polenText.scoreBestNb.text", value);
            value.Dispose();
        }
        
        private void setTime()
        {
            // Converts milliseconds to MM:SS. For example, 125400 gives 2 minutes and 5 seconds,
            // "02:05". Totals of 100 minutes or more print more digits.
            int time = currentTime;
            int minute = time / 60000;
            int second = (time - minute * 60000) / 1000;
            string str = string.Format("{0:D2}", minute) + ":" + string.Format("{0:D2}", second);
            
            GFXValue value = new GFXValue(str);
            m_scoreInterface.SetVariable("_level0.CartTime.TimeText.timeNb.text", value);
            value.Dispose();
            
            time = currentBestState.m_bestTime;
            
            // A stored best time above 1000000 ms is shown as "-".
            if (time > 1000000) {
                str = "-";
            } else {
                minute = time / 60000;
                second = (time - minute * 60000) / 1000;
                str = string.Format("{0:D2}", minute) + ":" + string.Format("{0:D2}", second);
            }
            value = new GFXValue(str);
            m_scoreInterface.SetVariable("_level0.CartTime.TimeText.timeBestNb.text", value);
            value.Dispose();
        }
        
        private void setDeath()
        {
            string str = currentDeath.ToString();
            // Calls the game's unlockAchievment with id 10 on each refresh while more than 49
            // deaths are displayed.
            if (currentDeath > 49) { m_uiManager.m_game.unlockAchievment(10); }
            GFXValue value = new GFXValue(str);
            m_scoreInterface.SetVariable("_level0.CartDeath.deathText.deathNb.text", value);
            value.Dispose();

            if (currentBestState.m_deathCount > 990)
            {
                str = "-";
            }
            else
            {
                str = currentBestState.m_deathCount.ToString();
            }
            value = new GFXValue(str);
            m_scoreInterface.SetVariable("_level0.CartDeath.deathText.deathBestNb.text", value);
            value.Dispose();
        }
        
        private void setTotalScore()
        {
            // The local variable hides the field of the same name, so the field set by
            // prepareScoreData keeps the best score. The value written to the level context is the
            // one updateTotalScore reads back at phase 100.
            int currentTotalScore = this.currentLevelScore;
            GFXValue value = new GFXValue(currentTotalScore);
            m_scoreInterface.SetVariable("_level0.GlobalScore.TextCartouche.totalNb.text", value);
            value.Dispose();
            m_uiManager.m_game.GameContext.CurrentLevelContext.m_currentTotalScore = currentTotalScore;
            
            string str = currentBestState.m_bestScore.ToString();
            value = new GFXValue(str);
            m_scoreInterface.SetVariable("_level0.GlobalScore.TextCartouche.totalBestNb.text", value);
            value.Dispose();
        }
        
        /// <summary>
        /// Acts only in challenges. The id passed to PnjVisible is the level id plus 100 unless
        /// justSavePnj is set. In that case the bare id is used and the bloom animation plays.
        /// </summary>
        private void setPnj() {
            if (m_uiManager.m_game.LevelContainer.isChallenge) {
                this.m_scoreInterface.Invoke("_root.clearAllPNJ", new List<GFXValue>());
                List<GFXValue> fsArgs = new List<GFXValue>();
                int id = m_uiManager.m_game.LevelContainer.m_levelId;
                
                if (!this.justSavePnj) {
                    id += 100;
                } else {
                    this.m_scoreInterface.Invoke("_level0.playBloom", new List<GFXValue>());
                }
                
                fsArgs.Add(new GFXValue(id));
                fsArgs.Add(new GFXValue(true));
                this.m_scoreInterface.Invoke("_level0.PnjVisible", fsArgs);
                foreach (GFXValue value in fsArgs) {
                    value.Dispose();
                }
                fsArgs.Clear();
                
                fsArgs.Add(new GFXValue(true));
                this.m_scoreInterface.Invoke("_level0.playChallengeAppear", fsArgs);
                foreach (GFXValue value in fsArgs) {
                    value.Dispose();
                }
                fsArgs.Clear();
            }
        }
        
        /// <summary>
        /// Acts only outside challenges. For each revealed index it sends the index, the HUD's
        /// found value and whether that value is nonzero. Indexes must stay within m_petsFounds.
        /// </summary>
        private void setPet() {
            if (!m_uiManager.m_game.LevelContainer.isChallenge) {
                for (int i = 0; i < this.currentPetIndex; i++) {
                    List<GFXValue> fsArgs = new List<GFXValue>();
                    fsArgs.Add(new GFXValue(i));
                    fsArgs.Add(new GFXValue(this.m_uiManager.m_hud.m_petsFounds[i]));
                    fsArgs.Add(new GFXValue(this.m_uiManager.m_hud.m_petsFounds[i] != 0));
                    this.m_scoreInterface.Invoke("_root.setVisible", fsArgs);
                    foreach (GFXValue value in fsArgs) {
                        value.Dispose();
                    }
                }
            }
        }
        
        /// <summary>
        /// Only the managed path releases the movie. The class has no finalizer.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if (disposing) {
                this.m_scoreInterface.Dispose();
            }
        }
        
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        
        /// <summary>
        /// Writes true into the home button's enabled variable each time it is called.
        /// </summary>
        internal void DisablerCoconOnDemo() {
            bool isBestRecord = true;
            GFXValue fsValue = new GFXValue(isBestRecord);
            this.m_scoreInterface.SetVariable("_level0.ScoreHomebtn.enabled", fsValue);
            fsValue.Dispose();
        }
    }
}
