/*
 * Base class for reading and writing a spreadsheet file at a fixed path through a DevExpress
 * document model. The constructor picks the file format from the path's extension and creates an
 * empty workbook. LoadDocument then fills that workbook from disk, or SaveDocument writes it back.
 * Expected load or save errors are logged to the console, recorded in LastException and reported
 * through a false result. Failures to open the stream also show a message box and are rethrown as
 * ApplicationException. Dispose calls the derived Close at most once, guarded by m_closed.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.Spreadsheet;
using VentityGlobals;
using static VentityGlobals.ConsolePaneWriter;
using Workbook = DevExpress.XtraSpreadsheet.Model.DocumentModel;

namespace VE_RuntimeManager.DataLoaders
{
	public abstract class DataIOBase : IDisposable
	{
		protected string m_Path = null;
		protected bool m_closed = false;
		protected FileStream mInFile = null;
		protected FileStream mOutFile = null;
		public Exception LastException = null;

		protected const int XLSMaxROwCol = 16384;

		public abstract void Close();

		public DocumentFormat FileFormat { get; set; }

		/// <summary>
		/// Strips the dot from the extension and matches it, ignoring case, against the names of
		/// DocumentFormat's public fields; GetValue(null) reads them as static values. For example,
		/// "data.XLSX" gives "XLSX", which matches Xlsx. A path with no extension or an unknown one
		/// falls back to Xls.
		/// </summary>
		private DocumentFormat GetFileFormat()
		{
			var tempExtension = Path.GetExtension(m_Path);
			var extension = tempExtension.Replace(".", "");
			var fields = typeof (DocumentFormat).GetFields();
			foreach (FieldInfo fieldInfo in fields)
				if (fieldInfo.Name.Equals(extension, StringComparison.InvariantCultureIgnoreCase))
					return (DocumentFormat) fieldInfo.GetValue(null);

			return DocumentFormat.Xls;
		}

		public Workbook Workbook { get; private set; }

		/// <summary>
		/// Returns false when the file is missing or cannot be parsed, and in both cases sets
		/// Workbook to null. Callers must check the result before touching Workbook.
		/// </summary>
		public bool LoadDocument()
		{
			bool retVal = false;
			if (File.Exists(m_Path))
			{
				// The outer handler covers failures to open the stream; those show a warning box
				// and are rethrown. Parse failures are caught inside and only logged.
				try
				{
					mInFile = new FileStream(m_Path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
					try
					{
						Workbook.LoadDocument(mInFile, FileFormat, "");
						retVal = true;
					}
					catch (Exception fileException)
					{
						LastException = fileException;
						retVal = false;
						AppGlobals.ConsoleWriter.AppendWithTimestamp(Channel.UserError, fileException.Message);
						Workbook = null;
					}
					finally
					{
						mInFile?.Close();
					}
				}
				catch (Exception loadException)
				{
					MessageBox.Show(loadException.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					AppGlobals.ConsoleWriter.AppendWithTimestamp(Channel.UserError, loadException.Message);
					throw new ApplicationException(string.Format("Unable to load Excel file to {0}.", m_Path), loadException);
				}
			}
			else
			{
				string message = string.Format("Warning: Missing File: The system cannot find the file: {0} specified in the following path {1}.",
											   Path.GetFileName(m_Path), m_Path);
				AppGlobals.ConsoleWriter.AppendWithTimestamp(Channel.UserError, message);
				Workbook = null;
			}
			return retVal;
		}

		/// <summary>
		/// FileMode.Create truncates any existing file before writing. A parse or write error
		/// returns false, while a failure to open the stream is rethrown as ApplicationException.
		/// </summary>
		public bool SaveDocument()
		{
			try
			{
				mOutFile = new FileStream(m_Path, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
				try
				{
					if (FileFormat == DocumentFormat.Csv)
					{
						// For CSV, the truncated stream is reopened in Append mode. Each sheet in
						// turn is made active and saved, so every sheet's rows follow the previous
						// sheet's in one file.
						mOutFile?.Close();
						mOutFile = new FileStream(m_Path, FileMode.Append);

						foreach (DevExpress.XtraSpreadsheet.Model.Worksheet sheet in Workbook.Sheets)
						{
							Workbook.ActiveSheet = sheet;
							Workbook.SaveDocument(mOutFile, FileFormat, "");
						}
					}
					else
						Workbook.SaveDocument(mOutFile, FileFormat, "");

					return true;
				}
				catch (Exception fileException)
				{
					LastException = fileException;
					AppGlobals.ConsoleWriter.AppendWithTimestamp(Channel.UserError, fileException.Message);
					return false;
				}
				finally
				{
					mOutFile?.Close();
				}
			}
			catch (Exception saveException)
			{
				MessageBox.Show(saveException.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				AppGlobals.ConsoleWriter.AppendWithTimestamp(Channel.UserError, saveException.Message);
				throw new ApplicationException(string.Format("Unable to save Excel file to {0}.", m_Path), saveException);
			}
		}

		/// <summary>
		/// Format detection needs m_Path, so the path is stored first. The new empty workbook is
		/// what LoadDocument fills and SaveDocument writes.
		/// </summary>
		public DataIOBase(string strFilePath)
		{
			m_Path = strFilePath;
			FileFormat = GetFileFormat();
			Workbook = new Workbook();
		}

		/// <summary>
		/// Relies on the derived Close setting m_closed, so a second Dispose does nothing.
		/// </summary>
		public void Dispose()
		{
			if (!m_closed)
				Close();
		}
	}
}
