/*
 * Drives the item editor panes for auxiliaries, triggers, table functions and data variables the
 * way a user would. Each test sets a field's text by its caption, presses OK, and then checks the
 * model, a run's results or the undo stack. The constructor builds a Person entity type holding a
 * Savings stock and the Income auxiliary, plus an auxiliary pane over Income. Every pane reaches
 * the app through an UndoingApp proxy over the one UndoManager, so a test's Undo reverses exactly
 * what the pane committed. xUnit builds a new instance for each test, so no edit carries over to
 * another test.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Forms;
using GalraTia;
using GalraTia.AutoCompletion;
using GalraTia.ItemEditor;
using GalraTia.Undoable;
using GarveRo;
using GarveRo.DataEntityTypes;
using SynoLio;
using SynoLio.Variables;
using Xunit;

namespace Tests.GalraTia
{
    /// <summary>
    /// Tests in one xUnit collection never run in parallel, so classes sharing this collection do
    /// not open model documents at the same time.
    /// </summary>
    [Collection("Model documents")]
    public class ItemEditorTests
    {
        private readonly ModelDocument _doc = ModelDocument.MakeEmptyModelAtDir("Town", AppDataFolder.NewModelDir("Town"));
        private readonly UndoManager _undo = new UndoManager();
        private readonly EntityType _person;
        /// <summary>
        /// Income starts as "100" in Dollars with no description, and the undo assertions compare
        /// against these starting values.
        /// </summary>
        private readonly AuxiliaryVariable _income = new AuxiliaryVariable("Income") { EquationText = "100", Units = "Dollars" };
        private readonly AuxiliaryEditPane _pane;

        public ItemEditorTests()
        {
            // Person is made through the undo manager, so its creation sits below every edit on
            // the stack. A test's single Undo therefore reverses only the edit it made.
            _undo.Do(new NewEntityTypeOp(_doc, "Person"));
            _person = _doc.ModelObj.EntityTypeByName("Person");
            // Savings is added directly, with no undo entry. It gives equations such as "Savings *
            // 0.1" a known name to refer to.
            _person.AddItem(new StockVariable("Savings") { EquationText = "100" });
            _person.AddItem(_income);
            // UndoingApp's transparent proxy is cast to IAppCommandTarget. The operations the pane
            // submits therefore reach _undo, the same manager the tests undo and inspect.
            _pane = new AuxiliaryEditPane((IAppCommandTarget)new UndoingApp(_undo).GetTransparentProxy(), _doc, _person, _income);
        }

        /// <summary>
        /// Finds an editor field by its caption. The pane's only TableLayoutPanel holds a label
        /// reading "Caption:", and the field sits in column 1 of that label's row. Single throws if
        /// the table or the caption is missing or repeated.
        /// </summary>
        private Control Field(string label, Control pane = null)
        {
            var table = (pane ?? _pane).Controls.OfType<TableLayoutPanel>().Single();
            var caption = table.Controls.OfType<Label>().Single(l => l.Text == label + ":");
            return table.GetControlFromPosition(1, table.GetRow(caption));
        }

        /// <summary>
        /// Presses OK by invoking Control's protected OnClick through reflection. Button's override
        /// runs and Click is raised even though the pane is never shown. The button is looked up in
        /// the whole control tree and must be the only one captioned "OK".
        /// </summary>
        private void ClickOk(Control pane = null)
        {
            var ok = AllControls(pane ?? _pane).OfType<Button>().Single(b => b.Text == "OK");
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ok, new object[] { EventArgs.Empty });
        }

        [Fact]
        public void OkChangesEquationUnitsAndDescriptionAsOneUndoableStep()
        {
            // Three fields change before one OK. The assertions expect a single undo entry named
            // "Edit Income" that restores all three, including the null description.
            Field("Equation").Text = "Savings * 0.1";
            Field("Units").Text = "Dollars/Month";
            Field("Description").Text = "What a person earns";
            ClickOk();

            Assert.Equal(("Savings * 0.1", "Dollars/Month", "What a person earns"), (_income.EquationText, _income.Units, _income.Description));
            Assert.Equal("Edit Income", _undo.NextUndoableInfo.Description);
            _undo.Undo();
            Assert.Equal(("100", "Dollars", null), (_income.EquationText, _income.Units, _income.Description));
        }

        [Fact]
        public void ATriggerGivenItsActionInItsEditorFiresItInARunWhoseActionLogListsIt()
        {
            var model = _doc.ModelObj;
            // The singular Model entity type holds the Hire action, which creates one Person.
            model.AddSingularModelEntityType();
            var main = model.EntityTypeByName("Model");
            main.AddItem(new VAction("Hire", main.MyTag) { ActionType = ActionTypes.Create, EntityTypeToCreate = "Person", NumberToCreate = "1" });
            // The trigger starts with a condition but no action. Its action is only given through
            // the editor's Action field below.
            var trigger = new Trigger("Hiring") { ScheduleType = ActionScheduleTypes.Occurs, ConditionExpression = "Time = 2" };
            main.AddItem(trigger);
            // Action logging is switched on so the run's report has an action log to read.
            model.ActionLoggingEnabled = true;
            model.RunConfigs.Clear();
            // The run covers times up to 4 in steps of 1. The log must list Hire exactly once, at
            // time 2, where the condition "Time = 2" holds.
            model.RunConfigs.Add(new ModelRunConfig { Name = "Base", FinalTime = 4, Timestep = 1, SaveTimeStep = 1 });
            var pane = new TriggerEditPane((IAppCommandTarget)new UndoingApp(_undo).GetTransparentProxy(), _doc, main, trigger);
            Field("Action", pane).Text = "Hire";
            ClickOk(pane);

            var log = ModelRuns.Run(model).DataReport.GetActionLogDataTable().Rows.Cast<System.Data.DataRow>();
            Assert.Equal(new[] { ("Hire", 2.0) }, log.Select(r => ((string)r["Action"], Convert.ToDouble(r["Time"]))));
        }

        [Fact]
        public void PointsTypedInATableFunctionsEditorAreReadByARun()
        {
            var effect = new TableFunction("Effect");
            _person.AddItem(effect);
            // Y calls Effect at 2.5. With the points typed below, 2.5 lies halfway between (0, 0)
            // and (5, 1.5), so linear interpolation gives 0.75.
            _person.AddItem(new AuxiliaryVariable("Y") { EquationText = "Effect(2.5)" });
            _doc.ModelObj.RunConfigs.Clear();
            _doc.ModelObj.RunConfigs.Add(new ModelRunConfig { Name = "Base", FinalTime = 1, Timestep = 1, SaveTimeStep = 1 });
            var pane = new TableFunctionVarEditPane((IAppCommandTarget)new UndoingApp(_undo).GetTransparentProxy(), _doc, _person, effect);
            Field("Points", pane).Text = "(0, 0), (5, 1.5), (10, 2)";
            ClickOk(pane);

            var person = ModelRuns.Run(_doc.ModelObj).ModelData.GetEntityTypeData("Person");
            // Reads the first saved value of Y for the first Person entity, looking its column up
            // by name through GetVariableIndex.
            Assert.Equal(0.75, person.Entities[0].VariableValues(person.GetVariableIndex("Y").Value)[0]);
            // Effect was added with no data points, so undoing the editor's change must leave it
            // empty again.
            _undo.Undo();
            Assert.Empty(effect.DataPoints);
        }

        [Fact]
        public void AnAuxiliaryMadeConstantInItsEditorIsAColumnOfTheBuiltInTableUntilUndone()
        {
            // The built-in data set file is made before the edit, so the test can watch a column
            // appear in it and then disappear.
            var file = BuiltinDataSetFile.makeNew(_doc.ModelObj);
            ((CheckBox)Field("Constant")).Checked = true;
            ClickOk();

            Assert.True(_income.IsConstant);
            // The built-in data is keyed by entity type name, and a constant auxiliary appears
            // there as a column named after the variable.
            Assert.True(file.Data["Person"].Columns.Contains("Income"));
            _undo.Undo();
            Assert.False(file.Data["Person"].Columns.Contains("Income"));
        }

        [Fact]
        public void ABadEquationShowsItsErrorAndChangesNothing()
        {
            // Keeps the top of the undo stack. If the failed OK pushed any entry, Assert.Same at
            // the end would fail.
            var before = _undo.NextUndoableInfo;
            // Wages is not a name in Person, so the equation cannot be accepted.
            Field("Equation").Text = "Savings * Wages";
            Field("Description").Text = "What a person earns";
            ClickOk();

            Assert.Contains("unknown name \"Wages\"", _pane.ErrorOf("Equation"));
            // The description was valid, yet it must stay null as well: a bad field stops the
            // whole OK, not just its own change.
            Assert.Equal(("100", null), (_income.EquationText, _income.Description));
            Assert.Same(before, _undo.NextUndoableInfo);
        }

        [Fact]
        public void TheEquationCompletionListsLibraryFunctionsAndModelNames()
        {
            // The Equation field is a ScintillaAdorner, whose completion list the test opens
            // directly.
            var equation = (ScintillaAdorner)Field("Equation");
            equation.Text = "St";
            // The caret goes after "St", so that text is the prefix the completion list is built
            // from.
            equation.SelectionStart = 2;
            equation.ShowAutoC();
            Assert.True(equation.AutoCActive);
            // Library functions are listed with their opening parenthesis, as in "Step(".
            Assert.Contains(equation.AutoCItems, e => e.StartsWith("Step("));

            // Only the word at the caret, "sav", counts as the prefix. It matches "Savings"
            // despite the lower case, and Income, already typed earlier in the text, is not
            // offered.
            equation.Text = "Income + sav";
            equation.SelectionStart = equation.Text.Length;
            equation.ShowAutoC();
            Assert.Equal(new[] { "Savings" }, equation.AutoCItems);
        }

        /// <summary>
        /// Sales over input "Sales" (None) and Sales Raw, and a data file mapping the input field
        /// to Person with its units and interpolation.
        /// </summary>
        private (DataVariable, DataVariableEditPane, System.Data.DataRow) DataVariablePane()
        {
            // Builds two data variables over the same input field "Sales", one with interpolation
            // None and one with Raw. It also adds a data file whose mapping row ties that field to
            // Person. It returns the first variable, its editor and the mapping row.
            var sales = new DataVariable("Sales") { InputVarName = "Sales", Units = "Dollars", InterpolationMethod = DataInterpolationType.None };
            _person.AddItem(sales);
            _person.AddItem(new DataVariable("Sales Raw") { InputVarName = "Sales", Units = "Dollars", InterpolationMethod = DataInterpolationType.Raw });
            var mapping = new EntityTypeMapping("Shop", "Person");
            // Rows.Add with no values adds an empty row; the tuple assignment below then fills the
            // field name, units and interpolation columns.
            var row = mapping.MappingDataTable.Rows.Add();
            (row["dataEntityFieldName"], row["dataFieldUnits"], row["dataInterpolationType"]) = ("Sales", "Dollars", "None");
            // The mapping maps the data entity Shop to Person and is reached through the model's
            // global time-series data set.
            _doc.ModelObj.GlobalTimeSeriesDataSet.Files.Add(new ExternalDataSetFile { Mapping = new ModelDataFileMapping("Shop") { Mappings = new ListOfMappings { mapping } } });
            return (sales, new DataVariableEditPane((IAppCommandTarget)new UndoingApp(_undo).GetTransparentProxy(), _doc, _person, sales), row);
        }

        [Fact]
        public void ADataVariablesInterpolationRenamesItAndItsMappingInOneUndoableStep()
        {
            var (sales, pane, row) = DataVariablePane();
            var before = _undo.NextUndoableInfo;

            // Setting SelectedValue on the pane's only combo box applies the change with no OK
            // press. The name becomes "Sales Nearest", and the mapping row's interpolation text
            // follows.
            AllControls(pane).OfType<ComboBox>().Single().SelectedValue = DataInterpolationType.Nearest;

            Assert.Equal(("Sales Nearest", DataInterpolationType.Nearest, "Nearest"), (sales.Name, sales.InterpolationMethod, row["dataInterpolationType"]));
            _undo.Undo();
            Assert.Equal(("Sales", DataInterpolationType.None, "None"), (sales.Name, sales.InterpolationMethod, row["dataInterpolationType"]));
            // After one Undo the stack top is the entry captured earlier, so the rename and the
            // mapping change were one entry.
            Assert.Same(before, _undo.NextUndoableInfo);
        }

        [Fact]
        public void ADataVariablesUnitsReachTheVariablesOfItsInputAndItsMappingInOneUndoableStep()
        {
            var (sales, pane, row) = DataVariablePane();
            var before = _undo.NextUndoableInfo;

            // The units box is found by its control name and only changed here. CommitChanges
            // below is what applies it.
            AllControls(pane).OfType<TextBox>().Single(t => t.Name == "unitsField").Text = "Euros";
            pane.CommitChanges();

            // Sales Raw shares the input field "Sales", so it takes the new units too, along with
            // the mapping row.
            Assert.Equal(("Euros", "Euros", "Euros"), (sales.Units, _person.GetVariable("Sales Raw").Units, row["dataFieldUnits"]));
            _undo.Undo();
            Assert.Equal(("Dollars", "Dollars", "Dollars"), (sales.Units, _person.GetVariable("Sales Raw").Units, row["dataFieldUnits"]));
            Assert.Same(before, _undo.NextUndoableInfo);
        }

        /// <summary>
        /// Yields the control itself first and then its descendants depth-first, so a button on the
        /// pane itself is found as well.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<Control> AllControls(Control c) =>
            new[] { c }.Concat(c.Controls.Cast<Control>().SelectMany(AllControls));
    }
}
