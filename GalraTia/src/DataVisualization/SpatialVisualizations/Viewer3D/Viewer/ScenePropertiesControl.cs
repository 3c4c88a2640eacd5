/*
 * Builds the property-grid control by running InitializeComponent when the control is constructed.
 */
namespace GalraTia.DataVisualization.SpatialVisualizations.Viewer3D.Viewer
{
    internal partial class ScenePropertiesControl : DevExpress.XtraEditors.XtraUserControl
    {

        public ScenePropertiesControl()
        {
            InitializeComponent();
        }

    }
}
