/*
 * Opens a spreadsheet for reading and loads it in the constructor. The load result is ignored, so
 * callers must check Workbook for null.
 */
using System;
using System.IO;

namespace VE_RuntimeManager.DataLoaders
{
	public class InputDataReader : DataIOBase
	{
		public InputDataReader(string path)
			: base(path)
		{
			LoadDocument();
		}

		public override void Close()
		{
			try
			{
				mInFile?.Close();
				m_closed = true;
			}
			catch (IOException e)
			{
				throw new ApplicationException(string.Format("Unable to save Excel Initialization file to {0}.", m_Path), e);
			}
		}
	}
}
