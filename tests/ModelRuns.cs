using System;
using System.Collections.Generic;
using GarveRo;
using GarveRo.Adapter;
using SynoLio;
using SynoLio.Model;
using SynoLio.Results;
using VE_RuntimeManager;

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
            task.TaskInputData = new List<IModelInputData>();
            task.TimeSeriesData = new List<IModelTimeSeriesData>();
            return task.Run(new RuntimeContext());
        }
    }
}
