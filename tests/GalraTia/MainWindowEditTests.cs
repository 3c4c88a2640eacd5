/*
 * Runs the main window's import and edit commands on a saved sample model and checks each one
 * through the Edit menu's undo and redo. MakeModel builds and saves the model through its own
 * UndoManager, and each test opens a fresh AppMainForm on that directory. Commands pairs each
 * command with the answers its modal dialogs need. Answer polls with a Windows Forms timer to fill
 * in and press those dialogs while the command blocks. Fingerprint turns the model into sorted
 * text, so the states before, after, undone and redone compare as plain strings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GalraTia;
using GalraTia.AppMain;
using GalraTia.Import;
using GalraTia.Undoable;
using GarveRo;
using GarveRo.Serial;
using Xunit;

namespace Tests.GalraTia
{
    /// <summary>
    /// The main window's import and edit commands, undone and redone from its Edit menu.
    /// </summary>
    [Collection("Model documents")]
    public class MainWindowEditTests
    {
        /// <summary>
        /// Tags are built from names alone, so the Commands table can use them before any model
        /// exists.
        /// </summary>
        private static readonly CapsuleTag Person = CapsuleTag.NewForEntityType("Person");
        private static readonly CapsuleTag City = CapsuleTag.NewForEntityType("City");

        /// <summary>
        /// Yields descendants only, not c itself, depth-first.
        /// </summary>
        private static IEnumerable<Control> AllControls(Control c) => c.Controls.Cast<Control>().SelectMany(k => new[] { k }.Concat(AllControls(k)));

        /// <summary>
        /// Answers the modal dialogs the command opens, in turn: types the text (into the first text or combo box)
        /// and presses the button.
        /// </summary>
        internal static IDisposable Answer(params (string text, string button)[] answers)
        {
            // A Windows Forms timer ticks on the UI thread, and its messages are still pumped
            // inside a dialog's modal loop. That lets the handler answer a dialog that the command
            // is waiting on.
            var timer = new Timer { Interval = 100 };
            var done = new HashSet<Form>();
            int next = 0;
            timer.Tick += (s, e) =>
            {
                // Picks the last open modal form that is visible and not yet answered. The done
                // set stops a dialog that is still closing from taking a second answer.
                var dlg = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible && !done.Contains(f));
                // Once every answer is used, any later dialog is left alone.
                if (dlg == null || next == answers.Length)
                    return;
                done.Add(dlg);
                var (text, button) = answers[next++];
                // Answers go into the first combo box if the dialog has one, and otherwise into
                // the first text box.
                var box = AllControls(dlg).OfType<ComboBox>().FirstOrDefault() ?? AllControls(dlg).FirstOrDefault(c => c is TextBox);
                // A DropDownList combo box does not take free text, so the answer is chosen as its
                // selected item. A null text means the dialog only needs its button pressed.
                if (text != null && box is ComboBox list && list.DropDownStyle == ComboBoxStyle.DropDownList)
                    list.SelectedItem = text;
                else if (text != null)
                    box.Text = text;
                // Captions are compared with "&" removed, so a mnemonic caption such as "&Yes"
                // matches "Yes". First throws if no button matches.
                AllControls(dlg).OfType<Button>().First(b => b.Text.Replace("&", "") == button).PerformClick();
            };
            timer.Start();
            // Returned as IDisposable so a using block disposes the timer as soon as the command
            // returns, ending the polling.
            return timer;
        }

        private static AppMainForm Show(AppMainForm form)
        {
            form.Size = new System.Drawing.Size(1400, 900);
            form.Show();
            // DoEvents lets the new form handle its pending messages before the test drives it.
            Application.DoEvents();
            return form;
        }

        /// <summary>
        /// Invokes a private event handler by name with a null sender and null arguments, as a menu
        /// click would, without going through the menu.
        /// </summary>
        private static void Click(AppMainForm form, string handler) =>
            typeof(AppMainForm).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, null });

        /// <summary>
        /// Person (non-singular) with an attribute, variables, an action, a collection and a reference to City;
        /// Town singular; City including component Growth; a macro.
        /// </summary>
        private static string MakeModel()
        {
            // Builds the model that every command test starts from. Each step goes through an
            // undoable operation so the saved files match what the commands expect to find.
            var dir = AppDataFolder.NewModelDir("Town");
            var doc = ModelDocument.MakeEmptyModelAtDir("Town", dir);
            var undo = new UndoManager();
            undo.Do(UndoableFactory.MakeOpForNewEntityType(doc, "Person", new[] { "Job" }));
            undo.Do(UndoableFactory.MakeOpForNewSingletonEntityType(doc, "Town"));
            undo.Do(new NewEntityTypeOp(doc, "City"));
            undo.Do(new NewStockVarOp(doc, Person, "Savings", equation: "100"));
            undo.Do(new NewAuxiliaryVarOp(doc, Person, "Interest", equationText: "Savings * 0.05"));
            undo.Do(new NewActionOp(doc, Person, "Move"));
            undo.Do(UndoableFactory.MakeOpForNewCollection(doc, Person, "Person[Job]", new[] { "Job" }));
            undo.Do(new NewReferenceOp(doc, Person, "Home", City));
            undo.Do(new NewTriggerOp(doc, Person, "Yearly", 1, "Savings > 0", Trigger.DEFAULT_TRIGGER_TIME, default, "Move", null));
            undo.Do(new NewComponentOp(doc, "Growth"));
            undo.Do(new NewAuxiliaryVarOp(doc, CapsuleTag.NewForComponent("Growth"), "Rate", equationText: "0.1"));
            // Growth is included in City with an empty prefix. The "update inclusion" and "remove
            // inclusion" commands rely on this being City's only inclusion.
            undo.Do(UndoableFactory.MakeOpToIncludeComponent(doc, City, "Growth", ""));
            // the component changes after its inclusion, so updating it brings the change in
            undo.Do(new NewAuxiliaryVarOp(doc, CapsuleTag.NewForComponent("Growth"), "Decline", equationText: "0.05"));
            undo.Do(new NewMacroOp(doc, "Twice"));
            doc.Save();
            // The directory is returned with a trailing separator, the form passed to
            // AppMainForm's constructor here.
            return dir + Path.DirectorySeparatorChar;
        }

        /// <summary>
        /// Capsules are ordered by tag text, and each one's child lines are sorted, so item order
        /// inside the model never affects the result. Each line carries the item's tree node type,
        /// name, equation, attribute base type and reference target, and inclusions are listed by
        /// component and prefix. For a capsule that is not an entity type, IsSingular prints as an
        /// empty string.
        /// </summary>
        private static string Fingerprint(Model model) => string.Join("\n", model.AllCapsules.OrderBy(c => c.MyTag.ToString()).SelectMany(c =>
            new[] { $"capsule {c.MyTag} {(c as EntityType)?.IsSingular}" }
            .Concat(c.Children.Select(i => $"  {i.TargetTreeNodeType} {i.Name} {(i as Variable)?.EquationText} {(i as VAttribute)?.BaseTypeName} {(i as VReference)?.BaseTypeTag}").OrderBy(s => s))
            .Concat(c.AllComponentInclusions.Select(i => $"  includes {i.ComponentName} {i.Prefix}"))));

        /// <summary>
        /// Maps each command to the action that runs it and its dialog answers, in the order the
        /// dialogs appear. An empty array means the command opens no dialog, and a null text means
        /// only the button is pressed. "Update", "Delete Items" and "Keep Items" pick among the
        /// choices those dialogs offer.
        /// </summary>
        private static readonly Dictionary<string, (Action<AppMainForm> command, (string, string)[] answers)> Commands =
            new Dictionary<string, (Action<AppMainForm>, (string, string)[])>
        {
            ["new entity type"] = (f => f.DoNewEntityTypeCmd(), new[] { ("Shop", "OK") }),
            ["new data entity type"] = (f => f.DoNewDataEntityTypeCmd(), new[] { ("Survey", "OK") }),
            ["rename entity type"] = (f => f.DoRenameCapsuleCmd(Person), new[] { ("Human", "OK") }),
            ["delete entity type"] = (f => f.DoDeleteEntityTypeCmd("City"), new[] { ((string)null, "Yes") }),
            ["make singular"] = (f => f.DoMakeEntityTypeSingular("Person"), new (string, string)[0]),
            ["make non-singular"] = (f => f.DoMakeEntityTypeNonSingular("Town"), new (string, string)[0]),
            ["new attribute"] = (f => f.DoNewAttributeCmd(Person, "Age"), new (string, string)[0]),
            ["edit attribute"] = (f => f.DoChangeAttributeBaseType(Person, "Job", "City"), new (string, string)[0]),
            ["delete attribute"] = (f => f.DoDeleteAttributeCmd(Person, "Job"), new (string, string)[0]),
            ["new auxiliary"] = (f => f.DoNewAuxiliaryVarCmd(Person, "Tax"), new (string, string)[0]),
            ["new aggregate"] = (f => f.DoNewAggregateVarCmd(City, "Total Savings"), new (string, string)[0]),
            ["new stock"] = (f => f.DoNewStockVarCmd(Person, "Debt"), new (string, string)[0]),
            ["new flow"] = (f => f.DoNewFlowVarCmd(Person), new (string, string)[0]),
            ["new table function"] = (f => f.DoNewTableFunctionCmd(Person, "Effect"), new (string, string)[0]),
            ["new data variable"] = (f => f.DoNewDataVarCmd(Person, "Wage"), new (string, string)[0]),
            ["delete variable"] = (f => f.DoDeleteVariableCmd(Person, "Interest"), new (string, string)[0]),
            ["new action"] = (f => f.DoNewActionCmd(Person), new[] { ("Work", "OK") }),
            ["rename action"] = (f => f.DoRenameCapsuleCmd(CapsuleTag.NewForAction(Person, "Move")), new[] { ("Relocate", "OK") }),
            ["delete action"] = (f => f.DoDeleteActionCmd(Person, "Move"), new[] { ((string)null, "Yes") }),
            ["new collection"] = (f => f.DoNewCollectionCmd(Person), new[] { ("Home", "OK") }),
            ["edit collection keys"] = (f => f.DoEditSubscriptsCmd(CapsuleTag.NewForCollection(Person, "Person[Job]")), new[] { ("Home", "OK") }),
            ["delete collection"] = (f => f.DoDeleteCollectionCmd(Person, "Person[Job]"), new[] { ((string)null, "Yes") }),
            ["new reference"] = (f => f.DoNewReferenceCmd(Person), new[] { ("Town", "OK") }),
            ["edit reference"] = (f => f.DoChangeReferenceBaseType(Person, "Home", CapsuleTag.NewForEntityType("Town")), new (string, string)[0]),
            ["delete reference"] = (f => f.DoDeleteReferenceCmd(Person, "Home"), new (string, string)[0]),
            ["new trigger"] = (f => f.DoNewTriggerCmd(Person, "Daily"), new (string, string)[0]),
            ["new component"] = (f => f.DoNewComponentCmd(), new[] { ("Decay", "OK") }),
            ["include component"] = (f => f.DoIncludeComponentCmd(Person), new[] { ("Growth", "OK") }),
            ["update inclusion"] = (f => f.DoUpdateComponentInclusionCmd(City, f.ModelDoc.ModelObj.EntityTypeByName("City").AllComponentInclusions.Single().Id), new[] { ((string)null, "Update") }),
            ["remove inclusion"] = (f => f.DoRemoveComponentInclusionCmd(City, f.ModelDoc.ModelObj.EntityTypeByName("City").AllComponentInclusions.Single().Id), new[] { ((string)null, "Delete Items") }),
            ["update component uses"] = (f => f.DoUpdateComponentUsesCmd("Growth"), new[] { ((string)null, "Update") }),
            ["delete component"] = (f => f.DoDeleteComponentCmd("Growth"), new[] { ((string)null, "Keep Items") }),
            ["new macro"] = (f => f.DoNewMacroCmd(), new[] { ("Half", "OK") }),
            ["delete macro"] = (f => f.DoDeleteMacroCmd("Twice"), new[] { ((string)null, "Yes") }),
        };

        /// <summary>
        /// Also checks that one Undo after all the imports takes away both copies of the imported
        /// macro.
        /// </summary>
        [Fact]
        public void EntityTypesComponentsAndMacrosOfAnotherModelAndAnMdlModelAreImported()
        {
            // A second model is saved with Firm, Decay and Half, so their files exist on disk to
            // be loaded.
            var otherDir = AppDataFolder.NewModelDir("Other");
            var other = ModelDocument.MakeEmptyModelAtDir("Other", otherDir);
            var undo = new UndoManager();
            undo.Do(new NewEntityTypeOp(other, "Firm"));
            undo.Do(new NewComponentOp(other, "Decay"));
            undo.Do(new NewMacroOp(other, "Half"));
            other.Save();
            // Builds the path of a saved item inside the other model's folder from its subfolder,
            // name and extension.
            string File(string dir, string name, string ext) => Path.Combine(otherDir, dir, name + "." + ext);

            using (var form = Show(new AppMainForm(MakeModel())))
            {
                // the Import menu items' file dialogs give these files to the import commands' operations
                form.DoUndoableOperation(new AddImportedEntityTypesOp(form.ModelDoc,
                    new[] { ModelSerializer.LoadEntityTypeFromFile(File(ModelSerializer.ENTITY_TYPES_DIRNAME, "Firm", ModelSerializer.ENTITY_TYPE_EXT)) }));
                form.DoUndoableOperation(new AddImportedComponentsOp(form.ModelDoc,
                    new[] { ModelSerializer.LoadComponentFromFile(File(ModelSerializer.COMPONENTS_DIRNAME, "Decay", ModelSerializer.COMPONENT_EXT)) }));
                // two chosen files holding macros of one name: undo leaves neither
                form.DoUndoableOperation(new AddImportedMacrosOp(form.ModelDoc,
                    new[] { "Half", "Half" }.Select(name => ModelSerializer.LoadMacroFromFile(File(ModelSerializer.MACROS_DIRNAME, name, ModelSerializer.MACRO_EXT))).ToArray()));
                // The .mdl file is copied next to the test binaries under GalraTia/Data. Importing
                // it adds Population to Town and a new Region entity type.
                new VensimModel(form.ModelDoc).ImportMdlFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GalraTia", "Data", "Town.mdl"));

                var model = form.ModelDoc.ModelObj;
                Assert.NotNull(model.EntityTypeByName("Firm"));
                Assert.NotNull(model.ComponentByName("Decay"));
                Assert.NotNull(model.MacroByName("Half"));
                Assert.NotNull(model.EntityTypeByName("Town").GetVariable("Population"));
                Assert.NotNull(model.EntityTypeByName("Region"));
                Click(form, "UndoMenuItem_ItemClick");
                Assert.Null(model.MacroByName("Half"));
            }
        }

        /// <summary>
        /// Each command name becomes a one-element argument row for the theory below.
        /// </summary>
        public static IEnumerable<object[]> CommandNames => Commands.Keys.Select(k => new object[] { k });

        [Theory]
        [MemberData(nameof(CommandNames))]
        public void AnEditCommandIsUndoneAndRedoneFromTheEditMenu(string name)
        {
            // Each run opens its own window on a newly made model, so no command sees another
            // command's changes.
            var (command, answers) = Commands[name];
            using (var form = Show(new AppMainForm(MakeModel())))
            {
                var model = form.ModelDoc.ModelObj;
                var before = Fingerprint(model);
                // The answering timer runs only while the command executes and is disposed as soon
                // as it returns.
                using (Answer(answers))
                    command(form);
                var after = Fingerprint(model);

                Click(form, "UndoMenuItem_ItemClick");
                var undone = Fingerprint(model);
                Click(form, "RedoMenuItem_ItemClick");

                // The asserts run only after undo and redo, so a failure still leaves all four
                // states recorded. The command must change the fingerprint, Undo must restore it
                // exactly, and Redo must bring back the changed state.
                Assert.NotEqual(before, after);
                Assert.Equal(before, undone);
                Assert.Equal(after, Fingerprint(model));
            }
        }
    }
}
