/*
 * Tests for diagram editing on a DiagramGoView built in code, with no main window, on a "Shop"
 * model. The view's App is an UndoingApp proxy over the shared UndoManager, so each edit made
 * through the view can be undone and redone with _undo. Most tests check the diagram and the model
 * items after the edit, after Undo and again after Redo. Tests that need menus or hosted controls
 * put the view's diagram in a DiagramForm or a shown Form. They raise private mouse handlers and
 * read private menu fields by name.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Forms;
using GalraTia;
using GalraTia.Diagrams;
using GalraTia.Diagrams.DiagramCustomControls;
using GalraTia.Undoable;
using GarveRo;
using Northwoods.Go;
using SynoLio;
using SynoLio.Model;
using SynoLio.ModelInput;
using VE_RuntimeManager.ModelInput;
using Xunit;

namespace Tests.GalraTia
{
    /// <summary>
    /// Tests in one xUnit collection never run in parallel with each other, so the model document
    /// tests run one at a time.
    /// </summary>
    [Collection("Model documents")]
    public class DiagramEditTests
    {
        private readonly ModelDocument _doc = ModelDocument.MakeEmptyModelAtDir("Shop", AppDataFolder.NewModelDir("Shop"));
        private readonly UndoManager _undo = new UndoManager();
        private readonly DiagramGoView _view;
        private readonly Capsule _person;

        public DiagramEditTests()
        {
            // Person is made through _undo, so it is the first step on the undo stack and is never
            // undone by the tests.
            _undo.Do(new NewEntityTypeOp(_doc, "Person"));
            _person = _doc.ModelObj.EntityTypeByName("Person");
            _view = NewView(Diagram.BI_MAIN_NAME);
        }

        /// <summary>
        /// Each view built here shares _doc, Person and the UndoingApp over _undo; only the diagram
        /// it shows differs.
        /// </summary>
        private DiagramGoView NewView(string diagramName) => new DiagramGoView
        {
            App = (IAppCommandTarget)new UndoingApp(_undo).GetTransparentProxy(),
            TheModelDoc = _doc,
            MyOwner = _person,
            MyDiagram = _person.GetDiagram(diagramName),
        };

        /// <summary>
        /// The two stocks get the names "Stock 1" and "Stock 2" in the order they are added. Flow 1
        /// is drawn from the first stock's centre to the second's, and Single checks that this
        /// makes exactly one link.
        /// </summary>
        private Link FlowBetweenTwoStocks()
        {
            var from = _view.AddNewNode(NodeTypes.Stock, new PointF(100, 100));
            var to = _view.AddNewNode(NodeTypes.Stock, new PointF(300, 100));
            _view.CreateNewFlowAndLink(from, to, "Flow 1", Point.Round(from.Center), Point.Round(to.Center));
            return _view.MyDiagram.AllLinks.Single();
        }

        /// <summary>
        /// A right click is a mouse down and then a mouse up with the right button, in view
        /// coordinates.
        /// </summary>
        private static void RightClick(GoView view, Point at)
        {
            foreach (var name in new[] { "OnMouseDown", "OnMouseUp" })
                typeof(GoView).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(view, new object[] { new MouseEventArgs(MouseButtons.Right, 1, at.X, at.Y, 0) });
        }

        /// <summary>
        /// The diagram form keeps its context menus in private fields, so they are read by name.
        /// </summary>
        private static ContextMenuStrip Menu(DiagramForm form, string name) => (ContextMenuStrip)typeof(DiagramForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);

        [Fact]
        public void ReversingAFlowSwapsItsLinkEndsAndStocksUndoably()
        {
            var link = FlowBetweenTwoStocks();
            var flow = (FlowVariable)_person.GetVariable("Flow 1");

            _view.DoReverseFlowDirection(link.PartID);

            // The link swaps its ends, and the flow below swaps its from and to stocks to match.
            Assert.Equal((link.ToNode, link.FromNode), (_view.MyDiagram.GetLink(link.PartID).FromNode, _view.MyDiagram.GetLink(link.PartID).ToNode));
            Assert.Equal(("Stock 2", "Stock 1"), (flow.FromStock, flow.ToStock));
            // A single Undo reverses the whole operation, link and flow together.
            _undo.Undo();
            Assert.Equal(link.FromNode, _view.MyDiagram.GetLink(link.PartID).FromNode);
            Assert.Equal(("Stock 1", "Stock 2"), (flow.FromStock, flow.ToStock));
            _undo.Redo();
            Assert.Equal("Stock 2", flow.FromStock);
        }

        [Fact]
        public void RemovingANodeFromTheDiagramKeepsItsItemAndTakesItsLinksUndoably()
        {
            FlowBetweenTwoStocks();
            _view.Selection.Select(_view.GetItemNodes(_person.MyTag, "Stock 1", ModelTreeNodeType.Stock).Single());

            // The false argument removes only the node from this diagram, so Stock 1 stays in the
            // model.
            _view.DeleteSelectedItems(false);

            Assert.NotNull(_person.GetVariable("Stock 1"));
            // Only Stock 2 is left, so the flow's node and its link go with the removed stock.
            Assert.Equal(new[] { "Stock 2" }, _view.MyDiagram.AllNodes.Select(n => n.MemberName));
            Assert.Empty(_view.MyDiagram.AllLinks);
            _undo.Undo();
            // Undo brings back both stocks, the flow's node and the link.
            Assert.Equal(3, _view.MyDiagram.AllNodes.Count());
            Assert.Single(_view.MyDiagram.AllLinks);
            _undo.Redo();
            Assert.Single(_view.MyDiagram.AllNodes);
        }

        [Fact]
        public void ConvertingANodeToPrimaryMovesTheItemsHomeUndoably()
        {
            // Stock 1 is made on the main diagram, which becomes its home.
            _view.AddNewNode(NodeTypes.Stock, new PointF(100, 100));
            _undo.Do(new NewDiagramOp(_doc, _person.MyTag, "Second"));
            var second = NewView("Second");
            var copy = (BasicNode)second.CreateNode(NodeTypes.Stock, _person.MyTag, "Stock 1", "", new PointF(50, 50), false, SizeF.Empty);
            // The copy is not primary, so the main diagram stays the stock's home until it is
            // converted.
            copy.IsPrimary = false;
            _undo.Do(new NewNodeOp(_doc, copy.NodeToStruct(), "Second", _person.MyTag));
            // The view is rebuilt so that it holds the node added through the operation.
            second.UpdateForModelChanges();
            var stock = _person.GetVariable("Stock 1");

            // Converting moves the stock's home to the second diagram and makes the main diagram's
            // node non-primary.
            second.ConvertToPrimary(second.GetBasicNode(copy.PartID));

            Assert.Same(second.MyDiagram, _person.GetHomeDiagram(stock));
            Assert.False(_view.MyDiagram.AllNodes.Single().IsPrimary);
            _undo.Undo();
            Assert.Same(_view.MyDiagram, _person.GetHomeDiagram(stock));
            Assert.False(second.MyDiagram.AllNodes.Single().IsPrimary);
            _undo.Redo();
            Assert.Same(second.MyDiagram, _person.GetHomeDiagram(stock));
        }

        [Fact]
        public void SliderAndTextNodesAreMadeAndComeBackWhenTheDiagramIsRebuilt()
        {
            _view.AddControlNode(NodeTypes.Slider, name => new VSlider(name), new PointF(100, 80));
            _view.AddControlNode(NodeTypes.RichText, name => new VRichText(name), new PointF(300, 80));

            // Rebuilding from the diagram brings the slider and text nodes back, in the order they
            // were added.
            _view.UpdateForModelChanges();

            Assert.Equal(new[] { NodeTypes.Slider, NodeTypes.RichText }, _view.Document.OfType<IDiagramNode>().Select(n => n.NodeType).ToArray());
        }

        [Fact]
        public void TheBackgroundMenuMakesANewButtonNodeUndoably()
        {
            // The form uses the same model, entity type and app as _view, so its edits go through
            // _undo.
            using (var form = new DiagramForm(_doc, _person, Diagram.BI_MAIN_NAME) { App = _view.App })
            {
                form.InitializeGoView();
                // The point (120, 90) is on empty background, so the background menu opens.
                RightClick(form.MyView, new Point(120, 90));
                var menu = Menu(form, "contextMenu_DiagramViewBackground");
                Assert.True(menu.Visible);
                var newItems = (ToolStripMenuItem)menu.Items.Cast<ToolStripItem>().Single(i => i.Text == "New");
                newItems.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "Button").PerformClick();
                // The menu is closed so it does not stay open after the test.
                menu.Close();

                Assert.NotNull(_person.GetButton("Button1"));
                var node = form.MyView.Document.OfType<BasicNode>().Single();
                Assert.Equal((NodeTypes.Button, "Button1"), (node.NodeType, node.MemberName));
                // The new node is centred on the point of the right click, to 3 decimal places.
                Assert.Equal(form.MyView.LastInput.DocPoint.X, node.Center.X, 3);
                _undo.Undo();
                Assert.Null(_person.GetButton("Button1"));
                // _view shares the main diagram, so the node removed by Undo is gone there too.
                Assert.Empty(_view.MyDiagram.AllNodes);
            }
        }

        [Fact]
        public void ARightClickOnAStockShowsTheVariableMenuForIt()
        {
            var stock = _view.AddNewNode(NodeTypes.Stock, new PointF(100, 100));
            using (var form = new DiagramForm(_doc, _person, Diagram.BI_MAIN_NAME) { App = _view.App })
            {
                form.InitializeGoView();

                // The stock's centre is in document coordinates, and the mouse events need view
                // coordinates.
                RightClick(form.MyView, form.MyView.ConvertDocToView(stock.Center));

                var menu = Menu(form, "contextMenu_VariableNode");
                Assert.True(menu.Visible);
                Assert.Equal("Stock 1", ((IDiagramNode)form.MyView.Selection.Primary).MemberName);
                // Only the shown Edit, Add, Create and Convert items are compared, sorted, so the
                // order of the menu does not matter.
                Assert.Equal(new[] { "Edit Variable", "Add Inflow", "Add Outflow" }.OrderBy(t => t),
                    menu.Items.OfType<ToolStripMenuItem>().Where(i => i.Available && (i.Text.StartsWith("Edit") || i.Text.StartsWith("Add") || i.Text.StartsWith("Create") || i.Text.StartsWith("Convert"))).Select(i => i.Text).OrderBy(t => t));
                menu.Close();
            }
        }

        [Fact]
        public void AMultiSliderNodeShowsASliderForEachEntityOfItsInputData()
        {
            _view.AddNewNode(NodeTypes.Auxiliary, new PointF(50, 50));
            var context = _doc.CurrentRuntimeContext;
            // The input data uses lower-case names, with the person type at index 0 and
            // auxiliary_1 at variable index 0.
            var input = new ModelInputData(context)
            {
                EntityTypeIndexes = new Dictionary<string, int> { ["person"] = 0 },
                VariableIndexesByEntityType = new Dictionary<string, Dictionary<string, int>> { ["person"] = new Dictionary<string, int> { ["auxiliary_1"] = 0 } },
            };
            // Each tuple becomes one Person entity whose Auxiliary 1 gets the given text value.
            foreach (var (name, value) in new[] { ("Ann", "70"), ("Bob", "80"), ("Cy", "1.15") })
                input.AssignFieldValueToFastEntity(context, input.CreateNewFastEntityRecord(context, 0, null, new Dictionary<string, string> { [""] = name }, "Person", 0), "Auxiliary 1", value);
            ((ModelInputDataManager)context.MyModelInputDataManager).MyInputDataFromGuiManager.CheckForInputDataFromGui(context, new List<IModelInputData> { input }, null, true, "");

            // The view is put on a shown form so that the hosted slider control is created.
            using (var form = new Form { Size = new Size(600, 500) })
            {
                form.Controls.Add(_view);
                form.Show();
                _view.AddControlNode(NodeTypes.MultiSlider, name => new VMultiSlider(name) { BoundVar = "Person.Auxiliary 1", EntityTypeName = "Person", GlobalMax = 100, Precision = 2 }, new PointF(250, 200));
                var node = _view.Document.OfType<ICustomControlNode>().Single();
                var slider = (MultiSliderControl)((GoControl)node.ContainedControl).GetControl(_view);
                Application.DoEvents();

                var rows = Enumerable.Range(0, slider.gridView.RowCount).Select(r => (slider.gridView.GetRowCellValue(r, "Entity"), slider.gridView.GetRowCellValue(r, "Value"), slider.gridView.GetRowCellValue(r, "Slider")));
                // The Value column keeps the text, and the Slider column is the value ×
                // 10^Precision, with Precision 2: 70 gives 7000, 80 gives 8000 and 1.15 gives 115.
                Assert.Equal(new[] { ((object)"Ann", (object)"70", (object)7000), ("Bob", "80", 8000), ("Cy", "1.15", 115) }, rows);
            }
        }
    }
}
