using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace SynoLio.Results
{
    /// <summary>
    /// The tables a run's result is shown in: a report per entity type with entities, the action
    /// log, and the pivot table of all saved values.
    /// </summary>
    public class ScenarioResultsDataSet
    {
        private readonly ScenarioResult m_result;

        public ScenarioResultsDataSet(ScenarioResult result)
        {
            m_result = result;
        }

        public IEnumerable<string> StandardReportNames =>
            m_result.ModelData?.EntityTypes.Values.Where(t => t.Entities.Any()).Select(t => t.EntityTypeName) ?? Enumerable.Empty<string>();

        public DataTable GetActionLogDataTable() => m_result.ActionLog;

        public Task<VE_PivotDataTable> GetPivotTable() => Task.Run(() => new VE_PivotDataTable(m_result));
    }

    /// <summary>
    /// Every saved value of a run as a row: DateTime, EntityType, EntityName, FieldType
    /// (Variable or Attribute), FieldName and FieldValue as text, over each entity's active
    /// time slices.
    /// </summary>
    public class VE_PivotDataTable : DataTable
    {
        public VE_PivotDataTable(ScenarioResult result)
        {
            Columns.Add("DateTime", typeof(DateTime));
            Columns.Add("EntityType", typeof(string));
            Columns.Add("EntityName", typeof(string));
            Columns.Add("FieldType", typeof(string));
            Columns.Add("FieldName", typeof(string));
            Columns.Add("FieldValue", typeof(string));
            var dates = result.ModelData.TimeSlices;
            foreach (var type in result.ModelData.EntityTypes.Values)
            {
                foreach (var entity in type.Entities)
                {
                    for (var v = 0; v < type.VariableNames.Length; v++)
                    {
                        var values = entity.VariableValues(v);
                        for (var t = entity.ActiveStart; values != null && t <= entity.ActiveEnd && t < dates.Length; t++)
                            Rows.Add(dates[t], type.EntityTypeName, entity.UniqueName, "Variable", type.VariableNames[v], values[t].ToString(System.Globalization.CultureInfo.InvariantCulture));
                    }
                    for (var a = 0; a < type.AttributeNames.Length && entity.AttrValueLogs != null; a++)
                    {
                        foreach (var change in entity.AttrValueLogs[a].RLLValues)
                            Rows.Add(dates[change.startingTimeSlice], type.EntityTypeName, entity.UniqueName, "Attribute", type.AttributeNames[a], change.attributeValue);
                    }
                }
            }
        }
    }
}
