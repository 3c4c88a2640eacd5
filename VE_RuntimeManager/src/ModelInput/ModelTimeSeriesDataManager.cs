/*
 * Registers scenario data sources by their model data-set unique ID and builds model time-series
 * data from them on demand, keeping every built result in a process-wide cache.
 * GetModelTimeSeriesData builds the data for an ID the first time it is asked for under a given
 * time-control setting. It runs each data source's loader into a fresh ModelTimeSeriesData, then
 * computes interpolated values. The result is cached under a key that joins the time-control hash
 * and the ID. Registering an ID again drops its cached builds, and ClearData empties both
 * dictionaries.
 */
using System.Collections.Generic;
using System.Linq;
using SynoLio;
using SynoLio.ModelInput;
using GarveRo.Adapter;
using GarveRo.DataSetFiles;
using GarveRo.TimeSeriesData;

namespace VE_RuntimeManager.ModelInput
{
    public class ModelTimeSeriesDataManager : IModelTimeSeriesDataManager
    {
        private static ModelTimeSeriesDataManager _instance;
        /// <summary>
        /// Created on first access and shared from then on.
        /// </summary>
        public static ModelTimeSeriesDataManager Instance => _instance ?? (_instance = new ModelTimeSeriesDataManager());

        #region Variables

        /// <summary>
        /// Keyed by unique ID; registering the same ID again replaces the earlier source.
        /// </summary>
        private Dictionary<string, SingleScenarioDataSource> _scenarioDataSources = new Dictionary<string, SingleScenarioDataSource>();
        /// <summary>
        /// Keys have the form "&lt;time-control hash&gt;|&lt;unique ID&gt;", so one source can hold
        /// separate built entries for different run configurations.
        /// </summary>
        private Dictionary<string, ModelTimeSeriesData> _modelTimeSeriesDataList = new Dictionary<string, ModelTimeSeriesData>();
        public Dictionary<string, FastTimeSeriesDataSource> FastTimeSeriesDataSources { get; set; } = new Dictionary<string, FastTimeSeriesDataSource>();

        public string StorageDirPath { get; set; }

        public static IModelRunConfig ModelRunConfig { get; set; }

        #endregion

        #region Methods

        public void AddData(SingleScenarioDataSource scenarioDataSource)
        {
            // Drops any built entry for this ID, under every time-control hash, before the new
            // source replaces the one with the same ID.
            foreach (var key in _modelTimeSeriesDataList.Keys.Where(k => k.EndsWith("|" + scenarioDataSource.ModelDataSetUniqueID)).ToList())
                _modelTimeSeriesDataList.Remove(key);
            _scenarioDataSources[scenarioDataSource.ModelDataSetUniqueID] = scenarioDataSource;
        }

        public IModelTimeSeriesData GetModelTimeSeriesData(RuntimeContext runtimeContext, string uid, IRuntimeAdapter runtimeAdapter, SynoLio.ModelRunConfig modelRunConfig)
        {
            // Example: a hash of "H1" and a uid of "A" give the key "H1|A"; a later config hashing
            // to "H2" builds and caches a new entry under "H2|A".
            var key = FastDataManager.GetTimeControlHash(modelRunConfig) + "|" + uid;

            if (_modelTimeSeriesDataList.ContainsKey(key))
            {
                return _modelTimeSeriesDataList[key];
            }

            // An ID that was never registered returns null, and nothing is built or cached.
            if (!_scenarioDataSources.ContainsKey(uid))
            {
                return null;
            }

            // Holds the configuration of the most recent build only; cache hits return before this
            // line and leave it unchanged.
            ModelRunConfig = modelRunConfig;

            var timeSeriesData = FromScenarioTimeSeriesDataSource(runtimeContext, _scenarioDataSources[uid], runtimeAdapter, modelRunConfig);
            _modelTimeSeriesDataList.Add(key, timeSeriesData);
            return timeSeriesData;
        }

        public static ModelTimeSeriesData FromScenarioTimeSeriesDataSource(RuntimeContext runtimeContext, IScenariosDataSource scenariosDataSource, IRuntimeAdapter runtimeAdapter, SynoLio.ModelRunConfig modelRunConfig)
        {
            var dataManager = new ModelTimeSeriesData(runtimeContext, modelRunConfig);
            // The adapter's index maps are assigned before any loader runs.
            dataManager.DataEntityTypeIndexes = runtimeAdapter.DataEntityTypeIndexes;
            dataManager.AttributeIndexesByEntityType = runtimeAdapter.AttributeIndexesByEntityType;
            dataManager.VariableIndexesByEntityType = runtimeAdapter.VariableIndexesByEntityType;

            foreach (var dataSource in scenariosDataSource.DataSources)
            {
                var loader = SingleScenarioDataSource.GetDataLoader(dataSource);
                // Loaders run in the order the sources appear in DataSources, each one writing
                // into the same dataManager.
                loader.Run(runtimeContext, dataManager, dataSource, runtimeAdapter, null); 
            }
            // Interpolation runs only after every loader has added its values.
            dataManager.CalculateInterpolatedValues(dataManager, runtimeContext, null);

            return dataManager;
        }

        public void ClearData()
        {
            _scenarioDataSources.Clear();
            _modelTimeSeriesDataList.Clear();
        }

        public void InitData(RuntimeContext runtimeContext, IEnumerable<IModelDataNode> timeSeriesDataSets, string storageDirPath, bool clearFirst = true)
        {
            if (clearFirst)
            {
                // When clearFirst is false, existing registrations stay in place, and incoming
                // sources with matching IDs replace them through AddData.
                _modelTimeSeriesDataList.Clear();
                _scenarioDataSources.Clear();
            }

            // Select is lazy, so each SingleScenarioDataSource is constructed only as the loop
            // reaches it.
            var list = timeSeriesDataSets.Select(ds => new SingleScenarioDataSource(runtimeContext, ds, storageDirPath));
            foreach(var ds in list)
            {
                AddData(ds);
            }

            // When none of the given data sets is a DefaultTimeSeriesDataSet, a default source
            // from CreateDefault is also registered.
            if (timeSeriesDataSets.OfType<DefaultTimeSeriesDataSet>().Count() == 0)
            {
                AddData(SingleScenarioDataSource.CreateDefault());
            }
        }
        #endregion
    }
}
