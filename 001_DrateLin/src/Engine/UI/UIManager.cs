using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ToMapEditor.Tools;
using ScaleformNet;

namespace DrateLin.Engine.UI
{
    public class UIManager : IDisposable
    {
        // Liste des traductions
        public List<TranslatorDictionary> translatorList = new List<TranslatorDictionary>();
        // Langue actuelle des traductions
        private TranslatorDictionary m_curentTranslator;

        public bool onMain;

        public bool ShoulDrawHud;
        public Game m_game;

        public Hud m_hud;
        public PauseUI m_pauseUI;
        public ScoreUi m_scoreUI;
        public NoobUI m_noobUI;

        public GFXAnimation m_autoSaveInterface;
        public int AutoSaveTimer = 0;

        public UIManager(Game game, string TranslatorPath)
        {
            m_game = game;
            translatorList = (List<TranslatorDictionary>)ToMapEditor.Tools.XmlSerializable.LoadFromFile<List<TranslatorDictionary>>(TranslatorPath);
            foreach (TranslatorDictionary dict in translatorList)
                dict.onLoad();
            m_curentTranslator = null;
        }

        string OnTranslation(string instanceName, string key)
        {
            if (m_curentTranslator != null)
                return m_curentTranslator.getTranslation(key);

            return string.Empty;
        }// Fin on onTranslation;

        public string TemporaryLanguage;

        /// <summary>
        /// Changement de la langue
        /// </summary>
        /// <param name="lang">Langue</param>
        public void storeLanguageChange(string lang)
        {
            // Only records the choice; the active translator changes when restTranslator runs.
            TemporaryLanguage = lang;
            
        }// Fin on changeLanguage;

        public void restTranslator(string lang)
        {
            m_curentTranslator = null;
            foreach (TranslatorDictionary dict in this.translatorList)
            {
                // CompareTo is culture-aware, and the first dictionary matching the language wins.
                // With no match the translator stays null and every key translates to an empty
                // string.
                if (dict.m_language.CompareTo(lang) == 0)
                {
                    this.m_curentTranslator = dict;
                    break;
                }
            }
            // On relance les calcul de l'UI :/;
            if (m_scoreUI != null)
                m_scoreUI.reset();
            // These are null on the first call from initialize, which runs before the score and
            // noob screens are created.
            if (m_noobUI != null)
                m_noobUI.reset();
        }// Fin de la fonction restTranslator;

        /// <summary>
        /// Initialisation de l'interface utilisateur
        /// </summary>
        public void initialize(string lang)
        {
            GFXTranslatorEx translator = GFXManager.GetTranslator() as GFXTranslatorEx;
            // Event de traduction
            translator.OnTranslation += new GFXTranslatorEx.TranslatorDelegateEx(OnTranslation);
            // On Récupère les traductions
            this.restTranslator(lang);
            // On Charge l'UI

            // On créer l'interface du Hud
            m_hud = new Hud(this);
            // On créer l'interface du menu pause
            m_pauseUI = new PauseUI(this, this.m_game.ControlerManager);
            m_pauseUI.initialise();
            // On créer l'interface du menu score
            m_scoreUI = new ScoreUi(this, this.m_game.ControlerManager);
            m_scoreUI.initialise();
            // On créer l'interface du mode noob
            m_noobUI = new NoobUI(this, this.m_game.ControlerManager);
            m_noobUI.initialise();

            // On charge l'interface d'autosave
            m_autoSaveInterface = GFXManager.LoadAnimation(PathManager.GetContentPath("UI\\AutoSave.swf"));
        }// Fin de la fonction initialize;

        /// <summary>
        /// The updateLogic function
        /// </summary>
        /// <param name="dt">The deltaTime</param>
        public void update(GameTime dt)
        {
            // ==> On gère l'autosave
            // if on veut update l'interface
            if (AutoSaveTimer > 0)
            {
                // On actualise le compteur
                AutoSaveTimer -= dt.ElapsedGameTime.Milliseconds;
                // On met à jour l'interface
                m_autoSaveInterface.Advance((float)(dt.ElapsedGameTime.Milliseconds) / 1000f);
                // On Récupère l'échelle de l'UI
                Vector2 scaleXY = Vector2.One * m_game.RenderManager.Camera.m_resolutionRatioAndScale * 0.75f;
                // On calcule les nouvelles positions de l'UI
                Vector2 position = new Vector2(32, 32);

                // On met à jours l'echelle de l'interface
                m_autoSaveInterface.SetRotation(0);
                m_autoSaveInterface.SetScale(scaleXY.X, scaleXY.Y);
                m_autoSaveInterface.SetPosition(position.X, position.Y);
            }

            this.m_hud.update(dt);
            if (this.m_game.GameContext.Pause)
            {
                this.m_pauseUI.update(dt);
            }
            if (this.m_game.GameState == GameState.SCORE_LEVEL)
            {
                this.m_scoreUI.update(dt);
            }
            if (this.onMain)
            {
                this.m_pauseUI.update(dt);
            }
            if (this.m_game.GameContext.challengePause)
            {
                this.m_noobUI.update(dt);
            }
        } //Fin du UpdateLogic;

        public void Draw()
        {
            // The score screen takes precedence over the main menu, which takes precedence over
            // the pause and noob screens.
            if (this.m_game.GameState == GameState.SCORE_LEVEL)
            {
                this.drawScore();
                // The autosave indicator renders after the other screens in every branch, so it is
                // drawn over them.
                DrawSave();
                // Drawing is re-initialised and the sampler state reset after these renders, so
                // later drawing does not start from the state they leave.
                m_game.RenderManager.InitializeDraw();
                m_game.RenderManager.ResetSamplerState();
            }
            else if (this.onMain)
            {
                // On lui fait dessiner son contenue;
                this.m_pauseUI.Draw(this.m_game.RenderManager);
                DrawSave();
                m_game.RenderManager.InitializeDraw();
                m_game.RenderManager.ResetSamplerState();
            }
            else
            {
                if (this.m_game.GameContext.Pause)
                {
                    this.m_pauseUI.Draw(this.m_game.RenderManager);
                }
                if (this.m_game.GameContext.challengePause)
                {
                    this.m_noobUI.Draw(this.m_game.RenderManager);
                }
                DrawSave();
                m_game.RenderManager.InitializeDraw();
                m_game.RenderManager.ResetSamplerState();
            }
        }// Fin de la fonction draw;

        private void DrawSave()
        {
            if (AutoSaveTimer > 0)
            {
                this.m_autoSaveInterface.Render();
            }
        }

        public void drawScore()
        {
            // On dessine
            this.m_scoreUI.Draw(this.m_game.RenderManager);
        }// Fin de la fonction drawScore;

        public void DrawHud(RenderManager renderManager)
        {
            // The HUD is hidden on the main menu whatever ShoulDrawHud says.
            if (this.onMain)
            {
                return;
            }

            if (ShoulDrawHud)
            {
                this.m_hud.draw(renderManager);
            }
        }// Fin de la fonction DrawHud;

        public void switchPlayer(int id)
        {
            this.m_hud.switchPlayer(id);
        }// Fin de la fonction switchPlayer;

        /// <summary>
        /// Reset all texture display
        /// </summary>
        public void reset()
        {
            this.m_hud.clear();
            ShoulDrawHud = true;
        }// Fin de la fonction reset;

        #region Gestion des events **************************************
        public void setMainMenu(bool active)
        {
            // While onMain is set, this method changes nothing, even for false; onPlay is what
            // clears it.
            if (this.onMain)
                return;
            this.onMain = active;
            this.m_game.ControlerManager.onMenu = active;
            this.m_pauseUI.setMainMenu(active);
            if (active)
            {
                this.m_game.LevelContainer.m_Player.m_visible = false;
            }
        }// Fin de la fonction setMainMenu;

        public void onQuit()
        {
            // Level 70 is the quit target: quitting from it exits the game, and from any other
            // level the player is hidden and level 70 is loaded.
            if (this.m_game.LevelContainer.m_levelId == 70)
            {
                this.m_game.Exit();
                return;
            }
            else
            {
                this.m_game.LevelContainer.m_Player.m_visible = false;
                this.ChangeLevel(70);
            }
        }//Fin de onQuit;

        public void StopChallenge(bool NoobMode, string arg)
        {
            bool resultParse;
            // A null or unparsable argument counts as false, which leaves challengeNoobAskAllow
            // true; "true" in any case sets it false.
            if (!bool.TryParse(arg, out resultParse))
                resultParse = false;
            this.m_game.LevelContainer.challengeNoobMode = NoobMode;
            this.m_game.LevelContainer.challengeNoobAskAllow = !resultParse;
            this.m_game.GameContext.challengePause = false;
        }// Fin du stop challenge;

        public void onHome()
        {
            int id = this.m_game.LevelContainer.getWorldId();
            // A world id w maps to level (w - 1) * 10, e.g. world 3 goes to level 20.
            id = (id - 1) * 10;
            this.m_game.onChangeLevel(id);
        }// Fin de la fonction onHome;

        public void onRestart()
        {
            int id = this.m_game.LevelContainer.m_levelId;
            // Level ids ending in 9 and below 50 restart from the level before, e.g. 29 restarts
            // at 28, while 59 restarts as 59.
            if (this.m_game.LevelContainer.m_levelId % 10 == 9 && this.m_game.LevelContainer.m_levelId < 50)
            {
                id--;
            }
            this.m_game.onChangeLevel(id);
        }// Fin de la fonction onRestart;

        public void ChangeLevel(int id)
        {
            this.m_game.onChangeLevel(id);
        }// Fin de la fonction changeLevel;

        public void onPlay()
        {
            this.onMain = false;
            int id = 80;
            // The initial 80 is always overwritten; only a configured start level of 1 is replaced
            // by 80.
            id = this.m_game.getConfig().StartLevel;
            if (id == 1)
                id = 80;
            this.m_game.onChangeLevel(id);
        }// Fin de la fonction onPlay;
        #endregion

        #region MANAGE **************************************************

        internal void ActivePause(bool pause)
        {
            if (pause)
            {
                checkPauseInCocoon();
                this.setMainMenu(false);
            }
        }

        public void checkPauseInCocoon()
        {
            //Deactivate restart if player in 0
            this.m_pauseUI.DisablerRestartAndCocoon((this.m_game.m_levelId % 10 == 0 && this.m_game.m_levelId < 50));
        }

        internal bool CanPressPause()
        {
            // No pause while a key is being remapped (Escape then cancels the remap).
            return !m_pauseUI.onMappingState;
        }

        internal void unlockPet(int petID, int hunVignettename)
        {
            this.m_hud.unlockPet(petID, hunVignettename);
        }

        #endregion

        public void PlaySound(string goupeName, string name)
        {
            m_game.AudioEngine.PlayFx(goupeName, name,false);
        }

        #region IDisposable implementation ****************************
        protected virtual void Dispose(bool disposing)
        {
            // Expects initialize to have run; these fields are null before it.
            if (disposing)
            {
                m_pauseUI.Dispose();
                m_hud.Dispose();
                m_scoreUI.Dispose();
                m_noobUI.Dispose();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
