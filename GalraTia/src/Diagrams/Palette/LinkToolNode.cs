/*
 * Palette entry for drawing links: it paints a horizontal arrow under its text label. When chosen,
 * it gives the view a CreateLinkTool that builds flow links for LinkTypes.Flow and directional
 * arrows for any other type. The arrow pen can be restyled from a style sheet.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using Northwoods.Go;
using GalraTia.Diagrams.DiagramTools;
using GarveRo;
using GarveRo.DiagramStyles;

namespace GalraTia.Diagrams.Palette
{
    /// <summary>
    /// A <see cref="PaletteToolNode"/> to satisfy creating both flow links and directional arrows.
    /// </summary>
    internal class LinkToolNode : PaletteToolNode
    {
        public LinkTypes LinkType { get; }

        private Pen _arrowPen;

        public LinkToolNode(string text, LinkTypes linkType)
        {
            LinkType = linkType;
            _arrowPen = MakeArrowPen();

            Text = text;
            Shape = new GoDrawing
                        {
                            Visible = false,
                            BrushColor = Color.White,
                            Size = new SizeF(76.0f, 34.0f)
                        };
            LabelSpot = GoObject.Middle;
            AutoResizes = false;
            // The shape is hidden, and the node size is fixed at 86 by 55 with AutoResizes off, so
            // the painted arrow keeps one length.
            Size = new SizeF(86.0f, 55.0f);
            Movable = false;
        }

        public void Dispose()
        {
            _arrowPen?.Dispose();
            _arrowPen = null;
        }

        private Pen MakeArrowPen(DiagramStyleSheet styleSheet = null)
        {
            // With no style sheet, or with no style for this link type, the arrow is dark grey and
            // 3 units wide.
            var pen = new Pen(Color.DarkGray, 3);
            // Extract link arrow style from the specified StyleSheet and style the arrow pen.
            var arrowStyle = styleSheet?.GetLinkStyle(LinkType);
            if (arrowStyle != null)
            {
                pen.Color = arrowStyle.PenColor;
                pen.Width = arrowStyle.PenWidth;
            }
            try
            {
                var path = new GraphicsPath();
                // Note that this defines a triangle whose interior is filled.
                path.AddPolygon(new[] { new PointF(0.0f, 1.0f), new PointF(-1.5f, -2.0f), new PointF(1.5f, -2.0f) });
                // If building the custom triangle cap throws NotImplementedException, the built-in
                // ArrowAnchor cap is used instead.
                pen.CustomEndCap = new CustomLineCap(path, null);
            }
            catch (System.NotImplementedException)
            {
                pen.EndCap = LineCap.ArrowAnchor;
            }

            return pen;
        }

        public void StyleLinkArrow(DiagramStyleSheet styleSheet)
        {
            // The old pen is disposed before it is replaced, and InvalidateViews repaints the node
            // with the new one.
            _arrowPen?.Dispose();
            _arrowPen = MakeArrowPen(styleSheet);
            InvalidateViews();
        }

        public override void Paint(Graphics g, GoView view)
        {
            base.Paint(g, view);
            int arrowMargin = 10;
            // The arrow runs from 10 units inside each side, 10 units above the bottom; at the
            // 86-unit width it is 66 units long.
            g.DrawLine(_arrowPen, Left + arrowMargin, Bottom - arrowMargin, Right - arrowMargin, Bottom - arrowMargin);
        }

        public override IGoTool GetTool(GoView view)
        {
            return new CreateLinkTool(view, LinkType == LinkTypes.Flow);
        }
    }
}
