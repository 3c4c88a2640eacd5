using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using GarveRo;
using GarveRo.DiagramStyles;
using VenUtils;
using Northwoods.Go;

namespace GalraTia.Diagrams
{
    /// <summary>
    /// Link between two diagram nodes. A flow's pipe carries the flow node as its mid label; an
    /// orthogonal link may fix where it leaves and enters its nodes (side and fraction along it).
    /// </summary>
    [Serializable]
    public class DiagramLink : GoLabeledLink
    {
        public enum NodeAlignment { Bottom, Top, Left, Right }

        public LinkTypes LinkType { get; set; }
        public CapsuleTag OwnerTag { get; set; }
        public string DiagramName { get; set; }
        public NodeAlignment FromAlignment { get; set; }
        public NodeAlignment ToAlignment { get; set; }
        /// <summary>Fraction along the aligned side; negative leaves the end point to the port.</summary>
        public float FromOffset { get; set; } = -1;
        public float ToOffset { get; set; } = -1;

        /// <summary>Gives a link just added to the document its part id and mid label, and routes it.</summary>
        public void SetupNewLink(GoObject midLabel, int partID)
        {
            PartID = partID;
            if (midLabel != null) MidLabel = midLabel;
            CalculateStroke();
        }

        /// <summary>Makes a link just made between two nodes of a model's diagram a flow pipe.</summary>
        public void SetupNewLink(ModelDocument modelDoc) => LinkType = LinkTypes.FlowDirection;

        public void ApplyLinkStyle(DiagramLinkStyle style)
        {
            Pen = new Pen(style.PenColor, style.PenWidth);
            if (style.UseCompoundArray) Pen.CompoundArray = new[] { 0.0f, 0.2f, 0.8f, 1.0f };
            Style = EnumUtils.Parse<GoStrokeStyle>(style.GoStrokeStyleType, true);
            Orthogonal = style.Orthogonal;
            Curviness = style.Curviness;
            ToArrow = style.ToArrow;
            ToArrowWidth = style.ToArrowWidth;
            ToArrowFilled = style.ToArrowFilled;
            BrushColor = style.ArrowheadColor.IsEmpty ? style.PenColor : style.ArrowheadColor;
        }

        public Link LinkToStruct() => new Link
        {
            PartID = PartID,
            LinkType = LinkType,
            FromNode = (FromNode as IGoIdentifiablePart)?.PartID ?? 0,
            ToNode = (ToNode as IGoIdentifiablePart)?.PartID ?? 0,
            Points = string.Join(",", CopyPointsArray().SelectMany(p => new[] { p.X, p.Y }).Select(f => f.ToString(CultureInfo.InvariantCulture))),
            PointCount = PointsCount,
            LabelNodeID = (MidLabel as IGoIdentifiablePart)?.PartID ?? 0,
        };
    }
}
