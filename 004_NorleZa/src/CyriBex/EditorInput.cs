/*
 * Keeps static snapshots of keyboard and mouse state for the editor, read through XNA's Keyboard
 * and Mouse classes. Update moves the current keyboard snapshot into m_oLastState and then reads
 * both devices again. Each key property also reads the keyboard on its own call, so it reports the
 * live state and replaces the snapshot that the next Update copies into m_oLastState.
 * MousePosition reads no device itself; it returns the position from the last Update or
 * MouseLeftPressed call.
 */
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;

namespace CyriBex
{
    public class EditorInput
    {
        public static float TRESHOLD = 0.3f;
        private static KeyboardState m_oKeybord;
        private static KeyboardState m_oLastState;
        private static MouseState m_mouse;

        /// <summary>
        /// The constructor only seeds the shared static keyboard snapshot. Because every member is
        /// static, the first Update then has a state to move into m_oLastState.
        /// </summary>
        public EditorInput()
        {
            m_oKeybord = Keyboard.GetState();
        }

        /// <summary>
        /// The old snapshot is saved before polling, so m_oLastState holds the state from the
        /// previous Update, or from the latest key property read since then.
        /// </summary>
        internal static void Update() 
        {
            m_oLastState = m_oKeybord;
            m_oKeybord = Keyboard.GetState();
            m_mouse = Mouse.GetState();
        }

        #region inputKey

        public static bool ZPressed
        {
            get 
            {
                m_oKeybord = Keyboard.GetState();
                return m_oKeybord.IsKeyDown(Keys.Z);
            }
        }
        public static bool SPressed
        {
            get
            {
                m_oKeybord = Keyboard.GetState();                
                return m_oKeybord.IsKeyDown(Keys.S);
            }
        }
        public static bool DPressed
        {
            get
            {
                m_oKeybord = Keyboard.GetState();
                return m_oKeybord.IsKeyDown(Keys.D);
                
            }
        }
        public static bool QPressed
        {
            get
            {
                m_oKeybord = Keyboard.GetState();
                return m_oKeybord.IsKeyDown(Keys.Q);
                
            }
        }
        public static bool JPressed
        {
            get
            {
                m_oKeybord = Keyboard.GetState();
                return m_oKeybord.IsKeyDown(Keys.J);                
            }
        }
        public static bool LPressed
        {
            get
            {
                m_oKeybord = Keyboard.GetState();
                return m_oKeybord.IsKeyDown(Keys.L);
                
            }
        }
        public static bool UpPressed
        {
            get
            {
                m_oKeybord = Keyboard.GetState();
                return m_oKeybord.IsKeyDown(Keys.Up);                
            }
        }
        public static bool DownPressed
        {
            get
            {
                m_oKeybord = Keyboard.GetState();
                return m_oKeybord.IsKeyDown(Keys.Down);                
            }
        }
        public static bool LeftPressed
        {
            get
            {
                m_oKeybord = Keyboard.GetState();
                return m_oKeybord.IsKeyDown(Keys.Left);
                
            }
        }
        public static bool RightPressed
        {
            get
            {
                m_oKeybord = Keyboard.GetState();
                return m_oKeybord.IsKeyDown(Keys.Right);
                
            }
        }
        /// <summary>
        /// Either Alt key counts, and the same holds for Ctrl below.
        /// </summary>
        public static bool AltPressed
        {
            get
            {
                m_oKeybord = Keyboard.GetState();
                return m_oKeybord.IsKeyDown(Keys.LeftAlt) || m_oKeybord.IsKeyDown(Keys.RightAlt);
            }
        }
        public static bool CtrlPressed
        {
            get
            {
                m_oKeybord = Keyboard.GetState();
                return m_oKeybord.IsKeyDown(Keys.LeftControl) || m_oKeybord.IsKeyDown(Keys.RightControl );
            }
        }
        public static bool MouseLeftPressed
        {
            get
            {
                m_mouse = Mouse.GetState();
                return m_mouse.LeftButton == ButtonState.Pressed;
            }
        }

        /// <summary>
        /// Built from the cached mouse state, so it stays at (0, 0) until Update or
        /// MouseLeftPressed has read the mouse at least once.
        /// </summary>
        public static Vector2 MousePosition
        {
            get
            { return new Vector2(m_mouse.X, m_mouse.Y); }
        }
        #endregion
    }
}
