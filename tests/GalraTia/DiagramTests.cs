/*
 * Exercises the diagram editor against a real model document. Each test edits through a
 * DiagramGoView, checks both the model (variables, triggers, the stored Diagram) and the view's Go
 * document, and usually undoes the edit to prove it reached the shared UndoManager. Edits reach
 * that manager through the view's App, a transparent proxy over UndoingApp. After an undo,
 * UpdateForModelChanges must run before the Go document is read, because the undo changes only the
 * model. Paste tests share CopyStockWithOutflow and open more views on the same document with
 * ViewOf; export tests write SVG or PNG files to the temp folder and read them back.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using GalraTia;
using GalraTia.Diagrams;
using GalraTia.Diagrams.DiagramCustomControls;
using GalraTia.Diagrams.DiagramTools;
using GalraTia.Undoable;
using GarveRo;
using Northwoods.Go;
using Northwoods.Go.Svg;
using SynoLio;
using Xunit;

namespace Tests.GalraTia
{
    /// <summary>
    /// Tests in one xUnit collection never run in parallel with each other, so these tests and any
    /// others that build model documents run one at a time.
    /// </summary>
    [Collection("Model documents")]
    public class DiagramTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own fresh "Shop"
        /// model, undo history and view.
        /// </summary>
        private readonly ModelDocument _doc = ModelDocument.MakeEmptyModelAtDir("Shop", AppDataFolder.NewModelDir("Shop"));
        private readonly UndoManager _undo = new UndoManager();
        private readonly DiagramGoView _view;
        private readonly Capsule _person;

        public DiagramTests()
        {
            // Person is created through the undo manager before any test step, so the first Undo
            // in a test reverts that test's own edit and never this one.
            _undo.Do(new NewEntityTypeOp(_doc, "Person"));
            _person = _doc.ModelObj.EntityTypeByName("Person");
            // The view draws Person's main diagram, and its App is wired to the same _undo that
            // the tests later undo and redo.
            _view = new DiagramGoView
            {
                App = (IAppCommandTarget)new UndoingApp(_undo).GetTransparentProxy(),
                TheModelDoc = _doc,
                MyOwner = _person,
                MyDiagram = _person.GetDiagram(Diagram.BI_MAIN_NAME),
            };
        }

        [Theory]
        [InlineData(NodeTypes.Stock, typeof(StockVariable))]
        [InlineData(NodeTypes.Flow, typeof(FlowVariable))]
        [InlineData(NodeTypes.Auxiliary, typeof(AuxiliaryVariable))]
        [InlineData(NodeTypes.TableFunction, typeof(TableFunction))]
        [InlineData(NodeTypes.Aggregate, typeof(AggregateVariable))]
        [InlineData(NodeTypes.Attribute, typeof(VAttribute))]
        [InlineData(NodeTypes.Trigger, typeof(Trigger))]
        public void AddingANodeMakesTheItemAndTheNodeUndoably(NodeTypes nodeType, System.Type itemType)
        {
            // The node's name is the node type plus a number, and 1 is the first number, so
            // NodeTypes.Stock gives "Stock 1". The item is looked up in the model by owner tag,
            // type and that name.
            var node = _view.AddNewNode(nodeType, new PointF(100, 80));

            Assert.Equal(nodeType + " 1", node.MemberName);
            Assert.IsType(itemType, _doc.ModelObj.GetModelItem(_person.MyTag, nodeType, node.MemberName));
            Assert.Equal(nodeType, _view.MyDiagram.AllNodes.Single().NodeType);
            // The three-argument Assert.Equal compares doubles to 3 decimal places, so the node
            // must be centred on the drop point (100, 80).
            Assert.Equal(100, node.Center.X, 3);
            Assert.Equal(80, node.Center.Y, 3);

            _undo.Undo();
            // Undo removes the item and the stored node only from the model. The Go document keeps
            // its BasicNode until the view is updated, which the last assertion relies on.
            _view.UpdateForModelChanges();
            Assert.Null(_doc.ModelObj.GetModelItem(_person.MyTag, nodeType, node.MemberName));
            Assert.Empty(_view.MyDiagram.AllNodes);
            Assert.Empty(_view.Document.OfType<BasicNode>());
        }

        [Fact]
        public void DeletingANodeDeletesItsVariableUndoably()
        {
            // A second node is added so the test can show that deleting removes only the selected
            // node and its variable.
            var stock = _view.AddNewNode(NodeTypes.Stock, new PointF(100, 80));
            _view.AddNewNode(NodeTypes.Auxiliary, new PointF(200, 80));

            _view.Selection.Add(stock);
            _view.DeleteSelectedItems(true);

            Assert.Null(_person.GetVariable("Stock 1"));
            // After the delete, the Go document and the stored diagram must both still hold the
            // auxiliary, and only that node.
            Assert.Equal(new[] { "Auxiliary 1" }, _view.Document.OfType<BasicNode>().Select(n => n.MemberName));
            Assert.Equal(NodeTypes.Auxiliary, _view.MyDiagram.AllNodes.Single().NodeType);
            _undo.Undo();
            _view.UpdateForModelChanges();
            Assert.NotNull(_person.GetVariable("Stock 1"));
            Assert.Equal(2, _view.Document.OfType<BasicNode>().Count());
        }

        [Fact]
        public void MovingANodeWithTheArrowKeysMovesItInTheModelUndoably()
        {
            var stock = _view.AddNewNode(NodeTypes.Stock, new PointF(100, 80));
            _view.Selection.Select(stock);
            var before = _view.MyDiagram.GetNode(stock.PartID).LocationX;

            // DoKeyDown is non-public on GoView, so it is called through reflection to send a
            // Right arrow press to the view without a window or focus. The stock is selected
            // first, so the key moves it.
            typeof(Northwoods.Go.GoView).GetMethod("DoKeyDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(_view, new object[] { new System.Windows.Forms.KeyEventArgs(System.Windows.Forms.Keys.Right) });

            var moved = _view.MyDiagram.GetNode(stock.PartID);
            Assert.True(moved.LocationX > before);
            _undo.Undo();
            // No UpdateForModelChanges is needed, because only the stored diagram's LocationX is
            // compared with the value read before the move.
            Assert.Equal(before, _view.MyDiagram.GetNode(stock.PartID).LocationX, 3);
        }

        [Fact]
        public void ANodeShowsTheErrorOfItsItemAfterTheModelIsChecked()
        {
            var aux = _view.AddNewNode(NodeTypes.Auxiliary, new PointF(100, 80));
            var stock = _view.AddNewNode(NodeTypes.Stock, new PointF(200, 80));
            // The auxiliary gets a constant equation while the stock keeps none. The checker is
            // then expected to report the stock as an Error and not the auxiliary.
            _person.GetVariable(aux.MemberName).EquationText = "2";

            _doc.ModelObj.MyModelChecker.CheckWholeModel();
            // Glyphs are read from the checker's results, so this must follow CheckWholeModel or
            // the nodes would show no error.
            _view.UpdateErrorGlyphs();

            Assert.Contains("\"Stock 1\" Error", _doc.ModelObj.MyModelChecker.GetErrorsAsString());
            Assert.True(_view.GetBasicNode(stock.PartID).IsShowingGlyph);
            Assert.Equal(VErrorStatus.Error, _view.GetBasicNode(stock.PartID).ErrorStatus);
            Assert.NotEqual(VErrorStatus.Error, _view.GetBasicNode(aux.PartID).ErrorStatus);
        }

        [Fact]
        public void TheDiagramExportsAsSvgNamingItsNodes()
        {
            _view.AddNewNode(NodeTypes.Stock, new PointF(100, 80));
            _view.AddNewNode(NodeTypes.Flow, new PointF(200, 80));
            // A random name in the temp folder keeps runs from colliding; the file is deleted
            // after the checks.
            var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".svg");

            new GoSvgWriter { View = _view }.Generate(path);

            var svg = File.ReadAllText(path);
            Assert.StartsWith("<?xml", svg);
            Assert.Contains("Stock 1", svg);
            Assert.Contains("Flow 1", svg);
            File.Delete(path);
        }

        [Fact]
        public void AnAppliedStyleSheetRestylesTheDiagramAndUndoRestoresIt()
        {
            var stock = _view.AddNewNode(NodeTypes.Stock, new PointF(100, 80));
            // The current sheet is cloned so that only the applied copy has red stocks, which lets
            // the test see undo bring back the earlier colour.
            var sheet = _doc.ModelObj.CurrentStyleSheet.Clone();
            sheet.Name = "Red stocks";
            sheet.UpdatePrimaryNodeStyle(new global::GarveRo.DiagramStyles.DiagramNodeStyle(NodeTypes.Stock) { PenColor = Color.Red });

            _undo.Do(new ApplyModelStyleSheetOp(_doc, sheet));
            _view.UpdateForModelChanges();
            // Colours are compared as ARGB values because Color equality also compares whether a
            // colour is a named colour, and the pen's colour may be an unnamed one with the same
            // value.
            Assert.Equal(Color.Red.ToArgb(), _view.GetBasicNode(stock.PartID).Pen.Color.ToArgb());
            _undo.Undo();
            _view.UpdateForModelChanges();
            Assert.NotEqual(Color.Red.ToArgb(), _view.GetBasicNode(stock.PartID).Pen.Color.ToArgb());
        }

        [Fact]
        public void APaletteNodeToolAddsItsNodeWhereTheViewIsClickedUndoably()
        {
            // The tool carries a stock template. A mouse-up at LastInput.DocPoint drops it at
            // (120, 90), as a palette click would.
            var tool = new CreateNodeTool(_view, BasicNode.CreateStockNode());
            _view.Tool = tool;
            _view.LastInput.DocPoint = new PointF(120, 90);

            tool.DoMouseUp();

            Assert.IsType<StockVariable>(_person.GetVariable("Stock 1"));
            Assert.Equal(120, _view.GetBasicNode(_view.MyDiagram.AllNodes.Single().PartID).Center.X, 3);
            // After placing its node the tool hands control back, so the view's DefaultTool is
            // current again.
            Assert.Same(_view.DefaultTool, _view.Tool);
            _undo.Undo();
            Assert.Null(_person.GetVariable("Stock 1"));
            Assert.Empty(_view.MyDiagram.AllNodes);
        }

        [Fact]
        public void PaletteLinkToolsDrawAFlowWithItsVariableAndAnInformationLinkUndoably()
        {
            var stock = _view.AddNewNode(NodeTypes.Stock, new PointF(100, 80));
            var aux = _view.AddNewNode(NodeTypes.Auxiliary, new PointF(300, 80));

            // The tool built with true draws the flow: its link comes first in AllLinks with type
            // FlowDirection, and its label node is the new "Flow 1". The one built with false adds
            // the Information link.
            new CreateLinkTool(_view, true).DoNewLink(stock.Port, aux.Port);
            new CreateLinkTool(_view, false).DoNewLink(_view.GetBasicNode(stock.PartID).Port, _view.GetBasicNode(aux.PartID).Port);

            Assert.Equal("Stock 1", ((FlowVariable)_person.GetVariable("Flow 1")).FromStock);
            Assert.Equal("FlowDirection Information", string.Join(" ", _view.MyDiagram.AllLinks.Select(l => l.LinkType)));
            Assert.Equal("Flow 1", _view.MyDiagram.GetNode(_view.MyDiagram.AllLinks.First().LabelNodeID).MemberName);
            // Each link tool records its own step, so two undos are needed to remove both links
            // and the flow variable.
            _undo.Undo();
            _undo.Undo();
            Assert.Null(_person.GetVariable("Flow 1"));
            Assert.Empty(_view.MyDiagram.AllLinks);
        }

        [Fact]
        public void ADiagramFormOnAnEntityTypesMainDiagramShowsItsNodes()
        {
            _view.AddNewNode(NodeTypes.Stock, new PointF(100, 80));
            _view.AddNewNode(NodeTypes.Auxiliary, new PointF(200, 80));

            // The form opens Person's main diagram in the same document and shares the test view's
            // App, so nodes added through _view must appear in its own view.
            using (var form = new DiagramForm(_doc, _person, Diagram.BI_MAIN_NAME) { App = _view.App })
            {
                form.InitializeGoView();

                Assert.Same(_person.GetDiagram(Diagram.BI_MAIN_NAME), form.MyView.MyDiagram);
                // Names are sorted before the comparison, so the order of the form's Go document
                // does not matter.
                Assert.Equal(new[] { "Auxiliary 1", "Stock 1" }, form.MyView.Document.OfType<BasicNode>().Select(n => n.MemberName).OrderBy(n => n));
            }
        }

        /// <summary>
        /// Builds another view on the same document and undo path, for a given owner's named
        /// diagram, used as a paste target.
        /// </summary>
        private DiagramGoView ViewOf(Capsule owner, string diagramName) =>
            new DiagramGoView { App = _view.App, TheModelDoc = _doc, MyOwner = owner, MyDiagram = owner.GetDiagram(diagramName) };

        /// <summary>Draws and copies a stock drained by a flow into a cloud, the flow's rate reading the stock.</summary>
        private void CopyStockWithOutflow()
        {
            var stock = _view.AddNewNode(NodeTypes.Stock, new PointF(100, 100));
            // A null target makes the flow drain into a cloud. The copy therefore holds three
            // nodes (stock, flow and cloud) but only two variables.
            _view.CreateNewFlowAndLink(stock, null, "Outflow", new Point(100, 100), new Point(300, 100));
            _person.GetVariable("Stock 1").EquationText = "100";
            _person.GetVariable("Outflow").EquationText = "Stock 1 * 0.1";
            _view.SelectAll();
            _view.EditCopy();
        }

        [Fact]
        public void NodesPastedIntoAnotherEntityTypesDiagramMakeTheirItemsThereInOneUndoableStep()
        {
            CopyStockWithOutflow();
            _undo.Do(new NewEntityTypeOp(_doc, "Town"));
            var town = _doc.ModelObj.EntityTypeByName("Town");
            var townView = ViewOf(town, Diagram.BI_MAIN_NAME);

            // Town has no items of the same names, so the pasted items keep theirs: "Stock 1" and
            // "Outflow". Their equations and the flow's FromStock come along.
            townView.DoPaste(false);

            Assert.Equal("100", town.GetVariable("Stock 1").EquationText);
            Assert.Equal("Stock 1", ((FlowVariable)town.GetVariable("Outflow")).FromStock);
            // Node types are sorted by name, so the order of AllNodes does not matter.
            Assert.Equal(new[] { NodeTypes.Cloud, NodeTypes.Flow, NodeTypes.Stock }, townView.MyDiagram.AllNodes.Select(n => n.NodeType).OrderBy(t => t.ToString()).ToArray());
            Assert.Equal(LinkTypes.FlowDirection, townView.MyDiagram.AllLinks.Single().LinkType);
            _doc.ModelObj.MyModelChecker.CheckWholeModel();
            Assert.All(town.AllVariables, v => Assert.True(v.ErrorStatus < VErrorStatus.Error));
            // The whole paste is a single step: one Undo removes both variables and all three
            // nodes, and one Redo brings them back.
            _undo.Undo();
            Assert.Empty(town.AllVariables);
            Assert.Empty(townView.MyDiagram.AllNodes);
            _undo.Redo();
            Assert.Equal(2, town.AllVariables.Count());
            Assert.Equal(3, townView.MyDiagram.AllNodes.Count());
        }

        [Fact]
        public void PastingAsNewMakesCopiesUnderNewNamesThatNameEachOther()
        {
            CopyStockWithOutflow();

            // Pasting as new in the same entity type makes copies numbered 2. References inside
            // the copy are renamed too, so the new flow drains "Stock 2", and its equation reads
            // "Stock 2 * 0.1" in place of "Stock 1 * 0.1".
            _view.DoPaste(true);

            var flow = (FlowVariable)_person.GetVariable("Outflow 2");
            Assert.Equal("Stock 2", flow.FromStock);
            Assert.Equal("Stock 2 * 0.1", flow.EquationText);
            // Six nodes: the three originals plus a copied stock, flow and cloud.
            Assert.Equal(6, _view.Document.OfType<BasicNode>().Count());
        }

        [Fact]
        public void PastingATableFunctionAsNewCopiesItsPointsAndUnits()
        {
            _view.AddNewNode(NodeTypes.TableFunction, new PointF(100, 100));
            // The table function is the only variable Person holds here, so Single finds it.
            var effect = (TableFunction)_person.AllVariables.Single();
            effect.EquationText = "0,2,0,1,0,1,2,0.5";
            effect.Units = "people";
            _view.SelectAll();
            _view.EditCopy();

            _view.DoPaste(true);

            // The copy is the one variable that is not the original; its table text and units must
            // match it.
            var copy = (TableFunction)_person.AllVariables.Single(v => v != effect);
            Assert.Equal(effect.EquationText, copy.EquationText);
            Assert.Equal("people", copy.Units);
            _undo.Undo();
            Assert.Single(_person.AllVariables);
        }

        [Fact]
        public void AnAuxiliaryPastedWithTheNodeLinkedIntoItLandsWhollyInTheDiagram()
        {
            var stock = _view.AddNewNode(NodeTypes.Stock, new PointF(100, 80));
            var aux = _view.AddNewNode(NodeTypes.Auxiliary, new PointF(400, 300));
            new CreateLinkTool(_view, false).DoNewLink(stock.Port, aux.Port);
            // Only the auxiliary is selected for the copy. The stock linked into it is not.
            _view.Selection.Select(_view.GetBasicNode(aux.PartID));
            _view.EditCopy();
            // PartIDs are noted before the paste, so the nodes it adds can be picked out of the Go
            // document afterwards.
            var before = _view.MyDiagram.AllNodes.Select(n => n.PartID).ToList();

            _view.DoPaste(false);

            var pasted = _view.Document.OfType<BasicNode>().Where(n => !before.Contains(n.PartID)).ToList();
            Assert.Equal(2, pasted.Count);
            // Both pasted nodes, the auxiliary and the node linked into it, must land at
            // non-negative coordinates. On failure the message names the node and its position.
            Assert.All(pasted, n => Assert.True(n.Left >= 0 && n.Top >= 0, n.MemberName + " at " + n.Position));
        }

        [Fact]
        public void CutNodesPastedIntoAnotherDiagramOfTheEntityTypeMoveThere()
        {
            CopyStockWithOutflow();
            // A cut removes the nodes from this diagram but leaves Person's variables in place, as
            // the next two assertions show.
            _view.EditCut();
            Assert.Empty(_view.MyDiagram.AllNodes);
            Assert.NotNull(_person.GetVariable("Stock 1"));
            _undo.Do(new NewDiagramOp(_doc, _person.MyTag, "Second"));
            var second = ViewOf(_person, "Second");

            // Pasting into another diagram of the same entity type reuses the existing items, so
            // the flow still drains "Stock 1", and the three nodes now live in "Second".
            second.DoPaste(false);

            Assert.Equal("Stock 1", ((FlowVariable)_person.GetVariable("Outflow")).FromStock);
            Assert.Equal(3, second.MyDiagram.AllNodes.Count());
        }

        [Fact]
        public void PastingNodesOfItemsThatAreThereLeavesTheItemsAndCopiesATrigger()
        {
            _view.AddNewNode(NodeTypes.Stock, new PointF(100, 100));
            _person.GetVariable("Stock 1").Units = "people";
            _undo.Do(new NewTriggerOp(_doc, _person.MyTag, "Alarm", 1, "", System.DateTime.MinValue, default, null, null));
            // The trigger node is built by the view, then stored in the model diagram through
            // NewNodeOp, which records its own undo step. UpdateForModelChanges then puts it into
            // the Go document.
            var trigger = (BasicNode)_view.CreateNode(NodeTypes.Trigger, _person.MyTag, "Alarm", "", new PointF(100, 200), false, SizeF.Empty);
            _undo.Do(new NewNodeOp(_doc, trigger.NodeToStruct(), Diagram.BI_MAIN_NAME, _person.MyTag));
            _view.UpdateForModelChanges();
            _view.SelectAll();
            _view.EditCopy();

            // Pasting into the same diagram adds new nodes for the existing stock, leaving one
            // variable, and copies the trigger under the next free name, "Alarm 2". With the two
            // originals that makes four nodes.
            _view.DoPaste(false);

            Assert.Single(_person.AllVariables);
            Assert.Equal(new[] { "Alarm", "Alarm 2" }, _person.AllTriggers.Select(t => t.Name).OrderBy(n => n));
            Assert.Equal(4, _view.MyDiagram.AllNodes.Count());
            // One Undo removes the trigger copy and leaves the stock's units as they were.
            _undo.Undo();
            Assert.Equal("people", _person.GetVariable("Stock 1").Units);
            Assert.Single(_person.AllTriggers);
        }

        [Fact]
        public void TheDiagramDrawsToAPngImageShowingItsNodes()
        {
            var stock = _view.AddNewNode(NodeTypes.Stock, new PointF(100, 80)).Bounds;
            // At 300 by 200 pixels, the pixel at (250, 150) lies away from the stock node near
            // (100, 80), so it should show the background.
            _view.Size = new Size(300, 200);
            var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".png");

            using (var bmp = new Bitmap(_view.ClientSize.Width, _view.ClientSize.Height))
            {
                _view.DrawToBitmap(bmp, _view.ClientRectangle);
                bmp.Save(path, System.Drawing.Imaging.ImageFormat.Png);
            }

            using (var png = new Bitmap(path))
            {
                var background = png.GetPixel(250, 150).ToArgb();
                Assert.Equal(_view.BackColor.ToArgb(), background);
                // The node's document bounds are used directly as pixel positions, so this check
                // relies on the view's default origin and scale. At least one pixel inside them
                // must differ from the background.
                Assert.Contains(from x in Enumerable.Range((int)stock.Left, (int)stock.Width) from y in Enumerable.Range((int)stock.Top, (int)stock.Height)
                                select png.GetPixel(x, y).ToArgb(), argb => argb != background);
            }
            File.Delete(path);
        }

        [Fact]
        public void ExportedPicturesOfADiagramShowItsButton()
        {
            // The view is put in a shown form so that its button control is created and laid out;
            // DoEvents then lets pending window messages run before the export.
            using (var form = new System.Windows.Forms.Form { Size = new Size(600, 500) })
            {
                form.Controls.Add(_view);
                form.Show();
                _view.AddControlNode(NodeTypes.Button, name => new VButton(name), new PointF(200, 150));
                var control = (GoControl)_view.Document.OfType<ICustomControlNode>().Single().ContainedControl;
                System.Windows.Forms.Application.DoEvents();
                var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".svg");

                var exporter = new GoSvgWriter();
                // This transformer handles button control nodes; with it the exporter writes the
                // button's label as a tspan and its picture as an embedded image.
                exporter.AddTransformer(new GeneratorGoCustomControlNode<GoCustomControlNode<GoCustomControl<ButtonControl>>>());
                exporter.View = _view;
                exporter.Generate(path);

                var svg = System.Xml.Linq.XDocument.Load(path);
                File.Delete(path);
                Assert.Contains(svg.Descendants(), e => e.Name.LocalName == "tspan" && e.Value == "Button1");
                var image = svg.Descendants().Single(e => e.Name.LocalName == "image");
                // The image's x is parsed with the invariant culture, because SVG numbers always
                // use a dot. It must match the control's Left within one decimal place.
                Assert.Equal(control.Left, float.Parse(image.Attribute("x").Value, System.Globalization.CultureInfo.InvariantCulture), 1);
                // The href holds a PNG as a base64 data URI. The prefix is cut off before
                // decoding.
                var png = System.Convert.FromBase64String(image.Attribute("href").Value.Substring("data:image/png;base64,".Length));
                using (var picture = new Bitmap(new MemoryStream(png)))
                    Assert.True(Colours(picture, new Rectangle(Point.Empty, picture.Size)) > 2);

                var rect = _view.Document.ComputeBounds();
                using (var bitmap = _view.GetBitmapFromCollection(_view.Document, rect, 1f, true))
                    Assert.True(Colours(bitmap, Rectangle.Round(new RectangleF(control.Left - rect.X, control.Top - rect.Y, control.Width, control.Height))) > 2);
                Assert.Throws<System.NotSupportedException>(() => _view.GetMetafileFromCollection(_view.Document, rect, 1f, true));
            }
        }

        /// <summary>
        /// Counts the distinct ARGB values inside r; r must lie within the bitmap, or GetPixel
        /// throws.
        /// </summary>
        private static int Colours(Bitmap b, Rectangle r)
            => (from x in Enumerable.Range(r.X, r.Width) from y in Enumerable.Range(r.Y, r.Height) select b.GetPixel(x, y).ToArgb()).Distinct().Count();
    }
}
