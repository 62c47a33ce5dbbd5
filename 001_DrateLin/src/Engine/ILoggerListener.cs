/*
 * Receives log entries and has a settable level of its own.
 */
namespace DrateLin.Engine
{
    public interface ILoggerListener
    {
        void Log(LoggerEntry le);
        LogLevel LogLevel { get; set; }
    }

}
