/*
 * Decides where links attach to a diagram node. An orthogonal DiagramLink with a nonnegative
 * offset is pinned to the side named by its alignment, at that fraction of the side's length.
 * Every other link uses the GoPort default point. Duplicate links between the same ports are
 * allowed, and links from a node back to itself are not.
 */
using System;
using System.Drawing;
using Northwoods.Go;

namespace GalraTia.Diagrams
{
    class BasicNodePort : GoPort
    {
        public BasicNodePort() : base()
        {
            IsValidDuplicateLinks = true;
            IsValidSelfNode = false;
            FromSpot = GoObject.NoSpot;
            ToSpot = GoObject.NoSpot;
            Style = GoPortStyle.Object;
            PortObject = ParentNode;
        }

        /// <summary>
        /// The offset is a fraction of the side's length, measured from Left for Top and Bottom and
        /// from Top for Left and Right. For example, with Left 100, Width 40 and FromOffset 0.25 on
        /// the Bottom side, the point is (110, Bottom). An alignment outside these four cases falls
        /// through to the base point.
        /// </summary>
        public override PointF GetFromLinkPoint(IGoLink link)
        {
            if (link is DiagramLink { Orthogonal: true, FromOffset: >= 0 } dlink)
            {
                switch (dlink.FromAlignment)
                {
                    case DiagramLink.NodeAlignment.Bottom:
                        return new PointF(this.Left + dlink.FromOffset * this.Width, this.Bottom);
                    case DiagramLink.NodeAlignment.Top:
                        return new PointF(this.Left + dlink.FromOffset * this.Width, this.Top);
                    case DiagramLink.NodeAlignment.Left:
                        return new PointF(this.Left, this.Top + dlink.FromOffset * this.Height);
                    case DiagramLink.NodeAlignment.Right:
                        return new PointF(this.Right, this.Top + dlink.FromOffset * this.Height);
                }
            }

            return base.GetFromLinkPoint(link);
        }

        /// <summary>
        /// Mirrors GetFromLinkPoint for the link's destination end, using ToAlignment and ToOffset.
        /// A negative ToOffset or a non-orthogonal link gets the base point instead.
        /// </summary>
        public override PointF GetToLinkPoint(IGoLink link)
        {
            if (link is DiagramLink { Orthogonal: true, ToOffset: >= 0 } dlink)
            {
                switch (dlink.ToAlignment)
                {
                    case DiagramLink.NodeAlignment.Bottom:
                        return new PointF(this.Left + dlink.ToOffset * this.Width, this.Bottom);
                    case DiagramLink.NodeAlignment.Top:
                        return new PointF(this.Left + dlink.ToOffset * this.Width, this.Top);
                    case DiagramLink.NodeAlignment.Left:
                        return new PointF(this.Left, this.Top + dlink.ToOffset * this.Height);
                    case DiagramLink.NodeAlignment.Right:
                        return new PointF(this.Right, this.Top + dlink.ToOffset * this.Height);
                }
            }

            return base.GetToLinkPoint(link);
        }

    }
}
