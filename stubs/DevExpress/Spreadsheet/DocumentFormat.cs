// Stand-in for DevExpress.Spreadsheet.DocumentFormat, written from this program's callers.
namespace DevExpress.Spreadsheet
{
    /// <summary>
    /// Spreadsheet file formats. The callers find a member by comparing a file extension with the
    /// member names (reflection over the fields), so each name is also the file extension it stands for.
    /// </summary>
    public enum DocumentFormat
    {
        Undefined = 0,
        Xlsx = 1,
        Xls = 2,
        Csv = 3,

        /// <summary>Office Open XML, the .xlsx format under its other name.</summary>
        OpenXml = 4,
    }
}
