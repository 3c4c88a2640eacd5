/*
 * Hosts a DevExpress ChartControl on its related diagram node and lays it over the node's own
 * bounds, not below the node as the base placement does.
 */
using System.Windows.Forms;
using System.Drawing;
using Northwoods.Go;
using DevExpress.XtraCharts;
using GalraTia.Diagrams;
using GalraTia.Diagrams.DiagramCustomControls;

namespace GalraTia.SyntheSimMode
{
    public class GoSyntheSimChart : GoSyntheSimControl<ChartControl>
    {
        public GoSyntheSimChart(IDiagramNode diagNode) : base(diagNode)
        {
        }
        public override void SetPosition()
        {
            base.SetPosition();
            // Overwrites the base position, so a node at (100, 50) puts the chart at (100, 50).
            Position = new PointF(RelatedNode.Position.X, RelatedNode.Position.Y);
            // Sizes the chart to the node's width and height, keeping the location just set.
            this.SetSizeKeepingLocation(new SizeF(RelatedNode.Width, RelatedNode.Height));
        }
    }
}
