/*
 * Log severities, Debug (0) through Exception (7).
 */
using System;


namespace DrateLin.Engine
{
    public enum LogLevel
    {
        Debug,
        Verbose,
        Info,
        Progress,
        Warn,
        Error,
        Fatal,
        Exception
    }
}
