/*
 * Checks the entity type inspector's panes against a "Village" model. Its Person entity type holds
 * one item of each kind. Each list pane is given the document, the entity type and an App that
 * sends edits to a shared UndoManager, then repopulated and read back from its TreeList. The
 * properties pane is driven by setting its text box and clicking OK through reflection, and the
 * rename is then undone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using GalraTia;
using GalraTia.Inspector;
using GalraTia.Undoable;
using GarveRo;
using Xunit;

namespace Tests.GalraTia
{
    /// <summary>
    /// Shares its collection with the diagram tests, so tests that build model documents never run
    /// in parallel.
    /// </summary>
    [Collection("Model documents")]
    public class InspectorTests
    {
        private readonly ModelDocument _doc = ModelDocument.MakeEmptyModelAtDir("Village", AppDataFolder.NewModelDir("Village"));
        private readonly UndoManager _undo = new UndoManager();
        private readonly EntityType _person;
        private readonly IAppCommandTarget _app;

        public InspectorTests()
        {
            _undo.Do(new NewEntityTypeOp(_doc, "Person"));
            _undo.Do(new NewComponentOp(_doc, "Engine"));
            _person = _doc.ModelObj.EntityTypeByName("Person");
            _undo.Do(new NewAttributeOp(_doc, _person.MyTag, "Age"));
            _undo.Do(new NewDiagramOp(_doc, _person.MyTag, "Family"));
            _undo.Do(new NewActionOp(_doc, _person.MyTag, "Move"));
            _undo.Do(new NewCollectionOp(_doc, _person.MyTag, "Friends", new string[0], new string[0]));
            // The stock and the component inclusion are added directly, not through the undo
            // manager; the tests only read them.
            _person.AddItem(new StockVariable("Savings") { EquationText = "100" });
            _person.AddComponentInclusion(new ComponentInclusion("1", "Engine", "car"));
            _app = (IAppCommandTarget)new UndoingApp(_undo).GetTransparentProxy();
        }

        /// <summary>
        /// What the list pane of one tab of the entity type's inspector shows.
        /// </summary>
        private IEnumerable<string> Listed(CapsuleItemListPane pane)
        {
            pane.ModelDoc = _doc;
            pane.TargetCapsule = _person;
            pane.App = _app;
            pane.Repopulate();
            return AllControls(pane).OfType<TreeList>().Single()
                .Nodes.Cast<DevExpress.XtraTreeList.Nodes.TreeListNode>().Select(node => node.GetDisplayText(0));
        }

        [Fact]
        public void AnEntityTypesListPanesListItsItemsOfEachKind()
        {
            Assert.Equal(new[] { "Age" }, Listed(new AttributeListPane()));
            Assert.Equal(new[] { "Savings" }, Listed(new VariableListPane()));
            // Only membership is checked, because Family need not be the only diagram the pane
            // lists.
            Assert.Contains("Family", Listed(new DiagramListPane()));
            Assert.Equal(new[] { "Friends" }, Listed(new CollectionListPane()));
            Assert.Equal(new[] { "Move" }, Listed(new ActionListPane()));
            // A component inclusion is listed as its name followed by the component's name in
            // angle brackets.
            Assert.Equal(new[] { "car <Engine>" }, Listed(new ComponentInclusionListPane()));
        }

        [Fact]
        public void ARenameInItsPropertiesPaneChangesTheModelAsOneUndoableStep()
        {
            var properties = new EntityTypePropertiesPane(_doc, _person, _app);
            AllControls(properties).OfType<TextBox>().Single().Text = "Villager";
            var ok = AllControls(properties).OfType<Button>().Single(b => b.Text == "OK");
            // OnClick is protected, so it is invoked through reflection to act as a click on OK.
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ok, new object[] { EventArgs.Empty });

            // The same EntityType object is renamed, not replaced. The step is recorded under the
            // old name, so undoing it finds Person again.
            Assert.Same(_person, _doc.ModelObj.EntityTypeByName("Villager"));
            Assert.Equal("Edit Person", _undo.NextUndoableInfo.Description);
            _undo.Undo();
            Assert.Same(_person, _doc.ModelObj.EntityTypeByName("Person"));
        }

        [Fact]
        public void AnEntityTypesInspectorOpensWithTheBlankImagesItsDesignerNames()
        {
            var inspector = new EntityTypeInspectorPane(_doc, _person, _app);
            // The inspector's single TabControl must open with eight images in its ImageList.
            Assert.Equal(8, AllControls(inspector).OfType<TabControl>().Single().ImageList.Images.Count);
        }

        /// <summary>
        /// Yields the control itself, then every descendant depth first, so nested text boxes,
        /// buttons and tree lists are all found.
        /// </summary>
        private static IEnumerable<Control> AllControls(Control c) =>
            new[] { c }.Concat(c.Controls.Cast<Control>().SelectMany(AllControls));
    }
}
