using System;
using System.IO;
using System.Windows.Forms;
using DevExpress.Spreadsheet;
using DevExpress.XtraSpreadsheet;
using SynoLio.Results;
using VE_RuntimeManager;

namespace GalraTia.Controls
{
    /// <summary>
    /// A workbook in a dockable pane, to view, edit and save: an .xlsx file (saved back to it), or a
    /// run's data laid out as its Excel export, one sheet per entity type (saved where the user says).
    /// </summary>
    public class SpreadsheetForm : UserControl
    {
        private readonly ModelDocument _modelDoc;
        private readonly SpreadsheetControl _spreadsheet = new SpreadsheetControl { Dock = DockStyle.Fill, AllowDrop = false };
        private string _fileName;

        public SpreadsheetForm(ModelDocument modelDoc, string fileName)
            : this(modelDoc)
        {
            _fileName = fileName;
            _spreadsheet.LoadDocument(fileName);
        }

        /// <summary>
        /// A run without entities writes no workbook; the view is then cancelled.
        /// </summary>
        public SpreadsheetForm(ScenarioResult isr, ModelDocument modelDoc)
            : this(modelDoc)
        {
            var report = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xlsx");
            TabularFileReporter.CreateReport(isr, report, null, null, "xlsx", ReportingStyle.Horizontal, false);
            IsCancelledSpreadsheetView = !File.Exists(report);
            if (IsCancelledSpreadsheetView)
                return;
            _spreadsheet.LoadDocument(report);
            File.Delete(report);
        }

        private SpreadsheetForm(ModelDocument modelDoc)
        {
            _modelDoc = modelDoc;
            var tools = new ToolStrip { Dock = DockStyle.Top };
            tools.Items.Add("Save", null, (s, e) => Save());
            Controls.Add(_spreadsheet);
            Controls.Add(tools);
        }

        public bool IsCancelledSpreadsheetView { get; }

        private void Save()
        {
            if (_fileName == null)
            {
                using (var dialog = new SaveFileDialog { Filter = "Excel workbook (*.xlsx)|*.xlsx", InitialDirectory = _modelDoc.StorageDirPath })
                {
                    if (dialog.ShowDialog(this) != DialogResult.OK)
                        return;
                    _fileName = dialog.FileName;
                }
            }
            _spreadsheet.SaveDocument(_fileName, DocumentFormat.Xlsx);
        }
    }
}
