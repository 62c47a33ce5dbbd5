/*
 * Builds log records and prints them to the console. LoggerEntry holds one record: setting
 * DateTime also fills the preformatted Date text, and setting Trace reads the caller's file, line
 * and method from a stack frame. StackTraceOffset must therefore be set before Trace to take
 * effect. ToString gives a full one-line record, while ToOutputDebugString gives a shorter line
 * whose file column is padded to a width shared by every entry. LogEventArgs carries an entry in
 * an event, and LoggerConsole, an ILoggerListener, writes each entry it receives in the shorter
 * format.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
namespace DrateLin.Engine
{
    using Console = System.Console;

    public class LoggerEntry
    {
        /// <summary>
        /// Width of the file column in ToOutputDebugString, shared by all entries. It only grows,
        /// to the longest file name seen plus 8, so later lines stay aligned with earlier ones.
        /// </summary>
        private static int s_maxPad = 7;

        private int m_number;
        private DateTime m_dateTime;
        private LogLevel m_level;
        private StackTrace m_trace;
        private string m_date;
        private string m_file;
        private string m_method;
        private int m_line;
        private object m_message;
        /// <summary>
        /// -1 means no progress value. Both formatters add a percentage only for values above -1.
        /// </summary>
        private int m_progress = -1;
        /// <summary>
        /// Extra frames to skip beyond the three that the Trace setter already skips.
        /// </summary>
        private int m_stackTraceOffset = 0;

        public int Number
        {
            get { return m_number; }
            set { m_number = value; }
        }

        public DateTime DateTime
        {
            get { return m_dateTime; }
            // Date text is filled only through this setter, so Date stays null until DateTime has
            // been set.
            set { m_dateTime = value; m_date = m_dateTime.ToString("dd/MM/yyyy HH:mm:ss:ffff"); }
        }

        public LogLevel Level
        {
            get { return m_level; }
            set { m_level = value; }
        }

        public StackTrace Trace
        {
            get { return m_trace; }
            set
            {
                try
                {
                    m_trace = value;
                    if (m_trace != null)
                    {
                        // Reads frame 3 + StackTraceOffset, e.g. frame 5 for an offset of 2. If
                        // the trace is too short, File, Line and Method keep their previous
                        // values.
                        if (m_trace.FrameCount >= 3 + m_stackTraceOffset)
                        {
                            StackFrame frame = m_trace.GetFrame(3 + m_stackTraceOffset);
                            if (frame != null)
                            {
                                m_file = frame.GetFileName();
                                m_line = frame.GetFileLineNumber();
                                m_method = frame.GetMethod().DeclaringType.FullName + "." + frame.GetMethod().Name;
                                // An empty or missing file name leaves the shared width unchanged.
                                // Otherwise a 40-character path, for example, raises it to at
                                // least 48.
                                s_maxPad = Math.Max(s_maxPad, String.IsNullOrEmpty(m_file) ? s_maxPad : m_file.Length + 8);
                            }
                        }
                    }
                    else
                    {
                        m_file = "No StackTrace";
                        m_line = 0;
                        m_method = "No StackTrace";
                    }
                }
                catch (Exception)
                {
                    m_file = "No StackTrace (Exception happened, probably not enough calls to rewind)";
                    m_line = 0;
                    m_method = "No StackTrace (Exception happened, probably not enough calls to rewind)";
                }
            }
        }

        public string Date
        {
            get { return m_date; }
        }

        public string File
        {
            get { return m_file; }
        }

        public string Method
        {
            get { return m_method; }
        }

        public int Line
        {
            get { return m_line; }
        }

        public object Message
        {
            get { return m_message; }
            set { m_message = value; }
        }

        public int Progress
        {
            get { return m_progress; }
            set { m_progress = value; }
        }

        /// <summary>
        /// Display colour per level. Debug, Verbose and Progress share green, and unlisted levels
        /// fall back to the system control colour.
        /// </summary>
        public System.Drawing.Color Color
        {
            get
            {
                switch (Level)
                {
                    case LogLevel.Debug:
                    case LogLevel.Verbose:
                    case LogLevel.Progress:
                        return System.Drawing.Color.Green;
                    case LogLevel.Info:
                        return System.Drawing.Color.Black;
                    case LogLevel.Warn:
                        return System.Drawing.Color.Fuchsia;
                    case LogLevel.Error:
                        return System.Drawing.Color.OrangeRed;
                    case LogLevel.Fatal:
                        return System.Drawing.Color.Red;
                    default:
                        return System.Drawing.SystemColors.Control;
                }
            }
        }

        public bool Bold
        {
            // Relies on LogLevel's numeric order: Warn and every level valued above it are bold.
            get { return ((int)Level >= (int)LogLevel.Warn); }
        }

        public int StackTraceOffset
        {
            get { return m_stackTraceOffset; }
            set { m_stackTraceOffset = value; }
        }

        public override string ToString()
        {
            StringBuilder result = new StringBuilder();
            // The entry number is zero-padded to six digits, e.g. 42 becomes #000042.
            result.AppendFormat("{0}{1:D6} ", "#", m_number);
            result.AppendFormat("[{0}] ", this.m_date);
            result.AppendFormat("<{0}> ", this.m_level);
            result.AppendFormat("{0} ", this.m_method);
            result.AppendFormat("({0}:{1}) ", this.m_file, this.m_line);
            if (this.m_progress > -1)
            {
                // Progress text is padded to 10 characters, e.g. 50 gives " - 50% - " plus one
                // space.
                result.AppendFormat(String.Format(" - {0}% - ", this.m_progress).PadRight(10));
            }
            if (m_message != null)
            {
                result.AppendFormat("- {0}", m_message);
            }
            else
            {
                result.AppendFormat("- {0}", "No Message");
            }
            return result.ToString();
        }

        public string ToOutputDebugString()
        {
            StringBuilder result = new StringBuilder();
            // File and line are padded to the shared s_maxPad width and the level to 12
            // characters, so columns line up across entries.
            result.AppendFormat(String.Format("{0}({1}): ", m_file, m_line).PadRight(s_maxPad));
            result.AppendFormat(String.Format("<{0}> ", m_level).PadRight(12));
            result.AppendFormat("[{0}] ", m_dateTime.ToString("HH:mm:ss:ffff"));
            if (this.m_progress > -1)
            {
                result.AppendFormat(String.Format(" - {0}% - ", this.m_progress).PadRight(10));
            }
            if (m_message != null)
            {
                result.AppendFormat("- {0}", m_message);
            }
            else
            {
                result.AppendFormat("- {0}", "No Message");
            }
            return result.ToString();
        }
    }

    public class LogEventArgs : System.EventArgs
    {
        private LoggerEntry m_entry;

        public LoggerEntry Entry
        {
            get { return m_entry; }
            set { m_entry = value; }
        }

        public LogEventArgs(LoggerEntry entry)
        {
            m_entry = entry;
        }
    }

    public class LoggerConsole : ILoggerListener
    {
        private LogLevel m_logLevel = LogLevel.Debug;

        private class DebugWriter : TextWriter
        {
            public override void WriteLine(string value)
            {
                base.WriteLine(value);
            }

            public override void Write(string value)
            {
                base.Write(value);
            }

            public override Encoding Encoding
            {
                get { return Encoding.Unicode; }
            }
        }

        public LoggerConsole()
        {
        }

        public void Log(LoggerEntry le)
        {
            // Writes each entry it receives to standard output in the ToOutputDebugString format.
            Console.WriteLine(le.ToOutputDebugString());
        }

        public LogLevel LogLevel
        {
            get { return m_logLevel; }
            set { m_logLevel = value; }
        }
    }


}
