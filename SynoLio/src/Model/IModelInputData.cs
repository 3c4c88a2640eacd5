using System;
using System.Collections.Generic;
using SynoLio.ModelInput;

namespace SynoLio.Model
{
    /// <summary>
    /// Input records of a run (entity initialization data), by entity type and by input time.
    /// </summary>
    public interface IModelInputData
    {
        bool IsNotGuiData { get; set; }
        Dictionary<string, FastInputEntityType> MapEntitiesByEntityTypeName { get; }
        Dictionary<double, List<FastInputEntity>> MapEntitiesByTime { get; }
        Dictionary<DateTime, List<FastInputEntity>> MapEntitiesByCalendarTime { get; }
        double[] SortedKeysOfMapEntitiesByTime { get; set; }
        DateTime[] SortedKeysOfMapEntitiesByCalendarTime { get; set; }
        HashSet<string> SingularEntityTypes { get; }
    }
}
