using System.Drawing;

namespace GarveRo.DiagramStyles;

/// <summary>
/// This class holds the user preferences for drawing a diagram background grid.  
/// There is one of these for each diagram level (the Context, Product, etc.) for a style sheet.
/// </summary>
public class DiagramBackgroundStyle {
    public DiagramTypes DiagramType;
    public Color BackgroundColor = Color.FloralWhite;
        
    /// <summary>
    /// One background style per diagram type in a sheet, keyed by DiagramType.
    /// </summary>
    public DiagramBackgroundStyle(DiagramTypes diagtype) {
        DiagramType = diagtype;
    }
}
