using System;
using System.Collections.Generic;
using GarveRo;
using GarveRo.Adapter;
using SynoLio;
using SynoLio.Model;
using SynoLio.Results;
using VE_RuntimeManager;
using VE_RuntimeManager.ModelInput;

namespace Tests
{
    /// <summary>
    /// Runs a model the way the program does: the model is checked and sequenced, then its first
    /// run configuration runs.
    /// </summary>
    internal static class ModelRuns
    {
        public static ScenarioResult Run(Model model)
        {
            model.MyModelChecker.PrepareModelForRun();
            var adapter = new RuntimeAdapter(model, false);
            // Until RuntimeManager comes into the build, its simulation task is made directly.
            var task = (RuntimeTaskBase)Activator.CreateInstance(typeof(RuntimeTaskBase).Assembly.GetType("VE_RuntimeManager.RuntimeTask"), adapter.RunConfigs[0]);
            task.Adapter = adapter;
            task.Name = adapter.RunConfigs[0].Name;
            var context = new RuntimeContext();
            var manager = new ModelInputDataManager(model);
            manager.InitData(context, new IModelDataNode[] { model.GlobalDataSet }, "");
            task.TaskInputData = new List<IModelInputData> { manager.GetModelInputData(context, model.GlobalDataSet.UniqueID, adapter) };
            task.TimeSeriesData = new List<IModelTimeSeriesData>();
            return task.Run(context);
        }
    }
}
