/*
 * Contracts for a debug console. Commands are registered with a callback that receives the host,
 * the command name and its arguments. Echo output goes to registered listeners, and executioners
 * are kept on a push/pop stack.
 */
using System.Collections.Generic;

namespace DrateLin.Engine.Debug
{
    public delegate void DebugCommandExecute(IDebugCommandHost host, string command, IList<string> arguments);

    public enum DebugCommandMessage
    {
        /// <summary>
        /// Starts at 1, so Error is 2 and Warning is 3; the default value 0 is not named.
        /// </summary>
        Standard = 1,
        Error,
        Warning
    }

    public interface IDebugCommandExecutioner
    {
        void ExecuteCommand(string command);
    }

    public interface IDebugCommandHost : IDebugEchoListner, IDebugCommandExecutioner
    {
        void RegisterCommand(string command, string description, DebugCommandExecute callback);
        void UnregisterCommand(string command);

        void Echo(string text);
        void EchoWarning(string text);
        void EchoError(string text);

        void RegisterEchoListner(IDebugEchoListner listner);
        void UnregisterEchoListner(IDebugEchoListner listner);

        void PushExecutioner(IDebugCommandExecutioner executioner);
        void PopExecutioner();
    }
}
