/*
 * Exercises model maps and style sheets on a small model built in the constructor, where City's
 * Wealth has an information cause from Person's Savings, giving the map exactly one causal link.
 * The map test drives a ModelMapForm through undoable placing, moving and filtering. After each
 * map change it calls UpdateForModelChanges before reading the view. The filter-dialog test checks
 * that each kind of filter comes back from the dialog with its setting. The style-sheet tests
 * duplicate, edit, save and apply a sheet. xUnit builds a new instance per test, so every test
 * starts with its own document and UndoManager.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using GalraTia;
using GalraTia.Diagrams.ModelMaps;
using GalraTia.Diagrams.ModelMaps.Filtering;
using GalraTia.StyleSheet;
using GalraTia.Undoable;
using GarveRo;
using GarveRo.DiagramStyles;
using GarveRo.ModelMaps;
using Xunit;

namespace Tests.GalraTia
{
    /// <summary>
    /// Classes in the "Model documents" collection are run one after another by xUnit, not in
    /// parallel, which matters because the constructor clears a shared cache instance.
    /// </summary>
    [Collection("Model documents")]
    public class ModelMapAndStyleTests
    {
        private readonly ModelDocument _doc = ModelDocument.MakeEmptyModelAtDir("Town", AppDataFolder.NewModelDir("Town"));
        private readonly UndoManager _undo = new UndoManager();
        /// <summary>
        /// The Person capsule's tag, used both to place Person's node and to seed an include
        /// filter.
        /// </summary>
        private readonly CapsuleTag _personTag = CapsuleTag.NewForEntityType("Person");

        public ModelMapAndStyleTests()
        {
            _undo.Do(new NewEntityTypeOp(_doc, "Person"));
            _undo.Do(new NewEntityTypeOp(_doc, "City"));
            _undo.Do(new NewEntityTypeOp(_doc, "Firm"));
            var savings = new StockVariable("Savings") { EquationText = "100" };
            _doc.ModelObj.EntityTypeByName("Person").AddItem(savings);
            var wealth = new AuxiliaryVariable("Wealth") { EquationText = "0" };
            _doc.ModelObj.EntityTypeByName("City").AddItem(wealth);
            // This cause is the only connection between entity types, so Person to City is the
            // single link, and Firm and the Model capsule stay unlinked.
            wealth.PrimaryEquationCauses.Add(new Cause(CausalType.Information, "people", savings));
            // Clears the shared CausalConnectionsCache.Instance so links are worked out from this
            // model rather than from whatever another test left there.
            CausalConnectionsCache.Instance.Clear();
        }

        /// <summary>
        /// Single throws unless exactly one node in the view has a capsule of that name.
        /// </summary>
        private PointF ViewLocation(ModelMapForm form, string name) =>
            form.MyView.Document.OfType<ModelMapGoNode>().Single(n => n.TargetCapsule.Name == name).Location;

        [Fact]
        public void AModelMapShowsTheModelTakesNodesFiltersAndLayoutsAndUndoes()
        {
            _undo.Do(new NewModelMapOp(_doc, "Overview"));
            var map = _doc.ModelObj.ModelMapByName("Overview");
            // App is a transparent proxy over UndoingApp built on this test's _undo, so commands
            // the form sends through IAppCommandTarget are tied to the same UndoManager the test
            // undoes and redoes with.
            var form = new ModelMapForm(_doc, "Overview") { App = (IAppCommandTarget)new UndoingApp(_undo).GetTransparentProxy() };

            // The first layout places every capsule and the causal link, and is stored without undo.
            Assert.Equal(new[] { "City", "Firm", "Model", "Person" }, form.MyView.Document.OfType<ModelMapGoNode>().Select(n => n.TargetCapsule.Name).OrderBy(s => s));
            // Single also checks that the cause gave exactly one link.
            var link = form.MyView.Document.OfType<ModelMapGoLink>().Single();
            Assert.Equal(("Person", "City"), (link.FromModelMapNode.TargetCapsule.Name, link.ToModelMapNode.TargetCapsule.Name));
            // Four nodes: the three entity types plus the Model capsule.
            Assert.Equal(4, map.AllNodes.Count());
            Assert.Single(map.AllLinks);
            // The newest undoable step is still the map's creation, so the first layout added no
            // step of its own.
            Assert.Equal("Create Overview", _undo.NextUndoableInfo.Description);

            // A node put in at a place.
            var placed = map.GetNode(_personTag).Value.Location;
            _undo.Do(new PutNodeInModelMapOp(_doc, "Overview", new ModelMapNodeDef(_personTag, new PointF(700, 40))));
            // The view is read only after this call refreshes it from the changed map.
            form.UpdateForModelChanges(null);
            Assert.Equal(new PointF(700, 40), ViewLocation(form, "Person"));
            _undo.Undo();
            form.UpdateForModelChanges(null);
            Assert.Equal(placed, ViewLocation(form, "Person"));

            // Moving a node in the view writes the layout back as one undoable step.
            form.MyView.Document.OfType<ModelMapGoNode>().Single(n => n.TargetCapsule.Name == "City").Location = new PointF(-300, 300);
            // OnSelectionMoved is non-public and is invoked by reflection in place of a finished
            // drag; it is what writes City's new location into the map.
            typeof(ModelMapGoView).GetMethod("OnSelectionMoved", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form.MyView, new object[] { EventArgs.Empty });
            Assert.Equal(new PointF(-300, 300), map.GetNode(CapsuleTag.NewForEntityType("City")).Value.Location);
            _undo.Undo();
            // Checked with NotEqual because the position the first layout gave City is not fixed
            // by this test.
            Assert.NotEqual(new PointF(-300, 300), map.GetNode(CapsuleTag.NewForEntityType("City")).Value.Location);

            // A filter hides the unlinked node; undone, it shows again.
            _undo.Do(new ApplyModelMapFilterOp(_doc, "Overview", new ExcludeSoloNodesFilter()));
            form.UpdateForModelChanges(null);
            // Firm and Model have no link, so the filter leaves only Person and City.
            Assert.Equal(new[] { "City", "Person" }, form.MyView.Document.OfType<ModelMapGoNode>().Select(n => n.TargetCapsule.Name).OrderBy(s => s));
            _undo.Undo();
            form.UpdateForModelChanges(null);
            Assert.Equal(4, form.MyView.Document.OfType<ModelMapGoNode>().Count());
            // Only the map's NodeFilter is checked after the redo, so the view is not refreshed
            // here.
            _undo.Redo();
            Assert.IsType<ExcludeSoloNodesFilter>(map.NodeFilter);
            form.Dispose();
        }

        [Fact]
        public void TheFilterDialogShowsAndGivesBackTheMapsFilter()
        {
            _undo.Do(new NewModelMapOp(_doc, "Overview"));
            var map = _doc.ModelObj.ModelMapByName("Overview");
            // With no filter set on the map, the dialog gives back null.
            using (var dlg = new FilterEditDialog(map))
                Assert.Null(dlg.GetFilter());
            // Set directly, not through an undoable operation, since only what the dialog reads
            // back is under test.
            map.NodeFilter = new IncludeSpecificNodesFilter(new[] { _personTag });
            using (var dlg = new FilterEditDialog(map))
                Assert.Equal(new[] { _personTag }, ((IncludeSpecificNodesFilter)dlg.GetFilter()).IncludedCapsules);
            map.NodeFilter = new SingleEntityTypeConnectionsFilter("City");
            using (var dlg = new FilterEditDialog(map))
                Assert.Equal("City", ((SingleEntityTypeConnectionsFilter)dlg.GetFilter()).SourceEntityTypeName);
        }

        [Fact]
        public void StyleSheetsListDuplicateEditAndApplyToTheModel()
        {
            var manager = new StyleSheetManager();
            // Compared sorted so listing order doesn't matter; this holds only while no saved
            // sheet remains, which is why the test removes Mine at its end.
            Assert.Equal(StyleSheetManager.BuiltInStyleSheetNames.OrderBy(s => s), manager.StyleSheetNames.OrderBy(s => s));

            // Duplicate Basic and edit a style of the copy through the style panes (a click on a
            // check box turns it over).
            var copy = manager.GetStyleSheet("Basic").Clone();
            // Renamed so the copy is stored beside Basic instead of in its place.
            copy.Name = "Mine";
            var style = copy.AllPrimaryNodeStyles.First();
            var pane = new MultiNodeStyleEditPane { StyleSheet = copy };
            // The pane edits the primary style together with its ghost style for the same node
            // type.
            pane.EditStyles(style, copy.GetGhostNodeStyle(style.NodeType));
            // Picks the Bold box whose state matches the style's current value, so the click below
            // flips that value.
            var bold = AllControls(pane).OfType<System.Windows.Forms.CheckBox>().First(c => c.Text == "Bold" && c.Checked == style.LabelTextIsBold);
            // Control.OnClick is protected, so it is invoked by reflection; a CheckBox click
            // toggles Checked, and the pane writes the change into the copy.
            typeof(System.Windows.Forms.Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(bold, new object[] { EventArgs.Empty });
            // A freshly made Basic sheet is the baseline, showing the edit reached the copy and
            // not the manager's own Basic.
            Assert.True(copy.GetPrimaryNodeStyle(style.NodeType).LabelTextIsBold != StyleSheetManager.MakeBasicStyleSheet().GetPrimaryNodeStyle(style.NodeType).LabelTextIsBold);
            manager.Add(copy);

            // A new manager lists it from its file, with the edit, beside the built-ins.
            var reread = new StyleSheetManager();
            // A second manager can list Mine only if Add stored it where a new manager reads from
            // at construction.
            Assert.Contains("Mine", reread.StyleSheetNames);
            Assert.Equal(copy.GetPrimaryNodeStyle(style.NodeType).LabelTextIsBold, reread.GetStyleSheet("Mine").GetPrimaryNodeStyle(style.NodeType).LabelTextIsBold);
            // The list pane gets the built-in names first, then is populated with every name, and
            // then selects Mine by name.
            var list = new StyleSheetListPane { BuiltInStyleNames = StyleSheetManager.BuiltInStyleSheetNames };
            list.Populate(reread.StyleSheetNames);
            list.SelectStyleSheet("Mine");
            Assert.Equal("Mine", list.SelectedStyleSheetName);

            // Applied to the model, it becomes the diagrams' current sheet.
            _doc.ModelObj.AddDiagramStyle(reread.GetStyleSheet("Mine"));
            _doc.ModelObj.SelectStyleSheet("Mine");
            Assert.Equal("Mine", _doc.ModelObj.CurrentStyleSheet.Name);
            // Removes the stored sheet so a later manager again lists only the built-ins.
            reread.Remove("Mine");
        }

        [Fact]
        public void TheBlackAndWhiteSheetDrawsParentChildLinksInBlack()
        {
            // Compared through ToArgb because Color equality also compares how a colour was named,
            // not only its value.
            Assert.Equal(Color.Black.ToArgb(), new StyleSheetManager().GetStyleSheet("Black And White").GetLinkStyle(LinkTypes.ParentChildMulti).PenColor.ToArgb());
        }

        /// <summary>
        /// Depth-first, each control followed by its descendants; the starting control itself is
        /// not included.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<System.Windows.Forms.Control> AllControls(System.Windows.Forms.Control c) =>
            c.Controls.Cast<System.Windows.Forms.Control>().SelectMany(k => new[] { k }.Concat(AllControls(k)));
    }
}
