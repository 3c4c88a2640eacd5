/*
 * Takes one model through loading, running, saving and exporting, and answers questions about its
 * results. LoadModelAsynch reads the model file on a worker thread and must reach ModelLoaded
 * before RunModelAsynch will run it. A run combines the document's runtime context with the
 * parameters queued by SetVariableValue and stores the ScenarioResult that the save, export and
 * result getters read. Each async step records its progress in its own status field. On failure it
 * sets that status to Failed, stores a message in LastError, writes the exception to the console
 * and rethrows.
 */
using System ;
using System.Collections.Generic ;
using System.IO ;
using System.Linq ;
using System.Runtime.ExceptionServices ;
using System.Threading.Tasks ;

using SynoLio ;
using SynoLio.Model ;
using SynoLio.ModelInput ;
using SynoLio.Results ;
using VE_RuntimeManager ;
using VE_RuntimeManager.ModelInput ;

using GalraTia.Sensitivity ;
using GalraTia.Sensitivity.SensitivityExport ;

using GarveRo ;
using GarveRo.Adapter ;

namespace GalraTia.MultiContext {
    /// <summary>
    /// Represents a single MultiContext session, containing a loaded model and a corresponding RuntimeContext and Scenario Result
    /// </summary>
    public class MultiContextSession {
        /// <summary>
        /// Set from the number passed to the constructor; the session manager uses the same number
        /// as its dictionary key.
        /// </summary>
        public int ID { get; set; }
        public string ModelName { get; set; }

        public string ModelDir { get; set; }
        public string ModelFullPath { get; set; }
        /// <summary>
        /// Assigned only when a load succeeds, so the pass-through properties below return null
        /// until then.
        /// </summary>
        public ModelDocument MyModelDocument;
        public ScenarioResult MyScenarioResult { get; set; }

        /// <summary>
        /// Collects values from SetVariableValue; RunModel turns it into the single input data set
        /// of each run, and ResetParameters swaps in an empty one.
        /// </summary>
        private ParameterSet MyParameterSet { get; set; }
        private IModelInputDataManager SessionModelInputData { get; set; }

        /// <summary>
        /// Each status follows one async step, so callers can poll it instead of awaiting, and each
        /// step sets only its own status to Failed on error.
        /// </summary>
        public MultiContextStatus LoadModelStatus { get; set; }
        public MultiContextStatus RunModelStatus { get; set; }
        public MultiContextStatus ExportStatus { get; set; }
        public MultiContextStatus SaveStatus { get; set; }

        /// <summary>
        /// Holds the message of the latest failure from any step; nothing here clears it when a
        /// later step succeeds.
        /// </summary>
        public string LastError { get; private set; }

        /// <summary>
        /// These read through the loaded model and give null while no model document is loaded.
        /// </summary>
        public IList<IModelRunConfig> ModelRunConfigs => MyModelDocument?.ModelObj?.RunConfigs;

        public IList<IModelSensitivityConfig> Sensitivities => MyModelDocument?.ModelObj?.Sensitivities;

        public IEnumerable<IModelDataNode> DataNodes => MyModelDocument?.ModelObj?.InputDataNodes;

        public IEnumerable<IModelDataNode> TimeSeriesDataNodes => MyModelDocument?.ModelObj?.TimeSeriesDataNodes;

        /// <summary>
        /// Local-clock times taken around the worker part of load and run; an end time is set only
        /// when that step's worker returns.
        /// </summary>
        public DateTime LoadModelStartTime;
        public DateTime LoadModelEndTime;
        public DateTime RunModelStartTime;
        public DateTime RunModelEndTime;

        public List<IModelInputData> InitialInputData = new List<IModelInputData>();

        /// <summary>
        /// Create a new session with session number "sessionnumber"
        /// Typically the session number comes from a session manager
        /// </summary>
        /// <param name="sessionnumber">number assigned to this session</param>
        public MultiContextSession(int sessionnumber) {
            this.ID = sessionnumber;
            MyParameterSet = new ParameterSet();
        }


        /// <summary>
        /// The file is read on a thread-pool thread so the caller is not blocked. The path fields
        /// are set only after the document has loaded, so a failed load keeps the values of any
        /// earlier load. For example, "C:\models\plant.mod" gives ModelName "plant.mod" and
        /// ModelDir "C:\models".
        /// </summary>
        public async Task LoadModelAsynch(string modelPathName) {
            try {
                LoadModelStartTime = DateTime.Now;
                LoadModelStatus = MultiContextStatus.LoadingModel;

                MyModelDocument = await Task.Run(() => LoadModelFromFile(modelPathName));

                LoadModelEndTime = DateTime.Now;
                ModelFullPath = modelPathName;
                ModelName = Path.GetFileName(modelPathName);
                ModelDir = Path.GetDirectoryName(modelPathName);
                LoadModelStatus = MultiContextStatus.ModelLoaded;
                // This runs after the status is already ModelLoaded; if it throws, the catch below
                // turns the status into Failed.
                SessionModelInputData = MyModelDocument.CurrentRuntimeContext.MyModelInputDataManager;
                InitialInputData = new List<IModelInputData>();
            } catch ( Exception e ) {
                // Only the message is kept for GetLastError, then the original exception is
                // rethrown to any awaiting caller.
                LoadModelStatus = MultiContextStatus.Failed;
                LastError = e.Message;
                Console.WriteLine ( e ) ;
                throw;
            }
        }

        private ModelDocument LoadModelFromFile(string modelpathname) {
            return ModelDocument.LoadFromModelFile(modelpathname, true, false, null, null);
        }

        /// <summary>
        /// Refuses to run unless the last load succeeded. A null result or any model error gives
        /// Failed with LastError set; otherwise the status becomes ModelExecutionComplete. A thrown
        /// exception keeps its stack trace in LastError as well as the message.
        /// </summary>
        public async Task RunModelAsynch() {
            try {
                if ( this.LoadModelStatus != MultiContextStatus.ModelLoaded ) { throw new Exception ( "Model not loaded, cannot run" ) ; }

                RunModelStartTime = DateTime.Now;
                RunModelStatus    = MultiContextStatus.RunningModel ;
                MyScenarioResult  = await Task.Run ( () => RunModel () ) ;

                RunModelEndTime = DateTime.Now;

                if ( MyScenarioResult == null ) {
                    RunModelStatus = MultiContextStatus.Failed;
                    LastError = "RunModel yielded null results";
                } else if (MyScenarioResult.ModelErrors.Any()) {
                    RunModelStatus = MultiContextStatus.Failed;
                    // Errors are joined with "\n\r", so the two errors "a" and "b" become
                    // "a\n\rb".
                    LastError = string.Join("\n\r", MyScenarioResult.ModelErrors);
                } else {
                    RunModelStatus = MultiContextStatus.ModelExecutionComplete;
                }
            }
            catch ( Exception e ) {
                RunModelStatus = MultiContextStatus.Failed;
                LastError = e.Message + Environment.NewLine + e.StackTrace;
                Console.WriteLine ( e ) ;
                throw;
            }
        }

        /// <summary>
        /// Runs synchronously on the worker from RunModelAsynch, and the order matters. The checker
        /// must prepare the model and report no error before the data managers are filled from the
        /// storage directory. The adapter's index tables must be copied into the runtime context
        /// before RuntimeManager runs with that context.
        /// </summary>
        private ScenarioResult RunModel() {
            MyModelDocument.ModelObj.MyModelChecker.PrepareModelForRun();
            if (MyModelDocument.ModelObj.ErrorStatus == VErrorStatus.Error)
            {
                throw new Exception("Model has errors: " +
                                    MyModelDocument.ModelObj.MyModelChecker.GetErrorsAsString());
            }

            // Each data manager is initialised only if it has the concrete type; otherwise the
            // cast yields null and that step is skipped.
            ModelInputDataManager? v = MyModelDocument.CurrentRuntimeContext.MyModelInputDataManager as ModelInputDataManager;
            v?.InitData(MyModelDocument.CurrentRuntimeContext, 
                MyModelDocument.ModelObj.InputDataNodes, MyModelDocument.StorageDirPath, true);

            ModelTimeSeriesDataManager t = MyModelDocument.CurrentRuntimeContext.MyModelTimeSeriesDataManager as ModelTimeSeriesDataManager;
            t?.InitData(MyModelDocument.CurrentRuntimeContext,
                MyModelDocument.ModelObj.TimeSeriesDataNodes, 
                MyModelDocument.StorageDirPath, true);

            // A new adapter is built from the current model for every run, so changes to the model
            // since the last run are picked up.
            IRuntimeAdapter adapter = new RuntimeAdapter(MyModelDocument.ModelObj, MyModelDocument.UserPrefs.MacroVarsInInspectors);

            MyModelDocument.CurrentRuntimeContext.EntityTypeIndexes = adapter.EntityTypeIndexes;
            MyModelDocument.CurrentRuntimeContext.VariableIndexesByEntityType = adapter.VariableIndexesByEntityType;
            MyModelDocument.CurrentRuntimeContext.AttributeIndexesByEntityType = adapter.AttributeIndexesByEntityType;
            MyModelDocument.CurrentRuntimeContext.TableFunctionsByEntityType =
                adapter.TableFunctionIndexesByEntityType;

            MyModelDocument.CurrentRuntimeContext.StorageDirPath = MyModelDocument.StorageDirPath;

            // The queued parameters become the only input data set; with nothing queued, it is
            // built from an empty ParameterSet.
            IModelInputData inputData = MyParameterSet.CreateModelInputData(MyModelDocument.CurrentRuntimeContext);
            var data = new List<IModelInputData> { inputData };

            var scenarioresult = RuntimeManager.Instance.Run(MyModelDocument.CurrentRuntimeContext, adapter, data, null);

            return scenarioresult;
        }

        /// <summary>
        /// Writes the binary result file on a worker thread; on failure LastError gets a prefix
        /// naming the save step.
        /// </summary>
        public async Task SaveResultsAsync(string filepath) {
            try {
                await Task.Run(() => SaveResults(filepath));
            }
            catch ( Exception e ) {
                SaveStatus = MultiContextStatus.Failed;
                LastError = "Exception while saving result to disk: " + e.Message;
                Console.WriteLine ( e ) ;
                throw;
            }
        }

        /// <summary>
        /// Save the results to a binary filepath
        /// </summary>
        /// <param name="filepath">output filepath</param>
        /// <returns>0 on success</returns>
        /// <exception cref="Exception">Exception on failure</exception>
        private int SaveResults(string filepath) {
            // The status becomes Saving before the null check, so a missing result goes from
            // Saving to Failed through the async wrapper.
            SaveStatus = MultiContextStatus.Saving;
            if ( this.MyScenarioResult == null ) { throw new Exception ( "There are no results to save" ) ; }

            ScenarioResultSerializer.SaveToFileBinary(this.MyScenarioResult, filepath, true);

            SaveStatus = MultiContextStatus.OK;

            return 0;
        }

        /// <summary>
        /// Same pattern as SaveResultsAsync, but failures update ExportStatus.
        /// </summary>
        public async Task ExportResultsAsync(string filepath, string outputformat) {
            try {
                await Task.Run(() => ExportResults(filepath, outputformat));
            }
            catch ( Exception e ) {
                this.ExportStatus = MultiContextStatus.Failed ;
                LastError = "Exception while exporting result to disk: " + e.Message;
                Console.WriteLine ( e ) ;
                throw;
            }
        }

        /// <summary>
        /// Save the results to a tabular (csv, excel) file
        /// </summary>
        /// <param name="filepath">output filepath</param>
        /// <param name="outputformat">csv or xlsx</param>
        /// <returns>0 on success</returns>
        /// <exception cref="Exception">Exception on failure</exception>
        private int ExportResults(string filepath, string outputformat) {
            this.ExportStatus = MultiContextStatus.Saving;
            if ( MyScenarioResult == null ) { throw new Exception ( "There are no results to export" ) ; }

            // The check is exact and case-sensitive: "csv" and "xlsx" pass, while "CSV" or "xls"
            // throw before any file is written.
            if ( ! new[] { "csv" , "xlsx" }.Contains ( outputformat ) ) { throw new Exception ( "Exported format not supported" ) ; }

            // The file is not opened after writing: sessions run without a window.
            TabularFileReporter.CreateReport ( this.MyScenarioResult ,
                                               filepath ,
                                               null ,
                                               null ,
                                               outputformat ,
                                               default ( ReportingStyle ) ,
                                               false ) ;
            this.ExportStatus = MultiContextStatus.OK;

            return 0;
        }

        /// <summary>
        /// Asynch: Export the sensitivity results to the specified format
        /// </summary>
        /// <param name="filepath">output filepath</param>
        /// <param name="outputformat">supported outputformat: "csv"</param>
        /// <param name="guid">runtask scenario guid -- this is currently not in use.</param>
        /// <returns></returns>
        /// <exception cref="Exception">Exception on failure</exception>
        public async Task ExportSensitivityReportAsync(string filepath, string outputformat, string guid = null) {
            try {
                // The result is checked before the worker starts, and that exception still passes
                // through the catch below, which sets ExportStatus to Failed.
                if ( MyScenarioResult == null ) { throw new Exception ( "There are no results to export" ) ; }

                await Task.Run(() =>
                               ExportSensitivityReport(this.MyScenarioResult.SensitivityReport, filepath,
                                                       outputformat));
            }
            catch ( Exception e ) {
                ExportStatus = MultiContextStatus.Failed ;
                LastError = "Exception while exporting report to disk: " + e.Message;
                Console.WriteLine ( e ) ;
                throw;
            }
        }

        /// <summary>
        /// Export the sensitivity results to the specified format
        /// </summary>
        /// <param name="report">Sensitivity Report</param>
        /// <param name="filepath">output filepath</param>
        /// <param name="outputformat">supported outputformats: csv, tidy</param>
        /// <returns></returns>
        /// <exception cref="Exception">Exception on failure</exception>
        private int ExportSensitivityReport(RuntimeTaskReportSensitivity report, string filepath, string outputformat) {
            ExportStatus = MultiContextStatus.Saving;
            // A null SensitivityReport stops here; the async wrapper records the message and sets
            // Failed.
            if ( report == null ) { throw new Exception("There are no reports to export"); }

            // The format must be "csv" or "tidy" exactly; "tidy" is the tidy CSV the main window's export writes.
            switch (outputformat) {
                case "csv":
                    SensitivityReportControl.ExportCsv(filepath, report);
                    break;
                case "tidy":
                    // For tidy output the report's time slices are set first. Then one template of
                    // entity types is cloned for each record, filled with that record's data and
                    // keyed by its iteration. A duplicate iteration number makes ToDictionary
                    // throw, and the export fails.
                    RuntimeTaskReportSensitivity.SetTimeSlices(report);
                    var entityTypes = SensitivityExportUtility.GetSensitivityEntityTypes(report);
                    var runs = report.Records.ToDictionary(r => r.Iteration, r => {
                        var types = SensitivityExportUtility.CloneEntityTypes(entityTypes);
                        SensitivityExportUtility.FillEntityTypeWithData(r, types);
                        return types; });
                    SensitivityExportUtility.WriteFile(filepath, true, entityTypes, runs, report);
                    break;
                default:
                    throw new Exception($"Exported format '{outputformat}' not supported");
            }


            this.ExportStatus = MultiContextStatus.OK ;

            return 0;
        }

        /// <summary>
        /// A value takes effect only at the next RunModelAsynch; results of a run that has already
        /// finished stay as they are.
        /// </summary>
        public void SetVariableValue(string entitytypename, string entityname, string variablename, double value) {
            MyParameterSet.AddParameter(entitytypename, entityname, variablename, value);
        }

        public void ResetParameters() {
            MyParameterSet = new ParameterSet();
        }

        /// <summary>
        /// Get simulation time
        /// </summary>
        /// <returns>relative-time flag, time slices and time stamps</returns>
        /// <exception cref="Exception">if no results available</exception>
        public Tuple<bool, DateTime[], double[]> GetTimes() {
            // Checks ModelData as well as the result, because all three tuple parts are read from
            // it.
            if ( MyScenarioResult?.ModelData == null ) { throw new Exception ( "Model did not run, no results available" ) ; }

            return new Tuple<bool, DateTime[], double[]>(this.MyScenarioResult.ModelData.IsRelativeTime,
                                                         MyScenarioResult.ModelData.TimeSlices,
                                                         MyScenarioResult.ModelData.TimeStamp);
        }

        /// <summary>
        /// Get all time series values for a single variable
        /// </summary>
        /// <param name="entitytypename"></param>
        /// <param name="entityname"></param>
        /// <param name="variablename"></param>
        /// <returns>null if not found</returns>
        /// <exception cref="Exception">if no results available</exception>
        public double[] GetResultsOneVariable(string entitytypename, string entityname, string variablename) {
            if ( MyScenarioResult == null ) { throw new Exception ( "Model did not run, no results available" ) ; }

            var entitytypedata = MyScenarioResult.ModelData.GetEntityTypeData(entitytypename);
            var entitydata = entitytypedata?.GetEntityData(entityname);
            if ( entitydata == null ) { return null; }

            // An unknown entity type, an unknown entity or a variable without an index gives null
            // rather than an exception.
            var idx = entitytypedata.GetVariableIndex(variablename);
            if ( ! idx.HasValue ) { return null; }

            // Each entity keeps all variables in one flat ResultValues array, and ResultOffsets
            // holds where each variable starts. A variable runs up to the next offset, or to the
            // end of the array for the last one. With offsets {0, 10, 20} and 30 values, variable
            // 1 spans 10..19 and variable 2 spans 20..29.
            var offset = entitydata.ResultOffsets[idx.Value];
            var len = ( entitydata.ResultOffsets.Length > ( idx.Value + 1 ) ?
                            entitydata.ResultOffsets[idx.Value + 1] :
                            entitydata.ResultValues.Length ) - offset;

            // The caller gets a copy, so changing it leaves the stored results unchanged.
            var retarray = new double[len];
            Array.Copy(entitydata.ResultValues, offset, retarray, 0, len);

            return retarray;
        }

        public string[] GetEntityNamesForEntityType(string entitytypename) {
            if ( MyScenarioResult == null ) { throw new Exception ( "Model did not run, no results available" ) ; }

            if ( MyScenarioResult.ModelData.EntityTypes.TryGetValue ( entitytypename ,
                                                                      out var et ) ) {
                return et.EntityNames;
            }

            return null;
        }

        /// <summary>
        /// Returns one array per entity, in the order of Entities, or null for an unknown type or
        /// variable.
        /// </summary>
        public double[][] GetResultsForVariableAllEntities(string entitytypename, string variablename) {
            if ( MyScenarioResult == null ) { throw new Exception ( "Model did not run, no results available" ) ; }

            var entitytypedata = MyScenarioResult.ModelData.GetEntityTypeData(entitytypename);
            if ( entitytypedata == null ) { return null; }

            var idx = entitytypedata.GetVariableIndex(variablename);
            if ( ! idx.HasValue ) { return null; }

            var retarray = new double[entitytypedata.Entities.Length][];

            for ( var i = 0 ; i < entitytypedata.Entities.Length ; i++ ) {
                var d = entitytypedata.Entities[i];

                // The length comes from the entity's active range, not from the next offset:
                // ActiveStart 3 and ActiveEnd 7 copy 5 values starting at the variable's offset.
                var nvalues = d.ActiveEnd - d.ActiveStart + 1;
                retarray[i] = new double[nvalues];
                Array.Copy(d.ResultValues, d.ResultOffsets[idx.Value], retarray[i], 0, nvalues);
            }

            return retarray;
        }


        /// <summary>
        /// Reads the loaded model rather than the results, so it needs no run, only a load. The
        /// type name matches ignoring case, and an unknown name gives null.
        /// </summary>
        public string[] GetVariableNamesForEntityType(string entitytypename)
        {
            var cap = MyModelDocument.ModelObj.EntityTypes.FirstOrDefault(t =>
                t.Name.Equals(entitytypename, StringComparison.InvariantCultureIgnoreCase));
            if ( cap == null ) { return null; }

            return cap.AllVariables.Select(v => v.Name).ToArray();
        }

        /// <summary>
        /// Like the method above, this needs a loaded model and lists names in the model's entity
        /// type order.
        /// </summary>
        public string[] GetEntityTypeNames() {
            return MyModelDocument.ModelObj.EntityTypes.Select(capsule => capsule.Name).ToArray();
        }
    }
}
