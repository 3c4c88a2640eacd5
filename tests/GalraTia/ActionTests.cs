using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GalraTia;
using GalraTia.AppMain;
using GalraTia.AppMain.WinFinders;
using GalraTia.Inspector;
using GalraTia.ItemEditor;
using GalraTia.Undoable;
using GarveRo;
using SynoLio;
using SynoLio.Results;
using Xunit;

namespace Tests.GalraTia
{
    /// <summary>
    /// Actions made with the main window's command in a model saved and opened in the main window, their type and
    /// settings set in their inspector and their surrogates in their editors, carried out in a run.
    /// </summary>
    public abstract class OpenModelTestsBase : IDisposable
    {
        protected readonly AppMainForm _form;

        /// <summary>The model's entity types, each with its built-in rows (name and values by item), run five years.</summary>
        protected OpenModelTestsBase(params (EntityType Type, (string Name, (string Item, double Value)[] Values)[] Rows)[] types)
        {
            var dir = AppDataFolder.NewModelDir("Savers");
            var doc = ModelDocument.MakeEmptyModelAtDir("Savers", dir);
            foreach (var (type, _) in types)
            {
                doc.ModelObj.AddEntityType(type);
                type.AddItem(new Diagram(Diagram.BI_MAIN_NAME));
            }
            var file = BuiltinDataSetFile.makeNew(doc.ModelObj);
            file.IsActive = true;
            foreach (var (type, rows) in types)
                foreach (var (name, values) in rows)
                {
                    var row = file.Data[type.Name].AddInputData(name);
                    row["Id"] = name;
                    foreach (var (item, value) in values)
                        row[file.Data[type.Name].GetColumnForItem(item)] = value;
                    row.Enabled = true;
                }
            doc.ModelObj.GlobalDataSet.Files.Add(file);
            doc.ModelObj.ActiveDataSet = doc.ModelObj.GlobalDataSet;
            doc.ModelObj.RunConfigs.Clear();
            doc.ModelObj.RunConfigs.Add(new ModelRunConfig { Name = "Base", FinalTime = 5, Timestep = 1, SaveTimeStep = 1 });
            doc.Save();
            _form = new AppMainForm(dir + Path.DirectorySeparatorChar) { Size = new System.Drawing.Size(1400, 900) };
            _form.Show();
            Application.DoEvents();
        }

        /// <summary>Person with built-in rows Ann (Savings 100) and Bob (200), Savings earning a tenth a year.</summary>
        protected static (EntityType, (string, (string, double)[])[]) Savers() =>
            (NewEntityType("Person", new StockVariable("Savings") { EquationText = "100" }, new FlowVariable("Interest") { EquationText = "Savings * 0.1", ToStock = "Savings" }),
                new[] { ("Ann", new[] { ("Savings", 100.0) }), ("Bob", new[] { ("Savings", 200.0) }) });

        /// <summary>A non-singular entity type with its key attribute, collection and items.</summary>
        protected static EntityType NewEntityType(string name, params IModelTreeNode[] items)
        {
            var type = new EntityType(name);
            type.AddItem(new VAttribute("Id", isKey: true));
            type.AddItem(new VCollection(name + "[]", type.MyTag) { BaseType = name });
            foreach (var item in items)
                type.AddItem(item);
            return type;
        }

        /// <summary>The run manager keeps the last app given to a run for later runs: not this closed window.</summary>
        public void Dispose()
        {
            _form.Dispose();
            typeof(global::VE_RuntimeManager.RuntimeManager).GetProperty("App", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        }

        /// <summary>Waits for the main window's runs to end with this many results.</summary>
        protected void WaitForRuns(int count)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            var abort = (DevExpress.XtraBars.BarItem)typeof(AppMainForm).GetField("abortModelToolButton", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(_form);
            while ((_form.ModelDoc.ModelRunResults.Count() < count || abort.Enabled) && clock.Elapsed < TimeSpan.FromSeconds(60))
                Application.DoEvents();
            Application.DoEvents();
        }

        protected EntityType TypeNamed(string name) => _form.ModelDoc.ModelObj.EntityTypeByName(name);

        protected static IEnumerable<Control> AllControls(Control c) => c.Controls.Cast<Control>().SelectMany(k => new[] { k }.Concat(AllControls(k)));

        protected T Pane<T>() where T : Control =>
            ((AppWinKeeper)typeof(AppMainForm).GetField("_windowKeeper", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(_form))
                .GetWindowPanes(new WinFinderByTypes(false, true, typeof(T))).OfType<T>().Last();

        /// <summary>Sets the fields of a table of fields by their captions.</summary>
        protected static void Fill(TableLayoutPanel table, params (string Label, string Value)[] fields)
        {
            foreach (var (label, value) in fields)
            {
                var box = table.GetControlFromPosition(1, table.GetRow(table.Controls.OfType<Label>().Single(l => l.Text == label + ":")));
                if (box is ComboBox choice) choice.SelectedItem = value; else box.Text = value;
            }
        }

        /// <summary>Sets the fields of an editor by their captions and presses its OK.</summary>
        protected static void Edit(Control pane, params (string Label, string Value)[] fields)
        {
            Fill(AllControls(pane).OfType<TableLayoutPanel>().First(), fields);
            typeof(Control).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(AllControls(pane).OfType<Button>().Single(b => b.Text == "OK"), new object[] { EventArgs.Empty });
        }

        /// <summary>An action made by the main window's command on the entity type, its settings set in its inspector
        /// (an OK for each step), a surrogate given its equation in its editor, and a trigger on the entity type
        /// invoking it when the condition holds.</summary>
        protected VAction NewAction(string owner, string name, string condition, string surrogate, string equation, params (string, string)[][] settings)
        {
            var type = TypeNamed(owner);
            using (MainWindowEditTests.Answer((name, "OK")))
                _form.DoNewActionCmd(type.MyTag);
            foreach (var step in settings)
                Edit(AllControls(Pane<ActionInspectorPane>()).OfType<ActionPropertiesPane>().Single(), step);
            var action = type.GetAction(name);
            if (surrogate != null)
            {
                _form.DoEditVariableCmd(action.MyTag, surrogate);
                Edit(Pane<StockEditPane>(), ("Equation", equation));
            }
            _form.DoUndoableOperation(new NewTriggerOp(_form.ModelDoc, type.MyTag, name + "ing", 1, condition, default, ActionScheduleTypes.Occurs, name, null));
            return action;
        }

        /// <summary>The values of a variable of each entity of a type in a run, rounded.</summary>
        protected static Dictionary<string, double[]> Values(ScenarioResult result, string type, string variable)
        {
            Assert.True(result.RanSuccessfully, string.Join("\n", result.ModelErrors));
            var data = result.ModelData.GetEntityTypeData(type);
            return data.Entities.ToDictionary(e => e.UniqueName, e => e.VariableValues(data.GetVariableIndex(variable).Value).Take(6).Select(v => Math.Round(v, 2)).ToArray());
        }
    }

    /// <summary>
    /// Person has built-in rows Ann (Savings 100) and Bob (200), Savings earning a tenth a year.
    /// </summary>
    [Collection("Model documents")]
    public class ActionTests : OpenModelTestsBase
    {
        public ActionTests() : base(Savers()) { }

        private VAction NewAction(string name, string condition, string surrogate, string equation, params (string, string)[][] settings) =>
            NewAction("Person", name, condition, surrogate, equation, settings);

        private Dictionary<string, double[]> RunSavings() => Values(ModelRuns.Run(_form.ModelDoc.ModelObj), "Person", "Savings");

        [Fact]
        public void ACommandSetsTheStocksItsSurrogatesGiveAtTheTimeItIsInvoked()
        {
            NewAction("Bonus", "Model.Time = 3", "Parent●Savings", "Parent.Savings + 1000", new[] { ("Type", "Command") });

            var savings = RunSavings();

            Assert.Equal(new[] { 100, 110, 121, 1133.1, 1146.41, 1261.05 }, savings["Ann"]);
            Assert.Equal(1266.2, savings["Bob"][3]);
        }

        [Fact]
        public void ACreateMakesItsNumberOfEntitiesWithTheValuesItsSurrogatesGiveThem()
        {
            NewAction("Spawn", "Model.Time = 2", "newPerson●Savings", "50", new[] { ("Type", "Create"), ("Entity type to create", "Person"), ("Number to create", "1") });

            var savings = RunSavings();

            Assert.Equal(4, savings.Count);
            Assert.All(savings.Keys.Except(new[] { "Ann", "Bob" }), p => Assert.Equal(new[] { 50, 55.0 }, savings[p].Skip(2).Take(2)));
        }

        [Fact]
        public void ASelfDeleteEndsTheEntityThatInvokesIt()
        {
            NewAction("Leave", "Savings > 150 and Model.Time = 3", null, null, new[] { ("Type", "SelfDelete") });

            var result = ModelRuns.Run(_form.ModelDoc.ModelObj);

            // the time slice Bob leaves at is saved after the actions, without him
            var persons = result.ModelData.GetEntityTypeData("Person");
            Assert.Equal((2, 5), (persons.Entities.Single(e => e.UniqueName == "Bob").ActiveEnd, persons.Entities.Single(e => e.UniqueName == "Ann").ActiveEnd));
        }

        [Fact]
        public void AProcessListChangesTheFilteredMembersInItsSortOrderUpToItsMaximum()
        {
            NewAction("Tax", "Savings > 150 and Model.Time = 3", "refPerson●Savings", "refPerson.Savings / 2",
                new[] { ("Type", "ProcessList"), ("Collection to process", "Person[]"), ("Collection filter", "refPerson.Savings > 0"),
                    ("Sort order", "Descending"), ("Sort by", "refPerson.Savings"), ("Maximum to select", "1") });

            var savings = RunSavings();

            Assert.Equal(new[] { 133.1, 146.41 }, savings["Ann"].Skip(3).Take(2));
            Assert.Equal(new[] { 133.1, 159.72 }, savings["Bob"].Skip(3).Take(2));
        }
    }

    /// <summary>
    /// Persons Ann, Bob and Cy, with priorities 3, 2 and 1, request 10 each; Acme is a firm; the singular Town
    /// keeps a price. Allocate and Market actions on Town share among them.
    /// </summary>
    [Collection("Model documents")]
    public class AllocationTests : OpenModelTestsBase
    {
        public AllocationTests() : base(
            (NewEntityType("Person", new AuxiliaryVariable("Priority") { EquationText = "0", IsConstant = true }, new AuxiliaryVariable("Request") { EquationText = "10" },
                new StockVariable("Allocated") { EquationText = "0" }, new StockVariable("Bought") { EquationText = "0" }),
                new[] { ("Ann", new[] { ("Priority", 3.0) }), ("Bob", new[] { ("Priority", 2.0) }), ("Cy", new[] { ("Priority", 1.0) }) }),
            (NewEntityType("Firm", new StockVariable("Sold") { EquationText = "0" }), new[] { ("Acme", new (string, double)[0]) }),
            (new EntityType("Town") { IsSingular = true, }, new (string, (string, double)[])[0]))
        {
            _form.DoUndoableOperation(new NewStockVarOp(_form.ModelDoc, TypeNamed("Town").MyTag, "Price", equation: "0"));
        }

        /// <summary>An Allocate action on Town sharing 25 among the persons at time 1, set in its allocation pane.</summary>
        private void NewAllocation(string deviation, bool wholeNumbers)
        {
            var action = NewAction("Town", "Share", "Model.Time = 1", null, null, new[] { ("Type", "Allocate") });
            _form.DoEditActionAllocateConfig(action.MyTag, 0);
            var pane = Pane<ActionTypeAllocatePane>();
            AllControls(pane).OfType<CheckBox>().Single().Checked = wholeNumbers;
            Edit(pane, ("Collection", "Person[]"), ("Quantity", "25"), ("Requested amount", "refPerson.Request"), ("Request priority", "refPerson.Priority"),
                ("Standard deviation", deviation), ("Result variable", "refPerson.Allocated"));
        }

        private static double[] Shares(ScenarioResult result)
        {
            var allocated = Values(result, "Person", "Allocated");
            return new[] { "Ann", "Bob", "Cy" }.Select(p => allocated[p][1]).ToArray();
        }

        private double[] Shares(string deviation, bool wholeNumbers)
        {
            NewAllocation(deviation, wholeNumbers);
            return Shares(ModelRuns.Run(_form.ModelDoc.ModelObj));
        }

        /// <summary>A Market action on Town at time 1, set in its market pane: each person asks 30 - price, the firm
        /// offers 2 x price.</summary>
        private void NewMarket()
        {
            var action = NewAction("Town", "Trade", "Model.Time = 1", null, null, new[] { ("Type", "Market") });
            _form.DoEditActionMarketConfig(action.MyTag);
            var pane = Pane<ActionTypeMarketPane>();
            var tables = AllControls(pane).OfType<AllocationConfigFields>().ToList();
            Fill(tables[0], ("Collection", "Person[]"), ("Demand curve", "demPerson.Request * 3 - Parent.Price"), ("Result variable", "demPerson.Bought"));
            Fill(tables[1], ("Collection", "Firm[]"), ("Demand curve", "2 * Parent.Price"), ("Result variable", "supFirm.Sold"));
            Edit(pane, ("Market price", "Parent.Price"));
        }

        /// <summary>90 - 3 x price = 2 x price at 18.</summary>
        private static void AssertCleared(ScenarioResult result)
        {
            Assert.Equal(18, Values(result, "Town", "Price").Values.Single()[1]);
            Assert.All(Values(result, "Person", "Bought").Values, v => Assert.Equal(12, v[1]));
            Assert.Equal(36, Values(result, "Firm", "Sold")["Acme"][1]);
        }

        [Fact]
        public void AnAllocationServesTheHigherPrioritiesFirstUpToWhatEachRequests()
        {
            Assert.Equal(new[] { 10, 10, 5.0 }, Shares("0", false));
        }

        [Fact]
        public void ASpreadAllocationInWholeNumbersSharesBetweenClosePriorities()
        {
            Assert.Equal(new[] { 10, 9, 6.0 }, Shares("1", true));
        }

        [Fact]
        public void AMarketClearsAtThePriceWhereDemandMeetsSupply()
        {
            NewMarket();

            AssertCleared(ModelRuns.Run(_form.ModelDoc.ModelObj));
        }

        [Fact]
        public void AllocateAndMarketActionsRunAlikeInTheModelSavedAndOpenedAgain()
        {
            NewAllocation("0", false);
            NewMarket();
            _form.ModelDoc.Save();
            _form.DoOpenModelAtDirCmd(_form.ModelDoc.StorageDirPath);

            var result = ModelRuns.Run(_form.ModelDoc.ModelObj);

            Assert.Equal(new[] { 10, 10, 5.0 }, Shares(result));
            AssertCleared(result);
        }
    }
}
