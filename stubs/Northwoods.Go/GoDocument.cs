// Stand-in for Northwoods.Go's GoDocument and GoLayer: the document's objects in layers (links
// beneath nodes), part ids, change notification and the views that show it.
// Written from this program's callers; own code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Northwoods.Go
{
    /// <summary>
    /// Objects live in ordered layers, with the links layer beneath the default one. Adding an
    /// object to a layer takes it out of its previous layer or group, assigns part ids and raises
    /// Changed. Removing an object drops it from every view's selection and detaches its links, or,
    /// for a group, removes the links on its ports.
    /// </summary>
    [Serializable]
    public class GoLayer : IEnumerable<GoObject>
    {
        readonly List<GoObject> myObjects = new List<GoObject>();
        internal GoLayer(GoDocument doc, string id) { Document = doc; Identifier = id; }
        public GoDocument Document { get; }
        public object Identifier { get; set; }
        public GoView View => Document?.Views.FirstOrDefault();
        public bool Visible { get; set; } = true;
        public bool AllowSelect { get; set; } = true;
        public int Count => myObjects.Count;
        public IEnumerator<GoObject> GetEnumerator() => myObjects.ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public void Add(GoObject obj)
        {
            if (obj == null || obj.OwnerLayer == this) return;
            obj.OwnerLayer?.Remove(obj);
            (obj.Owner as GoGroup)?.Remove(obj);
            myObjects.Add(obj);
            obj.OwnerLayer = this;
            (obj as GoLink)?.Relink();
            Document.OnAdded(obj);
            obj.LayerChanged(null, this, obj);
        }
        public bool Remove(GoObject obj)
        {
            if (!myObjects.Remove(obj)) return false;
            obj.OwnerLayer = null;
            foreach (var v in Document.Views) v.Selection.Remove(obj);
            obj.LayerChanged(this, null, obj);
            Document.OnRemoved(obj);
            return true;
        }
        internal void Clear() { foreach (var o in myObjects.ToList()) Remove(o); }
        internal void BringToFront(GoObject o) { if (myObjects.Remove(o)) myObjects.Add(o); }
    }

    /// <summary>The objects a view shows: enumerates the top-level objects of all layers, bottom to top.</summary>
    [Serializable]
    public class GoDocument : IGoCollection
    {
        [NonSerialized] internal readonly List<GoView> Views = new List<GoView>();
        readonly List<GoLayer> myLayers = new List<GoLayer>();
        int myNextPartID = 1;
        public GoDocument()
        {
            LinksLayer = new GoLayer(this, "links"); DefaultLayer = new GoLayer(this, "default");
            myLayers.Add(LinksLayer); myLayers.Add(DefaultLayer);
        }
        public GoLayer DefaultLayer { get; }
        public GoLayer LinksLayer { get; set; }
        public IEnumerable<GoLayer> Layers => myLayers;
        public GoLayer CreateNewLayerAfter(GoLayer after)
        {
            var l = new GoLayer(this, null);
            myLayers.Insert(after == null ? myLayers.Count : myLayers.IndexOf(after) + 1, l);
            return l;
        }
        public string Name { get; set; }
        public bool IsModified { get; set; }
        public bool MaintainsPartID { get; set; } = true;
        public RectangleF Bounds { get; set; }
        public SizeF Size { get => Bounds.Size; set => Bounds = new RectangleF(Bounds.Location, value); }
        public PointF TopLeft { get => Bounds.Location; set => Bounds = new RectangleF(value, Bounds.Size); }
        public event EventHandler<GoChangedEventArgs> Changed;

        public IEnumerator<GoObject> GetEnumerator() => myLayers.SelectMany(l => l).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public int Count => myLayers.Sum(l => l.Count);
        public bool IsEmpty => Count == 0;

        public virtual void Add(GoObject obj) => (obj is IGoLink ? LinksLayer : DefaultLayer).Add(obj);
        public virtual bool Remove(GoObject obj) => obj?.OwnerLayer != null && obj.OwnerLayer.Document == this && obj.OwnerLayer.Remove(obj);
        public bool Contains(GoObject obj) => obj?.Layer?.Document == this;
        public void Clear() { foreach (var l in myLayers) l.Clear(); }
        public IGoIdentifiablePart FindPart(int id)
            => AllObjects().OfType<IGoIdentifiablePart>().FirstOrDefault(p => p.PartID == id);
        IEnumerable<GoObject> AllObjects()
        {
            IEnumerable<GoObject> Walk(GoObject o)
            {
                yield return o;
                if (o is GoGroup g) foreach (var c in g.SelectMany(Walk)) yield return c;
                if (o is GoLabeledLink ll && ll.MidLabel != null) foreach (var c in Walk(ll.MidLabel)) yield return c;
            }
            return this.SelectMany(Walk);
        }
        internal void OnAdded(GoObject obj)
        {
            if (MaintainsPartID) foreach (var p in Walk(obj)) if (p.PartID < 0 || AllObjects().OfType<IGoIdentifiablePart>().Count(q => q.PartID == p.PartID) > 1) p.PartID = myNextPartID++;
                else myNextPartID = Math.Max(myNextPartID, p.PartID + 1);
            IsModified = true;
            RaiseChanged(new GoChangedEventArgs(obj, 901, 0, null, GoObject.NullRect, 0, obj, obj.Bounds));
        }
        static IEnumerable<IGoIdentifiablePart> Walk(GoObject o)
        {
            if (o is IGoIdentifiablePart p) yield return p;
            if (o is GoGroup g) foreach (var c in g.SelectMany(Walk)) yield return c;
            if (o is GoLabeledLink ll && ll.MidLabel != null) foreach (var c in Walk(ll.MidLabel)) yield return c;
        }
        internal void OnRemoved(GoObject obj)
        {
            if (obj is GoLink l) l.Unlink();
            if (obj is GoGroup g) foreach (var port in g.OfType<GoPort>()) foreach (var lk in port.Links.ToList()) Remove(lk.GoObject);
            IsModified = true;
            RaiseChanged(new GoChangedEventArgs(obj, 902, 0, obj, obj.Bounds, 0, null, GoObject.NullRect));
        }
        internal void RaiseChanged(GoChangedEventArgs e)
        {
            if (e.SubHint == GoObject.ChangedBounds || e.SubHint == GoObject.ChangedVisible) IsModified = true;
            Changed?.Invoke(this, e);
            InvalidateViews();
        }
        public void InvalidateViews() { foreach (var v in Views) v.Invalidate(); }
        public RectangleF ComputeBounds()
        {
            var objs = this.Where(o => o.CanView()).ToList();
            if (objs.Count == 0) return RectangleF.Empty;
            var r = objs[0].Bounds;
            foreach (var o in objs.Skip(1)) r = RectangleF.Union(r, o.Bounds);
            return r;
        }
        /// <summary>
        /// Transactions do nothing here and always report success, so no change is recorded for
        /// undo, unlike the library, which records changes when the document has an undo manager.
        /// </summary>
        public bool StartTransaction() => true;
        public bool FinishTransaction(string name) => true;
        public bool AbortTransaction() => true;
    }
}
