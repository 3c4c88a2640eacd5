/*
 * Runs a single plain simulation scenario. It obtains the compiled model assembly for the task's
 * adapter and run configuration and builds a runtime model with the context's time control and
 * random seed. It then feeds in the loaded input and time-series data, runs the model when it has
 * no errors and packages the outcome and timings into a ScenarioResult. Any failure marks the task
 * as having errors before being rethrown. Abort is forwarded to the model once it exists.
 */
using SynoLio;
using SynoLio.Model;
using SynoLio.Results;
using VE_RuntimeManager.VE_ModelBuilder;
using VentityGlobals;
using GarveRo.Adapter;
using static VentityGlobals.ConsolePaneWriter;
using static SynoLio.Utils.IdentifierUtils;

namespace VE_RuntimeManager
{
    internal class RuntimeTask : RuntimeTaskBase
    {
        public RuntimeTask(IModelRunConfig modelRunConfig) : base(modelRunConfig)
        {
            this.ActiveRunConfig = modelRunConfig;
        }

        /// <summary>
        /// Throws CompileModelException when no assembly is available or it reports any errors, so
        /// a model is only built from a clean compile.
        /// </summary>
        private RuntimeModel CreateRuntimeModel(RuntimeContext runtimeContext)
        {
            var controller = ModelAssemblyManager.GetModelAssembly(this.Adapter, this.ActiveRunConfig);
            if (controller == null || controller.Errors.Any())
            {
                throw new CompileModelException(controller);
            }
            var runtimeGlobals = controller.VentityRuntimeGlobals;
            var started = DateTime.Now;
            // The model is created with the adapter's name and version, the context's user name,
            // the creation time, the run configuration's seed and the model definition's error
            // keeper.
            var runtimeModel = runtimeGlobals.NewRuntimeModel(runtimeContext, this, Adapter.Name, Adapter.Version, runtimeContext.UserName, started, null,  ActiveRunConfig.RandomSeed, Adapter.ModelDefinition.ErrorKeeper);
            runtimeModel.ActionLoggingEnabled = Adapter.ModelDefinition.ActionLoggingEnabled;

            runtimeModel.ActiveRunConfig = ActiveRunConfig;
            var tc = runtimeContext.GetActiveTimeControl(ActiveRunConfig);
            runtimeModel.ApplyTimeControlToModel(tc);
            runtimeModel.RandomSeed = ActiveRunConfig.RandomSeed;
            runtimeModel.TimeSeriesDataChangeCount = TimeSeriesDataChangeCount;
            
            return runtimeModel;
        }

        public override ScenarioResult? Run(RuntimeContext runtimeContext, IRuntimeAccessibleApp? app = null)
        {
            try
            {
                string resultSummary;
                TimeSpan executionDuration;
                var runtimeModel = CreateRuntimeModel(runtimeContext);
                this.Model = runtimeModel;
                // Input data is attached only after the model is built, so it is in place before
                // the time slices are found and the run starts.
                runtimeModel.RuntimeInputData = TaskInputData;
                runtimeModel.TimeSeriesData = TimeSeriesData;
                if (runtimeModel.ModelErrors.Any() == false)
                {
                    ExecutionBegan = DateTime.Now;
                    runtimeModel.FindDataTimeSlices();
                    runtimeModel.RunTheModel();
                    ExecutionCompleted = DateTime.Now;
                    executionDuration = ExecutionCompleted - ExecutionBegan;
                    resultSummary = $"Simulation completed in {executionDuration.TotalSeconds} second(s).";
                }
                else
                {
                    // With model errors, ExecutionBegan and ExecutionCompleted are not set here,
                    // so the result carries whatever values they already held.
                    executionDuration = TimeSpan.Zero;
                    this.HadErrors = true;
                    resultSummary = "Model had errors and was not simulated.";
                }
                // Captured before the ScenarioResult is built, so the logged time below covers
                // building and filling the result.
                var resultCompletedAt = DateTime.Now;
                var scenarioResult = new ScenarioResult(runtimeModel);
                scenarioResult.UniqueID = GenerateUniqueIdString();
                scenarioResult.Summary = resultSummary;
                scenarioResult.RunDuration = executionDuration;
                scenarioResult.CompletedAt = DateTime.Now;
                scenarioResult.ScenarioName = Name;
                scenarioResult.ScenarioConstructionBegan = ConstructionBegan;
                scenarioResult.ScenarioConstructionCompleted = ConstructionCompleted;
                scenarioResult.ScenarioExecutionBegan = ExecutionBegan;
                scenarioResult.ScenarioExecutionCompleted = ExecutionCompleted;
                var timeToCreateScenarioResult = DateTime.Now;
                VentityGlobals.AppGlobals.ConsoleWriter.AppendWithTimestamp(Channel.Run, $"\tIt took {(timeToCreateScenarioResult - resultCompletedAt).TotalMilliseconds} milliseconds to Create the ScenarioResult.");
                return scenarioResult;

            }
            catch (Exception)
            {
                this.HadErrors = true;
                // A bare rethrow keeps the original stack trace; HadErrors is set first so callers
                // inspecting the task see the failure.
                throw;
            }
        }

        public override void Init()
        {
        }

        /// <summary>
        /// Does nothing until Run has stored the model, so an abort during model creation reaches
        /// only the manager's adapter flag.
        /// </summary>
        public override void Abort()
        {
            this.Model?.Abort();
        }
    }
}
