using System;
using System.Collections.Generic;
using System.Linq;
using SynoLio.Model;
using SynoLio.Naming;

namespace SynoLio.Results
{
    /// <summary>
    /// The outcome of one run: when and how it ran, its errors, and the saved values of all its
    /// entities (ModelData).
    /// </summary>
    [Serializable]
    public class ScenarioResult
    {
        public ScenarioResult()
        {
        }

        public ScenarioResult(IRuntimeModel runtimeModel)
        {
            var model = (RuntimeModel)runtimeModel;
            ModelName = model.ModelName;
            Username = model.UserName;
            RanSuccessfully = model.CompletedSuccessfully;
            ModelErrors = model.ModelErrors.Select(e => e.ErrorDescription).ToArray();
            ModelWarnings = model.ModelWarnings.Select(e => e.ErrorDescription).ToArray();
            IsRelativeTime = model.IsRelativeTime;
            RelativeStartTime = model.RelativeStartTime;
            RelativeEndTime = model.RTModel_FinalTime;
            CalendarStartTime = model.StartTime;
            CalendarEndTime = model.EndTime;
            CalendarTimeStep = model.TimeStep;
            ModelData = new PM_ModelData(model);
            ActionLog = model.ActionLog;
        }

        public string UniqueID { get; set; }
        public string ScenarioName { get; set; }
        public string ModelName { get; set; }
        public string Username { get; set; }
        public string Filepath { get; set; }
        public string Summary { get; set; }
        public bool RanSuccessfully { get; set; }
        public string[] ModelErrors { get; set; } = new string[0];
        public string[] ModelWarnings { get; set; } = new string[0];

        public bool IsRelativeTime { get; set; }
        public double RelativeStartTime { get; set; }
        public double RelativeEndTime { get; set; }
        public DateTime CalendarStartTime { get; set; }
        public DateTime CalendarEndTime { get; set; }
        public TimeSpan CalendarTimeStep { get; set; }
        public TimeSpan RunDuration { get; set; }
        public DateTime CompletedAt { get; set; }
        public DateTime ScenarioConstructionBegan { get; set; }
        public DateTime ScenarioConstructionCompleted { get; set; }
        public DateTime ScenarioExecutionBegan { get; set; }
        public DateTime ScenarioExecutionCompleted { get; set; }

        public PM_ModelData ModelData { get; set; }
        public System.Data.DataTable ActionLog { get; set; }
        public ScenarioResultsDataSet DataReport => new ScenarioResultsDataSet(this);

        /// <summary>
        /// Not saved with the result: the sensitivity report keeps its records in its own file.
        /// </summary>
        [field: NonSerialized]
        public RuntimeTaskReportSensitivity SensitivityReport { get; set; }

        /// <summary>
        /// Whether these results hold values of the item: an entity type's, or a variable's or
        /// attribute's among the saved names of its entity type.
        /// </summary>
        public bool Contains(IModelTreeNode item) =>
            ModelData != null && (ModelData.EntityTypes.ContainsKey(item.Name)
                || item.Parent != null && ModelData.EntityTypes.TryGetValue(item.Parent.Name, out var typeData)
                   && (typeData.VariableNames.Contains(item.Name) || typeData.AttributeNames.Contains(item.Name)));

        /// <summary>
        /// The same run: equal ids.
        /// </summary>
        public bool Equals(ScenarioResult other) => other != null && UniqueID == other.UniqueID;
    }

    /// <summary>
    /// Post Mortem data of a run: the entity types with their entities' saved values, and the
    /// time of each time slice.
    /// </summary>
    [Serializable]
    public class PM_ModelData
    {
        public PM_ModelData(RuntimeModel model)
        {
            IsRelativeTime = model.IsRelativeTime;
            TimeStamp = model.TimeStamps;
            TimeSlices = model.TimeSliceDates;
            foreach (var info in model.Globals.EntityTypes.Where(t => !t.IsCollection && !t.IsAction))
            {
                var typeData = new PM_EntityTypeData(info.EntityTypeName, info.AttributeNames, info.SavedVariableNames) { HistoryTypes = info.HistoryTypes };
                typeData.GetSavedDataHistoryTypes();
                foreach (var entity in model.EntitiesByType[info.Index])
                    typeData.AddEntity(entity, model.MyRuntimeContext.RuntimeUIDManager);
                EntityTypes.Add(info.EntityTypeName, typeData);
            }
        }

        public Dictionary<string, PM_EntityTypeData> EntityTypes { get; } = new Dictionary<string, PM_EntityTypeData>(StringComparer.OrdinalIgnoreCase);
        public string[] EntityTypeNames => EntityTypes.Keys.ToArray();
        public bool IsRelativeTime { get; set; }
        public double[] TimeStamp { get; set; }
        public DateTime[] TimeSlices { get; set; }
        public bool ScenarioIsVisible { get; set; } = true;
        public int TotalEntities => EntityTypes.Values.Sum(t => t.Entities.Length);

        /// <summary>The entity type's data by its name or by its runtime name ("Delivery Truck" or "delivery_truck").</summary>
        public PM_EntityTypeData GetEntityTypeData(string entityTypeName)
        {
            EntityTypes.TryGetValue(entityTypeName, out var typeData);
            return typeData ?? EntityTypes.Values.FirstOrDefault(t => t.EntityTypeName.FromUserInputForm(false) == entityTypeName.FromUserInputForm(false));
        }

        /// <summary>
        /// Shows or hides this run's data as the criteria say: the run itself when args name its
        /// scenario, else each entity, which is shown when every attribute took a tracked value.
        /// </summary>
        public void ApplyCriteria(DataVisibilityCriteria criteria, VisibilityCriteriaChangedEventArgs args)
        {
            if (args is Scenario_VisibilityCriteriaChangedEventArgs scenarioArgs)
            {
                ScenarioIsVisible = criteria.IsScenarioTracked(scenarioArgs.ScenarioName);
                return;
            }
            foreach (var type in EntityTypes.Values)
            {
                foreach (var entity in type.Entities)
                {
                    entity.IsSelected = Enumerable.Range(0, type.NumberOfAttributes).All(i =>
                        entity.AttrValueLogs?[i].Values.DefaultIfEmpty(string.Empty).Any(v => criteria.AreDataTracked(type.EntityTypeName, type.AttributeNames[i], v)) ?? true);
                }
            }
        }
    }
}
