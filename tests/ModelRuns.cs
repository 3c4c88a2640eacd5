using System.Linq;
using GarveRo;
using GarveRo.Adapter;
using SynoLio;
using SynoLio.Results;
using VE_RuntimeManager;
using VE_RuntimeManager.ModelInput;

namespace Tests
{
    /// <summary>
    /// Runs a model the way the program does: the model is checked and sequenced, then its first
    /// run configuration runs. The tests that run models share one collection, because the run
    /// manager and the runtime's clock are shared.
    /// </summary>
    internal static class ModelRuns
    {
        public static ScenarioResult Run(Model model, IRuntimeAccessibleApp app = null)
        {
            model.MyModelChecker.PrepareModelForRun();
            var context = new RuntimeContext { MyModelInputDataManager = new ModelInputDataManager(model), MyModelTimeSeriesDataManager = new ModelTimeSeriesDataManager() };
            context.StorageDirPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "model runs");
            ((ModelInputDataManager)context.MyModelInputDataManager).InitData(context, model.InputDataNodes, null, true);
            ((ModelTimeSeriesDataManager)context.MyModelTimeSeriesDataManager).InitData(context, model.TimeSeriesDataNodes, null, true);
            var adapter = new RuntimeAdapter(model, false);
            context.EntityTypeIndexes = adapter.EntityTypeIndexes;
            context.VariableIndexesByEntityType = adapter.VariableIndexesByEntityType;
            context.AttributeIndexesByEntityType = adapter.AttributeIndexesByEntityType;
            context.TableFunctionsByEntityType = adapter.TableFunctionIndexesByEntityType;
            return RuntimeManager.Instance.Run(context, adapter, app).First();
        }
    }
}
