/*
 * Mouse button ids, with none as the default zero value.
 */
namespace DrateLin.Controller
{
    public enum MouseButtons
    {
        none,
        LeftButton,
        RightButton,
        MiddleButton,
        Button4,
        Button5
    }
}
