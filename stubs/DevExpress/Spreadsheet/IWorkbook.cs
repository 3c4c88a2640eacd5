// Stand-in for DevExpress.Spreadsheet.IWorkbook, written from this program's callers.
namespace DevExpress.Spreadsheet
{
    /// <summary>
    /// A spreadsheet document. 004 only holds one (IModelVisitorResult.Workbook) and calls nothing on it.
    /// </summary>
    public interface IWorkbook
    {
    }
}
