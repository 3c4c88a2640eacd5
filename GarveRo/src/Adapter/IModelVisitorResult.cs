/*
 * Holds the workbook a model visitor builds and its file path, with a save call whose bool reports
 * the outcome.
 */
using DevExpress.Spreadsheet;

namespace GarveRo.Adapter
{
	public interface IModelVisitorResult
	{
		IWorkbook Workbook { get; set; }
		string FilePath { get; }
		bool SaveFile(string fName = "");
	}
}
