using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using ClosedXML.Excel;
using GarveRo;
using SynoLio;
using SynoLio.Attributes;
using SynoLio.Results;
using VE_RuntimeManager;
using Xunit;

namespace Tests.VE_RuntimeManager
{
    [Collection("Runs")]
    public class ResultsReportTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "ResultsReportTests_" + Guid.NewGuid().ToString("N"));

        public ResultsReportTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// A town whose population starts at initialPopulation and grows by a tenth a year, from
        /// time 0 to 10 in steps of timestep; the save list keeps Population. With named, the town
        /// has a Mayor without a value and a Motto "Grow", and the visitors come from a data table
        /// that holds none. With withFarm, a farm with a herd of 10 that grows by 5 a year comes
        /// along.
        /// </summary>
        private static ScenarioResult RunTown(string runName, double initialPopulation, bool withFarm = false, double timestep = 1, bool named = false)
        {
            var model = new Model { Name = "Town" };
            model.AddSingularModelEntityType();
            var town = new EntityType("Town") { IsSingular = true };
            model.AddEntityType(town);
            town.AddItem(new StockVariable("Population") { EquationText = initialPopulation.ToString(CultureInfo.InvariantCulture) });
            town.AddItem(new FlowVariable("Births") { EquationText = "Population * 0.1", ToStock = "Population" });
            if (named)
            {
                town.AddItem(new VAttribute("Mayor"));
                town.AddItem(new VAttribute("Motto", expression: "\"Grow\""));
                var visitor = new EntityType("Visitor");
                model.AddEntityType(visitor);
                visitor.AddItem(new StockVariable("Money") { EquationText = "5" });
                var table = BuiltinDataSetFile.makeNew(model);
                table.IsActive = true;
                model.GlobalDataSet.Files.Add(table);
                model.ActiveDataSet = model.GlobalDataSet;
            }
            var saveList = new ModelSaveList();
            saveList.Items.Add(new ModelSaveListItem(saveList) { EntityName = "Town", FieldName = "Population", Enabled = true });
            if (withFarm)
            {
                var farm = new EntityType("Farm") { IsSingular = true };
                model.AddEntityType(farm);
                farm.AddItem(new StockVariable("Herd") { EquationText = "10" });
                farm.AddItem(new FlowVariable("Calves") { EquationText = "5", ToStock = "Herd" });
                saveList.Items.Add(new ModelSaveListItem(saveList) { EntityName = "Farm", FieldName = "Herd", Enabled = true });
            }
            model.RunConfigs.Add(new ModelRunConfig { Name = runName, FinalTime = 10, Timestep = timestep, SaveTimeStep = timestep, SaveList = saveList });

            var result = ModelRuns.Run(model);
            Assert.True(result.RanSuccessfully, string.Join("\n", result.ModelErrors));
            return result;
        }

        private static double Population(double initialPopulation, double time) => initialPopulation * Math.Pow(1.1, time);

        /// <summary>
        /// Writes the report of the result in the format and layout, and gives its cells as text,
        /// row by row: of the Town sheet for .xlsx, of the whole file for .csv.
        /// </summary>
        private string[][] Report(ScenarioResult result, string format, ReportingStyle style)
        {
            var path = Path.Combine(_folder, style + "." + format);
            TabularFileReporter.CreateReport(result, path, null, null, format, style, false);
            if (format == "csv")
                return File.ReadAllLines(path).Select(line => line.Split(',')).ToArray();
            using (var workbook = new XLWorkbook(path))
            {
                var sheet = workbook.Worksheet("Town");
                var last = sheet.LastCellUsed().Address;
                return Enumerable.Range(1, last.RowNumber).Select(r => Enumerable.Range(1, last.ColumnNumber)
                    .Select(c => sheet.Cell(r, c).Value.ToString(CultureInfo.InvariantCulture)).ToArray()).ToArray();
            }
        }

        private static double Number(string text) => double.Parse(text, CultureInfo.InvariantCulture);

        /// <summary>
        /// The vertical layout: a header row "VarName", "Population", then a row per time with
        /// the time in the first column and the population under its name; a time without an
        /// expected value holds no number.
        /// </summary>
        private static void AssertVertical(string[][] cells, Func<int, double?> expected)
        {
            var header = Array.FindIndex(cells, r => r.Contains("Population"));
            var column = Array.IndexOf(cells[header], "Population");
            Assert.Equal("VarName", cells[header][0]);
            for (var t = 0; t <= 10; t++)
            {
                var row = cells[header + 1 + t];
                Assert.Equal(t, Number(row[0]));
                if (expected(t) == null)
                    Assert.False(double.TryParse(row[column], NumberStyles.Float, CultureInfo.InvariantCulture, out _));
                else
                    Assert.Equal(expected(t).Value, Number(row[column]), 6);
            }
        }

        /// <summary>
        /// The horizontal layout: a row "VarName" with the times, and a row "Population" with the
        /// population under each time; a time without an expected value holds no number.
        /// </summary>
        private static void AssertHorizontal(string[][] cells, Func<int, double?> expected)
        {
            var values = Array.FindIndex(cells, r => r[0] == "Population");
            var times = Array.FindLastIndex(cells, values, r => r[0] == "VarName");
            for (var t = 0; t <= 10; t++)
            {
                Assert.Equal(t, Number(cells[times][1 + t]));
                if (expected(t) == null)
                    Assert.False(double.TryParse(cells[values][1 + t], NumberStyles.Float, CultureInfo.InvariantCulture, out _));
                else
                    Assert.Equal(expected(t).Value, Number(cells[values][1 + t]), 6);
            }
        }

        [Fact]
        public void VerticalAndHorizontalReportsHoldEachValueUnderItsTime()
        {
            var result = RunTown("Base", 100);
            foreach (var format in new[] { "xlsx", "csv" })
            {
                AssertVertical(Report(result, format, ReportingStyle.Vertical), t => Population(100, t));
                AssertHorizontal(Report(result, format, ReportingStyle.Horizontal), t => Population(100, t));
            }
            // a town without a name keeps its values
            result.ModelData.GetEntityTypeData("Town").Entities[0].UniqueName = null;
            AssertVertical(Report(result, "csv", ReportingStyle.Vertical), t => Population(100, t));
            AssertHorizontal(Report(result, "csv", ReportingStyle.Horizontal), t => Population(100, t));
            // the town's name heads its values, which stay beside their times; the mayor has no value
            var named = RunTown("Base", 100, named: true);
            Assert.Empty(named.ModelData.GetEntityTypeData("Visitor").Entities);
            var cells = Report(named, "csv", ReportingStyle.Vertical);
            Assert.Contains(cells, r => r.SequenceEqual(new[] { "", "Town", "Town", "Town" }));
            Assert.Contains(cells, r => r.SequenceEqual(new[] { "0", "", "Grow", "100" }));
            cells = Report(named, "csv", ReportingStyle.Horizontal);
            var population = Array.FindIndex(cells, r => r[0] == "Population");
            var times = cells[Array.FindLastIndex(cells, population, r => r[0] == "VarName")];
            Assert.Equal("100", cells[population][Array.IndexOf(times, "0")]);
        }

        [Fact]
        public void TidyReportsHoldARowPerTime()
        {
            var result = RunTown("Base", 100);
            foreach (var format in new[] { "xlsx", "csv" })
            {
                var cells = Report(result, format, ReportingStyle.Tidy);

                var header = Array.FindIndex(cells, r => r.Contains("Population"));
                Assert.Equal(new[] { "DateTime", "Population" }, cells[header].Take(2));
                if (format == "csv")
                    Assert.Equal("#Town#", cells[header - 1][0]);
                for (var t = 0; t <= 10; t++)
                {
                    Assert.Equal(t, Number(cells[header + 1 + t][0]));
                    Assert.Equal(Population(100, t), Number(cells[header + 1 + t][1]), 6);
                }
                Assert.True(cells.Length == header + 12 || cells[header + 12][0] == "", "one row per time from 0 to 10");
            }
        }

        [Fact]
        public void AnEntityActiveFromALaterSliceIsReportedAtItsTimes()
        {
            // Nothing in a test run creates an entity later yet, so the town is made to start at
            // slice 3: its saved range then holds only the slices from 3 on, as for an entity
            // created at slice 3.
            var result = RunTown("Base", 100);
            var town = result.ModelData.GetEntityTypeData("Town").Entities[0];
            town.ResultValues = town.ResultValues.Skip(3).ToArray();
            town.ActiveStart = 3;

            foreach (var format in new[] { "xlsx", "csv" })
            {
                AssertVertical(Report(result, format, ReportingStyle.Vertical), t => t < 3 ? (double?)null : Population(100, t));
                AssertHorizontal(Report(result, format, ReportingStyle.Horizontal), t => t < 3 ? (double?)null : Population(100, t));
            }
        }

        [Fact]
        public void TwoRunsWithDifferentInitialValuesDifferAtEveryTime()
        {
            var diff = new ScenarioResultDiff(RunTown("Base", 100), RunTown("Double", 200));

            Assert.False(diff.Compare(0, false, false, 0));

            Assert.Equal("Found 11 differences", diff.Message);
            var table = diff.DiffDS.Tables["Town"];
            Assert.Equal(11, table.Rows.Count);
            foreach (DataRow row in table.Rows)
            {
                var time = (double)row["DateTime"];
                Assert.Equal(Population(100, time), Number((string)row["Population(1)"]), 6);
                Assert.Equal(Population(200, time), Number((string)row["Population(2)"]), 6);
            }
        }

        [Fact]
        public void TwoEqualRunsDoNotDiffer()
        {
            var diff = new ScenarioResultDiff(RunTown("Base", 100), RunTown("Again", 100));

            Assert.True(diff.Compare(0, false, false, 0));

            Assert.Equal("Found 0 differences", diff.Message);
            Assert.Empty(diff.DiffDS.Tables);
        }

        [Fact]
        public void RunsWithOtherTimeStepsAreComparedAtEqualTimesAndATypeOfOneRunAtItsOwnTimes()
        {
            var diff = new ScenarioResultDiff(RunTown("Base", 100), RunTown("HalfStep", 100, true, 0.5));

            Assert.False(diff.Compare(0, false, false, 0));

            // Euler's steps: 100 * 1.1 after a whole step, 100 * 1.05 * 1.05 after two half steps.
            var town = diff.DiffDS.Tables["Town"].Rows.Cast<DataRow>().Single(r => (double)r["DateTime"] == 1);
            Assert.Equal(110, Number((string)town["Population(1)"]), 6);
            Assert.Equal(110.25, Number((string)town["Population(2)"]), 6);
            var farm = diff.DiffDS.Tables["Farm"];
            Assert.Equal(21, farm.Rows.Count);
            Assert.False(farm.Columns.Contains("Herd(1)"));
            foreach (DataRow row in farm.Rows)
                Assert.Equal(10 + 5 * (double)row["DateTime"], Number((string)row["Herd(2)"]), 6);
        }

        [Fact]
        public void ASavedResultLoadsBackEqual()
        {
            var result = RunTown("Base", 100);
            var path = Path.Combine(_folder, "Base.result");

            ScenarioResultSerializer.SaveToFileBinary(result, path, true);
            var loaded = ScenarioResultSerializer.LoadFromFileBinary(path);

            Assert.Equal(result.UniqueID, loaded.UniqueID);
            Assert.Equal(result.ScenarioName, loaded.ScenarioName);
            Assert.Equal(result.RanSuccessfully, loaded.RanSuccessfully);
            Assert.Equal(result.ModelData.EntityTypeNames, loaded.ModelData.EntityTypeNames);
            Assert.Equal(result.ModelData.TimeStamp, loaded.ModelData.TimeStamp);
            var town = loaded.ModelData.GetEntityTypeData("town");
            Assert.Equal(new[] { "Population" }, town.VariableNames);
            Assert.Equal(result.ModelData.GetEntityTypeData("Town").Entities[0].UniqueName, town.Entities[0].UniqueName);
            Assert.Equal(result.ModelData.GetEntityTypeData("Town").Entities[0].VariableValues(0), town.Entities[0].VariableValues(0));
        }
    }
}
