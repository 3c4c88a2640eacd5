// Stand-in for Northwoods.Go's nodes, ports and links: GoNode, GoBasicNode (shape, label, port),
// GoPort, GoLink and GoLabeledLink (straight, orthogonal and curved routes, arrowheads, mid label),
// GoCollapsibleHandle and the node/link interfaces. Written from this program's callers; own code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

namespace Northwoods.Go
{
    /// <summary>
    /// A link registers itself with the GoPort at each end when its FromPort or ToPort is set, so
    /// ports and nodes answer link queries from those lists. A link's route is recomputed from its
    /// two ports' link points whenever either port changes or a port's bounds change. GoBasicNode
    /// keeps its label and port placed around its shape through LayoutChildren.
    /// </summary>
    public interface IGoNode { GoObject GoObject { get; } GoNodeLinkEnumerator DestinationLinks { get; } GoNodeLinkEnumerator SourceLinks { get; } }
    public interface IGoPort { GoObject GoObject { get; } IGoNode Node { get; } }
    public interface IGoLink { GoObject GoObject { get; } IGoPort FromPort { get; set; } IGoPort ToPort { get; set; } IGoNode FromNode { get; } IGoNode ToNode { get; } }
    public interface IGoCollapsible { }
    public interface IGoIdentifiablePart { int PartID { get; set; } }

    /// <summary>Links of a node or port, walked with foreach.</summary>
    public struct GoNodeLinkEnumerator : IEnumerable<IGoLink>
    {
        readonly IGoLink[] myLinks;
        public GoNodeLinkEnumerator(IEnumerable<IGoLink> links) { myLinks = links?.ToArray() ?? new IGoLink[0]; }
        public int Count => myLinks?.Length ?? 0;
        public IEnumerator<IGoLink> GetEnumerator() => ((IEnumerable<IGoLink>)(myLinks ?? new IGoLink[0])).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    [Serializable]
    public class GoNode : GoGroup, IGoNode, IGoIdentifiablePart
    {
        public int PartID { get; set; } = -1;
        public int UserFlags { get; set; }
        public object UserObject { get; set; }
        public string ToolTipText { get; set; }
        public virtual string Text { get => null; set { } }
        public virtual GoText Label { get => null; set { } }
        public GoObject GoObject => this;
        public override string GetToolTip(GoView view) => ToolTipText;
        IEnumerable<GoPort> Ports => this.OfType<GoPort>();
        public GoNodeLinkEnumerator Links => new GoNodeLinkEnumerator(Ports.SelectMany(p => p.Links).Distinct());
        public GoNodeLinkEnumerator SourceLinks => new GoNodeLinkEnumerator(Ports.SelectMany(p => p.Links).Where(l => Ports.Contains(l.ToPort as GoPort)).Distinct());
        public GoNodeLinkEnumerator DestinationLinks => new GoNodeLinkEnumerator(Ports.SelectMany(p => p.Links).Where(l => Ports.Contains(l.FromPort as GoPort)).Distinct());
        public IEnumerable<IGoNode> Sources => SourceLinks.Select(l => l.FromNode).Where(n => n != null).Distinct();
        public IEnumerable<IGoNode> Destinations => DestinationLinks.Select(l => l.ToNode).Where(n => n != null).Distinct();
        public IEnumerable<IGoNode> Nodes => Sources.Concat(Destinations).Distinct();
    }

    /// <summary>A node made of a shape, a label (inside at Middle, else next to the spot) and one port.</summary>
    [Serializable]
    public class GoBasicNode : GoNode
    {
        GoShape myShape; GoText myLabel; GoPort myPort;
        int myLabelSpot = MiddleBottom;
        public GoBasicNode()
        {
            Initializing = true;
            myShape = new GoEllipse { Bounds = new RectangleF(0, 0, 30, 30), BrushColor = Color.White };
            Add(myShape);
            myPort = CreatePort();
            if (myPort != null) Add(myPort);
            Initializing = false;
            LayoutChildren(null);
        }
        protected virtual GoPort CreatePort() => new GoPort();
        protected virtual GoText CreateLabel(string name) => new GoText { Text = name, Alignment = MiddleTop, Selectable = false };

        public virtual GoShape Shape
        {
            get => myShape;
            set
            {
                if (value == myShape) return;
                var old = myShape;
                if (old != null && value != null && value.Size.IsEmpty) value.Bounds = old.Bounds;
                else if (old != null && value != null) value.Center = old.Center;
                if (old != null) Remove(old);
                myShape = value;
                if (value != null) InsertBefore(this.FirstOrDefault(), value);
                LayoutChildren(value);
            }
        }
        public override GoText Label
        {
            get => myLabel;
            set
            {
                if (value == myLabel) return;
                if (myLabel != null) Remove(myLabel);
                myLabel = value;
                if (value != null) { if (myPort != null) InsertBefore(myPort, value); else Add(value); }
                LayoutChildren(value);
            }
        }
        public GoPort Port
        {
            get => myPort;
            set { if (value == myPort) return; if (myPort != null) Remove(myPort); myPort = value; if (value != null) Add(value); LayoutChildren(value); }
        }
        public override string Text
        {
            get => myLabel?.Text;
            set { if (value == null) { Label = null; return; } if (myLabel == null) Label = CreateLabel(value); else myLabel.Text = value; LayoutChildren(myLabel); }
        }
        public int LabelSpot { get => myLabelSpot; set { myLabelSpot = value; LayoutChildren(null); } }
        public SizeF MiddleLabelMargin { get; set; } = new SizeF(20, 10);
        public bool AutoResizes { get; set; } = true;
        public Pen Pen { get => myShape?.Pen; set { if (myShape != null) myShape.Pen = value; } }
        public Brush Brush { get => myShape?.Brush; set { if (myShape != null) myShape.Brush = value; } }
        public override GoObject SelectionObject => myShape ?? (GoObject)this;
        /// <summary>The centre of the shape.</summary>
        public override PointF Location
        {
            get => (myShape ?? (GoObject)this).Center;
            set { var c = Location; Position = new PointF(Position.X + value.X - c.X, Position.Y + value.Y - c.Y); }
        }

        public override void LayoutChildren(GoObject childchanged)
        {
            if (Initializing || myShape == null) return;
            var shape = myShape;
            var label = myLabel;
            if (label != null && label.Visible)
            {
                if (LabelSpot == Middle)
                {
                    if (AutoResizes)
                    {
                        var c = shape.Center;
                        var w = Math.Max(shape.Width, label.Width + 2 * MiddleLabelMargin.Width);
                        var h = Math.Max(shape.Height, label.Height + 2 * MiddleLabelMargin.Height);
                        if (w != shape.Width || h != shape.Height) shape.Bounds = new RectangleF(c.X - w / 2, c.Y - h / 2, w, h);
                    }
                    else if (label.Wrapping && shape.Width > 2 * MiddleLabelMargin.Width)
                        label.WrappingWidth = shape.Width - 2 * MiddleLabelMargin.Width;
                    label.Center = shape.Center;
                }
                else if (LabelSpot != NoSpot)
                    label.SetSpotLocation(OppositeSpot(LabelSpot), shape, LabelSpot);
            }
            if (myPort != null) myPort.Bounds = shape.Bounds;
        }

        /// <summary>The new rectangle when dragging resize handle <paramref name="handle"/> to newPoint.</summary>
        public virtual RectangleF ComputeResize(RectangleF origRect, PointF newPoint, int handle, SizeF min, SizeF max, bool reshape)
            => GoView.ResizeRect(origRect, newPoint, handle, min, max, reshape);

        public override GoObject CopyObject(Dictionary<GoObject, GoObject> env)
        {
            if (env.TryGetValue(this, out var done)) return done;
            var c = (GoBasicNode)base.CopyObject(env);
            c.myShape = Remap(env, myShape); c.myLabel = Remap(env, myLabel); c.myPort = Remap(env, myPort);
            return c;
        }
    }

    public enum GoPortStyle { None, Object, Ellipse, Rectangle, Triangle, Diamond, Plus, Times, PlusTimes }

    /// <summary>Where links attach; knows its links and where each one meets it.</summary>
    [Serializable]
    public class GoPort : GoShape, IGoPort
    {
        [NonSerialized] List<IGoLink> myLinks = new List<IGoLink>();
        public GoPort() { Selectable = false; Size = new SizeF(6, 6); BrushStyle = GoBrushStyle.None; PenVisible = false; }
        public GoPortStyle Style { get; set; } = GoPortStyle.None;
        public GoObject PortObject { get; set; }
        public int FromSpot { get; set; } = NoSpot;
        public int ToSpot { get; set; } = NoSpot;
        public float EndSegmentLength { get; set; } = 10;
        public bool IsValidFrom { get; set; } = true;
        public bool IsValidTo { get; set; } = true;
        public bool IsValidSelfNode { get; set; }
        public bool IsValidDuplicateLinks { get; set; }
        public GoObject GoObject => this;
        public IGoNode Node => ParentNode;
        public IEnumerable<IGoLink> Links => myLinks ??= new List<IGoLink>();
        public int LinksCount => Links.Count();
        public GoNodeLinkEnumerator SourceLinks => new GoNodeLinkEnumerator(Links.Where(l => l.ToPort == this));
        public GoNodeLinkEnumerator DestinationLinks => new GoNodeLinkEnumerator(Links.Where(l => l.FromPort == this));
        public int SourceLinksCount => SourceLinks.Count;
        public int DestinationLinksCount => DestinationLinks.Count;
        internal void AddLink(IGoLink l) { if (!Links.Contains(l)) myLinks.Add(l); }
        internal void RemoveLink(IGoLink l) => myLinks?.Remove(l);

        /// <summary>Whether a new link from this port to <paramref name="to"/> is allowed.</summary>
        public virtual bool CanLinkTo(GoPort to)
        {
            if (to == null || !IsValidFrom || !to.IsValidTo) return false;
            if (!IsValidSelfNode && ParentNode != null && ParentNode == to.ParentNode) return false;
            if (!IsValidDuplicateLinks && DestinationLinks.Any(l => l.ToPort == to)) return false;
            return true;
        }
        GoObject Outline => PortObject != null && PortObject.Layer != null ? PortObject : this;
        PointF EndPoint(int spot, IGoLink link, bool from)
        {
            if (spot != NoSpot) return Outline.GetSpotLocation(spot);
            var other = (from ? link.ToPort : link.FromPort)?.GoObject;
            var target = other != null ? other.Center : Outline.Center;
            return GoLink.BoundaryPoint(Outline, target);
        }
        public virtual PointF GetFromLinkPoint(IGoLink link) => EndPoint(FromSpot, link, true);
        public virtual PointF GetToLinkPoint(IGoLink link) => EndPoint(ToSpot, link, false);
        /// <summary>Direction in degrees in which a link leaves the spot (0 = right, 90 = down).</summary>
        public virtual float GetLinkDir(int spot)
        {
            var f = SpotFraction(spot);
            if (spot == NoSpot || spot == Middle) return 0;
            return (float)(Math.Atan2(f.Y - 0.5, f.X - 0.5) * 180 / Math.PI + 360) % 360;
        }
        public GoObject FindCommonParent(GoObject a, GoObject b) => GoObject.FindCommonParent(a, b);
        protected override void OnBoundsChanged(RectangleF old) { foreach (var l in Links.ToList()) (l as GoLink)?.CalculateStroke(); }
        public override void Paint(Graphics g, GoView view) { if (Style != GoPortStyle.None && Style != GoPortStyle.Object) base.Paint(g, view); }
        public override GraphicsPath MakePath()
        {
            var p = new GraphicsPath();
            // Triangle, Diamond, Plus, Times and PlusTimes are all drawn as a rectangle here,
            // whereas the library draws each of those port shapes.
            if (Style == GoPortStyle.Ellipse) p.AddEllipse(Bounds); else p.AddRectangle(Bounds);
            return p;
        }
        public override GoObject CopyObject(Dictionary<GoObject, GoObject> env)
        {
            var c = (GoPort)base.CopyObject(env); c.myLinks = new List<IGoLink>(); c.PortObject = PortObject != null && env.TryGetValue(PortObject, out var po) ? po : PortObject; return c;
        }
    }

    public enum GoStrokeStyle { Line, Bezier, RoundedLine, RoundedLineWithJumpOvers, RoundedLineWithJumpGaps, LineWithJumpOvers, LineWithJumpGaps }
    public enum GoLinkAdjustingStyle { Calculate, Scale, Stretch, End }

    /// <summary>A line from one port to another: straight, orthogonal or curved, with arrowheads.</summary>
    [Serializable]
    public class GoLink : GoShape, IGoLink, IGoIdentifiablePart
    {
        IGoPort myFrom, myTo;
        List<PointF> myPoints = new List<PointF>();
        public GoLink() { BrushColor = Color.Black; Resizable = false; }
        public int PartID { get; set; } = -1;
        public int UserFlags { get; set; }
        public object UserObject { get; set; }
        public GoObject GoObject => this;
        public IGoPort FromPort { get => myFrom; set { (myFrom as GoPort)?.RemoveLink(this); myFrom = value; (value as GoPort)?.AddLink(this); CalculateStroke(); } }
        public IGoPort ToPort { get => myTo; set { (myTo as GoPort)?.RemoveLink(this); myTo = value; (value as GoPort)?.AddLink(this); CalculateStroke(); } }
        public IGoNode FromNode => myFrom?.Node;
        public IGoNode ToNode => myTo?.Node;
        public GoPort RealFromPort => myFrom as GoPort;
        public GoPort RealToPort => myTo as GoPort;
        public GoStrokeStyle Style { get; set; } = GoStrokeStyle.Line;
        public bool Orthogonal { get; set; }
        public float Curviness { get; set; } = 10;
        public bool ToArrow { get; set; }
        public bool FromArrow { get; set; }
        public float ToArrowLength { get; set; } = 10;
        public float ToArrowWidth { get; set; } = 8;
        public bool ToArrowFilled { get; set; } = true;
        public bool Relinkable { get; set; } = true;
        /// <summary>
        /// Stored but never read: the route is always recomputed from the port points, whereas the
        /// library's Scale, Stretch and End styles keep and adjust the existing route.
        /// </summary>
        public GoLinkAdjustingStyle AdjustingStyle { get; set; }
        /// <summary>
        /// Stored but never read: routes here pass straight through other nodes, whereas the
        /// library reroutes links around nodes when this is set.
        /// </summary>
        public bool AvoidsNodes { get; set; }

        public int PointsCount => myPoints.Count;
        public PointF GetPoint(int i) => myPoints[i];
        public void SetPoint(int i, PointF p) { myPoints[i] = p; FitBounds(); }
        public void SetPoints(PointF[] pts) { myPoints = pts?.ToList() ?? new List<PointF>(); FitBounds(); }
        public PointF[] CopyPointsArray() => myPoints.ToArray();
        public void ClearPoints() { myPoints.Clear(); FitBounds(); }
        public void AddPoint(PointF p) { myPoints.Add(p); FitBounds(); }

        /// <summary>Recomputes the route from the ports' link points.</summary>
        public virtual void CalculateStroke()
        {
            var fp = myFrom as GoPort; var tp = myTo as GoPort;
            if (fp == null || tp == null) { InvalidateViews(); return; }
            var a = fp.GetFromLinkPoint(this); var b = tp.GetToLinkPoint(this);
            var pts = new List<PointF> { a };
            if (Orthogonal)
            {
                // An orthogonal route here is always a three-segment bend at the midpoint, and
                // EndSegmentLength is ignored, whereas the library starts and ends the route with
                // segments of that length.
                var da = fp.FromSpot == NoSpot ? (Math.Abs(b.X - a.X) >= Math.Abs(b.Y - a.Y) ? 0f : 90f) : fp.GetLinkDir(fp.FromSpot);
                if (da % 180 == 0) { var mx = (a.X + b.X) / 2; pts.Add(new PointF(mx, a.Y)); pts.Add(new PointF(mx, b.Y)); }
                else { var my = (a.Y + b.Y) / 2; pts.Add(new PointF(a.X, my)); pts.Add(new PointF(b.X, my)); }
            }
            pts.Add(b);
            myPoints = pts;
            FitBounds();
            LayoutLabels();
        }
        protected virtual void LayoutLabels() { }
        void FitBounds()
        {
            if (myPoints.Count == 0) return;
            float x0 = myPoints.Min(p => p.X), y0 = myPoints.Min(p => p.Y);
            var r = new RectangleF(x0, y0, myPoints.Max(p => p.X) - x0, myPoints.Max(p => p.Y) - y0);
            SetBoundsQuietly(RectangleF.Inflate(r, 1, 1));
            InvalidateViews();
        }
        /// <summary>Moving a link on its own (with the selection) shifts its points.</summary>
        protected override void OnBoundsChanged(RectangleF old)
        {
            float dx = Bounds.X - old.X, dy = Bounds.Y - old.Y;
            myPoints = myPoints.Select(p => new PointF(p.X + dx, p.Y + dy)).ToList();
            LayoutLabels();
        }
        /// <summary>The middle of the route.</summary>
        public PointF MidPoint
        {
            get
            {
                if (myPoints.Count == 0) return Center;
                if (Style == GoStrokeStyle.Bezier && myPoints.Count == 2) { var c = BezierControls(); return Bez(myPoints[0], c.Item1, c.Item2, myPoints[1], 0.5f); }
                float total = 0; for (int i = 1; i < myPoints.Count; i++) total += Dist(myPoints[i - 1], myPoints[i]);
                float half = total / 2;
                for (int i = 1; i < myPoints.Count; i++)
                {
                    var d = Dist(myPoints[i - 1], myPoints[i]);
                    if (d >= half && d > 0) return Lerp(myPoints[i - 1], myPoints[i], half / d);
                    half -= d;
                }
                return myPoints[0];
            }
        }
        static float Dist(PointF a, PointF b) => (float)Math.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y));
        static PointF Lerp(PointF a, PointF b, float t) => new PointF(a.X + (b.X - a.X) * t, a.Y + (b.Y - a.Y) * t);
        static PointF Bez(PointF a, PointF b, PointF c, PointF d, float t) => Lerp(Lerp(Lerp(a, b, t), Lerp(b, c, t), t), Lerp(Lerp(b, c, t), Lerp(c, d, t), t), t);
        Tuple<PointF, PointF> BezierControls()
        {
            PointF a = myPoints[0], b = myPoints[myPoints.Count - 1];
            float dx = b.X - a.X, dy = b.Y - a.Y, len = Math.Max(1, Dist(a, b));
            float ox = -dy / len * Curviness, oy = dx / len * Curviness;
            return Tuple.Create(new PointF(a.X + dx / 3 + ox, a.Y + dy / 3 + oy), new PointF(a.X + 2 * dx / 3 + ox, a.Y + 2 * dy / 3 + oy));
        }
        /// <summary>Where the line from obj's centre toward target leaves obj's bounds.</summary>
        public static PointF BoundaryPoint(GoObject obj, PointF target)
        {
            var r = obj.Bounds; var c = obj.Center;
            float dx = target.X - c.X, dy = target.Y - c.Y;
            if (dx == 0 && dy == 0) return c;
            if (obj is GoShape s && !(s is GoPort) && s.GetType() != typeof(GoRectangle) || obj is GoPort p && p.PortObject is GoEllipse)
            {   // ellipse-like: intersect the inscribed ellipse
                double a = r.Width / 2, b = r.Height / 2, t = 1 / Math.Sqrt(dx * dx / (a * a) + dy * dy / (b * b));
                if (obj is GoEllipse || obj is GoDrawing d && (d.Figure == GoFigure.Ellipse)) return new PointF((float)(c.X + dx * t), (float)(c.Y + dy * t));
            }
            // Every shape that is not an exact ellipse meets the line at its bounding rectangle
            // here, whereas the library intersects the shape's actual outline.
            var k = Math.Min(dx == 0 ? float.MaxValue : r.Width / 2 / Math.Abs(dx), dy == 0 ? float.MaxValue : r.Height / 2 / Math.Abs(dy));
            return new PointF(c.X + dx * k, c.Y + dy * k);
        }

        GraphicsPath StrokePath()
        {
            var path = new GraphicsPath();
            if (myPoints.Count < 2) return path;
            // Only a two-point Bezier is curved here; rounded and jump-over or jump-gap styles,
            // and Beziers with more points, are drawn as straight polylines, whereas the library
            // rounds corners and draws the jumps.
            if (Style == GoStrokeStyle.Bezier && myPoints.Count == 2) { var c = BezierControls(); path.AddBezier(myPoints[0], c.Item1, c.Item2, myPoints[1]); }
            else path.AddLines(myPoints.ToArray());
            return path;
        }
        public override void Paint(Graphics g, GoView view)
        {
            if (myPoints.Count < 2) return;
            var pen = Pen ?? new Pen(Color.Black);
            using (var path = StrokePath()) g.DrawPath(pen, path);
            if (ToArrow) PaintArrow(g, pen, EndTangentFrom(false), myPoints[myPoints.Count - 1]);
            // The from-end arrowhead reuses the to-end length, width and fill here, whereas the
            // library sizes the from-end arrowhead through its own FromArrow settings.
            if (FromArrow) PaintArrow(g, pen, EndTangentFrom(true), myPoints[0]);
        }
        PointF EndTangentFrom(bool atStart)
        {
            if (Style == GoStrokeStyle.Bezier && myPoints.Count == 2) { var c = BezierControls(); return atStart ? c.Item1 : c.Item2; }
            return atStart ? myPoints[1] : myPoints[myPoints.Count - 2];
        }
        void PaintArrow(Graphics g, Pen pen, PointF from, PointF tip)
        {
            float dx = tip.X - from.X, dy = tip.Y - from.Y, len = Dist(from, tip);
            if (len == 0) return;
            dx /= len; dy /= len;
            float l = ToArrowLength + pen.Width, w = ToArrowWidth / 2 + pen.Width / 2;
            var pts = new[] { tip, new PointF(tip.X - dx * l - dy * w, tip.Y - dy * l + dx * w), new PointF(tip.X - dx * l + dy * w, tip.Y - dy * l - dx * w) };
            using (var b = new SolidBrush(pen.Color)) if (ToArrowFilled) g.FillPolygon(b, pts); else g.DrawPolygon(pen, pts);
        }
        public override bool ContainsPoint(PointF p)
        {
            using (var path = StrokePath()) using (var pen = new Pen(Color.Black, Math.Max(PenWidth, 1) + 6)) return myPoints.Count > 1 && path.IsOutlineVisible(p, pen);
        }
        public override GoObject CopyObject(Dictionary<GoObject, GoObject> env)
        {
            if (env.TryGetValue(this, out var done)) return done;
            var c = (GoLink)base.CopyObject(env);
            c.myPoints = myPoints.ToList();
            c.myFrom = null; c.myTo = null;
            c.FromPort = (myFrom?.GoObject is GoObject f && env.TryGetValue(f, out var cf) ? cf : null) as IGoPort;
            c.ToPort = (myTo?.GoObject is GoObject t && env.TryGetValue(t, out var ct) ? ct : null) as IGoPort;
            return c;
        }
        /// <summary>Detaches the link from its ports (when it leaves the document).</summary>
        public void Unlink() { (myFrom as GoPort)?.RemoveLink(this); (myTo as GoPort)?.RemoveLink(this); }
        internal void Relink() { (myFrom as GoPort)?.AddLink(this); (myTo as GoPort)?.AddLink(this); }
    }

    /// <summary>A link with a label object kept at the middle of its route.</summary>
    [Serializable]
    public class GoLabeledLink : GoLink
    {
        GoObject myMid;
        public GoObject MidLabel
        {
            get => myMid;
            set { if (myMid != null) myMid.Owner = null; myMid = value; if (value != null) value.Owner = this; LayoutLabels(); InvalidateViews(); }
        }
        public bool MidLabelCentered { get; set; } = true;
        /// <summary>
        /// MidLabelCentered is ignored, so the label is always centred on the route, whereas the
        /// library places an uncentred label beside the line.
        /// </summary>
        protected override void LayoutLabels() { if (myMid != null && PointsCount > 1) myMid.Center = MidPoint; }
        public override void Paint(Graphics g, GoView view) { base.Paint(g, view); if (myMid != null && myMid.Visible) myMid.Paint(g, view); }
        public override GoObject Pick(PointF p, bool selectableOnly)
        {
            var hit = myMid?.Pick(p, selectableOnly);
            return hit ?? base.Pick(p, selectableOnly);
        }
        public override GoObject CopyObject(Dictionary<GoObject, GoObject> env)
        {
            if (env.TryGetValue(this, out var done)) return done;
            var c = (GoLabeledLink)base.CopyObject(env);
            c.myMid = null;
            if (myMid != null) c.MidLabel = myMid.CopyObject(env);
            return c;
        }
    }

    /// <summary>A small +/- box that expands or collapses the IGoCollapsible group holding it.</summary>
    [Serializable]
    public class GoCollapsibleHandle : GoRectangle
    {
        public GoCollapsibleHandle() { Size = new SizeF(10, 10); Selectable = false; BrushColor = Color.White; }
        public IGoCollapsible FindCollapsible() { for (var o = Owner; o != null; o = o.Owner) if (o is IGoCollapsible c) return c; return null; }
        /// <summary>
        /// A click neither expands nor collapses anything here, and only the minus bar is drawn,
        /// whereas the library toggles the collapsible group and shows a plus sign when it is
        /// collapsed.
        /// </summary>
        public override bool OnSingleClick(GoInputEventArgs evt, GoView view) => false;
        public override void Paint(Graphics g, GoView view)
        {
            base.Paint(g, view);
            var c = Center;
            g.DrawLine(Pens.Black, Left + 2, c.Y, Right - 2, c.Y);
        }
    }
}
