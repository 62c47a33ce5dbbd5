/*
 * Runs the Flash pause menu, which also serves as the main menu, by answering the FSCommands its
 * buttons send: resuming or leaving the game, reading and writing the game's config, and rebinding
 * controls. initialise subscribes to the wrapper's shared command handler and loads the movie, and
 * Dispose unsubscribes and frees it. While onMappingState is set, update polls the controller for
 * the next key, pad button or mouse button instead of passing menu input to the movie. Binding an
 * input saves the mapping and rewrites the button labels. The keyboard and pad mappings use one
 * slot order and the mouse mapping another.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using ScaleformNet;
using ToMapEditor.Tools;
using DrateLin.Controller;

namespace DrateLin.Engine.UI
{
    /// <summary>
    /// The pause menu, which is also the main menu (setMainMenu): a Flash movie whose buttons send
    /// FSCommands. It resumes, restarts, goes home, quits or plays, shows and applies the options,
    /// and remaps the controls: after PauseMappingStart the next key, pad button or mouse button
    /// pressed is bound to the action.
    /// </summary>
    public class PauseUI : IDisposable
    {
        /// <summary>
        /// Actions in the slot order of the keyboard and pad mappings (FreeStyleKeyboard,
        /// FreeStylePad).
        /// </summary>
        private static readonly string[] s_keyActions = { "jump", "glide", "special", "switch", "back", "cancel" };
        /// <summary>
        /// Actions in the slot order of the mouse mapping (FreeStyleMouse).
        /// </summary>
        private static readonly string[] s_mouseActions = { "jump", "glide", "switch", "special", "cancel", "back" };

        private UIManager m_uiManager;
        private GFXInterface m_pauseInterface;
        private ControlerManager m_controlerManager;

        /// <summary>
        /// True while waiting for the key to bind to m_mappingAction.
        /// </summary>
        public bool onMappingState;
        /// <summary>
        /// The action name from the last PauseMappingStart; updateMapping looks up its slot in both
        /// action arrays.
        /// </summary>
        private string m_mappingAction;

        public PauseUI(UIManager manager, ControlerManager ctrlManager)
        {
            this.m_uiManager = manager;
            this.m_controlerManager = ctrlManager;
        }

        public void initialise()
        {
            GFXFSCommandHandlerEx gfxFsCommandHandler = GFXManager.GetFSCommandHandler() as GFXFSCommandHandlerEx;

            if (gfxFsCommandHandler != null)
                gfxFsCommandHandler.OnCommand += new GFXFSCommandHandlerEx.FSCommandHandlerDelegateEx(this.g_OnCommand);

            this.m_pauseInterface = GFXManager.LoadInterface(PathManager.GetContentPath("UI\\PauseUI.swf"));
        }

        private void g_OnCommand(GFXInstance instance, string command, string arg)
        {
            // Commands from every movie arrive here; names not listed, such as the easy-mode ones,
            // are ignored.
            Game game = m_uiManager.m_game;
            switch (command)
            {
                case ("PauseResume"):
                    resume();
                    break;
                case ("PausePlay"):
                    // Unlike restart, home and quit, play does not run resume: it only clears the
                    // menu flag before handing over to onPlay.
                    m_controlerManager.onMenu = false;
                    m_uiManager.onPlay();
                    break;
                case ("PauseRestart"):
                    // Restart, home and quit first leave the pause through resume, so audio and
                    // the player are unpaused before the UI manager acts.
                    resume();
                    m_uiManager.onRestart();
                    break;
                case ("PauseHome"):
                    resume();
                    m_uiManager.onHome();
                    break;
                case ("PauseQuit"):
                    resume();
                    m_uiManager.onQuit();
                    break;
                case ("PauseOptionOpen"):
                    // Each time the options open, the UI manager's stored language is reset to the
                    // configured one; PauseOptionLanguage then replaces it with the player's pick.
                    m_uiManager.storeLanguageChange(game.getConfig().language);
                    setOptions();
                    break;
                case ("PauseOptionLanguage"):
                    m_uiManager.storeLanguageChange(arg);
                    break;
                case ("PauseOptionVSync"):
                    // VSync is applied and saved at once, without waiting for Apply; bool.Parse
                    // accepts "true" or "false" in any letter case and throws on other text.
                    game.getConfig().VSync = bool.Parse(arg);
                    game.SwitchScreenSynchro();
                    game.saveConfig();
                    break;
                case ("PauseOptionApply"):
                    // arg: "ratio;vsync;volume;fullscreen", e.g. "1;true;10;false".
                    string[] values = arg.Split(';');
                    // The ratio and volume are parsed with the invariant culture, so "1.5" reads
                    // as one and a half whatever the system culture; setOptions then shows the
                    // values as stored.
                    game.setConfig(float.Parse(values[0], CultureInfo.InvariantCulture), bool.Parse(values[1]), float.Parse(values[2], CultureInfo.InvariantCulture), bool.Parse(values[3]));
                    setOptions();
                    break;
                case ("PauseMappingOpen"):
                    setMappingTexts();
                    break;
                case ("PauseMappingStart"):
                    m_mappingAction = arg;
                    // Mapping starts only for a name found in s_keyActions, so the slot lookup in
                    // updateMapping never gives -1; any other name only records the action.
                    onMappingState = Array.IndexOf(s_keyActions, arg) >= 0;
                    break;
                case ("PauseMappingDefault"):
                    // All three device mappings go back to their defaults together and are saved
                    // before the labels are rewritten.
                    m_controlerManager.setKeyboardMapping(m_controlerManager.getKeyboardDefaultMapping());
                    m_controlerManager.setPadMapping(m_controlerManager.getPadDefaultMapping());
                    m_controlerManager.setMousedMapping(m_controlerManager.getMouseddefaultMapping());
                    m_controlerManager.saveMapping();
                    setMappingTexts();
                    break;
                case ("PauseMappingJumpForGlide"):
                    m_controlerManager.setJumpForGlide(bool.Parse(arg));
                    m_controlerManager.saveMapping();
                    break;
            }
        }

        /// <summary>
        /// Leaves the pause as the pause key does.
        /// </summary>
        private void resume()
        {
            Game game = m_uiManager.m_game;
            // Clears the game's pause flag and the menu flag, then unpauses audio and the player.
            game.GameContext.Pause = false;
            m_controlerManager.onMenu = false;
            game.AudioEngine.onPause(false);
            game.LevelContainer.m_Player.onPause(false);
        }

        private void setOptions()
        {
            GameConfig config = m_uiManager.m_game.getConfig();
            // The ratio is written with the invariant culture, so the movie gets a dot decimal,
            // the same form PauseOptionApply parses with.
            setText("_level0.OptionRatio.text", config.ResolutionRatio.ToString(CultureInfo.InvariantCulture));
            setText("_level0.OptionVolume.text", config.Volume.ToString());
            setText("_level0.OptionLanguage.text", config.language);
            // The flags go to the checkboxes' selected property as booleans, and each GFXValue is
            // disposed right after the call.
            using (GFXValue value = new GFXValue(config.VSync))
            {
                m_pauseInterface.SetVariable("_level0.OptionVSync.selected", value);
            }
            using (GFXValue value = new GFXValue(config.isFullScreen))
            {
                m_pauseInterface.SetVariable("_level0.OptionFullScreen.selected", value);
            }
        }

        private void setMappingTexts()
        {
            foreach (string action in s_keyActions)
            {
                // Writes one label per action; for example, the jump binding goes to
                // _level0.Mapping_jump.text. The keyboard order is used because both arrays hold
                // the same six names.
                setText("_level0.Mapping_" + action + ".text", m_controlerManager.getButtonText(action));
            }
        }

        private void setText(string path, string text)
        {
            using (GFXValue value = new GFXValue(text))
            {
                m_pauseInterface.SetVariable(path, value);
            }
        }

        /// <summary>
        /// Binds the first new key, pad button or mouse button to the action being mapped; a fresh
        /// Escape cancels.
        /// </summary>
        private void updateMapping()
        {
            Keys key = m_controlerManager.GetKeyPressed();
            Buttons button = m_controlerManager.GetPadKeyPressed();
            MouseButtons mouse = m_controlerManager.GetMousseButtonPressed();
            // Keyboard and pad share this slot, while the mouse uses its own order: special is
            // slot 2 here but slot 3 in the mouse mapping.
            int slot = Array.IndexOf(s_keyActions, m_mappingAction);
            // Escape is never bound. While it is held the code keeps waiting, and only a fresh
            // press leaves mapping without saving.
            if (key == Keys.Escape)
            {
                if (m_controlerManager.Input.IsKeyPressed(Keys.Escape))
                    onMappingState = false;
                return;
            }
            // If several inputs are pressed in the same frame, keyboard wins over pad and pad over
            // mouse. The binding replaces the slot's whole list with that single input.
            if (key != Keys.None)
            {
                List<List<Keys>> mapping = m_controlerManager.getKeyboardMapping();
                mapping[slot] = new List<Keys> { key };
                m_controlerManager.setKeyboardMapping(mapping);
            }
            else if (button != Buttons.BigButton)
            {
                // Buttons.BigButton counts as no pad button in the test above, so it can never be
                // bound.
                List<List<Buttons>> mapping = m_controlerManager.getPadMapping();
                mapping[slot] = new List<Buttons> { button };
                m_controlerManager.setPadMapping(mapping);
            }
            else if (mouse != MouseButtons.none)
            {
                List<List<MouseButtons>> mapping = m_controlerManager.getMousedMapping();
                mapping[Array.IndexOf(s_mouseActions, m_mappingAction)] = new List<MouseButtons> { mouse };
                m_controlerManager.setMousedMapping(mapping);
            }
            else
            {
                // Nothing was pressed, so the method keeps waiting and the next update polls
                // again.
                return;
            }
            // Once mapping state is cleared, the next update passes menu events to the movie
            // again.
            onMappingState = false;
            m_controlerManager.saveMapping();
            setMappingTexts();
        }

        public void setMainMenu(bool active)
        {
            List<GFXValue> args = new List<GFXValue>();
            args.Add(new GFXValue(active));
            m_pauseInterface.Invoke("_root.setMainMenu", args);
            // The argument is freed once Invoke has returned.
            args[0].Dispose();
        }

        /// <summary>
        /// Greys out the restart and home (cocoon) buttons, e.g. in a hub level.
        /// </summary>
        public void DisablerRestartAndCocoon(bool disable)
        {
            using (GFXValue value = new GFXValue(!disable))
            {
                // Both buttons take the inverse of disable as their enabled flag.
                m_pauseInterface.SetVariable("_level0.PauseRestartbtn.enabled", value);
            }
            using (GFXValue value = new GFXValue(!disable))
            {
                m_pauseInterface.SetVariable("_level0.PauseHomebtn.enabled", value);
            }
        }

        public void update(GameTime dt)
        {
            if (onMappingState)
            {
                // While mapping, menu events are not read, so the input being bound does not also
                // move through the menu.
                updateMapping();
            }
            else
            {
                foreach (GFXEvent e in m_controlerManager.getMenuEvent())
                {
                    KeyEvent keyPressed = e as KeyEvent;
                    if (keyPressed != null)
                    {
                        this.m_uiManager.PlaySound("interface", keyPressed.code == KeyCode.Return ? "Click" : "Move");
                    }
                    this.m_pauseInterface.HandleEvent(e);
                }
            }
            // Scale and position are set again every frame, so a change in the camera's resolution
            // ratio shows at once.
            SetGfxParams(m_uiManager.m_game.RenderManager);
            // The TimeSpan's milliseconds part gives the seconds step: 16 ms of game time advances
            // the movie 0.016 s.
            m_pauseInterface.Advance(dt.ElapsedGameTime.Milliseconds / 1000.0f);
        }

        private void SetGfxParams(RenderManager renderManager)
        {
            Vector2 scaleValue = Vector2.One * renderManager.Camera.m_resolutionRatioAndScale;
            this.m_pauseInterface.SetRotation(0f);
            this.m_pauseInterface.SetScale(scaleValue.X, scaleValue.Y);
            this.m_pauseInterface.SetPosition(0f, 0f);
        }

        public void Draw(RenderManager rm)
        {
            m_pauseInterface.Render();
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The handler is shared by every movie: a disposed menu stops hearing commands.
                GFXFSCommandHandlerEx gfxFsCommandHandler = GFXManager.GetFSCommandHandler() as GFXFSCommandHandlerEx;
                if (gfxFsCommandHandler != null)
                    gfxFsCommandHandler.OnCommand -= new GFXFSCommandHandlerEx.FSCommandHandlerDelegateEx(this.g_OnCommand);
                // The movie is freed only after this menu has unsubscribed from the shared
                // handler.
                this.m_pauseInterface.Dispose();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
