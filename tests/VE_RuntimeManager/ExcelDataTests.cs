/*
 * Exercises the Excel and CSV input loaders on files written into a fresh temporary folder for
 * each test instance. Each test builds a small model, writes rows with WriteFile, points a data
 * set at the file and reads the result back through ModelInputDataManager or
 * ModelTimeSeriesDataManager. It then checks the values, which are keyed by lowered type and
 * variable names. Load replaces the global data set's files on every call, so a test sees only the
 * file it loaded last. Dispose removes the folder and everything in it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ClosedXML.Excel;
using GarveRo;
using GarveRo.Adapter;
using GarveRo.DataEntityTypes;
using GarveRo.TimeSeriesData;
using SynoLio;
using SynoLio.ModelInput;
using VE_RuntimeManager.DataLoaders;
using VE_RuntimeManager.DataLoaders.Excel;
using VE_RuntimeManager.DataLoaders.HelperClasses;
using VE_RuntimeManager.ModelInput;
using VentityGlobals;
using Xunit;

namespace Tests.VE_RuntimeManager
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets its own folder, model and
    /// context, and Dispose runs after each test.
    /// </summary>
    public class ExcelDataTests : IDisposable
    {
        /// <summary>
        /// A GUID without hyphens keeps the folder name unique, so tests that run at the same time
        /// never share files.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "data-" + Guid.NewGuid().ToString("N"));
        private readonly Model _model = new Model { Name = "Town" };
        private readonly EntityType _person = new EntityType("Person");
        private readonly RuntimeContext _context = new RuntimeContext();

        public ExcelDataTests()
        {
            Directory.CreateDirectory(_dir);
            _model.AddEntityType(_person);
            // Person has the key Id, the attribute Color and the stock Savings with the equation
            // 100; the layouts below name these same fields, and SavingsAtStart reads Savings by
            // its lowered name.
            _person.AddItem(new VAttribute("Id", isKey: true));
            _person.AddItem(new VAttribute("Color"));
            _person.AddItem(new StockVariable("Savings") { EquationText = "100" });
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        // Each layout holds Savings 10 for p1 and 20 for p2 at time 0.
        public static IEnumerable<object[]> Layouts()
        {
            // The five layouts differ in where the time, key and variable names sit. EntityFormat
            // starts with an "Entity Type" row. Relational and TimeAcross name the variable in a
            // Varname column. TimeDown puts the keys across its first row and the times down its
            // first column. TimeAcross and TimeDown also hold a time-1 value (11 and 21), which
            // SavingsAtStart filters out.
            var layouts = new Dictionary<WorkSheetFormat, object[][]>
            {
                [WorkSheetFormat.EntityFormat] = new[]
                {
                    new object[] { "Entity Type", "Person" },
                    new object[] { "DateTime", "Id", "Color", "Savings" },
                    new object[] { 0, "p1", "Red", 10 },
                    new object[] { 0, "p2", "Blue", 20 },
                },
                [WorkSheetFormat.Tidy] = new[]
                {
                    new object[] { "Id", "Color", "Savings", "DateTime" },
                    new object[] { "p1", "Red", 10, 0 },
                    new object[] { "p2", "Blue", 20, 0 },
                },
                [WorkSheetFormat.Relational] = new[]
                {
                    new object[] { "Id", "Varname", "Value", "DateTime" },
                    new object[] { "p1", "Savings", 10, 0 },
                    new object[] { "p2", "Savings", 20, 0 },
                },
                [WorkSheetFormat.TimeAcross] = new[]
                {
                    new object[] { "Id", "Varname", 0, 1 },
                    new object[] { "p1", "Savings", 10, 11 },
                    new object[] { "p2", "Savings", 20, 21 },
                },
                [WorkSheetFormat.TimeDown] = new[]
                {
                    new object[] { "Id", "p1", "p2" },
                    new object[] { "Varname", "Savings", "Savings" },
                    new object[] { 0, 10, 20 },
                    new object[] { 1, 11, 21 },
                },
            };
            // Every layout is yielded twice, once for each extension, giving ten theory cases from
            // five tables.
            foreach (var layout in layouts)
            {
                yield return new object[] { layout.Key, ".xlsx", layout.Value };
                yield return new object[] { layout.Key, ".csv", layout.Value };
            }
        }

        /// <summary>
        /// Name defaults to Person, the entity type the layouts describe; the same name is used for
        /// the file and, in a workbook, for its only sheet.
        /// </summary>
        private string WriteFile(string extension, object[][] rows, string name = "Person")
        {
            var path = Path.Combine(_dir, name + extension);
            if (extension == ".csv")
            {
                // Invariant culture keeps numbers such as 0.5 free of locale decimal separators,
                // which could otherwise be a comma and clash with the delimiter.
                File.WriteAllLines(path, rows.Select(r => string.Join(",", r.Select(v => Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture)))));
                return path;
            }
            using (var workbook = new XLWorkbook())
            {
                var sheet = workbook.AddWorksheet(name);
                for (int r = 0; r < rows.Length; r++)
                {
                    for (int c = 0; c < rows[r].Length; c++)
                        sheet.Cell(r + 1, c + 1).Value = XLCellValue.FromObject(rows[r][c]);
                }
                workbook.SaveAs(path);
            }
            return path;
        }

        /// <summary>
        /// Loads one file through the same path a run uses: InitData reads the global data set's
        /// active files, then GetModelInputData returns the input built for that set's id.
        /// </summary>
        private ModelInputData Load(string path)
        {
            var file = new ExternalDataSetFile(path, _dir) { IsActive = true };
            // Clearing first makes this file the set's only one, so a test that loads twice sees
            // only its latest file.
            _model.GlobalDataSet.Files.Clear();
            _model.GlobalDataSet.Files.Add(file);
            var manager = new ModelInputDataManager(_model);
            manager.InitData(_context, new IModelDataNode[] { _model.GlobalDataSet }, _dir);
            return (ModelInputData)manager.GetModelInputData(_context, _model.GlobalDataSet.UniqueID, new RuntimeAdapter(_model, false));
        }

        /// <summary>
        /// Gives each entity's Savings at time 0, keyed by its key name; for every layout the
        /// result is { p1: 10, p2: 20 }.
        /// </summary>
        private static Dictionary<string, double> SavingsAtStart(ModelInputData input, RuntimeAdapter adapter)
        {
            // The adapter's maps are keyed by lowered names, so Person.Savings is found under
            // "person" and "savings".
            int savings = adapter.VariableIndexesByEntityType["person"]["savings"];
            // An entity with no time counts as time 0, and entities at other times or without a
            // Savings value are dropped. ToDictionary throws if a key appears twice at time 0, and
            // Single throws if an entity holds Savings twice, so either case fails the test.
            return input.MapEntitiesByEntityTypeName["person"].Entities.Values
                .Where(e => (e.Time ?? 0) == 0 && e.VariableValues.Any(v => v.Item1 == savings))
                .ToDictionary(e => e.EntityKey.Name, e => e.VariableValues.Single(v => v.Item1 == savings).Item2);
        }

        [Theory]
        [MemberData(nameof(Layouts))]
        public void EntityDataLoadsInEachLayout(WorkSheetFormat layout, string extension, object[][] rows)
        {
            var path = WriteFile(extension, rows);

            // The detector must recognise each layout from its rows alone before the load is
            // checked; the out value is not needed.
            Assert.Equal(layout, FormatDetector.DetectFormat(_model, path, out _));
            var input = Load(path);

            var savings = SavingsAtStart(input, new RuntimeAdapter(_model, false));
            Assert.Equal(new Dictionary<string, double> { ["p1"] = 10, ["p2"] = 20 }, savings);
        }

        [Fact]
        public void EachBlockOfACompoundKeyTypeLoads()
        {
            // Deal has two key attributes, so an entity is identified by Region and Year together.
            var deal = new EntityType("Deal");
            _model.AddEntityType(deal);
            deal.AddItem(new VAttribute("Region", isKey: true));
            deal.AddItem(new VAttribute("Year", isKey: true));
            deal.AddItem(new StockVariable("Amount") { EquationText = "0" });
            // The same block and header rows are repeated, so the sheet holds two Deal blocks of
            // one row each; the expected count of 2 requires the second block to be read as well
            // as the first.
            var block = new object[] { "Entity Type", "Deal" };
            var header = new object[] { "DateTime", "Region", "Year", "Amount" };
            var path = WriteFile(".xlsx", new[] { block, header, new object[] { 0, "North", "2020", 5 }, block, header, new object[] { 0, "South", "2021", 7 } }, "Deal");

            var input = Load(path);

            Assert.Equal(2, input.MapEntitiesByEntityTypeName["deal"].Entities.Count);
        }

        [Fact]
        public void UnchangedTidyDataComesBackFromItsCache()
        {
            // A single tidy row for p1, with Savings 10 at time 0.
            var path = WriteFile(".xlsx", new[]
            {
                new object[] { "Id", "Color", "Savings", "DateTime" },
                new object[] { "p1", "Red", 10, 0 },
            });
            var adapter = new RuntimeAdapter(_model, false);
            var first = Load(path);

            // An empty ModelInputData receives what the loader gives for the path, and it must
            // match what Load produced.
            var cached = new ModelInputData(_context);
            // The test expects true while the file is unchanged since Load read it.
            Assert.True(ExcelDataLoader.LoadExcelFileFromDataSet(path, _model, cached));
            Assert.Equal(SavingsAtStart(first, adapter), SavingsAtStart(cached, adapter));
            using (var workbook = new XLWorkbook(path))
            {
                // Cell (2, 3) is p1's Savings and becomes 99; cell (3, 1) starts a new row, so the
                // saved file also grows.
                workbook.Worksheet(1).Cell(2, 3).Value = 99;
                workbook.Worksheet(1).Cell(3, 1).Value = "a longer file";
                workbook.Save();
            }
            // Once the file is edited, the test expects false from the same call.
            Assert.False(ExcelDataLoader.LoadExcelFileFromDataSet(path, _model, new ModelInputData(_context)));
            // A full load then reads the new value, 99.
            Assert.Equal(99, SavingsAtStart(Load(path), adapter)["p1"]);
        }

        [Fact]
        public void AMissingFileIsReportedAsAnError()
        {
            // The file is never written, so the path points at nothing.
            var path = Path.Combine(_dir, "absent.xlsx");

            var input = Load(path);

            // A missing file leaves no entity types, and Load does not throw.
            Assert.Empty(input.MapEntitiesByEntityTypeName);
            // The error goes to the shared console writer's Error channel and must name the file.
            Assert.Contains(AppGlobals.ConsoleWriter.Entries, e => e.Key == ConsolePaneWriter.Channel.Error && e.Value.Contains("absent.xlsx"));
        }

        [Fact]
        public void TimeSeriesAreAggregatedOntoDataEntitiesAndInterpolated()
        {
            // IsDataEntity makes Region Data a data entity type, which the time-series manager
            // fills; its only key is Region, so the rows of several stores share one entity.
            var shops = new EntityType("Region Data") { IsDataEntity = true };
            _model.AddEntityType(shops);
            shops.AddItem(new VAttribute("Region", isKey: true));
            shops.AddItem(new DataVariable("Sales Locked"));
            shops.AddItem(new DataVariable("Sales Nearest"));
            // Two stores per region: the rows of one region are summed.
            var path = WriteFile(".xlsx", new[]
            {
                new object[] { "Region", "Store", "Varname", 0, 3 },
                new object[] { "North", "n1", "Sales", 10, 30 },
                new object[] { "North", "n2", "Sales", 5, 5 },
                new object[] { "South", "s1", "Sales", 1, 2 },
            }, "Shop");
            // The mapping links the sheet Shop to the entity type Region Data, and each row of its
            // table says how one column of the file is used.
            var mapping = new EntityTypeMapping("Shop", "Region Data");
            // Region is the key and Store is skipped so it does not split the rows; Sales feeds
            // the data variables, with Sum combining the rows of one key and time.
            mapping.MappingDataTable.Rows.Add(Row(mapping, "Region", "Key", "Region", null));
            mapping.MappingDataTable.Rows.Add(Row(mapping, "Store", "Skip", null, null));
            mapping.MappingDataTable.Rows.Add(Row(mapping, "Sales", "Variable", "Sales", "Sum"));
            var file = new ExternalDataSetFile(path, _dir) { IsActive = true, Mapping = new ModelDataFileMapping("Shop") { Mappings = new ListOfMappings { mapping } } };
            _model.GlobalTimeSeriesDataSet.Files.Add(file);
            // Times 0 to 3 in steps of 1 give four interpolated values, while the file holds only
            // times 0 and 3.
            var runConfig = new ModelRunConfig { InitialTime = 0, FinalTime = 3, Timestep = 1, InitialSaveTime = 0, FinalSaveTime = 3, SaveTimeStep = 1 };
            var adapter = new RuntimeAdapter(_model, false);
            var manager = ModelTimeSeriesDataManager.Instance;

            // As with input data, InitData comes first and the getter second; this manager is the
            // one held in Instance.
            manager.InitData(_context, new IModelDataNode[] { _model.GlobalTimeSeriesDataSet }, _dir);
            var data = (ModelTimeSeriesData)manager.GetModelTimeSeriesData(_context, _model.GlobalTimeSeriesDataSet.UniqueID, adapter, runConfig);

            // The maps are keyed by the lowered type name with an underscore for the space, as the
            // lookups here show.
            var north = data.MapDataEntitiesByEntityTypeName["region_data"].Values.Single(e => e.EntityKey.Name == "North");
            var variables = adapter.VariableIndexesByEntityType["region_data"];
            // North sums to 10 + 5 = 15 at time 0 and to 30 + 5 = 35 at time 3. Sales Locked keeps
            // 15 through times 1 and 2 and changes only at 3.
            Assert.Equal(new[] { 15.0, 15.0, 15.0, 35.0 }, north.Variables[variables["sales_locked"]].InterpolatedValues.Take(4));
            // Sales Nearest takes the nearer known point: time 1 is nearer to 0 and gives 15, and
            // time 2 is nearer to 3 and gives 35.
            Assert.Equal(new[] { 15.0, 15.0, 35.0, 35.0 }, north.Variables[variables["sales_nearest"]].InterpolatedValues.Take(4));
        }

        /// <summary>
        /// Builds one mapping row using the column names the mapping table defines.
        /// </summary>
        private static System.Data.DataRow Row(EntityTypeMapping mapping, string field, string type, string target, string aggregation)
        {
            var row = mapping.MappingDataTable.NewRow();
            row["dataFieldName"] = field;
            row["dataFieldType"] = type;
            // A DataRow takes DBNull.Value, not null, for an empty cell, so a missing target or
            // aggregation is stored as DBNull.
            row["dataEntityFieldName"] = (object)target ?? DBNull.Value;
            row["dataAggregationType"] = (object)aggregation ?? DBNull.Value;
            return row;
        }

        [Fact]
        public void AggregationsCombineTheValuesOfOneTime()
        {
            // "x" is not a number; in the expected values it adds nothing to Sum, is counted by
            // Count and makes Min 0.
            var values = new[] { "4", "x", "8", "1" };
            // Sum is 4 + 0 + 8 + 1 = 13 and Average is 13 / 4 = 3.25; Count is 4, Max 8, First 4
            // and Last 1, and Median is expected as NaN. All results are strings.
            var expected = new Dictionary<DataAggregationType, string>
            {
                [DataAggregationType.Last] = "1", [DataAggregationType.First] = "4", [DataAggregationType.Sum] = "13",
                [DataAggregationType.Count] = "4", [DataAggregationType.Min] = "0", [DataAggregationType.Max] = "8",
                [DataAggregationType.Average] = "3.25", [DataAggregationType.Median] = "NaN",
            };

            foreach (var aggregation in expected)
                Assert.Equal(aggregation.Value, HelperUtility.AggregateData(values, aggregation.Key));
            // Attribute values are text; for a, a, b with Min, the expected result is b.
            Assert.Equal("b", HelperUtility.AggregateAttributeData(new[] { "a", "a", "b" }, DataAggregationType.Min));
        }
    }
}
