using System.Linq;
using System.Windows.Forms;
using Northwoods.Go;

namespace GalraTia.Diagrams.Palette
{
    /// <summary>
    /// Dragging inside the palette never copies items, and tool nodes cannot be dropped into other
    /// views.
    /// </summary>
    internal class PaletteDraggingTool : GoToolDragging
    {
        public PaletteDraggingTool(DiagramGoPalette v) : base(v) { }

        public override void DoDragDrop(IGoCollection coll, DragDropEffects allow)
        {
            if (coll.Any(t => t is PaletteToolNode))
                allow = DragDropEffects.None; // Don't allow drag-n-drop of PaletteToolNodes to target views.

            base.DoDragDrop(coll, allow);
        }

        public override bool MayBeCopying()
        {
            return false; // Force dragging objects to be removed from the palette so they can be dropped in a different view.
        }

        public override void Stop()
        {
            // The pointer is reselected whenever a drag ends, cancelled or not.
            base.Stop();
            (View as DiagramGoPalette)?.SelectPointerNode();
        }
    }
}
