namespace VE_RuntimeManager.DataLoaders
{
	/// <summary>
	/// Writes a report workbook: sheets are added by name and filled cell by cell in memory, and
	/// Close saves the workbook to the path in the format its extension names (.xlsx or .csv, where
	/// the sheets follow each other).
	/// </summary>
	public class OutputDataWriter : DataIOBase
	{
		public OutputDataWriter(string path)
			: base(path)
		{
		}

		/// <summary>
		/// Adds an empty sheet; false when a sheet of that name is already there (nothing is added).
		/// </summary>
		public bool AddSheet(string sheetName)
		{
			if (Workbook.GetSheetByName(sheetName) != null)
				return false;
			Workbook.AddSheet(sheetName);
			return true;
		}

		/// <summary>
		/// Sets a cell of a report laid out across columns; a cell past the last column a
		/// workbook can hold is left out.
		/// </summary>
		public void SetSheetCells(string sheetName, int row, int column, string value)
		{
			if (column < XLSMaxROwCol)
				Workbook.SetCellValue(sheetName, row, column, value);
		}

		public void SetSheetCells(string sheetName, int row, int column, double value)
		{
			if (column < XLSMaxROwCol)
				Workbook.SetCellValue(sheetName, row, column, value);
		}

		public void SetCellValue(string sheetName, int row, int column, string value)
		{
			Workbook.SetCellValue(sheetName, row, column, value);
		}

		public void SetCellValue(string sheetName, int row, int column, double value)
		{
			Workbook.SetCellValue(sheetName, row, column, value);
		}

		/// <summary>
		/// Saves the workbook once (a failure is reported by SaveDocument); later calls do nothing.
		/// </summary>
		public override void Close()
		{
			if (m_closed)
				return;
			m_closed = true;
			SaveDocument();
		}
	}
}
