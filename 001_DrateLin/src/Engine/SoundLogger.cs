/*
 * Plays a sound for serious log entries. Fatal and Error entries play Error.wav and Exception
 * entries play Exception.wav, both from Content\Sounds under the executable's folder. Every other
 * level plays nothing. The stored LogLevel, Error by default, is not read by Log.
 */
using System;
using System.IO;
using System.Xml.Xsl;

namespace DrateLin.Engine
{
    /// <summary>
    /// エラー時にサウンドを再生するリスナー
    /// </summary>
    public class SoundLogger : ILoggerListener, IDisposable
    {
        private System.Media.SoundPlayer sp = new System.Media.SoundPlayer();
        /// <summary>
        /// The path is computed once, when the instance is created, and the trailing separator
        /// keeps Combine joining file names inside the Sounds folder.
        /// </summary>
        private string m_path = Path.Combine(Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), @"Content\Sounds\");
        private LogLevel m_logLevel = LogLevel.Error;
        #region ILoggerListener Members
        public void Log(LoggerEntry le)
        {
            try
            {
                string fileName = string.Empty;
                switch (le.Level)
                {
                    case LogLevel.Fatal:
                    case LogLevel.Error:
                        fileName = "Error.wav";
                        break;
                    case LogLevel.Exception:
                        fileName = "Exception.wav";
                        break;
                }
                if (!string.IsNullOrEmpty(fileName))
                {
                    sp.SoundLocation = Path.Combine(m_path, fileName);
                    // Play returns without waiting for the sound to end, so a later entry can cut
                    // it off; any exception, such as a missing file, is caught and ignored.
                    sp.Play();
                }
            }
            catch (Exception)
            {
            }
        }
        public LogLevel LogLevel
        {
            get { return m_logLevel; }
            set { m_logLevel = value; }
        }
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (sp != null)
                {
                    sp.Dispose();
                    // Clearing sp makes a repeated Dispose call do nothing.
                    sp = null;
                }
            }
        }
        #endregion
        #region IDisposable Members
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this); // GC にファイナライザを実行させない
        }
        #endregion
    }
}
