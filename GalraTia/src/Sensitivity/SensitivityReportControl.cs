/*
 * Shows one sensitivity report as a chart above a table. The constructor sets the report's time
 * slices, wraps the report in a RecordAdapter that supplies both the chart series and the table
 * rows, builds the table columns from the report's parameters and fields, and fills the table. The
 * variable and chart-type boxes redraw the chart, the All times box refills the table, and a
 * rename of the report in the document retitles the window. ExportCsv builds the same rows without
 * a control and writes them to a file.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraCharts;
using SynoLio.Naming;
using SynoLio.Results;
using GarveRo;

namespace GalraTia.Sensitivity
{
    /// <summary>
    /// Shows a sensitivity report: a saved variable of every run as a line per run or as
    /// confidence bands over the runs, and a table with a row per run (its last saved time, or
    /// every saved time) holding the parameters drawn, the saved values and the seeds.
    /// </summary>
    public class SensitivityReportControl : UserControl, IDockableControl
    {
        private readonly RuntimeTaskReportSensitivity _report;
        private readonly RecordAdapter _adapter;
        private readonly ComboBox _variables = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 220 };
        private readonly ComboBox _chartTypes = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 140 };
        private readonly CheckBox _allTimes = new CheckBox { Text = "All times", AutoSize = true };
        private readonly ChartControl chartControl1 = new ChartControl { Dock = DockStyle.Fill };
        private readonly DataGridView _grid = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, RowHeadersVisible = false };
        /// <summary>
        /// The grid's data source. Its columns are named c0, c1 and so on, with the display names
        /// kept as captions.
        /// </summary>
        private readonly SensitivityDataTable _table = new SensitivityDataTable();
        /// <summary>
        /// Set by the host; it receives the caption and tab text.
        /// </summary>
        private IWinStyleProxy _winProxy;

        public SensitivityReportControl(IAppCommandTarget app, ModelDocument modelDoc, RuntimeTaskReportSensitivity report)
        {
            App = app;
            _report = report;
            // Time slices are set before any records are read, and ExportCsv follows the same
            // order.
            RuntimeTaskReportSensitivity.SetTimeSlices(report);
            _adapter = new RecordAdapter(report);
            Text = report.Name;

            var xy = new XYDiagram { EnableAxisXZooming = true, EnableAxisXScrolling = true };
            chartControl1.Diagram = xy;
            chartControl1.CustomDrawCrosshair += ChartControl1_CustomDrawCrosshair;

            _variables.Items.AddRange(report.FieldInfos.Select(FieldName).ToArray());
            _chartTypes.Items.AddRange(new object[] { new IndividualRunsChartType(), new ConfidenceBoundsChartType() });
            var csv = new Button { Text = "Export CSV", AutoSize = true };
            // With App unset, the export buttons do nothing.
            csv.Click += (s, e) => App?.DoExportSensitivityReportToCsv(_report, chartControl1, ParentForm);
            var tidy = new Button { Text = "Export Tidy", AutoSize = true };
            tidy.Click += (s, e) => App?.DoExportSensitivityReportToTidyFormat(_report, chartControl1, ParentForm);
            var bar = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true, WrapContents = false };
            bar.Controls.AddRange(new Control[] { _variables, _chartTypes, _allTimes, csv, tidy });

            var split = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
            split.Panel1.Controls.Add(chartControl1);
            split.Panel2.Controls.Add(_grid);
            Controls.Add(split);
            Controls.Add(bar);
            Size = new Size(600, 500);

            // Table columns: run, time, the parameters, the saved fields, the two seeds.
            var names = ColumnNames(report);
            // For two parameters and three fields there are nine columns: c0 run, c1 time, c2–c3
            // parameters, c4–c6 fields, c7–c8 seeds.
            for (int i = 0; i < names.Length; i++)
            {
                // Column 0 (run) and the last two (seeds) are integers. Column 1 is a double for
                // relative time or a DateTime for calendar time, and the rest are doubles.
                Type type = i == 0 || i >= names.Length - 2 ? typeof(int)
                    : i == 1 ? (report.IsRelativeTime ? typeof(double) : typeof(DateTime)) : typeof(double);
                // Plain index names cannot clash even when display names repeat; the caption
                // carries the text.
                _table.Columns.Add("c" + i, type).Caption = names[i];
            }
            // The grid names its generated columns after the table's column names, so this puts
            // the captions in as headers.
            _grid.DataBindingComplete += (s, e) =>
            {
                foreach (DataGridViewColumn column in _grid.Columns)
                    column.HeaderText = _table.Columns[column.DataPropertyName].Caption;
            };
            _grid.DataSource = _table;
            FillTable();

            _variables.SelectedIndexChanged += (s, e) => ShowChart();
            _chartTypes.SelectedIndexChanged += (s, e) => ShowChart();
            _allTimes.CheckedChanged += (s, e) => FillTable();
            // Selecting the first variable runs ShowChart with no chart type yet, which leaves the
            // chart empty. Setting the chart type then draws individual runs.
            if (_variables.Items.Count > 0)
                _variables.SelectedIndex = 0;
            _chartTypes.SelectedIndex = 0;

            if (modelDoc != null)
                modelDoc.ModelOutputDataChanged += ModelDocOnModelOutputDataChanged;
            // The handler is removed when the control is disposed, so the document holds no
            // reference to a closed report view.
            Disposed += (s, e) => { if (modelDoc != null) modelDoc.ModelOutputDataChanged -= ModelDocOnModelOutputDataChanged; };
        }

        /// <summary>
        /// Draws the chosen variable the chosen way (the series are made once per variable and way).
        /// </summary>
        private void ShowChart()
        {
            var type = _chartTypes.SelectedItem as ChartTypeBase;
            int variable = _variables.SelectedIndex;
            chartControl1.BeginInit();
            // BeginInit and EndInit batch the series swap into one redraw.
            chartControl1.Series.Clear();
            if (type != null && variable >= 0)
                chartControl1.Series.AddRange(type.GetSeries(_adapter, variable));
            // A legend for the four bands; individual runs are too many to list.
            chartControl1.Legend.Visibility = type is ConfidenceBoundsChartType ? DefaultBoolean.True : DefaultBoolean.False;
            chartControl1.EndInit();
        }

        private void FillTable()
        {
            _adapter.Reset();
            var rows = new List<object[]>();
            // The second list passed to GetRecords is thrown away. The last argument picks every
            // saved time or only each run's last.
            _adapter.GetRecords(rows, new List<object[]>(), _allTimes.Checked);
            _table.BeginLoadData();
            _table.Rows.Clear();
            foreach (var row in rows)
                _table.Rows.Add(row);
            _table.EndLoadData();
        }

        private void ChartControl1_CustomDrawCrosshair(object sender, CustomDrawCrosshairEventArgs e)
        {
            foreach (var element in e.CrosshairElements)
                if (element.Series is SensitivitySeriesBase series)
                    element.LabelElement.Text = series.GetToolTipText(_report, element);
        }

        private void ModelDocOnModelOutputDataChanged(object sender, EventArgs e)
        {
            // Change types other than a report rename are ignored.
            if (((ModelDataChangedEventArgs)e).ChangeType == ModelDataChangeType.RenamedModelReport)
            {
                Text = _report.Name;
                UpdateWindowDressing();
            }
        }

        /// <summary>
        /// Writes the report's table with every saved time to a CSV file (replacing it): a header
        /// of the column names, then a row per run and saved time.
        /// </summary>
        public static void ExportCsv(string path, RuntimeTaskReportSensitivity report)
        {
            RuntimeTaskReportSensitivity.SetTimeSlices(report);
            var rows = new List<object[]>();
            // Always every saved time, whatever the control's All times box shows.
            new RecordAdapter(report).GetRecords(rows, new List<object[]>(), true);
            // false overwrites any existing file rather than appending.
            using (var writer = new StreamWriter(path, false, Encoding.UTF8))
            {
                writer.WriteLine(string.Join(",", ColumnNames(report).Select(CsvText)));
                foreach (var row in rows)
                    writer.WriteLine(string.Join(",", row.Select(CsvCell)));
            }
        }

        private static string[] ColumnNames(RuntimeTaskReportSensitivity report) =>
            new[] { "Run", "Time" }.Concat(report.ParamInfos.Select(FieldName)).Concat(report.FieldInfos.Select(FieldName))
                .Concat(new[] { "Noise Seed", "Sensitivity Seed" }).ToArray();

        /// <summary>
        /// "Type.Variable" for a singular entity type, else "Type.Entity.Variable".
        /// </summary>
        private static string FieldName(RuntimeTaskReportSensitivity.FieldInfo info)
        {
            string type = VarNameNormalizer.DenormalizeEntityTypeName(info.EntityType);
            // An entity named the same as its type marks a singular type, and then only type and
            // variable are joined. Otherwise the entity name goes between them.
            return info.EntityName == info.EntityType ? type + "." + info.VariableName : type + "." + info.EntityName + "." + info.VariableName;
        }

        private static string CsvCell(object value)
        {
            if (value is double d)
                return d.ToString("R", CultureInfo.InvariantCulture);
            if (value is DateTime time)
                return time.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        private static string CsvText(string text) =>
            text.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0 ? text : "\"" + text.Replace("\"", "\"\"") + "\"";

        public IAppCommandTarget App { get; set; }

        public IWinStyleProxy WinProxy
        {
            get { return _winProxy; }
            set
            {
                _winProxy = value;
                UpdateWindowDressing();
            }
        }

        public void UpdateWindowDressing()
        {
            if (WinProxy == null)
                return;
            WinProxy.SetCaption("Sensitivity - " + Text);
            WinProxy.SetTabText(Text);
        }

        /// <summary>
        /// Two panels count as equal when they show the same report object.
        /// </summary>
        public bool Equals(IDockableControl panel) => panel is SensitivityReportControl other && other._report == _report;
    }
}
