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
using Xunit;

namespace Tests.GalraTia
{
    [Collection("Model documents")]
    public class ModelOverviewTests
    {
        private readonly ModelDocument _doc = ModelDocument.MakeEmptyModelAtDir("Harbour", AppDataFolder.NewModelDir("Harbour"));
        private readonly UndoManager _undo = new UndoManager();
        private readonly List<string> _commands = new List<string>();
        private readonly ModelOverviewPane _pane;

        /// <summary>
        /// The program's command target, recording each command the pane hands it.
        /// </summary>
        private class App : RealProxy
        {
            private readonly List<string> _commands;
            public App(List<string> commands) : base(typeof(IAppCommandTarget)) { _commands = commands; }
            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                _commands.Add(call.MethodName);
                return new ReturnMessage(null, null, 0, call.LogicalCallContext, call);
            }
        }

        public ModelOverviewTests()
        {
            _undo.Do(new NewEntityTypeOp(_doc, "Ship"));
            _undo.Do(new NewComponentOp(_doc, "Crane"));
            _undo.Do(new NewMacroOp(_doc, "Tide"));
            _undo.Do(new NewBuiltinDataSetOp(_doc));
            _pane = new ModelOverviewPane((IAppCommandTarget)new App(_commands).GetTransparentProxy()) { ModelDoc = _doc };
        }

        private TreeList Tree => (TreeList)typeof(ModelOverviewPane).GetField("modelTreeView", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_pane);

        private static IEnumerable<TreeListNode> All(TreeListNodes nodes) => nodes.Cast<TreeListNode>().SelectMany(n => new[] { n }.Concat(All(n.Nodes)));

        private IEnumerable<string> Under(string folder) =>
            Tree.Nodes.Cast<TreeListNode>().Single(n => n.GetDisplayText(0) == folder).Nodes.Cast<TreeListNode>().Select(n => n.GetDisplayText(0));

        [Fact]
        public void TheTreeShowsTheModelsEntityTypesComponentsMacrosDataSetsAndRunControl()
        {
            _pane.RepopulateView();
            Assert.Contains("Ship", Under("Entity Types"));
            Assert.Contains("Crane", Under("Components"));
            Assert.Contains("Tide", Under("Macros"));
            Assert.Contains(_doc.ModelObj.InputDataSets.Single().Name, All(Tree.Nodes).Select(n => n.GetDisplayText(0)));
            Assert.Contains("Run Control", Tree.Nodes.Cast<TreeListNode>().Select(n => n.GetDisplayText(0)));
        }

        [Fact]
        public void TheRunControlMenusEditReachesTheCommandTarget()
        {
            ((ToolStripMenuItem)typeof(ModelOverviewPane).GetField("editToolStripMenuItem", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_pane)).PerformClick();
            Assert.Contains(nameof(IAppCommandTarget.ShowModelConfigControl), _commands);
        }
    }
}
