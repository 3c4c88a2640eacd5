/*
 * Runs a sensitivity analysis over a model. After validation, parameters are read from the
 * sensitivity settings and task input data, and outputs from the save list. Each parameter gets a
 * pool of sample values, and a loop then takes one value per parameter. For each set it builds
 * override input data, simulates a fresh runtime model, and writes that run's parameter values and
 * saved outputs to a binary or tidy CSV report. Init must run before Run, because SetupSamples and
 * HandleResults read the parameter and save-list arrays it fills. _currentIteration counts every
 * simulation and drives both the seeds and the stop test for random and LHS sampling.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MathNet.Numerics;
using MathNet.Numerics.Statistics;
using SynoLio;
using SynoLio.Entity;
using SynoLio.Model;
using SynoLio.ModelInput;
using SynoLio.Naming;
using SynoLio.Results;
using SynoLio.SensitivityExport;
using SynoLio.Utils;
using VE_RuntimeManager.VE_ModelBuilder;
using GarveRo;
using VenUtils;

namespace VE_RuntimeManager
{
    /// <summary>
    /// Overrides Init to build the parameter lists, Run to drive the sample loop and a final plain
    /// run, and Abort to stop both the running model and the loop.
    /// </summary>
    public class RuntimeTaskSensitivity : RuntimeTaskBase
    {
        #region Members

        /// <summary>
        /// Replaced by CheckBeforeRun at the start of Run, then added to by Terminate and the
        /// exception handler. UpdateErrorKeeper copies every entry to the model's error keeper.
        /// </summary>
        List<string> _errors;

        /// <summary>
        /// Collects a message for each sensitivity parameter that matched no input data. The final
        /// run's model warnings are appended before the list is published.
        /// </summary>
        readonly List<string> _warnings = new List<string>();

        /// <summary>
        /// Created on the first sample run and reused by every later sample run. It is a clone of
        /// the active config whose save list also holds each parameter variable.
        /// </summary>
        IModelRunConfig _sensRunConfig;

        /// <summary>
        /// Null when the active config's Analysis is not a sensitivity config. The constructor
        /// reads its Settings, so construction needs a sensitivity config.
        /// </summary>
        public IModelSensitivityConfig ActiveSensitivity => ActiveRunConfig.Analysis as IModelSensitivityConfig;
        /// <summary>
        /// Position j matches _samples[j] and the position in the record's parameter array.
        /// </summary>
        SensitivityParameterInfo[] _sensitivityParameters;

        /// <summary>
        /// Incremented once per Sim call, after being assigned to the model's Iteration. The first
        /// sample run is therefore 0 and the final plain run gets the number of sample runs.
        /// </summary>
        int _currentIteration;

        /// <summary>
        /// Found by the first model (iteration 0) and copied into every later model, so each run
        /// sees the same data time slices.
        /// </summary>
        List<int> _dataTimeSlices;
        List<Dictionary<int, List<DateTime>>> _mapDataTimeSlicesToCalendarTimeKeys;
        List<Dictionary<int, List<double>>> _mapDataTimeSlicesToRelativeTimeKeys;

        /// <summary>
        /// Collects file paths, the time axis and parameter and field metadata. It is attached to
        /// the returned result on success and on failure.
        /// </summary>
        public RuntimeTaskReportSensitivity Report;
        
        /// <summary>
        /// The model from the latest Sim call. HandleResults, GetValues and RanSuccessfully read
        /// it.
        /// </summary>
        public RuntimeModel CurrentRuntimeModel { get; set; }

        /// <summary>
        /// Position i matches saveEntities[i] in HandleResults.
        /// </summary>
        SensitivitySaveListInfo[] _saveListParameters;

        /// <summary>
        /// Overwritten by each factorial parameter in SetupSamples, so only the last one's size
        /// remains.
        /// </summary>
        int _simsize;
        /// <summary>
        /// One slot per parameter for the current run. Null means no override: CreateInputData
        /// skips the slot and HandleResults writes NaN.
        /// </summary>
        double?[] _samples;
        /// <summary>
        /// Checked at the top of each loop pass, so the loop stops after the run in progress
        /// returns.
        /// </summary>
        bool _abort;

        /// <summary>
        /// Override data of the latest sample. Run also passes it to the final plain run.
        /// </summary>
        IModelInputData _inputData;

        /// <summary>
        /// Fixed at construction. GetCurrentSeed derives every per-run seed from these.
        /// </summary>
        readonly int _initialSeed, _initialSensitivitySeed;

        #endregion

        #region Constructor

        /// <summary>
        /// The sensitivity config must already be the Analysis of modelRunConfig, since the seed
        /// lines read ActiveSensitivity.
        /// </summary>
        public RuntimeTaskSensitivity(IModelRunConfig modelRunConfig) : base(modelRunConfig)
        {
            Report = new RuntimeTaskReportSensitivity();

            ActiveRunConfig = modelRunConfig;

            // Base seed for each model's own random stream. It is offset per iteration unless
            // SameSeed is set.
            _initialSeed = VentityRandomServer.GetRandomServer(ActiveRunConfig.RandomSeed).InitialSeed;
            // Separate base seed for the server that draws and shuffles sample values, so sampling
            // does not share a stream with model noise.
            _initialSensitivitySeed = VentityRandomServer.GetRandomServer(ActiveSensitivity.Settings.Seed).InitialSeed;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns a failed result when validation fails or a RuntimeOptimizationException is
        /// raised. Otherwise it runs all samples and then one final run without the analysis, whose
        /// result carries the report and the merged warnings.
        /// </summary>
        public override ScenarioResult Run(RuntimeContext runtimeContext, IRuntimeAccessibleApp app = null)
        {
            ScenarioResult result;
            try
            {
                // Any entry here means no model is built, and Terminate produces the failed
                // result.
                _errors = CheckBeforeRun();
                if (_errors.Any())
                {
                    result = Terminate();
                }
                else
                {
                    result = SensitivityStart(runtimeContext);

                    MemoryUtils.ClearMemory();
                }
            }
            catch (RuntimeOptimizationException e)
            {
                // Only this exception type becomes an error result. Any other exception is marked
                // in HadErrors and rethrown to the caller.
                _errors.Add(e.Message);
                result = Terminate();
                HadErrors = true;
            }
            catch
            {
                HadErrors = true;
                throw;
            }
               
            // Success is judged only on the last model built. A failure in an earlier sample does
            // not block the final run.
            if (RanSuccessfully())
            {
                // Config is cloned with Analysis cleared. The last sample's input data, if any, is
                // still added, so that sample's overrides apply here too.
                var main = Sim(runtimeContext, _inputData, false);
                main.SensitivityReport = Report;

                // Final run warnings are appended after the parameter warnings, and the combined
                // list replaces the result's warnings.
                _warnings.AddRange(main.ModelWarnings);
                main.ModelWarnings = _warnings.ToArray();
                UpdateErrorKeeper();
                MemoryUtils.ClearMemory();
                return main;
            }

            // Failure path: errors and warnings still go to the error keeper before the report is
            // attached.
            UpdateErrorKeeper();

            // Save report even if errors have occurred
            result.SensitivityReport = Report;

            MemoryUtils.ClearMemory();
            return result;
        }

        /// <summary>
        /// Adds every error first, then every warning, each as a separate entry tagged with its
        /// status.
        /// </summary>
        private void UpdateErrorKeeper()
        {
            foreach (var error in _errors)
            {
                var vError = new VModelRuntimeError(VErrorStatus.Error, error, this);
                Adapter.ModelDefinition.ErrorKeeper.Add(vError);
            }
            foreach (var warning in _warnings)
            {
                var vError = new VModelRuntimeError(VErrorStatus.Warning, warning, this);
                Adapter.ModelDefinition.ErrorKeeper.Add(vError);
            }
        }

        /// <summary>
        /// False when no model was built or its error list is null. Otherwise it is true unless the
        /// model both aborted and reported errors.
        /// </summary>
        private bool RanSuccessfully()
        {
            return CurrentRuntimeModel?.ModelErrors != null && (!CurrentRuntimeModel.Aborted || !CurrentRuntimeModel.ModelErrors.Any());
        }

        /// <summary>
        /// Picks the output format and file, draws the sample pools, runs one simulation per sample
        /// set, closes the writers and returns the last Sim result. That result is null unless a
        /// run failed.
        /// </summary>
        private ScenarioResult SensitivityStart(RuntimeContext runtimeContext)
        {
            ScenarioResult fin = null;

            var isTidy = false;
            string fileName;
            // Example: name "Base" with a format starting "Binary" gives "Base.vsrp". Any other
            // format gives "Base.csv" and the tidy CSV path.
            if (ActiveRunConfig.SensitivityFileFormat.StartsWith("Binary"))
            {
                fileName = ActiveRunConfig.Name + ".vsrp";
            }
            else
            {
                isTidy = true;
                fileName = ActiveRunConfig.Name + ".csv";
            }

            // Ensure directory exists
            var dir = Path.Combine(runtimeContext.StorageDirPath, ActiveRunConfig.SensitivityFilePath);
            // CreateDirectory does nothing when the folder already exists.
            Directory.CreateDirectory(dir);

            // Overwrite previous data
            if (runtimeContext.IsOverWriteResults)
            {
                // With overwrite on, the fixed name is reused and any old file is deleted first.
                // Otherwise a time stamp is appended so the earlier files stay.
                Report.BinaryFilePath = Path.Combine(dir, fileName);

                // Delete the old file if present
                if (File.Exists(Report.BinaryFilePath))
                {
                    File.Delete(Report.BinaryFilePath);
                }
            }
            else
            {
                Report.BinaryFilePath = Path.Combine(dir, FileUtils.AppendTimeStamp(fileName));
            }

            //Filename is used in nameing some timeseries and also "sens iteration file"
            Report.Name = Path.GetFileNameWithoutExtension(Report.BinaryFilePath);

            // Only the binary format opens its file up front. The tidy writers are closed
            // separately at the end.
            if (!isTidy)
            {
                Report.CreateOutputFile(Report.BinaryFilePath);
            }

            // The seed comes from _currentIteration, which is 0 on a first Run, so the initial
            // sensitivity seed is used. This one server is kept for drawing and for every shuffle
            // in the loop.
            var r = VentityRandomServer.GetRandomServer(GetCurrentSeed(_initialSensitivitySeed, _currentIteration));
            SetupSamples(r);
            // Ends when the sampling scheme runs out of sets or Abort is called.
            while (!_abort)
            {
                if (!GetNextSamples(r))
                {
                    break;
                }

                // Null when every slot in _samples is null. The model then runs on task input data
                // alone.
                _inputData = CreateInputData(runtimeContext);

                // Read before Sim increments _currentIteration, so it equals the seed Sim gives
                // this model.
                var noiseSeed = GetCurrentSeed(_initialSeed, _currentIteration);
                // Results are written after every run, whatever Sim returned.
                fin = Sim(runtimeContext, _inputData);
                // HandleResults numbers the record by the model's own Iteration, from 0.
                HandleResults(isTidy, Report.BinaryFilePath, noiseSeed, r.InitialSeed);
            }

            if (isTidy)
            {
                Report.CloseTidyCsvWriters();
            }
            else
            {
                Report.CloseOutputFile();
            }

            // The report name was the file name during the loop. It goes back to the task name for
            // the returned result.
            Report.Name = Name;
            if (fin != null)
            {
                fin.SensitivityReport = Report;
            }

            return fin;
        }

        /// <summary>
        /// Copies the model's time axis into the report once, gathers each save-list value series
        /// at the save times, and writes one record to the chosen format. It can also keep that
        /// record in memory.
        /// </summary>
        private void HandleResults(bool isTidy, string filePath, int noiseSeed, int sensSeed)
        {
            var iteration = CurrentRuntimeModel.Iteration;
            if (Report.TimeSlices == null && Report.TimeStamp == null)
            {
                if (CurrentRuntimeModel.IsRelativeTime)
                {
                    Report.IsRelativeTime = CurrentRuntimeModel.IsRelativeTime;
                    Report.TimeStamp = CurrentRuntimeModel.TimeStamps.ToArray();
                    Report.StartTime = CurrentRuntimeModel.RelativeStartTime;
                    Report.EndTime = CurrentRuntimeModel.RelativeEndTime;
                    Report.Timestep = CurrentRuntimeModel.RTModel_RelativeTimeStep;
                    Report.SaveStartTime = CurrentRuntimeModel.RelativeSaveStartTime;
                    Report.SaveEndTime = CurrentRuntimeModel.RelativeSaveEndTime;
                    Report.SaveTimestep = CurrentRuntimeModel.RTModel_RelativeSaveTimeStep;
                    Report.SaveTimeStamps = CurrentRuntimeModel.SaveTimeStamps.ToArray();

                    Report.HasSaveTimes = CurrentRuntimeModel.HasSaveTimes;
                }
                else
                {
                    Report.IsRelativeTime = CurrentRuntimeModel.IsRelativeTime;
                    Report.TimeSlices = CurrentRuntimeModel.TimeSliceDates.ToArray();
                    Report.CalendarStartTime = CurrentRuntimeModel.StartTime;
                    Report.CalendarEndTime = CurrentRuntimeModel.EndTime;
                    Report.CalendarTimestep = CurrentRuntimeModel.TimeStep;
                    Report.SaveTimeSlices = CurrentRuntimeModel.SaveTimeSliceDates.ToArray();
                    Report.SaveCalendarStartTime = CurrentRuntimeModel.SaveStartTime;
                    Report.SaveCalendarEndTime = CurrentRuntimeModel.SaveEndTime;
                    Report.SaveCalendarTimestep = CurrentRuntimeModel.SaveTimeStep;

                    Report.HasSaveTimes = CurrentRuntimeModel.HasSaveTimes;
                }
            }

            // Length of every saved series, taken from the save axis that matches the time mode.
            int numberOfTimeStepsToSave = Report.IsRelativeTime ? Report.SaveTimeStamps.Length : Report.SaveTimeSlices.Length;

            // save save_list values
            var saveEntities = new double[_saveListParameters.Length][];
            for (int i = 0; i < _saveListParameters.Length; i++)
            {
                // Any failure for one entry is swallowed. saveEntities[i] stays null if it fails
                // before the array is made, otherwise unfilled steps stay 0.
                try
                {
                    var info = _saveListParameters[i];

                    int entityActiveStart, entityActiveEnd;
                    var results = GetValues(info, out int varStart, out int varEnd, out entityActiveStart, out entityActiveEnd);

                    saveEntities[i] = new double[numberOfTimeStepsToSave];

                    int index = 0;
                    // A one-slot variable holds a single value, which is repeated at each save
                    // step. Example: active steps 0..9 with save flags at 0 and 5 give two copies
                    // of results[varStart].
                    if (varEnd - varStart == 1)
                    {
                        for (int j = entityActiveStart; j <= entityActiveEnd; j++)
                        {
                            if (Report.HasSaveTimes[j] != 0)
                            {
                                saveEntities[i][index] = results[varStart];
                                index++;
                            }

                            if (index == numberOfTimeStepsToSave)
                            {
                                break;
                            }
                        }
                    }
                    else
                    {
                        // sum counts steps from entityActiveStart, so results[varStart + sum] is
                        // that step's value. HasSaveTimes is indexed by the absolute step j.
                        // Example: active start 3 with flags at 3 and 5 gives results[varStart]
                        // and results[varStart + 2].
                        int sum = 0;
                        for (int j = entityActiveStart; j <= entityActiveEnd; j++)
                        {
                            if (Report.HasSaveTimes[j] != 0)
                            {
                                saveEntities[i][index] = results[varStart + sum];
                                index++;
                            }

                            if (index == numberOfTimeStepsToSave)
                            {
                                break;
                            }
                            sum++;
                        }
                    }
                }
                catch (Exception)
                {
                    //ignored
                }
            }

            //Assign values
            var sensitivies = new double[_samples.Length];
            // Unset slots become NaN so every record has one value per parameter.
            for (var i = 0; i < sensitivies.Length; i++)
            {
                sensitivies[i] = _samples[i] ?? double.NaN;
            }


            if (isTidy)
            {
                if (!Report.IsRelativeTime)
                {
                    // For calendar time only, the report sets its time slices before the tidy
                    // tables are built.
                    RuntimeTaskReportSensitivity.SetTimeSlices(Report);
                }

                // Rebuilt on every call, so FillEntityTypeWithData adds to empty dictionaries each
                // time.
                Report.SensitivityEntityTypes = GetSensitivityEntityTypes(Report);
                
                FillEntityTypeWithData(new RuntimeTaskReportSensitivity.Record() { Iteration = iteration, Parameters = sensitivies, Values = saveEntities }, Report.SensitivityEntityTypes);
                
                Report.AddDataToTidyCsvFiles(Report.SensitivityEntityTypes, filePath, iteration);
            }
            else
            {
                // Add reports meta data first time
                if (iteration == 0)
                {
                    // Written once, when the model's Iteration is 0, which is the first sample
                    // run.
                    Report.AddReportMetaDataToBinaryFile(
                        Report.Name,
                        Report.Filepath,
                        Report.UniqueID,
                        Report.FieldInfos,
                        Report.ParamInfos,
                        Report.StartTime,
                        Report.EndTime,
                        Report.Timestep,
                        Report.IsRelativeTime,
                        Report.TimeStamp,
                        Report.TimeSlices,
                        Report.TimeSliceStrings,
                        Report.CalendarStartTime,
                        Report.CalendarEndTime,
                        Report.CalendarTimestep,
                        Report.SaveStartTime,
                        Report.SaveEndTime,
                        Report.SaveTimestep,
                        Report.SaveTimeStamps,
                        Report.SaveCalendarStartTime,
                        Report.SaveCalendarEndTime,
                        Report.SaveCalendarTimestep,
                        Report.SaveTimeSlices,
                        Report.HasSaveTimes);
                }

                // Each record carries its noise seed and sensitivity seed, so a single run can be
                // repeated.
                Report.AddRecordToBinaryFile(iteration, sensitivies, saveEntities, noiseSeed, sensSeed);

            }

            // Records are kept in memory only when the setting is exactly "Yes".
            if (ActiveRunConfig.SensitivityResultsInMemory.Equals("Yes"))
            {
                Report.CreateNewRecord(iteration, sensitivies, saveEntities, noiseSeed, sensSeed);
            }
        }

        /// <summary>
        /// Marks the task completed. An abort or an unsuccessful run of the current Model adds its
        /// own message. With no errors at all it returns null.
        /// </summary>
        private ScenarioResult Terminate()
        {
            Completed = true;

            if (Model != null && Model.Aborted)
            {
                _errors.Add("Model run aborted");
            }

            if (Model != null && !Model.CompletedSuccessfully)
            {
                _errors.Add("Model did not run succesfully");
            }

            ScenarioResult res = null;

            // A failed result is made only when errors exist. Both lists are copied as they stand
            // now.
            if (_errors.Any())
            {
                res = new ScenarioResult
                {
                    ScenarioName = ActiveRunConfig.Name,

                    RanSuccessfully = false,
                    ModelErrors = _errors.ToArray(),
                    ModelWarnings = _warnings.ToArray()
                };
            }
            
            return res;
        }

        /// <summary>
        /// Must be called before Run. It fills the parameter and save-list arrays that sampling and
        /// result handling index.
        /// </summary>
        public override void Init()
        {
            InitSensitivityParams();
        }

        /// <summary>
        /// Stops the running model and sets the flag that ends the sample loop.
        /// </summary>
        public override void Abort()
        {
            Model?.Abort();
            _abort = true;
        }

        #endregion

        #region Private

        // Init 

        private void InitSensitivityParams()
        {
            // Init run parameters
            _sensitivityParameters = GetSensitivityParams(ActiveSensitivity.Parameters.Items);
            // Save-list entries come from the configured save list, or from every variable of
            // every entity type and collection.
            _saveListParameters = GetSensitivitySaveListParams();
            
            // Save run information to the report
            Report.StartTime = ActiveRunConfig.InitialTime;
            // Config times stand in until HandleResults copies the model's own time axis.
            Report.EndTime = ActiveRunConfig.FinalTime;
            Report.Timestep = ActiveRunConfig.Timestep;

            Report.InitParams(_sensitivityParameters, _saveListParameters);
        }

        /// <summary>
        /// Finds the entity in the current model and caches the variable's index on info, so the
        /// name lookup happens once. It returns the entity's flat value array with the variable's
        /// slot range and active step range. Example: offsets [0, 10, 11] with 20 values give
        /// 0..10, 10..11 and 11..20.
        /// </summary>
        private double[] GetValues(SensBaseInfo info, out int variableStartIndex, out int variableEndIndex, out int entityActiveStart, out int entityActiveEnd)
        {
            VE_EntityTypeBase ent = CurrentRuntimeModel.GetEntity(info.EntityType, info.EntityKey);
            if (!info.VariableIndex.HasValue)
            {
                info.VariableIndex = ent.GetSavedVariableIndex(info.VariableName);
            }
            entityActiveStart = ent.ActiveStartIndex;
            entityActiveEnd = ent.ActiveEndIndex;
            variableStartIndex = ent.ResultOffsets[info.VariableIndex.Value];
            // ResultOffsets holds the start index of each saved variable. The end (exclusive) is
            // the next variable's offset, or the length of ResultsValues for the final variable.
            variableEndIndex = info.VariableIndex.Value >= ent.ResultOffsets.Length - 1
                ? ent.ResultsValues.Length
                : ent.ResultOffsets[info.VariableIndex.Value + 1];

            return ent.ResultsValues;
        }

        /// <summary>
        /// Builds a new model for each call and numbers it from _currentIteration. It simulates
        /// with task input plus any override data. Sample runs return null unless they fail, and
        /// the final run returns a full result.
        /// </summary>
        ScenarioResult Sim(RuntimeContext runtimeContext, IModelInputData imid, bool sensitivityRun = true)
        {
            Model = CreateRuntimeModel(runtimeContext, sensitivityRun);
            // Post-increment: this model gets the current count and the next call gets the count
            // plus one.
            Model.Iteration = _currentIteration++;
            // Seed follows the model's iteration, for example initial 1000 at iteration 3 gives
            // 1003. With SameSeed set, every run gets 1000.
            Model.MyVentityRandomServer = VentityRandomServer.GetRandomServer(GetCurrentSeed(_initialSeed, Model.Iteration));
            Model.RandomSeed = Model.MyVentityRandomServer.InitialSeed;
            CurrentRuntimeModel = Model as RuntimeModel;

            string summary;
            TimeSpan duration;

            // When construction reports errors, nothing is simulated. A sample gives null, and the
            // final run gives a result that holds the errors.
            if (Model.ModelErrors.Any())
            {
                duration = TimeSpan.Zero;

                summary = "Model had errors and was not simulated.";

                return sensitivityRun ? null : new ScenarioResult(Model) { Summary = summary, RunDuration = duration, ScenarioName = Name };
            }
            else
            {
                // ToList makes a new list, so adding the override data below leaves TaskInputData
                // unchanged.
                Model.RuntimeInputData = TaskInputData.ToList();
                Model.TimeSeriesData = TimeSeriesData;

                if (imid != null)
                {
                    Model.RuntimeInputData.Add(imid);
                }

                ExecutionBegan = DateTime.Now;

                // The first model finds the data time slices and the lookups are stored. Later
                // models receive the stored copies instead.
                if (Model.Iteration == 0)
                {
                    Model.FindDataTimeSlices();

                    _dataTimeSlices = Model.DataTimeSlices;
                    _mapDataTimeSlicesToCalendarTimeKeys = Model.MapDataTimeSlicesToCalendarTimeKeys;
                    _mapDataTimeSlicesToRelativeTimeKeys = Model.MapDataTimeSlicesToRelativeTimeKeys;
                }
                else
                {
                    Model.DataTimeSlices = _dataTimeSlices;
                    Model.MapDataTimeSlicesToCalendarTimeKeys = _mapDataTimeSlicesToCalendarTimeKeys;
                    Model.MapDataTimeSlicesToRelativeTimeKeys = _mapDataTimeSlicesToRelativeTimeKeys;
                }

                Model.RunTheModel();

                // Terminate records at least one error in this case, so a failed result is
                // returned rather than null.
                if (Model.Aborted || !Model.CompletedSuccessfully)
                {
                    return Terminate();
                }

                ExecutionCompleted = DateTime.Now;
                duration = ExecutionCompleted - ExecutionBegan;
                summary = $"Simulation completed in {duration.TotalSeconds} second(s).";

                // Only the final plain run returns a result. Sample runs fall through to null.
                if (!sensitivityRun)
                {
                    return new ScenarioResult(Model)
                    {
                        UniqueID = IdentifierUtils.GenerateUniqueIdString(),
                        Summary = summary,
                        RunDuration = duration,
                        CompletedAt = DateTime.Now,
                        ScenarioName = Name,
                        ScenarioConstructionBegan = ConstructionBegan,
                        ScenarioConstructionCompleted = ConstructionCompleted,
                        ScenarioExecutionBegan = ExecutionBegan,
                        ScenarioExecutionCompleted = ExecutionCompleted,
                    };
                }
            }
            return null;
        }

        /// <summary>
        /// Sample runs share one config whose save list includes the parameters. The final run
        /// clones the active config and clears Analysis. A missing or failing model assembly throws
        /// CompileModelException.
        /// </summary>
        private RuntimeModel CreateRuntimeModel(RuntimeContext runtimeContext, bool sensitivityRun)
        {
            IModelRunConfig runConfig;
            if (sensitivityRun)
            {
                if (_sensRunConfig == null)
                {
                    _sensRunConfig = CreateRunConfig();
                }
                runConfig = _sensRunConfig;
            }
            else
            {
                runConfig = (IModelRunConfig)ActiveRunConfig.Clone();
                runConfig.Analysis = null;
            }

            var df = ModelAssemblyManager.GetModelAssembly(Adapter, runConfig);
            if (df == null || df.Errors.Any())
            {
                throw new CompileModelException(df);
            }
            
            var rtModel = df.VentityRuntimeGlobals.NewRuntimeModel(runtimeContext, this, Adapter.Name, Adapter.Version, runtimeContext.UserName, DateTime.Now, null, runConfig.RandomSeed, Adapter.ModelDefinition.ErrorKeeper);
            rtModel.ActiveRunConfig = runConfig;

            // Apply time control from SimulationRunConfig
            TimeControl tc = runtimeContext.GetActiveTimeControl(_sensRunConfig);
            rtModel.ApplyTimeControlToModel(tc);
            // Sim replaces this seed with the per-iteration one right after construction.
            rtModel.RandomSeed = runConfig.RandomSeed;

            return rtModel;
        }

        /// <summary>
        /// Builds input records that set each sampled parameter at its own time. The result is null
        /// when no slot has a value.
        /// </summary>
        IModelInputData CreateInputData(RuntimeContext myRuntimeContext)
        {
            //generate input data
            var newSamples = _samples;
            if (!newSamples.Any(t => t != null))
            {
                return null;
            }

            var imid = new ModelInputData(myRuntimeContext);

            var c = 0;
            foreach (var param in _sensitivityParameters)
            {
                // c stays aligned with the parameter index even when a slot is skipped.
                if (newSamples[c] == null)
                {
                    c++;
                    continue;
                }
                // The key dictionary uses an empty field name. It holds the entity key, or the
                // entity type name when no key is given, as for singular entities.
                var ek = new Dictionary<string, string> { { "", string.IsNullOrEmpty(param.EntityKey) ? param.EntityType : param.EntityKey } };
                var fi = imid.CreateNewFastEntityRecord(myRuntimeContext, param.Time, param.CalendarTime, ek, param.EntityType, 0);
                // The value is passed as text via ToString.
                imid.AssignFieldValueToFastEntity(myRuntimeContext, fi, param.VariableName, newSamples[c].ToString());

                c++;
            }

            // The time keys of both maps are sorted and stored on the input data.
            var a = imid.MapEntitiesByTime.Keys.ToArray();
            Array.Sort(a);
            imid.SortedKeysOfMapEntitiesByTime = a;

            var b = imid.MapEntitiesByCalendarTime.Keys.ToArray();
            Array.Sort(b);
            imid.SortedKeysOfMapEntitiesByCalendarTime = b;

            return imid;
        }

        /// <summary>
        /// Clones the active config. When it has a save list, each parameter's entity and variable
        /// is added so their values are saved too. With no save list, the clone keeps SaveList
        /// null.
        /// </summary>
        IModelRunConfig CreateRunConfig()
        {
            IModelSaveList saveList = null;
            if (ActiveRunConfig.SaveList != null)
            {
                saveList = (IModelSaveList)ActiveRunConfig.SaveList.Clone();
                foreach (var item in ActiveSensitivity.Parameters.Items)
                {
                    var newItem = new ModelSaveListItem(saveList)
                    {
                        EntityName = item.EntityType,
                        FieldName = item.Variable
                    };

                    saveList.Items.Add(newItem);
                }
            }
            
            var result = (IModelRunConfig)ActiveRunConfig.Clone();
            result.SaveList = saveList;


            return result;
        }

        /// <summary>
        /// Collects messages for no parameters, an empty save list, and unknown entity types or
        /// variables. A null save list is allowed.
        /// </summary>
        List<string> CheckBeforeRun()
        {
            var errors = new List<string>();

            if (!ActiveSensitivity.Parameters.Items.Any())
            {
                errors.Add("No variables defined as parameters, nothing to analyze");
            }

            if (ActiveRunConfig.SaveList != null && !ActiveRunConfig.SaveList.Items.Any())
            {
                errors.Add("Empty save list used, nothing to analyze");
            }

            Action<string, string> checkVar = (edType, varName) =>
            {
                // Entity type names match case-insensitively, while variable names below must
                // match exactly.
                var ed = Adapter.ModelDefinition.AllCapsules.FirstOrDefault(t => t.Name.Equals(edType, StringComparison.OrdinalIgnoreCase));
                if (ed == null)
                {
                    errors.Add("No entity type '" + edType + "'");
                }
                else
                {
                    var v = ed.AllVariables.FirstOrDefault(t => t.Name.Equals(varName));
                    if (v == null)
                    {
                        errors.Add("No variable '" + varName + "' defined in entity type '" + edType + "'");
                    }
                }
            };

            foreach (var v in ActiveSensitivity.Parameters.Items)
            {
                checkVar(v.EntityType, v.Variable);

            }

            return errors;
        }

        /// <summary>
        /// Example: initial 1000 at iteration 3 gives 1003 normally, or 1000 when SameSeed is set.
        /// </summary>
        int GetCurrentSeed(int initialSeed, int iteration)
        {
            return !ActiveSensitivity.Settings.SameSeed ? initialSeed + iteration : initialSeed;
        }

        /// <summary>
        /// True for a singular entity type or a collection marked singular, matched by name
        /// ignoring case.
        /// </summary>
        bool IsEntityTypeSingular(string edType)
        {
            return Adapter.ModelDefinition.AllCapsules.OfType<EntityType>().Any(t => t.Name.Equals(edType, StringComparison.OrdinalIgnoreCase) && t.IsSingular) ||
                   Adapter.ModelDefinition.AllCapsules.OfType<VCollection>().Any(t => t.Name.Equals(edType, StringComparison.InvariantCultureIgnoreCase) && t.IsSingularCapsule);
        }

        bool IsCollection(string edType)
        {
            return Adapter.ModelDefinition.AllCapsules.OfType<VCollection>().Any(t => t.Name.Equals(edType, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Collection key attributes are checked before entity type ones. Null when the name
        /// matches neither.
        /// </summary>
        string[] GetKeyAttributes(string edType)
        {
            var coll =Adapter.ModelDefinition.AllCapsules.OfType<VCollection>().FirstOrDefault(t => t.Name.Equals(edType, StringComparison.InvariantCultureIgnoreCase));
            if (coll != null)
            {
                return coll.KeyAttributes.Select(a => a.Name).ToArray();
            }

            var e = Adapter.ModelDefinition.AllCapsules.OfType<EntityType>().FirstOrDefault(t => t.Name.Equals(edType, StringComparison.OrdinalIgnoreCase));
            if (e != null)
            {
                return e.KeyAttributes.Select(a => a.Name).ToArray();
            }

            return null;
        }

        /// <summary>
        /// Null when no entity type or collection has this name.
        /// </summary>
        IEnumerable<string> AllVariables(string edType)
        {
            var ed = Adapter.ModelDefinition.AllEntityTypesAndCollections.FirstOrDefault(t => t.Name.Equals(edType, StringComparison.InvariantCultureIgnoreCase));
            return ed?.AllVariables.Select(v => v.Name);
        }

        /// <summary>
        /// Example: [[a, b], [x]] gives [a, x] and [b, x]. No sequences give one empty sequence,
        /// and any empty sequence gives no results.
        /// </summary>
        static IEnumerable<IEnumerable<T>> CartesianProduct<T>(IEnumerable<IEnumerable<T>> sequences)
        {
            IEnumerable<IEnumerable<T>> emptyProduct = new[] { Enumerable.Empty<T>() };
            // The local copy accseq1 is what each new sequence is built from.
            return sequences.Aggregate(emptyProduct, (accumulator, sequence) => from accseq in accumulator from item in sequence let accseq1 = accseq select accseq1.Concat(new[] { item }));
        }

        /// <summary>
        /// Builds one save-list entry per entity and variable, keyed by name so duplicates are
        /// dropped. Singular types get one entry with an empty id, collections one per combination
        /// of key entities, and other types one per entity name in input data.
        /// </summary>
        SensitivitySaveListInfo[] GetSensitivitySaveListParams()
        {
            //Get parameters from save list
             var list = ActiveRunConfig.SaveList;
            var parameters = new Dictionary<string, SensitivitySaveListInfo>();

            // Merges the entity names of one type across all task input data sets.
            Func<string, string[]> inputKeys = key =>
            {
                var keys = new HashSet<string>();
                foreach (var d in TaskInputData)
                {
                    if (d.MapEntitiesByEntityTypeName.TryGetValue(key, out var dd))
                    {
                        keys.UnionWith(dd.Entities.Keys.Select(k => k.Name));
                    }
                }
                return keys.ToArray();
            };

            Action<string, string, string[], bool, bool> addParam = (edName, varName, keyAttributes, singular, isCollection) =>
            {
                var runtimeEdName = NamingService.GetCollectionRuntimeNameFromCollectionName(edName);

                // Singular entries are keyed by type and variable only, since there is one
                // instance.
                if (singular)
                {
                    var keyParamName = runtimeEdName + "_" + varName;
                    if (!parameters.ContainsKey(keyParamName))
                    {
                        parameters.Add(keyParamName, new SensitivitySaveListInfo(runtimeEdName, "", runtimeEdName, varName, true));
                    }
                }
                else
                {
                    IEnumerable<string> keys = null;
                    var additionToKey = "";
                    var additionToCaption = "";

                    if (isCollection)
                    {
                        // Example: key attributes with input entities {N, S} and {P1} give ids
                        // "N|P1" and "S|P1". The caption is prefixed with the collection name and
                        // a line break.
                        keys = CartesianProduct<string>(keyAttributes.Select(NamingService.GetCollectionRuntimeNameFromCollectionName).Select(inputKeys)).Select(ens => string.Join("|", ens));
                        additionToKey = edName + "\r\n";
                    }
                    else
                    {
                        // Plain types take their ids directly from input data entity names.
                        keys = inputKeys(runtimeEdName);
                    }

                    foreach (var id in keys)
                    {
                        // additionToCaption stays empty, so the caption is just the prefix plus
                        // the id.
                        var keyParamName = edName + "_" + id + "_" + varName;
                        var key = additionToKey + id + additionToCaption;
                        if (!parameters.ContainsKey(keyParamName))
                        {
                            parameters.Add(keyParamName, new SensitivitySaveListInfo(runtimeEdName, id, key, varName, false));
                        }
                    }
                }
            };

            if (list != null)
            {
                foreach (var item in list.Items)
                {
                    addParam(item.EntityName, item.FieldName, GetKeyAttributes(item.EntityName), IsEntityTypeSingular(item.EntityName), IsCollection(item.EntityName));
                }
            }
            else
            {
                // With no save list, every variable of every entity type and collection is
                // tracked.
                foreach (var edName in Adapter.ModelDefinition.AllEntityTypesAndCollections.Select(t => t.Name))
                {
                    foreach (var varName in AllVariables(edName))
                    {
                        addParam.Invoke(edName, varName, GetKeyAttributes(edName), IsEntityTypeSingular(edName), IsCollection(edName));
                    }
                }
            }

            return parameters.Values.ToArray();
        }

        /// <summary>
        /// Expands each configured parameter into concrete entity targets found in input data,
        /// keyed by type, entity and variable. A repeated target keeps its earliest time. A
        /// parameter with no input data falls back to a singular entry, and if that fails too it is
        /// skipped with a warning.
        /// </summary>
        SensitivityParameterInfo[] GetSensitivityParams(IList<ISensitivityParameter> items)
        {
            var list = new Dictionary<string, SensitivityParameterInfo>();

            foreach (var t in items)
            {
                var param = t;
                // Only entity types are checked here. Singular collections reach the fallback
                // below instead.
                var isEntityTypeSingular = Adapter.ModelDefinition.AllCapsules.OfType<EntityType>().Any(t =>
                    t.Name.Equals(param.EntityType, StringComparison.OrdinalIgnoreCase) && t.IsSingular);
                
                // Calendar mode rejects dates outside [InitialCalendarTime, FinalCalendarTime),
                // while a missing or MinValue date passes. Relative mode, example InitialTime 10
                // and FinalTime 100: 0 passes, 5 fails, 50 passes, 100 fails.
                Func<double?, DateTime?, bool> isInRunWindow = (time, calendarTime) => 
                {
                    if (ActiveRunConfig.UsingCalendarTime)
                    {
                        if (calendarTime.HasValue && calendarTime != DateTime.MinValue)
                        {
                            if (calendarTime < ActiveRunConfig.InitialCalendarTime || calendarTime >= ActiveRunConfig.FinalCalendarTime)
                            {
                                return false;
                            }
                        }
                    }
                    else
                    {
                        if (time.HasValue && (time.Value > 0 && time < ActiveRunConfig.InitialTime || time >= ActiveRunConfig.FinalTime))
                        {
                            return false;
                        }
                    }
                    return true;
                };

                var added = false;

                foreach (var input in TaskInputData.ToList())
                {
                    // Only targets values present in EDs in inputdata
                    if (input.MapEntitiesByEntityTypeName.TryGetValue(param.NormalizedEntityType, out var ed))
                    {
                        // An exact match on the entity key name gives one target and skips the
                        // time window.
                        var fastIn = ed.Entities.Values.FirstOrDefault(t => t.EntityKey.Name.Equals(param.EntityID));
                        if (fastIn != null)
                        {
                            var key = param.NormalizedEntityType + "_" + param.EntityID + "_" + param.Variable;
                            if (!list.ContainsKey(key))
                            {
                                list.Add(key, new SensitivityParameterInfo(param, ActiveSensitivity) { IsSingular = isEntityTypeSingular, DisplayName = isEntityTypeSingular ? ed.Name : fastIn.EntityKey.Name });
                            }
                            else
                            {
                                var info = list[key];
                                // A later sighting keeps the earlier time, so the override applies
                                // from the first time the entity appears.
                                if (fastIn.Time != null && info.Time > fastIn.Time)
                                {
                                    info.Time = fastIn.Time.Value;
                                }
                                if (fastIn.CalendarTime != null && info.CalendarTime > fastIn.CalendarTime)
                                {
                                    info.CalendarTime = fastIn.CalendarTime.Value;
                                }
                            }
                            added = true;
                        }

                        else if (string.IsNullOrEmpty(param.EntityID))
                        {
                            foreach (var b in ed.Entities.Keys)
                            {
                                // With no entity id, every entity of the type inside the run
                                // window becomes its own target.
                                if (!isInRunWindow(b.Time, b.CalendarTime)) continue;

                                added = true;
                                var key = param.NormalizedEntityType + "_" + b.Name + "_" + param.Variable;
                                if (!list.ContainsKey(key))
                                {
                                    list.Add(key, new SensitivityParameterInfo(param, ActiveSensitivity, b.Time, b.CalendarTime) { IsSingular = isEntityTypeSingular, EntityKey = b.Name, DisplayName = isEntityTypeSingular ? param.EntityType : b.Name });
                                }
                                else
                                {
                                    var info = list[key];
                                    if (b.Time != null && info.Time > b.Time)
                                    {
                                        info.Time = b.Time.Value;
                                    }
                                    if (b.CalendarTime != null && info.CalendarTime > b.CalendarTime)
                                    {
                                        info.CalendarTime = b.CalendarTime.Value;
                                    }
                                }
                            }
                        }
                    }
                }

                // ...or the parameters is NotSet and refers to a singular ED
                if (!added && (Adapter.ModelDefinition.CollectionByName(param.EntityType) != null || Adapter.ModelDefinition.EntityTypes.Any(t => t.IsSingular && t.Name.Equals(param.EntityType))))
                {
                    // Used when no input data matched and the type is a collection or a singular
                    // entity type. It is keyed by type and variable and marked singular.
                    var key = param.NormalizedEntityType + "_" + param.Variable;
                    if (!list.ContainsKey(key))
                    {
                        list.Add(key, new SensitivityParameterInfo(param, ActiveSensitivity) { IsSingular = true });
                    }
                    added = true;
                }

                if (!added)
                { 
                    // Only warns, so the run goes on without this parameter.
                    _warnings.Add($"There are no input data for entity {param.EntityType} ({param.EntityID}), optimization skipped it");
                }
            }
            return list.Values.ToArray();
        }

        /// <summary>
        /// Groups report parameter and field infos by entity type and then entity name. Each entity
        /// records the index of each variable in the record's arrays. A type's name lists keep
        /// first-seen order without repeats. The same variable twice on one entity makes
        /// Dictionary.Add throw.
        /// </summary>
        static Dictionary<string, SensitivityEntityType> GetSensitivityEntityTypes(RuntimeTaskReportSensitivity report)
        {
            var result = new Dictionary<string, SensitivityEntityType>();

            // Used to differentiate between a modelled parameter, and a modelled saved parameter
            int repLength = report.ParamInfos.Length;
            for (var i = 0; i < repLength; i++)
            {
                var p = report.ParamInfos[i];

                SensitivityEntityType edt;
                if (!result.ContainsKey(p.EntityType))
                {
                    edt = new SensitivityEntityType(p.EntityType);
                    edt.Parameters.Add(p.VariableName);

                    var entity = new SensitivityEntity(p.EntityName);
                    entity.ParameterIndexes.Add(p.VariableName, i);

                    edt.Entities.Add(p.EntityName, entity);

                    result.Add(p.EntityType, edt);
                }
                else
                {
                    edt = result[p.EntityType];
                    if (!edt.Parameters.Contains(p.VariableName))
                    {
                        edt.Parameters.Add(p.VariableName);
                    }

                    if (!edt.Entities.ContainsKey(p.EntityName))
                    {
                        var entity = new SensitivityEntity(p.EntityName);
                        entity.ParameterIndexes.Add(p.VariableName, i);
                        edt.Entities.Add(p.EntityName, entity);
                    }
                    else
                    {
                        edt.Entities[p.EntityName].ParameterIndexes.Add(p.VariableName, i);
                    }
                }
            }

            // Same grouping for save-list fields. Index i here points into record.Values rather
            // than record.Parameters.
            int fieldPredLength = report.FieldInfos.Length;
            for (var i = 0; i < fieldPredLength; i++)
            {
                var p = report.FieldInfos[i];

                SensitivityEntityType edt;
                if (!result.ContainsKey(p.EntityType))
                {
                    edt = new SensitivityEntityType(p.EntityType);
                    edt.Fields.Add(p.VariableName);

                    var entity = new SensitivityEntity(p.EntityName);
                    entity.FieldIndexes.Add(p.VariableName, i);

                    edt.Entities.Add(p.EntityName, entity);

                    result.Add(p.EntityType, edt);
                }
                else
                {
                    edt = result[p.EntityType];
                    if (!edt.Fields.Contains(p.VariableName))
                    {
                        edt.Fields.Add(p.VariableName);
                    }

                    if (!edt.Entities.ContainsKey(p.EntityName))
                    {
                        var entity = new SensitivityEntity(p.EntityName);
                        entity.FieldIndexes.Add(p.VariableName, i);
                        edt.Entities.Add(p.EntityName, entity);
                    }
                    else
                    {
                        edt.Entities[p.EntityName].FieldIndexes.Add(p.VariableName, i);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Used to clone the entityType and its descendants
        /// </summary>
        static Dictionary<string, SensitivityEntityType> CloneEntityTypes(Dictionary<string, SensitivityEntityType> entityTypes)
        {
            var dict = new Dictionary<string, SensitivityEntityType>();
            foreach (var entity in entityTypes)
            {
                dict.Add(entity.Key, (SensitivityEntityType)entity.Value.Clone());
            }
            return dict;
        }

        /// <summary>
        /// Used to add results to the entitytype and its descendants
        /// </summary>
        private static void FillEntityTypeWithData(RuntimeTaskReportSensitivity.Record record, Dictionary<string, SensitivityEntityType> entityTypesOfRun)
        {
            // Every entity of a type must hold an index for each parameter and field the type
            // lists, otherwise the index lookup throws. Values are added under their names for the
            // tidy export.
            foreach (var med in entityTypesOfRun)
            {
                var ed = med.Value;

                foreach (var paramName in ed.Parameters)
                {
                    foreach (var ent in ed.Entities)
                    {
                        //Find the index of the parameter and fetch it from the record
                        var index = ent.Value.ParameterIndexes[paramName];
                        var res = record.Parameters[index];

                        //Add it to the modelentity, for export
                        ent.Value.Parameters.Add(paramName, res);
                    }
                }

                foreach (var fieldName in ed.Fields)
                {
                    foreach (var ent in ed.Entities)
                    {
                        //Find the index of the parameter and fetch it from the record
                        var index = ent.Value.FieldIndexes[fieldName];
                        var values = record.Values[index];

                        //Add it to the modelentity, for export
                        ent.Value.Fields.Add(fieldName, values);
                    }
                }
            }
        }

        #endregion

        #region SamplingStuff

        /// <summary>
        /// Fills each parameter's Samples pool from its distribution and the sampling type, using
        /// the sensitivity random server. shuffleInfo is shared by all parameters, since each one
        /// refills it from position 0 and reads only what it wrote.
        /// </summary>
        private void SetupSamples(VentityRandomServer sensitivityRandomServer)
        {
            // Example: MaxSamples 50 gives 5000, while 2000 or more hits the 100000 cap.
            int maxParamSize = Math.Min(ActiveSensitivity.Settings.MaxSamples * 100, 100000);
            var shuffleInfo = new double[maxParamSize];
            // One slot per parameter, all null until GetNextSamples assigns them.
            _samples = new double?[_sensitivityParameters.Length];

            foreach (var p in _sensitivityParameters)
            {
                if (p.Distribution.Type == SensitivityDistributionType.Factorial)
                {
                    var numberOfSamples = 0;
                    var distParams = p.Distribution.Params;
                    // Params hold min, max and step in that order.
                    if (distParams[2] > 0)
                    {
                        // The 0.001·step term keeps a rounding error from dropping the last level.
                        // Example: min 0, max 1, step 0.25 gives (1.00025 / 0.25) + 1 = 5.001, so
                        // 5 levels from 0 to 1.
                        numberOfSamples = (int)((distParams[1] - distParams[0] + 0.001 * distParams[2]) / distParams[2] + 1);
                        numberOfSamples = Math.Max(2, numberOfSamples);
                    }
                    else if (distParams[2] == 0)
                    {
                        // Zero step means two levels, min and max, with the step set to the full
                        // range.
                        numberOfSamples = 2; distParams[2] = distParams[1] - distParams[0];
                    }
                    else
                    {
                        // A negative step gives just the min.
                        numberOfSamples = 1;
                    }

                    if (ActiveSensitivity.Settings.SamplingType == SensitivitySamplingType.LHS || ActiveSensitivity.Settings.SamplingType == SensitivitySamplingType.Random)
                    {
                        // Rounded up to whole blocks of levels. Example: MaxSamples 10 with 5
                        // levels gives (2 + 1) · 5 = 15 samples.
                        _simsize = (ActiveSensitivity.Settings.MaxSamples / numberOfSamples + 1) * numberOfSamples; //value superceedes max value
                    }
                    else
                    {
                        _simsize = numberOfSamples;
                    }

                    p.Samples = new double[_simsize];

                    for (var i = 0; i < numberOfSamples; i++)
                    {
                        p.Samples[i] = distParams[0] + i * distParams[2];
                    }

                    if (ActiveSensitivity.Settings.SamplingType == SensitivitySamplingType.LHS || ActiveSensitivity.Settings.SamplingType == SensitivitySamplingType.Random)
                    {
                        // Repeats the levels block after block, then shuffles each block on its
                        // own, so every block of numberOfSamples holds each level once.
                        for (var i = numberOfSamples; i < _simsize; i++)
                        {
                            p.Samples[i] = p.Samples[i % numberOfSamples];
                        }

                        for (var i = 0; i < _simsize; i += numberOfSamples)
                        {
                            ShuffleArray(p.Samples, i, numberOfSamples, sensitivityRandomServer);
                        }
                    }
                }
                else
                {
                    if (p.Distribution.Type == SensitivityDistributionType.Uniform)
                    {
                        if (ActiveSensitivity.Settings.SamplingType == SensitivitySamplingType.Stratified || ActiveSensitivity.Settings.SamplingType == SensitivitySamplingType.LHS)
                        {
                            var minValue = p.Distribution.Min;
                            // Splits [Min, Max] into MaxSamples equal slots and draws once per
                            // slot with the slot bounds as parameters. Example: 0 to 10 with 5
                            // samples gives slots of width 2.
                            var rangePerSlot = (p.Distribution.Max - minValue) / ActiveSensitivity.Settings.MaxSamples;
                            p.Samples = new double[ActiveSensitivity.Settings.MaxSamples];

                            var dummyParams = new double[2];
                            for (var j = 0; j < ActiveSensitivity.Settings.MaxSamples; j++)
                            {
                                dummyParams[0] = minValue + j * rangePerSlot;
                                dummyParams[1] = minValue + (1 + j) * rangePerSlot;
                                var value = p.Distribution.GetValue(dummyParams, sensitivityRandomServer);
                                p.Samples[j] = value;
                            }

                            // LHS shuffles the slot order. Stratified keeps ascending order.
                            if (ActiveSensitivity.Settings.SamplingType == SensitivitySamplingType.LHS)
                            {
                                ShuffleArray(p.Samples, 0, p.Samples.Length, sensitivityRandomServer);
                            }
                            // Skips the general sort-and-pick path below.
                            continue;
                        }
                    }

                    if (ActiveSensitivity.Settings.SamplingType == SensitivitySamplingType.LHS || ActiveSensitivity.Settings.SamplingType == SensitivitySamplingType.Stratified)
                    {
                        // Draws per output sample, at most 100. maxParamSize is capped at 100000,
                        // so shuffleInfo can hold MaxSamples * drawsPerSample values. Example: MaxSamples
                        // 50 gives maxParamSize 5000 and drawsPerSample 100, so 5000 draws.
                        var drawsPerSample = Math.Min(maxParamSize / ActiveSensitivity.Settings.MaxSamples, 100); //highVariation

                        p.Samples = new double[ActiveSensitivity.Settings.MaxSamples];

                        //Add a number of elements to the shuffleInfo
                        for (int i = 0; i < ActiveSensitivity.Settings.MaxSamples * drawsPerSample; i++)
                        {
                            // Each draw goes into the sorted run shuffleInfo[0..i-1], so after all
                            // draws the buffer is sorted ascending.
                            double d = p.Distribution.GetValue(sensitivityRandomServer);

                            //Binary search
                            int lo = 0, hi = i - 1, mid, index;

                            // After the search, hi + 1 is the first position whose value is not
                            // below d.
                            while (lo <= hi)
                            {
                                mid = (hi + lo) / 2;
                                if (d > shuffleInfo[mid])
                                {
                                    lo = mid + 1;
                                }
                                else
                                {
                                    hi = mid - 1;
                                }
                            }

                            // Moves the larger values up one place to open the insertion position.
                            for (index = i - 1; index > hi; index--)
                            {
                                shuffleInfo[index + 1] = shuffleInfo[index];
                            }

                            shuffleInfo[hi + 1] = d;
                        }

                        // So you only shuffle and get values from certain subspaces
                        int j = 0, index2 = 0;
                        // The sorted draws are cut into MaxSamples consecutive bands of drawsPerSample
                        // values each, and one value is picked at random from each band. This
                        // approximates drawing once per quantile band of the distribution.
                        while (j < ActiveSensitivity.Settings.MaxSamples)
                        {
                            // Takes one index from the band that starts at index2, so sample j
                            // comes from the j-th band of the sorted draws.
                            var newI = sensitivityRandomServer.NextInt(index2, index2 + drawsPerSample);

                            p.Samples[j] = shuffleInfo[newI];

                            j++;
                            index2 += drawsPerSample;
                        }

                        // LHS breaks the ascending band order by shuffling. Stratified keeps it.
                        if (ActiveSensitivity.Settings.SamplingType == SensitivitySamplingType.LHS)
                        {
                            ShuffleArray(p.Samples, 0, p.Samples.Length, sensitivityRandomServer);
                        }
                    }
                    else
                    {
                        // Random sampling, or factorial sampling on a non-factorial distribution,
                        // takes MaxSamples independent draws.
                        p.Samples = new double[ActiveSensitivity.Settings.MaxSamples];
                        for (var i = 0; i < ActiveSensitivity.Settings.MaxSamples; i++)
                        {
                            p.Samples[i] = p.Distribution.GetValue(sensitivityRandomServer);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the next set into _samples and returns false when the sampling type has no sets
        /// left.
        /// </summary>
        bool GetNextSamples(VentityRandomServer sensitivityRandomServer)
        {
            var next = false;

            switch (ActiveSensitivity.Settings.SamplingType)
            {
                // Varies one parameter at a time, and an exhausted parameter is set to null once.
                // Example: 3 and 2 levels give 5 runs, the first parameter's three with the second
                // null, then the second's two with the first null.
                case SensitivitySamplingType.Factorial:
                    for (var j = 0; j < _sensitivityParameters.Count(); j++)
                    {
                        var s = _sensitivityParameters[j];
                        if (s.SampleIndex < s.Samples.Length)
                        {
                            _samples[j] = s.Samples[s.SampleIndex++];
                            next = true;
                            break;
                        }

                        if (!s.IsDone)
                        {
                            _samples[j] = null;
                            s.IsDone = true;
                        }
                    }
                    break;
                case SensitivitySamplingType.Random:
                case SensitivitySamplingType.LHS:
                    // Runs continue while the iteration count is below the first parameter's pool
                    // size.
                    if (_currentIteration < _sensitivityParameters[0].Samples.Length)
                    {
                        for (var j = 0; j < _sensitivityParameters.Count(); j++)
                        {
                            var sensInfo = _sensitivityParameters[j];
                            if (sensInfo.SampleIndex < sensInfo.Samples.Length)
                            {
                                _samples[j] = sensInfo.Samples[(sensInfo.SampleIndex++)];
                            }
                            else
                            {
                                // A pool that runs out is reshuffled and restarted. Its slot keeps
                                // the previous value for this run.
                                ShuffleArray(_sensitivityParameters[j].Samples, 0, _sensitivityParameters[j].Samples.Length, sensitivityRandomServer);
                                sensInfo.SampleIndex = 0;
                                sensInfo.IsDone = true;
                            }
                        }
                        next = true;
                    }
                    break;
                // Walks the full grid like an odometer with the first parameter fastest. Example:
                // pools of 2 and 3 give 6 runs, (0,0), (1,0), (0,1), (1,1), (0,2), (1,2).
                case SensitivitySamplingType.Stratified:
                    next = true;
                    for (var j = 0; j < _sensitivityParameters.Count(); j++)
                    {
                        var sensInfo = _sensitivityParameters[j];
                        if (sensInfo.SampleIndex < sensInfo.Samples.Length)
                        {
                            _samples[j] = sensInfo.Samples[sensInfo.SampleIndex];
                        }
                        else
                        {
                            next = false;
                            break;
                        }
                    }

                    if (next)
                    {
                        _sensitivityParameters[0].SampleIndex++;
                        // Carries stop before the last parameter, so its index can pass its pool
                        // size, and that ends the grid on the next call.
                        for (var j = 0; j < _sensitivityParameters.Count() - 1; j++)
                        {
                            var sensInfo = _sensitivityParameters[j];
                            if (sensInfo.SampleIndex >= sensInfo.Samples.Length)
                            {
                                sensInfo.SampleIndex = 0;
                                _sensitivityParameters[j + 1].SampleIndex++;
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                    break;
            }
            return next;
        }

        private void ShuffleArray(double[] arr, int startIndex, int size, VentityRandomServer sensitivityRandomServer)
        {
            // The end is clamped to the array. Example: start 5, size 5 and length 15 shuffle
            // positions 5 to 9.
            int n = startIndex + Math.Min(size, arr.Length - startIndex);
            // Fisher-Yates: each place takes an element drawn from itself to the end of the range.
            for (var i = startIndex; i < (n - 1); i++)
            {
                var swapWith = sensitivityRandomServer.NextInt(i, n);
                Swap(ref arr[swapWith], ref arr[i]);
            }
        }

        private void Swap(ref double a, ref double b)
        {
            var temp = a;
            a = b;
            b = temp;
        }
        #endregion
    }
}
