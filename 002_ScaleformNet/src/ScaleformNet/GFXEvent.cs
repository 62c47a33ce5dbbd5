/*
 * Turns managed input events into native Scaleform events and delivers each to a movie through
 * Module1.HandleMovieEvent.
 */
using Scaleform;
using Scaleform.GFx;

namespace ScaleformNet
{
    /// <summary>
    /// Base of the events an interface movie is sent. PassEvent builds the native event for the
    /// event's kind and hands it to the movie; a click is a press followed by a release.
    /// </summary>
    public class GFXEvent
    {
        public unsafe void PassEvent(Movie* movie)
        {
            // A single 32-byte stack buffer holds whichever native event is built; it is filled as
            // the specific event kind and delivered as the base Event.
            byte* native = stackalloc byte[32];
            Event* ev = (Event*)native;
            // The event's kind is found by trying each subclass cast, and the first non-null match
            // in the order move, down, click, key, char decides.
            MouseMoveEvent move = this as MouseMoveEvent;
            MouseDownEvent down = this as MouseDownEvent;
            MouseClickEvent click = this as MouseClickEvent;
            KeyEvent key = this as KeyEvent;
            CharEvent character = this as CharEvent;
            if (move != null)
            {
                // A move carries no button, so 0 is passed where the press and click pass their
                // Button.
                Module1.InitMouseEvent((MouseEvent*)native, Event.EventType.MouseMove, 0, move.x, move.y, 0, 0);
            }
            else if (down != null)
            {
                Module1.InitMouseEvent((MouseEvent*)native, Event.EventType.MouseDown, down.Button, down.x, down.y, 0, 0);
            }
            else if (click != null)
            {
                Module1.InitMouseEvent((MouseEvent*)native, Event.EventType.MouseDown, click.Button, click.x, click.y, 0, 0);
                // The press must be delivered here because the same buffer is then overwritten
                // with the release, which the shared call at the end sends.
                Module1.HandleMovieEvent(movie, ev);
                Module1.InitMouseEvent((MouseEvent*)native, Event.EventType.MouseUp, click.Button, click.x, click.y, 0, 0);
            }
            else if (key != null)
            {
                Module1.InitKeyEvent((Scaleform.KeyEvent*)native, Event.EventType.KeyDown, (Key.Code)key.code, 0, 0, 0);
            }
            else if (character != null)
            {
                Module1.InitCharEvent((Scaleform.CharEvent*)native, character.wCharCode, 0);
            }
            else
            {
                // Any other event kind sends nothing to the movie.
                return;
            }
            Module1.HandleMovieEvent(movie, ev);
        }
    }
}
