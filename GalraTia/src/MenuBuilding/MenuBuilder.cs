using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils.Menu;
using GalraTia.Plotting;
using GarveRo;
using SynoLio.Results;
using VE_RuntimeManager;

namespace GalraTia.MenuBuilding
{
    /// <summary>Adds the shared model-item commands to the program's context menus.</summary>
    public static class MenuBuilder
    {
        /// <summary>
        /// Puts "Causes Tree" and "Uses Tree" for the item at the end of the menu, replacing the
        /// ones an earlier opening put there; with no item they are disabled.
        /// </summary>
        public static void AddCausalTreeMenuItems(IAppCommandTarget app, ICausalTreeNode item, ContextMenuStrip menu)
        {
            foreach (var old in menu.Items.OfType<ToolStripItem>().Where(i => i.Name == "causesTreeMenuItem" || i.Name == "usesTreeMenuItem").ToList())
                menu.Items.Remove(old);
            menu.Items.Add(new ToolStripMenuItem("Causes Tree", null, (s, e) => app.DoCausalTree(item, true), "causesTreeMenuItem") { Enabled = item != null });
            menu.Items.Add(new ToolStripMenuItem("Uses Tree", null, (s, e) => app.DoCausalTree(item, false), "usesTreeMenuItem") { Enabled = item != null });
        }

        /// <summary>"Causes Tree" and "Uses Tree" for the item, added to a grid's or tree's popup menu.</summary>
        public static void AddCausalTreeMenuItems(IAppCommandTarget app, ICausalTreeNode item, DXSubMenuItem menu)
        {
            menu.Items.Add(new DXMenuItem("Causes Tree", (s, e) => app.DoCausalTree(item, true)) { BeginGroup = true });
            menu.Items.Add(new DXMenuItem("Uses Tree", (s, e) => app.DoCausalTree(item, false)));
        }

        /// <summary>
        /// Plots of the item, its causes and its uses, and a bar chart of the item, over the runs that hold it; disabled when no
        /// run holds the item.
        /// </summary>
        public static void AddPlotMenuItems(IAppCommandTarget app, ModelDocument modelDoc, ICausalTreeNode item, DXSubMenuItem menu, bool resultsContain)
        {
            var results = modelDoc.ModelRunResults.Where(r => r.Contains(item)).Cast<object>().ToList();
            var owner = item.Parent as ICausalTreeNode;
            menu.Items.Add(new DXMenuItem("Plot " + item.Name, (s, e) => app.DoPlotVariable(item, results, owner, null)) { Enabled = resultsContain, BeginGroup = true });
            menu.Items.Add(new DXMenuItem("Plot Causes", (s, e) => app.DoPlotCauses(item, results, owner, null)) { Enabled = resultsContain });
            menu.Items.Add(new DXMenuItem("Plot Uses", (s, e) => app.DoPlotUses(item, results, owner, null)) { Enabled = resultsContain });
            menu.Items.Add(new DXMenuItem("Bar Chart", (s, e) => app.RegisterNewDockablePanel(new VBarChartView(modelDoc, new List<ICausalTreeNode> { item },
                results.OfType<ScenarioResult>().ToList(), owner as Capsule) { PlotType = PlotTypeEnum.BarChartVariable })) { Enabled = resultsContain });
        }

        /// <summary>
        /// "Data Table" with the item's table in each run that holds it and, when two or more do,
        /// the runs side by side.
        /// </summary>
        public static void AddDataTableMenuItems(IAppCommandTarget app, ModelDocument modelDoc, ICausalTreeNode item, DXSubMenuItem menu)
        {
            var runs = modelDoc.ModelRunResults.Where(r => r.Contains(item)).Select(r => r.ScenarioName).ToList();
            if (runs.Count == 0) return;
            var sub = new DXSubMenuItem("Data Table") { BeginGroup = true };
            foreach (var run in runs)
                sub.Items.Add(new DXMenuItem(run, (s, e) => app.DoDataTableCmd(run, item, false)));
            if (runs.Count > 1)
                sub.Items.Add(new DXMenuItem("Side by Side", (s, e) => app.DoDataTableCmd(runs[0], item, true)) { BeginGroup = true });
            menu.Items.Add(sub);
        }

        /// <summary>
        /// "Causal Tracing Table" with the item's causes in each run that holds it; offered only
        /// when the run settings enable the table of one variable.
        /// </summary>
        public static void AddCausalTracingTableMenuItem(IAppCommandTarget app, ModelDocument modelDoc, ICausalTreeNode item, DXSubMenuItem menu)
        {
            if (!RuntimeSettings.Settings.CausalTracingTableOfOneVariableSettings.EnableCausalTracingTableOfOneVariable) return;
            var runs = modelDoc.ModelRunResults.Where(r => r.Contains(item)).Select(r => r.ScenarioName).ToList();
            if (runs.Count == 0) return;
            var sub = new DXSubMenuItem("Causal Tracing Table");
            foreach (var run in runs)
                sub.Items.Add(new DXMenuItem(run, (s, e) => app.DoViewCausalTracingTableRun(run, item, true)));
            menu.Items.Add(sub);
        }
    }
}
