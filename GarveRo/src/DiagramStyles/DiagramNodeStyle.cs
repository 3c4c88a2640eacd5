using System.Drawing;

namespace GarveRo.DiagramStyles;

/// <summary>
/// This class holds the user preferences for the shapes and colors of nodes drawn in a diagram.    
/// </summary>
public class DiagramNodeStyle {
    public NodeTypes NodeType;
    // Information about the border (the "pen")
    public Color PenColor = Color.Black;
    public bool PenIsCompound;

    // Information about the labels drawn on nodes
    public Color LabelTextColor = Color.FromArgb(8, 8, 38);
    public bool LabelTextIsBold;
    public bool LabelTextIsItalic;
    public bool LabelTextIsUnderlined;

    // node shape visibility
    public bool ShapeIsVisible = true;
    public Color BrushColor = Color.White;
    public Color BrushForeColor = Color.Black;
    public Color BrushMidColor = Color.White;
    public string BrushStyleName = "Solid";

    /// <summary>
    /// Keyed by NodeType when stored in a style sheet, so each sheet holds at most one style per
    /// node type and list.
    /// </summary>
    public DiagramNodeStyle(NodeTypes nodetype) {
        NodeType = nodetype;
    }
}
