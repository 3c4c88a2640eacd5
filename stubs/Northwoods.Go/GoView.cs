// Stand-in for Northwoods.Go's GoView on a WinForms Control: paints its document's layers with
// GDI+, zooms (DocScale), scrolls (DocPosition), shows and snaps to a grid, keeps the selection
// with handles, runs the mouse tools, edits text in place, copies and pastes, takes dropped
// objects, makes bitmaps of objects (metafiles not offered); plus GoSelection, GoGrid, the view's
// event args and enums, and GoContextMenu.
// Written from this program's callers; own code.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace Northwoods.Go
{
    public enum GoViewScrollBarVisibility { IfNeeded, Show, Hide }
    public enum GoViewSnapStyle { None, Jump, After }
    public enum GoViewGridStyle { None, Dot, Cross, Line }
    public enum GoPickInRectangleStyle { AnyContained, AnyIntersectsBounds, SelectableOnlyContained, SelectableOnlyIntersectsBounds }
    [Flags] public enum GoViewDisableKeys { None = 0, ArrowMove = 1, Delete = 2, SelectAll = 4, Clipboard = 8, Edit = 16, CancelMode = 32, Zoom = 64, All = 0xFFFF }

    public class GoInputEventArgs : EventArgs
    {
        public PointF DocPoint { get; set; }
        public Point ViewPoint { get; set; }
        public MouseButtons Buttons { get; set; }
        public Keys Modifiers { get; set; }
        public int Delta { get; set; }
        public int Clicks { get; set; }
        public bool DoubleClick { get; set; }
        public MouseEventArgs MouseEventArgs { get; set; }
        public KeyEventArgs KeyEventArgs { get; set; } = new KeyEventArgs(Keys.None);
        public bool Control => (Modifiers & Keys.Control) != 0;
        public bool Shift => (Modifiers & Keys.Shift) != 0;
        public bool Alt => (Modifiers & Keys.Alt) != 0;
        public bool IsContextButton => (Buttons & MouseButtons.Right) != 0;
    }
    public class GoObjectEventArgs : GoInputEventArgs
    {
        public GoObjectEventArgs(GoObject obj, GoInputEventArgs evt)
        {
            GoObject = obj;
            if (evt == null) return;
            DocPoint = evt.DocPoint; ViewPoint = evt.ViewPoint; Buttons = evt.Buttons; Modifiers = evt.Modifiers; MouseEventArgs = evt.MouseEventArgs; KeyEventArgs = evt.KeyEventArgs;
        }
        public GoObject GoObject { get; }
    }
    public class GoSelectionEventArgs : EventArgs
    {
        public GoSelectionEventArgs(GoObject obj) { GoObject = obj; }
        public GoObject GoObject { get; }
    }
    public class GoGrid { public SizeF CellSize { get; set; } = new SizeF(50, 50); public PointF Origin { get; set; } }

    /// <summary>The selected objects of a view; Primary is the first.</summary>
    public class GoSelection : GoCollection
    {
        public GoSelection(GoView view) { View = view; }
        public GoView View { get; }
        public GoObject Primary => First;
        public override void Add(GoObject obj)
        {
            if (obj == null || Contains(obj)) return;
            if (View.MaximumSelectionCount >= 0 && Count >= View.MaximumSelectionCount) { if (View.MaximumSelectionCount == 0) return; Remove(Items[0]); }
            base.Add(obj);
            obj.OnGotSelection(this);
            View.RaiseObjectGotSelection(obj);
            View.Invalidate();
        }
        public override bool Remove(GoObject obj)
        {
            if (!base.Remove(obj)) return false;
            obj.OnLostSelection(this);
            View.RaiseObjectLostSelection(obj);
            View.Invalidate();
            return true;
        }
        public override void Clear() { foreach (var o in this) Remove(o); }
        public void Select(GoObject obj) { foreach (var o in this.Where(o => o != obj)) Remove(o); Add(obj); }
        public void Toggle(GoObject obj) { if (!Remove(obj)) Add(obj); }
    }

    public class GoView : Control
    {
        GoDocument myDocument;
        float myDocScale = 1;
        PointF myDocPosition;
        IGoTool myTool;
        readonly HScrollBar myHBar = new HScrollBar { Dock = DockStyle.Bottom, Visible = false };
        readonly VScrollBar myVBar = new VScrollBar { Dock = DockStyle.Right, Visible = false };
        readonly ToolTip myToolTip = new ToolTip();
        GoObject myToolTipObject;
        static List<GoObject> ourClipboard;

        public GoView()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            BackColor = Color.White;
            Selection = new GoSelection(this);
            Document = CreateDocument();
            DefaultTool = new GoToolManager(this);
            MouseDownTools = new List<IGoTool> { new GoToolResizing(this), new GoToolLinkingNew(this), new GoToolDragging(this), new GoToolRubberBanding(this) };
            myTool = DefaultTool;
            Controls.Add(myHBar); Controls.Add(myVBar);
            myHBar.Scroll += (s, e) => DocPosition = new PointF(myHBar.Value, DocPosition.Y);
            myVBar.Scroll += (s, e) => DocPosition = new PointF(DocPosition.X, myVBar.Value);
            AllowDrop = true;
        }
        protected virtual GoDocument CreateDocument() => new GoDocument();
        public GoDocument Document
        {
            get => myDocument;
            set { myDocument?.Views.Remove(this); myDocument = value ?? new GoDocument(); myDocument.Views.Add(this); Selection?.Clear(); Invalidate(); }
        }
        public GoSelection Selection { get; }
        public GoObject EditingObject { get; internal set; }
        public GoLayer Layer => Document.DefaultLayer;

        // ---- options ----
        public bool AllowKey { get; set; } = true;
        public bool AllowMouse { get; set; } = true;
        public bool AllowSelect { get; set; } = true;
        public bool AllowMove { get; set; } = true;
        public bool AllowResize { get; set; } = true;
        public bool AllowDelete { get; set; } = true;
        public bool AllowCopy { get; set; } = true;
        public bool AllowEdit { get; set; } = true;
        public bool AllowLink { get; set; } = true;
        public bool AllowDragOut { get; set; } = true;
        public GoViewDisableKeys DisableKeys { get; set; }
        public float ArrowMoveLarge { get; set; } = 10;
        public float ArrowMoveSmall { get; set; } = 1;
        public bool ContextClickSingleSelection { get; set; } = true;
        public float PortGravity { get; set; } = 30;
        public int MaximumSelectionCount { get; set; } = -1;
        public Color PrimarySelectionColor { get; set; } = Color.Chartreuse;
        public Color SecondarySelectionColor { get; set; } = Color.Cyan;
        public Color NoFocusSelectionColor { get; set; } = Color.Gainsboro;
        public float BoundingHandlePenWidth { get; set; } = 2;
        public float ResizeHandleSize { get; set; } = 6;
        public GoViewScrollBarVisibility ShowHorizontalScrollBar { get; set; }
        public GoViewScrollBarVisibility ShowVerticalScrollBar { get; set; }
        public void SetDoubleBuffered(bool on) => SetStyle(ControlStyles.OptimizedDoubleBuffer, on);

        // ---- grid ----
        public GoGrid BackgroundGrid { get; } = new GoGrid();
        public SizeF GridCellSize { get => BackgroundGrid.CellSize; set { BackgroundGrid.CellSize = value; Invalidate(); } }
        public float GridCellSizeWidth { get => GridCellSize.Width; set => GridCellSize = new SizeF(value, GridCellSize.Height); }
        public float GridCellSizeHeight { get => GridCellSize.Height; set => GridCellSize = new SizeF(GridCellSize.Width, value); }
        public PointF GridOrigin { get => BackgroundGrid.Origin; set => BackgroundGrid.Origin = value; }
        public float GridOriginX { get => GridOrigin.X; set => GridOrigin = new PointF(value, GridOrigin.Y); }
        public float GridOriginY { get => GridOrigin.Y; set => GridOrigin = new PointF(GridOrigin.X, value); }
        public bool GridOriginRelative { get; set; }
        public GoViewSnapStyle GridSnapDrag { get; set; }
        public GoViewSnapStyle GridSnapResize { get; set; }
        public GoViewGridStyle GridStyle { get; set; }
        public Color GridColor { get; set; } = Color.LightGray;
        public short GridUnboundedSpots { get; set; }
        public PointF FindNearestGridPoint(PointF p)
        {
            var c = GridCellSize; var o = GridOrigin;
            if (c.Width <= 0 || c.Height <= 0) return p;
            return new PointF(o.X + (float)Math.Round((p.X - o.X) / c.Width) * c.Width, o.Y + (float)Math.Round((p.Y - o.Y) / c.Height) * c.Height);
        }

        // ---- coordinates, zoom and scrolling ----
        public float DocScale { get => myDocScale; set { if (value > 0 && value != myDocScale) { myDocScale = value; UpdateScrollBars(); Invalidate(); } } }
        public PointF DocPosition { get => myDocPosition; set { myDocPosition = value; UpdateScrollBars(); Invalidate(); } }
        public SizeF DocExtentSize => new SizeF(DisplayRectangleSize.Width / DocScale, DisplayRectangleSize.Height / DocScale);
        public RectangleF DocExtent => new RectangleF(DocPosition, DocExtentSize);
        Size DisplayRectangleSize => new Size(ClientSize.Width - (myVBar.Visible ? myVBar.Width : 0), ClientSize.Height - (myHBar.Visible ? myHBar.Height : 0));
        public PointF ConvertViewToDoc(Point p) => new PointF(p.X / DocScale + DocPosition.X, p.Y / DocScale + DocPosition.Y);
        public Point ConvertDocToView(PointF p) => new Point((int)Math.Round((p.X - DocPosition.X) * DocScale), (int)Math.Round((p.Y - DocPosition.Y) * DocScale));
        public Rectangle ConvertDocToView(RectangleF r) { var a = ConvertDocToView(r.Location); return new Rectangle(a, new Size((int)Math.Ceiling(r.Width * DocScale), (int)Math.Ceiling(r.Height * DocScale))); }
        public RectangleF ConvertViewToDoc(Rectangle r) => new RectangleF(ConvertViewToDoc(r.Location), new SizeF(r.Width / DocScale, r.Height / DocScale));
        public virtual RectangleF ComputeDocumentBounds() => Document.ComputeBounds();
        public void ScrollRectangleToVisible(RectangleF r)
        {
            var ext = DocExtent;
            if (ext.Contains(r)) return;
            DocPosition = new PointF(r.Width > ext.Width || r.X < ext.X ? r.X - 10 : r.Right > ext.Right ? r.Right - ext.Width + 10 : ext.X,
                                     r.Height > ext.Height || r.Y < ext.Y ? r.Y - 10 : r.Bottom > ext.Bottom ? r.Bottom - ext.Height + 10 : ext.Y);
        }
        void UpdateScrollBars()
        {
            var b = RectangleF.Union(ComputeDocumentBounds(), new RectangleF(DocPosition, DocExtentSize));
            void Set(ScrollBar bar, GoViewScrollBarVisibility vis, float min, float max, float pos, float page)
            {
                bar.Visible = vis == GoViewScrollBarVisibility.Show || vis == GoViewScrollBarVisibility.IfNeeded && max - min > page + 1;
                bar.Minimum = (int)Math.Floor(min); bar.Maximum = (int)Math.Ceiling(max); bar.LargeChange = Math.Max(1, (int)page);
                bar.Value = Math.Max(bar.Minimum, Math.Min(bar.Maximum, (int)pos));
            }
            Set(myHBar, ShowHorizontalScrollBar, b.Left, b.Right, DocPosition.X, DocExtentSize.Width);
            Set(myVBar, ShowVerticalScrollBar, b.Top, b.Bottom, DocPosition.Y, DocExtentSize.Height);
        }
        public void RescaleToFit()
        {
            var b = ComputeDocumentBounds();
            if (b.Width <= 0 || b.Height <= 0) return;
            DocScale = Math.Min(1, Math.Min(DisplayRectangleSize.Width / b.Width, DisplayRectangleSize.Height / b.Height));
            DocPosition = b.Location;
        }

        // ---- painting ----
        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            g.Clear(BackColor);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            var saved = g.Save();
            g.ScaleTransform(DocScale, DocScale);
            g.TranslateTransform(-DocPosition.X, -DocPosition.Y);
            PaintBackgroundDecoration(g, DocExtent);
            PaintObjects(g, DocExtent);
            PaintSelection(g);
            myTool?.Paint(g);
            g.Restore(saved);
            base.OnPaint(e);
        }
        protected virtual void PaintBackgroundDecoration(Graphics g, RectangleF clip)
        {
            if (GridStyle == GoViewGridStyle.None) return;
            var c = GridCellSize;
            if (c.Width * DocScale < 4 || c.Height * DocScale < 4) return;
            var start = FindNearestGridPoint(clip.Location);
            using (var pen = new Pen(GridColor, 1 / DocScale)) using (var b = new SolidBrush(GridColor))
                for (var x = start.X - c.Width; x <= clip.Right; x += c.Width)
                    if (GridStyle == GoViewGridStyle.Line) g.DrawLine(pen, x, clip.Top, x, clip.Bottom);
                    else for (var y = start.Y - c.Height; y <= clip.Bottom; y += c.Height)
                            if (GridStyle == GoViewGridStyle.Dot) g.FillRectangle(b, x, y, 1.5f / DocScale, 1.5f / DocScale);
                            else { g.DrawLine(pen, x - 2, y, x + 2, y); g.DrawLine(pen, x, y - 2, x, y + 2); }
            if (GridStyle == GoViewGridStyle.Line)
                using (var pen = new Pen(GridColor, 1 / DocScale))
                    for (var y = start.Y - c.Height; y <= clip.Bottom; y += c.Height) g.DrawLine(pen, clip.Left, y, clip.Right, y);
        }
        protected virtual void PaintObjects(Graphics g, RectangleF clip)
        {
            foreach (var layer in Document.Layers.Where(l => l.Visible))
                foreach (var obj in layer)
                    if (obj.Visible && RectangleF.Inflate(obj.Bounds, 10, 10).IntersectsWith(clip)) obj.Paint(g, this);
        }
        /// <summary>A picture of coll's objects within bounds (document coordinates) at scale; paper fills the view's background colour.</summary>
        public Bitmap GetBitmapFromCollection(IGoCollection coll, RectangleF bounds, float scale, bool paper)
        {
            var bmp = new Bitmap(Math.Max(1, (int)Math.Ceiling(bounds.Width * scale)), Math.Max(1, (int)Math.Ceiling(bounds.Height * scale)));
            using (var g = Graphics.FromImage(bmp))
            {
                g.Clear(paper ? BackColor : Color.Transparent);
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                g.ScaleTransform(scale, scale);
                g.TranslateTransform(-bounds.X, -bounds.Y);
                var objs = coll.Where(o => o.CanView() && o.Printable).ToList();
                foreach (var obj in objs) obj.Paint(g, this);
                // Controls are windows, not painted by their objects: draw each into the picture.
                IEnumerable<GoObject> All(GoObject o) => o is GoGroup gr ? gr.SelectMany(All).Prepend(o) : new[] { o };
                foreach (var gc in objs.SelectMany(All).OfType<GoControl>().Where(o => o.CanView()))
                {
                    var c = gc.GetControl(this);
                    if (c != null && c.Width > 0 && c.Height > 0) using (var img = PictureOf(c)) g.DrawImage(img, gc.Bounds);
                }
            }
            return bmp;
        }
        // Mono's DrawToBitmap draws the control alone, so its children are drawn over it, bottom one first.
        static Bitmap PictureOf(Control c)
        {
            var bmp = new Bitmap(Math.Max(1, c.Width), Math.Max(1, c.Height));
            c.DrawToBitmap(bmp, new Rectangle(Point.Empty, bmp.Size));
            using (var g = Graphics.FromImage(bmp))
                foreach (var child in c.Controls.Cast<Control>().Where(x => x.Visible).Reverse())
                    using (var img = PictureOf(child)) g.DrawImage(img, child.Left, child.Top);
            return bmp;
        }
        // libgdiplus records no metafile contents and saves metafiles as PNG, so neither is offered.
        public System.Drawing.Imaging.Metafile GetMetafileFromCollection(IGoCollection coll, RectangleF bounds, float scale, bool paper)
            => throw new NotSupportedException("Diagrams cannot be exported as EMF or WMF here; export them as SVG or PNG.");
        public void SaveMetafile(System.Drawing.Imaging.Metafile mf, string path)
            => throw new NotSupportedException("Diagrams cannot be exported as EMF or WMF here; export them as SVG or PNG.");
        protected virtual void PaintSelection(Graphics g)
        {
            foreach (var obj in Selection)
            {
                var color = !Focused && !ContainsFocus ? NoFocusSelectionColor : obj == Selection.Primary ? PrimarySelectionColor : SecondarySelectionColor;
                var r = obj.SelectionObject.Bounds;
                using (var pen = new Pen(color, BoundingHandlePenWidth / DocScale)) using (var b = new SolidBrush(color))
                {
                    if (obj is GoLink link) { for (int i = 0; i < link.PointsCount; i++) { var p = link.GetPoint(i); g.FillRectangle(b, p.X - 3 / DocScale, p.Y - 3 / DocScale, 6 / DocScale, 6 / DocScale); } continue; }
                    g.DrawRectangle(pen, r.X - 2 / DocScale, r.Y - 2 / DocScale, r.Width + 4 / DocScale, r.Height + 4 / DocScale);
                    if (CanResizeObject(obj)) foreach (var h in HandleRects(obj)) g.FillRectangle(b, h.Value);
                }
            }
        }
        internal static readonly int[] HandleSpots = { GoObject.TopLeft, GoObject.MiddleTop, GoObject.TopRight, GoObject.MiddleRight, GoObject.BottomRight, GoObject.MiddleBottom, GoObject.BottomLeft, GoObject.MiddleLeft };
        internal Dictionary<int, RectangleF> HandleRects(GoObject obj)
        {
            var s = ResizeHandleSize / DocScale;
            var so = obj.SelectionObject;
            return HandleSpots.Where(sp => obj.Reshapable || (sp & (GoObject.TopLeft | GoObject.TopRight | GoObject.BottomLeft | GoObject.BottomRight)) != 0)
                              .ToDictionary(sp => sp, sp => { var p = so.GetSpotLocation(sp); return new RectangleF(p.X - s / 2, p.Y - s / 2, s, s); });
        }
        internal bool CanResizeObject(GoObject obj) => AllowResize && obj.Resizable && !(obj is GoLink);

        // ---- picking ----
        public GoObject PickObject(bool doc, bool view, PointF p, bool selectableOnly)
        {
            // This stub ignores the doc and view flags and searches only the document's layers.
            // GoDiagram's PickObject searches the document's layers only when doc is true, and the
            // view's own layers when view is true.
            foreach (var layer in Document.Layers.Reverse().Where(l => l.Visible))
                foreach (var obj in layer.Reverse())
                {
                    var hit = obj.Pick(p, selectableOnly);
                    if (hit != null) return hit;
                }
            return null;
        }
        /// <summary>
        /// This stub also ignores the doc and view flags here and looks only at the document's
        /// top-level objects.
        /// </summary>
        public IGoCollection PickObjectsInRectangle(bool doc, bool view, RectangleF rect, GoPickInRectangleStyle style, IGoCollection coll, int max)
        {
            coll ??= new GoCollection();
            bool selOnly = style == GoPickInRectangleStyle.SelectableOnlyContained || style == GoPickInRectangleStyle.SelectableOnlyIntersectsBounds;
            bool contained = style == GoPickInRectangleStyle.AnyContained || style == GoPickInRectangleStyle.SelectableOnlyContained;
            foreach (var obj in Document)
            {
                if (coll.Count >= max) break;
                if (!obj.CanView() || selOnly && !obj.CanSelect()) continue;
                if (contained ? rect.Contains(obj.Bounds) : rect.IntersectsWith(obj.Bounds)) coll.Add(obj);
            }
            return coll;
        }
        /// <summary>The port nearest to p within PortGravity that could take a new link.</summary>
        public GoPort PickNearestPort(PointF p, Func<GoPort, bool> ok)
        {
            IEnumerable<GoPort> Ports(GoObject o) => o is GoPort port ? new[] { port } : o is GoGroup g ? g.SelectMany(Ports) : Enumerable.Empty<GoPort>();
            return Document.SelectMany(Ports).Where(pt => pt.CanView() && ok(pt))
                .Select(pt => new { pt, d = pt.Bounds.Contains(p) ? 0 : Dist(pt.Bounds, p) })
                .Where(x => x.d <= PortGravity / DocScale).OrderBy(x => x.d).Select(x => x.pt).FirstOrDefault();
        }
        static float Dist(RectangleF r, PointF p) { float dx = Math.Max(0, Math.Max(r.Left - p.X, p.X - r.Right)), dy = Math.Max(0, Math.Max(r.Top - p.Y, p.Y - r.Bottom)); return (float)Math.Sqrt(dx * dx + dy * dy); }

        // ---- tools and input ----
        public IGoTool DefaultTool { get; set; }
        public IGoTool Tool
        {
            get => myTool;
            set { var v = value ?? DefaultTool; if (v == myTool) return; myTool?.Stop(); myTool = v; myTool.Start(); Invalidate(); }
        }
        public List<IGoTool> MouseDownTools { get; }
        public List<IGoTool> MouseMoveTools { get; } = new List<IGoTool>();
        public List<IGoTool> MouseUpTools { get; } = new List<IGoTool>();
        public IGoTool FindMouseTool(Type t, bool subclass = false) => MouseDownTools.FirstOrDefault(x => subclass ? t.IsInstanceOfType(x) : x.GetType() == t);
        /// <summary>Puts tool in place of the mouse tool of type t (null takes it out); returns the old one.</summary>
        public IGoTool ReplaceMouseTool(Type t, IGoTool tool)
        {
            int i = MouseDownTools.FindIndex(x => t.IsInstanceOfType(x));
            if (i < 0) { if (tool != null) MouseDownTools.Add(tool); return null; }
            var old = MouseDownTools[i];
            if (tool == null) MouseDownTools.RemoveAt(i); else MouseDownTools[i] = tool;
            return old;
        }
        public GoInputEventArgs FirstInput { get; } = new GoInputEventArgs();
        public GoInputEventArgs LastInput { get; } = new GoInputEventArgs();
        void Fill(GoInputEventArgs e, MouseEventArgs m)
        {
            e.MouseEventArgs = m; e.ViewPoint = m.Location; e.DocPoint = ConvertViewToDoc(m.Location);
            e.Buttons = m.Button; e.Modifiers = ModifierKeys; e.Delta = m.Delta; e.Clicks = m.Clicks; e.DoubleClick = m.Clicks > 1;
        }
        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            Fill(LastInput, e); Fill(FirstInput, e);
            base.OnMouseDown(e);
            if (AllowMouse) myTool.DoMouseDown();
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            Fill(LastInput, e);
            base.OnMouseMove(e);
            if (!AllowMouse) return;
            myTool.DoMouseMove();
            if (e.Button == MouseButtons.None) DoHover();
        }
        protected override void OnMouseUp(MouseEventArgs e)
        {
            Fill(LastInput, e);
            base.OnMouseUp(e);
            if (AllowMouse) myTool.DoMouseUp();
        }
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            Fill(LastInput, e);
            base.OnMouseWheel(e);
            if (AllowMouse) DoWheel(LastInput);
        }
        public virtual void DoWheel(GoInputEventArgs evt)
        {
            if (evt.Control) { var before = evt.DocPoint; DocScale *= evt.Delta > 0 ? 1.1f : 1 / 1.1f; var after = ConvertViewToDoc(evt.ViewPoint); DocPosition = new PointF(DocPosition.X + before.X - after.X, DocPosition.Y + before.Y - after.Y); }
            else if (evt.Shift) DocPosition = new PointF(DocPosition.X - evt.Delta / 4f / DocScale, DocPosition.Y);
            else DocPosition = new PointF(DocPosition.X, DocPosition.Y - evt.Delta / 4f / DocScale);
        }
        void DoHover()
        {
            var obj = PickObject(true, false, LastInput.DocPoint, false);
            Cursor = CursorFor(obj);
            GoObject tipObj = null; string tip = null;
            for (var o = obj; o != null && tip == null; o = o.Parent ?? (o.ParentNode != o ? o.ParentNode : null)) { tip = o.GetToolTip(this); tipObj = o; }
            if (tipObj != myToolTipObject) { myToolTipObject = tipObj; myToolTip.SetToolTip(this, tip ?? ""); }
        }
        /// <summary>The cursor shown where no object or handle asks for another.</summary>
        public new Cursor DefaultCursor { get => myDefaultCursor; set { myDefaultCursor = value; Cursor = value; } }
        Cursor myDefaultCursor = Cursors.Default;
        Cursor CursorFor(GoObject obj)
        {
            foreach (var sel in Selection) if (CanResizeObject(sel) && HandleRects(sel).Values.Any(r => r.Contains(LastInput.DocPoint))) return Cursors.SizeAll;
            string name = null;
            for (var o = obj; o != null && name == null; o = o.Parent) name = o.GetCursorName(this);
            switch (name) { case "move": return Cursors.SizeAll; case "hand": return Cursors.Hand; case "text": return Cursors.IBeam; case "crosshair": return Cursors.Cross; default: return DefaultCursor; }
        }
        protected override bool IsInputKey(Keys keyData) => (keyData & Keys.KeyCode) is Keys.Left or Keys.Right or Keys.Up or Keys.Down || base.IsInputKey(keyData);
        protected override void OnKeyDown(KeyEventArgs e)
        {
            LastInput.KeyEventArgs = e; LastInput.Modifiers = e.Modifiers;
            base.OnKeyDown(e);
            if (!AllowKey || e.Handled) return;
            DoKeyDown(e);
        }
        protected virtual void DoKeyDown(KeyEventArgs e)
        {
            bool Off(GoViewDisableKeys k) => (DisableKeys & k) != 0;
            if (e.KeyCode == Keys.Escape && !Off(GoViewDisableKeys.CancelMode)) { Tool = DefaultTool; Selection.Clear(); }
            else if (e.KeyCode == Keys.Delete && !Off(GoViewDisableKeys.Delete)) EditDelete();
            else if (e.Control && e.KeyCode == Keys.A && !Off(GoViewDisableKeys.SelectAll)) SelectAll();
            else if (e.Control && e.KeyCode == Keys.C && !Off(GoViewDisableKeys.Clipboard)) EditCopy();
            else if (e.Control && e.KeyCode == Keys.X && !Off(GoViewDisableKeys.Clipboard)) EditCut();
            else if (e.Control && e.KeyCode == Keys.V && !Off(GoViewDisableKeys.Clipboard)) EditPaste();
            else if (e.KeyCode == Keys.F2 && !Off(GoViewDisableKeys.Edit)) EditObject(Selection.Primary);
            else if (e.KeyCode is Keys.Left or Keys.Right or Keys.Up or Keys.Down && !Off(GoViewDisableKeys.ArrowMove) && !Selection.IsEmpty)
            {
                var d = e.Control ? ArrowMoveSmall : ArrowMoveLarge;
                MoveSelection(new SizeF(e.KeyCode == Keys.Left ? -d : e.KeyCode == Keys.Right ? d : 0, e.KeyCode == Keys.Up ? -d : e.KeyCode == Keys.Down ? d : 0));
                RaiseSelectionMoved();
            }
        }
        protected override void OnResize(EventArgs e) { base.OnResize(e); UpdateScrollBars(); }
        protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); Invalidate(); }
        protected override void OnLostFocus(EventArgs e) { base.OnLostFocus(e); Invalidate(); }

        // ---- moving, editing, clipboard ----
        public void MoveSelection(SizeF offset)
        {
            foreach (var o in Selection.Where(o => o.Movable && !(o is GoLink l && (l.FromPort != null || l.ToPort != null))).ToList())
                o.Position = new PointF(o.Position.X + offset.Width, o.Position.Y + offset.Height);
        }
        public virtual void SelectAll() { foreach (var o in Document.Where(o => o.CanSelect())) Selection.Add(o); }
        public virtual void EditObject(GoObject obj)
        {
            var text = obj as GoText ?? (obj as GoNode)?.Label;
            if (text != null && AllowEdit && text.CanEdit()) text.DoBeginEdit(this);
        }
        public virtual bool CanDeleteObjects() => AllowDelete;
        public virtual void DeleteSelection(GoSelection sel)
        {
            var objs = sel.Where(o => o.Deletable).ToList();
            if (objs.Count == 0) return;
            var args = new System.ComponentModel.CancelEventArgs();
            OnSelectionDeleting(args);
            if (args.Cancel) return;
            StartTransaction();
            foreach (var o in objs) { sel.Remove(o); if (o.IsTopLevel) Document.Remove(o); else o.Parent?.Remove(o); }
            FinishTransaction("Delete");
            OnSelectionDeleted(EventArgs.Empty);
        }
        public virtual void EditDelete() { if (CanDeleteObjects()) DeleteSelection(Selection); }
        /// <summary>
        /// This stub keeps the copies in a static list shared by the views of this process.
        /// GoDiagram's EditCopy puts them on the system clipboard, where other programs can see
        /// them.
        /// </summary>
        public virtual void EditCopy()
        {
            var env = new Dictionary<GoObject, GoObject>();
            var objs = Selection.Where(o => o.Copyable && o.IsTopLevel).ToList();
            var nodes = objs.Where(o => !(o is GoLink)).Select(o => o.CopyObject(env)).ToList();
            var links = objs.OfType<GoLink>().Select(o => o.CopyObject(env)).Cast<GoLink>().Where(l => l.FromPort != null && l.ToPort != null);
            ourClipboard = nodes.Concat(links).ToList();
        }
        public virtual void EditCut() { EditCopy(); EditDelete(); }
        public virtual void EditPaste()
        {
            if (ourClipboard == null) return;
            var env = new Dictionary<GoObject, GoObject>();
            var copies = ourClipboard.Where(o => !(o is GoLink)).Select(o => o.CopyObject(env)).Concat(ourClipboard.OfType<GoLink>().Select(o => o.CopyObject(env))).ToList();
            StartTransaction();
            Selection.Clear();
            foreach (var c in copies) { if (!(c is GoLink)) c.Position = new PointF(c.Position.X + 10, c.Position.Y + 10); Document.Add(c); Selection.Add(c); }
            foreach (var l in copies.OfType<GoLink>()) l.CalculateStroke();
            FinishTransaction("Paste");
            OnClipboardPasted(EventArgs.Empty);
        }
        public virtual bool CanEditPaste() => ourClipboard != null && ourClipboard.Count > 0;
        public bool StartTransaction() => Document.StartTransaction();
        public bool FinishTransaction(string name) => Document.FinishTransaction(name);
        public bool AbortTransaction() => Document.AbortTransaction();

        /// <summary>Makes the link the linking tool draws, and adds it to the document.</summary>
        public virtual IGoLink CreateLink(IGoPort from, IGoPort to)
        {
            // This stub always makes a plain GoLink with a to-arrow. GoDiagram's CreateLink makes
            // the new link by copying the view's NewLinkPrototype.
            var link = new GoLink { ToArrow = true };
            Document.Add(link);
            link.FromPort = from; link.ToPort = to;
            return link;
        }

        // ---- drag and drop between views ----
        protected override void OnDragOver(DragEventArgs e)
        {
            base.OnDragOver(e);
            e.Effect = e.Data.GetDataPresent(typeof(GoSelection)) || e.Data.GetDataPresent(typeof(GoCollection)) ? e.AllowedEffect & DragDropEffects.Copy : DragDropEffects.None;
        }
        protected override void OnDragDrop(DragEventArgs e)
        {
            base.OnDragDrop(e);
            var coll = (IGoCollection)(e.Data.GetData(typeof(GoSelection)) ?? e.Data.GetData(typeof(GoCollection)));
            if (coll == null || e.Effect == DragDropEffects.None) return;
            var at = ConvertViewToDoc(PointToClient(new Point(e.X, e.Y)));
            if (GridSnapDrag != GoViewSnapStyle.None) at = FindNearestGridPoint(at);
            var src = coll.ToList();
            if (src.Count == 0) return;
            var b = src.Select(o => o.Bounds).Aggregate(RectangleF.Union);
            var env = new Dictionary<GoObject, GoObject>();
            var copies = src.Where(o => !(o is GoLink)).Select(o => o.CopyObject(env)).Concat(src.OfType<GoLink>().Select(o => o.CopyObject(env))).ToList();
            Selection.Clear();
            foreach (var c in copies)
            {
                if (!(c is GoLink)) c.Position = new PointF(c.Position.X + at.X - (b.X + b.Width / 2), c.Position.Y + at.Y - (b.Y + b.Height / 2));
                Document.Add(c); Selection.Add(c);
            }
            LastInput.DocPoint = at;
            Focus();
            OnExternalObjectsDropped(new GoInputEventArgs { DocPoint = at, ViewPoint = ConvertDocToView(at) });
        }

        // ---- events ----
        public event EventHandler<GoSelectionEventArgs> ObjectGotSelection, ObjectLostSelection, ObjectResized, ObjectEdited, LinkCreated;
        public event EventHandler<GoObjectEventArgs> ObjectSingleClicked, ObjectDoubleClicked, ObjectContextClicked;
        public event EventHandler<GoInputEventArgs> BackgroundSingleClicked, BackgroundDoubleClicked, BackgroundContextClicked, ExternalObjectsDropped;
        public event EventHandler SelectionMoved, SelectionDeleted, ClipboardPasted;
        public event System.ComponentModel.CancelEventHandler SelectionDeleting;
        internal void RaiseObjectGotSelection(GoObject o) => OnObjectGotSelection(new GoSelectionEventArgs(o));
        internal void RaiseObjectLostSelection(GoObject o) => OnObjectLostSelection(new GoSelectionEventArgs(o));
        internal void RaiseObjectEdited(GoObject o) => OnObjectEdited(new GoSelectionEventArgs(o));
        internal void RaiseSelectionMoved() => OnSelectionMoved(EventArgs.Empty);
        protected virtual void OnObjectGotSelection(GoSelectionEventArgs e) => ObjectGotSelection?.Invoke(this, e);
        protected virtual void OnObjectLostSelection(GoSelectionEventArgs e) => ObjectLostSelection?.Invoke(this, e);
        protected internal virtual void OnObjectResized(GoSelectionEventArgs e) => ObjectResized?.Invoke(this, e);
        protected virtual void OnObjectEdited(GoSelectionEventArgs e) => ObjectEdited?.Invoke(this, e);
        protected internal virtual void OnLinkCreated(GoSelectionEventArgs e) => LinkCreated?.Invoke(this, e);
        protected internal virtual void OnObjectSingleClicked(GoObjectEventArgs e) => ObjectSingleClicked?.Invoke(this, e);
        protected internal virtual void OnObjectDoubleClicked(GoObjectEventArgs e) => ObjectDoubleClicked?.Invoke(this, e);
        protected internal virtual void OnObjectContextClicked(GoObjectEventArgs e) => ObjectContextClicked?.Invoke(this, e);
        protected internal virtual void OnBackgroundSingleClicked(GoInputEventArgs e) => BackgroundSingleClicked?.Invoke(this, e);
        protected internal virtual void OnBackgroundDoubleClicked(GoInputEventArgs e) => BackgroundDoubleClicked?.Invoke(this, e);
        protected internal virtual void OnBackgroundContextClicked(GoInputEventArgs e) => BackgroundContextClicked?.Invoke(this, e);
        protected virtual void OnExternalObjectsDropped(GoInputEventArgs e) => ExternalObjectsDropped?.Invoke(this, e);
        protected internal virtual void OnSelectionMoved(EventArgs e) => SelectionMoved?.Invoke(this, e);
        protected virtual void OnSelectionDeleting(System.ComponentModel.CancelEventArgs e) => SelectionDeleting?.Invoke(this, e);
        protected virtual void OnSelectionDeleted(EventArgs e) => SelectionDeleted?.Invoke(this, e);
        protected virtual void OnClipboardPasted(EventArgs e) => ClipboardPasted?.Invoke(this, e);

        protected override void Dispose(bool disposing)
        {
            if (disposing) { myDocument?.Views.Remove(this); myToolTip.Dispose(); }
            base.Dispose(disposing);
        }

        /// <summary>The rectangle got by dragging handle (a spot) of r to p, kept within min and max.</summary>
        public static RectangleF ResizeRect(RectangleF r, PointF p, int handle, SizeF min, SizeF max, bool reshape)
        {
            var f = GoObject.SpotFraction(handle);
            float l = r.Left, t = r.Top, rt = r.Right, b = r.Bottom;
            if (f.X == 0) l = Math.Min(p.X, rt); else if (f.X == 1) rt = Math.Max(p.X, l);
            if (f.Y == 0) t = Math.Min(p.Y, b); else if (f.Y == 1) b = Math.Max(p.Y, t);
            float w = Math.Max(min.Width, Math.Min(max.Width, rt - l)), h = Math.Max(min.Height, Math.Min(max.Height, b - t));
            if (!reshape && r.Width > 0 && r.Height > 0) { var s = Math.Max(w / r.Width, h / r.Height); w = r.Width * s; h = r.Height * s; }
            return new RectangleF(f.X == 0 ? r.Right - w : r.Left, f.Y == 0 ? r.Bottom - h : r.Top, w, h);
        }
    }

    /// <summary>Finds the view whose context menu holds a menu item.</summary>
    public static class GoContextMenu
    {
        /// <summary>
        /// In GoDiagram, GoContextMenu is itself a context menu that is constructed with its view.
        /// In this stub it is only a static lookup, which walks up from the item to a
        /// ContextMenuStrip whose SourceControl is a GoView.
        /// </summary>
        public static GoView FindView(ToolStripItem item)
        {
            for (ToolStripItem i = item; i != null; i = i.OwnerItem)
                if (i.Owner is ContextMenuStrip cms && cms.SourceControl is GoView v) return v;
                else if (i.OwnerItem == null && i.Owner is ToolStripDropDown dd && dd.OwnerItem == null && dd is ContextMenuStrip c2 && c2.SourceControl is GoView v2) return v2;
            return null;
        }
    }
}
