// Windows and view classes of the later 003 issues (diagrams and editors; results windows),
// declared here only so the shared interfaces that name them compile. Their files stay out of
// the build (README, "Left out of the build") and fill these in.
using System.Windows.Forms;
using GarveRo;

namespace GalraTia.Diagrams
{
    public partial class DiagramForm : Form { }

    public partial class SingleNodeCopyInfo { }
}

namespace GalraTia.Diagrams.DiagramCustomControls
{
    public partial class MultiSliderControl : UserControl { }
}

namespace GalraTia.Plotting
{
    public partial class VLineChartView : UserControl { }

    public partial class VSeriesSettingsCollection { }
}

namespace GalraTia.DataVisualization.VisualizationManager
{
    public partial class DataVisualizationsManager
    {
        public DataVisualizationsManager(Model model) { }
    }
}
