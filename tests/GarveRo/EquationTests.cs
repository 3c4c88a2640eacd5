/*
 * Drives the equation parser and the renaming engine against a small Town model in which Person
 * holds one item of each kind and a Home reference to City. Each test parses or renames text and
 * compares the resulting errors, identifiers, flags or generated C# with exact strings, so these
 * expectations pin down the code generator's output format. xUnit runs the constructor on a fresh
 * instance before every test, so renames and added variables in one test never reach another.
 */
using System.Collections.Generic;
using System.Linq;
using GarveRo;
using GarveRo.Adapter;
using GarveRo.Parsing;
using GarveRo.Rename;
using SynoLio;
using Xunit;

namespace Tests.GarveRo
{
    public class EquationTests
    {
        private readonly Model _model = new Model { Name = "Town" };
        private readonly EntityType _person = new EntityType("Person");
        private readonly EntityType _city = new EntityType("City");

        /// <summary>
        /// Person gets one item of each kind so the parser's output shows how it writes stocks,
        /// auxiliaries, data variables, aggregates, references and table functions differently.
        /// </summary>
        public EquationTests()
        {
            _model.AddEntityType(_city);
            _model.AddEntityType(_person);
            _person.AddItem(new VAttribute("Status"));
            _person.AddItem(new StockVariable("Savings") { EquationText = "100" });
            _person.AddItem(new AuxiliaryVariable("Growth Rate") { EquationText = "0.5" });
            _person.AddItem(new VReference("Home", _city));
            _person.AddItem(new AggregateVariable("Total Savings"));
            _person.AddItem(new TableFunction("Lookup Name"));
            _person.AddItem(new DataVariable("Income"));
            _city.AddItem(new AuxiliaryVariable("Tax") { EquationText = "0.2" });
            _city.AddItem(new TableFunction("Rate Table"));
        }

        [Fact]
        public void EquationErrorsAreFoundWithTheirPlace()
        {
            // The parser reports problems in its result rather than throwing, and an empty
            // equation counts as failed.
            var empty = ParseEngine.ParseForNumericExpression("", _model, _person);
            var unknown = ParseEngine.ParseForNumericExpression("Savings * Unknown Thing", _model, _person);
            var unclosed = ParseEngine.ParseForNumericExpression("(Savings + 1", _model, _person);
            var tooMany = ParseEngine.ParseForNumericExpression("1 + Sqrt(Savings, 2)", _model, _person);
            var tooFew = ParseEngine.ParseForNumericExpression("Max(Savings)", _model, _person);

            Assert.True(empty.ParseHadErrors);
            // An unknown name is collected as an unrecognized identifier, not as a parse error, so
            // this result has no errors at all.
            Assert.Equal("Unknown Thing", unknown.UnrecognizedIdentifiers.Single().Text);
            Assert.Empty(unknown.Errors);
            // Error positions are character offsets: "(Savings + 1" is 12 characters long, so the
            // missing closing bracket is reported at 12, the end of the text.
            Assert.Equal(12, unclosed.Errors.Single().Position);
            // Here 4 is the offset of "Sqrt" after "1 + ", so an argument-count error points at
            // the function name, and its message names the function. Too few arguments to Max are
            // reported as well, while two are accepted.
            Assert.Equal(4, tooMany.Errors.Single().Position);
            Assert.Contains("Sqrt", tooMany.Errors.Single().Message);
            Assert.Single(tooFew.Errors);
            Assert.Empty(ParseEngine.ParseForNumericExpression("Max(Savings, 3)", _model, _person).Errors);
        }

        /// <summary>
        /// Names become lower case with underscores for spaces and a _CURRENT suffix, numeric
        /// literals are cast to double, ^ turns into System.Math.Pow, and both IfThenElse and the
        /// if/else form become the conditional operator. In "2 * Savings ^ 2" only Savings ^ 2 is
        /// wrapped in Pow, so ^ binds tighter than *. A value reached through Home falls back to
        /// Double.NaN through ?? when it is null, and table functions are called by their lowered
        /// name without the suffix.
        /// </summary>
        [Theory]
        [InlineData("Savings * Growth Rate", "savings_CURRENT*growth_rate_CURRENT")]
        [InlineData("Savings ^ 2", "(System.Math.Pow(savings_CURRENT,((double)2)))")]
        [InlineData("IfThenElse(Savings > 10, 1, 0)", "((savings_CURRENT>((double)10)) ? ((double)1) : ((double)0) )")]
        [InlineData("Max(Savings, 3)", "VentityRuntimeFunctions.MathFunctions.Max(savings_CURRENT, ((double)3))")]
        [InlineData("Home.Tax", "(home.referredtoentity.tax_CURRENT ?? Double.NaN)")]
        [InlineData("Savings * 0.5 + if Savings > 1 {2} else {3}", "savings_CURRENT*((double)0.5)+(savings_CURRENT>((double)1) ? ((double)2) :  ((double)3) )")]
        [InlineData("2 * Savings ^ 2", "((double)2)*(System.Math.Pow(savings_CURRENT,((double)2)))")]
        [InlineData("Total Savings * 2", "total_savings_CURRENT*((double)2)")]
        [InlineData("Lookup Name(Savings)", "lookup_name(savings_CURRENT)")]
        [InlineData("Lookup Name(Savings) ^ 2", "(System.Math.Pow(lookup_name(savings_CURRENT),((double)2)))")]
        [InlineData("Home.Rate Table(Savings)", "(home.referredtoentity.rate_table (savings_CURRENT) ?? Double.NaN)")]
        public void NumericEquationsTurnIntoCSharp(string equation, string code)
        {
            Assert.Equal(code, ParseEngine.ParseForNumericExpression(equation, _model, _person).GeneratedCode);
        }

        [Fact]
        public void DataVariablesAreReadAsDataAndAreNoAuxiliaries()
        {
            // A data variable is read through CurrentDataValue rather than a _CURRENT field, and
            // the adapter's auxiliary list leaves out Income and the other items that are not
            // auxiliaries, keeping only Growth Rate.
            Assert.Equal("income.CurrentDataValue+((double)1)", ParseEngine.ParseForNumericExpression("Income + 1", _model, _person).GeneratedCode);
            Assert.Equal(new[] { "Growth Rate" }, new EntityTypeAdapter(_person).Auxiliaries.Select(a => a.Name));
        }

        [Fact]
        public void FunctionKindsSetTheFlagsAndTableFunctionsAreCauses()
        {
            var random = ParseEngine.ParseForNumericExpression("Random() * Savings", _model, _person);
            var step = ParseEngine.ParseForNumericExpression("Step(1, 2)", _model, _person);
            var lookup = ParseEngine.ParseForNumericExpression("Lookup Name(Savings)", _model, _person);

            // Random counts as both a random and a dynamic function, while Step counts only as
            // dynamic.
            Assert.True(random.ContainsRandomFunction && random.ContainsDynamicFunction);
            Assert.True(step.ContainsDynamicFunction);
            Assert.False(step.ContainsRandomFunction);
            // A table function used in an equation appears among the unlinked identifiers, like
            // any variable that the equation draws on.
            Assert.Contains("Lookup Name", lookup.GetUnlinkedIdentifiers(_person.GetVariable("Growth Rate")).Select(i => i.Text));
        }

        [Fact]
        public void LogicalEquationsAndStringsTurnIntoCSharp()
        {
            // In a logical equation = compares, "and" becomes &&, attributes are read through
            // AttributeValue, and a string literal is read from a generated Literal_ member of the
            // runtime model named after its lowered text.
            var result = ParseEngine.ParseForLogicalExpression("Status = \"Rich\" and Savings > 5", _model, _person);

            Assert.False(result.ParseHadErrors);
            Assert.Contains("MyRuntimeModelGC.Literal_rich.AttributeValue", result.GeneratedCode);
            Assert.Contains("status.AttributeValue", result.GeneratedCode);
            Assert.Contains("&&", result.GeneratedCode);
        }

        [Fact]
        public void UnlinkedNamesAndTheTokenAtTheCaretAreFound()
        {
            var growthRate = _person.GetVariable("Growth Rate");
            var result = ParseEngine.ParseForNumericExpression("Savings * Growth Rate", _model, _person);

            var unlinked = result.GetUnlinkedIdentifiers(growthRate).Select(i => i.Text).ToList();
            // Offset 12 falls inside "Growth Rate", which starts at offset 10, and the whole
            // two-word name comes back as one token; Trim is used since the token text may carry
            // surrounding spaces.
            var token = result.GetTokenInfoAt(12, _person);

            Assert.Contains("Savings", unlinked);
            Assert.Equal("Growth Rate", token.Text.Trim());
        }

        [Fact]
        public void RenamingAVariableChangesTheEquationsThatUseIt()
        {
            var growth = new AuxiliaryVariable("Interest") { EquationText = "Savings * Growth Rate" };
            _person.AddItem(growth);

            // Renaming the stock rewrites every equation that uses it, here Interest, while the
            // name Growth Rate in it stays as written.
            RenamingEngine.RenameModelItems(_model, new[] { new RenameDescriptor(_person.MyTag, ModelTreeNodeType.Stock, "Savings", "Wealth") });

            Assert.NotNull(_person.GetVariable("Wealth"));
            Assert.Null(_person.GetVariable("Savings"));
            Assert.Equal("Wealth * Growth Rate", growth.EquationText);
        }

        [Fact]
        public void RenamingTwoVariablesAtOnceChangesAFlowsEquationOnce()
        {
            var interest = new FlowVariable("Interest") { EquationText = "Savings * Growth Rate" };
            _person.AddItem(interest);

            // The expected text shows each name is replaced once against the original equation;
            // replacing in turn would have made the new Savings into Wealth as well, giving
            // "Wealth * Wealth".
            RenamingEngine.RenameModelItems(_model, new[]
            {
                new RenameDescriptor(_person.MyTag, ModelTreeNodeType.Stock, "Savings", "Wealth"),
                new RenameDescriptor(_person.MyTag, ModelTreeNodeType.Auxiliary, "Growth Rate", "Savings"),
            });

            Assert.Equal("Wealth * Savings", interest.EquationText);
        }

        [Fact]
        public void RenamingAnEntityTypeChangesReferencesAndMaps()
        {
            var map = new ModelMap("Overview");
            map.AddNode(new ModelMapNodeDef(_city.MyTag, new System.Drawing.PointF(1, 2)));
            _model.AddModelMap(map);
            var tax = new AuxiliaryVariable("Local Tax") { EquationText = "Home.Tax * 2" };
            _person.AddItem(tax);

            // An entity type rename carries its old and new tags; the object stays the same, the
            // Home reference still points to it, and map nodes take the new tag. Home.Tax is
            // unchanged because the equation names the reference, not the type, and tags built
            // separately from the same name compare equal.
            RenamingEngine.RenameModelItems(_model, new[] { new RenameDescriptor(null, ModelTreeNodeType.EntityType, "City", "Borough", _city.MyTag, CapsuleTag.NewForEntityType("Borough")) });

            Assert.Same(_city, _model.EntityTypeByName("Borough"));
            Assert.Same(_city, _person.GetReference("Home").SecondaryTreeNode);
            Assert.Equal(CapsuleTag.NewForEntityType("Borough"), map.AllNodes.Single().TargetTag);
            Assert.Equal("Home.Tax * 2", tax.EquationText);
        }

        /// <summary>
        /// Each row names a built-in macro with the exact number of stocks and flows its expansion
        /// must add and the fewest auxiliaries it may add.
        /// </summary>
        [Theory]
        [InlineData("SMOOTH", 1, 1, 0)]
        [InlineData("DELAY1", 1, 2, 1)]
        [InlineData("DELAY3", 3, 4, 1)]
        public void BuiltInMacrosExpandAndAreRemovedAgain(string macro, int stocks, int flows, int minAuxiliaries)
        {
            var output = new AuxiliaryVariable("Smoothed");
            _person.AddItem(output);
            var before = _person.AllVariables.Count();
            var added = new List<Variable>();

            // Expansion adds the new variables to the owner's entity type and also lists them in
            // added, which the assertions below count by kind.
            output.AddOrUpdateMacroExpansion(1, macro, new[] { "Savings", "4" }, added, out string result);

            Assert.Equal(stocks, added.OfType<StockVariable>().Count());
            Assert.Equal(flows, added.OfType<FlowVariable>().Count());
            Assert.True(added.OfType<AuxiliaryVariable>().Count() >= minAuxiliaries);
            // No added flow may be loose at both ends, and exactly stocks - 1 flows join two
            // stocks: none for SMOOTH or DELAY1, two for the three stocks of DELAY3.
            Assert.All(added.OfType<FlowVariable>(), f => Assert.False(string.IsNullOrEmpty(f.FromStock) && string.IsNullOrEmpty(f.ToStock)));
            Assert.Equal(stocks - 1, added.OfType<FlowVariable>().Count(f => !string.IsNullOrEmpty(f.FromStock) && !string.IsNullOrEmpty(f.ToStock)));
            // The entity type grows by exactly the added variables, and RemoveMacroExpansions
            // takes all of them out again.
            Assert.Equal(before + added.Count, _person.AllVariables.Count());
            output.RemoveMacroExpansions();
            Assert.Equal(before, _person.AllVariables.Count());
        }
    }
}
