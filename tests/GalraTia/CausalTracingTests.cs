/*
 * These tests build a one-person model and check the causal-tracing views against its known
 * dependencies. The model has a stock Savings fed by flows Income (Wage − Tax) and Interest
 * (Savings × 0.01), plus a Gifts flow that also reads Wage. Each view is given a command target
 * made from a RealProxy, which answers cause and use queries straight from the item's own node
 * lists. The tests cover the cause and use trees, the diagram and its history, a run's value
 * table, and the equation review panes with their Excel export. xUnit builds a new instance for
 * each test, so every test gets a freshly made model directory and document.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Forms;
using ClosedXML.Excel;
using DevExpress.XtraGrid;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using GalraTia;
using GalraTia.DataVisualization;
using GalraTia.DataVisualization.CausalTracing;
using GarveRo;
using SynoLio;
using Xunit;
using TreeNode = GalraTia.DataVisualization.CausalTracing.CausalTracingTreeNode.TreeNode;

namespace Tests.GalraTia
{
    /// <summary>
    /// Tests in the same named xUnit collection run one after another, so the shared model
    /// documents are never touched in parallel.
    /// </summary>
    [Collection("Model documents")]
    public class CausalTracingTests
    {
        private readonly ModelDocument _doc = ModelDocument.MakeEmptyModelAtDir("Savings", AppDataFolder.NewModelDir("Savings"));
        private readonly EntityType _person = new EntityType("Person") { IsSingular = true };
        /// <summary>
        /// The transparent proxy turns every IAppCommandTarget call into a message for App.Invoke
        /// below.
        /// </summary>
        private readonly IAppCommandTarget _app = (IAppCommandTarget)new App().GetTransparentProxy();

        /// <summary>
        /// The program's command target, giving the causes and uses of an item as the main window does.
        /// </summary>
        private class App : RealProxy
        {
            public App() : base(typeof(IAppCommandTarget)) { }
            /// <summary>
            /// The first input argument is taken as the item being traced; any method not named in
            /// the switch returns null.
            /// </summary>
            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                var item = call.InArgs.FirstOrDefault() as ICausalTreeNode;
                object result = null;
                switch (call.MethodName)
                {
                    // Only cause nodes with a parent are kept, and the same filter is applied to
                    // variables below; uses are returned without it.
                    case nameof(IAppCommandTarget.DoGetAllCauses): result = item.AllCauseNodes.Where(n => n.Parent != null).ToList(); break;
                    case nameof(IAppCommandTarget.DoGetAllUses): result = item.AllUseNodes; break;
                    case nameof(IAppCommandTarget.DoGetVariablesOfCauses): result = item.AllCauseNodes.OfType<Variable>().Where(n => n.Parent != null).ToList(); break;
                    case nameof(IAppCommandTarget.DoGetVariablesOfUses): result = item.AllUseNodes.OfType<Variable>().ToList(); break;
                }
                // The returned message carries the result back as the return value of the proxied
                // call, with no out arguments.
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }

        /// <summary>Savings grows by Income (Wage less Tax) and Interest on Savings; Gifts flows from cloud to cloud.</summary>
        public CausalTracingTests()
        {
            _doc.ModelObj.AddEntityType(_person);
            _person.AddItem(new StockVariable("Savings") { EquationText = "100" });
            _person.AddItem(new FlowVariable("Income") { EquationText = "Wage - Tax", ToStock = "Savings" });
            _person.AddItem(new FlowVariable("Interest") { EquationText = "Savings * 0.01", ToStock = "Savings" });
            _person.AddItem(new AuxiliaryVariable("Wage") { EquationText = "20" });
            _person.AddItem(new AuxiliaryVariable("Tax") { EquationText = "Wage * 0.25" });
            _person.AddItem(new FlowVariable("Gifts") { EquationText = "Wage * 0.1" });
            // The run goes from time 0 to 3 in steps of 1, so results are saved at times 0, 1, 2
            // and 3.
            _doc.ModelObj.RunConfigs.Add(new ModelRunConfig { Name = "Base", FinalTime = 3, Timestep = 1, SaveTimeStep = 1 });
            // The model is prepared for a run once here, before any test builds a view or runs it.
            _doc.ModelObj.MyModelChecker.PrepareModelForRun();
        }

        /// <summary>
        /// Flattens a tree into display lines, adding one space of indent per level; for example,
        /// Wage under Tax under Income under Savings gives "   Wage".
        /// </summary>
        private static IEnumerable<string> Lines(TreeListNodes nodes, string indent = "")
            => nodes.SelectMany(n => new[] { indent + n.GetDisplayText(0) }.Concat(Lines(n.Nodes, indent + " ")));

        [Fact]
        public void TheTreesListCausesAndUsesAndBracketACycle()
        {
            var causes = new CausalTracingTree(_app, _doc, _person.GetVariable("Savings"), true).Controls.OfType<TreeList>().Single();
            var uses = new CausalTracingTree(_app, _doc, _person.GetVariable("Wage"), false).Controls.OfType<TreeList>().Single();

            // Wage appears twice because Income and Tax both depend on it, and the cycle through
            // Interest ends at a bracketed "(Savings)" instead of expanding again.
            Assert.Equal(new[] { "Savings", " Income", "  Wage", "  Tax", "   Wage", " Interest", "  (Savings)" }, Lines(causes.Nodes));
            // Wage's uses are Gifts, Income and Tax, and Tax's own use is Income again, one level
            // deeper.
            Assert.Equal(new[] { "Wage", " Gifts", " Income", " Tax", "  Income" }, Lines(uses.Nodes));
        }

        [Fact]
        public void TheDiagramShowsTheCausesAsNodesLinkedToWhatTheyCause()
        {
            var diagram = new CausalTracingDiagram(_app, _doc, _person.GetVariable("Savings"), CausalTracingDiagramType.Causes);
            var nodes = diagram.View.Document.OfType<TreeNode>().ToList();

            // The diagram nodes match the cause tree in order, including the duplicated Wage and
            // the bracketed cycle end.
            Assert.Equal(new[] { "Savings", "Income", "Wage", "Tax", "Wage", "Interest", "(Savings)" }, nodes.Select(n => n.Text));
            // Each link runs from the effect to its cause, following the tree's parent to child
            // edges.
            Assert.Equal(new[] { "Savings>Income", "Income>Wage", "Income>Tax", "Tax>Wage", "Savings>Interest", "Interest>(Savings)" },
                diagram.View.Document.OfType<Northwoods.Go.GoLink>().Select(l => ((TreeNode)l.FromNode).Text + ">" + ((TreeNode)l.ToNode).Text));
            // causes stand left of what they cause
            Assert.True(nodes[2].Location.X < nodes[1].Location.X && nodes[1].Location.X < nodes[0].Location.X);

            // Centring on Tax with both directions at depth 3 shows its cause Wage and its use
            // Income.
            diagram.ChangeView(_person.GetVariable("Tax"), CausalTracingDiagramType.All, 3, 3);
            Assert.Equal(new[] { "Tax", "Wage", "Income" }, diagram.View.Document.OfType<TreeNode>().Select(n => n.Text));
            // GoBack restores the earlier Savings view with all seven nodes.
            diagram.GoBack();
            Assert.Equal(7, diagram.View.Document.OfType<TreeNode>().Count());
        }

        [Fact]
        public void TheTableOfARunGivesTheValuesOfTheCauses()
        {
            // Traced values: at time 0 Wage is 20, Tax 5, Income 15 and Interest 1, so Savings
            // becomes 100 + 15 + 1 = 116. Next, Interest is 1.16, so Savings becomes 116 + 15 +
            // 1.16 = 132.16.
            var result = ModelRuns.Run(_doc.ModelObj);

            var table = new CausalTracingTableViewControl(_doc, result, _person.GetVariable("Savings"), true).Table;

            // The first row belongs to Savings itself and has an empty Cause, followed by one row
            // for each flow.
            Assert.Equal(new[] { "", "Income", "Interest" }, table.Rows.Cast<DataRow>().Select(r => r["Cause"]));
            // Skipping the first three columns leaves the values at times 0, 1 and 2.
            Assert.Equal(new object[] { 100.0, 116.0, 132.16 }, table.Rows[0].ItemArray.Skip(3).Take(3));
            Assert.Equal(new object[] { 15.0, 15.0 }, table.Rows[1].ItemArray.Skip(3).Take(2));
            Assert.Equal(new object[] { 1.0, 1.16 }, table.Rows[2].ItemArray.Skip(3).Take(2));
        }

        [Fact]
        public void TheEquationReviewListsEveryVariableAndItsExportReadsBack()
        {
            var flat = new EquationReviewOverviewPane(_doc, _app, EquationReviewOverviewPane.EquationsViewType.Flat);
            var hierarchical = new EquationReviewOverviewPane(_doc, _app, EquationReviewOverviewPane.EquationsViewType.Hierarchical);
            var path = Path.Combine(AppDataFolder.NewModelDir("Export"), "Equations.xlsx");
            EquationReviewOverviewPane.ExportToExcelFile(_doc, path);

            var expected = new[] { "Tax", "Wage", "Savings", "Income", "Interest", "Gifts" };
            var flatRows = ((DataTable)flat.Controls.OfType<GridControl>().Single().DataSource).Rows.Cast<DataRow>().Where(r => (string)r["Component"] == "Person");
            // The first Person row is skipped, so only the element rows are compared, in the order
            // the pane lists them.
            Assert.Equal(expected, flatRows.Skip(1).Select(r => r["Element"]));
            // The hierarchical grid binds to a table whose DataSet holds the child rows in its
            // second table.
            var children = ((DataTable)hierarchical.Controls.OfType<GridControl>().Single().DataSource).DataSet.Tables[1];
            Assert.Equal(expected, children.Rows.Cast<DataRow>().Where(r => (string)r["Component"] == "Person").Select(r => r["Element"]));
            // Panes that differ only in view type do not count as equal.
            Assert.False(flat.Equals((IDockableControl)hierarchical));
            using (var book = new XLWorkbook(path))
            {
                var sheet = book.Worksheet(1);
                // In the exported sheet, column 5 holds the element name and column 7 holds its
                // equation text.
                Assert.Equal("Element", sheet.Cell(1, 5).GetString());
                var gifts = sheet.RowsUsed().Single(r => r.Cell(5).GetString() == "Gifts");
                Assert.Equal("Wage * 0.1", gifts.Cell(7).GetString());
            }
        }
    }
}
