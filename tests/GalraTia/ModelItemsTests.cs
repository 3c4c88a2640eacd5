/*
 * Tests aggregates, references, macros and a keyword-like name by making them through the main
 * window's commands, filling in their edit panes or inspectors, and then running the model and
 * comparing value series. NewAuxiliary adds an auxiliary variable to an entity type or a macro
 * through an undoable operation, and Run returns one entity's values from a fresh run. The
 * constructor supplies the two entity types and their rows that every test starts from.
 */
using System.Linq;
using GalraTia;
using GalraTia.Inspector;
using GalraTia.ItemEditor;
using GalraTia.Undoable;
using GarveRo;
using Xunit;

namespace Tests.GalraTia
{
    /// <summary>
    /// Aggregates, references and macros set in their editors and inspectors in the main window, and run. Persons Ann,
    /// Bob and Cy save 100, 200 and 300 at a tenth a year and have a Size growing from 1; cities C1 and C2 have a Rate.
    /// </summary>
    [Collection("Model documents")]
    public class ModelItemsTests : OpenModelTestsBase
    {
        /// <summary>
        /// Each type comes with rows of an entity name and its starting values; the Rate equation
        /// "0" is replaced by the per-city value from the rows.
        /// </summary>
        public ModelItemsTests() : base(
            (NewEntityType("Person", new StockVariable("Savings") { EquationText = "100" }, new FlowVariable("Interest") { EquationText = "Savings * 0.1", ToStock = "Savings" },
                new AuxiliaryVariable("Size") { EquationText = "Model.Time + 1" }),
                new[] { ("Ann", new[] { ("Savings", 100.0) }), ("Bob", new[] { ("Savings", 200.0) }), ("Cy", new[] { ("Savings", 300.0) }) }),
            (NewEntityType("City", new AuxiliaryVariable("Rate") { EquationText = "0", IsConstant = true }),
                new[] { ("C1", new[] { ("Rate", 0.1) }), ("C2", new[] { ("Rate", 0.2) }) })) { }

        /// <summary>
        /// The owner is looked up as an entity type first and then as a macro, so "Model", "Person"
        /// and "Twice" all work as owners.
        /// </summary>
        private void NewAuxiliary(string owner, string name, string equation) =>
            _form.DoUndoableOperation(new NewAuxiliaryVarOp(_form.ModelDoc, TypeNamed(owner)?.MyTag ?? _form.ModelDoc.ModelObj.MacroByName(owner).MyTag, name, equationText: equation));

        /// <summary>
        /// Values are keyed by entity name, with one value for each saved time.
        /// </summary>
        private double[] Run(string type, string variable, string entity) => Values(ModelRuns.Run(_form.ModelDoc.ModelObj), type, variable)[entity];

        [Fact]
        public void AnAggregateGivenItsFunctionAndTargetInItsEditorTotalsItsCollection()
        {
            _form.DoNewAggregateVarCmd(TypeNamed("Person").GetCollection("Person[]").MyTag, "Total Savings");
            Edit(Pane<AggregateEditPane>(), ("Function", "Sum"), ("Target", "Savings"));
            NewAuxiliary("Model", "All Savings", "Person[].Total Savings");

            // The savings sum to 100 + 200 + 300 = 600 at the start, and each grows by a tenth,
            // giving 660 one step later.
            Assert.Equal(new[] { 600, 660.0 }, Run("Model", "All Savings", "Model").Take(2));
        }

        [Fact]
        public void AReferenceGivenItsConditionInItsEditorReadsThatEntity()
        {
            // The answer covers only this call, the one that opens the reference dialog.
            using (MainWindowEditTests.Answer(("City", "OK")))
                _form.DoNewReferenceCmd(TypeNamed("Person").MyTag);
            _form.DoEditReferenceCmd(TypeNamed("Person").MyTag, "City");
            // The condition is the quoted text "C2", so every person reads city C2, and Bob's
            // Local Rate is 0.2.
            Edit(Pane<ReferenceEditPane>(), ("Id", "\"C2\""));
            NewAuxiliary("Person", "Local Rate", "City.Rate");

            Assert.Equal(0.2, Run("Person", "Local Rate", "Bob")[0]);
        }

        [Fact]
        public void AReferenceToASingularEntityTypeUnderItsOwnNameRuns()
        {
            using (MainWindowEditTests.Answer(("Model", "OK")))
                _form.DoNewReferenceCmd(TypeNamed("Person").MyTag);
            _form.DoUndoableOperation(new NewStockVarOp(_form.ModelDoc, TypeNamed("Model").MyTag, "Level", equation: "1"));
            _form.DoUndoableOperation(new NewFlowVarOp(_form.ModelDoc, TypeNamed("Model").MyTag, "Rise", toStock: "Level", equationText: "1"));
            NewAuxiliary("Person", "Seen", "Model.Level");

            // Level starts at 1 and rises by 1 each step, so every person sees 1 through 6.
            Assert.Equal(new[] { 1, 2, 3, 4, 5, 6.0 }, Run("Person", "Seen", "Ann"));
        }

        [Fact]
        public void AMacroGivenItsInputsAndValueInItsInspectorIsCalledBeforeAndAfterTheModelIsReopened()
        {
            using (MainWindowEditTests.Answer(("Twice", "OK")))
                _form.DoNewMacroCmd();
            // The input x has no equation; its value comes from the caller.
            NewAuxiliary("Twice", "x", null);
            NewAuxiliary("Twice", "Value", "2 * x");
            Edit(AllControls(Pane<MacroInspectorPane>()).OfType<MacroPropertiesPane>().Single(), ("Inputs", "x"), ("Value", "Value"));
            NewAuxiliary("Person", "Double", "Twice(Size)");
            // Size is Model.Time + 1, giving 1 to 5, and Twice doubles each value to 2 to 10.
            Assert.Equal(new[] { 2, 4, 6, 8, 10.0 }, Run("Person", "Double", "Ann").Take(5));
            _form.ModelDoc.Save();
            UndoableUtils.UnregisterUserMacro("Twice"); // as a program started anew knows no macro

            var reopened = ModelDocument.LoadFromModelFile(_form.ModelDoc.ModelFile).ModelObj;

            // After the reload the macro is known again from the model file, so the run gives the
            // same values.
            Assert.Equal(new[] { 2, 4, 6, 8, 10.0 }, Values(ModelRuns.Run(reopened), "Person", "Double")["Ann"].Take(5));
        }

        [Fact]
        public void AnItemNamedLikeACSharpKeywordIsFoundInItsEditorItsUsesAndARun()
        {
            // "Base" differs only in case from the C# keyword base, and it is used by name in the
            // next equation.
            NewAuxiliary("Person", "Base", "3");
            NewAuxiliary("Person", "Double Base", "Base * 2");
            _form.DoEditVariableCmd(TypeNamed("Person").MyTag, "Base");

            Assert.Equal("Base", AllControls(Pane<AuxiliaryEditPane>()).OfType<System.Windows.Forms.TextBox>().First().Text);
            // Base is 3, so Double Base is 3 × 2 = 6 at the first time.
            Assert.Equal(6, Run("Person", "Double Base", "Ann")[0]);
        }
    }
}
