/*
 * Merges gamepad, keyboard and mouse into one set of game actions, each true when any gameplay
 * device reports it and the window has focus. Separate menu pad and keyboard objects add to menu
 * navigation, which getMenuEvent turns into Scaleform events. Update must run each frame to
 * refresh the shared Input object and track which device is in use; that choice drives the labels
 * from getButtonText. intialize must run before anything else: it builds Input and the device
 * objects, then loads the per-slot mapping file that saveMapping writes.
 */
using System;
using System.Collections.Generic;
using DrateLin.Engine;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using ScaleformNet;
using ToMapEditor.Tools;

namespace DrateLin.Controller
{
    public class ControlerManager
    {
        #region members
        /// <summary>
        /// Gameplay devices feed the action properties; the menu devices only add to menu
        /// directions, validate and cancel.
        /// </summary>
        private FreeStylePad m_gamePad { get; set; }
        private FreeStylePad m_menuPad { get; set; }

        private FreeStyleKeyboard m_gameKeyboard { get; set; }
        private FreeStyleKeyboard m_menuKeyboard { get; set; }
        /// <summary>
        /// Holds the gameplay keyboard object while the game is paused and is null otherwise; only
        /// SetPause sets it.
        /// </summary>
        private FreeStyleKeyboard m_pausedKeyboard;

        private FreeStyleMouse m_gameMouse { get; set; }
        private FreeStyleMouse m_menuMouse { get; set; }

        /// <summary>
        /// Write it through setJumpForGlide so the three gameplay devices get the same value;
        /// assigning this field directly leaves them unchanged.
        /// </summary>
        public bool m_JumpForGlide = false;
        /// <summary>
        /// Loaded from and saved to the mapping file, and exposed read-only through
        /// isTargetingWithMouse.
        /// </summary>
        public bool m_targetWithMouse = true;

        /// <summary>
        /// When true, the direction properties also read the menu devices and ignore window focus.
        /// </summary>
        public bool onMenu = false;

        public GameContext GameContext;

        private Input input { get; set; }
        public Input Input
        {
            get { return input; }
            set { input = value; }
        }
        /// <summary>
        /// Set by Update from pad activity; when true, getButtonText takes labels from the pad
        /// mappings, otherwise from the mouse and then the keyboard.
        /// </summary>
        public bool isUsingKeyboard = true;
        /// <summary>
        /// Milliseconds counted down by Update; starting at -1 means the first pad frame sets
        /// isUsingKeyboard at once.
        /// </summary>
        public float keyboardTimer = -1;

        public bool isUsingMouse = true;
        /// <summary>
        /// Milliseconds of mouse inactivity left before Update clears isUsingMouse.
        /// </summary>
        public float mouseTimer = -1;
        #endregion
        #region constructor
        public ControlerManager(GameContext gc)
        {
            GameContext = gc;
        }

        #endregion
        #region initialisation
        public void intialize()
        {
            // All device objects share this one Input instance, so a single Input.Update per frame
            // refreshes them all.
            Input = new Input();
            m_gameKeyboard = new FreeStyleKeyboard(Input);
            m_gamePad = new FreeStylePad(Input);
            m_gameMouse = new FreeStyleMouse(Input);

            m_menuPad = new FreeStylePad(Input);
            // Only the menu devices get menu initialisation; the gameplay devices keep their
            // defaults until ReadMappingConfig replaces them.
            m_menuPad.initialiseAsMenuPad();
            m_menuKeyboard = new FreeStyleKeyboard(Input);
            m_menuKeyboard.initialiseAsMenuKeyboard();

            // Set before ReadMappingConfig so that a saved value overrides this default when the
            // file exists.
            setJumpForGlide(false);

            ReadMappingConfig();
        }
        public void setJumpForGlide(bool j4G)
        {
            m_JumpForGlide = j4G;
            m_gameKeyboard.m_JumpForGlide = j4G;
            m_gamePad.m_JumpForGlide = j4G;
            m_gameMouse.m_JumpForGlide = j4G;
        }
        public List<GFXEvent> getMenuEvent()
        {
            // Builds a new list on each call: a mouse move always, a mouse down while the left
            // button is held, a click on release, then one key event per direction pressed and
            // Return for validate.
            List<GFXEvent> evs = new List<GFXEvent>();
            Vector2 pos = GetMousePosition();
            evs.Add(new MouseMoveEvent(pos.X, pos.Y));
            if (Input.IsMouseButtonDown(MouseButtons.LeftButton))
            {
                evs.Add(new MouseDownEvent(pos.X, pos.Y, 0));
            }
            if (Input.IsMouseButtonReleased(MouseButtons.LeftButton))
            {
                evs.Add(new MouseClickEvent(pos.X, pos.Y, 0));
            }

            // On menus these direction properties also read the menu devices.
            if(DownJustPressed)
                evs.Add(new KeyEvent(KeyCode.Down));
            if(UpJustPressed)
                evs.Add(new KeyEvent(KeyCode.Up));
            if (LeftJustPressed)
                evs.Add(new KeyEvent(KeyCode.Left));
            if (RightJustPressed)
                evs.Add(new KeyEvent(KeyCode.Right));
            if (ValidatePressed)
                evs.Add(new KeyEvent(KeyCode.Return));
            return evs;
        }
        public Microsoft.Xna.Framework.Vector2 GetMousePosition()
        {
            Microsoft.Xna.Framework.Input.MouseState mouseState = Input.getMouseState();
            Microsoft.Xna.Framework.Vector2 mpos = new Microsoft.Xna.Framework.Vector2(mouseState.X, mouseState.Y);

            float fullScreenDif = GameContext.ActualRatio;

            // Example: with ActualRatio 1, screenRatio (1,1) and a zero offset, mouse X 1280 gives
            // relative 0.5 and returns 1280, and X 640 returns 640. An offset X of 128 gives a
            // scale of 1.1, so X 1280 becomes 0.55 and returns 1344: the offset stretches
            // positions away from the centre.
            Microsoft.Xna.Framework.Vector2 screenOffsetScale = new Microsoft.Xna.Framework.Vector2(1 + GameContext.ScreenOffset.X / 1280f, 1 + GameContext.ScreenOffset.Y / 720f);

            // Normalises the raw position to the range -0.5 to 0.5 around the centre of a 1280x720
            // base scaled by ActualRatio and screenRatio, then widens it by the offset scale.
            Microsoft.Xna.Framework.Vector2 relativePos = new Microsoft.Xna.Framework.Vector2(((mouseState.X / (1280f * GameContext.ActualRatio * GameContext.screenRatio.X)) - 0.5f) * screenOffsetScale.X, ((mouseState.Y / (720f * GameContext.ActualRatio * GameContext.screenRatio.Y)) - 0.5f) * screenOffsetScale.Y);
            // Maps back to base coordinates around the centre (640, 360), with the whole result
            // multiplied by ActualRatio.
            Microsoft.Xna.Framework.Vector2 mposSD = new Microsoft.Xna.Framework.Vector2(fullScreenDif * 1280f * relativePos.X + fullScreenDif * 640f, fullScreenDif * 720f * relativePos.Y + fullScreenDif * 360f);
            return mposSD;
        }
        #endregion

        #region update
        public void Update(GameTime dt)
        {
            // Must come before the device checks below and before any action property is read this
            // frame.
            Input.Update();

            bool usingPad = isUsingPad();
            // A frame without pad use clears isUsingKeyboard; while the pad stays in use the flag
            // is kept, and only the timer sets it true again.
            isUsingKeyboard = isUsingKeyboard && usingPad;
            if (usingPad)
            {
                // Example: a non-pad frame resets the timer to 5000, so isUsingKeyboard becomes
                // true only after about 5000 ms of continuous pad use.
                keyboardTimer -= dt.ElapsedGameTime.Milliseconds;
                if (keyboardTimer < 0)
                {
                    isUsingKeyboard = true;
                }
                // mouseTimer is not counted down in this branch, so isUsingMouse becomes true here
                // only if the timer already ran out during non-pad frames.
                if (mouseTimer < 0)
                {
                    isUsingMouse = true;
                }
            }
            else
            {
                keyboardTimer = 5000;
                isUsingKeyboard = false;
                // Mouse activity keeps isUsingMouse true and restarts the 5000 ms window; without
                // it the window runs down and then clears the flag.
                if (Input.IsUsingMouse)
                {
                    this.mouseTimer = 5000;
                    isUsingMouse = true;
                }
                else
                {
                    mouseTimer -= dt.ElapsedGameTime.Milliseconds;
                    if (mouseTimer < 0)
                    {
                        isUsingMouse = false;
                    }
                }
            }
        }
        public void reset()
        {
            // Only the keyboard flag is reset; both timers and the mouse flag keep their values.
            isUsingKeyboard = true;
        }
        #endregion

        #region keyMapping
        public void setKeyboardMapping(List<List<Keys>> mapping)
        {
            // Each inner list holds the keys bound to one action and goes straight to the gameplay
            // keyboard object; the mouse and pad setters below work the same way.
            m_gameKeyboard.SetkeyMapping(mapping);
        }
        public List<List<Keys>> getKeyboardMapping()
        {
            return m_gameKeyboard.GetkeyMapping();
        }
        public List<List<Keys>> getKeyboardDefaultMapping()
        {
            return m_gameKeyboard.getDefaultMapping();
        }

        public void setMousedMapping(List<List<MouseButtons>> mapping)
        {
            m_gameMouse.SetkeyMapping(mapping);
        }
        public List<List<MouseButtons>> getMousedMapping()
        {
            return m_gameMouse.GetkeyMapping();
        }
        public List<List<MouseButtons>> getMouseddefaultMapping()
        {
            return m_gameMouse.getDefaultMapping();
        }

        public void setPadMapping(List<List<Buttons>> mapping)
        {
            m_gamePad.SetkeyMapping(mapping);
        }
        public List<List<Buttons>> getPadMapping()
        {
            return m_gamePad.GetkeyMapping();
        }
        public List<List<Buttons>> getPadDefaultMapping()
        {
            return m_gamePad.getDefaultMapping();
        }

        public String getKeyName(Keys k)
        {
            // 0 is Keys.None and shows as a dash, like unbound mouse and pad entries.
            if (k == 0)
            {
                return "-";
            }
            return k+"";
        }
        public String getMouseButtonName(MouseButtons m)
        {
            if (m == MouseButtons.none)
            {
                return "-";
            }
            return m+"";
        }
        public String getButtonName(Buttons b)
        {
            if (b == Buttons.LeftTrigger)
            {
                return "LT";
            }
            if (b == Buttons.LeftShoulder)
            {
                return "LB";
            }
            if (b == Buttons.RightTrigger)
            {
                return "RT";
            }
            if (b == Buttons.RightShoulder)
            {
                return "RB";
            }
            // BigButton is what GetPadKeyPressed returns when nothing is pressed, so it shows as
            // unbound.
            if (b == Buttons.BigButton)
            {
                return "-";
            }
            // Other values use the enum member name, for example Buttons.A gives "A".
            return b+"";
        }

        public String getButtonText(String btnName)
        {
            String text = "";
            // In this branch, index 0 of the pad list is read without a count check.
            if (isUsingKeyboard)
            {
                switch (btnName)
                {
                    case "jump":
                        text = getButtonName(m_gamePad.JumpList[0]);
                        break;
                    case "switch":
                        text = getButtonName(m_gamePad.SwitchList[0]);
                        break;
                    case "special":
                        text = getButtonName(m_gamePad.SpecialList[0]);
                        break;
                    case "glide":
                        text = getButtonName(m_gamePad.GlideList[0]);
                        break;
                    case "back":
                        text = getButtonName(m_gamePad.BackList[0]);
                        break;
                }
            }
            else
            {
                // Mouse bindings come before keyboard bindings; if both lists are empty, or the
                // name is not one of the five, the text stays empty.
                switch (btnName)
                {
                    case "jump":
                        if (m_gameMouse.JumpList.Count > 0)
                            text = getMouseButtonName(m_gameMouse.JumpList[0]);
                        else if (m_gameKeyboard.JumpList.Count > 0)
                            text = getKeyName(m_gameKeyboard.JumpList[0]);
                        break;
                    case "switch":
                        if (m_gameMouse.SwitchList.Count > 0)
                            text = getMouseButtonName(m_gameMouse.SwitchList[0]);
                        else if (m_gameKeyboard.SwitchList.Count > 0)
                            text = getKeyName(m_gameKeyboard.SwitchList[0]);
                        break;
                    case "special":
                        if (m_gameMouse.SpecialList.Count > 0)
                            text = getMouseButtonName(m_gameMouse.SpecialList[0]);
                        else if (m_gameKeyboard.SpecialList.Count > 0)
                            text = getKeyName(m_gameKeyboard.SpecialList[0]);
                        break;
                    case "glide":
                        if (m_gameMouse.GlideList.Count > 0)
                            text = getMouseButtonName(m_gameMouse.GlideList[0]);
                        else if (m_gameKeyboard.GlideList.Count > 0)
                            text = getKeyName(m_gameKeyboard.GlideList[0]);
                        break;
                    case "back":
                        if (m_gameMouse.BackList.Count > 0)
                            text = getMouseButtonName(m_gameMouse.BackList[0]);
                        else if (m_gameKeyboard.BackList.Count > 0)
                            text = getKeyName(m_gameKeyboard.BackList[0]);
                        break;

                }
                if (String.IsNullOrEmpty(text))
                {
                    switch (btnName)
                    {
                        case "jump":
                            if (m_gameMouse.JumpList.Count > 0)
                                text = getMouseButtonName(m_gameMouse.JumpList[0]);
                            break;
                        case "switch":
                            if (m_gameMouse.SwitchList.Count > 0)
                                text = getMouseButtonName(m_gameMouse.SwitchList[0]);
                            break;
                        case "special":
                            if (m_gameMouse.SpecialList.Count > 0)
                                text = getMouseButtonName(m_gameMouse.SpecialList[0]);
                            break;
                        case "glide":
                            if (m_gameMouse.GlideList.Count > 0)
                                text = getMouseButtonName(m_gameMouse.GlideList[0]);
                            break;
                        case "back":
                            if (m_gameMouse.BackList.Count > 0)
                                text = getMouseButtonName(m_gameMouse.BackList[0]);
                            break;
                    }
                }
            }
            // Button names outside the five handled cases give an empty string.
            return text;
        }
        #endregion

        #region input choice

        public bool isTargetingWithMouse
        {
            get { return m_targetWithMouse; }
        }
        public bool isUsingPad()
        {
            return Input.IsUsingPad;
        }
        public bool anyButtonPressed()
        {
            // True whenever the pad is not the active device; otherwise true only while a pad key
            // is pressed.
            return !isUsingPad() || Input.anyPadKeyPressed();
        }
        public bool isPadConnected()
        {
            return Input.isPadConnected;
        }
        public Keys GetKeyPressed()
        {
            if (Input.getKeyPressed().Length>0)
            {
                // If the first current key equals the first entry of getLastKeyPressed, Escape is
                // returned instead of that key; with no key pressed the result is Keys.None.
                if (Input.getLastKeyPressed().Length > 0&& Input.getLastKeyPressed()[0] == Input.getKeyPressed()[0])
                {
                    return Keys.Escape;
                }
                return Input.getKeyPressed()[0];
            }
            return Keys.None;
        }
        public Buttons GetPadKeyPressed()
        {
            // With nothing pressed this returns BigButton, and the mouse version returns
            // MouseButtons.none; the name helpers show both as "-".
            if (Input.getButtonsPressed().Count >0)
            {
                return Input.getButtonsPressed()[0];
            }
            return Buttons.BigButton;
        }
        public MouseButtons GetMousseButtonPressed()
        {
            if (Input.getMousseButtonPressed().Count > 0)
            {
                return Input.getMousseButtonPressed()[0];
            }
            return MouseButtons.none;
        }
        #endregion
        #region gamePad
        public void StartShakePad(float intensity)
        {
            // Vibration always targets player one, with the same intensity on both motors.
            GamePad.SetVibration(PlayerIndex.One, intensity, intensity);
        }
        public void StopShakePad()
        {
            GamePad.SetVibration(PlayerIndex.One, 0f, 0f);
        }
        #endregion


        public void SetPause()
        {
            // Vibration stops on both pause and resume.
            GamePad.SetVibration(PlayerIndex.One, 0f, 0f);
            GameContext.Pause = !GameContext.Pause;
            if (GameContext.Pause)
            {
                // Pausing parks the gameplay keyboard and puts in a new one on the same Input,
                // with the same mapping and glide setting; the action properties read the new
                // object until resume.
                m_pausedKeyboard = m_gameKeyboard;
                m_gameKeyboard = new FreeStyleKeyboard(Input);
                m_gameKeyboard.SetkeyMapping(m_pausedKeyboard.GetkeyMapping());
                m_gameKeyboard.m_JumpForGlide = m_JumpForGlide;
            }
            else if (m_pausedKeyboard != null)
            {
                // Resuming copies the mapping back first, so remapping done during the pause
                // survives the swap; resuming without a parked keyboard only toggles the flag.
                m_pausedKeyboard.SetkeyMapping(m_gameKeyboard.GetkeyMapping());
                m_pausedKeyboard.m_JumpForGlide = m_JumpForGlide;
                m_gameKeyboard = m_pausedKeyboard;
                m_pausedKeyboard = null;
            }
        }
        //CONTROLS
        //SPECIAL ABILITIES
        public bool DebugMode
        {
            // Unlike most actions, the mouse is not read here.
            get { return (m_gamePad.DebugMode || m_gameKeyboard.DebugMode) && GameContext.focused; }
        }
        public bool GlideDown
        {
            // Every action property below follows this pattern: true when any listed gameplay
            // device reports it, and only while GameContext.focused is set.
            get { return (m_gamePad.GlideDown || m_gameKeyboard.GlideDown || m_gameMouse.GlideDown) && GameContext.focused; }
        }
        public bool GlidePressed
        {
            get { return (m_gamePad.GlidePressed || m_gameKeyboard.GlidePressed || m_gameMouse.GlidePressed) && GameContext.focused; }
        }
        public bool GlideReleased
        {
            get { return (m_gamePad.GlideReleased || m_gameKeyboard.GlideReleased || m_gameMouse.GlideReleased) && GameContext.focused; }
        }
        public bool ShortSingPressed
        {
            get { return (m_gamePad.ShortSingPressed || m_gameKeyboard.ShortSingPressed || m_gameMouse.ShortSingPressed) && GameContext.focused; }
        }
        public bool ShortSingReleased
        {
            get { return (m_gamePad.ShortSingReleased || m_gameKeyboard.ShortSingReleased || m_gameMouse.ShortSingReleased) && GameContext.focused; }
        }
        public bool SpecialJumpPressed
        {
            get { return (m_gamePad.SpecialJumpPressed || m_gameKeyboard.SpecialJumpPressed || m_gameMouse.SpecialJumpPressed) && GameContext.focused; }
        }
        public bool SpecialJumpReleased
        {
            get { return (m_gamePad.SpecialJumpReleased || m_gameKeyboard.SpecialJumpReleased || m_gameMouse.SpecialJumpReleased) && GameContext.focused; }
        }
        public bool SpecialJumpDown
        {
            get { return (m_gamePad.SpecialJumpDown || m_gameKeyboard.SpecialJumpDown || m_gameMouse.SpecialJumpDown) && GameContext.focused; }
        }

        public bool PausePressed
        {
            get { return (m_gamePad.PausePressed || m_gameKeyboard.PausePressed || m_gameMouse.PausePressed) && GameContext.focused; }
        }
        public bool PauseReleased
        {
            get { return (m_gamePad.PauseReleased || m_gameKeyboard.PauseReleased || m_gameMouse.PauseReleased) && GameContext.focused; }
        }
        public bool MenuBackPresse
        {
            // Reads the raw B button and Back key from Input, bypassing the mappings and the focus
            // check.
            get { return (Input.IsButtonPressed(Buttons.B) || Input.IsKeyPressed(Keys.Back)); }
        }

        //IA ACTION
        public bool JumpPressed
        {
            get { return (m_gamePad.JumpPressed || m_gameKeyboard.JumpPressed || m_gameMouse.JumpPressed) && GameContext.focused; }
        }
        public bool JumpReleased
        {
            get { return (m_gamePad.JumpReleased || m_gameKeyboard.JumpReleased || m_gameMouse.JumpReleased) && GameContext.focused; }
        }
        public bool JumpDown
        {
            get { return (m_gamePad.JumpDown || m_gameKeyboard.JumpDown || m_gameMouse.JumpDown) && GameContext.focused; }
        }

        public bool SwitchVision
        {
            get { return (m_gamePad.SwitchVision || m_gameKeyboard.SwitchVision || m_gameMouse.SwitchVision) && GameContext.focused; }
        }

        //OTHER
        public bool BackPressed
        {
            get { return (m_gamePad.BackPressed || m_gameKeyboard.BackPressed || m_gameMouse.BackPressed) && GameContext.focused; }
        }
        public bool FullScreenTogglePressed
        {
            // The fullscreen toggle comes only from the pad object; space and print screen below
            // come only from the keyboard.
            get { return m_gamePad.FullScreenToogle && GameContext.focused; }
        }
        public bool SpacePressed
        {
            get { return m_gameKeyboard.SpacePressed && GameContext.focused; }
        }
        public bool PrintScreenPressed
        {
            get { return m_gameKeyboard.PrintScreen && GameContext.focused; }

        }

        //moves
        public Microsoft.Xna.Framework.Vector2 Move
        {
            get
            {
                // The pad's value wins unless it is exactly zero; the mouse never adds to
                // movement.
                if (m_gamePad.Move == Microsoft.Xna.Framework.Vector2.Zero)
                    return m_gameKeyboard.Move;
                return m_gamePad.Move;
            }
        }
        public bool DownJustPressed
        {
            get { 
                // On menus the menu devices also count, and focus is ignored.
                if (onMenu)
                {
                    return m_gamePad.DownJustPressed || m_gameKeyboard.DownJustPressed || m_menuPad.DownJustPressed || m_menuKeyboard.DownJustPressed;
                }
            return (m_gamePad.DownJustPressed || m_gameKeyboard.DownJustPressed) && GameContext.focused; }
        }
        public bool UpJustPressed
        {
            get 
            {
                if (onMenu)
                {
                    return m_gamePad.UpJustPressed || m_gameKeyboard.UpJustPressed || m_menuPad.UpJustPressed || m_menuKeyboard.UpJustPressed;
                }
            return (m_gamePad.UpJustPressed || m_gameKeyboard.UpJustPressed) && GameContext.focused; }
        }
        public bool RightJustPressed
        {
            get 
            {
                if (onMenu)
                {
                    return m_gamePad.RightJustPressed || m_gameKeyboard.RightJustPressed || m_menuPad.RightJustPressed || m_menuKeyboard.RightJustPressed;
                }
            return (m_gamePad.RightJustPressed || m_gameKeyboard.RightJustPressed) && GameContext.focused; }
        }
        public bool LeftJustPressed
        {
            get 
            {
                if (onMenu)
                {
                    return m_gamePad.LeftJustPressed || m_gameKeyboard.LeftJustPressed || m_menuPad.LeftJustPressed || m_menuKeyboard.LeftJustPressed;
                }
            return (m_gamePad.LeftJustPressed || m_gameKeyboard.LeftJustPressed) && GameContext.focused; }
        }
        public bool ValidatePressed
        {
            // Ignores focus and onMenu; it uses the menu keyboard's jump binding or the raw A
            // button.
            get { return m_menuKeyboard.JumpPressed || (Input.IsButtonPressed(Buttons.A)); }
        }
        public bool CancelPressed
        {
            // Cancel reads only the menu devices' short-sing bindings, with no focus check.
            get { return m_menuPad.ShortSingPressed || m_menuKeyboard.ShortSingPressed; }
        }
        public bool tabPressed
        {
            get { return Input.IsKeyPressed(Keys.Tab); }
        }

        internal void saveMapping()
        {
            // Stores each binding as its int value, one inner list per action, in the order the
            // devices return them.
            SaveMappingData m = new SaveMappingData();
            List<List<Buttons>> pad = m_gamePad.GetkeyMapping();
            foreach (List<Buttons> l in pad)
            {
                List<int> pL = new List<int>();
                foreach(Buttons b in l){
                    pL.Add((int)b);
                }
                m.savePad.Add(pL);
            }
            List<List<Keys>> keyboard = m_gameKeyboard.GetkeyMapping();
            foreach (List<Keys> l in keyboard)
            {
                List<int> pL = new List<int>();
                foreach (Keys b in l)
                {
                    pL.Add((int)b);
                }
                m.saveKey.Add(pL);
            }
            List<List<MouseButtons>> Mousse = m_gameMouse.GetkeyMapping();
            foreach (List<MouseButtons> l in Mousse)
            {
                List<int> pL = new List<int>();
                foreach (MouseButtons b in l)
                {
                    pL.Add((int)b);
                }
                m.saveMousse.Add(pL);
            }

            m.jumpForGlide = m_JumpForGlide;
            m.mouseAsTarget = m_targetWithMouse;

            // The path depends on GameContext.slotSave at call time; ReadMappingConfig reads the
            // same per-slot path.
            XmlSerializable.SaveToFile(m, PathManager.GetContentPath("Config\\slot"+GameContext.slotSave+"\\MappingConfig.xml"));
        }

        private void ReadMappingConfig()
        {
            // With no file, nothing changes and the defaults set in intialize remain.
            if (System.IO.File.Exists(PathManager.GetContentPath("Config\\slot" + GameContext.slotSave + "\\MappingConfig.xml")))
            {
                var mapping = XmlSerializable.LoadFromFile<SaveMappingData>(PathManager.GetContentPath("Config\\slot" + GameContext.slotSave + "\\MappingConfig.xml"));
                List<List<Buttons>> pad = new List<List<Buttons>>();
                foreach (List<int> l in mapping.savePad)
                {
                    List<Buttons> pL = new List<Buttons>();
                    foreach (int i in l)
                    {
                        // Stored ints are cast back to enum values without any range check.
                        pL.Add((Buttons)i);
                    }
                    pad.Add(pL);
                }
                // Loading goes through the public setters, so it needs the device objects built in
                // intialize; setJumpForGlide then pushes the saved glide option to each gameplay
                // device.
                setPadMapping(pad);
                List<List<Keys>> keyboard = new List<List<Keys>>();
                foreach (List<int> l in mapping.saveKey)
                {
                    List<Keys> pL = new List<Keys>();
                    foreach (int i in l)
                    {
                        pL.Add((Keys)i);
                    }
                    keyboard.Add(pL);
                }
                setKeyboardMapping(keyboard);
                List<List<MouseButtons>> Mousse = new List<List<MouseButtons>>();
                foreach (List<int> l in mapping.saveMousse)
                {
                    List<MouseButtons> pL = new List<MouseButtons>();
                    foreach (int i in l)
                    {
                        pL.Add((MouseButtons)i);
                    }
                    Mousse.Add(pL);
                }
                setMousedMapping(Mousse);
                setJumpForGlide(mapping.jumpForGlide);
                m_targetWithMouse = mapping.mouseAsTarget;

            }
        }

    }
}
