/*
 * Keeps a log as an XML document in memory and writes it to a file. The constructor loads the file
 * when it exists, is non-empty and is under 400 KB. Otherwise it starts a new document with a
 * declaration and an empty LoggerEntries root. It then adds a stylesheet instruction that names an
 * .xsl file with the log's base name. Each Log call puts a new entry element first inside the
 * root, so the newest entry is at the top. It saves the file when the entry's level reaches
 * FlushLogLevel, and Dispose saves once more.
 */
using System;
using System.Xml;
using System.IO;
using System.Xml.Xsl;

namespace DrateLin.Engine
{
	public class LoggerXml : ILoggerListener, IDisposable
	{
		private String m_fileName;

		private LogLevel m_logLevel = LogLevel.Error;
		private LogLevel m_flushLevel = LogLevel.Warn;
		private XmlDocument m_xmlDoc;


		public LoggerXml(string fileName)
		{
			m_fileName = fileName;
			// Open swallows every exception, and an empty file name leaves m_xmlDoc null; Log
			// writes nothing while the document is null or has no root.
			Open();
		}

		#region Open/Flush
		private void Open()
		{
			try
			{
				if (String.IsNullOrEmpty(m_fileName))
				{
					return;
				}

				m_xmlDoc = new XmlDocument();
				// With no resolver, external resources such as DTDs referenced by a loaded file
				// are not fetched.
				m_xmlDoc.XmlResolver = null;
				FileInfo fi = new FileInfo(m_fileName);

				// 今のところ400KB  以内
				if (fi.Exists && fi.Length < 1024 * 400 && fi.Length != 0)
				{
					try
					{
						m_xmlDoc.Load(m_fileName);
					}
					catch (Exception)
					{
						lock (m_xmlDoc)
						{
							// A file that exists but fails to parse is replaced by a fresh empty
							// log, so its old content is overwritten on the next save.
							m_xmlDoc = new XmlDocument();
							m_xmlDoc.XmlResolver = null;
							m_xmlDoc.InsertBefore(
							  m_xmlDoc.CreateXmlDeclaration("1.0", "utf-8", string.Empty),
							  m_xmlDoc.DocumentElement);
							m_xmlDoc.InsertBefore(m_xmlDoc.CreateElement("LoggerEntries"), m_xmlDoc.DocumentElement);
						}
					}
				}
				else
				{
					lock (m_xmlDoc)
					{
						m_xmlDoc.InsertBefore(m_xmlDoc.CreateXmlDeclaration("1.0", "utf-8", string.Empty),
							m_xmlDoc.DocumentElement);
						m_xmlDoc.InsertBefore(m_xmlDoc.CreateElement("LoggerEntries"), m_xmlDoc.DocumentElement);
					}
				}

				// After the declaration, FirstChild.NextSibling is the next node, and the
				// instruction is added only when that node is not already one, so reloading a
				// saved file does not add a second; for example, log.xml gets href="log.xsl".
				if (m_xmlDoc != null && !(m_xmlDoc.FirstChild.NextSibling is XmlProcessingInstruction))
				{
					m_xmlDoc.InsertBefore(m_xmlDoc.CreateProcessingInstruction("xml-stylesheet",
						 "href=\"" + Path.GetFileNameWithoutExtension(m_fileName) + ".xsl\" type=\"text/xsl\""), m_xmlDoc.DocumentElement);
				}
			}
			catch
			{ }
		}
		#endregion

		#region ILoggerListener Members

		/// <summary>
		/// Log関数最後の記述
		/// </summary>
		public void Log(LoggerEntry le)
		{
			try
			{
				if (String.IsNullOrEmpty(m_fileName) || m_xmlDoc == null || m_xmlDoc.DocumentElement == null)
				{
					return;
				}
				XmlElement xe = m_xmlDoc.CreateElement("LoggerEntry");

				xe.SetAttribute("LogLevel", le.Level.ToString());
				xe.SetAttribute("Number", le.Number.ToString());
				xe.SetAttribute("Date", le.Date);
				xe.SetAttribute("Progress", le.Progress.ToString());
				xe.SetAttribute("Method", le.Method);
				xe.SetAttribute("Line", le.Line.ToString());

				// Text with <, > or & is stored as a CDATA section; any other text is assigned as
				// InnerXml.
				string message = le.Message.ToString();
				if (message.Contains("<") || message.Contains(">") || message.Contains("&"))
				{
					XmlCDataSection cDataSection = m_xmlDoc.CreateCDataSection(message);
					xe.AppendChild(cDataSection);
				}
				else
				{
					xe.InnerXml = message;
				}

				m_xmlDoc.DocumentElement.PrependChild(xe);
				// With the default Warn threshold, an entry at Warn or above is saved at once,
				// while lower entries wait for a later flush or Dispose.
				if (le.Level >= FlushLogLevel)
				{
					Flush();
				}
			}
			catch
			{ }
		}

		public LogLevel LogLevel
		{
			get { return m_logLevel; }
			set { m_logLevel = value; }
		}

		public LogLevel FlushLogLevel
		{
			get { return m_flushLevel; }
			set { m_flushLevel = value; }
		}

		/// <summary>
		/// 強制的にファイルに書き込む
		/// </summary>
		public void Flush()
		{
			try
			{
				lock (m_xmlDoc)
				{
					// Save rewrites the whole document each time, and any failure is ignored.
					m_xmlDoc.Save(m_fileName);
				}
			}
			catch
			{ }
		}

		#endregion

		#region IDisposable Members
		protected virtual void Dispose(bool disposing)
		{
			// This save has no try, so an I/O error here leaves Dispose with an exception, unlike
			// Flush.
			if (disposing && m_xmlDoc != null)
			{
				m_xmlDoc.Save(m_fileName);
			}
		}

		/// <summary>
		/// ファイルへの書き込みが残っていたら書き込む
		/// </summary>
		public void Dispose()
		{
			// Dispose(bool disposing) は上記項目を実行する
			Dispose(true);

			// オブジェクトを破棄したので、もはやファイナライズ処理は必要ではない
			GC.SuppressFinalize(this);
		}
		#endregion


	}
}
