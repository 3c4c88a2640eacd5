/*
 * Imports a .mdl model file into a new, empty model, then checks the result and runs it. The test
 * checks that the singular Town, the Region type, its stocks, flows, table function and units come
 * out with the expected equations and links. It checks the whole model, requiring every variable
 * to stay below error status, replaces the run settings with one three-year run, and compares each
 * variable's saved values with figures worked out by hand.
 */
using System;
using System.IO;
using System.Linq;
using GalraTia;
using GalraTia.Import;
using GarveRo;
using SynoLio;
using SynoLio.Results;
using Xunit;

namespace Tests.GalraTia
{
    /// <summary>
    /// Tests in the same xUnit collection run one after another, never in parallel.
    /// </summary>
    [Collection("Runs")]
    public class ImportTests
    {
        /// <summary>
        /// Reads the first four saved values of a variable of the first Town entity, at times 0 to
        /// 3, rounded to four places so that exact literals can be compared.
        /// </summary>
        private static double[] Series(ScenarioResult result, string variable)
        {
            var type = result.ModelData.GetEntityTypeData("Town");
            return type.Entities[0].VariableValues(type.GetVariableIndex(variable).Value).Take(4).Select(v => Math.Round(v, 4)).ToArray();
        }

        /// <summary>
        /// Town.mdl: Population (Births in, Deaths out, the larger of two values at the start), Total Born fed by
        /// Births too, a crowding table, units, Shops and the Opening Year by Region, and the years passed on the model's clock.
        /// </summary>
        [Fact]
        public void AnMdlModelImportsWithItsStocksFlowsTablesAndUnitsAndRuns()
        {
            // Each call gets a fresh folder under the temporary config home, so no earlier import
            // can collide.
            var doc = ModelDocument.MakeEmptyModelAtDir("Town", AppDataFolder.NewModelDir("Town"));

            new VensimModel(doc).ImportMdlFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GalraTia", "Data", "Town.mdl"));

            var model = doc.ModelObj;
            var town = model.EntityTypeByName("Town");
            Assert.True(town.IsSingular);
            Assert.Equal("MAX(Minimum Population, Initial Population)", ((StockVariable)town.GetVariable("Population")).EquationText);
            var births = (FlowVariable)town.GetVariable("Births");
            Assert.Equal(("Population * Birth Rate * Crowding Effect(Population / Capacity)", "Population", "Person/Year"), (births.EquationText, births.ToStock, births.Units));
            Assert.Equal("Population", ((FlowVariable)town.GetVariable("Deaths")).FromStock);
            // Births feeds two stocks, so the import adds a second flow, Births1, whose equation
            // is Births and which fills Total Born.
            var bornFlow = (FlowVariable)town.GetVariable("Births1");
            Assert.Equal(("Births", "Total Born"), (bornFlow.EquationText, bornFlow.ToStock));
            var crowding = (TableFunction)town.GetVariable("Crowding Effect");
            // Flattened as x, y pairs: (0, 1), (1, 0.5), (2, 0).
            Assert.Equal(new[] { 0, 1, 1, 0.5, 2, 0.0 }, crowding.DataPoints.SelectMany(p => new[] { p.X, p.Y }));
            Assert.Equal((2.0, 1.0), (crowding.XAxisMax, crowding.YAxisMax));
            var region = model.EntityTypeByName("Region");
            Assert.NotNull(region.GetAttribute("Region"));
            Assert.Equal("Floor Space/ 100", region.GetVariable("Shops").EquationText);
            Assert.Equal("Model.Time + Town.Lifetime", region.GetVariable("Opening Year").EquationText);
            Assert.All(new[] { "Person", "Shop", "m" }, u => Assert.NotNull(model.GetUnit(u)));

            model.MyModelChecker.CheckWholeModel();
            // The variable's name is the failure message, so the failing variable is named.
            Assert.All(model.AllCapsules.SelectMany(c => c.AllVariables), v => Assert.True(v.ErrorStatus < VErrorStatus.Error, v.Name));
            model.RunConfigs.Clear();
            model.RunConfigs.Add(new ModelRunConfig { Name = "Base", FinalTime = 3, Timestep = 1, SaveTimeStep = 1 });
            var result = ModelRuns.Run(model);

            Assert.True(result.RanSuccessfully, string.Join("\n", result.ModelErrors));
            // births are a tenth of the people, less 5% per 100 people; a fiftieth die
            Assert.Equal(new[] { 100, 107.5, 115.5222, 124.0967 }, Series(result, "Population"));
            // At 100 people births are 10 × 0.95 = 9.5 and deaths 2, giving 107.5; Total Born
            // gains the same 9.5.
            Assert.Equal(new[] { 0, 9.5, 19.6722, 30.5571 }, Series(result, "Total Born"));
            Assert.Equal(new[] { 0, 1, 2, 3.0 }, Series(result, "Years Passed"));
        }
    }
}
