using System.Linq;
using GarveRo;
using GarveRo.Adapter;
using SynoLio;
using SynoLio.Results;
using VE_RuntimeManager;
using VE_RuntimeManager.ModelInput;

// The tests run one after another: Mono's runtime can crash when several threads load assembly
// references at once, as parallel test classes and the in-memory model assemblies do.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Runs a model the way the program does: the model is checked and sequenced, then its first
    /// run configuration runs. The tests that run models share one collection, because the run
    /// manager and the runtime's clock are shared.
    /// </summary>
    internal static class ModelRuns
    {
        /// <summary>
        /// The model's folder, where its data files are.
        /// </summary>
        public static readonly string StorageDirPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "model runs");

        public static ScenarioResult Run(Model model, IRuntimeAccessibleApp app = null)
        {
            model.MyModelChecker.PrepareModelForRun();
            var context = new RuntimeContext { MyModelInputDataManager = new ModelInputDataManager(model), MyModelTimeSeriesDataManager = new ModelTimeSeriesDataManager() };
            context.StorageDirPath = StorageDirPath;
            ((ModelInputDataManager)context.MyModelInputDataManager).InitData(context, model.InputDataNodes, context.StorageDirPath, true);
            ((ModelTimeSeriesDataManager)context.MyModelTimeSeriesDataManager).InitData(context, model.TimeSeriesDataNodes, context.StorageDirPath, true);
            var adapter = new RuntimeAdapter(model, false);
            context.EntityTypeIndexes = adapter.EntityTypeIndexes;
            context.VariableIndexesByEntityType = adapter.VariableIndexesByEntityType;
            context.AttributeIndexesByEntityType = adapter.AttributeIndexesByEntityType;
            context.TableFunctionsByEntityType = adapter.TableFunctionIndexesByEntityType;
            // Enumerated to the end, as a run of all the configurations is, so an abort is reported.
            return RuntimeManager.Instance.Run(context, adapter, app).ToList().First();
        }
    }
}
