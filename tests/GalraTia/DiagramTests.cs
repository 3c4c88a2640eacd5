using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using GalraTia;
using GalraTia.Diagrams;
using GalraTia.Diagrams.DiagramTools;
using GalraTia.Undoable;
using GarveRo;
using Northwoods.Go.Svg;
using Xunit;

namespace Tests.GalraTia
{
    [Collection("Model documents")]
    public class DiagramTests
    {
        private readonly ModelDocument _doc = ModelDocument.MakeEmptyModelAtDir("Shop", AppDataFolder.NewModelDir("Shop"));
        private readonly UndoManager _undo = new UndoManager();
        private readonly DiagramGoView _view;
        private readonly Capsule _person;

        /// <summary>
        /// The program's command target, doing only the undoable operations the views hand it.
        /// </summary>
        private class App : RealProxy
        {
            private readonly UndoManager _undo;
            public App(UndoManager undo) : base(typeof(IAppCommandTarget)) { _undo = undo; }
            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                if (call.MethodName == nameof(IAppCommandTarget.DoUndoableOperation)) _undo.Do((IUndoable)call.Args[0]);
                return new ReturnMessage(null, null, 0, call.LogicalCallContext, call);
            }
        }

        public DiagramTests()
        {
            _undo.Do(new NewEntityTypeOp(_doc, "Person"));
            _person = _doc.ModelObj.EntityTypeByName("Person");
            _view = new DiagramGoView
            {
                App = (IAppCommandTarget)new App(_undo).GetTransparentProxy(),
                TheModelDoc = _doc,
                MyOwner = _person,
                MyDiagram = _person.GetDiagram(Diagram.BI_MAIN_NAME),
            };
        }

        [Theory]
        [InlineData(NodeTypes.Stock, typeof(StockVariable))]
        [InlineData(NodeTypes.Flow, typeof(FlowVariable))]
        [InlineData(NodeTypes.Auxiliary, typeof(AuxiliaryVariable))]
        public void AddingANodeMakesTheItemAndTheNodeUndoably(NodeTypes nodeType, System.Type itemType)
        {
            var node = _view.AddNewNode(nodeType, new PointF(100, 80));

            Assert.Equal(nodeType + " 1", node.MemberName);
            Assert.IsType(itemType, _person.GetVariable(node.MemberName));
            Assert.Equal(nodeType, _view.MyDiagram.AllNodes.Single().NodeType);
            Assert.Equal(100, node.Center.X, 3);
            Assert.Equal(80, node.Center.Y, 3);

            _undo.Undo();
            _view.UpdateForModelChanges();
            Assert.Null(_person.GetVariable(node.MemberName));
            Assert.Empty(_view.MyDiagram.AllNodes);
            Assert.Empty(_view.Document.OfType<BasicNode>());
        }

        [Fact]
        public void DeletingANodeDeletesItsVariableUndoably()
        {
            var stock = _view.AddNewNode(NodeTypes.Stock, new PointF(100, 80));
            _view.AddNewNode(NodeTypes.Auxiliary, new PointF(200, 80));

            _view.Selection.Add(stock);
            _view.EditDelete();

            Assert.Null(_person.GetVariable("Stock 1"));
            Assert.Equal(new[] { "Auxiliary 1" }, _view.Document.OfType<BasicNode>().Select(n => n.MemberName));
            Assert.Equal(NodeTypes.Auxiliary, _view.MyDiagram.AllNodes.Single().NodeType);
            _undo.Undo();
            _view.UpdateForModelChanges();
            Assert.NotNull(_person.GetVariable("Stock 1"));
            Assert.Equal(2, _view.Document.OfType<BasicNode>().Count());
        }

        [Fact]
        public void TheDiagramExportsAsSvgNamingItsNodes()
        {
            _view.AddNewNode(NodeTypes.Stock, new PointF(100, 80));
            _view.AddNewNode(NodeTypes.Flow, new PointF(200, 80));
            var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".svg");

            new GoSvgWriter { View = _view }.Generate(path);

            var svg = File.ReadAllText(path);
            Assert.StartsWith("<?xml", svg);
            Assert.Contains("Stock 1", svg);
            Assert.Contains("Flow 1", svg);
            File.Delete(path);
        }

        [Fact]
        public void APaletteNodeToolAddsItsNodeWhereTheViewIsClickedUndoably()
        {
            var tool = new CreateNodeTool(_view, BasicNode.CreateStockNode());
            _view.Tool = tool;
            _view.LastInput.DocPoint = new PointF(120, 90);

            tool.DoMouseUp();

            Assert.IsType<StockVariable>(_person.GetVariable("Stock 1"));
            Assert.Equal(120, _view.GetBasicNode(_view.MyDiagram.AllNodes.Single().PartID).Center.X, 3);
            Assert.Same(_view.DefaultTool, _view.Tool);
            _undo.Undo();
            Assert.Null(_person.GetVariable("Stock 1"));
            Assert.Empty(_view.MyDiagram.AllNodes);
        }

        [Fact]
        public void ADiagramFormOnAnEntityTypesMainDiagramShowsItsNodes()
        {
            _view.AddNewNode(NodeTypes.Stock, new PointF(100, 80));
            _view.AddNewNode(NodeTypes.Auxiliary, new PointF(200, 80));

            using (var form = new DiagramForm(_doc, _person, Diagram.BI_MAIN_NAME) { App = _view.App })
            {
                form.InitializeGoView();

                Assert.Same(_person.GetDiagram(Diagram.BI_MAIN_NAME), form.MyView.MyDiagram);
                Assert.Equal(new[] { "Auxiliary 1", "Stock 1" }, form.MyView.Document.OfType<BasicNode>().Select(n => n.MemberName).OrderBy(n => n));
            }
        }
    }
}
