using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using GarveRo;
using GarveRo.Adapter;
using SynoLio;
using SynoLio.Results;
using VE_RuntimeManager;
using VE_RuntimeManager.ModelInput;

// The tests run one after another: Mono's runtime can crash when several threads load assembly
// references at once, as parallel test classes and the in-memory model assemblies do.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
[assembly: Tests.TestThreadIsTheWindowThread]

namespace Tests
{
    /// <summary>
    /// Under Mono, a control gives the thread that makes it a Windows Forms synchronization context,
    /// and every such context sends its work to the thread that made the first of them. The tests
    /// run on whichever pool thread is free, so before each test its thread becomes the one the
    /// contexts send to, as the program's window thread is (else an await in a view waits for a
    /// thread that pumps nothing); after it, the context its controls gave the thread is taken off,
    /// so that a later test on that thread that makes no controls has none.
    /// </summary>
    internal sealed class TestThreadIsTheWindowThreadAttribute : Xunit.Sdk.BeforeAfterTestAttribute
    {
        private static readonly FieldInfo InvokeControl =
            typeof(WindowsFormsSynchronizationContext).GetField("invoke_control", BindingFlags.NonPublic | BindingFlags.Static);

        public override void Before(MethodInfo methodUnderTest)
        {
            var context = SynchronizationContext.Current;
            var control = new Control();
            control.CreateControl();
            InvokeControl.SetValue(null, control);
            SynchronizationContext.SetSynchronizationContext(context);
        }

        public override void After(MethodInfo methodUnderTest) => SynchronizationContext.SetSynchronizationContext(null);
    }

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
