/*
 * Base for Go diagram objects that host a Windows Forms control and follow one diagram node. The
 * constructor stores the node, places the control, then registers as the node's observer. From
 * then on, each observed change runs SetPosition again, so the control keeps up with the node as
 * it moves or resizes. The default places the control 10 units below the node's bottom edge, and
 * subclasses override SetPosition to change that.
 */
using Northwoods.Go;
using System.Drawing;
using System.Windows.Forms;
using GalraTia.Diagrams;
using GalraTia.Diagrams.DiagramCustomControls;
using static Northwoods.Go.GoObject;

namespace GalraTia.SyntheSimMode
{
    public abstract class GoSyntheSimControl<T> : GoCustomControl<T>, ISynthesimControl where T : Control, new()
    {
        private IDiagramNode mRelatedNode;
        public virtual void SetPosition()
        {
            // A node at (100, 50) with height 40 puts the control at (100, 100).
            Position = new PointF(mRelatedNode.Position.X, mRelatedNode.Position.Y + mRelatedNode.Height + 10);
        }

        public GoSyntheSimControl(IDiagramNode diagNode)
        {
            mRelatedNode = diagNode;
            // SetPosition reads mRelatedNode, so the field must be assigned first; a null node
            // throws here.
            SetPosition();            
            mRelatedNode.AddObserver(this);
        }

        public override bool Visible
        {
            get
            {
                if (CustomControl != null)
                {
                    // The object counts as visible only when both the Go object and the hosted
                    // control are visible.
                    return base.Visible && CustomControl.Visible;
                }

                return base.Visible;
            }

            set
            {
                base.Visible = value;
                CustomControl.Visible = value;
            }
        }

        private void View_VisibleChanged(object sender, System.EventArgs e)
        {
            
        }

        public IDiagramNode RelatedNode
        {
            get { return mRelatedNode; }
            set
            {
                // Moves the observer registration from the old node to the new one, so only the
                // current node triggers repositioning.
                if (mRelatedNode != value)
                {
                    if (mRelatedNode != null)
                    {
                        mRelatedNode.RemoveObserver(this);
                    }
                    mRelatedNode = value;
                    if (mRelatedNode != null)
                    {
                        mRelatedNode.AddObserver(this);
                    }
                }
            }
        }

        protected override void OnObservedChanged(GoObject observed, int subhint, int oldI, object oldVal, RectangleF oldRect, int newI, object newVal, RectangleF newRect)
        {
            base.OnObservedChanged(observed, subhint, oldI, oldVal, oldRect, newI, newVal, newRect);
            SetPosition();
        }
    }
}
