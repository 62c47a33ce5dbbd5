/*
 * Polls the mouse, keyboard and one gamepad each frame, and answers queries about held keys and
 * buttons and about presses and releases since the previous poll. The constructor picks the pad
 * source once: the XNA gamepad at player one if it is connected, otherwise the first attached
 * DirectInput game controller with at least ten buttons and two axes, wrapped in a DirectInputPad
 * (with a null joystick if none qualifies). Update must run once per frame before any query,
 * because it moves each current state into its last-state field and then reads fresh ones. Every
 * pressed and released answer compares those two snapshots. Pad queries go either to the XNA state
 * or to customPad, according to the xboxPad flag set at construction.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using SlimDX.DirectInput;
using Keyboard = Microsoft.Xna.Framework.Input.Keyboard;
using KeyboardState = Microsoft.Xna.Framework.Input.KeyboardState;
using Mouse = Microsoft.Xna.Framework.Input.Mouse;
using MouseState = Microsoft.Xna.Framework.Input.MouseState;



namespace DrateLin.Controller
{
    public class Input
    {
        /// <summary>
        /// Dead zone for the XNA left stick: a stick vector whose length is 0.3 or less reads as
        /// zero in LeftStick and LastLeftStick.
        /// </summary>
        private const float TRESHOLD = 0.3f ;
        /// <summary>
        /// Stick Y magnitude that JustLeftUpThreshold and JustLeftDownThreshold must cross.
        /// </summary>
        private const float VerticalThresold = 0.7f;
        /// <summary>
        /// Stick X magnitude that JustLeftRightThreshold and JustLeftLeftThreshold must cross; it
        /// is larger than the vertical one, so sideways moves need more travel.
        /// </summary>
        private const float HorizontalThresold = 0.8f;

        /// <summary>
        /// Current and previous keyboard snapshots. Update shifts current into last before reading,
        /// so IsKeyPressed and IsKeyReleased see exactly one frame's change.
        /// </summary>
        private KeyboardState m_keyboardState;
        private KeyboardState m_keyboardLastState ;
        
        /// <summary>
        /// Update refreshes these only when xboxPad is true; in DirectInput mode they keep what the
        /// constructor read.
        /// </summary>
        private GamePadState m_gamePadState;
        private GamePadState m_gamePadLastState;

        /// <summary>
        /// Set once in the constructor and never changed afterwards; every pad query branches on
        /// it. When it is true, customPad stays null.
        /// </summary>
        private bool xboxPad;
        private DirectInputPad customPad;

        private MouseState m_mouseState;
        private MouseState m_mouseLastState ;
        int mousseFreezeTime;

        private DirectInput directInput;

        public Input()
        {
            m_mouseState = Mouse.GetState();
            m_keyboardState = Keyboard.GetState();

            m_gamePadState = GamePad.GetState(PlayerIndex.One);
            // customPad is still null at this point, so isPadConnected reduces to whether the XNA
            // pad at player one is connected.
            xboxPad = isPadConnected;

            if ( !xboxPad )
            {
                List<DeviceInstance> l = new List<DeviceInstance>();

                directInput = new DirectInput();

                // Only controllers attached right now are listed, in the order DirectInput returns
                // them.
                l.AddRange( directInput.GetDevices( DeviceClass.GameControl, DeviceEnumerationFlags.AttachedOnly ) );

                foreach (DeviceInstance di in l)
                {
                    // A Joystick is created for each candidate in turn; the first one that passes
                    // checkJoyPadValidity is kept and the loop stops.
                    Joystick tempJoy = new Joystick( directInput, di.InstanceGuid );

                    if ( checkJoyPadValidity( tempJoy ) )
                    {
                        customPad = new DirectInputPad( tempJoy );
                        break;
                    }
                }

                // With no suitable controller, a DirectInputPad is still built around a null
                // joystick, so pad queries in this mode always have an object to call.
                if ( customPad == null )
                {
                    customPad = new DirectInputPad( null );
                }



            }
        }

        /// <summary>
        /// Accepts a controller only if it has at least 10 buttons and at least 2 axes; for
        /// example, one with 12 buttons and 1 axis is rejected.
        /// </summary>
        private bool checkJoyPadValidity( Joystick j )
        {
            bool valid = true;

            if ( j.Capabilities.ButtonCount < 10 ) valid = false;

            if( j.Capabilities.AxesCount < 2 ) valid = false;

            return valid;
        }

        /// <summary>
        /// Call this once per frame before reading any input. Press and release checks are true
        /// only for the single frame in which a state changed, so a second call in the same frame
        /// would compare against an almost identical snapshot and lose the edge.
        /// </summary>
        internal void Update( )
        {
            // The last state must be copied before the fresh read; otherwise both fields would
            // hold the same state and every edge test would be false.
            m_mouseLastState = m_mouseState;
            m_mouseState = Mouse.GetState();
            mousseFreezeTime -= 16;

            
            m_keyboardLastState = m_keyboardState;
            m_keyboardState = Keyboard.GetState();

            


            if(!xboxPad)
            {
                // In DirectInput mode the pad is polled through customPad, and m_gamePadState is
                // left untouched.
                customPad.update();
            }
            else
            {
                m_gamePadLastState = m_gamePadState;
                m_gamePadState = GamePad.GetState( PlayerIndex.One );
            }
        }

        #region keyboard


        /// <summary>
        /// Keys held in the current snapshot; the array is empty when nothing is held.
        /// </summary>
        public Keys[] getKeyPressed()
        {
            return m_keyboardState.GetPressedKeys();
        }

        /// <summary>
        /// Keys that were held at the previous Update; comparing this with getKeyPressed shows what
        /// changed.
        /// </summary>
        public Keys[] getLastKeyPressed()
        {
            return m_keyboardLastState.GetPressedKeys();
        }

        #endregion 

        #region mousse


        /// <summary>
        /// Lists the mouse buttons that went down since the last Update, in the fixed order left,
        /// right, middle, XButton1 as Button4, XButton2 as Button5. A button held across frames
        /// appears only on its first frame, and the list is empty when nothing went down.
        /// </summary>
        public List<MouseButtons> getMousseButtonPressed( )
        {
            List<MouseButtons> _tempButtons = new List<MouseButtons>();

            if( m_mouseState.LeftButton == ButtonState.Pressed && m_mouseLastState.LeftButton != ButtonState.Pressed )
            {
                _tempButtons.Add( MouseButtons.LeftButton );
            }

            if (m_mouseState.RightButton == ButtonState.Pressed && m_mouseLastState.RightButton != ButtonState.Pressed)
            {
                _tempButtons.Add(MouseButtons.RightButton);
            }

            if (m_mouseState.MiddleButton == ButtonState.Pressed && m_mouseLastState.MiddleButton != ButtonState.Pressed)
            {
                _tempButtons.Add(MouseButtons.MiddleButton);
            }

            if (m_mouseState.XButton1 == ButtonState.Pressed && m_mouseLastState.XButton1 != ButtonState.Pressed)
            {
                _tempButtons.Add(MouseButtons.Button4);
            }

            if (m_mouseState.XButton2 == ButtonState.Pressed && m_mouseLastState.XButton2 != ButtonState.Pressed)
            {
                _tempButtons.Add(MouseButtons.Button5);
            }

            return _tempButtons;
        }

        /// <summary>
        /// Same order as getMousseButtonPressed, but lists every button held now, whether or not it
        /// was held in the previous frame.
        /// </summary>
        public List<MouseButtons> getMousseButtonDown( )
        {
            List<MouseButtons> _tempButtons = new List<MouseButtons>();

            if (m_mouseState.LeftButton == ButtonState.Pressed )
            {
                _tempButtons.Add(MouseButtons.LeftButton);
            }

            if (m_mouseState.RightButton == ButtonState.Pressed )
            {
                _tempButtons.Add(MouseButtons.RightButton);
            }

            if (m_mouseState.MiddleButton == ButtonState.Pressed )
            {
                _tempButtons.Add(MouseButtons.MiddleButton);
            }

            if (m_mouseState.XButton1 == ButtonState.Pressed )
            {
                _tempButtons.Add(MouseButtons.Button4);
            }

            if (m_mouseState.XButton2 == ButtonState.Pressed )
            {
                _tempButtons.Add(MouseButtons.Button5);
            }

            return _tempButtons;
        }

        /// <summary>
        /// True only on the frame the key goes from up to down.
        /// </summary>
        public bool IsKeyPressed(Keys k)
        {

            return m_keyboardState.IsKeyDown(k) && m_keyboardLastState.IsKeyUp(k);
        }

        public bool IsKeyDown(Keys k)
        {

            return m_keyboardState.IsKeyDown(k);
        }

        /// <summary>
        /// True only on the frame the key goes from down to up.
        /// </summary>
        public bool IsKeyReleased(Keys k)
        {

            return m_keyboardState.IsKeyUp(k) && m_keyboardLastState.IsKeyDown(k);
        }

        /// <summary>
        /// Same edge test as getMousseButtonPressed, for a single button. none always gives false,
        /// and any value outside the listed cases throws.
        /// </summary>
        public bool IsMouseButtonPressed(MouseButtons b)
        {
            switch (b)
            {
                case MouseButtons.none:
                    return false;
                case MouseButtons.LeftButton:
                    return (m_mouseState.LeftButton == ButtonState.Pressed && m_mouseLastState.LeftButton == ButtonState.Released);
                case MouseButtons.RightButton:
                    return (m_mouseState.RightButton == ButtonState.Pressed && m_mouseLastState.RightButton == ButtonState.Released);
                case MouseButtons.MiddleButton:
                    return (m_mouseState.MiddleButton == ButtonState.Pressed && m_mouseLastState.MiddleButton == ButtonState.Released);
                case MouseButtons.Button4:
                    return (m_mouseState.XButton1 == ButtonState.Pressed && m_mouseLastState.XButton1 == ButtonState.Released);
                case MouseButtons.Button5:
                    return (m_mouseState.XButton2 == ButtonState.Pressed && m_mouseLastState.XButton2 == ButtonState.Released);
                default:
                    throw new ArgumentOutOfRangeException("b");
            }
        }

        /// <summary>
        /// Held test with no edge check; none gives false and unknown values throw.
        /// </summary>
        public bool IsMouseButtonDown( MouseButtons b )
        {
            switch (b)
            {
                case MouseButtons.none:
                    return false;
                case MouseButtons.LeftButton:
                    return (m_mouseState.LeftButton == ButtonState.Pressed );
                case MouseButtons.RightButton:
                    return (m_mouseState.RightButton == ButtonState.Pressed );
                case MouseButtons.MiddleButton:
                    return (m_mouseState.MiddleButton == ButtonState.Pressed );
                case MouseButtons.Button4:
                    return (m_mouseState.XButton1 == ButtonState.Pressed );
                case MouseButtons.Button5:
                    return (m_mouseState.XButton2 == ButtonState.Pressed );
                default:
                    throw new ArgumentOutOfRangeException("b");
            }
        }

        /// <summary>
        /// True only on the frame the button goes from pressed to released; none gives false and
        /// unknown values throw.
        /// </summary>
        public bool IsMouseButtonReleased(MouseButtons b)
        {
            switch (b)
            {
                case MouseButtons.none:
                    return false;
                case MouseButtons.LeftButton:
                    return (m_mouseState.LeftButton == ButtonState.Released && m_mouseLastState.LeftButton == ButtonState.Pressed);
                case MouseButtons.RightButton:
                    return (m_mouseState.RightButton == ButtonState.Released && m_mouseLastState.RightButton == ButtonState.Pressed);
                case MouseButtons.MiddleButton:
                    return (m_mouseState.MiddleButton == ButtonState.Released && m_mouseLastState.MiddleButton == ButtonState.Pressed);
                case MouseButtons.Button4:
                    return (m_mouseState.XButton1 == ButtonState.Released && m_mouseLastState.XButton1 == ButtonState.Pressed);
                case MouseButtons.Button5:
                    return (m_mouseState.XButton2 == ButtonState.Released && m_mouseLastState.XButton2 == ButtonState.Pressed);
                default:
                    throw new ArgumentOutOfRangeException("b");
            }
        }

        public Vector2 MousePosition
        {
            get
            {
                return new Vector2( m_mouseState.X, m_mouseState.Y );
            }
        }

        /// <summary>
        /// Movement since the previous Update, current minus last. For example, last (100, 50) and
        /// now (110, 45) give (10, -5); the result is zero when the mouse did not move.
        /// </summary>
        public Vector2 MouseOffset
        {
            get
            {
                return new Vector2( m_mouseState.X - m_mouseLastState.X,
                                     m_mouseState.Y - m_mouseLastState.Y );
            }
        }

        public MouseState getMouseState()
        {
            return m_mouseState;
        }

        #endregion 

        #region uniformisation
        /// <summary>
        /// True only when no key is held, no mouse button is held and the cursor did not move this
        /// frame. It reads no pad state, so it really means there was no keyboard or mouse
        /// activity.
        /// </summary>
        public bool IsUsingPad
        {
            get
            {
                bool a = m_keyboardState.GetPressedKeys().Length + getMousseButtonDown().Count == 0;
                bool b = m_mouseState.X == m_mouseLastState.X && m_mouseState.Y == m_mouseLastState.Y;

                return a ? b : false;
            }
        }

        /// <summary>
        /// True when any mouse button is held or the cursor moved since the last Update.
        /// </summary>
        public bool IsUsingMouse
        {
            get
            {
                bool a = getMousseButtonDown().Count != 0;
                bool b = m_mouseState.X != m_mouseLastState.X || m_mouseState.Y != m_mouseLastState.Y;

                return a? true :b;
            }
        }
        
        /// <summary>
        /// Routes to the XNA gamepad edge test or to customPad, depending on xboxPad.
        /// </summary>
        public bool IsButtonPressed(Buttons b)
        {
            if( xboxPad )
                return m_gamePadState.IsButtonDown(b) && m_gamePadLastState.IsButtonUp(b);
            else
                return customPad.IsButtonPressed( b );
        }

        public bool IsButtonDown(Buttons b)
        {
            if (xboxPad)
                return m_gamePadState.IsButtonDown(b);
            else
                return customPad.IsButtonDown( b );
        }

        public bool IsButtonReleased(Buttons b)
        {
            if( xboxPad )
                return m_gamePadState.IsButtonUp(b) && m_gamePadLastState.IsButtonDown(b);
            else
                return customPad.IsButtonRelease( b );
        }

        /// <summary>
        /// True if A, B, X, Y, either shoulder or either trigger is held, or the left stick is off
        /// centre; Back and Start are not checked. In the XNA branch the stick test uses the
        /// thumbstick as read, without the TRESHOLD dead zone.
        /// </summary>
        public bool anyPadKeyPressed()
        {
            bool ret;

            if( xboxPad )
            {
                ret = IsButtonDown( Buttons.A );
                ret |= IsButtonDown( Buttons.B );
                ret |= IsButtonDown( Buttons.X );
                ret |= IsButtonDown( Buttons.Y );
                ret |= IsButtonDown( Buttons.LeftShoulder );
                ret |= IsButtonDown( Buttons.LeftTrigger );
                ret |= IsButtonDown( Buttons.RightShoulder );
                ret |= IsButtonDown( Buttons.RightTrigger );
                ret |= m_gamePadState.ThumbSticks.Left != Vector2.Zero;
            }
            else
            {
                ret = customPad.IsButtonDown( Buttons.A );
                ret |= customPad.IsButtonDown( Buttons.B );
                ret |= customPad.IsButtonDown( Buttons.X );
                ret |= customPad.IsButtonDown( Buttons.Y );
                ret |= customPad.IsButtonDown( Buttons.LeftShoulder );
                ret |= customPad.IsButtonDown( Buttons.LeftTrigger );
                ret |= customPad.IsButtonDown( Buttons.RightShoulder );
                ret |= customPad.IsButtonDown( Buttons.RightTrigger );
                ret |= customPad.LeftStick != Vector2.Zero;
            }

            return ret;
        }

        /// <summary>
        /// Once the constructor's DirectInput branch has run, customPad is never null, so in that
        /// mode this stays true even when no controller passed validation.
        /// </summary>
        public bool isPadConnected
        {
            get
            {
                return m_gamePadState.IsConnected || customPad != null;
            }
        }

        #endregion

        #region gamepad

        /// <summary>
        /// In XNA mode, applies the TRESHOLD dead zone and rescales the stick; in DirectInput mode,
        /// returns customPad's stick unchanged.
        /// </summary>
        public Vector2 LeftStick
        {
            get
            {
                if (xboxPad)
                {
                    GamePadThumbSticks _temp = m_gamePadState.ThumbSticks;

                    if (_temp.Left.Length() > TRESHOLD)
                    {
                        Vector2 unnormalizedStick;
                        // Each axis is clamped to [-0.5, 0.5] and then doubled, so half deflection
                        // already reads as full. For example, (0.25, 0.4), with length about 0.47,
                        // gives (0.5, 0.8), and (0.7, 0.1) gives (1, 0.2).
                        unnormalizedStick = new Vector2(MathHelper.Clamp(_temp.Left.X, -0.5f, 0.5f)  * 2 , MathHelper.Clamp(_temp.Left.Y, -0.5f, 0.5f) * 2);   
                        return unnormalizedStick;                    
                    }
                    else
                        return Vector2.Zero;
                }
                else
                {
                    return customPad.LeftStick;
                }
                
            }
        }

        /// <summary>
        /// The previous frame's stick, with the same 0.3 dead zone but without the clamp and
        /// doubling that LeftStick applies, so the two values are on different scales.
        /// </summary>
        public Vector2 LastLeftStick
        {
            get
            {
                if (xboxPad)
                {
                    GamePadThumbSticks _temp = m_gamePadLastState.ThumbSticks;
                    if( _temp.Left.Length() > TRESHOLD )
                    {
                        return new Vector2(_temp.Left.X, _temp.Left.Y);               
                    }
                    else
                        return Vector2.Zero;
                }
                else
                {
                    return customPad.LastLeftStick;
                }
            }
        }

        /// <summary>
        /// True on the frame the stick Y drops below -0.7 after being above it; keeping the stick
        /// held down gives false on later frames. A previous value of exactly -0.7 never counts.
        /// Reads the thumbstick directly, not LeftStick.
        /// </summary>
        public bool JustLeftDownThreshold
        {
            get
            {
                if( xboxPad )
                    return m_gamePadState.ThumbSticks.Left.Y < -VerticalThresold && m_gamePadLastState.ThumbSticks.Left.Y > -VerticalThresold;
                else
                    return customPad.JustLeftDownThreshold;
            }
        }

        /// <summary>
        /// Mirror of JustLeftDownThreshold, for pushing up past 0.7.
        /// </summary>
        public bool JustLeftUpThreshold
        {
            get
            {
                if (xboxPad)
                    return m_gamePadState.ThumbSticks.Left.Y > VerticalThresold && m_gamePadLastState.ThumbSticks.Left.Y < VerticalThresold;
                else
                    return customPad.JustLeftUpThreshold;
            }
        }

        /// <summary>
        /// Fires when X crosses 0.8 going right. For example, last 0.5 and now 0.9 gives true,
        /// while last 0.85 and now 0.9 gives false.
        /// </summary>
        public bool JustLeftRightThreshold
        {
            get
            {
                if (xboxPad)
                    return m_gamePadState.ThumbSticks.Left.X > HorizontalThresold && m_gamePadLastState.ThumbSticks.Left.X < HorizontalThresold;
                else
                    return customPad.JustLeftRightThreshold;
            }
        }

        /// <summary>
        /// Mirror of JustLeftRightThreshold, for crossing -0.8 going left.
        /// </summary>
        public bool JustLeftLeftThreshold
        {
            get
            {
                if (xboxPad)
                    return m_gamePadState.ThumbSticks.Left.X < -HorizontalThresold && m_gamePadLastState.ThumbSticks.Left.X > -HorizontalThresold;
                else
                    return customPad.JustLeftLeftThreshold;
            }
        }

        /// <summary>
        /// Buttons that went down since the last Update, in the order A, B, Y, X, shoulders,
        /// triggers, Back, Start. In DirectInput mode, order and contents come from customPad.
        /// </summary>
        public List< Buttons >   getButtonsPressed(  )
        {
            if (xboxPad)
            {
                List<Buttons> _tempButtons = new List<Buttons>();

                if (IsButtonPressed(Buttons.A))
                {
                    _tempButtons.Add(Buttons.A);
                }

                if (IsButtonPressed(Buttons.B))
                {
                    _tempButtons.Add(Buttons.B);
                }

                if (IsButtonPressed(Buttons.Y))
                {
                    _tempButtons.Add(Buttons.Y);
                }

                if (IsButtonPressed(Buttons.X))
                {
                    _tempButtons.Add(Buttons.X);
                }

                if (IsButtonPressed(Buttons.LeftShoulder))
                {
                    _tempButtons.Add(Buttons.LeftShoulder);
                }
                if (IsButtonPressed(Buttons.RightShoulder))
                {
                    _tempButtons.Add(Buttons.RightShoulder);
                }
                if (IsButtonPressed(Buttons.LeftTrigger))
                {
                    _tempButtons.Add(Buttons.LeftTrigger);
                }
                if (IsButtonPressed(Buttons.RightTrigger))
                {
                    _tempButtons.Add(Buttons.RightTrigger);
                }
                if (IsButtonPressed(Buttons.Back))
                {
                    _tempButtons.Add(Buttons.Back);
                }
                if (IsButtonPressed(Buttons.Start))
                {
                    _tempButtons.Add(Buttons.Start);
                }

                return _tempButtons;
            }
            else
            {
                return customPad.getButtonsPressed();
            }

        }

        #endregion
    }

    /// <summary>
    /// Plain holder for input mapping: three lists of integer lists for keyboard, mouse and pad,
    /// each starting empty rather than null, plus two flags.
    /// </summary>
    public class SaveMappingData
    {
        public List< List< int > > saveKey = new List< List< int > >( );
        public List< List< int > > saveMousse = new List< List< int > >( );
        public List< List< int > > savePad = new List< List< int > >( );

        public bool mouseAsTarget;
        public bool jumpForGlide;
    }
}
