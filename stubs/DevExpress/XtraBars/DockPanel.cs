// Stands in for DevExpress.XtraBars.Docking.DockPanel: a docked window of the main window.
using System.Windows.Forms;

namespace DevExpress.XtraBars.Docking
{
    public class DockPanel : Panel { }
}
