// Stand-in for DevExpress.XtraPrinting's grid export options (XlsxExportOptionsEx, XlsExportOptionsEx
// and their enums) and DevExpress.Export's ExportType and ClipboardMode, written from this program's
// callers: the options are kept; the grid's export reads the sheet name.
using DevExpress.Export;
using DevExpress.Utils;

namespace DevExpress.Export
{
    public enum ExportType { Default, DataAware, WYSIWYG }
    public enum ClipboardMode { Default, PlainText, Formatted }
}

namespace DevExpress.XtraPrinting
{
    public enum TextExportMode { Value, Text }
    public enum XlsxExportMode { SingleFile, SingleFilePageByPage, DifferentFiles }
    public enum XlsExportMode { SingleFile, DifferentFiles }

    public class XlsxExportOptionsEx
    {
        public string SheetName { get; set; }
        public ExportType ExportType { get; set; }
        public TextExportMode TextExportMode { get; set; }
        public DefaultBoolean ShowColumnHeaders { get; set; }
        public XlsxExportMode ExportMode { get; set; }
        public bool FitToPrintedPageWidth { get; set; }
    }

    public class XlsExportOptionsEx
    {
        public string SheetName { get; set; }
        public ExportType ExportType { get; set; }
        public TextExportMode TextExportMode { get; set; }
        public DefaultBoolean ShowColumnHeaders { get; set; }
        public XlsExportMode ExportMode { get; set; }
        public bool FitToPrintedPageWidth { get; set; }
    }
}
