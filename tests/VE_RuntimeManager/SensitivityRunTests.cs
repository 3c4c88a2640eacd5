using System;
using System.IO;
using System.Linq;
using GarveRo;
using SynoLio;
using SynoLio.Results;
using VE_RuntimeManager;
using Xunit;

namespace Tests.VE_RuntimeManager
{
    [Collection("Runs")]
    public class SensitivityRunTests
    {
        private class App : IRuntimeAccessibleApp
        {
            public readonly string StorageDirPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            public void RuntimeTaskCreated(object task) { }
            public void RuntimeTaskFinished(object task, object result) { }
            public void IterationStarted() { }
            public string GetModelStorageDirPath() => StorageDirPath;
            public bool ShouldOverWriteResults() => true;
        }

        [Fact]
        public void ASensitivityRunRecordsEachSampleWithItsSeriesAndItsFileLoadsBack()
        {
            var model = new Model { Name = "Town" };
            model.AddSingularModelEntityType();
            var town = new EntityType("Town") { IsSingular = true };
            model.AddEntityType(town);
            town.AddItem(new AuxiliaryVariable("Growth") { EquationText = "0" });
            town.AddItem(new StockVariable("Population") { EquationText = "100" });
            town.AddItem(new FlowVariable("Births") { EquationText = "Population * Growth", ToStock = "Population" });
            var saveList = new ModelSaveList();
            saveList.Items.Add(new ModelSaveListItem(saveList) { EntityName = "Town", FieldName = "Population", Enabled = true });
            var sensitivity = new ModelSensitivityConfig("Spread") { Settings = new global::GarveRo.SensitivitySettings { Seed = 7, MaxSamples = 4, SamplingType = SensitivitySamplingType.LHS } };
            var distribution = SensitivityDistributionBase.GetDistribution(SensitivityDistributionType.Uniform);
            distribution.Min = 0;
            distribution.Max = 0.2;
            sensitivity.Parameters.Items.Add(new SensitivityParameter { EntityType = "Town", Variable = "Growth", Distribution = distribution });
            model.RunConfigs.Add(new ModelRunConfig { Name = "Base", FinalTime = 10, Timestep = 1, SaveTimeStep = 1, SaveList = saveList, Analysis = sensitivity, SensitivityFilePath = "Results" });

            var app = new App();
            var result = ModelRuns.Run(model, app);

            var report = result.SensitivityReport;
            Assert.Equal(new[] { 0, 1, 2, 3 }, report.Records.Select(r => r.Iteration));
            foreach (var record in report.Records)
            {
                var growth = record.Parameters[0];
                Assert.InRange(growth, 0, 0.2);
                Assert.Equal(100 * Math.Pow(1 + growth, 5), record.Values[0][5], 6);
            }
            var read = RuntimeTaskReportSensitivity.Load(report.BinaryFilePath);
            Assert.Equal(report.Records.Select(r => r.Parameters[0]), read.Records.Select(r => r.Parameters[0]));
            Assert.Equal(report.Records.Select(r => r.Values[0][5]), read.Records.Select(r => r.Values[0][5]));
            Directory.Delete(app.StorageDirPath, true);
        }
    }
}
