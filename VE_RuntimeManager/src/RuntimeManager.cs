/*
 * Drives simulation runs. A singleton turns each enabled run configuration of an adapter into a
 * runtime task, runs the tasks in order and hands each ScenarioResult to the caller as it
 * finishes. CreateRunTasks builds tasks lazily, so the input and time-series data for one
 * configuration load only after the previous result has been consumed. Abort sets a shared flag
 * and stops the running task. The flag is checked between steps and ends the run with a
 * RuntimeAbortException. A second Run overload runs only the first enabled configuration, with
 * extra input data.
 */
using System.Runtime.ExceptionServices;
using VentityGlobals;
using GarveRo;
using GarveRo.Adapter;
using SynoLio;
using SynoLio.Model;
using SynoLio.Results;
using SynoLio.Utils;
using VE_RuntimeManager.VE_ModelBuilder;
using VenUtils;
using Microsoft.Win32;

namespace VE_RuntimeManager
{
    public class RuntimeManager
    {
        /// <summary>
        /// Single shared instance; the constructor is private, so the abort flag and current task
        /// are process-wide and the static task builders read Instance._abort.
        /// </summary>
        public static RuntimeManager Instance = new RuntimeManager();
        private bool _abort;

        public bool IsAbort => _abort;

        /// <summary>
        /// Static and only replaced when a non-null app is passed, so a later Run without an app
        /// keeps notifying the last app given.
        /// </summary>
        private static IRuntimeAccessibleApp? App { get; set; }
        /// <summary>
        /// Set only while a task's Init and Run are in progress, so Abort can reach that task; null
        /// between tasks.
        /// </summary>
        private RuntimeTaskBase? _currentTask;

        private RuntimeManager()
        {
            _abort = false;
        }

        public void InitializeAbortFlag()
        {
            _abort = false;
        }

        /// <summary>
        /// Iterator method: nothing here, including the flag reset and the app setup, executes
        /// until the caller starts enumerating, and each task is created, run and reported only
        /// when the next result is requested.
        /// </summary>
        public IEnumerable<ScenarioResult> Run(RuntimeContext runtimeContext, IRuntimeAdapter irta, IRuntimeAccessibleApp? app = null)
        {
            _abort = false;
            if (app != null)
            {
                App = app;
                // Copied into the context before CreateRunTasks is enumerated, so every task built
                // below sees the app's overwrite setting and storage path.
                runtimeContext.IsOverWriteResults = app.ShouldOverWriteResults();
                runtimeContext.StorageDirPath = app.GetModelStorageDirPath();
            }
            foreach (var task in CreateRunTasks(runtimeContext, irta))
            {
                if (_abort)
                {
                    throw new RuntimeAbortException();
                }
                _currentTask = task;
                task.Init();
                if (_abort)
                {
                    throw new RuntimeAbortException();
                }
                App?.RuntimeTaskCreated(task);
                ScenarioResult? scenarioResult = null;
                Exception? exception = null;
                try
                {
                    // A failure is held rather than left to propagate, so the finally block can
                    // still clear the current task and report the task as finished with a null
                    // result.
                    scenarioResult = task.Run(runtimeContext, App);
                }
                catch (Exception e)
                {
                    exception = e;
                }
                finally
                {
                    _currentTask = null;
                    task.Completed = true;
                    App?.RuntimeTaskFinished(task, scenarioResult);
                }
                if (exception != null)
                {
                    // Rethrows the held exception with its original stack trace, after the app has
                    // already been told the task finished.
                    ExceptionDispatchInfo.Capture(exception).Throw();
                }
                // Stored on the adapter before yielding, so the latest result is available there
                // even if the caller stops enumerating.
                irta.LastMemTabularResults = scenarioResult;
                // The null-forgiving operator only silences the compiler; if a task returns null,
                // null is yielded.
                yield return scenarioResult!;
                // Checked after the yield so an abort requested while the caller handled this
                // result stops before the next task is built.
                if (_abort)
                {
                    throw new RuntimeAbortException();
                }
            }
        }

        /// <summary>
        /// Runs just the first enabled configuration. Unlike the enumerating overload, a failure
        /// inside task.Run is swallowed and null is returned, and the app is passed straight to the
        /// task instead of through the static App. The abort flag is not reset here.
        /// </summary>
        public ScenarioResult? Run(RuntimeContext runtimeContext, IRuntimeAdapter irta, List<IModelInputData> parameterDataSets, IRuntimeAccessibleApp? app = null)
        {
            var task = CreateSingleRunTask(runtimeContext, irta);
            ScenarioResult? scenarioResult = null;
            if (task != null)
            {
                if (_abort)
                {
                    throw new RuntimeAbortException();
                }
                if (parameterDataSets != null)
                {
                    // Appended after CreateRunTask has loaded the configuration's own
                    // initialization data, so these sets follow it in TaskInputData.
                    task.TaskInputData.AddRange(parameterDataSets);
                }
                if (_abort)
                {
                    throw new RuntimeAbortException();
                }
                _currentTask = task;
                task.Init();
                if (_abort)
                {
                    throw new RuntimeAbortException();
                }
                Exception? exception = null;
                try
                {
                    scenarioResult = task.Run(runtimeContext, app);
                }
                catch (Exception e)
                {
                    exception = e;
                }
                finally
                {
                    _currentTask = null;
                }
                // Checked before the exception test, so an abort wins over a failure and throws
                // instead of returning null.
                if (_abort)
                {
                    throw new RuntimeAbortException();
                }
                if (exception != null)
                {
                    return null;
                }
            }
            return scenarioResult;
        }

        public void Abort()
        {
            _abort = true;
            // Disables the running task's adapter before asking the task itself to stop.
            if (_currentTask is { } task) task.Adapter.IsEnabled = false;
            _currentTask?.Abort();
        }

        /// <summary>
        /// Lazily yields one task per enabled configuration, in RunConfigs order. Each distinct
        /// combination of time-series files gets a number in order of first appearance, and
        /// configurations using the same files share it. Example: configs using files {f1}, {f2},
        /// {f1}, then none get counts 0, 1, 0, 0; the last keeps the previous value because it has
        /// no files.
        /// </summary>
        internal static IEnumerable<RuntimeTaskBase> CreateRunTasks(RuntimeContext runtimeContext, IRuntimeAdapter adapter)
        {
            // Iterate over the RunConfigs
            int timeSeriesDataChangeCount = 0;
            int dataChangeCounter = 0;
            Dictionary<string, int> mapTimeSeriesDataIdChangeCounter = new Dictionary<string, int>();
            bool firstRunDone = false;
            foreach (var runConfig in adapter.RunConfigs)
            {
                if (runConfig.Enabled)
                {
                    if (Instance._abort)
                    {
                        throw new RuntimeAbortException();
                    }
                    // Find the changes in Time Series Data
                    List<string> dataGuids = GetFileIdListOfData(runConfig.TimeSeriesData);
                    if (dataGuids.Count > 0)
                    {
                        string dataKey = StringUtils.CreateGuid(string.Join("|", dataGuids.ToArray()));
                        if (!mapTimeSeriesDataIdChangeCounter.ContainsKey(dataKey))
                        {
                            mapTimeSeriesDataIdChangeCounter.Add(dataKey, dataChangeCounter);
                            // Post-increment: the task gets the current counter value and the
                            // counter moves on to the next free number.
                            timeSeriesDataChangeCount = dataChangeCounter++;
                        }
                        else
                        {
                            timeSeriesDataChangeCount = mapTimeSeriesDataIdChangeCounter[dataKey];
                        }
                    }
                    if (Instance._abort)
                    {
                        throw new RuntimeAbortException();
                    }
                    var modelRunConfig = runConfig as ModelRunConfig;
                    // Only the first enabled configuration is built as the base run, since
                    // firstRunDone is set after it.
                    var task = CreateRunTask(runtimeContext, adapter, modelRunConfig!, !firstRunDone);
                    task.TimeSeriesDataChangeCount = timeSeriesDataChangeCount;
                    firstRunDone = true;
                    yield return task;
                }
            }
        }

        /// <summary>
        /// Builds a task for the first enabled configuration only, always as a base run. The map
        /// starts empty and the method returns on that first configuration, so
        /// TimeSeriesDataChangeCount stays 0. Returns null when no configuration is enabled.
        /// </summary>
        internal static RuntimeTaskBase? CreateSingleRunTask(RuntimeContext runtimeContext, IRuntimeAdapter adapter)
        {
            int timeSeriesDataChangeCount = 0;
            int dataChangeCounter = 0;
            Dictionary<string, int> mapTimeSeriesDataIdChangeCounter = new Dictionary<string, int>();
            foreach (var runConfig in adapter.RunConfigs)
            {
                if (runConfig.Enabled)
                {
                    // Find the changes in Time Series Data
                    List<string> dataGuids = GetFileIdListOfData(runConfig.TimeSeriesData);
                    if (dataGuids.Count > 0)
                    {
                        string dataKey = StringUtils.CreateGuid(string.Join("|", dataGuids.ToArray()));
                        if (!mapTimeSeriesDataIdChangeCounter.ContainsKey(dataKey))
                        {
                            mapTimeSeriesDataIdChangeCounter.Add(dataKey, dataChangeCounter);
                        }
                        else
                        {
                            timeSeriesDataChangeCount = mapTimeSeriesDataIdChangeCounter[dataKey];
                        }
                    }
                    var modelRunConfig = runConfig as ModelRunConfig;
                    var task = CreateRunTask(runtimeContext, adapter, modelRunConfig!, true);
                    task.TimeSeriesDataChangeCount = timeSeriesDataChangeCount;
                    return task;
                }
            }
            return null;
        }

        /// <summary>
        /// Loads one configuration's data and wraps it in the task type its analysis calls for. The
        /// construction timestamps bracket all of this loading.
        /// </summary>
        private static RuntimeTaskBase CreateRunTask(RuntimeContext runtimeContext, IRuntimeAdapter adapter, ModelRunConfig modelRunConfig, bool baseRun)
        {
            if (Instance._abort)
            {
                throw new RuntimeAbortException();
            }
            DateTime constructionBegan = DateTime.Now;
            // The index tables are copied from the adapter only while unset, so the first task
            // fills them and later tasks reuse them; the key attribute names below are replaced on
            // every call.
            if (runtimeContext.AttributeIndexesByEntityType == null)
            {
                runtimeContext.AttributeIndexesByEntityType = adapter.AttributeIndexesByEntityType;
            }
            if (runtimeContext.VariableIndexesByEntityType == null)
            {
                runtimeContext.VariableIndexesByEntityType = adapter.VariableIndexesByEntityType;
            }
            if (runtimeContext.EntityTypeIndexes == null)
            {
                runtimeContext.EntityTypeIndexes = adapter.EntityTypeIndexes;
            }
            if (runtimeContext.TableFunctionsByEntityType == null)
            {
                runtimeContext.TableFunctionsByEntityType = adapter.TableFunctionIndexesByEntityType;
            }

            runtimeContext.KeyAttributesByEntityType = adapter.KeyAttributeNamesByEntityType;
            // Load any Entity Initialization Data (we need to do this here for any GUI overrides to get the Process Map...)
            var inputData = FastDataManager.LoadEntityInitializationData(runtimeContext, adapter, modelRunConfig);

            // Load any of the Time Series Data
            var timeSeriesData = FastDataManager.LoadTimeSeriesData(runtimeContext, adapter, modelRunConfig);
            if (Instance._abort)
            {
                throw new RuntimeAbortException();
            }
            (runtimeContext.MyModelInputDataManager as VE_RuntimeManager.ModelInput.ModelInputDataManager).MyInputDataFromGuiManager.CheckForInputDataFromGui(runtimeContext, inputData, adapter, baseRun,modelRunConfig.Name);
            RuntimeTaskBase runtimeTask;
            // Optimization is tested before sensitivity; any other analysis, including none, gets
            // a plain RuntimeTask.
            if (modelRunConfig.Analysis is IModelOptimizationConfig)
            {
                runtimeTask = new RuntimeTaskOptimization(runtimeContext, modelRunConfig);
            }
            else if (modelRunConfig.Analysis is IModelSensitivityConfig)
            {
                runtimeTask = new RuntimeTaskSensitivity(modelRunConfig);
            }
            else
            {
                runtimeTask = new RuntimeTask(modelRunConfig);
            }

            runtimeTask.TaskInputData = inputData;
            runtimeTask.TimeSeriesData = timeSeriesData;
            runtimeTask.Adapter = adapter;
            runtimeTask.Name = modelRunConfig.Name;

            runtimeTask.ConstructionBegan = constructionBegan;
            runtimeTask.ConstructionCompleted = DateTime.Now;
            return runtimeTask;
        }

        /// <summary>
        /// Compares two node lists by their file ids in order; a different count or any differing
        /// position counts as a change.
        /// </summary>
        private static bool IsDataChange(List<IModelDataNode> previousData, List<IModelDataNode> currentData)
        {
            var prevDataGuids = GetFileIdListOfData(previousData);
            var currentDataGuids = GetFileIdListOfData(currentData);
            if (prevDataGuids.Count != currentDataGuids.Count)
            {
                return true;
            }
            for (int i = 0; i < prevDataGuids.Count; i++)
            {
                if (!prevDataGuids[i].Equals(currentDataGuids[i]))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Collects file ids in node order: a file node adds its own id, a data set adds the ids of
        /// its non-null files, and any other node kind is skipped. An empty input gives an empty
        /// list.
        /// </summary>
        private static List<string> GetFileIdListOfData(List<IModelDataNode> data)
        {
            var outData = new UniqueItemsList<string>();
            foreach (var item in data)
            {
                if (item is IModelDataSetFile)
                {
                    var file = item as IModelDataSetFile;
                    outData.Add(file.UniqueID);
                }
                else if (item is IModelDataSet)
                {
                    var set = item as IModelDataSet;
                    foreach (var file in set.Files)
                    {
                        if (file is not null)
                        {
                            outData.Add(file.UniqueID);
                        }
                    }
                }
            }
            return outData;
        }

        /// <summary>
        /// Reads the Release value under the 32-bit view of the local machine registry key. It
        /// returns true only when that value parses as an integer at or above the threshold. A
        /// missing key, a missing value or an unparsable value all give false.
        /// </summary>
        public static bool Is47Framework()
        {
            bool Framework47Installed = false;
            string subkey = @"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full\";
            using (RegistryKey ndpKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).OpenSubKey(subkey))
            {
                if (ndpKey != null && ndpKey.GetValue("Release") != null)
                {
                    int releaseVersion = 0;

                    int.TryParse(ndpKey.GetValue("Release").ToString(), out releaseVersion);

                    if (releaseVersion >= 460798)
                    {
                        Framework47Installed = true;
                    }
                }
            }
            return Framework47Installed;
        }
    }
}
