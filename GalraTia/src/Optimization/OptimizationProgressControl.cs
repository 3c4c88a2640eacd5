/*
 * Shows the progress of an optimization run as a bar chart and a grid of iterations, either live
 * while a task runs or, once, from a finished report. A WinForms timer calls UpdateGui, which
 * drains new records from a RecordAdapter into pending lists and history lists, then draws them on
 * the UI thread. The Show All checkbox switches between all runs and only improving runs, and
 * forces a full rebuild from history. When the task completes, TaskCompleted sets the caption, or
 * closes the dock panel if there is no model. The row menu turns a grid row into a built-in data
 * set; ExportCsvUsingParallelBuilders writes a report to CSV.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Export;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraCharts;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTreeList.Nodes;
using SynoLio.Results;
using VE_RuntimeManager;
using GalraTia.Undoable;
using GarveRo;
using Application = System.Windows.Forms.Application;
using Thread = System.Threading.Thread;

namespace GalraTia.Optimization
{
  public class OptimizationProgressControl : XtraUserControl, IDockableControl
  {
    /// <summary>
    /// Null when the control was built from a finished report; every use of it is guarded by that
    /// case or only reachable while a task runs.
    /// </summary>
    private readonly RuntimeTaskOptimization _task;
    private readonly RuntimeTaskReportOptimization _report;
    private string _text;
    private IWinStyleProxy _winProxy;
    private DataTable _gridTable;
    /// <summary>
    /// When true, the next UpdateGui replaces the chart and grid with the full history instead of
    /// appending only pending records; it is reset after each draw.
    /// </summary>
    private bool _refresh;
    /// <summary>
    /// Once true, UpdateGui does nothing unless _refresh is also set, so a finished run is only
    /// redrawn when Show All changes or on first display.
    /// </summary>
    private bool _finished;
    /// <summary>
    /// True while a background draw is queued; UpdateGui and TaskCompleted both check it.
    /// </summary>
    private bool _updating;
    private readonly System.Windows.Forms.Timer _timer;
    private readonly RecordAdapter _adapter;
    /// <summary>
    /// Records received since the last draw, appended to the chart and grid on the next non-refresh
    /// update.
    /// </summary>
    private readonly List<SeriesPoint> _pointsPending = new List<SeriesPoint>();
    private readonly List<Tuple<object[], bool>> _rowsPending = new List<Tuple<object[], bool>>();
    /// <summary>
    /// Full histories kept for rebuilding the view: the plain lists hold every run, the "better"
    /// lists only improving runs, chosen by ShowAllrecords.
    /// </summary>
    private readonly List<SeriesPoint> _pointsHistory = new List<SeriesPoint>();
    private readonly List<SeriesPoint> _betterPointsHistory = new List<SeriesPoint>();
    private readonly List<Tuple<object[], bool>> _rowsHistory = new List<Tuple<object[], bool>>();
    private readonly List<Tuple<object[], bool>> _betterRowsHistory = new List<Tuple<object[], bool>>();
    /// <summary>
    /// Guards OnLoad so the table and columns are built only on the first load.
    /// </summary>
    private bool _loaded;
    /// <summary>
    /// Converts the configured seconds to milliseconds, for example 2 seconds gives 2000. It is
    /// read only once, when the constructor creates the timer, so changing it later does not change
    /// the timer.
    /// </summary>
    public int UpdateInterval { get; set; } = (int)TimeSpan.FromSeconds(VE_RuntimeManager.RuntimeSettings.Settings.OptimizationSettings.GuiProgressInterval).TotalMilliseconds;
    private readonly ModelDocument _modelDoc;
    private IAppCommandTarget _app;
    /// <summary>
    /// Set by TaskCompleted when the task has no model; the queued draw then closes the panel
    /// instead of drawing.
    /// </summary>
    private bool _toBeClosed;

    private IContainer components;
    private SplitContainerControl splitContainerControl1;
    private ChartControl chartControl1;
    private Panel panel1;
    private SimpleButton stopButton;
    private DevExpress.XtraWaitForm.ProgressPanel progressPanel1;
    private DevExpress.XtraGrid.GridControl gridControl1;
    private GridView gridView1;
    private SimpleButton pauseResumeButton;
    private CheckEdit showAllEdit;

    /// <summary>
    /// Live mode: the timer is created here but started only in OnLoad, after the table exists.
    /// </summary>
    public OptimizationProgressControl(IAppCommandTarget? app, ModelDocument modelDoc, RuntimeTaskOptimization task)
    {
      _app = app;
      _task = task;
      _report = _task.Report;
      _adapter = new RecordAdapter(_report);
      _timer = new System.Windows.Forms.Timer { Interval = UpdateInterval };
      _timer.Tick += TimerOnTick;
      _text = _task.Name;
      InitializeComponent();
      _modelDoc = modelDoc;
      if (modelDoc != null)
        modelDoc.ModelOutputDataChanged += ModelDocOnModelOutputDataChanged;
    }

    /// <summary>
    /// Report mode: no task and no timer. _finished and _refresh are both true, so the first
    /// UpdateGui draws the whole history once.
    /// </summary>
    public OptimizationProgressControl(IAppCommandTarget? app, ModelDocument? modelDoc, RuntimeTaskReportOptimization report)
    {
      _app = app;
      _report = report;
      _adapter = new RecordAdapter(_report);
      _text = report.Name;
      InitializeComponent();
      _finished = true;
      _refresh = true;
      _modelDoc = modelDoc;
      if (modelDoc != null)
        modelDoc.ModelOutputDataChanged += ModelDocOnModelOutputDataChanged;
    }

    void ModelDocOnModelOutputDataChanged(object sender, EventArgs eventArgs)
    {
      // Only a report rename changes the caption; other output changes are ignored.
      if (((ModelDataChangedEventArgs)eventArgs).ChangeType == ModelDataChangeType.RenamedModelReport)
      {
        _text = _report.Name;
        UpdateWindowDressing();
      }
    }

    private void TimerOnTick(object? sender, EventArgs e)
    {
      // The last records are drawn before the completion check, so the final tick still shows
      // them.
      UpdateGui();
      if (!_task.Completed)
        return;
      _timer.Stop();
      TaskCompleted();
    }

    protected override void OnVisibleChanged(EventArgs e)
    {
      base.OnVisibleChanged(e);
      // While the timer runs, its ticks keep the view current. Otherwise, such as in report mode,
      // becoming visible triggers a catch-up draw.
      if (_timer != null && _timer.Enabled)
        return;
      if (Visible)
        UpdateGui();
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      if (_loaded)
        return;
      _loaded = true;

      if (_task != null)
        _text = _task.Name + " started";
      // Column order matters: Iteration is 0, Payoff is 1, the field columns follow from 2, and
      // Seed is last. The tag loop below relies on this order.
      _gridTable = new OptimizationDataTable();
      _gridTable.Columns.Add("Iteration", typeof(int));
      _gridTable.Columns.Add("Payoff", typeof(double));
      var fieldInfos = _report?.FieldInfos;
      OptimizationColumnTag[] fieldInfoTags = null;
      if (fieldInfos != null)
      {
        var list = new List<OptimizationColumnTag>();
        for (int i = 0; i < fieldInfos.Length; i++)
        {
          string columnName = fieldInfos[i].DisplayName;
          var time = _report.UsingCalendarTime ? _report.CalendarTimes[i].ToShortDateString() : _report.Times[i].ToString();
          // Fields before PayoffNameStartIndex are parameters and get their starting time in the
          // header; the rest are payoff elements.
          if (i < _report.PayoffNameStartIndex)
          {
            columnName = columnName + " (parameter, starting time " + time + ")";
          }
          else
            columnName += " (payoff element, weighted sum)";

          // A field whose header already exists gets no column and no tag, so fieldInfoTags holds
          // only the added columns, in column order.
          if (!_gridTable.Columns.Contains(columnName))
          {
            var ftag = new OptimizationColumnTag { FieldInfo = fieldInfos[i], IsParameter = i < _report.PayoffNameStartIndex, Time = _report.Times[i], CalendarTime = _report.CalendarTimes[i] };
            list.Add(ftag);
            _gridTable.Columns.Add(columnName, typeof(Double));
          }
        }
        fieldInfoTags = list.ToArray();
      }
      _gridTable.Columns.Add("Seed", typeof(int));
      // In report mode this first call draws the full history, because _refresh is set.
      UpdateGui();
      if (_task != null)
      {
        _timer.Start();
        progressPanel1.Visible = true;
      }

      gridControl1.DataSource = _gridTable.DefaultView;
      var columnView = (GridView)gridControl1.DefaultView;
      GridColumnCollection columnCollection = columnView.Columns;
      for (int i = 0; i < columnCollection.Count; i++)
      {
        GridColumn col = columnCollection[i];
        col.ToolTip = col.GetTextCaption();
        col.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
        // Iteration (index 0) and Seed show as integers; Payoff and field values show 12 decimals.
        col.DisplayFormat.FormatString = i == 0 || col.FieldName == "Seed" ? "d" : "n12";
        // Columns 2 to fieldInfoTags.Length + 1 receive the matching tag, which CreateDataset
        // later reads to find parameter columns.
        if (i > 1 && fieldInfoTags != null && i < fieldInfoTags.Length + 2)
          col.Tag = fieldInfoTags[i - 2];
      }
    }

    private void UpdateGui()
    {
      // Visibility and a handle are required because the draw goes through chartControl1.Invoke. A
      // draw already in flight also blocks this one.
      if (_finished && !_refresh)
        return;
      if (!Visible || !IsHandleCreated || _updating) return;

      if (_task != null)
        _text = _task.Name + " iteration " + _task.IterationNumber;
      // The adapter receives all six lists and the Show All flag and fills them; the snapshot
      // below picks from them.
      _adapter.GetRecords(_pointsHistory, _betterPointsHistory, _rowsHistory, _betterRowsHistory, _pointsPending, _rowsPending, ShowAllrecords);
      // Refresh takes the whole history, filtered by Show All; otherwise only what arrived since
      // the last draw is taken.
      SeriesPoint[] points = _refresh ?
        ShowAllrecords ? _pointsHistory.ToArray() : _betterPointsHistory.ToArray() :
        _pointsPending.ToArray();
      _pointsPending.Clear();
      Tuple<object[], bool>[] rows = _refresh ?
        ShowAllrecords ? _rowsHistory.ToArray() : _betterRowsHistory.ToArray() :
        _rowsPending.ToArray();
      _rowsPending.Clear();
      // The snapshot of points and rows is taken on the UI thread before this task starts, and the
      // pending lists are cleared, so records arriving later wait for the next tick instead of
      // being lost. The chart and grid are still changed only inside Invoke, back on the UI
      // thread.
      // While this is set, UpdateGui returns at once, so two timer ticks cannot queue
      // overlapping refreshes of the same chart and table. It is set before the task is queued,
      // so a TaskCompleted that runs right after this leaves the close to the update.
      _updating = true;
      Task.Run(
        () =>
        {
          // A disposed chart cannot be invoked on, so the draw is skipped. _updating then stays
          // true.
          if (chartControl1.IsDisposed) return;

          chartControl1.Invoke(new Action(() =>
            {
              // The close runs here because TaskCompleted skips it while a draw is in flight.
              if (_toBeClosed)
              {
                CloseAndRemove();
                return;
              }
              chartControl1.BeginInit();
              // On refresh the single series and the table are emptied before refilling; otherwise
              // new points and rows are appended.
              if (_refresh)
                chartControl1.Series[0].Points.Clear();
              chartControl1.Series[0].Points.AddRange(points);
              chartControl1.EndInit();

              // in the table grid: add rows for the best runs, or all runs, depending on checkbox in gui
              if (_refresh)
                _gridTable.Rows.Clear();
              foreach (Tuple<object[], bool> t in rows)
              {
                ((OptimizationDataRow)_gridTable.Rows.Add(t.Item1)).BetterPayoff = t.Item2;
              }

              // Scrolls to the newest row after each draw.
              gridView1.MoveLast();
            }));
          // These are reset only after Invoke returns, when the UI work has finished, which allows
          // the next tick to draw again.
          _refresh = false;
          _updating = false;
        }
      );
    }

    public bool IsUpdating { get; set; }

    private void TaskCompleted()
    {
      _finished = true;

      if (_task?.Model != null)
      {
        // Order decides the message: max iterations first, then abort, then model failure, then
        // normal completion. The reported max count adds one to IterationNumber.
        if (_task.ReachedMaxIterations)
          _text = _task.Name + " reached max iterations (" + (_task.IterationNumber + 1) + ")";
        else if (_task.Model.Aborted)
          _text = "Aborted";
        else if (!_task.Model.CompletedSuccessfully)
          _text = "Model run error";
        else _text = _task.Name + " completed after " + _task.IterationNumber + " repetitions";
      }
      else
      {
        // No model means nothing to show, so the panel is removed. It is removed now, or by the
        // pending draw if one is in flight.
        _toBeClosed = true;
        if (!_updating)
          CloseAndRemove();
        return;
      }
      progressPanel1.Visible = false;
      stopButton.Enabled = false;
      pauseResumeButton.Enabled = false;
      UpdateWindowDressing();
    }

    private void CloseAndRemove()
    {
      // Assumes the control is hosted in a dock panel whose proxy implements IDockPanelProxy.
      var panel = ((IDockPanelProxy)WinProxy).Window;
      panel.DockManager.RemovePanel(panel);
    }

    public override string Text
    {
      // The caption text comes from _text, which the update and completion code keep changing.
      get { return _text; }
      set { _text = value; }
    }

    public IWinStyleProxy WinProxy
    {
      get { return _winProxy; }
      set
      {
        // Assigning a proxy applies the current caption and tab text at once.
        _winProxy = value;
        UpdateWindowDressing();
      }
    }

    public IAppCommandTarget? App { get; set; }

    public bool ShowAllrecords
    {
      get
      {
        // Backed directly by the checkbox, so setting it raises CheckedChanged and schedules a
        // rebuild.
        return showAllEdit.Checked;
      }
      set
      {
        showAllEdit.Checked = value;
      }
    }

    public void UpdateWindowDressing()
    {
      // Before a host proxy is assigned there is nowhere to show the caption.
      if (WinProxy == null)
        return;
      WinProxy.SetCaption("Optimization - " + (Text));
      WinProxy.SetTabText(Text);
    }

    public bool Equals(IDockableControl panel)
    {
      var optimCon = panel as OptimizationProgressControl;
      if (optimCon == null) return false;
      // Two controls match when they show the same report; two controls without a report also
      // match.
      if (_report == null)
        return optimCon._report == null;
      return _report.Equals(optimCon._report);
    }

    private void pauseResumeButton_Click(object sender, EventArgs e)
    {
      // The button caption is the only pause state kept here: "Pause" means the task is running.
      if (pauseResumeButton.Text == "Pause")
      {
        pauseResumeButton.Text = "Resume";
        _task.Pause();
      }
      else
      {
        pauseResumeButton.Text = "Pause";
        _task.Resume();
      }
    }

    private void stopButton_Click(object sender, EventArgs e)
    {
      // Abort goes to the shared RuntimeManager instance, not to _task.
      RuntimeManager.Instance.Abort();
    }

    private void gridView1_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
    {
      if (e.Column.FieldName.Equals("Payoff"))
      {
        // Only Payoff cells of rows marked BetterPayoff are drawn by hand: green text plus a focus
        // frame when selected. Other cells use default drawing, because Handled stays false.
        if ((gridView1.GetRow(e.RowHandle) as DataRowView)?.Row is OptimizationDataRow row)
        {
          if (row.BetterPayoff)
          {
            e.Appearance.ForeColor = Color.Green;
            e.Appearance.DrawString(e.Cache, e.DisplayText, e.Bounds);
            if (gridView1.IsCellSelected(e.RowHandle, e.Column))
            {
              e.Cache.Paint.DrawFocusRectangle(e.Graphics, e.Bounds,
                e.Appearance.ForeColor, e.Appearance.BackColor);
            }
            e.Handled = true;
          }
        }
      }
    }

    private void chartControl1_CustomDrawSeriesPoint(object sender, CustomDrawSeriesPointEventArgs e)
    {
      // A point whose Tag is true is drawn as a light green bar; a missing or false Tag keeps the
      // default color.
      if ((e.SeriesPoint.Tag as bool?).GetValueOrDefault() &&
          (e.SeriesDrawOptions is BarDrawOptions barDrawOptions))
      {
        barDrawOptions.Color = Color.LightGreen;
      }
    }

    private void showAllEdit_CheckedChanged(object sender, EventArgs e)
    {
      _refresh = true;
      // While running, the next tick does the rebuild. A finished run has no timer, so it is
      // redrawn here.
      if (_finished)
        UpdateGui();
    }

    private void gridView1_PopupMenuShowing(object sender, PopupMenuShowingEventArgs e)
    {
      if (e.MenuType == GridMenuType.Row)
      {
        // The row menu is replaced with these two items; the clicked row handle is captured for
        // Create Data Source.
        DXSubMenuItem subMenuItem = e.Menu;
        subMenuItem.Items.Clear();
        subMenuItem.Items.Add(new DXMenuItem("Create Data Source",
          (o, args) =>
          {
            CreateDataset(e.HitInfo.RowHandle);
          }));

        subMenuItem.Items.Add(new DXMenuItem("Export to CSV",
          (o, args) =>
          {
            _app.DoExportOptimizationReportToCsv(_report, chartControl1, ParentForm);
          }));
      }
    }

    void CreateDataset(int rowHandle)
    {
      // Maps entity type to entity name to (time, calendar time, variable to value). The times
      // come from the first parameter column seen for that entity.
      var dict = new Dictionary<string, Dictionary<string, Tuple<double, DateTime, Dictionary<string, double>>>>();
      foreach (GridColumn col in gridView1.Columns.OfType<GridColumn>())
      {
        var colTag = col.Tag as OptimizationColumnTag;
        if (colTag != null && colTag.IsParameter)
        {
          var fieldInfo = colTag.FieldInfo;
          if (!dict.ContainsKey(fieldInfo.EntityType))
            dict.Add(fieldInfo.EntityType, new Dictionary<string, Tuple<double, DateTime, Dictionary<string, double>>>());
          if (!dict[fieldInfo.EntityType].ContainsKey(fieldInfo.EntityName))
            dict[fieldInfo.EntityType].Add(fieldInfo.EntityName, new Tuple<double, DateTime, Dictionary<string, double>>(colTag.Time, colTag.CalendarTime, new Dictionary<string, double>()));

          var colValue = gridView1.GetRowCellValue(rowHandle, col);
          // Several columns for the same entity add separate variables to one inner dictionary;
          // the same variable name overwrites.
          dict[fieldInfo.EntityType][fieldInfo.EntityName].Item3[fieldInfo.VariableName] = (double)colValue;
        }
      }
      // Column 0 is Iteration and names the data set.
      var rowIteration = (int)gridView1.GetRowCellValue(rowHandle, gridView1.Columns[0]);


      var file = BuiltinDataSetFile.makeNew(_modelDoc.ModelObj);
      // remember to change the file name too at the bottom, otherwise it will not show up correctly in the data set tab, if it is named no name for example
      // but internally the ve-file will not inherit this name if BuiltInDataSetFile.Name is not set
      string dataSetName = _report.Name.Trim();
      if (string.IsNullOrEmpty(dataSetName))
        dataSetName = "no name";
      // For example a report named "Run A" and iteration 12 give "Run A (opt iteration 12)_",
      // which NewBuiltinName then turns into the final name.
      dataSetName += " (opt iteration " + rowIteration + ")_";
      dataSetName = BuiltinDataSetFile.NewBuiltinName(_modelDoc.ModelObj, dataSetName);

      file.Data.DataSetName = dataSetName;
      file.Name = dataSetName;
      foreach (var item in dict)
      {
        BuiltinEntityTypeData et = file.Data.AddEntityType(_modelDoc.ModelObj.EntityTypeByName(item.Key));
        foreach (var item2 in item.Value)
        {
          BuiltinEntityData data = et.AddInputData(item2.Key);
          data["enabled"] = true;
          data["Time"] = item2.Value.Item1;
          data["CalendarTime"] = item2.Value.Item2;

          // if only one entity-key, just add value for that, else, split name and add each column
          if (et.EntityKeyFields.Count() > 1)
          {
            // A composite entity name is split on '|' and its parts are assigned to key fields in
            // order, up to the shorter count; "A|B" with two key fields sets the first to A and
            // the second to B.
            var allNames = item2.Key.Split('|');
            for (int i = 0; i < et.EntityKeyFields.Count() && i < allNames.Length; i++)
            {
              var col = et.EntityKeyFields.ElementAt(i);
              data[col] = allNames[i];
            }
          }
          else data[et.EntityKeyFields.First()] = item2.Key;

          foreach (var vals in item2.Value.Item3)
          {
            // A parameter column is added to the entity type the first time it is used, before a
            // value is written to it. It holds numbers, as the data set's own value columns do.
            if (!et.Columns.Contains(vals.Key))
            {
              et.Columns.Add(vals.Key, typeof(double));
            }
            data[vals.Key] = vals.Value;
          }
        }
      }
      // Added through an undoable operation under "Global", so the user can undo it.
      _app.DoUndoableOperation(new AddFileToDataSetOp(_modelDoc, "Global", file));
    }

    public static void ExportCsvUsingParallelBuilders(string filename, RuntimeTaskReportOptimization report)
    {
      // Each header and record line ends with a trailing comma, so the columns stay aligned.
      var fileContent = new StringBuilder("Run,IsImprovement,Seed,Payoff,");
      fileContent.Append(
        string.Concat(report.FieldInfos.Select(t => t.DisplayName).Select(x => x + ",").ToArray()));
      fileContent.AppendLine();
      // Overwrites the file with the header; records are appended after it, and an empty report
      // leaves only the header.
      File.WriteAllText(filename, fileContent.ToString());
      if (report.Records.Count == 0)
        return;

      const int tasksCount = 4;
      var sample = report.Records.First();
      var sampleRecordStringLength = new StringBuilder(sample.Iteration + "," + sample.IsImprovement +
                                                       "," + sample.Seed + "," + sample.Payoff + ",");
      foreach (var value in sample.FieldValues)
        sampleRecordStringLength.Append(value).Append(",");

      // Uses 90% of MaxCapacity and a 20% larger sample line. For example a 100-character sample
      // gives 120 per record, and about 2.1e9 × 0.9 / 120 ≈ 16 million records per builder.
      var capacity = 0.9 * sampleRecordStringLength.MaxCapacity;
      var sampleRecordLength = sampleRecordStringLength.ToString().Length * 1.20;
      var recordsPerBuilder = (int)(capacity / sampleRecordLength);

      var sbCount = report.Records.Count / recordsPerBuilder;
      // Each of the four tasks gets this many builders. The count is rounded up by one so a task
      // rarely runs out.
      var builderSize = 1 + sbCount / tasksCount; // to be safe, overestimate

      var sbs = new StringBuilder[tasksCount][];
      for (var i = 0; i < sbs.Length; i++)
      {
        sbs[i] = new StringBuilder[builderSize];
        for (var j = 0; j < builderSize; j++)
          sbs[i][j] = new StringBuilder();
      }

      // Records are split into four contiguous ranges. For example 10 records give 3 per task:
      // [0,3), [3,6), [6,9), [9,10).
      var recordsPerTask = 1 + report.Records.Count / sbs.Length;
      // Each task writes only to its own row of builders, so no builder is shared between threads.
      Parallel.For(0, sbs.Length, i =>
      {
        int j = 0;
        var sb = sbs[i][j]; // current builder
        var max = Math.Min((i + 1) * recordsPerTask, report.Records.Count);
        int recordsSoFar = 0;
        for (var k = i * recordsPerTask; k < max; k++)
        {
          // After more than recordsPerBuilder records the task moves to its next builder; on the
          // last builder it keeps appending there.
          if (recordsSoFar++ > recordsPerBuilder && j < sbs[i].Length - 1)
          {
            sb = sbs[i][++j];
            recordsSoFar = 0;
          }
          var record = report.Records[k];
          sb.Append(record.Iteration).Append(",").Append(record.IsImprovement).Append(",");
          sb.Append(record.Seed).Append(",").Append(record.Payoff).Append(",");
          foreach (var value in record.FieldValues)
            sb.Append(value).Append(",");
          sb.AppendLine();
        }
      });

      // Tasks and builders are appended in index order, so the file keeps the record order.
      foreach (var sbArray in sbs)
        foreach (var builder in sbArray)
          File.AppendAllText(filename, builder.ToString());
    }

    protected override void Dispose(bool disposing)
    {
      // Unsubscribing stops the model document from keeping this control alive through the event.
      if (disposing && _modelDoc != null)
        _modelDoc.ModelOutputDataChanged -= ModelDocOnModelOutputDataChanged;
      if (disposing && components != null)
        components.Dispose();
      base.Dispose(disposing);
    }

    /// <summary>
    /// Designer layout: the chart sits above and the grid below in a vertical split, with the
    /// buttons docked at the bottom. UpdateGui uses the single series as Series[0]. The grid is
    /// read-only and allows cell selection and copying with headers.
    /// </summary>
    private void InitializeComponent()
    {
      XYDiagram xyDiagram1 = new XYDiagram();
      Series series1 = new Series();
      splitContainerControl1 = new SplitContainerControl();
      chartControl1 = new ChartControl();
      panel1 = new Panel();
      showAllEdit = new CheckEdit();
      pauseResumeButton = new SimpleButton();
      stopButton = new SimpleButton();
      progressPanel1 = new DevExpress.XtraWaitForm.ProgressPanel();
      gridControl1 = new DevExpress.XtraGrid.GridControl();
      gridView1 = new GridView();
      ((ISupportInitialize)splitContainerControl1).BeginInit();
      splitContainerControl1.SuspendLayout();
      ((ISupportInitialize)chartControl1).BeginInit();
      ((ISupportInitialize)xyDiagram1).BeginInit();
      ((ISupportInitialize)series1).BeginInit();
      panel1.SuspendLayout();
      ((ISupportInitialize)showAllEdit.Properties).BeginInit();
      ((ISupportInitialize)gridControl1).BeginInit();
      ((ISupportInitialize)gridView1).BeginInit();
      SuspendLayout();
      // 
      // splitContainerControl1
      // 
      splitContainerControl1.Dock = DockStyle.Fill;
      splitContainerControl1.Horizontal = false;
      splitContainerControl1.Location = new Point(0, 0);
      splitContainerControl1.Name = "splitContainerControl1";
      splitContainerControl1.Panel1.Controls.Add(chartControl1);
      splitContainerControl1.Panel1.Text = "Panel1";
      splitContainerControl1.Panel2.Controls.Add(panel1);
      splitContainerControl1.Panel2.Controls.Add(gridControl1);
      splitContainerControl1.Panel2.Text = "Panel2";
      splitContainerControl1.Size = new Size(549, 438);
      splitContainerControl1.SplitterPosition = 155;
      splitContainerControl1.TabIndex = 0;
      splitContainerControl1.Text = "splitContainerControl1";
      // 
      // chartControl1
      // 
      xyDiagram1.AxisX.NumericScaleOptions.ScaleMode = ScaleMode.Manual;
      xyDiagram1.AxisX.VisibleInPanesSerializable = "-1";
      xyDiagram1.AxisY.VisibleInPanesSerializable = "-1";
      xyDiagram1.EnableAxisXScrolling = true;
      xyDiagram1.EnableAxisXZooming = true;
      chartControl1.Diagram = xyDiagram1;
      chartControl1.Dock = DockStyle.Fill;
      chartControl1.Legend.Visibility = DefaultBoolean.False;
      chartControl1.Location = new Point(0, 0);
      chartControl1.Name = "chartControl1";
      series1.Name = "allPointsSeries";
      chartControl1.SeriesSerializable = new Series[] { series1 };
      chartControl1.Size = new Size(549, 155);
      chartControl1.TabIndex = 1;
      chartControl1.CustomDrawSeriesPoint += chartControl1_CustomDrawSeriesPoint;
      // 
      // panel1
      // 
      panel1.Controls.Add(showAllEdit);
      panel1.Controls.Add(pauseResumeButton);
      panel1.Controls.Add(stopButton);
      panel1.Controls.Add(progressPanel1);
      panel1.Dock = DockStyle.Bottom;
      panel1.Location = new Point(0, 243);
      panel1.Name = "panel1";
      panel1.Size = new Size(549, 34);
      panel1.TabIndex = 1;
      // 
      // showAllEdit
      // 
      showAllEdit.Location = new Point(165, 11);
      showAllEdit.Name = "showAllEdit";
      showAllEdit.Properties.Caption = "Show &All";
      showAllEdit.Size = new Size(75, 20);
      showAllEdit.TabIndex = 5;
      showAllEdit.ToolTip = "Leaving this unchecked, makes the gui to show \r\nonly runs with improved payoff";
      showAllEdit.CheckedChanged += showAllEdit_CheckedChanged;
      // 
      // pauseResumeButton
      // 
      pauseResumeButton.Location = new Point(84, 8);
      pauseResumeButton.Name = "pauseResumeButton";
      pauseResumeButton.Size = new Size(75, 23);
      pauseResumeButton.TabIndex = 4;
      pauseResumeButton.Text = "Pause";
      pauseResumeButton.Click += pauseResumeButton_Click;
      // 
      // stopButton
      // 
      stopButton.Location = new Point(3, 8);
      stopButton.Name = "stopButton";
      stopButton.Size = new Size(75, 23);
      stopButton.TabIndex = 3;
      stopButton.Text = "Stop";
      stopButton.Click += stopButton_Click;
      // 
      // progressPanel1
      // 
      progressPanel1.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      progressPanel1.Appearance.BackColor = Color.Transparent;
      progressPanel1.Appearance.Options.UseBackColor = true;
      progressPanel1.Location = new Point(508, 3);
      progressPanel1.Name = "progressPanel1";
      progressPanel1.ShowCaption = false;
      progressPanel1.ShowDescription = false;
      progressPanel1.Size = new Size(38, 21);
      progressPanel1.TabIndex = 2;
      progressPanel1.Text = "progressPanel1";
      progressPanel1.Visible = false;
      // 
      // gridControl1
      // 
      gridControl1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      gridControl1.Location = new Point(0, 0);
      gridControl1.MainView = gridView1;
      gridControl1.Name = "gridControl1";
      gridControl1.Size = new Size(549, 245);
      gridControl1.TabIndex = 0;
      gridControl1.ViewCollection.AddRange(new BaseView[] { gridView1 });
      // 
      // gridView1
      // 
      gridView1.Appearance.Row.Options.UseTextOptions = true;
      gridView1.Appearance.Row.TextOptions.HAlignment = HorzAlignment.Near;
      gridView1.GridControl = gridControl1;
      gridView1.Name = "gridView1";
      gridView1.OptionsBehavior.Editable = false;
      gridView1.OptionsBehavior.ReadOnly = true;
      gridView1.OptionsClipboard.AllowCopy = DefaultBoolean.True;
      gridView1.OptionsClipboard.AllowExcelFormat = DefaultBoolean.True;
      gridView1.OptionsClipboard.ClipboardMode = ClipboardMode.Formatted;
      gridView1.OptionsClipboard.CopyColumnHeaders = DefaultBoolean.True;
      gridView1.OptionsSelection.MultiSelect = true;
      gridView1.OptionsSelection.MultiSelectMode = GridMultiSelectMode.CellSelect;
      gridView1.OptionsView.ColumnAutoWidth = false;
      gridView1.OptionsView.ColumnHeaderAutoHeight = DefaultBoolean.True;
      gridView1.CustomDrawCell += gridView1_CustomDrawCell;
      gridView1.PopupMenuShowing += gridView1_PopupMenuShowing;
      // 
      // OptimizationProgressControl
      // 
      AutoScaleDimensions = new SizeF(7f, 16f);
      AutoScaleMode = AutoScaleMode.Font;
      Controls.Add(splitContainerControl1);
      Name = "OptimizationProgressControl";
      Size = new Size(549, 438);
      ((ISupportInitialize)splitContainerControl1).EndInit();
      splitContainerControl1.ResumeLayout(false);
      ((ISupportInitialize)xyDiagram1).EndInit();
      ((ISupportInitialize)series1).EndInit();
      ((ISupportInitialize)chartControl1).EndInit();
      panel1.ResumeLayout(false);
      ((ISupportInitialize)showAllEdit.Properties).EndInit();
      ((ISupportInitialize)gridControl1).EndInit();
      ((ISupportInitialize)gridView1).EndInit();
      ResumeLayout(false);
    }
  }
}
