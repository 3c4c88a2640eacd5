/*
 * Checks that undoable model edits reverse and reapply exactly. Each named edit in Edits is done,
 * undone and redone on a fresh UndoManager, and Fingerprint renders the model as text so the
 * states before, after and after undo can be compared as strings. The constructor builds Person
 * and City entity types, a Growth component, a data set, variables, a City action that creates a
 * Person and holds a reference, and a node for Person's Savings on City's main diagram. Those
 * setup parts give the rename, component, surrogate and delete edits something to act on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalraTia;
using GalraTia.Undoable;
using GarveRo;
using SynoLio;
using Xunit;

namespace Tests.GalraTia
{
    [Collection("Model documents")]
    public class UndoableEditTests
    {
        /// <summary>
        /// A new folder and document for each test instance.
        /// </summary>
        private readonly ModelDocument _doc = ModelDocument.MakeEmptyModelAtDir("Town", AppDataFolder.NewModelDir("Town"));
        private readonly EntityType _person;
        private readonly CapsuleTag _personTag = CapsuleTag.NewForEntityType("Person");

        public UndoableEditTests()
        {
            // The setup uses its own UndoManager, so the tests' managers cannot undo the setup.
            var undo = new UndoManager();
            undo.Do(new NewEntityTypeOp(_doc, "Person"));
            undo.Do(new NewEntityTypeOp(_doc, "City"));
            undo.Do(new NewComponentOp(_doc, "Growth"));
            undo.Do(new NewBuiltinDataSetOp(_doc));
            _person = _doc.ModelObj.EntityTypeByName("Person");
            // Items from here on are added directly, not as undoable operations.
            _person.AddItem(new StockVariable("Savings") { EquationText = "100" });
            _person.AddItem(new AuxiliaryVariable("Interest") { EquationText = "Savings * 0.05" });
            _doc.ModelObj.ComponentByName("Growth").AddItem(new AuxiliaryVariable("Rate") { EquationText = "0.1" });
            _doc.ModelObj.ComponentByName("Growth").AddItem(new AuxiliaryVariable("Double Rate") { EquationText = "Rate * 2" });
            var found = new VAction("Found", CapsuleTag.NewForEntityType("City")) { ActionType = ActionTypes.Create, EntityTypeToCreate = "Person" };
            _doc.ModelObj.EntityTypeByName("City").AddItem(found);
            found.AddItem(new VReference("newPerson", _person));
            // City's main diagram holds a node owned by Person, so deleting Person is expected to
            // empty that diagram.
            _doc.ModelObj.EntityTypeByName("City").GetDiagram(Diagram.BI_MAIN_NAME).AddNode(
                new Node { PartID = 1, NodeType = NodeTypes.Stock, OwnerTag = _personTag, MemberName = "Savings" });
        }

        /// <summary>
        /// Everything the edits change: the capsules with their items, equations and flow ends,
        /// their diagrams' nodes and links, component inclusions, and the input data files.
        /// </summary>
        private string Fingerprint()
        {
            // Capsules are sorted by tag text and each capsule's item lines are sorted too, so
            // ordering differences do not count. Diagram nodes and links keep their stored order.
            // Non-variables print empty equation and stock fields through the null-conditional
            // casts. The data-file part lists file names from the input data sets followed by the
            // default data set.
            var model = _doc.ModelObj;
            return string.Join("\n", model.AllCapsules.OrderBy(c => c.MyTag.ToString()).SelectMany(c =>
                new[] { "capsule " + c.MyTag }
                .Concat(c.Children.Select(i => $"  {i.TargetTreeNodeType} {i.Name} {(i as Variable)?.EquationText} {(i as FlowVariable)?.ToStock}").OrderBy(s => s))
                .Concat(c.AllDiagrams.SelectMany(d => d.AllNodes.Select(n => $"  node {d.Name} {n.PartID} {n.MemberName}")
                    .Concat(d.AllLinks.Select(l => $"  link {d.Name} {l.PartID} {l.FromNode}>{l.ToNode}"))))
                .Concat(c.AllComponentInclusions.Select(i => $"  includes {i.ComponentName}"))))
                + "\ndata files " + string.Join(",", model.InputDataSets.Concat(new IModelDataSet[] { model.DefaultDataSet }).SelectMany(d => d.Files).Select(f => f.Name));
        }

        /// <summary>
        /// Each entry pairs a factory for a new operation with a check of its effect. Because they
        /// are factories, operations are built at test time against this instance's document.
        /// </summary>
        private Dictionary<string, (Func<UndoableOperation> op, Action check)> Edits() => new Dictionary<string, (Func<UndoableOperation>, Action)>
        {
            ["entity type"] = (() => UndoableFactory.MakeOpForNewEntityType(_doc, "Firm", new[] { "Sector" }),
                () => Assert.NotNull(_doc.ModelObj.EntityTypeByName("Firm").GetAttribute("Sector"))),
            ["attribute"] = (() => new NewAttributeOp(_doc, _personTag, "Age"), () => Assert.NotNull(_person.GetAttribute("Age"))),
            ["stock with a flow"] = (() => new CompoundUndoableOp(new UndoableOperation[] { new NewStockVarOp(_doc, _personTag, "Debt", equation: "0"),
                new NewFlowVarOp(_doc, _personTag, "Borrowing", toStock: "Debt", equationText: "1") }),
                () => Assert.Equal("Debt", ((FlowVariable)_person.GetVariable("Borrowing")).ToStock)),
            ["auxiliary"] = (() => new NewAuxiliaryVarOp(_doc, _personTag, "Tax", equationText: "Savings * 0.2"), () => Assert.NotNull(_person.GetVariable("Tax"))),
            ["collection"] = (() => UndoableFactory.MakeOpForNewCollection(_doc, _personTag, "Friends"), () => Assert.NotNull(_person.GetCollection("Friends"))),
            ["reference"] = (() => new NewReferenceOp(_doc, _personTag, "Home", CapsuleTag.NewForEntityType("City")), () => Assert.NotNull(_person.GetReference("Home"))),
            ["action"] = (() => new NewActionOp(_doc, _personTag, "Move"), () => Assert.NotNull(_person.GetAction("Move"))),
            ["trigger"] = (() => new NewTriggerOp(_doc, _personTag, "Yearly", 1, "Savings > 0", Trigger.DEFAULT_TRIGGER_TIME, default, "Move", null),
                () => Assert.Equal("Savings > 0", _person.GetTrigger("Yearly").ConditionExpression)),
            ["diagram with a node and a link"] = (() => new CompoundUndoableOp(new UndoableOperation[] { new NewDiagramOp(_doc, _personTag, "Money"),
                new NewNodeOp(_doc, new Node { PartID = 1, NodeType = NodeTypes.Stock, OwnerTag = _personTag, MemberName = "Savings" }, "Money", _personTag),
                new NewNodeOp(_doc, new Node { PartID = 2, NodeType = NodeTypes.Auxiliary, OwnerTag = _personTag, MemberName = "Interest" }, "Money", _personTag),
                new NewLinkOp(_doc, new Link { PartID = 3, LinkType = LinkTypes.Information, FromNode = 1, ToNode = 2 }, "Money", _personTag) }),
                () => Assert.Equal(2, _person.GetDiagram("Money").GetLink(3).ToNode)),
            ["rename"] = (() => new RenameModelItemOp(_doc, _person.GetVariable("Savings"), "Wealth"),
                () => Assert.Equal("Wealth * 0.05", _person.GetVariable("Interest").EquationText)),
            ["delete entity type with its nodes"] = (() => new DeleteEntityTypeOp(_doc, "Person"),
                () => Assert.Empty(_doc.ModelObj.EntityTypeByName("City").GetDiagram(Diagram.BI_MAIN_NAME).AllNodes)),
            ["include a component"] = (() => UndoableFactory.MakeOpToIncludeComponent(_doc, _personTag, "Growth", null),
                () => Assert.Equal("0.1", _person.GetVariable("Rate").EquationText)),
            ["attribute with its surrogates"] = (() => new CompoundUndoableOp(new[] { new NewAttributeOp(_doc, _personTag, "Job") }
                    .Concat(UndoableFactory.MakeOpsToCreateAllSurrogatesForItem(_doc, _personTag, "Job", ModelTreeNodeType.Attribute))),
                () => Assert.Single(_doc.ModelObj.EntityTypeByName("City").GetAction("Found").GetSurrogatesFor(_personTag, "Job", ModelTreeNodeType.Attribute))),
            ["delete action"] = (() => new DeleteActionOp(_doc, CapsuleTag.NewForEntityType("City"), "Found"),
                () => Assert.Null(_doc.ModelObj.EntityTypeByName("City").GetAction("Found"))),
            ["built-in data file"] = (() => new AddBuiltinFileToDataSetOp(_doc, _doc.ModelObj.InputDataSets.Last().Name),
                () => Assert.Single(_doc.ModelObj.InputDataSets.Last().Files)),
            ["built-in data file in a new data set"] = (() => new AddFileToDataSetOp(_doc, "", null),
                () => Assert.Single(_doc.ModelObj.InputDataSets.Last().Files)),
        };

        /// <summary>
        /// Builds a separate instance, which makes its own model folder, only to read the edit
        /// names; each name becomes one theory case.
        /// </summary>
        public static IEnumerable<object[]> EditNames => new UndoableEditTests().Edits().Keys.Select(k => new object[] { k });

        [Theory]
        [MemberData(nameof(EditNames))]
        public void AnEditUndoneAndRedoneLeavesTheModelAsBeforeAndAfter(string edit)
        {
            // The pair comes from this instance's Edits, so the operation targets this test's
            // document.
            var (makeOp, check) = Edits()[edit];
            var undoManager = new UndoManager();
            // The fingerprints are taken before, after Do and after Undo; the comparisons all come
            // after Redo, so a failure there is reported against all three states.
            var before = Fingerprint();

            undoManager.Do(makeOp());
            var after = Fingerprint();
            check();
            undoManager.Undo();
            var undone = Fingerprint();
            undoManager.Redo();

            // Requires each edit to change something the fingerprint shows, or undo could never be
            // checked.
            Assert.NotEqual(before, after);
            Assert.Equal(before, undone);
            Assert.Equal(after, Fingerprint());
            check();
            // After Redo the edit is back on the undo stack and nothing is left to redo.
            Assert.True(undoManager.HasUndoable);
            Assert.False(undoManager.HasRedoable);
        }

        [Fact]
        public void AComponentInclusionIsRemovedWithItsItemsAndComesBack()
        {
            var growth = _doc.ModelObj.ComponentByName("Growth");
            // Growth gets an attribute and two nodes on its main diagram, so an inclusion has
            // items and diagram nodes to copy.
            growth.AddItem(new VAttribute("Size"));
            growth.GetDiagram(Diagram.BI_MAIN_NAME).AddNode(new Node { PartID = 1, NodeType = NodeTypes.Attribute, OwnerTag = growth.MyTag, MemberName = "Size" });
            growth.GetDiagram(Diagram.BI_MAIN_NAME).AddNode(new Node { PartID = 2, NodeType = NodeTypes.Auxiliary, OwnerTag = growth.MyTag, MemberName = "Rate" });
            var undoManager = new UndoManager();
            // Including with the prefix "My" renames copied items and rewrites references, so
            // "Rate * 2" becomes "My Rate * 2". The main diagram's copy is expected as "My Main"
            // with its nodes in the same order.
            undoManager.Do(UndoableFactory.MakeOpToIncludeComponent(_doc, _personTag, "Growth", "My"));
            var included = Fingerprint();
            Assert.Equal("My Rate * 2", _person.GetVariable("My Double Rate").EquationText);
            Assert.Equal(new[] { "My Size", "My Rate" }, _person.GetDiagram("My Main").AllNodes.Select(n => n.MemberName));
            var inclusionId = _person.AllComponentInclusions.Single().Id;

            // Unincluding with delete also removes the prefixed items the inclusion added.
            undoManager.Do(UndoableFactory.MakeOpToUnincludeComponentWithDelete(_doc, _personTag, inclusionId));
            Assert.Null(_person.GetVariable("My Rate"));
            Assert.Empty(_person.AllComponentInclusions);
            undoManager.Undo();

            // Undo restores the included state exactly, and the inclusion is then the next
            // undoable step, described as "Include Growth".
            Assert.Equal(included, Fingerprint());
            Assert.Equal("Include Growth", undoManager.NextUndoableInfo.Description);
        }
    }
}
