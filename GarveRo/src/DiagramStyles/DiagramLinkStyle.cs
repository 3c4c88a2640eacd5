using System.Drawing;

namespace GarveRo.DiagramStyles;

/// <summary>
/// This class holds the user preferences for drawing and editing links in a diagram.  
/// There is one of these for each type of link; for example, passive, active, statechart transition, etc.
/// </summary>
public class DiagramLinkStyle {
    public LinkTypes LinkType;

    public Color PenColor = Color.Black;
    public float PenWidth = 1.0F;
    public bool UseCompoundArray;
    public string GoStrokeStyleType = "Bezier";
    public bool Orthogonal;
    public int Curviness = 80;

    // Arrowhead properties
    public bool ToArrow = true;
    public float ToArrowWidth = 6F;
    public bool ToArrowFilled = true;
    /// <summary>
    /// Left at the default Color value when not set elsewhere.
    /// </summary>
    public Color ArrowheadColor;

    /// <summary>
    /// Association links start thicker with a larger arrowhead: pen 8 and arrow 12 instead of 1 and
    /// 6.
    /// </summary>
    public DiagramLinkStyle(LinkTypes linktype) {
        LinkType = linktype;
        if(linktype is LinkTypes.Association) {
            PenWidth = 8.0F;
            ToArrowWidth = 12F;
        }
    }
}
