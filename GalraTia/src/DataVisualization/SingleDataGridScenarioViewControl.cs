using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using GarveRo;
using SynoLio;
using SynoLio.Results;

namespace GalraTia.DataVisualization
{
    /// <summary>
    /// The data table of runs: a row per entity and time with the entity's saved values (columns
    /// Entity, the key attributes, Time, then the values). Made for an
    /// entity type of a run (a column per saved variable) or for a variable of runs side by side (a
    /// column per run, the runs' time slices lined up from the earliest start). Entities the Entity
    /// Picker hides are left out.
    /// </summary>
    public class SingleDataGridScenarioViewControl : UserControl, IDockableControl, ILateLoadingControl
    {
        private readonly DataGridView _grid = new DataGridView();
        private readonly CustomDoubleFormatter _formatter = new CustomDoubleFormatter();
        private readonly string _entityTypeName;
        private readonly (ScenarioResult Result, string Variable)[] _columns;
        private readonly string[] _columnCaptions;
        private readonly string[] _keyAttributeNames;
        private readonly ScenarioResult _earliest;
        private DataTable _table;
        private IWinStyleProxy _winProxy;

        public SingleDataGridScenarioViewControl(ModelDocument modelDoc, string templateName, ScenarioResult isr)
            : this(modelDoc, templateName, (isr.ModelData.GetEntityTypeData(templateName)?.VariableNames ?? new string[0]).Select(v => (isr, v)).ToArray(), true)
        {
            Text = isr.ScenarioName + " - " + templateName;
        }

        /// <summary>
        /// The variable's values in each run, side by side.
        /// </summary>
        public SingleDataGridScenarioViewControl(ModelDocument modelDoc, IModelTreeNode variable, params ScenarioResult[] results)
            : this(modelDoc, variable.Parent?.Name, results.Select(r => (r, variable.Name)).ToArray(), false)
        {
            Text = variable.Name + " - " + string.Join(" | ", results.Select(r => r.ScenarioName));
        }

        private SingleDataGridScenarioViewControl(ModelDocument modelDoc, string entityTypeName, (ScenarioResult, string)[] columns, bool captionsAreVariables)
        {
            _entityTypeName = entityTypeName;
            _columns = columns;
            _columnCaptions = columns.Select(c => captionsAreVariables ? c.Item2 : c.Item1.ScenarioName).ToArray();
            _keyAttributeNames = ((modelDoc?.ModelObj.EntityTypeOrCollection(entityTypeName) as Capsule)?.KeyAttributes.Select(a => a.Name) ?? new string[0]).Take(4).ToArray();

            var results = columns.Select(c => c.Item1).Distinct().ToList();
            _earliest = results.OrderBy(r => r.RelativeStartTime).FirstOrDefault();
            var stamps = _earliest?.ModelData.TimeStamp;
            Adjacent_TimeStep = stamps != null && stamps.Length > 1 ? stamps[1] - stamps[0] : 1;
            Adjacent_StartTime = _earliest?.RelativeStartTime ?? 0;
            Adjacent_EndTime = results.Select(r => r.RelativeEndTime).DefaultIfEmpty(0).Max();

            _grid.Dock = DockStyle.Fill;
            _grid.ReadOnly = true;
            _grid.AllowUserToAddRows = false;
            _grid.CellFormatting += Grid_CellFormatting;
            // The grid makes its columns once it is shown, which may be after the table is set.
            _grid.ColumnAdded += (s, e) => e.Column.HeaderText = _table?.Columns[e.Column.DataPropertyName]?.Caption ?? e.Column.HeaderText;
            Controls.Add(_grid);
            UseWaitCursor = true;

            DataLoadingHandler = new LateLoadingHandler(this);
            DataLoadingHandler.StartLateDataLoading();
        }

        public LateLoadingHandler DataLoadingHandler { get; }

        /// <summary>
        /// The side-by-side timeline: the earliest start and latest end of the runs, and the time
        /// between its rows.
        /// </summary>
        public double Adjacent_StartTime { get; }
        public double Adjacent_EndTime { get; }
        public double Adjacent_TimeStep { get; }

        public async void LoadDataAsync()
        {
            _table = await Task.Run(() => BuildTable());
            PopulateUI();
        }

        public void PopulateUI()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action(PopulateUI));
                return;
            }
            if (_table == null || _grid.DataSource == _table)
                return;
            _grid.DataSource = _table;
            UseWaitCursor = false;
            UpdateWindowDressing();
        }

        /// <summary>
        /// Rebuilds the rows after the Entity Picker changed which entities are shown (the runs'
        /// data have the criteria applied first); a change of a scenario's tracking leaves them.
        /// </summary>
        public void ApplyCriteria(DataVisibilityCriteria criteria, VisibilityCriteriaChangedEventArgs args)
        {
            if (args is Scenario_VisibilityCriteriaChangedEventArgs)
                return;
            DataLoadingHandler.StartLateDataLoading();
        }

        private DataTable BuildTable()
        {
            var table = new DataTable();
            table.Columns.Add("Entity", typeof(string));
            foreach (var key in _keyAttributeNames)
                table.Columns.Add("Key" + table.Columns.Count, typeof(string)).Caption = key;
            int timeColumn = table.Columns.Count;
            table.Columns.Add("Time", _earliest?.IsRelativeTime == false ? typeof(DateTime) : typeof(double));
            int firstValueColumn = table.Columns.Count;
            foreach (var caption in _columnCaptions)
                table.Columns.Add("Value" + table.Columns.Count, typeof(double)).Caption = caption;

            var statuses = _columns.Select((c, i) => new AdjacentScenarioViewStatus(firstValueColumn + i, c.Result, _entityTypeName, c.Variable, _keyAttributeNames.Length, _keyAttributeNames, this))
                .Where(s => !s.DataIsMissing).ToList();
            var entityNames = _columns.Select(c => c.Result).Distinct()
                .SelectMany(r => r.ModelData.GetEntityTypeData(_entityTypeName)?.Entities.Where(e => e.IsSelected).Select(e => e.UniqueName) ?? new string[0])
                .Distinct().ToList();
            int lastSlice = (int)Math.Round((Adjacent_EndTime - Adjacent_StartTime) / Adjacent_TimeStep);

            table.BeginLoadData();
            foreach (var entityName in entityNames)
            {
                statuses.ForEach(s => s.GetNextEntity(entityName));
                var keyValues = statuses.FirstOrDefault(s => s.ViewerStatus != AdjacentViewerStatus.Missing)?.GetKeyAttributeValues();
                for (int slice = 0; slice <= lastSlice; slice++)
                {
                    var row = table.NewRow();
                    bool written = false;
                    // Every status is asked for every slice in order, as each reads its values in turn.
                    foreach (var status in statuses)
                        written |= status.UpdateRow(row, slice);
                    if (!written)
                        continue;
                    row[0] = entityName;
                    for (int k = 0; k < _keyAttributeNames.Length; k++)
                        row[1 + k] = keyValues?[k];
                    row[timeColumn] = TimeOfSlice(slice);
                    table.Rows.Add(row);
                }
            }
            table.EndLoadData();
            return table;
        }

        /// <summary>
        /// The time of a slice of the side-by-side timeline, as the earliest run has it.
        /// </summary>
        private object TimeOfSlice(int slice)
        {
            var data = _earliest.ModelData;
            if (!_earliest.IsRelativeTime)
                return slice < data.TimeSlices.Length ? data.TimeSlices[slice] : _earliest.CalendarStartTime + TimeSpan.FromTicks(_earliest.CalendarTimeStep.Ticks * slice);
            return slice < data.TimeStamp.Length ? data.TimeStamp[slice] : Adjacent_StartTime + slice * Adjacent_TimeStep;
        }

        private void Grid_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.Value is double && _grid.Columns[e.ColumnIndex].DataPropertyName.StartsWith("Value"))
            {
                e.Value = string.Format(_formatter, "{0}", e.Value);
                e.FormattingApplied = true;
            }
        }

        public void UpdateWindowDressing()
        {
            if (WinProxy != null)
            {
                WinProxy.SetCaption("Data - " + Text + (DataLoadingHandler.DataLoadingIsComplete ? "" : " - Loading"));
                WinProxy.SetTabText(Text);
            }
        }

        public IWinStyleProxy WinProxy
        {
            get => _winProxy;
            set
            {
                if (_winProxy != null)
                    throw new InvalidOperationException("Already set!");
                _winProxy = value;
                UpdateWindowDressing();
            }
        }

        public IAppCommandTarget App { get; set; }

        /// <summary>
        /// Equal when the other shows the same entity type, columns and runs.
        /// </summary>
        public bool Equals(IDockableControl panel) =>
            panel is SingleDataGridScenarioViewControl other && other._entityTypeName == _entityTypeName
            && other._columns.Length == _columns.Length
            && other._columns.Zip(_columns, (a, b) => a.Variable == b.Variable && a.Result.Equals(b.Result)).All(same => same);
    }
}
