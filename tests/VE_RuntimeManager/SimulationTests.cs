using System;
using System.Linq;
using GarveRo;
using SynoLio;
using SynoLio.Results;
using Xunit;

namespace Tests.VE_RuntimeManager
{
    public class SimulationTests
    {
        private readonly Model _model = new Model { Name = "Town" };

        public SimulationTests()
        {
            _model.AddSingularModelEntityType();
        }

        private static double[] Series(ScenarioResult result, string entityType, string variable)
        {
            var type = result.ModelData.GetEntityTypeData(entityType);
            var index = type.GetVariableIndex(variable);
            return index == null ? null : type.Entities[0].VariableValues(index.Value);
        }

        [Fact]
        public void AStockGrowsByItsInflowAndTheSaveListDecidesWhatIsKept()
        {
            var town = new EntityType("Town") { IsSingular = true };
            _model.AddEntityType(town);
            town.AddItem(new StockVariable("Population") { EquationText = "100" });
            town.AddItem(new FlowVariable("Births") { EquationText = "Population * 0.1", ToStock = "Population" });
            var saveList = new ModelSaveList();
            saveList.Items.Add(new ModelSaveListItem(saveList) { EntityName = "Town", FieldName = "Population", Enabled = true });
            _model.RunConfigs.Add(new ModelRunConfig { Name = "Base", FinalTime = 10, Timestep = 1, SaveTimeStep = 1, SaveList = saveList });

            var result = ModelRuns.Run(_model);

            Assert.True(result.RanSuccessfully, string.Join("\n", result.ModelErrors));
            Assert.Equal(100 * Math.Pow(1.1, 10), Series(result, "Town", "Population")[10], 6);
            Assert.Null(Series(result, "Town", "Births"));
        }
    }
}
