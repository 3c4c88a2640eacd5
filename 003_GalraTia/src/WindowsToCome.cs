// Windows and view classes of the later 003 issues (diagrams and editors; results windows),
// declared here only so the shared interfaces that name them compile. Their files stay out of
// the build (README, "Left out of the build") and fill these in.
using System.Collections.Generic;
using System.Windows.Forms;
using GarveRo;
using SynoLio;
using SynoLio.Results;

namespace GalraTia.Plotting
{
    public partial class VLineChartView : UserControl, IDockableControl
    {
        public VLineChartView() { }
        public VLineChartView(ModelDocument modelDoc, List<IModelTreeNode> chartedItems, IEnumerable<ScenarioResult> results, Capsule owner) { }
        public VLineChartView(ModelDocument modelDoc, IModelTreeNode drillDownItem, List<IModelTreeNode> chartedItems, IEnumerable<ScenarioResult> results, Capsule owner, DrillDownType drillDown) { }
        public PlotTypeEnum PlotType { get; set; }
        public IAppCommandTarget App { get; set; }
        public IWinStyleProxy WinProxy { get; set; }
        public List<IModelTreeNode> ChartedItems { get; } = new List<IModelTreeNode>();
        public int PartID { get; set; }
        public void AddChartedItem(IModelTreeNode item) { }
        public void Repopulate() { }
        public void UpdateWindowDressing() { }
        public bool Equals(IDockableControl panel) => ReferenceEquals(this, panel);
    }

    public partial class VSeriesSettingsCollection { }
}

namespace GalraTia
{
    public partial class DataSourceBuiltinControl : UserControl { }
}

namespace GalraTia.DataMapping
{
    public partial class DataSourceMappingControl : UserControl { }
}
