// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Input), written for this project.
// Keyboard and mouse report what a WinForms control attached to them (the game's window, the editor's view) has seen.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Microsoft.Xna.Framework.Input
{
    public enum ButtonState
    {
        Released = 0,
        Pressed = 1
    }

    /// <summary>Win32 virtual-key codes.</summary>
    public enum Keys
    {
        None = 0, Back = 8, Tab = 9, Enter = 13, Pause = 19, CapsLock = 20, Kana = 21, Kanji = 25, Escape = 27,
        ImeConvert = 28, ImeNoConvert = 29, Space = 32, PageUp = 33, PageDown = 34, End = 35, Home = 36,
        Left = 37, Up = 38, Right = 39, Down = 40, Select = 41, Print = 42, Execute = 43, PrintScreen = 44,
        Insert = 45, Delete = 46, Help = 47,
        D0 = 48, D1 = 49, D2 = 50, D3 = 51, D4 = 52, D5 = 53, D6 = 54, D7 = 55, D8 = 56, D9 = 57,
        A = 65, B = 66, C = 67, D = 68, E = 69, F = 70, G = 71, H = 72, I = 73, J = 74, K = 75, L = 76, M = 77,
        N = 78, O = 79, P = 80, Q = 81, R = 82, S = 83, T = 84, U = 85, V = 86, W = 87, X = 88, Y = 89, Z = 90,
        LeftWindows = 91, RightWindows = 92, Apps = 93, Sleep = 95,
        NumPad0 = 96, NumPad1 = 97, NumPad2 = 98, NumPad3 = 99, NumPad4 = 100, NumPad5 = 101, NumPad6 = 102,
        NumPad7 = 103, NumPad8 = 104, NumPad9 = 105, Multiply = 106, Add = 107, Separator = 108, Subtract = 109,
        Decimal = 110, Divide = 111,
        F1 = 112, F2 = 113, F3 = 114, F4 = 115, F5 = 116, F6 = 117, F7 = 118, F8 = 119, F9 = 120, F10 = 121,
        F11 = 122, F12 = 123, F13 = 124, F14 = 125, F15 = 126, F16 = 127, F17 = 128, F18 = 129, F19 = 130,
        F20 = 131, F21 = 132, F22 = 133, F23 = 134, F24 = 135,
        NumLock = 144, Scroll = 145,
        LeftShift = 160, RightShift = 161, LeftControl = 162, RightControl = 163, LeftAlt = 164, RightAlt = 165,
        BrowserBack = 166, BrowserForward = 167, BrowserRefresh = 168, BrowserStop = 169, BrowserSearch = 170,
        BrowserFavorites = 171, BrowserHome = 172, VolumeMute = 173, VolumeDown = 174, VolumeUp = 175,
        MediaNextTrack = 176, MediaPreviousTrack = 177, MediaStop = 178, MediaPlayPause = 179, LaunchMail = 180,
        SelectMedia = 181, LaunchApplication1 = 182, LaunchApplication2 = 183,
        OemSemicolon = 186, OemPlus = 187, OemComma = 188, OemMinus = 189, OemPeriod = 190, OemQuestion = 191,
        OemTilde = 192, ChatPadGreen = 202, ChatPadOrange = 203, OemOpenBrackets = 219, OemPipe = 220,
        OemCloseBrackets = 221, OemQuotes = 222, Oem8 = 223, OemBackslash = 226, ProcessKey = 229,
        OemCopy = 242, OemAuto = 243, OemEnlW = 244, Attn = 246, Crsel = 247, Exsel = 248, EraseEof = 249,
        Play = 250, Zoom = 251, Pa1 = 253, OemClear = 254
    }

    [Flags]
    public enum Buttons
    {
        DPadUp = 0x1, DPadDown = 0x2, DPadLeft = 0x4, DPadRight = 0x8, Start = 0x10, Back = 0x20,
        LeftStick = 0x40, RightStick = 0x80, LeftShoulder = 0x100, RightShoulder = 0x200, BigButton = 0x800,
        A = 0x1000, B = 0x2000, X = 0x4000, Y = 0x8000,
        LeftThumbstickLeft = 0x200000, RightTrigger = 0x400000, LeftTrigger = 0x800000,
        RightThumbstickUp = 0x1000000, RightThumbstickDown = 0x2000000, RightThumbstickRight = 0x4000000,
        RightThumbstickLeft = 0x8000000, LeftThumbstickUp = 0x10000000, LeftThumbstickDown = 0x20000000,
        LeftThumbstickRight = 0x40000000
    }

    public struct KeyboardState
    {
        private Keys[] m_keys;

        public KeyboardState(params Keys[] keys)
        {
            m_keys = (Keys[])keys.Clone();
        }

        public bool IsKeyDown(Keys key)
        {
            return m_keys != null && Array.IndexOf(m_keys, key) >= 0;
        }

        public bool IsKeyUp(Keys key)
        {
            return !IsKeyDown(key);
        }

        public Keys[] GetPressedKeys()
        {
            return m_keys == null ? new Keys[0] : (Keys[])m_keys.Clone();
        }
    }

    public struct MouseState
    {
        private int m_x;
        private int m_y;
        private MouseButtons m_buttons;

        internal MouseState(int x, int y, MouseButtons buttons)
        {
            m_x = x;
            m_y = y;
            m_buttons = buttons;
        }

        public int X { get { return m_x; } }
        public int Y { get { return m_y; } }
        public ButtonState LeftButton { get { return Get(MouseButtons.Left); } }
        public ButtonState MiddleButton { get { return Get(MouseButtons.Middle); } }
        public ButtonState RightButton { get { return Get(MouseButtons.Right); } }
        public ButtonState XButton1 { get { return Get(MouseButtons.XButton1); } }
        public ButtonState XButton2 { get { return Get(MouseButtons.XButton2); } }

        private ButtonState Get(MouseButtons button)
        {
            return (m_buttons & button) != 0 ? ButtonState.Pressed : ButtonState.Released;
        }
    }

    /// <summary>What the attached controls have seen: keys held, mouse position and buttons.</summary>
    internal static class InputTracker
    {
        internal static readonly List<Keys> s_keys = new List<Keys>();
        internal static int s_mouseX;
        internal static int s_mouseY;
        internal static MouseButtons s_mouseButtons;

        internal static void AttachKeyboard(Control control)
        {
            s_keys.Clear();
            control.PreviewKeyDown += OnPreviewKeyDown;
            control.KeyDown += OnKeyDown;
            control.KeyUp += OnKeyUp;
            Form form = control as Form;
            if (form != null)
            {
                form.Deactivate += OnLeave;
            }
            else
            {
                control.LostFocus += OnLeave;
            }
        }

        private static void OnKeyDown(object sender, KeyEventArgs e)
        {
            Keys k = ToXna(e.KeyCode);
            if (!s_keys.Contains(k))
                s_keys.Add(k);
        }

        private static void OnKeyUp(object sender, KeyEventArgs e)
        {
            s_keys.Remove(ToXna(e.KeyCode));
        }

        private static void OnLeave(object sender, EventArgs e)
        {
            s_keys.Clear();
        }

        /// <summary>
        /// Keys pressed without Ctrl or Alt (arrows and Tab included) are read as plain keys; Ctrl and
        /// Alt combinations go on to the window's menu shortcuts.
        /// </summary>
        private static void OnPreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            e.IsInputKey = !e.Control && !e.Alt;
        }

        internal static void AttachMouse(Control control)
        {
            s_mouseButtons = MouseButtons.None;
            control.MouseMove += OnMouseMove;
            control.MouseDown += OnMouseDown;
            control.MouseUp += OnMouseUp;
        }

        private static void OnMouseMove(object sender, MouseEventArgs e)
        {
            s_mouseX = e.X;
            s_mouseY = e.Y;
        }

        private static void OnMouseDown(object sender, MouseEventArgs e)
        {
            OnMouseMove(sender, e);
            s_mouseButtons |= e.Button;
        }

        private static void OnMouseUp(object sender, MouseEventArgs e)
        {
            OnMouseMove(sender, e);
            s_mouseButtons &= ~e.Button;
        }

        private static Keys ToXna(System.Windows.Forms.Keys key)
        {
            switch (key)
            {
                // Either Shift, Ctrl or Alt key is reported as the left one, so RightShift,
                // RightControl and RightAlt are never down here; XNA reports the right-hand keys
                // separately.
                case System.Windows.Forms.Keys.ShiftKey: return Keys.LeftShift;
                case System.Windows.Forms.Keys.ControlKey: return Keys.LeftControl;
                case System.Windows.Forms.Keys.Menu: return Keys.LeftAlt;
                default: return (Keys)(int)(key & System.Windows.Forms.Keys.KeyCode);
            }
        }
    }

    public static class Keyboard
    {
        public static KeyboardState GetState()
        {
            return new KeyboardState(InputTracker.s_keys.ToArray());
        }

        /// <summary>Not in XNA: lets a WinForms control (the game's window, the editor's view) feed the keyboard state.</summary>
        public static void AttachTo(Control control)
        {
            InputTracker.AttachKeyboard(control);
        }
    }

    public static class Mouse
    {
        public static MouseState GetState()
        {
            return new MouseState(InputTracker.s_mouseX, InputTracker.s_mouseY, InputTracker.s_mouseButtons);
        }

        /// <summary>Not in XNA: lets a WinForms control feed the mouse state (client coordinates).</summary>
        public static void AttachTo(Control control)
        {
            InputTracker.AttachMouse(control);
        }
    }

    public struct GamePadThumbSticks
    {
        private Vector2 m_left;

        public GamePadThumbSticks(Vector2 leftThumbstick, Vector2 rightThumbstick)
        {
            // The right stick argument is dropped and no Right property exists, unlike XNA, whose
            // GamePadThumbSticks keeps both sticks.
            m_left = leftThumbstick;
        }

        public Vector2 Left { get { return m_left; } }
    }

    /// <summary>A pad's buttons and sticks; the default state is that of no pad.</summary>
    public struct GamePadState
    {
        private bool m_connected;
        private GamePadThumbSticks m_thumbSticks;
        private Buttons m_buttons;

        /// <summary>A connected pad holding these buttons (a trigger is held when its button is given).</summary>
        public GamePadState(Vector2 leftThumbStick, Vector2 rightThumbStick, float leftTrigger, float rightTrigger, params Buttons[] buttons)
        {
            // The two trigger values are not stored and there is no Triggers property, unlike
            // XNA's GamePadState, which reports them.
            m_connected = true;
            m_thumbSticks = new GamePadThumbSticks(leftThumbStick, rightThumbStick);
            m_buttons = 0;
            foreach (Buttons button in buttons)
            {
                m_buttons |= button;
            }
        }

        public bool IsConnected { get { return m_connected; } }
        public GamePadThumbSticks ThumbSticks { get { return m_thumbSticks; } }

        public bool IsButtonDown(Buttons button)
        {
            return (m_buttons & button) == button;
        }

        public bool IsButtonUp(Buttons button)
        {
            return !IsButtonDown(button);
        }
    }

    /// <summary>
    /// The machine has no pad: none is connected unless a test's own call attaches one (Attach).
    /// </summary>
    public static class GamePad
    {
        private static GamePadState s_playerOne;

        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            return playerIndex == PlayerIndex.One ? s_playerOne : new GamePadState();
        }

        /// <summary>Not in XNA: player one's pad reports this state from now on (a default state: no pad).</summary>
        public static void Attach(GamePadState state)
        {
            s_playerOne = state;
        }

        public static bool SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
        {
            // Always false, even after Attach has connected a pad, whereas XNA returns true when a
            // connected pad takes the vibration.
            return false;
        }
    }
}
