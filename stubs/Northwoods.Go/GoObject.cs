// Stand-in for Northwoods.Go's object model: GoObject (bounds, spots, flags, change hooks),
// GoGroup, the collections (GoCollection, IGoCollection) and the change event args.
// Written from this program's callers; own code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Northwoods.Go
{
    [Serializable]
    public class GoObject
    {
        // Spots: a place on an object's bounds. Each names its fractions across and down.
        public const int NoSpot = 0, Middle = 1, MiddleCenter = 1, TopLeft = 2, TopRight = 4, BottomRight = 8, BottomLeft = 16,
            MiddleTop = 32, TopCenter = 32, MiddleRight = 64, RightCenter = 64, MiddleBottom = 128, BottomCenter = 128,
            MiddleLeft = 256, LeftCenter = 256;
        public const int ChangedBounds = 1001, ChangedVisible = 1003;
        public static readonly RectangleF NullRect = new RectangleF();

        RectangleF myBounds = new RectangleF(0, 0, 10, 10);
        bool myVisible = true;
        [NonSerialized] internal GoObject Owner;
        [NonSerialized] internal GoLayer OwnerLayer;
        List<GoObject> myObservers;

        /// <summary>
        /// These flags are plain stored values in this stub, so setting one raises no Changed
        /// notification and nothing is recorded for undo, unlike GoDiagram, whose flag setters
        /// report each change through Changed.
        /// </summary>
        public bool Selectable { get; set; } = true;
        public bool Movable { get; set; } = true;
        public bool Resizable { get; set; } = true;
        public bool Reshapable { get; set; } = true;
        public bool Deletable { get; set; } = true;
        public bool Copyable { get; set; } = true;
        public bool Editable { get; set; } = true;
        public bool Printable { get; set; } = true;
        public bool AutoRescales { get; set; } = true;
        public bool ResizesRealtime { get; set; }
        public bool Shadowed { get; set; }
        public bool Initializing { get; set; }

        public virtual RectangleF Bounds
        {
            get => myBounds;
            set
            {
                if (myBounds == value) return;
                var old = myBounds;
                myBounds = value;
                OnBoundsChanged(old);
                Changed(ChangedBounds, 0, null, old, 0, null, value);
                (Owner as GoGroup)?.OnChildBoundsChanged(this, old);
            }
        }
        /// <summary>Sets the bounds without telling children or parent (used by groups).</summary>
        protected internal void SetBoundsQuietly(RectangleF r) => myBounds = r;
        protected virtual void OnBoundsChanged(RectangleF old) { }

        public PointF Position { get => Bounds.Location; set => Bounds = new RectangleF(value, Bounds.Size); }
        public virtual PointF Location { get => Position; set => Position = value; }
        public SizeF Size { get => Bounds.Size; set => Bounds = new RectangleF(Bounds.Location, value); }
        public float Width { get => Bounds.Width; set => Size = new SizeF(value, Height); }
        public float Height { get => Bounds.Height; set => Size = new SizeF(Width, value); }
        public float Left => Bounds.Left;
        public float Top => Bounds.Top;
        public float Right => Bounds.Right;
        public float Bottom => Bounds.Bottom;
        public PointF Center
        {
            get => new PointF(Bounds.X + Bounds.Width / 2, Bounds.Y + Bounds.Height / 2);
            set => Position = new PointF(value.X - Width / 2, value.Y - Height / 2);
        }
        public void SetSizeKeepingLocation(SizeF s) { var loc = Location; Size = s; Location = loc; }

        public static PointF SpotFraction(int spot)
        {
            switch (spot)
            {
                case TopLeft: return new PointF(0, 0);
                case TopRight: return new PointF(1, 0);
                case BottomRight: return new PointF(1, 1);
                case BottomLeft: return new PointF(0, 1);
                case MiddleTop: return new PointF(0.5f, 0);
                case MiddleRight: return new PointF(1, 0.5f);
                case MiddleBottom: return new PointF(0.5f, 1);
                case MiddleLeft: return new PointF(0, 0.5f);
                default: return new PointF(0.5f, 0.5f);
            }
        }
        public static int OppositeSpot(int spot)
        {
            var f = SpotFraction(spot);
            return SpotOf(1 - f.X, 1 - f.Y);
        }
        static int SpotOf(float fx, float fy)
        {
            foreach (var s in new[] { TopLeft, TopRight, BottomRight, BottomLeft, MiddleTop, MiddleRight, MiddleBottom, MiddleLeft })
                if (SpotFraction(s) == new PointF(fx, fy)) return s;
            return Middle;
        }
        public virtual PointF GetSpotLocation(int spot)
        {
            var f = SpotFraction(spot);
            return new PointF(Bounds.X + f.X * Bounds.Width, Bounds.Y + f.Y * Bounds.Height);
        }
        public void SetSpotLocation(int spot, PointF p)
        {
            var f = SpotFraction(spot);
            Position = new PointF(p.X - f.X * Width, p.Y - f.Y * Height);
        }
        public void SetSpotLocation(int spot, float x, float y) => SetSpotLocation(spot, new PointF(x, y));
        public void SetSpotLocation(int spot, GoObject other, int otherSpot) => SetSpotLocation(spot, other.GetSpotLocation(otherSpot));
        public void SetSpotLocation(int spot, GoObject other, int otherSpot, float dx, float dy)
        {
            var p = other.GetSpotLocation(otherSpot);
            SetSpotLocation(spot, new PointF(p.X + dx, p.Y + dy));
        }

        public virtual bool Visible
        {
            get => myVisible;
            set { if (myVisible == value) return; myVisible = value; Changed(ChangedVisible, 0, !value, NullRect, 0, value, NullRect); }
        }
        public bool CanView() => Visible && (Owner == null ? OwnerLayer == null || OwnerLayer.Visible : Owner.CanView());
        public bool CanSelect() => Selectable && Visible;

        public GoGroup Parent => Owner as GoGroup;
        public GoObject TopLevelObject => Owner == null ? this : Owner.TopLevelObject;
        public bool IsTopLevel => Owner == null;
        public GoNode ParentNode
        {
            get { GoNode n = null; for (var o = this; o != null; o = o.Owner) if (o is GoNode g) n = g; return n; }
        }
        public GoLayer Layer => TopLevelObject.OwnerLayer;
        public GoDocument Document => Layer?.Document;
        public GoView View => Layer?.View;
        public bool IsChildOf(GoObject o) { for (var p = Owner; p != null; p = p.Owner) if (p == o) return true; return false; }
        public static GoObject FindCommonParent(GoObject a, GoObject b)
        {
            for (var p = a?.Owner; p != null; p = p.Owner) if (b != null && b.IsChildOf(p)) return p;
            return null;
        }

        /// <summary>The object whose bounds get the selection handles.</summary>
        public virtual GoObject SelectionObject => this;
        public virtual bool ContainsPoint(PointF p) => RectangleF.Inflate(Bounds, 0.5f, 0.5f).Contains(p);
        /// <summary>The deepest visible object at p (this one for plain objects).</summary>
        public virtual GoObject Pick(PointF p, bool selectableOnly)
            => CanView() && ContainsPoint(p) && (!selectableOnly || CanSelect()) ? this : null;

        public virtual void Paint(Graphics g, GoView view) { }
        public virtual string GetCursorName(GoView view) => Movable && Selectable ? "move" : null;
        public virtual string GetToolTip(GoView view) => null;
        public virtual bool OnSingleClick(GoInputEventArgs evt, GoView view) => false;
        public virtual bool OnDoubleClick(GoInputEventArgs evt, GoView view) => false;
        public virtual void OnGotSelection(GoSelection sel) { }
        public virtual void OnLostSelection(GoSelection sel) { }
        protected virtual void OnLayerChanged(GoLayer oldlayer, GoLayer newlayer, GoObject mainObj) { }
        internal void LayerChanged(GoLayer oldl, GoLayer newl, GoObject main)
        {
            OnLayerChanged(oldl, newl, main);
            if (this is GoGroup g) foreach (var c in g.ToList()) c.LayerChanged(oldl, newl, main);
        }

        /// <summary>Raised change: tells observers, the document and its views.</summary>
        public virtual void Changed(int subhint, int oldI, object oldVal, RectangleF oldRect, int newI, object newVal, RectangleF newRect)
        {
            if (Initializing) return;
            if (myObservers != null)
                foreach (var o in myObservers.ToList()) o.OnObservedChanged(this, subhint, oldI, oldVal, oldRect, newI, newVal, newRect);
            var doc = Document;
            if (doc != null) doc.RaiseChanged(new GoChangedEventArgs(this, subhint, oldI, oldVal, oldRect, newI, newVal, newRect));
        }
        /// <summary>
        /// Undo and redo here restore only bounds and visibility and ignore every other sub-hint,
        /// whereas GoDiagram's ChangeValue handles each property change it reports.
        /// </summary>
        public virtual void ChangeValue(GoChangedEventArgs e, bool undo)
        {
            switch (e.SubHint)
            {
                case ChangedBounds: Bounds = e.GetRect(undo); break;
                case ChangedVisible: Visible = (bool)e.GetValue(undo); break;
            }
        }
        public void AddObserver(GoObject obj) { (myObservers ??= new List<GoObject>()).Remove(obj); myObservers.Add(obj); }
        public void RemoveObserver(GoObject obj) => myObservers?.Remove(obj);
        public IEnumerable<GoObject> Observers => myObservers ?? Enumerable.Empty<GoObject>();
        protected virtual void OnObservedChanged(GoObject observed, int subhint, int oldI, object oldVal, RectangleF oldRect, int newI, object newVal, RectangleF newRect) { }

        public void InvalidateViews() => Document?.InvalidateViews();

        /// <summary>Copies this object; env maps originals to their copies (ports for links).</summary>
        public virtual GoObject CopyObject(Dictionary<GoObject, GoObject> env)
        {
            if (env.TryGetValue(this, out var done)) return done;
            var c = (GoObject)MemberwiseClone();
            c.Owner = null; c.OwnerLayer = null; c.myObservers = null;
            env[this] = c;
            return c;
        }
        public GoObject Copy() => CopyObject(new Dictionary<GoObject, GoObject>());
    }

    public class GoChangedEventArgs : EventArgs
    {
        public GoChangedEventArgs(GoObject obj, int subHint, int oldI, object oldVal, RectangleF oldRect, int newI, object newVal, RectangleF newRect)
        {
            GoObject = obj; SubHint = subHint; OldInt = oldI; OldValue = oldVal; OldRect = oldRect; NewInt = newI; NewValue = newVal; NewRect = newRect;
        }
        public GoObject GoObject { get; }
        public int SubHint { get; }
        public int OldInt { get; }
        public int NewInt { get; }
        public object OldValue { get; }
        public object NewValue { get; }
        public RectangleF OldRect { get; }
        public RectangleF NewRect { get; }
        public object GetValue(bool undo) => undo ? OldValue : NewValue;
        public RectangleF GetRect(bool undo) => undo ? OldRect : NewRect;
    }

    public interface IGoCollection : IEnumerable<GoObject>
    {
        void Add(GoObject obj);
        bool Remove(GoObject obj);
        bool Contains(GoObject obj);
        int Count { get; }
        bool IsEmpty { get; }
    }

    [Serializable]
    public class GoCollection : IGoCollection
    {
        protected readonly List<GoObject> Items = new List<GoObject>();
        public virtual void Add(GoObject obj) { if (obj != null && !Items.Contains(obj)) Items.Add(obj); }
        public void AddRange(IEnumerable<GoObject> objs) { foreach (var o in objs) Add(o); }
        public virtual bool Remove(GoObject obj) => Items.Remove(obj);
        public virtual void Clear() => Items.Clear();
        public bool Contains(GoObject obj) => Items.Contains(obj);
        public int Count => Items.Count;
        public bool IsEmpty => Items.Count == 0;
        public GoObject First => Items.FirstOrDefault();
        public GoObject[] CopyArray() => Items.ToArray();
        public IEnumerator<GoObject> GetEnumerator() => Items.ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>An object made of child objects; its bounds are the union of the children's.</summary>
    [Serializable]
    public class GoGroup : GoObject, IEnumerable<GoObject>
    {
        List<GoObject> myChildren = new List<GoObject>();
        [NonSerialized] bool myLayingOut;

        public int Count => myChildren.Count;
        public GoObject this[int i] => myChildren[i];
        public IEnumerator<GoObject> GetEnumerator() => myChildren.ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public virtual void Add(GoObject obj) => Insert(myChildren.Count, obj);
        public virtual void InsertBefore(GoObject before, GoObject obj) => Insert(before == null ? 0 : Math.Max(0, myChildren.IndexOf(before)), obj);
        public virtual void InsertAfter(GoObject after, GoObject obj) => Insert(after == null ? myChildren.Count : myChildren.IndexOf(after) + 1, obj);
        void Insert(int i, GoObject obj)
        {
            if (obj == null || myChildren.Contains(obj)) return;
            (obj.Owner as GoGroup)?.Remove(obj);
            myChildren.Insert(i, obj);
            obj.Owner = this;
            if (Layer != null) obj.LayerChanged(null, Layer, obj);
            UpdateBounds(obj);
        }
        public virtual bool Remove(GoObject obj)
        {
            if (!myChildren.Remove(obj)) return false;
            obj.Owner = null;
            if (Layer != null) obj.LayerChanged(Layer, null, obj);
            UpdateBounds(null);
            return true;
        }

        internal void OnChildBoundsChanged(GoObject child, RectangleF old) { if (!myLayingOut) UpdateBounds(child); }
        void UpdateBounds(GoObject child)
        {
            if (!Initializing && !myLayingOut)
            {
                myLayingOut = true;
                try { LayoutChildren(child); } finally { myLayingOut = false; }
            }
            var r = ComputeBounds();
            if (r != Bounds)
            {
                var old = Bounds;
                SetBoundsQuietly(r);
                Changed(ChangedBounds, 0, null, old, 0, null, r);
                (Owner as GoGroup)?.OnChildBoundsChanged(this, old);
            }
            InvalidateViews();
        }
        protected virtual RectangleF ComputeBounds()
        {
            var vis = myChildren.Where(c => c.Visible).ToList();
            if (vis.Count == 0) return Bounds;
            var r = vis[0].Bounds;
            foreach (var c in vis.Skip(1)) r = RectangleF.Union(r, c.Bounds);
            return r;
        }

        /// <summary>Moving a group moves its children; resizing rescales those that AutoRescale.</summary>
        protected override void OnBoundsChanged(RectangleF old)
        {
            var now = Bounds;
            myLayingOut = true;
            try
            {
                foreach (var c in myChildren)
                {
                    var b = c.Bounds;
                    if (now.Size == old.Size || !c.AutoRescales || old.Width <= 0 || old.Height <= 0)
                        c.Bounds = new RectangleF(b.X + now.X - old.X, b.Y + now.Y - old.Y, b.Width, b.Height);
                    else
                    {
                        float sx = now.Width / old.Width, sy = now.Height / old.Height;
                        c.Bounds = new RectangleF(now.X + (b.X - old.X) * sx, now.Y + (b.Y - old.Y) * sy, b.Width * sx, b.Height * sy);
                    }
                }
                if (now.Size != old.Size && !Initializing) LayoutChildren(null);
            }
            finally { myLayingOut = false; }
            SetBoundsQuietly(now.Size != old.Size ? ComputeBounds() : now);
            InvalidateViews();
        }

        /// <summary>Places the children after one of them (or, with null, the group) changed.</summary>
        public virtual void LayoutChildren(GoObject childchanged) { }

        public override void Paint(Graphics g, GoView view)
        {
            foreach (var c in myChildren) if (c.Visible) c.Paint(g, view);
        }
        public override bool ContainsPoint(PointF p) => myChildren.Any(c => c.Visible && c.ContainsPoint(p));
        public override GoObject Pick(PointF p, bool selectableOnly)
        {
            if (!CanView()) return null;
            for (int i = myChildren.Count - 1; i >= 0; i--)
            {
                var hit = myChildren[i].Pick(p, false);
                if (hit == null) continue;
                if (!selectableOnly) return hit;
                for (var o = hit; o != null && o != Owner; o = o.Owner) if (o.CanSelect()) return o;
                return null;
            }
            return null;
        }
        public override GoObject CopyObject(Dictionary<GoObject, GoObject> env)
        {
            if (env.TryGetValue(this, out var done)) return done;
            var c = (GoGroup)base.CopyObject(env);
            c.myChildren = new List<GoObject>();
            foreach (var ch in myChildren) { var cc = ch.CopyObject(env); cc.Owner = c; c.myChildren.Add(cc); }
            return c;
        }
        /// <summary>The copy of a child reference, for subclasses that keep fields pointing at children.</summary>
        protected static T Remap<T>(Dictionary<GoObject, GoObject> env, T obj) where T : GoObject
            => obj != null && env.TryGetValue(obj, out var c) ? (T)c : null;
    }
}
