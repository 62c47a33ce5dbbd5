/*
 * Sends input to a movie. HandleEvent gives each non-null GFXEvent the instance's pMovie through
 * the event's own PassEvent. The event classes below hold mouse position and button, a key code or
 * a character code in public fields, all set by their constructors.
 */
namespace ScaleformNet
{
    public partial class GFXInterface : GFXInstance
    {
        public GFXInterface(GFXDefinition def)
            : base(def)
        {
        }

        public void HandleEvent(GFXEvent e)
        {
            // A null event is dropped silently. pMovie is read in an unsafe context.
            if (e != null)
                unsafe { e.PassEvent(pMovie); }
        }
    }

    // Event objects

    public class MouseClickEvent : GFXEvent
    {
        public float x, y;
        public uint Button;

        public MouseClickEvent(float _x, float _y, int button)
        {
            x = _x;
            y = _y;
            // The signed button is cast without a range check, so -1 wraps to 4294967295.
            Button = (uint)button;
        }
    };

    public class MouseDownEvent : GFXEvent
    {
        public float x, y;
        public uint Button;

        public MouseDownEvent(float _x, float _y, int button)
        {
            x = _x;
            y = _y;
            // The button is stored as uint just as in MouseClickEvent, with the same wrap for
            // negative input.
            Button = (uint)button;
        }
    };

    public class MouseMoveEvent : GFXEvent
    {
        public float x, y;

        public MouseMoveEvent(float _x, float _y)
        {
            x = _x;
            y = _y;
        }
    };

    public class KeyEvent : GFXEvent
    {
        public KeyCode code;

        public KeyEvent(KeyCode _code)
        {
            code = _code;
        }
    };

    public class CharEvent : GFXEvent
    {        
        /// <summary>
        /// The character code is stored as given, with no check on its value.
        /// </summary>
        public uint wCharCode;

        public CharEvent(uint wcCode)
        {
            wCharCode = wcCode;
        }
    }
}
