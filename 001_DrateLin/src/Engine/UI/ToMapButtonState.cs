/*
 * Button states: normal, locked or buy.
 */
namespace DrateLin.Engine.UI
{
    public enum ToMapButtonState
    {
        NORMAL,
        LOCKED,
        BUY
    }
}
