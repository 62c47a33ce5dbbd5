/*
 * A log listener that takes entries and does nothing with them. It only keeps a level, Warn by
 * default, and follows the dispose pattern with nothing to release.
 */
using System;

namespace DrateLin.Engine
{
	public class DesktopLogger : ILoggerListener, IDisposable
	{
		private LogLevel m_logLevel = LogLevel.Warn;

		public DesktopLogger()
		{ }

		#region ILoggerListener Members
		public void Log(LoggerEntry le)
		{

		}

		public LogLevel LogLevel
		{
			get { return m_logLevel; }
			set { m_logLevel = value; }
		}

		#endregion

		#region IDisposable Members
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this); // GC にファイナライザを実行させない
		}


		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
			}
		}
		#endregion
	}
}
