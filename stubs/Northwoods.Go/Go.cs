// Stands in for Northwoods.Go (GoDiagram for WinForms): the diagram objects, the view and the
// brush and stroke styles, as far as the program's code names them so far.
using System.Windows.Forms;

namespace Northwoods.Go
{
    public class GoObject { }

    public class GoText : GoObject { }

    public class GoPort : GoObject { }

    public class GoView : Control { }

    public struct GoNodeLinkEnumerator { }

    public enum GoBrushStyle { None, Solid, LinearGradient, MiddleGradientVertical, ShapeSimpleGradient }

    public enum GoStrokeStyle { Bezier, RoundedLineWithJumpGaps }
}
