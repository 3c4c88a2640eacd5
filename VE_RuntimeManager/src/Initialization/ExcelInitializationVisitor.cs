/*
 * Builds an Excel template for entering entity initialization data by walking the model structure.
 * For each entity definition, the visitor names the current sheet after it and writes Enabled,
 * Time and CalendarTime headers. It then adds one styled, annotated header cell per attribute,
 * stock, user constant and table function in visit order. Leaving an entity adds a placeholder row
 * and starts a fresh sheet. Leaving the model wraps the workbook in a result whose SaveFile drops
 * the trailing empty sheet and writes the file. The row and column cursors persist between calls,
 * so enter and leave visits must arrive in nested order.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using DevExpress.Spreadsheet;
using DevExpress.XtraSpreadsheet;
using SynoLio.Utils;
using GarveRo;
using GarveRo.Adapter;

namespace VE_RuntimeManager.Initialization
{
	internal class ExcelInitializationVisitorResult : IModelVisitorResult
	{
		public ExcelInitializationVisitorResult()
		{
		}

		public IWorkbook Workbook
		{
			get;
			set;
		}

		public bool SaveFile(string fName = "")
		{
			try
			{
				DocumentFormat docFormat = DocumentFormat.Xlsx;
				// Without a name, the file goes to the temp folder under a new GUID, with the enum
				// name as its extension, e.g. "<guid>.Xlsx".
				if (string.IsNullOrEmpty(fName))
				{
					FilePath = Path.GetTempPath() + Guid.NewGuid().ToString() + "." + docFormat.ToString();
				}
				else
				{
					FilePath = fName;
					string extension = Path.GetExtension(FilePath);
					// Only ".xls", in any case, selects the Xls format; every other extension,
					// including ".csv", gets Xlsx content.
					docFormat = string.Equals(extension, ".xls", StringComparison.InvariantCultureIgnoreCase)
									 ? DocumentFormat.Xls
									 : DocumentFormat.Xlsx;
				}

				using (var outStream = new FileStream(FilePath, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite))
				{
					// FinishEntity always appends an empty sheet after each entity, so the last
					// sheet is removed here. Each call to SaveFile removes one more sheet.
					Workbook.Worksheets.Remove(Workbook.Worksheets.Last());
					Workbook.Worksheets.ActiveWorksheet = Workbook.Worksheets[0];
					Workbook.SaveDocument(outStream, docFormat);

					return true;
				}
			}
			catch (IOException e)
			{
				throw new ApplicationException(string.Format("Unable to save Excel Initialization file to {0}.", FilePath), e);
			}
		}

		public string FilePath { get; private set; }
	}

	internal class ExcelInitializationVisitor : AbstractModelVisitor
	{
		private Worksheet m_currentSheet;
		private int m_currentRow;
		private int m_currentColumn;

		private readonly Style m_attributeColumnHeaderStyle;
		private readonly Style m_constantColumnHeaderStyle;
		private readonly Style m_tableFunctionColumnHeaderStyle;
		private readonly Style m_stockColumnHeaderStyle;
		private readonly Style m_otherColumnHeaderStyle;
		private readonly Style m_addDataHereStyle;
		private readonly Style m_enabledHereStyle;

		/// <summary>
		/// A Spreadsheet builder that uses a <see cref="Workbook"/> as
		/// the destination for all requested data.
		/// </summary>
		public ExcelInitializationVisitor()
		{
			// The control is created only to get a new blank document; its Document becomes the
			// workbook that every later write targets.
			SpreadsheetControl s = new SpreadsheetControl();
			s.AllowDrop = false;

			s.CreateNewDocument();
			Workbook = s.Document;
			m_currentSheet = Workbook.Worksheets.ActiveWorksheet;

			// Styles are registered by name in the workbook. Header styles are bold fills, and the
			// placeholder style is plain white.
			m_stockColumnHeaderStyle = InitStyle("m_stockColumnHeaderStyle", Color.Aqua);
			m_attributeColumnHeaderStyle = InitStyle("m_attributeColumnHeaderStyle", Color.Blue);
			m_constantColumnHeaderStyle = InitStyle("m_constantColumnHeaderStyle", Color.LightCyan);
			m_tableFunctionColumnHeaderStyle = InitStyle("m_tableFunctionColumnHeaderStyle", Color.LightSkyBlue);
			m_otherColumnHeaderStyle = InitStyle("m_otherColumnHeaderStyle", Color.LightGreen);

			m_enabledHereStyle = InitStyle("m_enabledHereStyle", Color.DeepSkyBlue);
			m_addDataHereStyle = InitStyle("m_addDataHereStyle", Color.White, false);
		}

		private Style InitStyle(string name, Color color, bool isBold = true)
		{
			var headerStyle = Workbook.Styles.Add(name);
			headerStyle.Font.Bold = isBold;
			headerStyle.Fill.BackgroundColor = color;
			headerStyle.Fill.PatternType = PatternType.Solid;

			return headerStyle;
		}

		public IWorkbook Workbook { get; set; }

		public override void LeaveVisit(IModelStructure ims)
		{
			Result = new ExcelInitializationVisitorResult()
						 {
							 Workbook = Workbook
						 };
		}

		public override void EnterVisit(IEntityDefinition ied)
		{
			StartEntity(ied.Name);
		}

		/// <summary>
		/// Resets only the column; the row is 0 here, either from construction or from
		/// FinishEntity. With attributes A and B then stock S, the cells are Enabled 0, Time 1,
		/// CalendarTime 2, A 3, B 4 and S 5.
		/// </summary>
		private void StartEntity(string entryName)
		{
			m_currentColumn = 0;

			m_currentSheet.Name = entryName;
			SetCellAt(m_currentColumn++, "Enabled", m_enabledHereStyle, "Enabled: True/False");
			SetCellAt(m_currentColumn++, "Time", m_otherColumnHeaderStyle, "Relative Time");
			SetCellAt(m_currentColumn++, "CalendarTime", m_otherColumnHeaderStyle, "Calendar Time: mm/dd/yyyy");
		}

		public override void LeaveVisit(IEntityDefinition ied)
		{
			FinishEntity();
		}

		/// <summary>
		/// The placeholder goes in row 1, column 0. Adding and switching to a new sheet with row 0
		/// prepares for the next entity, whose StartEntity resets the column.
		/// </summary>
		private void FinishEntity()
		{
			NextRow();
			SetCellAt(0, "[Add entity initialization data here...]", m_addDataHereStyle, null);

			Workbook.Worksheets.Add();
			m_currentSheet = Workbook.Worksheets.Last();
			m_currentRow = 0;
		}

		public override void EnterVisit(IAttribute iatt)
		{
			string note = string.Format("Attribute {0}, {1}, {2}.",
									   iatt.IsKey ? "Is Key" : "Is not Key",
									   iatt.IsUniqueID ? "Is UniqueID" : "Is not UniqueID",
									   string.IsNullOrEmpty(iatt.ConstrainedType) ? "not constrained" : "constrained to " + iatt.ConstrainedType);
			SetCellAt(m_currentColumn++, iatt.Name, m_attributeColumnHeaderStyle, note);
		}

		public override void EnterVisit(IStock istock)
		{
			SetCellAt(m_currentColumn++, istock.Name, m_stockColumnHeaderStyle, "Stock");
		}

		public override void EnterVisit(IAuxiliary iauxiliary)
		{
			// Built-in constants and non-constant auxiliaries get no column and do not advance the
			// column cursor.
			if (iauxiliary.IsConstant && !iauxiliary.IsBuiltIn)
				SetCellAt(m_currentColumn++, iauxiliary.Name, m_constantColumnHeaderStyle, "Constant");
		}

		public override void EnterVisit(ITableFunction itableFunction)
		{
			string note = "Table Function:(X1,Y1),...,(Xn,Yn) or X1,...,Xn,Y1,...,Yn";
			SetCellAt(m_currentColumn++, itableFunction.Name, m_tableFunctionColumnHeaderStyle, note);
		}

		#region Private helper methods

		public sealed override IModelVisitorResult Result
		{
			get;
			set;
		}

		/// <summary>
		/// Only the increment matters to later cell writes; the fetched row is discarded.
		/// </summary>
		private void NextRow()
		{
			var dummy = m_currentSheet.Rows[++m_currentRow];
		}

		/// <summary>
		/// Every header gets thin light gray borders and its column is auto-fitted after each
		/// write. A null note adds no comment, and the current Windows user name is used as the
		/// comment author.
		/// </summary>
		private void SetCellAt(int col, string value, Style style, string note)
		{
			var cell = m_currentSheet[m_currentRow, col];
			cell.Value = value;
			cell.Style = style;
			cell.Borders.SetAllBorders(Color.LightGray, BorderLineStyle.Thin);
			if (note != null)
			{
				m_currentSheet.Comments.Add(cell, Environment.UserName, note); // Set a default message
			}
			m_currentSheet.Columns[col].AutoFitColumns();
		}

		#endregion Private helper methods
	}
}
