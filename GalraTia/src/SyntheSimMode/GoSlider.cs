/*
 * Wraps a DevExpress TrackBarControl in the SyntheSim control base, so the slider is placed by its
 * related diagram node; the layer-change override only forwards to the base.
 */
using DevExpress.XtraEditors;
using Northwoods.Go;
using GalraTia.Diagrams;
using GalraTia.Diagrams.DiagramCustomControls;

namespace GalraTia.SyntheSimMode
{
    public class GoSlider : GoSyntheSimControl<TrackBarControl>
    {
        public GoSlider(IDiagramNode diagNode) : base(diagNode)
        {
        }

        protected override void OnLayerChanged(GoLayer oldlayer, GoLayer newlayer, GoObject mainObj)
        {
            base.OnLayerChanged(oldlayer, newlayer, mainObj);
        }
    }
}
