/*
 * Receives each echoed debug message with its message type.
 */
namespace DrateLin.Engine.Debug
{
    public interface IDebugEchoListner
    {
        void Echo(DebugCommandMessage messageType, string text);
    }
}
