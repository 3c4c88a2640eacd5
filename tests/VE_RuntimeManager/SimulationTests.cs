using System;
using System.Linq;
using GarveRo;
using SynoLio;
using SynoLio.Results;
using VenUtils;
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

        [Fact]
        public void ABuiltInMacroAndATableFunctionGiveTheValuesOfTheirDefinitions()
        {
            var town = _model.EntityTypeByName("Model");
            town.AddItem(new AuxiliaryVariable("Time"));
            town.AddItem(new AuxiliaryVariable("Input") { EquationText = "IfThenElse(Time >= 1, 10, 0)" });
            town.AddItem(new AuxiliaryVariable("Smoothed") { EquationText = "SMOOTH(Input, 4)" });
            town.AddItem(new TableFunction("Effect") { XAxisMax = 10, YAxisMax = 3, DataPoints = new[] { new PointD(0, 0), new PointD(5, 1), new PointD(10, 3) } });
            town.AddItem(new AuxiliaryVariable("Effect Now") { EquationText = "Effect(Smoothed)" });
            _model.RunConfigs.Add(new ModelRunConfig { Name = "Base", FinalTime = 6, Timestep = 1, SaveTimeStep = 1 });

            var result = ModelRuns.Run(_model);

            Assert.True(result.RanSuccessfully, string.Join("\n", result.ModelErrors));
            var smoothed = 10 * (1 - Math.Pow(0.75, 4));
            Assert.Equal(smoothed, Series(result, "Model", "Smoothed")[5], 9);
            Assert.Equal(1 + (smoothed - 5) / 5 * 2, Series(result, "Model", "Effect Now")[5], 9);
        }
    }
}
