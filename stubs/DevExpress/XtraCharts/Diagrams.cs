// Stand-in for DevExpress.XtraCharts Diagram, XYDiagram2D, XYDiagram and SimpleDiagram (with the pane layout and the
// scrolling and zooming options), written from this program's callers.
using System.ComponentModel;

namespace DevExpress.XtraCharts
{
    /// <summary>The area of a chart the series are drawn in (base of the diagram kinds).</summary>
    public abstract class Diagram
    {
    }

    /// <summary>A diagram without axes (pie-like views).</summary>
    public class SimpleDiagram : Diagram
    {
        public RectangleIndents Margins { get; } = new RectangleIndents();
    }

    /// <summary>A two-dimensional diagram made of panes, which the user may scroll and zoom.</summary>
    public class XYDiagram2D : Diagram
    {
        public RectangleIndents Margins { get; } = new RectangleIndents();
        /// <summary>Gap between two panes, in pixels.</summary>
        public int PaneDistance { get; set; }
        public PaneLayout PaneLayout { get; } = new PaneLayout();
        public XYDiagramDefaultPane DefaultPane { get; } = new XYDiagramDefaultPane();

        public bool EnableAxisXScrolling { get; set; }
        public bool EnableAxisYScrolling { get; set; }
        public ScrollingOptions ScrollingOptions { get; } = new ScrollingOptions();

        public bool EnableAxisXZooming { get; set; }
        public bool EnableAxisYZooming { get; set; }
        public ZoomingOptions ZoomingOptions { get; } = new ZoomingOptions();
    }

    /// <summary>An XY diagram with a primary and any number of secondary axes in each direction.</summary>
    public class XYDiagram : XYDiagram2D, ISupportInitialize
    {
        /// <summary>Whether the X axis runs vertically and the Y axis horizontally.</summary>
        public bool Rotated { get; set; }
        public AxisX AxisX { get; } = new AxisX();
        public AxisY AxisY { get; } = new AxisY();
        public SecondaryAxisXCollection SecondaryAxesX { get; } = new SecondaryAxisXCollection();
        public SecondaryAxisYCollection SecondaryAxesY { get; } = new SecondaryAxisYCollection();
        /// <summary>The panes besides the default one; the visible panes share the diagram's height (or width) by weight.</summary>
        public XYDiagramPaneCollection Panes { get; } = new XYDiagramPaneCollection();

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    /// <summary>How the panes of a diagram are arranged.</summary>
    public class PaneLayout
    {
        public PaneLayoutDirection Direction { get; set; } = PaneLayoutDirection.Vertical;
    }

    /// <summary>Which inputs may scroll a diagram.</summary>
    public class ScrollingOptions
    {
        public bool UseScrollBars { get; set; } = true;
        public bool UseKeyboard { get; set; } = true;
        public bool UseMouse { get; set; } = true;
        public bool UseTouchDevice { get; set; } = true;
    }

    /// <summary>Which inputs may zoom a diagram, and how far.</summary>
    public class ZoomingOptions
    {
        public bool UseKeyboard { get; set; } = true;
        public bool UseKeyboardWithMouse { get; set; } = true;
        public bool UseMouseWheel { get; set; } = true;
        public bool UseTouchDevice { get; set; } = true;
        /// <summary>Largest zoom along the X axis, in percent.</summary>
        public double AxisXMaxZoomPercent { get; set; } = 10000;
        /// <summary>Largest zoom along the Y axis, in percent.</summary>
        public double AxisYMaxZoomPercent { get; set; } = 10000;
    }
}
