// Stand-in for Northwoods.Go's mouse tools and palette: IGoTool, GoTool, GoToolManager (clicks,
// context clicks, choosing a mouse-down tool), GoToolDragging (move with grid snapping, drag out to
// another view), GoToolResizing, GoToolRubberBanding, GoToolLinkingNew, and GoPalette (a view of
// items laid out in a grid, dragged into diagrams). Written from this program's callers; own code.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Northwoods.Go
{
    public interface IGoTool
    {
        GoView View { get; set; }
        bool CanStart();
        void Start();
        void Stop();
        void DoMouseDown();
        void DoMouseMove();
        void DoMouseUp();
        void Paint(Graphics g);
    }

    public abstract class GoTool : IGoTool
    {
        protected GoTool(GoView view) { View = view; }
        public GoView View { get; set; }
        public GoSelection Selection => View.Selection;
        public GoInputEventArgs FirstInput => View.FirstInput;
        public GoInputEventArgs LastInput => View.LastInput;
        public GoObject CurrentObject { get; set; }
        public virtual bool CanStart() => true;
        public virtual void Start() { }
        public virtual void Stop() { }
        public virtual void DoMouseDown() { }
        public virtual void DoMouseMove() { }
        public virtual void DoMouseUp() { StopTool(); }
        public virtual void Paint(Graphics g) { }
        public void StopTool() { if (View.Tool == this) View.Tool = null; }
        protected bool PastDragThreshold => Math.Abs(LastInput.ViewPoint.X - FirstInput.ViewPoint.X) > 3 || Math.Abs(LastInput.ViewPoint.Y - FirstInput.ViewPoint.Y) > 3;
        /// <summary>Changes the selection for a click on obj (Control toggles, Shift adds).</summary>
        public void DoSelect(GoInputEventArgs evt)
        {
            var obj = View.PickObject(true, false, evt.DocPoint, true);
            if (obj == null) { if (!evt.Control && !evt.Shift) Selection.Clear(); return; }
            if (evt.Control) Selection.Toggle(obj); else if (evt.Shift) Selection.Add(obj); else if (!Selection.Contains(obj)) Selection.Select(obj);
        }
    }

    /// <summary>The default tool: starts the first mouse-down tool that can start; handles clicks.</summary>
    public class GoToolManager : GoTool
    {
        public GoToolManager(GoView view) : base(view) { }
        public override void DoMouseDown()
        {
            if (LastInput.IsContextButton) return;
            foreach (var t in View.MouseDownTools)
                if (t.CanStart()) { View.Tool = t; t.DoMouseDown(); return; }
        }
        public override void DoMouseUp()
        {
            var evt = LastInput;
            var deepest = View.PickObject(true, false, evt.DocPoint, false);
            var obj = View.PickObject(true, false, evt.DocPoint, true);
            if (evt.IsContextButton)
            {
                if (obj != null && View.ContextClickSingleSelection && !Selection.Contains(obj)) Selection.Select(obj);
                if (obj != null) View.OnObjectContextClicked(new GoObjectEventArgs(deepest ?? obj, evt));
                else View.OnBackgroundContextClicked(evt);
            }
            else DoClick(evt, deepest, obj, false);
        }
        internal void DoClick(GoInputEventArgs evt, GoObject deepest, GoObject obj, bool wasSelected)
        {
            for (var o = deepest; o != null; o = o.Parent) if (evt.DoubleClick ? o.OnDoubleClick(evt, View) : o.OnSingleClick(evt, View)) return;
            if (obj == null) { if (evt.DoubleClick) View.OnBackgroundDoubleClicked(evt); else View.OnBackgroundSingleClicked(evt); return; }
            var text = deepest as GoText;
            if (text != null && View.AllowEdit && text.CanEdit() && (evt.DoubleClick || text.EditableWhenSelected && wasSelected)) text.DoBeginEdit(View);
            if (evt.DoubleClick) View.OnObjectDoubleClicked(new GoObjectEventArgs(deepest, evt));
            else View.OnObjectSingleClicked(new GoObjectEventArgs(deepest, evt));
        }
    }

    /// <summary>Selects on press; drags the selection (snapping to the grid) or drags it out of the view.</summary>
    public class GoToolDragging : GoTool
    {
        PointF myLast; bool myMoved, myWasSelected, myDraggingOut;
        GoObject myPressed;
        public GoToolDragging(GoView view) : base(view) { }
        public override bool CanStart() => View.AllowSelect && View.PickObject(true, false, LastInput.DocPoint, true) != null;
        public override void Start() { myMoved = false; myDraggingOut = false; myLast = LastInput.DocPoint; }
        public override void DoMouseDown()
        {
            myPressed = View.PickObject(true, false, LastInput.DocPoint, true);
            myWasSelected = myPressed != null && Selection.Contains(myPressed);
            DoSelect(LastInput);
            myLast = LastInput.DocPoint;
        }
        public virtual bool MayBeCopying() => LastInput.Control;
        public virtual bool MayBeMoving() => View.AllowMove && Selection.Any(o => o.Movable);
        public override void DoMouseMove()
        {
            if (!PastDragThreshold && !myMoved || myDraggingOut) return;
            var inside = View.ClientRectangle.Contains(LastInput.ViewPoint);
            if (!inside && View.AllowDragOut && !Selection.IsEmpty)
            {
                myDraggingOut = true;
                var coll = new GoSelection(View);
                foreach (var o in Selection.Where(o => o.Copyable)) coll.Add(o);
                DoDragDrop(coll, MayBeCopying() ? DragDropEffects.Copy : DragDropEffects.Copy | DragDropEffects.Move);
                StopTool();
                return;
            }
            // Inside the view, this stub only moves the selection, even when MayBeCopying is true.
            // GoDiagram's dragging tool copies the selection instead in that case.
            if (!MayBeMoving()) return;
            var p = LastInput.DocPoint;
            if (View.GridSnapDrag == GoViewSnapStyle.Jump && Selection.Primary != null)
            {
                var prim = Selection.Primary;
                var target = View.FindNearestGridPoint(new PointF(prim.Location.X + p.X - myLast.X, prim.Location.Y + p.Y - myLast.Y));
                var d = new SizeF(target.X - prim.Location.X, target.Y - prim.Location.Y);
                View.MoveSelection(d);
                myLast = new PointF(myLast.X + d.Width, myLast.Y + d.Height);
            }
            else { View.MoveSelection(new SizeF(p.X - myLast.X, p.Y - myLast.Y)); myLast = p; }
            myMoved = true;
        }
        public virtual void DoDragDrop(IGoCollection coll, DragDropEffects allow)
        {
            if (allow == DragDropEffects.None) return;
            View.DoDragDrop(new DataObject(typeof(GoSelection).FullName, coll), allow);
        }
        public override void DoMouseUp()
        {
            if (myMoved)
            {
                if (View.GridSnapDrag == GoViewSnapStyle.After && Selection.Primary is GoObject prim && prim.Movable)
                {
                    var t = View.FindNearestGridPoint(prim.Location);
                    View.MoveSelection(new SizeF(t.X - prim.Location.X, t.Y - prim.Location.Y));
                }
                View.RaiseSelectionMoved();
            }
            else if (!myDraggingOut) (View.DefaultTool as GoToolManager)?.DoClick(LastInput, View.PickObject(true, false, LastInput.DocPoint, false), myPressed, myWasSelected);
            StopTool();
        }
    }

    /// <summary>Drags a selection handle to resize the selected object's selection object.</summary>
    public class GoToolResizing : GoTool
    {
        GoObject myObj; int myHandle; RectangleF myOrig;
        public GoToolResizing(GoView view) : base(view) { }
        public SizeF MinimumSize { get; set; } = new SizeF(1, 1);
        public SizeF MaximumSize { get; set; } = new SizeF(1e9f, 1e9f);
        public override bool CanStart()
        {
            foreach (var o in Selection)
                if (View.CanResizeObject(o))
                    foreach (var h in View.HandleRects(o)) if (RectangleF.Inflate(h.Value, 2, 2).Contains(LastInput.DocPoint)) { myObj = o; myHandle = h.Key; return true; }
            return false;
        }
        public override void DoMouseDown() { myOrig = myObj.SelectionObject.Bounds; }
        /// <summary>
        /// This stub resizes on every mouse move, whatever ResizesRealtime says. In GoDiagram, an
        /// object whose ResizesRealtime is false is resized only when the mouse is released.
        /// </summary>
        public override void DoMouseMove() { if (myObj.ResizesRealtime || true) Apply(); }
        void Apply()
        {
            var p = LastInput.DocPoint;
            if (View.GridSnapResize != GoViewSnapStyle.None) p = View.FindNearestGridPoint(p);
            var r = myObj is GoBasicNode bn ? bn.ComputeResize(myOrig, p, myHandle, MinimumSize, MaximumSize, myObj.Reshapable)
                                             : GoView.ResizeRect(myOrig, p, myHandle, MinimumSize, MaximumSize, myObj.Reshapable);
            myObj.SelectionObject.Bounds = r;
        }
        public override void DoMouseUp() { Apply(); View.OnObjectResized(new GoSelectionEventArgs(myObj)); StopTool(); }
    }

    /// <summary>Drags a rectangle over the background and selects what it holds.</summary>
    public class GoToolRubberBanding : GoTool
    {
        bool myActive;
        public GoToolRubberBanding(GoView view) : base(view) { }
        public override bool CanStart() => View.AllowSelect && !LastInput.IsContextButton;
        public override void DoMouseDown() { myActive = false; }
        RectangleF Box => RectangleF.FromLTRB(Math.Min(FirstInput.DocPoint.X, LastInput.DocPoint.X), Math.Min(FirstInput.DocPoint.Y, LastInput.DocPoint.Y),
                                             Math.Max(FirstInput.DocPoint.X, LastInput.DocPoint.X), Math.Max(FirstInput.DocPoint.Y, LastInput.DocPoint.Y));
        public override void DoMouseMove() { if (PastDragThreshold) { myActive = true; View.Invalidate(); } }
        public override void Paint(Graphics g) { if (myActive) using (var p = new Pen(Color.Black, 1 / View.DocScale) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dot }) { var b = Box; g.DrawRectangle(p, b.X, b.Y, b.Width, b.Height); } }
        public override void DoMouseUp()
        {
            if (myActive)
            {
                if (!LastInput.Control && !LastInput.Shift) Selection.Clear();
                foreach (var o in View.PickObjectsInRectangle(true, false, Box, GoPickInRectangleStyle.SelectableOnlyContained, null, int.MaxValue)) Selection.Add(o);
            }
            else { DoSelect(LastInput); (View.DefaultTool as GoToolManager)?.DoClick(LastInput, null, null, false); }
            StopTool();
        }
    }

    /// <summary>Draws a new link from a port to another port.</summary>
    public class GoToolLinkingNew : GoTool
    {
        public GoToolLinkingNew(GoView view) : base(view) { }
        public GoPort OriginalStartPort { get; set; }
        public GoPort TargetPort { get; protected set; }
        /// <summary>Starts only on a port that draws itself (ports of style Object or None leave linking to other tools).</summary>
        public override bool CanStart()
        {
            if (!View.AllowLink || LastInput.IsContextButton) return false;
            var p = View.PickObject(true, false, LastInput.DocPoint, false) as GoPort;
            if (p == null || !p.IsValidFrom || p.Style == GoPortStyle.None || p.Style == GoPortStyle.Object) return false;
            OriginalStartPort = p;
            return true;
        }
        public override void DoMouseDown() { if (OriginalStartPort == null) OriginalStartPort = View.PickNearestPort(LastInput.DocPoint, p => p.IsValidFrom); if (OriginalStartPort == null) StopTool(); }
        public override void DoMouseMove()
        {
            // a tool armed by a palette sees the mouse move before its press picks the start port
            if (OriginalStartPort == null) return;
            TargetPort = View.PickNearestPort(LastInput.DocPoint, p => p != OriginalStartPort && OriginalStartPort.CanLinkTo(p));
            View.Invalidate();
        }
        public override void Paint(Graphics g)
        {
            if (OriginalStartPort == null) return;
            using (var pen = new Pen(Color.Blue, 1 / View.DocScale) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dash })
                g.DrawLine(pen, OriginalStartPort.Center, TargetPort?.Center ?? LastInput.DocPoint);
        }
        public override void DoMouseUp()
        {
            DoMouseMove();
            if (OriginalStartPort != null && TargetPort != null) DoNewLink(OriginalStartPort, TargetPort);
            StopTool();
        }
        public virtual void DoNewLink(IGoPort from, IGoPort to)
        {
            View.StartTransaction();
            var link = View.CreateLink(from, to);
            View.FinishTransaction("New Link");
            if (link != null) { View.Selection.Select(link.GoObject); View.OnLinkCreated(new GoSelectionEventArgs(link.GoObject)); }
        }
        public override void Stop() { OriginalStartPort = null; TargetPort = null; View.Invalidate(); }
    }

    /// <summary>A view of items laid out in rows (LayoutItems) that are dragged out into other views.</summary>
    public class GoPalette : GoView
    {
        public GoPalette()
        {
            AllowDrop = false; AllowEdit = false; AllowLink = false; AllowResize = false; AllowDelete = false;
            GridCellSize = new SizeF(60, 60);
            ShowHorizontalScrollBar = GoViewScrollBarVisibility.Hide;
            Document.Changed += (s, e) => { if (e.SubHint == 901 || e.SubHint == 902) myNeedsLayout = true; Invalidate(); };
        }
        bool myNeedsLayout = true, myLayingOut;
        public bool AutomaticLayout { get; set; } = true;
        public virtual void LayoutItems()
        {
            float x = 0, y = 0, w = Math.Max(GridCellSize.Width, DocExtentSize.Width);
            foreach (var obj in Document)
            {
                if (x > 0 && x + GridCellSize.Width > w) { x = 0; y += GridCellSize.Height; }
                obj.Center = new PointF(x + GridCellSize.Width / 2, y + GridCellSize.Height / 2);
                x += GridCellSize.Width;
            }
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            if (myNeedsLayout && AutomaticLayout && !myLayingOut) { myLayingOut = true; try { LayoutItems(); } finally { myLayingOut = false; myNeedsLayout = false; } }
            base.OnPaint(e);
        }
        protected override void OnResize(EventArgs e) { myNeedsLayout = true; base.OnResize(e); }
    }
}
