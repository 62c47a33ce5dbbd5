using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using SlimDX.DirectInput;

namespace DrateLin.Controller
{
    /// <summary>
    /// A DirectInput game controller seen as an Xbox pad: the buttons held and the left stick of
    /// this and the last update, for the edge queries of Input. Without a joystick nothing is ever
    /// held.
    /// </summary>
    public class DirectInputPad
    {
        private const float VerticalThresold = 0.7f;
        private const float HorizontalThresold = 0.8f;
        /// <summary>
        /// Input's dead zone: a stick below this length counts as centred.
        /// </summary>
        private const float TRESHOLD = 0.3f;
        /// <summary>
        /// The middle of DirectInput's default axis range, 0 to 65535.
        /// </summary>
        private const float AxisCentre = 32767.5f;

        /// <summary>
        /// The buttons getButtonsPressed reports, in Input's order.
        /// </summary>
        private static readonly Buttons[] s_reported = { Buttons.A, Buttons.B, Buttons.Y, Buttons.X, Buttons.LeftShoulder, Buttons.RightShoulder, Buttons.LeftTrigger, Buttons.RightTrigger, Buttons.Back, Buttons.Start };

        private Joystick m_joystick;
        private List<Buttons> m_down = new List<Buttons>();
        private List<Buttons> m_lastDown = new List<Buttons>();
        private Vector2 m_leftStick;
        private Vector2 m_lastLeftStick;

        public DirectInputPad(Joystick joystick)
        {
            m_joystick = joystick;
            if (m_joystick != null)
            {
                m_joystick.Acquire();
            }
        }

        /// <summary>
        /// Shifts this frame's state into the last one and reads the joystick's: its first buttons
        /// are the ones getButtonsPressed reports, in that order, and its X/Y axes (Y downwards)
        /// give the left stick from -1 to 1 (Y upwards, centred within the dead zone).
        /// </summary>
        public void update()
        {
            m_lastDown = m_down;
            m_lastLeftStick = m_leftStick;
            m_down = new List<Buttons>();
            m_leftStick = Vector2.Zero;
            if (m_joystick == null)
            {
                return;
            }
            m_joystick.Poll();
            JoystickState state = m_joystick.GetCurrentState();
            bool[] buttons = state.GetButtons();
            for (int i = 0; i < s_reported.Length && i < buttons.Length; i++)
            {
                if (buttons[i])
                {
                    m_down.Add(s_reported[i]);
                }
            }
            Vector2 stick = new Vector2(state.X - AxisCentre, AxisCentre - state.Y) / AxisCentre;
            if (stick.Length() > TRESHOLD)
            {
                m_leftStick = stick;
            }
        }

        public bool IsButtonDown(Buttons b)
        {
            return m_down.Contains(b);
        }

        public bool IsButtonPressed(Buttons b)
        {
            return m_down.Contains(b) && !m_lastDown.Contains(b);
        }

        public bool IsButtonRelease(Buttons b)
        {
            return !m_down.Contains(b) && m_lastDown.Contains(b);
        }

        public Vector2 LeftStick
        {
            get { return m_leftStick; }
        }

        public Vector2 LastLeftStick
        {
            get { return m_lastLeftStick; }
        }

        public bool JustLeftDownThreshold
        {
            get { return m_leftStick.Y < -VerticalThresold && m_lastLeftStick.Y > -VerticalThresold; }
        }

        public bool JustLeftUpThreshold
        {
            get { return m_leftStick.Y > VerticalThresold && m_lastLeftStick.Y < VerticalThresold; }
        }

        public bool JustLeftRightThreshold
        {
            get { return m_leftStick.X > HorizontalThresold && m_lastLeftStick.X < HorizontalThresold; }
        }

        public bool JustLeftLeftThreshold
        {
            get { return m_leftStick.X < -HorizontalThresold && m_lastLeftStick.X > -HorizontalThresold; }
        }

        public List<Buttons> getButtonsPressed()
        {
            List<Buttons> pressed = new List<Buttons>();
            foreach (Buttons b in s_reported)
            {
                if (IsButtonPressed(b))
                {
                    pressed.Add(b);
                }
            }
            return pressed;
        }
    }
}
