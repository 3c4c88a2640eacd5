/*
 * Tests the scenario entity picker and the run-data grid against a model with one Person type.
 * Each person has a key Id, a City Name, and a Savings stock fed by a 10% Interest flow, with two
 * people given as input rows in the active global data set. Run replaces the run configurations
 * with a single one, runs the model and adds the result to the document. The picker's node checks
 * are then expected to change the document's data visibility criteria and raise change events.
 * Shown pumps UI messages until a grid has loaded and returns its header and cell texts, so tables
 * can be compared with worked values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Menu;
using DevExpress.XtraTreeList.Nodes;
using GalraTia;
using GalraTia.DataVisualization;
using GarveRo;
using GarveRo.DataEntityTypes;
using SynoLio;
using SynoLio.Results;
using Xunit;

namespace Tests.GalraTia
{
    [Collection("Model documents")]
    public class ResultTablesTests
    {
        private readonly ModelDocument _doc = ModelDocument.MakeEmptyModelAtDir("Savers", AppDataFolder.NewModelDir("Savers"));
        /// <summary>
        /// The same manager is returned by the proxy and subscribed to directly by tests, so events
        /// the picker raises on it can be seen.
        /// </summary>
        private readonly EntityCriteriaSelectorManager _selector = new EntityCriteriaSelectorManager();
        private readonly IAppCommandTarget _app;

        /// <summary>
        /// The program's command target, handing out the entity criteria selector manager.
        /// </summary>
        private class App : RealProxy
        {
            private readonly EntityCriteriaSelectorManager _selector;
            public App(EntityCriteriaSelectorManager selector) : base(typeof(IAppCommandTarget)) { _selector = selector; }
            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                // Only GetEntityCriteriaSelectorManager gets an answer; every other call returns
                // null.
                var value = call.MethodName == nameof(IAppCommandTarget.GetEntityCriteriaSelectorManager) ? _selector : null;
                return new ReturnMessage(value, null, 0, call.LogicalCallContext, call);
            }
        }

        /// <summary>
        /// People with an Id and a City Name whose Savings earn a tenth a year: Ann in Oslo with
        /// 100, Bob in Rome with 10.
        /// </summary>
        public ResultTablesTests()
        {
            _app = (IAppCommandTarget)new App(_selector).GetTransparentProxy();
            var model = _doc.ModelObj;
            var person = new EntityType("Person");
            model.AddEntityType(person);
            person.AddItem(new VAttribute("Id", isKey: true));
            person.AddItem(new VAttribute("City Name"));
            person.AddItem(new StockVariable("Savings"));
            // Each step adds Savings × 0.1 to Savings, so Ann's 100 becomes 110 and then 121, and
            // Bob's 10 becomes 11 and then 12.1.
            person.AddItem(new FlowVariable("Interest") { EquationText = "Savings * 0.1", ToStock = "Savings" });
            var file = BuiltinDataSetFile.makeNew(model);
            // The file and, further down, the global data set are both set active before any run.
            file.IsActive = true;
            foreach (var (id, city, savings) in new[] { ("Ann", "Oslo", 100.0), ("Bob", "Rome", 10.0) })
            {
                // The row is keyed by the person's id, and the key Id attribute is set to the same
                // text.
                var row = file.Data["Person"].AddInputData(id);
                row["Id"] = id;
                row["City Name"] = city;
                // The stock's column is found through GetColumnForItem; the value given is the
                // starting Savings.
                row[file.Data["Person"].GetColumnForItem("Savings")] = savings;
                row.Enabled = true;
            }
            model.GlobalDataSet.Files.Add(file);
            model.ActiveDataSet = model.GlobalDataSet;
        }

        private ScenarioResult Run(string name, double initialTime)
        {
            // Clearing first leaves exactly one configuration for ModelRuns.Run to use.
            _doc.ModelObj.RunConfigs.Clear();
            // With step and save step 1 up to time 4, InitialTime 0 gives saved times 0 to 4 (five
            // per person), and InitialTime 2 gives times 2 to 4.
            _doc.ModelObj.RunConfigs.Add(new ModelRunConfig { Name = name, InitialTime = initialTime, InitialSaveTime = initialTime, FinalTime = 4, Timestep = 1, SaveTimeStep = 1 });
            var result = ModelRuns.Run(_doc.ModelObj);
            // On failure the assertion message lists the model's errors, one per line.
            Assert.True(result.RanSuccessfully, string.Join("\n", result.ModelErrors));
            // Named after the run, so two results added to one document stay distinct.
            result.UniqueID = name;
            _doc.AddModelRunResults(result, false, null);
            return result;
        }

        /// <summary>
        /// Each call builds a new picker over the document and its current results.
        /// </summary>
        private ScenarioEntityOverviewPane Picker() => new ScenarioEntityOverviewPane(_app) { ModelDocument = _doc };

        private static LockableListTree Tree(ScenarioEntityOverviewPane picker) => picker.Controls.OfType<LockableListTree>().Single();

        /// <summary>
        /// Finds the first node whose tag is an attribute value equal to the given text, wherever
        /// it sits in the tree.
        /// </summary>
        private static TreeListNode ValueNode(ScenarioEntityOverviewPane picker, string value) =>
            Tree(picker).FindNode(n => n.Tag is AttributeValueTreeNodeTag tag && tag.Value == value);

        /// <summary>
        /// The grid's rows as shown, once the table has loaded.
        /// </summary>
        private static List<string[]> Shown(SingleDataGridScenarioViewControl table)
        {
            var grid = table.Controls.OfType<DataGridView>().Single();
            // Loading finishes through work run on the UI thread, so messages are pumped between
            // checks every 10 ms. The assertion fails after 500 waits, about five seconds.
            for (var waited = 0; !table.DataLoadingHandler.DataLoadingIsComplete || grid.DataSource == null; waited++)
            {
                Assert.True(waited < 500, "the table loads");
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
            // The first entry holds the column headers and each later entry one row's formatted
            // cell texts, with null where a cell has no formatted value.
            var shown = new List<string[]> { grid.Columns.Cast<DataGridViewColumn>().Select(c => c.HeaderText).ToArray() };
            shown.AddRange(grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells.Cast<DataGridViewCell>().Select(c => c.FormattedValue?.ToString()).ToArray()));
            return shown;
        }

        private static Form Show(Control control)
        {
            // The control is shown inside a new form and the caller disposes that form with using.
            var form = new Form();
            form.Controls.Add(control);
            form.Show();
            return form;
        }

        [Fact]
        public void PickerChoicesChangeTheCriteriaAndRaiseTheCriteriaChange()
        {
            var result = Run("Base", 0);
            var picker = Picker();
            var raisedBy = new List<object>();
            _selector.OnCriteriaChanged += sender => raisedBy.Add(sender);
            var criteriaChanges = new List<VisibilityCriteriaChangedEventArgs>();
            _doc.DataVisibilityCriteria.CriteriaChanged += (criteria, args) => criteriaChanges.Add(args);
            var rome = ValueNode(picker, "Rome");
            var tag = (AttributeValueTreeNodeTag)rome.Tag;
            // Every value starts checked, so unchecking Rome is a real change.
            Assert.True(rome.Checked);

            rome.Checked = false;
            // Also unchecks the scenario node, so the run's scenario stops being tracked.
            Tree(picker).FindNode(n => n.Tag is ScenarioResultTreeNodeTag).Checked = false;

            Assert.False(_doc.DataVisibilityCriteria.AreDataTracked(tag.EntityTypeName, "City Name", "Rome"));
            Assert.True(_doc.DataVisibilityCriteria.AreDataTracked(tag.EntityTypeName, "City Name", "Oslo"));
            Assert.False(_doc.DataVisibilityCriteria.IsScenarioTracked(result.ScenarioName));
            // One raise per uncheck, both with the picker as sender.
            Assert.Equal(new object[] { picker, picker }, raisedBy);
            Assert.Equal(Cursors.Default, picker.Cursor);
            // The last change event is the scenario one and names the run's scenario.
            Assert.Equal(result.ScenarioName, Assert.IsType<Scenario_VisibilityCriteriaChangedEventArgs>(criteriaChanges.Last()).ScenarioName);
        }

        [Fact]
        public void TheDataTableOfARunShowsEachEntitysValuesAtEachTimeAndFollowsThePicker()
        {
            var result = Run("Base", 0);
            var table = new SingleDataGridScenarioViewControl(_doc, "Person", result);
            using (Show(table))
            {
                var shown = Shown(table);

                Assert.Equal(new[] { "Entity", "Id", "Time", "Interest", "Savings" }, shown[0]);
                // Rows run person by person and, within a person, time by time. Ann's times 0 to 4
                // are entries 1 to 5 and Bob's are 6 to 10, so entry 7 is Bob at time 1 (Savings
                // 11, Interest 1.1). The header plus 2 × 5 rows makes 11.
                Assert.Equal(new[] { "Ann", "Ann", "0", "10", "100" }, shown[1]);
                Assert.Equal(new[] { "Ann", "Ann", "2", "12.100", "121" }, shown[3]);
                Assert.Equal(new[] { "Bob", "Bob", "1", "1.100", "11" }, shown[7]);
                Assert.Equal(11, shown.Count);

                // The main window applies the criteria to the runs' data and then to the tables.
                _doc.DataVisibilityCriteria.CriteriaChanged += (criteria, args) =>
                {
                    // Filtering the run data first means the table is redrawn from data that
                    // already leaves Rome out.
                    result.ModelData.ApplyCriteria(criteria, args);
                    table.ApplyCriteria(criteria, args);
                };
                // A fresh picker over the same document; unchecking Rome raises the handler above.
                ValueNode(Picker(), "Rome").Checked = false;

                // After the header, only Ann's rows remain.
                Assert.Equal(new[] { "Ann" }, Shown(table).Skip(1).Select(r => r[0]).Distinct());
            }
        }

        [Fact]
        public void TwoRunsSideBySideHaveTheirValuesAtTheirOwnTimes()
        {
            var early = Run("Early", 0);
            var late = Run("Late", 2);
            var savings = _doc.ModelObj.EntityTypeByName("Person").GetVariable("Savings");
            // One table shows a single variable from both runs, one column per run.
            var table = new SingleDataGridScenarioViewControl(_doc, savings, early, late);
            using (Show(table))
            {
                // Keeps Ann's rows and joins every cell after the first two, giving the time
                // followed by the early and the late value. Times the late run lacks give an empty
                // last cell, hence the trailing space.
                var ann = Shown(table).Where(r => r[0] == "Ann").Select(r => string.Join(" ", r.Skip(2))).ToList();

                // The late run starts at time 2 with Ann's 100.
                Assert.Equal(new[] { "0 100 ", "1 110 ", "2 121 100", "3 133.100 110", "4 146.410 121" }, ann);
            }
        }

        [Fact]
        public void ARandomSampleOfValuesCanTakeTheLastValue()
        {
            var result = Run("Base", 0);
            var people = result.ModelData.GetEntityTypeData("Person");
            // Adds P1 to P499 to the id attribute's distinct values, so with Ann and Bob the
            // attribute lists 501 values.
            people.AttributeDistinctValues[people.GetAttributeIndex("id").Value].AddRange(Enumerable.Range(1, 499).Select(i => "P" + i));
            var picker = Picker();
            var last = ValueNode(picker, "P499");
            // Unchecking the attribute node clears all of its values, so the last one starts
            // unchecked.
            last.ParentNode.Checked = false;
            // The private handler in the base pane fills the context menu, so it is invoked to
            // obtain the "Select Random 500" item.
            var menuOpening = typeof(EntitySelectorPaneBase).GetMethod("mTreeList_PopupMenuShowing", BindingFlags.NonPublic | BindingFlags.Instance);

            // 500 of the 501 values are taken each time; the last one is left out once in 501.
            for (var tries = 0; tries < 3 && !last.Checked; tries++)
            {
                var args = new DevExpress.XtraTreeList.PopupMenuShowingEventArgs(new TreeListNodeMenu(Tree(picker), last), default);
                menuOpening.Invoke(picker, new object[] { Tree(picker), args });
                args.Menu.Items.Single(i => i.Caption == "Select Random 500").PerformClick();
                // Each pick leaves exactly 500 of the values checked. With three tries, missing
                // the last value every time has odds of about 1 in 501³.
                Assert.Equal(500, last.ParentNode.Nodes.Count(n => n.Checked));
            }

            Assert.True(last.Checked);
        }

        [Fact]
        public void ALockedValueKeepsItsCheckWhenItsAttributeIsCleared()
        {
            Run("Base", 0);
            var picker = Picker();
            var oslo = (LockableListTreeNode)ValueNode(picker, "Oslo");
            Assert.True(oslo.IsLockable);

            // Setting the locked state image marks Oslo as locked.
            oslo.StateImageIndex = LockableListTree.LockedImageStateindex;
            // Clearing the attribute unchecks its other values but keeps the locked one checked,
            // and Oslo stays tracked in the criteria.
            oslo.ParentNode.Checked = false;

            Assert.True(oslo.Checked);
            Assert.False(ValueNode(picker, "Rome").Checked);
            Assert.True(_doc.DataVisibilityCriteria.AreDataTracked(((AttributeValueTreeNodeTag)oslo.Tag).EntityTypeName, "City Name", "Oslo"));
        }
    }
}
