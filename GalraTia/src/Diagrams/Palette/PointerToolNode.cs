/*
 * Palette entry for the pointer: choosing it gives the view back its default tool. It has a hidden
 * shape and no port. It paints a cursor outline, filled white and edged black, scaled and centred
 * inside its bounds.
 */
using System;
using System.Drawing;
using System.Linq;
using Northwoods.Go;

namespace GalraTia.Diagrams.Palette
{
    internal class PointerToolNode : PaletteToolNode
    {
        public override IGoTool GetTool(GoView view)
        {
            return view.DefaultTool;
        }

        public PointerToolNode()
        {
            // Port is set to null so no links can be drawn to or from this entry.
            Shape = new GoDrawing { Visible = false, Size = new SizeF(40, 50) };
            Port = null;
        }

        /// <summary>
        /// The outline of a pointer cursor, defined as an array of points which are drawn as a polygon.
        /// </summary>
        private static readonly PointF[] SHAPE_POINTS =
            {
                new PointF(0.0f, 0.0f),
                new PointF(110.0f, 110.0f),
                new PointF(65.0f, 110.0f),
                new PointF(95.0f, 170.0f),
                new PointF(65.0f, 185.0f),
                new PointF(35.0f, 125.0f),
                new PointF(0.0f, 160.0f)
            };

        public override void Paint(Graphics g, GoView view)
        {
            base.Paint(g, view);

            // The 0.75 factor leaves a margin, so the outline fills at most three quarters of the
            // width or the height.
            var pts = TransformShapePoints(SHAPE_POINTS, 0.75f);
            var linePen = new Pen(Brushes.Black);
            var fillBrush = new SolidBrush(Color.White);
            g.FillPolygon(fillBrush, pts);
            g.DrawPolygon(linePen, pts);
            linePen.Dispose();
            fillBrush.Dispose();
        }

        /// <summary>
        /// Transform a set of source points to fit the shape, centered, into the PointerToolNode's bounding rectangle.
        /// </summary>
        private PointF[] TransformShapePoints(PointF[] srcPoints, float fillScale)
        {
            var minX = srcPoints.Min(pt => pt.X);
            var maxX = srcPoints.Max(pt => pt.X);
            var minY = srcPoints.Min(pt => pt.Y);
            var maxY = srcPoints.Max(pt => pt.Y);
            var totalWidth = maxX - minX;
            var totalHeight = maxY - minY;

            // Taking the smaller of the two scale factors keeps the aspect ratio. For a 40 by 50
            // area, the outline spans 110 by 185: 30/110 is about 0.27 and 37.5/185 about 0.20, so
            // the height limits the scale and the outline becomes about 22 by 37.5.
            var ptScale = Math.Min(Width * fillScale / totalWidth, Height * fillScale / totalHeight);
            var fittedWidth = totalWidth * ptScale;
            var fittedHeight = totalHeight * ptScale;
            // The offsets centre the fitted outline within the bounds and subtract minX and minY,
            // so an outline that does not start at the origin is still placed correctly.
            var offX = (Width - fittedWidth) / 2 + Left - minX * ptScale;
            var offY = (Height - fittedHeight) / 2 + Top - minY * ptScale;

            var dstPoints = srcPoints.Select(pt => new PointF(pt.X * ptScale + offX, pt.Y * ptScale + offY)).ToArray();
            return dstPoints;
        }
    }
}
