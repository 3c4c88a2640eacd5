/*
 * Paints the palette as a scrolling column of rows, each a horizontal line in the next colour with
 * that colour's text drawn over it. MaxColors, PaletteName and LineWidth must be set before a
 * paint. Every paint resets the shared VChartPaletteHelper and recomputes the scroll extent from
 * those three values.
 */
using DevExpress.XtraCharts;
using DevExpress.XtraEditors;
using System.Drawing;
using System.Windows.Forms;

namespace GalraTia.Plotting
{
    internal class DoubleBufferedScrollableControl : XtraScrollableControl
    {
        public DoubleBufferedScrollableControl()
        {
            DoubleBuffered = true;
        }

        public int MaxColors { get; set; }
        public string PaletteName { get; set; }
        public float LineWidth { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            const float inset = 5;

            const float rowHeight = 15;
            e.Graphics.Clear(Color.White);

            // MaxColors is set before Init on every paint, so each repaint configures the helper
            // again before any GetNextColor call.
            VChartPaletteHelper.MaxColors = MaxColors;
            VChartPaletteHelper.Init(PaletteName, PaletteScaleMode.Extrapolate, true);

            float left = inset;
            float right = Right - inset;

            // AutoScrollMinSize uses pixels
            AutoScrollMinSize = new Size(0, (int)(rowHeight * MaxColors + 2 + LineWidth * MaxColors));

            // Rows start one row height down, shifted by AutoScrollPosition.Y, which is zero or
            // negative once scrolled. With MaxColors 100, LineWidth 3 and row height 15, the
            // scroll height is 1500 + 2 + 300 = 1802 pixels, and each row advances 18.
            float y = rowHeight + AutoScrollPosition.Y;

            for (int colorIx = 0; colorIx < MaxColors; colorIx++)
            {
                var color = VChartPaletteHelper.GetNextColor();
                var pen = new Pen(color, LineWidth);
                var textBrush = new SolidBrush(Color.Black);
                e.Graphics.DrawLine(pen, left, y, right, y);
                e.Graphics.DrawString(color.ToString(), DefaultFont, textBrush, left, y);
                y += LineWidth + rowHeight;
            }
        }
    }
}
