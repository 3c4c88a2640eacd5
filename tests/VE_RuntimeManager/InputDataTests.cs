/*
 * Checks how run input is built from sources other than files: the model's built-in data tables,
 * the default data set and slider values set in the GUI. It also covers the Excel template, the
 * aggregation and field-type pick lists, and the runtime settings. Each test adds items to a small
 * Person type and builds a RuntimeAdapter once the model is complete. Values are then read through
 * the adapter's index maps, which are keyed by lowered names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarveRo;
using GarveRo.Adapter;
using SynoLio;
using SynoLio.Model;
using SynoLio.ModelInput;
using VE_RuntimeManager;
using VE_RuntimeManager.DataLoaders;
using VE_RuntimeManager.Initialization;
using VE_RuntimeManager.ModelInput;
using Xunit;

namespace Tests.VE_RuntimeManager
{
    /// <summary>
    /// A new instance for each test gives each test its own model and context.
    /// </summary>
    public class InputDataTests
    {
        private readonly Model _model = new Model { Name = "Town" };
        private readonly EntityType _person = new EntityType("Person");
        private readonly RuntimeContext _context = new RuntimeContext();

        public InputDataTests()
        {
            _model.AddEntityType(_person);
            _person.AddItem(new VAttribute("Id", isKey: true));
            _person.AddItem(new VAttribute("Color"));
            _person.AddItem(new StockVariable("Savings") { EquationText = "100" });
        }

        /// <summary>
        /// Builds a new adapter on every read, so it reflects the items the test has added so far;
        /// a test that needs steady indexes keeps one in a local.
        /// </summary>
        private RuntimeAdapter Adapter => new RuntimeAdapter(_model, false);

        /// <summary>
        /// Looks up the index of a Person field in an attribute or variable map; the field must be
        /// lowered, e.g. "savings".
        /// </summary>
        private static int Index(Dictionary<string, Dictionary<string, int>> maps, string field) => maps["person"][field];

        [Fact]
        public void BuiltinDataTablesLoadAsRunInput()
        {
            // The test relies on makeNew giving a table for each of the model's entity types, so
            // Person's table exists here.
            var file = BuiltinDataSetFile.makeNew(_model);
            file.IsActive = true;
            var table = file.Data["Person"];
            // The Savings column is found by item name and then used as the row index, while Id
            // and Color are set by name.
            var savingsColumn = table.GetColumnForItem("Savings");
            foreach (var (id, color, savings) in new[] { ("p1", "Red", 10.0), ("p2", "Blue", 20.0) })
            {
                // AddInputData adds a row for the given id; only rows marked Enabled take part, as
                // p3 shows.
                var row = table.AddInputData(id);
                row["Id"] = id;
                row["Color"] = color;
                row[savingsColumn] = savings;
                row.Enabled = true;
            }
            // p3 is never enabled, so it must be missing from the result.
            var disabled = table.AddInputData("p3");
            disabled["Id"] = "p3";
            _model.GlobalDataSet.Files.Add(file);
            var adapter = Adapter;
            var manager = new ModelInputDataManager(_model);

            // Built-in tables need no folder, so the data path is empty.
            manager.InitData(_context, new IModelDataNode[] { _model.GlobalDataSet }, "");
            var input = (ModelInputData)manager.GetModelInputData(_context, _model.GlobalDataSet.UniqueID, adapter);

            // Ordering by key name gives p1 then p2, so the checks by position below are stable.
            var people = input.MapEntitiesByEntityTypeName["person"].Entities.Values.OrderBy(e => e.EntityKey.Name).ToList();
            Assert.Equal(new[] { "p1", "p2" }, people.Select(p => p.EntityKey.Name));
            Assert.Equal("Blue", people[1].AttributeValues[Index(adapter.AttributeIndexesByEntityType, "color")]);
            Assert.Equal("p1", people[0].AttributeValues[Index(adapter.AttributeIndexesByEntityType, "id")]);
            // Savings is the only variable, so each entity holds one (index, value) pair; p2's
            // value is 20.
            Assert.Equal(Tuple.Create(Index(adapter.VariableIndexesByEntityType, "savings"), 20.0), people[1].VariableValues.Single());
            // Rows without a time are placed at time 0, which is the only key.
            Assert.Equal(new[] { 0.0 }, input.SortedKeysOfMapEntitiesByTime);
            // A second call with the same id returns the same object rather than new input.
            Assert.Same(input, manager.GetModelInputData(_context, _model.GlobalDataSet.UniqueID, adapter));
        }

        [Fact]
        public void ARowOfACompoundKeyTypeWithoutItsKeysIsLeftOut()
        {
            var deal = new EntityType("Deal");
            _model.AddEntityType(deal);
            deal.AddItem(new VAttribute("Region", isKey: true));
            deal.AddItem(new VAttribute("Year", isKey: true));
            var file = BuiltinDataSetFile.makeNew(_model);
            file.IsActive = true;
            var table = file.Data["Deal"];
            // The row is added with a null id, and its keys come from Region and Year.
            var row = table.AddInputData(null);
            row["Region"] = "North";
            row["Year"] = "2020";
            row.Enabled = true;
            // This second enabled row has neither key, so only the first row yields an entity.
            table.AddInputData(null).Enabled = true;
            _model.GlobalDataSet.Files.Add(file);
            var manager = new ModelInputDataManager(_model);

            manager.InitData(_context, new IModelDataNode[] { _model.GlobalDataSet }, "");
            var input = (ModelInputData)manager.GetModelInputData(_context, _model.GlobalDataSet.UniqueID, Adapter);

            Assert.Single(input.MapEntitiesByEntityTypeName["deal"].Entities);
        }

        [Fact]
        public void TheDefaultDataSetGivesOneEntityPerType()
        {
            var manager = new ModelInputDataManager(_model);

            // The default set is given no rows, yet it yields one Person entity named after the
            // type plus the default suffix.
            manager.InitData(_context, new IModelDataNode[] { _model.DefaultDataSet }, "");
            var input = manager.GetModelInputData(_context, _model.DefaultDataSet.UniqueID, Adapter);

            Assert.Equal("Person" + Model.DEFAULT_SUFFIX_FOR_ENTITY, input.MapEntitiesByEntityTypeName["person"].Entities.Keys.Single().Name);
            // An id that was never initialised makes the getter throw.
            Assert.Throws<ApplicationException>(() => manager.GetModelInputData(_context, "no such set", Adapter));
        }

        [Fact]
        public void SliderValuesBecomeRunInputAndAreUpdatedAndCleared()
        {
            // Both controls are bound to Person.Savings; the slider starts at 5 and the
            // multi-slider at 7.
            _person.AddItem(new VSlider("Savings Slider") { BoundVar = "Person.Savings", InitialValue = "5" });
            _person.AddItem(new VMultiSlider("Savings Path") { BoundVar = "Person.Savings", InitialValue = "7" });
            var adapter = Adapter;
            // The GUI manager reads type and field indexes from the context, so they are copied
            // from the adapter later used to read the result; Person is marked singular.
            _context.EntityTypeIndexes = adapter.EntityTypeIndexes;
            _context.AttributeIndexesByEntityType = adapter.AttributeIndexesByEntityType;
            _context.VariableIndexesByEntityType = adapter.VariableIndexesByEntityType;
            _context.SingularEntityHashSet = new HashSet<string> { "person" };
            var gui = new InputDataFromGuiManager(_model);
            // The slider's value goes to entity p1.
            gui.AddInputDataFromSlider(_person.MyTag, "Savings Slider", "person", "p1");
            // The multi-slider point named _tBar_1 goes to entity p2 at time 5.
            gui.AddInputDataFromMultiSlider(_person.MyTag, "Person.Savings", "_tBar_1", "person", "p2", "Savings Path", 5.0, null);

            // Updates find the control by name and return true; an unknown name returns false.
            Assert.True(gui.UpdateInputDataFromSlider("Savings Slider", "42"));
            Assert.True(gui.UpdateInputDataFromMultiSlider("Person.Savings", "_tBar_1", "9"));
            Assert.False(gui.UpdateInputDataFromSlider("Other", "1"));
            var data = new List<IModelInputData>();
            // One ModelInputData is appended to the list, holding every slider value now set.
            gui.CheckForInputDataFromGui(_context, data, adapter, false, "run");

            var input = (ModelInputData)data.Single();
            int savings = Index(adapter.VariableIndexesByEntityType, "savings");
            var entities = input.MapEntitiesByEntityTypeName["person"].Entities.Values;
            // p1 holds the updated slider value 42, not the initial 5.
            Assert.Equal(Tuple.Create(savings, 42.0), entities.Single(e => e.EntityKey.Name == "p1").VariableValues.Single());
            // The entity at time 5 holds 9 from the multi-slider point, not the initial 7.
            Assert.Equal(Tuple.Create(savings, 9.0), entities.Single(e => e.Time == 5.0).VariableValues.Single());
            // Times 0 and 5 come from the slider and from the multi-slider point.
            Assert.Equal(new[] { 0.0, 5.0 }, input.SortedKeysOfMapEntitiesByTime);
            Assert.Contains("person", input.SingularEntityTypes);
            // After these updates, the initial input for sliders is expected to be empty.
            Assert.Empty(gui.GetInitialModelInputDataForSlider());

            // Clearing by bound variable removes the multi-slider entries and leaves the plain
            // slider.
            gui.ClearInputDataFromMultiSlider("Person.Savings");
            Assert.Empty(gui.InputDataFromMultiSlider);
            Assert.Single(gui.InputDataFromSlider);
        }

        [Fact]
        public void TheExcelTemplateHasASheetPerEntityTypeWithItsColumns()
        {
            // Rate is a constant auxiliary and must appear as a template column; Spend, an
            // equation of Rate, must not.
            _person.AddItem(new AuxiliaryVariable("Rate") { EquationText = "0.5", IsConstant = true });
            _person.AddItem(new AuxiliaryVariable("Spend") { EquationText = "Rate * 2" });
            var path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xlsx");
            // A file of 100000 x characters already sits at the path, so SaveFile must replace it
            // with a readable workbook.
            System.IO.File.WriteAllText(path, new string('x', 100000));

            var result = new ExcelInitializer().Create(Adapter);
            try
            {
                Assert.True(result.SaveFile(path));
                using (var workbook = new ClosedXML.Excel.XLWorkbook(path))
                {
                    var sheet = workbook.Worksheets.Single();
                    Assert.Equal("Person", sheet.Name);
                    // Enabled, Time and CalendarTime come first, then the fields of Person; Spend
                    // is absent.
                    Assert.Equal(new[] { "Enabled", "Time", "CalendarTime", "Color", "Id", "Savings", "Rate" },
                        sheet.Row(1).CellsUsed().Select(c => c.GetString()));
                    // Column 4 is Color, the first field column; its header must be bold and carry
                    // a comment.
                    Assert.True(sheet.Cell(1, 4).Style.Font.Bold);
                    Assert.True(sheet.Cell(1, 4).HasComment);
                }
            }
            finally
            {
                // Deleting in finally removes the temporary file even when an assertion fails.
                System.IO.File.Delete(path);
            }
        }

        [Fact]
        public void AggregationAndFieldTypePickLists()
        {
            var aggregations = DataAggregationTypeExtensions.GetEnumDictionary();

            // The labels come in enum order, and a label maps back to its enum value.
            Assert.Equal(new[] { "Last", "First", "Sum", "Count", "Min", "Max", "Average", "Median" }, aggregations.Values);
            Assert.Equal(DataAggregationType.Median, "Median".GetValueFromAggregationTypeLabel<DataAggregationType>());
            Assert.Equal(new[] { "Key", "Variable", "Attribute", "Skip" }, DataFieldTypeExtensions.GetEnumDictionary().Values);
        }

        [Fact]
        public void RuntimeSettingsComeFromAppConfigWithDefaultsForWhatItLeavesOut()
        {
            // The test expects a progress delay of 500, task progress shown and intent markers
            // off.
            var settings = RuntimeSettings.Settings;

            Assert.Equal(500, settings.SimulationSettings.GuiProgressDelay);
            Assert.True(settings.SimulationSettings.ShowTaskProgress);
            Assert.False(global::VE_RuntimeManager.VE_ModelBuilder.ModelBuilderSettings.Settings.CodeGenerationSettings.GenerateIntentMarkers);
        }
    }
}
