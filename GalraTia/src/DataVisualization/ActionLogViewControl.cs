/*
 * Shows one scenario's action log table in a read-only DevExpress grid, with an always-visible
 * find panel and multi-row copy that includes headers, and formats ClockTime as a date-time. A
 * static export builds a new spreadsheet from the same table in a throwaway SpreadsheetControl and
 * saves it as Xlsx or Xls depending on the extension. Equals lets a docking host recognise an open
 * panel for the same document and scenario, and UpdateWindowDressing sets the caption through
 * WinProxy when one is set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using DevExpress.Spreadsheet;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraGrid.Views.Base;

namespace GalraTia.DataVisualization
{
    /// <summary>
    /// Dockable read-only, searchable grid over one scenario's action log.
    /// </summary>
    public class ActionLogViewControl : UserControl, IDockableControl
    {
        /// <summary>
        /// Only Equals reads this, to compare it with another panel's document.
        /// </summary>
        private ModelDocument _modelDoc;
        private SynoLio.Results.ScenarioResult _scenario;

        private System.ComponentModel.IContainer components;
        private DevExpress.XtraGrid.GridControl actionLogGridControl;
        private DevExpress.XtraGrid.Views.Grid.GridView actionLogGridView;

        /// <summary>
        /// Optional; UpdateWindowDressing does nothing while this is null.
        /// </summary>
        public IWinStyleProxy WinProxy { get; set; }
        public IAppCommandTarget App { get; set; }

        public ActionLogViewControl(ModelDocument modelDoc, SynoLio.Results.ScenarioResult scenarioResult)
        {
            InitializeComponent();
            _modelDoc = modelDoc;
            _scenario = scenarioResult;

            // Grid columns are created on binding, so the ClockTime lookups must follow this and
            // need that column in the table.
            actionLogGridControl.DataSource = _scenario.DataReport.GetActionLogDataTable();
            actionLogGridView.Columns["ClockTime"].DisplayFormat.FormatType = FormatType.DateTime;
            // Shows seven fractional-second digits; the Excel export shows only three.
            actionLogGridView.Columns["ClockTime"].DisplayFormat.FormatString = "MM/dd/yyyy HH:mm:ss.fffffff";
        }

        /// <summary>
        /// No extension or .xlsx saves as Xlsx, .xls as Xls; any other extension saves nothing. The
        /// file name is never altered.
        /// </summary>
        public static void ExportToExcelFile(ModelDocument modelDocument, 
                                            SynoLio.Results.ScenarioResult scenarioResult,
                                               string fileName)
        {
            // GetExtension keeps the leading dot, e.g. ".xls", which the EndsWith tests below
            // ignore; a bare name such as "log" gets "XLSX" and so saves as Xlsx.
            string ext = System.IO.Path.GetExtension(fileName);
            if (string.IsNullOrEmpty(ext))
                ext = "XLSX";

            DevExpress.XtraSpreadsheet.SpreadsheetControl spreadsheetControl = new DevExpress.XtraSpreadsheet.SpreadsheetControl();
            spreadsheetControl.AllowDrop = false;
            spreadsheetControl.CreateNewDocument();               

            DevExpress.Spreadsheet.IWorkbook workbook = spreadsheetControl.Document;
            // BeginUpdate and EndUpdate bracket the import and formatting so the control applies
            // them as one batch.
            spreadsheetControl.BeginUpdate();

            // Get its first worksheet. 
            DevExpress.Spreadsheet.Worksheet worksheet = workbook.Worksheets[0];

            System.Data.DataTable dt = scenarioResult.DataReport.GetActionLogDataTable();

            // With true, the column names become the header row at row 0, so the data starts at
            // row 1.
            worksheet.Import(dt, true, 0, 0);
            worksheet.DefaultColumnWidthInCharacters = 30f;
            // Only the last used column gets the date format, so ClockTime must stay the table's
            // last column.
            worksheet.Columns[worksheet.Columns.LastUsedIndex].NumberFormat =  "MM/dd/yyyy hh:mm:ss.000";
            
            // Activate a worksheet.
            workbook.Worksheets.ActiveWorksheet = workbook.Worksheets[0];

            spreadsheetControl.EndUpdate();

            // The match ignores case, so ".XLSX" saves as Xlsx, while ".csv" matches neither test
            // and no file is written.
            if (ext.EndsWith("XLSX", StringComparison.InvariantCultureIgnoreCase))
                spreadsheetControl.SaveDocument(fileName, DocumentFormat.Xlsx);
            else if (ext.EndsWith("XLS", StringComparison.InvariantCultureIgnoreCase))
                spreadsheetControl.SaveDocument(fileName, DocumentFormat.Xls);
        }

        public void UpdateWindowDressing()
        {
            if (WinProxy != null)
            {
                // Text is this control's own Text property, so the caption is "Action Log - "
                // followed by it.
                WinProxy.SetCaption("Action Log - " + Text);
            }
        }
        /// <summary>
        /// A null panel fails the type test, so the method returns false.
        /// </summary>
        public bool Equals(IDockableControl panel)
        {
            // Panels match on type, model document and scenario.
            if (panel is ActionLogViewControl == true && (_modelDoc == (panel as ActionLogViewControl)._modelDoc) && _scenario == (panel as ActionLogViewControl)._scenario)
                return true;

            return false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            // The grid sits in Controls, so the base Dispose releases it along with the other
            // child controls.
            base.Dispose(disposing);
        }

        /// <summary>
        /// BeginInit/EndInit and SuspendLayout hold off grid setup and layout until every property
        /// is set; FindDelay means the find panel searches 100 ms after typing stops.
        /// </summary>
        private void InitializeComponent()
        {
            actionLogGridControl = new DevExpress.XtraGrid.GridControl();
            actionLogGridView = new DevExpress.XtraGrid.Views.Grid.GridView();
            ((System.ComponentModel.ISupportInitialize)actionLogGridControl).BeginInit();
            ((System.ComponentModel.ISupportInitialize)actionLogGridView).BeginInit();
            SuspendLayout();
            // 
            // actionLogGridControl
            // 
            actionLogGridControl.Dock = DockStyle.Fill;
            actionLogGridControl.Location = new System.Drawing.Point(0, 0);
            actionLogGridControl.MainView = actionLogGridView;
            actionLogGridControl.Name = "actionLogGridControl";
            actionLogGridControl.Size = new System.Drawing.Size(830, 337);
            actionLogGridControl.TabIndex = 0;
            actionLogGridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { actionLogGridView });
            // 
            // actionLogGridView
            // 
            actionLogGridView.GridControl = actionLogGridControl;
            actionLogGridView.Name = "actionLogGridView";
            actionLogGridView.OptionsBehavior.Editable = false;
            actionLogGridView.OptionsBehavior.ReadOnly = true;
            actionLogGridView.OptionsClipboard.AllowCopy = DefaultBoolean.True;
            actionLogGridView.OptionsClipboard.AllowCsvFormat = DefaultBoolean.True;
            actionLogGridView.OptionsClipboard.CopyColumnHeaders = DefaultBoolean.True;
            actionLogGridView.OptionsFind.AlwaysVisible = true;
            actionLogGridView.OptionsFind.FindDelay = 100;
            actionLogGridView.OptionsFind.SearchInPreview = true;
            actionLogGridView.OptionsSelection.MultiSelect = true;
            // 
            // ActionLogViewControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(actionLogGridControl);
            Name = "ActionLogViewControl";
            Size = new System.Drawing.Size(830, 337);
            ((System.ComponentModel.ISupportInitialize)actionLogGridControl).EndInit();
            ((System.ComponentModel.ISupportInitialize)actionLogGridView).EndInit();
            ResumeLayout(false);
        }
    }
}
