/*
 * Gathers a model run's input data from its run configuration, resolving each entry through the
 * runtime context's data managers. Initialization data sets that are default or list no files are
 * loaded whole by UniqueID. Each listed file is located, hashed and looked up in the manager's
 * fast initialization cache, so files with identical content reuse one loaded result. Both loaders
 * check the abort flag before each entry, and entries the managers cannot resolve are left out of
 * the returned lists.
 */
using System.Security.Cryptography;
using System.Text;
using SynoLio;
using SynoLio.Model;
using SynoLio.ModelInput;
using VE_RuntimeManager.ModelInput;
using VenUtils;
using GarveRo;
using GarveRo.Adapter;
using GarveRo.Serial;

namespace VE_RuntimeManager
{
    public class FastDataManager
    {
        public static List<IModelInputData> LoadEntityInitializationData(RuntimeContext runtimeContext, IRuntimeAdapter adapter, IModelRunConfig modelRunConfig)
        {
            // The context's manager is used only if it is a ModelInputDataManager; otherwise idm
            // is null and the null-conditional calls below yield null, so directly loaded entries
            // add nothing.
            var idm = runtimeContext.MyModelInputDataManager as ModelInputDataManager;
            var newModelIdsArray = new List<IModelInputData>();
            var fastInitializationDataSources = idm?.FastInitializationDataSources;

            // Entity Initialization Data
            foreach (var data in modelRunConfig.Data)
            {
                // Checked once per config entry, so an abort takes effect between entries and
                // stops the load with RuntimeAbortException.
                if (RuntimeManager.Instance.IsAbort) throw new RuntimeAbortException();
                
                // Entity Initialization Data 
                if (data is IModelDataSet mds)
                {
                    // Data collected from switchboard
                    if (data is DefaultModelDataSet || mds.Files.Count == 0)
                    {
                        // Default data sets and sets with no files are fetched as a whole by the
                        // set's UniqueID instead of file by file.
                        IModelInputData newModelInputData = idm?.GetModelInputData(runtimeContext, mds.UniqueID, adapter);
                        if (newModelInputData != null)
                        {
                            newModelInputData.IsNotGuiData = true;
                            newModelIdsArray.Add(newModelInputData);
                        }

                        continue;
                    }

                    // Otherwise each file of the set is handled on its own, and each may add one
                    // entry.
                    foreach (IModelDataSetFile modelDataSetFile in mds.Files)
                    {
                        HandleInitializationData(runtimeContext, adapter, modelDataSetFile, idm, newModelIdsArray, fastInitializationDataSources);
                    }

                    continue;
                }

                // Entity Initialization Data that is stored in a file. DataSource might be a file or a database
                if (data is IModelDataSetFile modelDataSetFile2)
                {
                    // A bare file entry in the config is handled the same way as a file inside a
                    // data set.
                    HandleInitializationData(runtimeContext, adapter, modelDataSetFile2, idm, newModelIdsArray, fastInitializationDataSources);
                }
            }

            return newModelIdsArray;
        }

        private static void HandleInitializationData(RuntimeContext runtimeContext, IRuntimeAdapter adapter, IModelDataSetFile modelDataSetFile, ModelInputDataManager modelInputDataManager, List<IModelInputData> modelInputDataList, 
            Dictionary<string, FastInitializationDataSource> fastInitializationDataSources)
        {
            HandleDataSource(modelDataSetFile, runtimeContext, adapter, modelInputDataManager, modelInputDataList, fastInitializationDataSources);
        }

        private static void HandleDataSource(IModelDataSetFile modelDataSetFile,
                                             RuntimeContext   runtimeContext,
                                             IRuntimeAdapter  adapter,
                                             ModelInputDataManager modelInputDataManager,
                                             List<IModelInputData>                     modelInputDataList,
                                             Dictionary<string, FastInitializationDataSource>   fastInitializationDataSources)
        {
            var newFIDS = new FastInitializationDataSource();

            // A name with an extension is taken relative to the storage directory, e.g.
            // "plants.csv" gives StorageDirPath\plants.csv; a bare name such as "Plants" maps to
            // StorageDirPath\.\<DATA_DIRNAME>\Plants.xml.
            var filePath = Path.HasExtension(modelDataSetFile.Name) ? Path.Combine(runtimeContext.StorageDirPath, modelDataSetFile.Name) : Path.Combine(runtimeContext.StorageDirPath, @".\" + ModelSerializer.DATA_DIRNAME, modelDataSetFile.Name + ".xml");
            // A bare name whose data-directory XML is missing falls back to the StaticEntities
            // folder; a name with an extension gets no fallback.
            if (!Path.HasExtension(modelDataSetFile.Name) && !File.Exists(filePath))
                filePath = Path.Combine(runtimeContext.StorageDirPath, @".\StaticEntities", modelDataSetFile.Name + ".xml");

            // The content hash is the cache key, so identical files under different names share
            // one entry, and an edited file misses the cache.
            var fileHash = FileUtils.GetXxHash(filePath);
            newFIDS.FileHash = fileHash;
            newFIDS.InitializationDataFile = modelDataSetFile;

            Directory.CreateDirectory(Path.Combine(runtimeContext.StorageDirPath, @".\" + ModelSerializer.DATA_DIRNAME));


            // Select appropriate FastInitializationDataSource
            if (fastInitializationDataSources.ContainsKey(fileHash))
            {
                // On a hit the freshly built entry, with its FileHash and InitializationDataFile,
                // is discarded, and the cached data is reused even if it was loaded for another
                // UniqueID.
                newFIDS = fastInitializationDataSources[fileHash];
            }
            else
            {
                // On a miss the data is loaded by the file's UniqueID. The entry is cached even
                // when the result is null, so later files with the same hash also add nothing.
                newFIDS.EntityInitializationData = modelInputDataManager?.GetModelInputData(runtimeContext, modelDataSetFile.UniqueID, adapter);
                if (newFIDS.EntityInitializationData != null) newFIDS.EntityInitializationData.IsNotGuiData = true;

                if (!fastInitializationDataSources.ContainsKey(fileHash))
                {
                    fastInitializationDataSources.Add(fileHash, newFIDS);
                }
            }

            if (newFIDS.EntityInitializationData != null)
            {
                // Files sharing one hash add the same data object to the list once per file.
                modelInputDataList.Add(newFIDS.EntityInitializationData);
            }
        }

        /// <summary>
        /// Method to load dynamic (time series) data in the model run
        /// </summary>
        /// <param name="runtimeContext"></param>
        /// <param name="adapter"></param>
        /// <param name="modelRunConfig"></param>
        /// <returns></returns>
        public static List<IModelTimeSeriesData> LoadTimeSeriesData(RuntimeContext        runtimeContext,
                                                                    IRuntimeAdapter       adapter,
                                                                    ModelRunConfig modelRunConfig)
        {
            // As with initialization data, a manager of another type leaves tsdm null and every
            // entry is dropped.
            var tsdm = runtimeContext.MyModelTimeSeriesDataManager as ModelTimeSeriesDataManager;

            var newModelIdsArray = new List<IModelTimeSeriesData>();
            var fastTimeSeriesDataSources = tsdm?.FastTimeSeriesDataSources;

            foreach (var data in modelRunConfig.TimeSeriesData)
            {
                if (RuntimeManager.Instance.IsAbort) throw new RuntimeAbortException();
                // Each config entry is resolved by its UniqueID, with the run config passed along;
                // a null result is skipped and does not fail the load.
                IModelTimeSeriesData newModelTimeSeriesData = tsdm?.GetModelTimeSeriesData(runtimeContext,
                                                                                            data.UniqueID,
                                                                                            adapter,
                                                                                            modelRunConfig);
                if (newModelTimeSeriesData != null) newModelIdsArray.Add(newModelTimeSeriesData);
            }

            return newModelIdsArray;
        }

        /// <summary>
        /// Joins the start, end, timestep and unit of time with '|', e.g. initial 0, final 100,
        /// timestep 1 in months gives "0|100|1|Month".
        /// </summary>
        public static string GetTimeControlHash(IModelRunConfig modelRunConfig)
        {
            var sb = new StringBuilder();
            // Calendar runs key on calendar start and end times and other runs on the numeric
            // ones, so switching the time mode changes the key.
            if (modelRunConfig.UsingCalendarTime)
            {
                sb.Append(StringUtils.DateTimeToAsciiNumericString(modelRunConfig.InitialCalendarTime)).Append('|');
                sb.Append(StringUtils.DateTimeToAsciiNumericString(modelRunConfig.FinalCalendarTime)).Append('|');
            }
            else
            {
                sb.Append(modelRunConfig.InitialTime).Append('|');
                sb.Append(modelRunConfig.FinalTime).Append('|');
            }
            sb.Append(modelRunConfig.Timestep).Append('|').Append(modelRunConfig.UnitOfTime);
            return sb.ToString();
        }
    }

    
}
