// Stand-in for DevExpress.Utils.AppearanceObject and its options and enums (HorzAlignment, WordWrap,
// FormatType), written from this program's callers: colours, font and text options that a control
// reads when it paints an element, and DrawString for custom-draw handlers.
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;

namespace DevExpress.Utils
{
    public enum HorzAlignment { Default, Near, Center, Far }
    public enum WordWrap { Default, Wrap, NoWrap }
    public enum FormatType { None, Numeric, DateTime, Custom }

    public class AppearanceObject
    {
        public Font Font { get; set; }
        public Color ForeColor { get; set; }
        public Color BackColor { get; set; }
        public Color BackColor2 { get; set; }
        public AppearanceOptions Options { get; } = new AppearanceOptions();
        public TextOptions TextOptions { get; } = new TextOptions();

        /// <summary>Draws the text in the bounds with this font, colour and horizontal alignment, centred vertically.</summary>
        public void DrawString(GraphicsCache cache, string text, Rectangle bounds)
        {
            var align = TextOptions.HAlignment == HorzAlignment.Far ? StringAlignment.Far : TextOptions.HAlignment == HorzAlignment.Center ? StringAlignment.Center : StringAlignment.Near;
            using (var brush = new SolidBrush(ForeColor))
            using (var format = new StringFormat { Alignment = align, LineAlignment = StringAlignment.Center })
                cache.Graphics.DrawString(text, Font ?? Control.DefaultFont, brush, bounds, format);
        }
    }

    public class AppearanceOptions
    {
        public bool UseFont { get; set; }
        public bool UseForeColor { get; set; }
        public bool UseBackColor { get; set; }
        public bool UseTextOptions { get; set; }
    }

    public class TextOptions
    {
        public HorzAlignment HAlignment { get; set; }
        public WordWrap WordWrap { get; set; }
    }
}
