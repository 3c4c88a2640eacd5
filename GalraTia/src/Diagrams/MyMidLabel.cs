using System;
using System.Drawing;
using GarveRo;

namespace GalraTia.Diagrams
{
    /// <summary>
    /// A node that sits on a link as its mid label (a flow's valve on its pipe), placed by segment
    /// and fraction along it plus an offset.
    /// </summary>
    [Serializable]
    public class MyMidLabel : BasicNode, IMyMidLabel
    {
        public MyMidLabel(CapsuleTag ownerTag) : base(ownerTag) { IsMidLabel = true; }

        public PointF LinkLabelConnectionPoint => Center;
        public SizeF Offset { get; set; }
        public int Segment { get; set; }
        public float SegmentPercentage { get; set; } = 50;
        public SizeF PreviousOffset { get; set; }
        public int MoveType { get; set; }
    }
}
