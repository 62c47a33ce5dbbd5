/*
 * Exposes keyboard and mouse state to the editor through static members. Update, which the class
 * can only call from inside the assembly, moves the stored keyboard state into m_oLastState and
 * reads fresh keyboard and mouse states. Each key property polls the keyboard again at read time
 * and overwrites the stored state. MouseLeftPressed polls the mouse itself, but MousePosition
 * returns the last cached mouse state.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace ToMapEditor.Xna.Input
{
	public class EditorInput
	{
        public static float TRESHOLD = 0.3f;

        /// <summary>
        /// Shared by all readers and replaced on every key property read, so between calls to
        /// Update it holds the most recent poll rather than the one taken at the start of the
        /// frame.
        /// </summary>
        static KeyboardState m_oKeybord;

		static KeyboardState m_oLastState;
		static MouseState m_mouse;

		/// <summary>
		/// Creating any instance resets the shared static keyboard state.
		/// </summary>
		public EditorInput()
		{
			m_oKeybord = Keyboard.GetState();
		}

		internal static void Update()
		{
			m_oLastState = m_oKeybord;
			m_oKeybord = Keyboard.GetState();
			m_mouse = Mouse.GetState();
		}

      
        static public Boolean ZPressed
        {
            // Each key getter polls live, so it does not depend on Update having run.
            get { m_oKeybord = Keyboard.GetState();  return m_oKeybord.IsKeyDown(Keys.Z); }
        }

        static public Boolean SPressed
        {
            get { m_oKeybord = Keyboard.GetState();  return m_oKeybord.IsKeyDown(Keys.S); }
        }

        static public Boolean DPressed
        {
            get { m_oKeybord = Keyboard.GetState();  return m_oKeybord.IsKeyDown(Keys.D); }
        }

        static public Boolean QPressed
        {
            get { m_oKeybord = Keyboard.GetState();  return m_oKeybord.IsKeyDown(Keys.Q); }
        }

        static public Boolean JPressed
        {
            get { m_oKeybord = Keyboard.GetState();  return m_oKeybord.IsKeyDown(Keys.J); }
        }

        static public Boolean LPressed
        {
            get { m_oKeybord = Keyboard.GetState();  return m_oKeybord.IsKeyDown(Keys.L); }
        }

        static public Boolean UpPressed
        {
            get { m_oKeybord = Keyboard.GetState(); return m_oKeybord.IsKeyDown(Keys.Up); }
        }

        static public Boolean DownPressed
        {
            get { m_oKeybord = Keyboard.GetState(); return m_oKeybord.IsKeyDown(Keys.Down); }
        }

        static public Boolean LeftPressed
        {
            get { m_oKeybord = Keyboard.GetState(); return m_oKeybord.IsKeyDown(Keys.Left); }
        }

        static public Boolean RightPressed
        {
            get { m_oKeybord = Keyboard.GetState(); return m_oKeybord.IsKeyDown(Keys.Right); }
        }

		static public Boolean AltPressed
		{
			// True if either Alt key is held.
			get { m_oKeybord = Keyboard.GetState(); return m_oKeybord.IsKeyDown(Keys.RightAlt)||m_oKeybord.IsKeyDown(Keys.LeftAlt); }
		}

		static public Boolean CtrlPressed
		{
			// True if either Control key is held.
			get { m_oKeybord = Keyboard.GetState(); return m_oKeybord.IsKeyDown(Keys.RightControl) || m_oKeybord.IsKeyDown(Keys.LeftControl); }
		}

		static public Boolean MouseLeftPressed
		{
			get	{ m_mouse = Mouse.GetState(); return m_mouse.LeftButton == ButtonState.Pressed; }
		}

		static public Vector2 MousePosition
		{
			// Does not poll; it returns the position from whichever Update or MouseLeftPressed
			// read came last, and (0,0) before either has run.
			get	{ return new Vector2(m_mouse.X,m_mouse.Y); }
		}
	}
}
