using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using SynoLio.Model;

namespace SynoLio.ModelInput
{
    /// <summary>
    /// Variable values given by entity type, entity and variable name, made into the input data of
    /// a run. A later value for the same variable replaces an earlier one.
    /// </summary>
    public class ParameterSet
    {
        private readonly List<Tuple<string, string, string, double>> _parameters = new List<Tuple<string, string, string, double>>();

        public void AddParameter(string entityType, string entity, string variable, double value)
        {
            _parameters.Add(Tuple.Create(entityType, entity, variable, value));
        }

        /// <summary>
        /// One record per entity at time 0, as the program's sliders give values; an empty entity
        /// name stands for the entity type (a singular type's one entity).
        /// </summary>
        public IModelInputData CreateModelInputData(RuntimeContext runtimeContext)
        {
            var data = new ModelInputData(runtimeContext);
            foreach (var p in _parameters)
            {
                var keys = new Dictionary<string, string> { { "", string.IsNullOrEmpty(p.Item2) ? p.Item1 : p.Item2 } };
                var entity = data.CreateNewFastEntityRecord(runtimeContext, 0, null, keys, p.Item1, 0);
                data.AssignFieldValueToFastEntity(runtimeContext, entity, p.Item3, p.Item4.ToString("R", CultureInfo.InvariantCulture));
            }
            data.SortedKeysOfMapEntitiesByTime = data.MapEntitiesByTime.Keys.OrderBy(t => t).ToArray();
            data.SortedKeysOfMapEntitiesByCalendarTime = data.MapEntitiesByCalendarTime.Keys.OrderBy(t => t).ToArray();
            return data;
        }
    }
}
