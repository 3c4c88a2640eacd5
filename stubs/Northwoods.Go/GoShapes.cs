// Stand-in for Northwoods.Go's shapes, text and images: GoShape and its figures (GoRectangle,
// GoEllipse, GoRoundedRectangle, GoPolygon, GoDrawing with GoFigure), GoImage and GoText with
// in-place editing through a TextBox overlay. Written from this program's callers; own code.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace Northwoods.Go
{
    public enum GoBrushStyle { None, Solid, LinearGradient, MiddleGradientVertical, ShapeSimpleGradient }

    /// <summary>A figure with a pen outline and a brush fill.</summary>
    [Serializable]
    public class GoShape : GoObject
    {
        Color myBrushColor = Color.White, myPenColor = Color.Black;
        float myPenWidth = 1;
        public GoShape() { Resizable = true; }
        public Color BrushColor { get => myBrushColor; set { myBrushColor = value; if (BrushStyle == GoBrushStyle.None) BrushStyle = GoBrushStyle.Solid; InvalidateViews(); } }
        public Color BrushForeColor { get; set; } = Color.White;
        public Color BrushMidColor { get; set; } = Color.White;
        public GoBrushStyle BrushStyle { get; set; } = GoBrushStyle.Solid;
        public Color PenColor { get => myPenColor; set { myPenColor = value; PenVisible = true; InvalidateViews(); } }
        public float PenWidth { get => myPenWidth; set { myPenWidth = value; InvalidateViews(); } }
        public bool PenVisible { get; set; } = true;
        [NonSerialized] Pen myPen;
        /// <summary>A pen given by the caller wins over PenColor and PenWidth.</summary>
        public Pen Pen { get => myPen ?? (PenVisible ? new Pen(PenColor, PenWidth) : null); set { myPen = value; PenVisible = value != null; InvalidateViews(); } }
        /// <summary>
        /// A brush that is neither a SolidBrush nor null is dropped in this stub, and a SolidBrush
        /// only sets BrushColor. Northwoods' GoShape keeps whatever Brush it is given.
        /// </summary>
        public Brush Brush { get => MakeBrush(); set { if (value is SolidBrush sb) BrushColor = sb.Color; else if (value == null) BrushStyle = GoBrushStyle.None; } }

        public void FillShadedGradient(Color c1, Color c2, int steps) { BrushColor = c1; BrushForeColor = c2; BrushStyle = GoBrushStyle.ShapeSimpleGradient; }

        /// <summary>The outline in document coordinates.</summary>
        public virtual GraphicsPath MakePath()
        {
            var p = new GraphicsPath();
            if (Width > 0 && Height > 0) p.AddRectangle(Bounds);
            return p;
        }
        protected Brush MakeBrush()
        {
            var r = RectangleF.Inflate(Bounds, 1, 1);
            switch (BrushStyle)
            {
                case GoBrushStyle.None: return null;
                case GoBrushStyle.LinearGradient: return new LinearGradientBrush(r, BrushColor, BrushForeColor, LinearGradientMode.Vertical);
                case GoBrushStyle.MiddleGradientVertical:
                    var b = new LinearGradientBrush(r, BrushColor, BrushForeColor, LinearGradientMode.Vertical);
                    b.InterpolationColors = new ColorBlend { Colors = new[] { BrushColor, BrushMidColor, BrushForeColor }, Positions = new[] { 0f, 0.5f, 1f } };
                    return b;
                case GoBrushStyle.ShapeSimpleGradient: return new LinearGradientBrush(r, BrushForeColor, BrushColor, LinearGradientMode.ForwardDiagonal);
                default: return new SolidBrush(BrushColor);
            }
        }
        public override void Paint(Graphics g, GoView view)
        {
            using (var path = MakePath())
            {
                if (Shadowed) using (var sb = new SolidBrush(Color.FromArgb(60, Color.Black)))
                    { var sp = (GraphicsPath)path.Clone(); using (var m = new Matrix()) { m.Translate(4, 4); sp.Transform(m); } g.FillPath(sb, sp); }
                using (var brush = MakeBrush()) if (brush != null) g.FillPath(brush, path);
                var pen = Pen;
                if (pen != null) g.DrawPath(pen, path);
            }
        }
        public override bool ContainsPoint(PointF p)
        {
            using (var path = MakePath()) return path.IsVisible(p) || RectangleF.Inflate(Bounds, 1, 1).Contains(p) && Width < 3 || Height < 3 && RectangleF.Inflate(Bounds, 1, 1).Contains(p);
        }
    }

    [Serializable] public class GoRectangle : GoShape { }

    [Serializable]
    public class GoEllipse : GoShape
    {
        public override GraphicsPath MakePath() { var p = new GraphicsPath(); if (Width > 0 && Height > 0) p.AddEllipse(Bounds); return p; }
    }

    [Serializable]
    public class GoRoundedRectangle : GoShape
    {
        public SizeF Corner { get; set; } = new SizeF(10, 10);
        public override GraphicsPath MakePath() => GoDrawing.RoundedRect(Bounds, Corner.Width, Corner.Height);
    }

    [Serializable]
    public class GoPolygon : GoShape
    {
        List<PointF> myPoints = new List<PointF>();
        public int PointsCount => myPoints.Count;
        public void AddPoint(PointF p) { myPoints.Add(p); FitBounds(); }
        public void AddPoint(float x, float y) => AddPoint(new PointF(x, y));
        public PointF GetPoint(int i) => myPoints[i];
        public void SetPoints(PointF[] pts) { myPoints = pts.ToList(); FitBounds(); }
        public PointF[] CopyPointsArray() => myPoints.ToArray();
        void FitBounds()
        {
            if (myPoints.Count == 0) return;
            float x0 = myPoints.Min(p => p.X), y0 = myPoints.Min(p => p.Y);
            SetBoundsQuietly(new RectangleF(x0, y0, myPoints.Max(p => p.X) - x0, myPoints.Max(p => p.Y) - y0));
            InvalidateViews();
        }
        protected override void OnBoundsChanged(RectangleF old)
        {
            if (old.Width <= 0 || old.Height <= 0) return;
            var b = Bounds;
            myPoints = myPoints.Select(p => new PointF(b.X + (p.X - old.X) * b.Width / old.Width, b.Y + (p.Y - old.Y) * b.Height / old.Height)).ToList();
        }
        public override GraphicsPath MakePath() { var p = new GraphicsPath(); if (myPoints.Count > 2) p.AddPolygon(myPoints.ToArray()); return p; }
        public override GoObject CopyObject(Dictionary<GoObject, GoObject> env)
        {
            var c = (GoPolygon)base.CopyObject(env); c.myPoints = myPoints.ToList(); return c;
        }
    }

    public enum GoFigure { None, Rectangle, RoundedRectangle, Ellipse, Capsule, Diamond, Triangle, Hexagon, Octagon, Parallelogram, Cylinder, Cloud }

    /// <summary>A named figure, or a figure drawn by StartAt/LineTo/CurveTo in a unit square scaled to the bounds.</summary>
    [Serializable]
    public class GoDrawing : GoShape
    {
        List<PointF[]> mySegments;   // user-drawn path: each entry is one line (2 points) or curve (4 points), unit coordinates
        public GoDrawing() : this(GoFigure.Rectangle) { }
        public GoDrawing(GoFigure figure) { Figure = figure; Size = new SizeF(50, 50); }
        public GoFigure Figure { get; set; }

        PointF myLast;
        public void StartAt(float x, float y) { mySegments = mySegments ?? new List<PointF[]>(); myLast = new PointF(x, y); }
        public void LineTo(float x, float y) { mySegments.Add(new[] { myLast, new PointF(x, y) }); myLast = new PointF(x, y); }
        public void CurveTo(float x1, float y1, float x2, float y2, float x3, float y3)
        { mySegments.Add(new[] { myLast, new PointF(x1, y1), new PointF(x2, y2), new PointF(x3, y3) }); myLast = new PointF(x3, y3); }

        internal static GraphicsPath RoundedRect(RectangleF r, float cw, float ch)
        {
            var p = new GraphicsPath();
            if (r.Width <= 0 || r.Height <= 0) return p;
            cw = Math.Min(cw * 2, r.Width); ch = Math.Min(ch * 2, r.Height);
            if (cw <= 0 || ch <= 0) { p.AddRectangle(r); return p; }
            p.AddArc(r.X, r.Y, cw, ch, 180, 90);
            p.AddArc(r.Right - cw, r.Y, cw, ch, 270, 90);
            p.AddArc(r.Right - cw, r.Bottom - ch, cw, ch, 0, 90);
            p.AddArc(r.X, r.Bottom - ch, cw, ch, 90, 90);
            p.CloseFigure();
            return p;
        }
        public override GraphicsPath MakePath()
        {
            var r = Bounds;
            PointF P(float fx, float fy) => new PointF(r.X + fx * r.Width, r.Y + fy * r.Height);
            var p = new GraphicsPath();
            if (r.Width <= 0 || r.Height <= 0) return p;
            if (mySegments != null)
            {
                float sx = mySegments.SelectMany(s => s).Max(q => q.X), sy = mySegments.SelectMany(s => s).Max(q => q.Y);
                sx = sx > 1 ? sx : 1; sy = sy > 1 ? sy : 1;
                foreach (var s in mySegments)
                {
                    var q = s.Select(v => P(v.X / sx, v.Y / sy)).ToArray();
                    if (q.Length == 2) p.AddLine(q[0], q[1]); else p.AddBezier(q[0], q[1], q[2], q[3]);
                }
                p.CloseFigure();
                return p;
            }
            switch (Figure)
            {
                case GoFigure.RoundedRectangle: return RoundedRect(r, Math.Min(r.Width, r.Height) / 6, Math.Min(r.Width, r.Height) / 6);
                case GoFigure.Capsule: return RoundedRect(r, Math.Min(r.Width, r.Height) / 2, Math.Min(r.Width, r.Height) / 2);
                case GoFigure.Ellipse: p.AddEllipse(r); break;
                case GoFigure.Diamond: p.AddPolygon(new[] { P(.5f, 0), P(1, .5f), P(.5f, 1), P(0, .5f) }); break;
                case GoFigure.Triangle: p.AddPolygon(new[] { P(.5f, 0), P(1, 1), P(0, 1) }); break;
                case GoFigure.Hexagon: p.AddPolygon(new[] { P(.25f, 0), P(.75f, 0), P(1, .5f), P(.75f, 1), P(.25f, 1), P(0, .5f) }); break;
                case GoFigure.Octagon: p.AddPolygon(new[] { P(.3f, 0), P(.7f, 0), P(1, .3f), P(1, .7f), P(.7f, 1), P(.3f, 1), P(0, .7f), P(0, .3f) }); break;
                case GoFigure.Parallelogram: p.AddPolygon(new[] { P(.2f, 0), P(1, 0), P(.8f, 1), P(0, 1) }); break;
                case GoFigure.Cylinder:
                    p.AddArc(r.X, r.Y, r.Width, r.Height * .2f, 180, 180); p.AddLine(P(1, .1f), P(1, .9f));
                    p.AddArc(r.X, r.Bottom - r.Height * .2f, r.Width, r.Height * .2f, 0, 180); p.CloseFigure(); break;
                case GoFigure.Cloud:
                    foreach (var (fx, fy) in new[] { (0f, .25f), (.3f, 0f), (.55f, .2f), (.3f, .45f), (0f, .45f) })
                        p.AddEllipse(r.X + fx * r.Width, r.Y + fy * r.Height, r.Width * .45f, r.Height * .55f);
                    break;
                case GoFigure.None: break;
                default: p.AddRectangle(r); break;
            }
            return p;
        }
        public override GoObject CopyObject(Dictionary<GoObject, GoObject> env)
        {
            var c = (GoDrawing)base.CopyObject(env); c.mySegments = mySegments?.ToList(); return c;
        }
    }

    [Serializable]
    public class GoImage : GoObject
    {
        [NonSerialized] Image myImage;
        public Image Image { get => myImage; set { myImage = value; if (value != null && AutoResizes) Size = value.Size; InvalidateViews(); } }
        public bool AutoResizes { get; set; } = true;
        public GoImage() { Resizable = false; }
        public override void Paint(Graphics g, GoView view) { if (myImage != null) g.DrawImage(myImage, Bounds); }
    }

    /// <summary>A text label: font, colours, alignment, wrapping, and editing in place.</summary>
    [Serializable]
    public class GoText : GoObject
    {
        string myText = "";
        public GoText() { Resizable = false; Editable = false; }
        public virtual string Text
        {
            get => myText;
            set { value ??= ""; if (myText == value) return; var old = myText; myText = value; Changed(ChangedText, 0, old, NullRect, 0, value, NullRect); Remeasure(); }
        }
        public const int ChangedText = 1501;
        public string FamilyName { get; set; } = SystemFonts.DefaultFont.FontFamily.Name;
        public float FontSize { get => myFontSize; set { myFontSize = value; Remeasure(); } }
        float myFontSize = 10;
        public bool Bold { get => myBold; set { myBold = value; Remeasure(); } }
        public bool Italic { get => myItalic; set { myItalic = value; Remeasure(); } }
        public bool Underline { get => myUnderline; set { myUnderline = value; Remeasure(); } }
        public bool StrikeThrough { get; set; }
        bool myBold, myItalic, myUnderline;
        public Font Font
        {
            get => new Font(FamilyName, FontSize, (Bold ? FontStyle.Bold : 0) | (Italic ? FontStyle.Italic : 0) | (Underline ? FontStyle.Underline : 0) | (StrikeThrough ? FontStyle.Strikeout : 0));
            set { if (value == null) return; FamilyName = value.FontFamily.Name; myBold = value.Bold; myItalic = value.Italic; myUnderline = value.Underline; FontSize = value.Size; }
        }
        public Color TextColor { get; set; } = Color.Black;
        public Color BackgroundColor { get; set; } = Color.White;
        public bool TransparentBackground { get; set; } = true;
        public bool BackgroundOpaqueWhenSelected { get; set; }
        /// <summary>A spot: where the text sits inside its bounds.</summary>
        public int Alignment { get; set; } = TopLeft;
        public bool Multiline { get; set; }
        public bool Wrapping { get => myWrapping; set { myWrapping = value; Remeasure(); } }
        public float WrappingWidth { get => myWrappingWidth; set { myWrappingWidth = value; Remeasure(); } }
        bool myWrapping; float myWrappingWidth = 150;
        public bool Clipping { get; set; }
        public bool AutoResizes { get; set; } = true;
        public bool EditableWhenSelected { get; set; }
        public StringTrimming StringTrimming { get; set; } = StringTrimming.None;
        public int LineCount => Math.Max(1, Text.Split('\n').Length);

        static readonly Graphics Measurer = Graphics.FromImage(new Bitmap(1, 1));
        protected StringFormat MakeFormat()
        {
            var f = new StringFormat { Trimming = StringTrimming };
            var a = SpotFraction(Alignment);
            f.Alignment = a.X == 0 ? StringAlignment.Near : a.X == 1 ? StringAlignment.Far : StringAlignment.Center;
            f.LineAlignment = a.Y == 0 ? StringAlignment.Near : a.Y == 1 ? StringAlignment.Far : StringAlignment.Center;
            if (!Wrapping) f.FormatFlags |= StringFormatFlags.NoWrap;
            return f;
        }
        /// <summary>With AutoResizes, the bounds follow the text's measured size, keeping the aligned spot in place.</summary>
        public void Remeasure()
        {
            if (!AutoResizes) { InvalidateViews(); return; }
            var text = Multiline ? myText : myText.Replace("\r", " ").Replace("\n", " ");
            SizeF s;
            using (var font = Font) using (var f = MakeFormat())
                lock (Measurer) s = Measurer.MeasureString(text.Length == 0 ? " " : text, font, Wrapping ? (int)Math.Max(1, WrappingWidth) : int.MaxValue, f);
            var spot = Alignment;
            var keep = GetSpotLocation(spot);
            Bounds = new RectangleF(Bounds.Location, new SizeF((float)Math.Ceiling(s.Width) + 1, (float)Math.Ceiling(s.Height)));
            SetSpotLocation(spot, keep);
        }
        public override void Paint(Graphics g, GoView view)
        {
            if (view != null && view.EditingObject == this) return;
            if (!TransparentBackground) using (var b = new SolidBrush(BackgroundColor)) g.FillRectangle(b, Bounds);
            var text = Multiline ? Text : Text.Replace("\r", " ").Replace("\n", " ");
            var r = Bounds;
            if (!Clipping) r = RectangleF.Inflate(r, 2, 2);
            using (var font = Font) using (var f = MakeFormat()) using (var b = new SolidBrush(TextColor))
            {
                if (!Clipping && !Wrapping) f.FormatFlags |= StringFormatFlags.NoClip;
                g.DrawString(text, font, b, r, f);
            }
        }

        // ---- editing in place ----
        [NonSerialized] GoTextEditor myEditor;
        public GoControl Editor => myEditor;
        public virtual bool CanEdit() => Editable && (Parent?.Editable ?? true);
        public virtual void DoBeginEdit(GoView view)
        {
            if (view == null || myEditor != null) return;
            myEditor = new GoTextEditor(this);
            var tb = (TextBox)myEditor.GetControl(view);
            tb.Text = Text.Replace("\r\n", "\n").Replace("\r", "\n").Replace("\n", Environment.NewLine);
            tb.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Escape) DoEndEdit(view);
                else if (e.KeyCode == Keys.Enter && (!Multiline || e.Control)) { DoEdit(view, Text, tb.Text); DoEndEdit(view); e.Handled = e.SuppressKeyPress = true; }
            };
            tb.LostFocus += (s, e) => { if (myEditor != null) { DoEdit(view, Text, tb.Text); DoEndEdit(view); } };
            view.EditingObject = this;
            tb.Focus();
            tb.SelectAll();
        }
        public virtual void DoEdit(GoView view, string oldtext, string newtext)
        {
            if (myEditor == null) return;
            newtext = (newtext ?? "").Replace("\r\n", "\n");
            if (newtext != Text) { Text = newtext; view?.RaiseObjectEdited(this); }
        }
        public virtual void DoEndEdit(GoView view)
        {
            var ed = myEditor;
            if (ed == null) return;
            myEditor = null;
            ed.RemoveControls();
            if (view != null) { view.EditingObject = null; view.Focus(); view.Invalidate(); }
        }
    }

    /// <summary>The TextBox overlay that edits a GoText in one view.</summary>
    public class GoTextEditor : GoControl
    {
        readonly GoText myText;
        public GoTextEditor(GoText text) { myText = text; Bounds = text.Bounds; }
        public override Control CreateControl(GoView view)
        {
            using (var f = myText.Font)
                return new TextBox { Multiline = myText.Multiline, Font = new Font(f.FontFamily, f.Size * view.DocScale, f.Style), BorderStyle = BorderStyle.FixedSingle, AcceptsReturn = myText.Multiline };
        }
        protected override Rectangle ControlBounds(GoView view)
        {
            var r = view.ConvertDocToView(myText.Bounds);
            return new Rectangle(r.X - 2, r.Y - 2, Math.Max(r.Width + 24, 60), Math.Max(r.Height + 6, 20) + (myText.Multiline ? 16 : 0));
        }
    }

    /// <summary>Hosts a WinForms control over its bounds in each view that shows it.</summary>
    [Serializable]
    public class GoControl : GoObject
    {
        [NonSerialized] Dictionary<GoView, Control> myMap;
        public Dictionary<GoView, Control> Map => myMap ??= new Dictionary<GoView, Control>();
        public virtual Control CreateControl(GoView view) => null;
        protected virtual Rectangle ControlBounds(GoView view) => view.ConvertDocToView(Bounds);
        public virtual Control GetControl(GoView view)
        {
            if (view == null) return null;
            if (!Map.TryGetValue(view, out var c))
            {
                c = CreateControl(view);
                if (c == null) return null;
                Map[view] = c;
                view.Controls.Add(c);
            }
            c.Bounds = ControlBounds(view);
            return c;
        }
        public override void Paint(Graphics g, GoView view)
        {
            var c = GetControl(view);
            if (c != null) { var r = ControlBounds(view); if (c.Bounds != r) c.Bounds = r; c.Visible = CanView(); }
        }
        public void RemoveControls()
        {
            foreach (var kv in Map.ToList()) { kv.Key.Controls.Remove(kv.Value); kv.Value.Dispose(); }
            Map.Clear();
        }
        protected override void OnLayerChanged(GoLayer oldlayer, GoLayer newlayer, GoObject mainObj)
        {
            if (newlayer == null) RemoveControls();
        }
        public override GoObject CopyObject(Dictionary<GoObject, GoObject> env)
        {
            var c = (GoControl)base.CopyObject(env); c.myMap = null; return c;
        }
    }
}
