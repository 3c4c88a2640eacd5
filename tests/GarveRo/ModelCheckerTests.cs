/*
 * Runs the model checker on a one-type model and inspects what it leaves behind: compiled equation
 * text, calculation groups, flow updates, initialization groups, macro expansions and errors in
 * the ErrorKeeper. PrepareModelForRun and CheckWholeModel cover the whole model, while CheckItem
 * and CheckItems recheck single items after an edit, and RemoveErrorsForMany clears the errors
 * recorded for given items. A fresh model per test keeps errors and added variables from carrying
 * over.
 */
using System.Linq;
using GarveRo;
using GarveRo.Checking;
using SynoLio;
using Xunit;

namespace Tests.GarveRo
{
    public class ModelCheckerTests
    {
        private readonly Model _model = new Model { Name = "Town" };
        private readonly EntityType _person = new EntityType("Person");

        public ModelCheckerTests()
        {
            _model.AddEntityType(_person);
        }

        [Fact]
        public void AFlowIntoAStockIsCalculatedAndIntegrated()
        {
            var population = new StockVariable("Population") { EquationText = "100" };
            var births = new FlowVariable("births") { EquationText = "Population * 0.1", ToStock = "Population" };
            _person.AddItem(population);
            _person.AddItem(births);

            // Preparing the run compiles every equation, sequences the variables into groups and
            // builds the update lines that integrate flows into stocks.
            _model.MyModelChecker.PrepareModelForRun();

            Assert.Empty(_model.ErrorKeeper.AllErrors);
            Assert.Equal("population_CURRENT*((double)0.1)", births.CompilableEquationText);
            Assert.Equal("population", births.CompilableToStock);
            Assert.Contains(births, _person.CalculationGroups.Single(g => g.CalculationGroupName.StartsWith("CALC")).SequencedVariables);
            // The update line for Population adds births because Population is the flow's ToStock.
            Assert.Contains(_person.FlowUpdateList, u => u.StartsWith("population_CURRENT") && u.Contains("+births_CURRENT"));
            Assert.Contains(population, _person.LocalInitializationGroup.SequencedVariables);
        }

        [Fact]
        public void EquationErrorsAndUnknownNamesAreReportedUntilRemoved()
        {
            var growth = new AuxiliaryVariable("Growth") { EquationText = "(1 + 2" };
            // The unknown name is a checker error here, although the parser on its own lists it as
            // unrecognized rather than as an error.
            var rate = new AuxiliaryVariable("Rate") { EquationText = "Growth * Unknown Thing" };
            _person.AddItem(growth);
            _person.AddItem(rate);

            _model.MyModelChecker.CheckItems(new IModelTreeNode[] { growth, rate });

            var errors = _model.ErrorKeeper.ErrorsOfType<VModelDefinitionError>();
            // Growth's unclosed bracket gives the first error, and the one error for Rate names
            // the unknown identifier.
            Assert.Same(growth, errors.First().SourceItem);
            Assert.Contains("Unknown Thing", errors.Single(e => e.SourceItem == rate).ErrorDescription);
            Assert.Equal(VErrorStatus.Error, _model.ErrorStatus);
            Assert.Contains("Unknown Thing", _model.MyModelChecker.GetErrorsAsString());

            // Removing the errors of both items empties the keeper and returns the model status to
            // None.
            _model.MyModelChecker.RemoveErrorsForMany(new IModelTreeNode[] { growth, rate });

            Assert.Empty(_model.ErrorKeeper.AllErrors);
            Assert.Equal(VErrorStatus.None, _model.ErrorStatus);
        }

        [Fact]
        public void AFlowEndThatIsNoStockIsReported()
        {
            _person.AddItem(new AuxiliaryVariable("Rate") { EquationText = "2" });
            var births = new FlowVariable("births") { EquationText = "Rate", ToStock = "Rate" };
            _person.AddItem(births);

            // A flow whose ToStock names an auxiliary is reported against the flow, and its stock
            // link is left empty: no stock variable and an empty compilable name.
            _model.MyModelChecker.CheckWholeModel();

            var error = _model.ErrorKeeper.ErrorsOfType<VModelDefinitionError>().Single();
            Assert.Same(births, error.SourceItem);
            Assert.Contains("not a stock", error.ErrorDescription);
            Assert.Null(births.ToStockVariable);
            Assert.Equal("", births.CompilableToStock);
        }

        [Fact]
        public void ACircularPairIsCalculatedOnDemand()
        {
            // A needs B and B needs A, so no order computes both in one pass.
            var a = new AuxiliaryVariable("A") { EquationText = "B + Savings" };
            var b = new AuxiliaryVariable("B") { EquationText = "A * 2" };
            _person.AddItem(new StockVariable("Savings") { EquationText = "1" });
            _person.AddItem(a);
            _person.AddItem(b);
            // With this flag set the loop is reported as warnings only; two are expected, all of
            // Warning severity.
            _model.MyModelChecker.WarnForSequenceCircularity = true;

            _model.MyModelChecker.PrepareModelForRun();

            var final = _person.CalculationGroups.Single(g => g.CalculationGroupName.StartsWith("FINAL"));
            // Both variables go into the FINAL group in the order A, B; A is calculated on demand
            // and its compiled expression calls b_ODCV().
            Assert.Equal(new Variable[] { a, b }, final.SequencedVariables);
            Assert.True(a.IsOnDemandCalculation);
            Assert.Contains("b_ODCV()", a.SafeCompiledExpression);
            Assert.All(_model.ErrorKeeper.AllErrors, e => Assert.Equal(VErrorStatus.Warning, e.Severity));
            Assert.Equal(2, _model.ErrorKeeper.AllErrors.Count);
        }
    
        [Fact]
        public void AMacroCallExpandsAndAnEditDropsIt()
        {
            var savings = new StockVariable("Savings") { EquationText = "100" };
            var smoothed = new AuxiliaryVariable("Smoothed") { EquationText = "SMOOTH(Savings, 4) * 2" };
            _person.AddItem(savings);
            _person.AddItem(smoothed);

            _model.MyModelChecker.PrepareModelForRun();

            Assert.Empty(_model.ErrorKeeper.AllErrors);
            // global:: is needed because inside Tests.GarveRo the name GarveRo would resolve to
            // this test namespace.
            Assert.True(global::GarveRo.Parsing.ParseEngine.ParseForNumericExpression(smoothed.EquationText, _model, _person).ContainsMACRO);
            // Expanding SMOOTH adds a stock named after the calling variable and the macro;
            // Smoothed's compiled text reads that stock in place of the call and lists it as a
            // sequence cause, and the stock gets its own flow update line.
            var result = _person.GetVariable("Smoothed SMOOTH1 SMOOTH");
            Assert.IsType<StockVariable>(result);
            Assert.Equal(result.RuntimeName + "_CURRENT*((double)2)", smoothed.CompilableEquationText);
            Assert.Contains(smoothed.SequenceCauses, c => c.MyVariable == result);
            Assert.Contains(_person.FlowUpdateList, u => u.StartsWith(result.RuntimeName + "_CURRENT"));

            smoothed.EquationText = "Savings";
            // Once the call is gone from the equation, rechecking the item removes the expansion,
            // leaving only the two variables the test added.
            _model.MyModelChecker.CheckItem(smoothed);

            Assert.Null(_person.GetVariable("Smoothed SMOOTH1 SMOOTH"));
            Assert.Equal(new[] { "Savings", "Smoothed" }, _person.AllVariables.Select(v => v.Name).OrderBy(n => n));
        }
    }
}
