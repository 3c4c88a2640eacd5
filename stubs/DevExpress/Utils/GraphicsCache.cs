// Stand-in for DevExpress.Utils.Drawing.GraphicsCache and DevExpress.Utils.Paint.XPaint, written from
// this program's callers: the graphics a custom-draw handler paints with, and the focus rectangle.
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils.Paint;

namespace DevExpress.Utils.Drawing
{
    public class GraphicsCache
    {
        public GraphicsCache(Graphics graphics) { Graphics = graphics; }
        public Graphics Graphics { get; }
        public XPaint Paint { get; } = new XPaint();
    }
}

namespace DevExpress.Utils.Paint
{
    public class XPaint
    {
        public void DrawFocusRectangle(Graphics graphics, Rectangle bounds, Color foreColor, Color backColor) =>
            ControlPaint.DrawFocusRectangle(graphics, bounds, foreColor, backColor);
    }
}
