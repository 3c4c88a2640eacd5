// Stand-in for DevExpress.XtraCharts XYDiagramPaneBase, XYDiagramPane, XYDiagramDefaultPane, XYDiagramPaneCollection and
// ScrollBarOptions,
// written from this program's callers.
using System.Collections.Generic;
using System.Drawing;

namespace DevExpress.XtraCharts
{
    /// <summary>A pane of an XY diagram: an area the series are drawn in, with its look and scroll bars.</summary>
    public abstract class XYDiagramPaneBase
    {
        protected XYDiagramPaneBase(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
        public PaneSizeMode SizeMode { get; set; } = PaneSizeMode.UseWeight;
        /// <summary>Share of the diagram's size when SizeMode is UseWeight.</summary>
        public double Weight { get; set; } = 1;
        public int SizeInPixels { get; set; }
        public Color BackColor { get; set; } = Color.Empty;
        public RectangleFillStyle FillStyle { get; } = new RectangleFillStyle();
        public bool BorderVisible { get; set; } = true;
        public Color BorderColor { get; set; } = Color.Empty;
        public Shadow Shadow { get; } = new Shadow();
        public ScrollBarOptions ScrollBarOptions { get; } = new ScrollBarOptions();
        /// <summary>A hidden pane takes no room and its series are not drawn.</summary>
        public ChartElementVisibility Visibility { get; set; } = ChartElementVisibility.Visible;
    }

    /// <summary>A pane added to an XY diagram besides its default pane.</summary>
    public class XYDiagramPane : XYDiagramPaneBase
    {
        public XYDiagramPane() : base("Pane 1")
        {
        }

        public XYDiagramPane(string name) : base(name)
        {
        }
    }

    /// <summary>The pane every XY diagram has.</summary>
    public class XYDiagramDefaultPane : XYDiagramPaneBase
    {
        public XYDiagramDefaultPane() : base("Default Pane")
        {
        }
    }

    /// <summary>The panes an XY diagram has besides its default pane, in order.</summary>
    public class XYDiagramPaneCollection : List<XYDiagramPane>
    {
    }

    /// <summary>Look and place of a pane's scroll bars.</summary>
    public class ScrollBarOptions
    {
        public bool XAxisScrollBarVisible { get; set; } = true;
        public bool YAxisScrollBarVisible { get; set; } = true;
        public ScrollBarAlignment XAxisScrollBarAlignment { get; set; } = ScrollBarAlignment.Near;
        public ScrollBarAlignment YAxisScrollBarAlignment { get; set; } = ScrollBarAlignment.Near;
        public Color BarColor { get; set; } = Color.Empty;
        public Color BackColor { get; set; } = Color.Empty;
        public Color BorderColor { get; set; } = Color.Empty;
        public int BarThickness { get; set; }
    }
}
