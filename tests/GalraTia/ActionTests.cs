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
    /// Actions made with the main window's command, their type and settings set in their inspector and their
    /// surrogates in their editors, carried out in a run. Person has built-in rows Ann (Savings 100) and Bob (200),
    /// Savings earning a tenth a year.
    /// </summary>
    [Collection("Model documents")]
    public class ActionTests : IDisposable
    {
        private readonly AppMainForm _form;
        private readonly EntityType _person;

        public ActionTests()
        {
            var dir = AppDataFolder.NewModelDir("Savers");
            var doc = ModelDocument.MakeEmptyModelAtDir("Savers", dir);
            _person = new EntityType("Person");
            doc.ModelObj.AddEntityType(_person);
            _person.AddItem(new Diagram(Diagram.BI_MAIN_NAME));
            _person.AddItem(new VAttribute("Id", isKey: true));
            _person.AddItem(new StockVariable("Savings") { EquationText = "100" });
            _person.AddItem(new FlowVariable("Interest") { EquationText = "Savings * 0.1", ToStock = "Savings" });
            _person.AddItem(new VCollection("Person[]", _person.MyTag) { BaseType = "Person" });
            var file = BuiltinDataSetFile.makeNew(doc.ModelObj);
            file.IsActive = true;
            foreach (var (name, savings) in new[] { ("Ann", 100.0), ("Bob", 200.0) })
            {
                var row = file.Data["Person"].AddInputData(name);
                row["Id"] = name;
                row[file.Data["Person"].GetColumnForItem("Savings")] = savings;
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
            _person = _form.ModelDoc.ModelObj.EntityTypeByName("Person");
        }

        public void Dispose() => _form.Dispose();

        private static IEnumerable<Control> AllControls(Control c) => c.Controls.Cast<Control>().SelectMany(k => new[] { k }.Concat(AllControls(k)));

        private T Pane<T>() where T : Control =>
            ((AppWinKeeper)typeof(AppMainForm).GetField("_windowKeeper", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(_form))
                .GetWindowPanes(new WinFinderByTypes(false, true, typeof(T))).OfType<T>().Last();

        /// <summary>Sets the fields of an editor by their captions and presses its OK.</summary>
        private static void Edit(Control pane, params (string Label, string Value)[] fields)
        {
            var table = AllControls(pane).OfType<TableLayoutPanel>().First();
            foreach (var (label, value) in fields)
            {
                var box = table.GetControlFromPosition(1, table.GetRow(table.Controls.OfType<Label>().Single(l => l.Text == label + ":")));
                if (box is ComboBox choice) choice.SelectedItem = value; else box.Text = value;
            }
            typeof(Control).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(AllControls(pane).OfType<Button>().Single(b => b.Text == "OK"), new object[] { EventArgs.Empty });
        }

        /// <summary>An action on Person made by the main window's command, its settings set in its inspector (an OK for
        /// each step), a surrogate given its equation in its editor, and a trigger on Person invoking it when the
        /// condition holds.</summary>
        private VAction NewAction(string name, string condition, string surrogate, string equation, params (string, string)[][] settings)
        {
            using (MainWindowEditTests.Answer((name, "OK")))
                _form.DoNewActionCmd(_person.MyTag);
            foreach (var step in settings)
                Edit(AllControls(Pane<ActionInspectorPane>()).OfType<ActionPropertiesPane>().Single(), step);
            var action = _person.GetAction(name);
            if (surrogate != null)
            {
                _form.DoEditVariableCmd(action.MyTag, surrogate);
                Edit(Pane<StockEditPane>(), ("Equation", equation));
            }
            _form.DoUndoableOperation(new NewTriggerOp(_form.ModelDoc, _person.MyTag, name + "ing", 1, condition, default, ActionScheduleTypes.Occurs, name, null));
            return action;
        }

        private Dictionary<string, double[]> RunSavings()
        {
            var result = ModelRuns.Run(_form.ModelDoc.ModelObj);
            Assert.True(result.RanSuccessfully, string.Join("\n", result.ModelErrors));
            var persons = result.ModelData.GetEntityTypeData("Person");
            return persons.Entities.ToDictionary(e => e.UniqueName, e => e.VariableValues(persons.GetVariableIndex("Savings").Value).Take(6).Select(v => Math.Round(v, 2)).ToArray());
        }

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
                new[] { ("Type", "ProcessList"), ("Collection to process", "Person[]") },
                new[] { ("Collection filter", "refPerson.Savings > 0"), ("Sort order", "Descending"), ("Sort by", "refPerson.Savings"), ("Maximum to select", "1") });

            var savings = RunSavings();

            Assert.Equal(new[] { 133.1, 146.41 }, savings["Ann"].Skip(3).Take(2));
            Assert.Equal(new[] { 133.1, 159.72 }, savings["Bob"].Skip(3).Take(2));
        }
    }
}
