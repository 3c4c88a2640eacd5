/*
 * Holds one set of fill, pen and label colours with a Go brush style, and turns them into a
 * DiagramNodeStyle for any given node type.
 */
#nullable enable
using System.Drawing;

using Northwoods.Go;

using GarveRo;
using GarveRo.DiagramStyles;

namespace GalraTia.StyleSheet
{
    internal class NodeStyleBrush
    {
        public System.Drawing.Color BrushColor;
        public System.Drawing.Color BrushMidColor;
        public System.Drawing.Color BrushForeColor;
        public GoBrushStyle BrushStyle;
        public System.Drawing.Color PenColor;
        public System.Drawing.Color TextColor;

        /// <summary>
        /// Parameters map one-to-one onto the public fields of the same names.
        /// </summary>
        public NodeStyleBrush(GoBrushStyle brushstyle, Color brushcolor, Color brushmidcolor, Color brushforecolor, Color pencolor, Color textcolor)
        {
            BrushColor = brushcolor;
            BrushForeColor = brushforecolor;
            BrushMidColor = brushmidcolor;
            BrushStyle = brushstyle;
            PenColor = pencolor;
            TextColor = textcolor;
        }

        public DiagramNodeStyle ToNodeStyle(NodeTypes nodetype)
        {
            // The brush style is passed on by its enum name from ToString, TextColor becomes the
            // label colour, and every style made here has its shape visible and a non-compound
            // pen.
            return new DiagramNodeStyle(nodetype)
            {
                BrushStyleName = BrushStyle.ToString(),
                BrushColor = BrushColor,
                BrushMidColor = BrushMidColor,
                BrushForeColor = BrushForeColor,
                PenColor = PenColor,
                LabelTextColor = TextColor,
                ShapeIsVisible = true,
                PenIsCompound = false
            };
        }

    }
}
