/*
 * Exercises the model overview pane against a small model built in the constructor through
 * undoable operations: one entity type, one component, one macro and a built-in data set. The pane
 * is given a RealProxy in place of the program's command target. The proxy records the name of
 * every method the pane calls on it and carries out undoable operations on the shared UndoManager,
 * so tests can check both forwarded commands and undo. Tests reach the private tree by reflection
 * and also view it as a WinForms TreeView, whose nodes carry the TreeListNode in Tag and report
 * screen Bounds for aiming drops and clicks.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using GalraTia;
using GalraTia.ModelOverview;
using GalraTia.Undoable;
using GarveRo;
using SynoLio;
using Xunit;

namespace Tests.GalraTia
{
    [Collection("Model documents")]
    public class ModelOverviewTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets a fresh model in a new
        /// folder.
        /// </summary>
        private readonly ModelDocument _doc = ModelDocument.MakeEmptyModelAtDir("Harbour", AppDataFolder.NewModelDir("Harbour"));
        private readonly UndoManager _undo = new UndoManager();
        /// <summary>
        /// The same list is given to the proxy, which appends method names to it in call order.
        /// </summary>
        private readonly List<string> _commands = new List<string>();
        private readonly ModelOverviewPane _pane;

        /// <summary>
        /// The program's command target, recording each command the pane hands it and doing its
        /// undoable operations.
        /// </summary>
        private class App : RealProxy
        {
            private readonly List<string> _commands;
            private readonly UndoManager _undo;
            /// <summary>
            /// Proxying the interface type lets GetTransparentProxy return an object that can be
            /// cast to IAppCommandTarget without implementing it.
            /// </summary>
            public App(List<string> commands, UndoManager undo) : base(typeof(IAppCommandTarget)) { _commands = commands; _undo = undo; }
            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                // Every call is recorded, including the many calls the proxy does nothing else
                // for.
                _commands.Add(call.MethodName);
                // Only DoUndoableOperation is carried out, through the test's own UndoManager, so
                // a later _undo.Undo() takes back what the pane asked for.
                if (call.MethodName == nameof(IAppCommandTarget.DoUndoableOperation)) _undo.Do((IUndoable)call.Args[0]);
                // Each call is answered with a null return value and no out arguments.
                return new ReturnMessage(null, null, 0, call.LogicalCallContext, call);
            }
        }

        public ModelOverviewTests()
        {
            // These setup steps also sit on _undo, so a test's Undo() first reverses the test's
            // own latest operation and only then reaches these.
            _undo.Do(new NewEntityTypeOp(_doc, "Ship"));
            _undo.Do(new NewComponentOp(_doc, "Crane"));
            _undo.Do(new NewMacroOp(_doc, "Tide"));
            _undo.Do(new NewBuiltinDataSetOp(_doc));
            _pane = new ModelOverviewPane((IAppCommandTarget)new App(_commands, _undo).GetTransparentProxy()) { ModelDoc = _doc };
        }

        /// <summary>
        /// Reads the private field on each use, so it follows whatever tree the pane currently
        /// holds.
        /// </summary>
        private TreeList Tree => (TreeList)typeof(ModelOverviewPane).GetField("modelTreeView", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_pane);

        /// <summary>
        /// Lists nodes depth-first, each node before its children, walking the node collections
        /// rather than what is on screen, so collapsed children are included.
        /// </summary>
        private static IEnumerable<TreeListNode> All(TreeListNodes nodes) => nodes.Cast<TreeListNode>().SelectMany(n => new[] { n }.Concat(All(n.Nodes)));

        /// <summary>
        /// Single requires exactly one top-level node with that text, then yields the texts of that
        /// node's direct children only.
        /// </summary>
        private IEnumerable<string> Under(string folder) =>
            Tree.Nodes.Cast<TreeListNode>().Single(n => n.GetDisplayText(0) == folder).Nodes.Cast<TreeListNode>().Select(n => n.GetDisplayText(0));

        [Fact]
        public void TheTreeShowsTheModelsEntityTypesComponentsMacrosDataSetsAndRunControl()
        {
            // The tree is filled only when RepopulateView runs, so each test calls it after
            // changing the model.
            _pane.RepopulateView();
            Assert.Contains("Ship", Under("Entity Types"));
            Assert.Contains("Crane", Under("Components"));
            Assert.Contains("Tide", Under("Macros"));
            // The data set's node can sit at any depth, so its name is searched for in the whole
            // tree.
            Assert.Contains(_doc.ModelObj.InputDataSets.Last().Name, All(Tree.Nodes).Select(n => n.GetDisplayText(0)));
            Assert.Contains("Run Control", Tree.Nodes.Cast<TreeListNode>().Select(n => n.GetDisplayText(0)));
            // The pane's static list maps state image indexes to image IDs, so a node's
            // StateImageIndex is looked up in it to find which image it shows.
            var images = (List<ImageKeeper.ImageID>)typeof(ModelOverviewPane).GetField("_imageIds", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            var viewers = ((TreeView)Tree).Nodes.Cast<TreeNode>().SelectMany(AllShown).First(n => ((TreeListNode)n.Tag).Tag is global::GalraTia.DataVisualization.VisualizationManager.DataVisualizationsAdapterFactory);
            Assert.Same(ImageKeeper.DS16_VISUALIZATION, images[viewers.StateImageIndex]);
        }

        [Fact]
        public void ADataFileDroppedOnAnotherOfItsSetTakesItsPlace()
        {
            var dataSet = _doc.ModelObj.InputDataSets.Last();
            _undo.Do(new AddBuiltinFileToDataSetOp(_doc, dataSet.Name));
            _undo.Do(new AddBuiltinFileToDataSetOp(_doc, dataSet.Name));
            var (first, second) = (dataSet.Files[0], dataSet.Files[1]);
            _pane.RepopulateView();
            // Expanding everything makes the nested file nodes visible, so their Bounds give real
            // points to aim at.
            Tree.ExpandAll();
            var nodes = All(Tree.Nodes).Where(n => n.Tag is IModelDataSetFile).ToList();
            var data = new DataObject();
            // The drag payload is the first file's TreeListNode, stored under the TreeListNode
            // type.
            data.SetData(typeof(TreeListNode), nodes[0]);
            var target = ((TreeView)Tree).Nodes.Cast<TreeNode>().SelectMany(AllShown).Single(n => n.Tag == nodes[1]).Bounds;
            // DragEventArgs takes screen coordinates, so a point 2 pixels inside the target node's
            // corner is converted from tree coordinates.
            var at = Tree.PointToScreen(new System.Drawing.Point(target.Left + 2, target.Top + 2));

            // OnDragDrop is protected, so it is invoked by reflection to raise the drop without a
            // real mouse drag.
            typeof(Control).GetMethod("OnDragDrop", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(Tree, new object[] { new DragEventArgs(data, 0, at.X, at.Y, DragDropEffects.Move, DragDropEffects.Move) });

            // With two files, dropping the first onto the second gives [second, first]. A single
            // Undo restores the order, so the move was one undoable step.
            Assert.Equal(new[] { second, first }, dataSet.Files);
            _undo.Undo();
            Assert.Equal(new[] { first, second }, dataSet.Files);
        }

        /// <summary>
        /// Depth-first over the TreeView's node collections, each node before its children.
        /// </summary>
        private static IEnumerable<TreeNode> AllShown(TreeNode n) => new[] { n }.Concat(n.Nodes.Cast<TreeNode>().SelectMany(AllShown));

        [Fact]
        public void ASelectImageClickChoosesNoDataAndTurnsAGlobalFileThatIsOffOn()
        {
            var model = _doc.ModelObj;
            // The file is added straight to the global data set, outside the undo manager.
            var file = BuiltinDataSetFile.makeNew(model);
            model.GlobalDataSet.Files.Add(file);
            _pane.RepopulateView();
            Tree.ExpandAll();
            void ClickSelectImage(object tag)
            {
                var node = ((TreeView)Tree).Nodes.Cast<TreeNode>().SelectMany(AllShown).Single(n => ((TreeListNode)n.Tag).Tag == tag);
                // Clicking 2 pixels left of the node's bounds hits the state image drawn before
                // the text rather than the text itself.
                typeof(TreeView).GetMethod("OnNodeMouseClick", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(Tree, new object[] { new TreeNodeMouseClickEventArgs(node, MouseButtons.Left, 1, node.Bounds.Left - 2, node.Bounds.Top + 2) });
            }

            ClickSelectImage(model.DefaultDataSet);
            Assert.Same(model.DefaultDataSet, model.ActiveDataSet);
            // Clicking a global file's image is expected to turn the file on and make the global
            // data set the active one.
            ClickSelectImage(file);
            Assert.True(file.IsActive);
            Assert.Same(model.GlobalDataSet, model.ActiveDataSet);
        }

        [Fact]
        public void AFileThatIsOffRemovedFromTheActiveSetComesBackOffOnUndo()
        {
            var dataSet = _doc.ModelObj.InputDataSets.Last();
            _undo.Do(new AddBuiltinFileToDataSetOp(_doc, dataSet.Name));
            var file = dataSet.Files.Single();
            // The file is switched off directly, so after Undo its off state can come only from
            // what the removal recorded.
            file.IsActive = false;
            _pane.RepopulateView();
            Tree.ExpandAll();
            var node = ((TreeView)Tree).Nodes.Cast<TreeNode>().SelectMany(AllShown).Single(n => ((TreeListNode)n.Tag).Tag == file).Bounds;
            // The private mouse-up handler is called with a right-button event over the file node,
            // as a right-click would. The context menu items clicked next then act on that node.
            typeof(ModelOverviewPane).GetMethod("ModelTreeView_MouseUp", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(_pane, new object[] { Tree, new MouseEventArgs(MouseButtons.Right, 1, node.Left + 2, node.Top + 2, 0) });

            ((ToolStripMenuItem)typeof(ModelOverviewPane).GetField("removeDataFileMenuItem", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_pane)).PerformClick();
            Assert.Empty(dataSet.Files);
            _undo.Undo();

            // Undo is expected to put back the same file object, not an equal copy, still switched
            // off.
            Assert.Same(file, dataSet.Files.Single());
            Assert.False(file.IsActive);
        }

        [Fact]
        public void AnEntityTypesMenuMakesItSingular()
        {
            _pane.RepopulateView();
            Tree.ExpandAll();
            var ship = ((TreeView)Tree).Nodes.Cast<TreeNode>().SelectMany(AllShown).Single(n => ((TreeListNode)n.Tag).GetDisplayText(0) == "Ship").Bounds;
            typeof(ModelOverviewPane).GetMethod("ModelTreeView_MouseUp", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(_pane, new object[] { Tree, new MouseEventArgs(MouseButtons.Right, 1, ship.Left + 2, ship.Top + 2, 0) });

            ((ToolStripMenuItem)typeof(ModelOverviewPane).GetField("makeSingularContextItem", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_pane)).PerformClick();

            // The pane only forwards this command to the target, so only the method's name can be
            // checked.
            Assert.Contains(nameof(IAppCommandTarget.DoMakeEntityTypeSingular), _commands);
        }

        [Fact]
        public void TheRunControlMenusEditReachesTheCommandTarget()
        {
            ((ToolStripMenuItem)typeof(ModelOverviewPane).GetField("editToolStripMenuItem", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_pane)).PerformClick();
            // The run-control edit item is clicked without filling the tree or selecting a node,
            // and it still reaches ShowModelConfigControl.
            Assert.Contains(nameof(IAppCommandTarget.ShowModelConfigControl), _commands);
        }
    }
}
