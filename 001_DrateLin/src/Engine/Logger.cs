/*
 * Central static logging hub. Every public logging call funnels into BuildLoggerMessage, which
 * numbers and timestamps an entry, stores it in the session list, and hands it to each registered
 * listener whose level threshold it meets. It then raises EventRaised. The static constructor
 * registers four listeners; more can be added, and their thresholds can be snapshotted and
 * restored later. Helper methods dump public members through reflection, log call stacks, and time
 * code with one shared stopwatch and shared memory baselines, so all callers of the start/stop
 * pairs affect each other's readings.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using System.Xml.Serialization;

/// This logger has the ability to broadcasts the message to other listener such as 
/// Debug window, File and xml file. This class implement the Singleton pattern.
/// 
/// There are also other more complex loggers out there. like Log4j and log4n.

namespace DrateLin.Engine {
    /// <summary>
    /// Nearly all state and behaviour is static. The single private instance serves only as the
    /// event sender and as the object that Dispose works through.
    /// </summary>
    public class Logger : IDisposable {
        // singelton
        static readonly Logger s_instance = new Logger();

        /// <summary>
        /// Private, so outside code cannot reach the instance; its only use here is as the sender
        /// argument when EventRaised fires.
        /// </summary>
        static Logger Instance { 
            get 
            {
                return s_instance;
            } 
        }//end property

        // to support odering of log entries
        static int s_entriesCount = 0;

        // list of messages within this session
        static List<LoggerEntry> s_entries = new List<LoggerEntry>();

        // list of listeners
        static List<ILoggerListener> s_listeners = new List<ILoggerListener>();
        // log levels for the listeners saved like the global settings
        static Dictionary<ILoggerListener, LogLevel> s_listenerLogLevels = new Dictionary<ILoggerListener, LogLevel>();

        /// <summary>
        /// One stopwatch is shared by every StartWatch and StopWatch overload, so overlapping
        /// timings from different callers reset or stop each other.
        /// </summary>
        static Stopwatch s_stopWatch = new Stopwatch(); // minimal overhead stopwatch
        /// <summary>
        /// Set when static fields initialize, which happens on first use of Logger because the
        /// class has a static constructor. GetDiffStartTime measures from this moment.
        /// </summary>
        static DateTime s_startDateTime = DateTime.Now; // start of the executing application

        /// <summary>
        /// A public delegate field, not an event. Handlers run after all listeners have been
        /// notified, once per entry.
        /// </summary>
        public static EventHandler<LogEventArgs> EventRaised;

        // constructor - add listeners by default
        static Logger() {
            // Listeners are notified in list order. The XML log goes next to the executable, for
            // example app.exe becomes app.exe.log.xml.
            s_listeners.Add(new LoggerConsole());
            s_listeners.Add(new DesktopLogger());
            s_listeners.Add(new SoundLogger());
            s_listeners.Add(new LoggerXml(Application.ExecutablePath + ".log.xml"));            
        }// static constructor

        private Logger() {
        }// constructor

        public static Stopwatch Watch {
            get { return s_stopWatch; }
        }// Watch

        /// <summary>
        /// Duplicates are ignored, so no listener receives the same entry twice.
        /// </summary>
        public static void AddListener(ILoggerListener listener) {
            if (!s_listeners.Contains(listener)) {
                s_listeners.Add(listener);
            }//end if
        }//AddListener

        /// <summary>
        /// Takes a fresh snapshot and discards any earlier one. Call this before RestoreLogLevels,
        /// which only replays what was saved here.
        /// </summary>
        public static void SaveLogLevels() {
            s_listenerLogLevels.Clear();
            foreach (ILoggerListener l in s_listeners) {
                s_listenerLogLevels.Add(l, l.LogLevel);
            }
        }// SaveLogLevels

        /// <summary>
        /// Only listeners found both in the snapshot and in the current list get their level back.
        /// Listeners added after the save keep their current level.
        /// </summary>
        public static void RestoreLogLevels() {
            foreach (KeyValuePair<ILoggerListener, LogLevel> kvp in s_listenerLogLevels) {
                foreach (ILoggerListener l in s_listeners) {
                    if (l == kvp.Key) {
                        l.LogLevel = kvp.Value;
                        break;
                    }
                }
            }
        }//RestoreLogLevels

        /// <summary>
        /// Entries are dropped but, unless resetCount is true, numbering continues. For example,
        /// after entries 0 to 4, Reset(false) makes the next entry number 5.
        /// </summary>
        public static void Reset(bool resetCount) {
            // lose reference
            s_entries.Clear();
            if (resetCount) {
                s_entriesCount = 0;
            }
        }

        public static List<LoggerEntry> Entries {
            get { return s_entries; }
        }

        public static List<ILoggerListener> Listeners {
            get { return s_listeners; }
        }

        /// <summary>
        /// Progress -1 is the value used whenever no progress applies; stack offset 0 is the
        /// default here.
        /// </summary>
        static LoggerEntry BuildLoggerMessage(Object message, LogLevel level) {
            return BuildLoggerMessage(message, -1, level, 0);
        }

        static LoggerEntry BuildLoggerMessage(Object message, LogLevel level, int stackTraceOffset) {
            return BuildLoggerMessage(message, -1, level, stackTraceOffset);
        }

        static LoggerEntry BuildLoggerMessage(Object message, int progress, LogLevel level, int stackTraceOffset) {
            LoggerEntry logEntry = new LoggerEntry();
            logEntry.Level = level;
            logEntry.Progress = progress;

            // Interlocked.Increment returns the incremented value, so subtracting one gives
            // zero-based numbers: the first entry is 0, even when several threads log at once.
            logEntry.Number = Interlocked.Increment(ref s_entriesCount) - 1;
            logEntry.DateTime = DateTime.Now;

            // A stack trace is captured only for these levels; Verbose, Info, Warn and Progress
            // entries keep a null Trace. The trace starts inside this method, and StackTraceOffset
            // records how many further frames the caller asked to skip.
            if (level == LogLevel.Debug ||
                level == LogLevel.Exception ||
                level == LogLevel.Error ||
                level == LogLevel.Fatal) {

                StackTrace st = new StackTrace(true);
                logEntry.StackTraceOffset = stackTraceOffset;
                logEntry.Trace = st;
            }// end if

            // A null message is stored as an empty string, so listeners always receive a non-null
            // Message.
            logEntry.Message = message ?? String.Empty;

            // general
            lock (s_entries) {
                // The lock covers only the add; Entries and GetLastEntry read the list without
                // taking it.
                s_entries.Add(logEntry);
            }

            // notify
            foreach (ILoggerListener listener in s_listeners) {
                bool taken = false;
                try {
                    // Locking on each listener stops two threads from running the same listener's
                    // Log at once. The taken flag makes sure Exit runs only if Enter actually
                    // acquired the lock.
                    Monitor.Enter(listener, ref taken);
                    {
                        // Relies on LogLevel ordering: an entry is delivered when its level is
                        // equal to or above the listener's threshold.
                        if (logEntry.Level >= listener.LogLevel) {
                            listener.Log(logEntry);
                        }//end if
                    }
                } finally {
                    if (taken) Monitor.Exit(listener);
                }
            }// end foreach

            if (EventRaised != null) {
                EventRaised(Instance, new LogEventArgs(logEntry));
            }//end if

            return logEntry;
        }// BuildLoggerMessage

        // ----------------- HELPER METHODS ------------
        // question: What are encapsulated structures?
        // Answer: The complete directed graph excluding things of type definition in advanced
        // e.g. strings, numbers, enums and date times.
        readonly static Type[] s_dumpExcludeType = {
            typeof  (ushort),
            typeof  (uint),
            typeof  (ulong),
            typeof  (nuint),
            typeof  (short),
            typeof  (int),
            typeof  (long),
            typeof  (nint),
            typeof  (double),
            typeof  (float),
            typeof  (decimal),
            typeof  (DateTime),
            typeof  (String)
        };//s_dumpExcludeType

        // returns true if the encapsulate structure should be excluded from the output
        static bool IsExcludedFromDumpRecursion(Type t) {
            // Exact type match by linear scan. Types not listed, such as bool, byte or enums, are
            // recursed into when recursion is above zero.
            foreach (Type a in s_dumpExcludeType) {
                if (a == t) {
                    return true;
                }//end if
            }// end foreach
            return false;
        }// IsExcludedFromDumpRecursion
        /// <summary>
        /// These delimiters bracket each nested dump so that its lines stand apart from the
        /// parent's.
        /// </summary>
        static readonly String s_recursionDelimiterStart = "<<<" + Environment.NewLine;
        static readonly String s_recursionDelimiterEnd = Environment.NewLine + ">>>";

        /// <summary>
        /// Lists public fields, then public properties, each sorted by name with the default string
        /// comparer. Each value is printed through string concatenation, that is, its ToString. A
        /// recursion of 1 dumps the object plus one nested level for each non-excluded, non-null
        /// member value; 0 dumps only the top level.
        /// </summary>
        public static String DumpAdvanced(Object o, int recursion, bool fields, bool properties) {
            if (o == null) {
                return "Object to Dump was null.";
            }//end if

            StringBuilder sb = new StringBuilder();
            Type t = o.GetType();

            sb.Append("{" + t + "}" + Environment.NewLine);
            sb.Append("{Fields}" + Environment.NewLine);
            FieldInfo[] FieldInfos = t.GetFields();

            // The "None" line depends only on whether the type has public fields. When fields
            // exist but the fields flag is false, the "not specified" line is printed instead.
            if (FieldInfos.Length > 0) {
                SortedDictionary<string, FieldInfo> sortedFields = new SortedDictionary<string, FieldInfo>();
                foreach (FieldInfo fi in FieldInfos) {
                    sortedFields.Add(fi.Name, fi);
                }   

                if (fields != false) {

                    foreach (FieldInfo fi in sortedFields.Values) {
                        try {
                            // Only ApplicationException is caught and recorded by type name; any
                            // other exception leaves DumpAdvanced.
                            Object m = fi.GetValue(o);
                            sb.Append("\t" + fi.Name + ": " + m + Environment.NewLine);

                            if (recursion > 0 && m != null && !IsExcludedFromDumpRecursion(m.GetType())) {
                                sb.Append(s_recursionDelimiterStart);
                                sb.Append(DumpAdvanced(m, recursion - 1, fields, properties));
                                sb.Append(s_recursionDelimiterEnd);
                            }// end if

                        } catch (ApplicationException e) {
                            sb.Append("\t" + fi.Name + ": " + e.GetType().FullName +
                                Environment.NewLine);
                        }
                    }// end foreach
                } else {
                    sb.Append("\tFields dump was not specified" + Environment.NewLine);
                }// end if
            } else {
                sb.Append("\tNone" + Environment.NewLine);
            }// end if

            sb.Append("{Properties}" + Environment.NewLine);
            PropertyInfo[] PropertyInfos = t.GetProperties();
            if (PropertyInfos.Length > 0) {

                SortedDictionary<string, PropertyInfo> sortedProperties = new SortedDictionary<string, PropertyInfo>();
                foreach (PropertyInfo pi in PropertyInfos) {
                    sortedProperties.Add(pi.Name, pi);
                }   

                if (properties != false) {
                    foreach (PropertyInfo pi in sortedProperties.Values) {
                        try {
                            // Reflection wraps a getter's exception in TargetInvocationException,
                            // which derives from ApplicationException, so a failing getter is
                            // recorded by that type name rather than aborting the dump.
                            Object m = pi.GetValue(o, null);
                            sb.Append("\t" + pi.Name + ": " + m + Environment.NewLine);

                            if (recursion > 0 && m != null && !IsExcludedFromDumpRecursion(m.GetType())) {
                                sb.Append(s_recursionDelimiterStart);
                                sb.Append(DumpAdvanced(m, recursion - 1, fields, properties));
                                sb.Append(s_recursionDelimiterEnd);
                            }// end if

                        } catch (ApplicationException e) {
                            sb.Append("\t" + pi.Name + ": " + e.GetType().FullName +
                                Environment.NewLine);
                        }
                    }// end foreach
                } else {
                    sb.Append("\tProperties dump was not specified" + Environment.NewLine);
                }//end if
            } else {
                sb.Append("\tNone" + Environment.NewLine);
            }// end if

            return sb.ToString();
        }// DumpAdvanced

        /// <summary>
        /// A single level with both fields and properties, no recursion.
        /// </summary>
        public static String Dump(Object o) {
            return DumpAdvanced(o, 0, true, true);
        }//Dump

        /// <summary>
        /// Index 1 means the newest entry and 2 the one before it. An index larger than the entry
        /// count gives an empty string, as does an entry whose level captured no trace.
        /// </summary>
        static String DumpCallStack(int indexFromEnd) {
            if (indexFromEnd > Entries.Count) {
                return String.Empty;
            }//end if

            StackTrace st = Entries[Entries.Count - indexFromEnd].Trace;
            if (st != null) {
                return st.ToString();
            }// end if
            return String.Empty;
        }//DumpCallStack

        // swallow exceptions while trying to read the call stack from the last log entry
        public static void DumpLastCallStack() {
            try {
                // DumpCallStack runs before Info adds its own entry, so it reads the entry that
                // was last before this call.
                Info(Logger.DumpCallStack(1));
            } catch { };
        }// DumpLastCallStack

        // swallow exceptions while trying to read the current call stack
        public static void DumpCurrentCallStack() {
            try {
                // Skipping one frame drops this method, so the logged trace begins at its caller.
                StackTrace st = new StackTrace(1, true);
                Info(st.ToString());
            } catch { };
        }// DumpCurrentCallStack

        // swallow exceptions while trying to read the calling method
        public static void DumpCallingMethod() {
            try {
                StackTrace st = new StackTrace(1, true);
                // After the skip, frame 0 is the method that called DumpCallingMethod.
                StackFrame sf = st.GetFrame(0);
                Info(sf.ToString());
            } catch { };
        }// DumpCallingMethod

        public static void StartWatch() {
            s_stopWatch.Reset();
            s_stopWatch.Start();
        }// StartWatch

        /// <summary>
        /// With reset false, the stopwatch resumes and adds to the time it already holds.
        /// </summary>
        public static void StartWatch(bool reset) {
            if (reset) {
                s_stopWatch.Reset();
            }
            s_stopWatch.Start();
        }// StartWatch

        /// <summary>
        /// Returns elapsed milliseconds and always leaves the stopwatch stopped at zero.
        /// </summary>
        public static long StopWatch() {
            s_stopWatch.Stop();

            long diff = s_stopWatch.ElapsedMilliseconds;

            // always reset --- we need to be able to restart the timer
            s_stopWatch.Reset();

            return diff;
        }//StopWatch

        public static long StopWatch(string prepend) {
            return StopWatch(prepend, LogLevel.Info, true, 1);
        }//StopWatch

        public static long StopWatch(string prepend, LogLevel level) {
            return StopWatch(prepend, level, true, 1);
        }//StopWatch

        static long StopWatch(string prepend, LogLevel level, bool reset) {
            return StopWatch(prepend, level, reset, 1);
        }//StopWatch

        /// <summary>
        /// Stops the watch and, if prepend is non-empty, logs it followed by the elapsed time, for
        /// example "Load" with 42 ms becomes "Load 42ms". A null or empty prepend logs nothing but
        /// still returns the time. With reset false the elapsed time is kept, so StartWatch(false)
        /// can continue it.
        /// </summary>
        static long StopWatch(string prepend, LogLevel level, bool reset, int stacktraceOffset) {
            s_stopWatch.Stop();

            if (!String.IsNullOrEmpty(prepend)) {
                if (!prepend.EndsWith(" ")) {
                    prepend += " ";
                }

                BuildLoggerMessage(prepend + s_stopWatch.ElapsedMilliseconds + "ms", level, stacktraceOffset);
            }//end if

            long diff = s_stopWatch.ElapsedMilliseconds;

            if (reset) {
                s_stopWatch.Reset();
            }//end if
            return diff;
        }// StopWatch

        /// <summary>
        /// GetTotalMemory(true) forces a collection before measuring, so the difference between
        /// start and stop can be negative if memory was freed in between.
        /// </summary>
        static long gc_memoryStart = 0;
        public static void StartMemoryProfileGC() {
            gc_memoryStart = GC.GetTotalMemory(true);
        }

        public static long StopMemoryProfileGC() {
            return GC.GetTotalMemory(true) - gc_memoryStart;
        }

        // slightly faster 
        static Process s_process = null;
        static long pc_memoryStart = 0;
        /// <summary>
        /// The Process object is fetched once and reused by both the start and stop methods.
        /// </summary>
        public static void StartMemoryProfileProcess() {
            if (s_process == null) {
                s_process = Process.GetCurrentProcess();
            }
            pc_memoryStart = s_process.PrivateMemorySize64;
        }

        public static long StopMemoryProfileProcess() {
            if (s_process == null) {
                s_process = Process.GetCurrentProcess();
            }
            return s_process.PrivateMemorySize64 - pc_memoryStart;
        }

        /// <summary>
        /// Returns null when no entries exist, whether none were logged or Reset cleared them.
        /// </summary>
        public static LoggerEntry GetLastEntry() {
            if (s_entries.Count >= 1) {
                return s_entries[s_entries.Count - 1];
            }//end if
            return null;
        }// GetLastEntry

        /// <summary>
        /// A null entry gives TimeSpan.Zero, so LogLastDiffStartTime reports 00:00:00.000 when
        /// there is no previous entry.
        /// </summary>
        public static TimeSpan GetDiffStartTime(LoggerEntry le) {
            if (le == null) {
                return TimeSpan.Zero;
            }
            return le.DateTime - s_startDateTime;
        }// GetDiffStartTime

        public static LoggerEntry LogLastDiffStartTime() {
            TimeSpan diff = GetDiffStartTime(GetLastEntry());
            // Only the Hours component is used, so whole days are left out; 1 h 2 min 3.045 s
            // formats as "01:02:03.045".
            string str = diff.Hours.ToString("D2") + ":" + diff.Minutes.ToString("D2") + ":" + diff.Seconds.ToString("D2") + "." + diff.Milliseconds.ToString("D3");
            return BuildLoggerMessage("Previous Log Event Happened " +str+ " after program start.", LogLevel.Progress);
        }

        public static LoggerEntry Debug(object message) {
            return null;
        }// Debug
        public static LoggerEntry Verbose(object message) {
            return BuildLoggerMessage(message, LogLevel.Verbose);
        }// Verbose
        public static LoggerEntry Info(object message) {
            return BuildLoggerMessage(message, LogLevel.Info);
        }// Info
        /// <summary>
        /// The sender's ToString becomes the message, and progressValue is stored in the entry's
        /// Progress field.
        /// </summary>
        public static LoggerEntry Progress(object sender, int progressValue) {
            return BuildLoggerMessage(sender.ToString(), progressValue, LogLevel.Progress, 0);
        }// Progress
        public static LoggerEntry Warn(object message) {
            return BuildLoggerMessage(message, LogLevel.Warn);
        }// Warn
        public static LoggerEntry Error(object message) {
            return BuildLoggerMessage(message, LogLevel.Error);
        }// Error
        public static LoggerEntry Fatal(object message) {
            return BuildLoggerMessage(message, LogLevel.Fatal);
        }// Fatal
        /// <summary>
        /// The exception object itself is the message, so listeners can render it as they choose.
        /// </summary>
        public static LoggerEntry Exception(Exception ex) {
            return BuildLoggerMessage(ex, LogLevel.Exception);
        }// Exception

        #region IDisposable Members

        /// <summary>
        /// release resources
        /// </summary>
        /// <param name="disposing">false if called by the finalizer</param>
        protected virtual void Dispose(bool disposing) {
            // With disposing false nothing is released. With true, the shared static listeners,
            // entries and saved levels are cleared, so later logging still records entries but
            // notifies no listener.
            if (disposing) {
                foreach (ILoggerListener l in s_listeners) {
                    IDisposable ld = l as IDisposable;
                    if (ld != null) {
                        ld.Dispose();
                    }
                }
                s_listeners.Clear();

                s_entries.Clear();
                s_listenerLogLevels.Clear();
            }//end if
        }//Dispose

        /// <summary>
        /// dispose callable from user code
        /// </summary>
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }//Dispose

        #endregion
    }//end class
}//end namespace
