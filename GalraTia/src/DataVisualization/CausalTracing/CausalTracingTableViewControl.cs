/*
 * Builds a DataTable once, in the constructor, from a run's saved model data and shows it in a
 * read-only grid. The columns are Entity, Variable and Cause, then one column per saved time,
 * headed with the relative time stamp or with the absolute date and time. For each traced variable
 * that its entity type holds, every matching entity gets a row, followed by one row per cause;
 * AddRow fills these from the entity's variable values or its attribute value log.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using GarveRo;
using SynoLio;
using SynoLio.Results;

namespace GalraTia.DataVisualization.CausalTracing
{
    /// <summary>
    /// The causal tracing table of a run: for each entity, a row with a variable's value at each
    /// saved time, followed by a row for each of its causes with that cause's values.
    /// </summary>
    public class CausalTracingTableViewControl : UserControl, IDockableControl
    {
        private readonly ScenarioResult _result;
        private readonly ICausalTreeNode _variable;
        private readonly string _entityId;
        private IWinStyleProxy _winProxy;

        /// <summary>
        /// With no variable, every saved variable of the run is traced; selectedEntities keeps the
        /// entities checked in the Entity Picker; an entity id keeps that entity only.
        /// </summary>
        public CausalTracingTableViewControl(ModelDocument modelDoc, ScenarioResult result, ICausalTreeNode variable, bool selectedEntities, string entityId = null)
        {
            _result = result;
            _variable = variable;
            _entityId = entityId;
            Table = BuildTable(modelDoc, result, variable, selectedEntities, entityId);
            var grid = new GridControl { Dock = DockStyle.Fill };
            var view = new GridView();
            grid.MainView = view;
            view.GridControl = grid;
            view.OptionsBehavior.Editable = false;
            grid.DataSource = Table;
            Controls.Add(grid);
            Text = result.ScenarioName;
        }

        public DataTable Table { get; }

        private static DataTable BuildTable(ModelDocument modelDoc, ScenarioResult result, ICausalTreeNode variable, bool selectedEntities, string entityId)
        {
            var table = new DataTable();
            table.Columns.Add("Entity", typeof(string));
            table.Columns.Add("Variable", typeof(string));
            table.Columns.Add("Cause", typeof(string));
            var data = result.ModelData;
            // The data holds either relative stamps or absolute slices. Whichever is used sets the
            // number of time columns, and so the last cell AddRow may fill.
            int times = data.IsRelativeTime ? data.TimeStamp.Length : data.TimeSlices.Length;
            for (int t = 0; t < times; t++)
                table.Columns.Add(data.IsRelativeTime ? data.TimeStamp[t].ToString(CultureInfo.InvariantCulture) : data.TimeSlices[t].ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture), typeof(object));

            // Items whose owner has no type data in the run, or which are not saved variables
            // there, are skipped below.
            var traced = variable != null ? new[] { variable } : modelDoc.ModelObj.AllCapsules.SelectMany(c => c.AllVariables).Cast<ICausalTreeNode>();
            foreach (var item in traced)
            {
                var typeData = item.Parent == null ? null : data.GetEntityTypeData(item.Parent.Name);
                if (typeData == null || !typeData.VariableNames.Contains(item.Name)) continue;
                // Causes with no owner are dropped, because their entity data is found by the
                // owner's name.
                var causes = item.AllCauseNodes.Where(c => c.Parent != null).ToList();
                // If selectedEntities is false, all entities are taken, and if entityId is null,
                // every name passes.
                foreach (var entity in typeData.Entities.Where(e => (!selectedEntities || e.IsSelected) && (entityId == null || e.UniqueName == entityId)))
                {
                    AddRow(table, entity.UniqueName, item.Name, "", entity, item, times);
                    foreach (var cause in causes)
                    {
                        // A cause of the same entity type is read from the same entity; one of
                        // another type only when the run holds a single entity of that type.
                        var source = Equals(cause.Parent, item.Parent) ? entity : SingleEntity(data, cause.Parent.Name);
                        string label = Equals(cause.Parent, item.Parent) ? cause.Name : cause.Parent.Name + "." + cause.Name;
                        AddRow(table, entity.UniqueName, item.Name, label, source, cause, times);
                    }
                }
            }
            return table;
        }

        /// <summary>
        /// Returns null when the type is missing or has zero or several entities. AddRow then
        /// writes a row with only its three label cells.
        /// </summary>
        private static PM_EntityData SingleEntity(PM_ModelData data, string entityTypeName)
        {
            var entities = data.GetEntityTypeData(entityTypeName)?.Entities;
            return entities != null && entities.Length == 1 ? entities[0] : null;
        }

        /// <summary>The item's values in the entity's active time slices; other cells stay empty.</summary>
        private static void AddRow(DataTable table, string entityName, string variableName, string cause, PM_EntityData entity, IModelTreeNode item, int times)
        {
            var row = table.NewRow();
            row[0] = entityName;
            row[1] = variableName;
            row[2] = cause;
            // With a null entity both indexes are null and the loop below does not run. If a name
            // is both a variable and an attribute, variable values are used for the slices they
            // cover and the attribute log for the rest.
            int? variableIndex = entity?.EntityTypeData.GetVariableIndex(item.Name);
            int? attributeIndex = entity?.EntityTypeData.GetAttributeIndex(item.Name);
            var values = variableIndex.HasValue ? entity.VariableValues(variableIndex.Value) : null;
            var log = attributeIndex.HasValue && entity.AttrValueLogs != null ? entity.AttrValueLogs[attributeIndex.Value] : null;
            // Only the entity's active range, capped at the number of time columns, is filled; the
            // offset of 3 skips the label columns. For example, ActiveStart 2 and ActiveEnd 5 with
            // 4 times fill t 2 and 3 only.
            for (int t = entity?.ActiveStart ?? 0; entity != null && t <= entity.ActiveEnd && t < times; t++)
            {
                if (values != null && t < values.Length)
                    row[3 + t] = values[t];
                else if (log != null)
                    row[3 + t] = log.RLLValues.LastOrDefault(v => v.startingTimeSlice <= t).attributeValue ?? (object)DBNull.Value;
            }
            table.Rows.Add(row);
        }

        public IAppCommandTarget App { get; set; }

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

        public void UpdateWindowDressing()
        {
            if (WinProxy == null) return;
            string traced = _variable == null ? "All Variables" : _variable.Parent?.Name + "." + _variable.Name;
            WinProxy.SetCaption($"{Text}: Causal Tracing of {traced}");
            WinProxy.SetTabText(Text);
        }

        public bool Equals(IDockableControl panel)
        {
            // Matches on the same run, the same traced variable (or all variables in both) and the
            // same entity id; selectedEntities is not compared.
            return panel is CausalTracingTableViewControl other && other._result.Equals(_result) && Equals(other._variable, _variable) && other._entityId == _entityId;
        }
    }
}
