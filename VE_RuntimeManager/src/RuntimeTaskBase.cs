/*
 * Common state for all runtime task kinds. The manager fills in the input data, adapter, name,
 * construction times and data change count after construction. Subclasses supply Run, Init and
 * Abort and record the model and execution times. Each instance gets a fresh Guid and remembers
 * the Guid of the run configuration it came from.
 */
using SynoLio;
using SynoLio.Model;
using SynoLio.Results;
using GarveRo.Adapter;

namespace VE_RuntimeManager
{
    public abstract class RuntimeTaskBase : IRuntimeTaskBase
    {
        public abstract ScenarioResult? Run(RuntimeContext runtimeContext,IRuntimeAccessibleApp? app = null);

        public abstract void Init();

        public abstract void Abort();

        public string Name { get; set; }
        public string Guid { get; protected set; }
        public string RunConfigGuid { get; set; }
        public IRuntimeModel? Model { get; set; }
        public DateTime ConstructionBegan { get; set; }
        public DateTime ConstructionCompleted { get; set; }
        public DateTime ExecutionBegan { get; set; }
        public DateTime ExecutionCompleted { get; set; }
        public IModelRunConfig ActiveRunConfig { get; set; }
        public bool Completed { get; set; }
        public bool HadErrors { get; set; }
        public List<IModelInputData> TaskInputData { get; set; }
        public List<IModelTimeSeriesData> TimeSeriesData { get; set; }

        // This is needed to TimeTravel when new input data is applied
        public List<int> DataTimeSlices { get; set; }
        public List<Dictionary<int, List<DateTime>>> MapDataTimeSlicesToCalendarTimeKeys { get; set; }
        public List<Dictionary<int, List<double>>> MapDataTimeSlicesToRelativeTimeKeys { get; set; }

        /// <summary>
        /// Tasks whose configurations use the same set of time-series files are given the same
        /// value by the manager.
        /// </summary>
        public int TimeSeriesDataChangeCount { get; set; }

        public TimeControl TimeControl { get; set; }

        public IRuntimeAdapter Adapter { get; set; }

        protected RuntimeTaskBase(IModelRunConfig modelRunConfig)
        {
            Guid = System.Guid.NewGuid().ToString();
            RunConfigGuid = modelRunConfig.Guid;
        }
    }
}
