/*
 * Turns per-frame XNA mouse and keyboard snapshots into boolean key flags, one-frame edge events
 * and derived direction and tint vectors. Each frame HandleInput must run before the flags are
 * read, and DiscardInput after, because DiscardInput resets the flags to false and stores that
 * frame's states as the previous ones the edge tests compare against. The elapsed time added in
 * HandleInput and zeroed in DiscardInput on a left-button release drives double-click detection.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;


namespace ToMapEditor.Xna.Input
{
    public class WorldInputStruct
    {
        /// <summary>
        /// Each frame a tint key is held changes that channel by 0.02, so going from 0 to 1 takes
        /// 50 frames.
        /// </summary>
        const float tintStep = 0.02f;

        // Only used on cached keyboard states
        public bool DEL, UP, DOWN, RIGHT, LEFT, SHIFT,
                    SPACE, A, E, R, G, B, P, N, O, C, X, Y,
                    PAGEUP, PAGEDOWN, CTRL, ALT;

        // Only used on cached mouse button states
        public bool LEFTBUTTON, RIGHTBUTTON;

        // But those can be cached if you want
        public bool MOUSEMOVED, MOUSECLICK, MOUSECLICKRIGHT, MOUSEUNCLICKRIGHT,
                    MOUSEUNCLICKLEFT, DOUBLECLICKED,  WHEELPRESSED, WHEELDOWN;


        #region My stuff, not CF

        public bool PLUS;
        #endregion

        // Last definitions
        private KeyboardState m_cachedKeyboardState;
        public KeyboardState m_currentKeyboardState;
        public MouseState m_currentMouseState;
        private MouseState m_cachedMouseState;

        /// <summary>
        /// Seconds accumulated since the last left-button release; DiscardInput zeroes it on that
        /// release.
        /// </summary>
        private float m_timeSinceFirstClick;

        public WorldInputStruct()
        {
            // Default states have every key up and every button released, so a button already held
            // on the first frame counts as a fresh click.
            m_cachedKeyboardState = new KeyboardState();
            m_cachedMouseState = new MouseState();
        }

        public void HandleInput(MouseState mouseState, KeyboardState keyboardState, float elapsedTime)
        {
                m_currentKeyboardState = keyboardState;
                m_currentMouseState = mouseState;

                // elapsedTime is added to a value compared with DoubleClickTime divided by 1000,
                // so it must be in seconds.
                m_timeSinceFirstClick += elapsedTime;

                DEL = keyboardState.IsKeyDown(Keys.Back);
                UP = keyboardState.IsKeyDown(Keys.Up);
                DOWN = keyboardState.IsKeyDown(Keys.Down);
                RIGHT = keyboardState.IsKeyDown(Keys.Right);
                LEFT = keyboardState.IsKeyDown(Keys.Left);
                SPACE = keyboardState.IsKeyDown(Keys.Space);
                SHIFT = keyboardState.IsKeyDown(Keys.LeftShift) || keyboardState.IsKeyDown(Keys.RightShift);

                PLUS = keyboardState.IsKeyDown(Keys.Add);

                #region bowlingjeu

                A = keyboardState.IsKeyDown(Keys.A);
                E = keyboardState.IsKeyDown(Keys.E);
                R = keyboardState.IsKeyDown(Keys.R);
                G = keyboardState.IsKeyDown(Keys.G);
                B = keyboardState.IsKeyDown(Keys.B);
                X = keyboardState.IsKeyDown(Keys.X);
                Y = keyboardState.IsKeyDown(Keys.Y);
                N = keyboardState.IsKeyDown(Keys.N);
                P = keyboardState.IsKeyDown(Keys.P);
                O = keyboardState.IsKeyDown(Keys.O);
                C = keyboardState.IsKeyDown(Keys.C);
                PAGEUP = keyboardState.IsKeyDown(Keys.PageUp);
                PAGEDOWN = keyboardState.IsKeyDown(Keys.PageDown);
                CTRL = keyboardState.IsKeyDown(Keys.LeftControl) || keyboardState.IsKeyDown(Keys.RightControl);
                ALT = keyboardState.IsKeyDown(Keys.LeftAlt) || keyboardState.IsKeyDown(Keys.RightAlt);

                #endregion

                LEFTBUTTON = (mouseState.LeftButton == ButtonState.Pressed);
                RIGHTBUTTON = (mouseState.RightButton == ButtonState.Pressed);

                MOUSEMOVED = (m_cachedMouseState.X != mouseState.X ||
                              m_cachedMouseState.Y != mouseState.Y);

                // The leading negation reads the flag left from before this call; DiscardInput
                // clears it, so with the usual call order it does not block the press-edge test.
                MOUSECLICK = ((!MOUSECLICK) && m_cachedMouseState.LeftButton == ButtonState.Released &&
                              mouseState.LeftButton == ButtonState.Pressed);

                MOUSECLICKRIGHT = ((!MOUSECLICKRIGHT) && m_cachedMouseState.RightButton == ButtonState.Released &&
                              mouseState.RightButton == ButtonState.Pressed);

                MOUSEUNCLICKRIGHT = ((!MOUSEUNCLICKRIGHT) && m_cachedMouseState.RightButton == ButtonState.Pressed &&
                              mouseState.RightButton == ButtonState.Released);

                MOUSEUNCLICKLEFT = ((!MOUSEUNCLICKLEFT) && m_cachedMouseState.LeftButton == ButtonState.Pressed &&
                              mouseState.LeftButton == ButtonState.Released);

                // WHEELDOWN stays true while the middle button is held, whereas WHEELPRESSED is
                // true only on the frame it goes down.
                WHEELDOWN = (m_currentMouseState.MiddleButton == ButtonState.Pressed);
                WHEELPRESSED = ((!WHEELPRESSED) && m_cachedMouseState.MiddleButton == ButtonState.Released &&
                              mouseState.MiddleButton == ButtonState.Pressed);

                // Example: with a 500 ms system setting the limit is 0.5 s, so a press 0.3 s after
                // the last release, following a released previous frame, counts as a double click.
                DOUBLECLICKED = (LEFTBUTTON && m_timeSinceFirstClick < (System.Windows.Forms.SystemInformation.DoubleClickTime/1000.0f) && m_cachedMouseState.LeftButton == ButtonState.Released);
        }


        public void DiscardInput(MouseState mouseState, KeyboardState keyboardState, float elapsedTime)
        {
            // Release edge: restarting the timer here makes it measure time since the last release
            // rather than the last press.
            if (mouseState.LeftButton == ButtonState.Released && m_cachedMouseState.LeftButton == ButtonState.Pressed)
            {
                m_timeSinceFirstClick = 0;
            }

            // RIGHTBUTTON is not in this list and keeps its value until the next HandleInput
            // overwrites it.
            MOUSEUNCLICKLEFT = E = MOUSEUNCLICKRIGHT = SPACE = DEL = UP = DOWN = RIGHT = LEFT = SHIFT =  A = R = G = B = O = C = 
                P = PAGEDOWN = PAGEUP = CTRL = ALT = LEFTBUTTON = MOUSEMOVED = DOUBLECLICKED = MOUSECLICK = MOUSECLICKRIGHT = false;
            
            #region bowlingjeu
            N = X = Y = PLUS = WHEELDOWN = WHEELPRESSED = false;
            #endregion

            // Storing the states last means the next HandleInput compares its snapshot with this
            // frame's.
            m_cachedMouseState = mouseState;
            m_cachedKeyboardState = keyboardState;
        }

        public bool IsJustPressed(Keys k)
        {
            // True only on the frame of the transition, and meaningful only between HandleInput
            // and DiscardInput, since after DiscardInput the cached and current states are
            // identical.
            return m_currentKeyboardState.IsKeyDown(k) && !m_cachedKeyboardState.IsKeyDown(k);
        }

        public bool IsJustReleased(Keys k)
        {
            // Mirror of IsJustPressed: the key is up now but was down in the previous frame.
            return m_currentKeyboardState.IsKeyUp(k) && !m_cachedKeyboardState.IsKeyUp(k);
        }

        public bool isKeyDown(Keys k)
        {
            return m_currentKeyboardState.IsKeyDown(k);
        }


        // Derive used keys to cross-directional vectors
        public Vector3? Direction
        {
            get
            {
                if(UP || DOWN || RIGHT || LEFT || PAGEUP || PAGEDOWN)
                {
                    // Opposite keys cancel: UP alone gives (-1,0,-1), RIGHT alone (1,0,-1), UP
                    // with RIGHT (0,0,-2), and UP with DOWN a zero vector that is still non-null;
                    // PageUp adds +1 on Y.
                    return new Vector3(
                        (UP ? -1 : 0) + (DOWN ? 1 : 0) + (LEFT ? -1 : 0) + (RIGHT ? 1:0),
                        (PAGEUP?1:0)+(PAGEDOWN?-1:0),
                        (UP ? -1 : 0) + (DOWN ? 1 : 0) + (LEFT ? 1 : 0) + (RIGHT ? -1 : 0)
                    );
                }
                return null;
            }
        }

        public Vector3? DirectionXZ
        {
            get
            {
                // Same horizontal mapping with Y forced to 0; page keys alone return null here.
                if (UP || DOWN || RIGHT || LEFT)
                {
                    return new Vector3(
                        (UP ? -1 : 0) + (DOWN ? 1 : 0) + (LEFT ? -1 : 0) + (RIGHT ? 1 : 0),
                        0,
                        (UP ? -1 : 0) + (DOWN ? 1 : 0) + (LEFT ? 1 : 0) + (RIGHT ? -1 : 0)
                    );
                }
                return null;
            }
        }

        // Derive used keys to negative tint vector
        public Vector4? Tint
        {
            get
            {
                if (A || R || G || B)
                {
                    // Holding Ctrl suppresses tinting; otherwise the (R,G,B,A) steps are negative
                    // and turn positive with Shift, so R and G with Shift give (0.02,0.02,0,0).
                    if (!CTRL) // this key is yours ^^
                        return new Vector4(
                            (R ? 1 : 0),
                            (G ? 1 : 0),
                            (B ? 1 : 0),
                            (A ? 1 : 0)
                            ) * tintStep * (SHIFT?1:-1);
                    else
                        return null;
                }
                return null;
            }
        }

        public bool DRAG
        {
            get
            {
                // True when the mouse moved while the left button was down in the previous frame,
                // even if it is released now.
                return (MOUSEMOVED && m_cachedMouseState.LeftButton == ButtonState.Pressed);
            }
        }

        public bool DROP
        {
            get
            {
                // True on the frame the left button goes from held to released.
                return (!LEFTBUTTON && m_cachedMouseState.LeftButton == ButtonState.Pressed);
            }
        }
    }
}
