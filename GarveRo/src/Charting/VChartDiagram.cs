/*
 * Stores a chart diagram's settings in serializable form and moves them to and from DevExpress
 * diagrams. Values come in through the default constructor, the copy constructor, Copy, or the
 * constructor that reads a live Diagram, and they go out through SetDiagramProperties. Which
 * members are filled or applied depends on the kind of diagram: an XYDiagram carries everything
 * including axes, an XYDiagram2D carries margins, pane spacing, scrolling, zooming and the default
 * pane, and a SimpleDiagram carries only margins. Members that a narrower kind leaves null are
 * skipped when the settings are applied, so the control keeps its own values for them.
 */
using System;
using DevExpress.XtraCharts;
using GarveRo.Serial;

namespace GarveRo.Charting
{
    [Serializable]
    public class VChartDiagram
    {
        /// <summary>
        /// Gets or sets whether the diagram's data points are displayed horizontally or vertically.
        /// </summary>
        public bool Rotated { get; set; }

        /// <summary>
        /// Gets the diagram's margins.
        /// </summary>
        public VRectangleIndents Margins { get; set; }


        /// <summary>
        /// Gap between panes; the default constructor sets it to 10.
        /// </summary>
        public int PaneDistance { get; set; }

        /// <summary>
        /// Gets or sets the direction in which the diagram's panes are arranged.
        /// </summary>
        public PaneLayoutDirection PaneLayoutDirection { get; set; }


        public VChartScrollingOptions ScrollingOptions { get; set; }


        public VChartZoomingOptions ZoomingOptions { get; set; }

        public VChartAxis PrimaryAxisX { get; set; }

        public VChartAxis PrimaryAxisY { get; set; }

        public VSecondaryAxisCollection SecondaryAxesX { get; set; }

        public VSecondaryAxisCollection SecondaryAxesY { get; set; }

        public VChartPane DefaultPane { get; set; }

        /// <summary>
        /// default constructor for VChartDiagram
        /// </summary>
        public VChartDiagram()
        {
            // Builds a vertical pane layout whose X axis is titled Time, with automatic side
            // margins off and a side margin of 0, so no margin is added at the ends of the X
            // range; the Y axis and the pane get only names.
            Rotated = false;
            Margins = new VRectangleIndents();
            PaneDistance = 10;
            PaneLayoutDirection = PaneLayoutDirection.Vertical;

            ScrollingOptions = new VChartScrollingOptions();
            ZoomingOptions = new VChartZoomingOptions();

            PrimaryAxisX = new VChartAxis { Name = "Axis X" };
            PrimaryAxisX.Title.Text = "Time";
            PrimaryAxisX.WholeRange.Range.AutoSideMargins = false;
            PrimaryAxisX.WholeRange.Range.SideMarginsValue = 0;

            PrimaryAxisY = new VChartAxis { Name = "Axis Y" };
            SecondaryAxesX = new VSecondaryAxisCollection();
            SecondaryAxesY = new VSecondaryAxisCollection();

            DefaultPane = new VChartPane { Name = "Default Pane" };
        }

        /// <summary>
        /// Copy constructor for VChartDiagram
        /// </summary>
        /// <param name="chartDiagram"></param>
        public VChartDiagram(VChartDiagram chartDiagram)
        {
            // No member of the source is null-checked before it is passed to a copy constructor,
            // whereas Copy keeps a null member null for every member except Margins.
            Rotated = chartDiagram.Rotated;
            Margins = new VRectangleIndents(chartDiagram.Margins);
            PaneDistance = chartDiagram.PaneDistance;
            PaneLayoutDirection = chartDiagram.PaneLayoutDirection;

            ScrollingOptions = new VChartScrollingOptions(chartDiagram.ScrollingOptions);
            ZoomingOptions = new VChartZoomingOptions(chartDiagram.ZoomingOptions);

            PrimaryAxisX = new VChartAxis(chartDiagram.PrimaryAxisX);
            PrimaryAxisY = new VChartAxis(chartDiagram.PrimaryAxisY);
            SecondaryAxesX = new VSecondaryAxisCollection(chartDiagram.SecondaryAxesX);
            SecondaryAxesY = new VSecondaryAxisCollection(chartDiagram.SecondaryAxesY);

            DefaultPane = new VChartPane(chartDiagram.DefaultPane);
        }

        public VChartDiagram Copy()
        {
            // Starts from the default constructor, so its defaults are built and then every
            // property is replaced. Margins must be non-null because it alone is copied without
            // ?., while any other null member stays null in the clone.
            var clone = new VChartDiagram
            {
                Rotated = Rotated,
                Margins = Margins.Copy(),
                PaneDistance = PaneDistance,
                PaneLayoutDirection = PaneLayoutDirection,

                ScrollingOptions = ScrollingOptions?.Copy(),
                ZoomingOptions = ZoomingOptions?.Copy(),
                PrimaryAxisX = PrimaryAxisX?.Copy(),
                PrimaryAxisY = PrimaryAxisY?.Copy(),
                SecondaryAxesX = SecondaryAxesX?.Copy(),
                SecondaryAxesY = SecondaryAxesY?.Copy(),

                DefaultPane = DefaultPane?.Copy()
            };
            return clone;
        }

        /// <summary>
        /// The XYDiagram test comes first, so a diagram that matches both XY types takes the branch
        /// that also reads the axes. Any other kind of diagram leaves every member at its default,
        /// which means Margins and the option objects are null.
        /// </summary>
        public VChartDiagram(DevExpress.XtraCharts.Diagram chartDiagram)
        {
            if (chartDiagram is XYDiagram)
            {
                XYDiagram diagram = (XYDiagram)chartDiagram;
                Rotated = diagram.Rotated;
                Margins = new VRectangleIndents(diagram.Margins);
                PaneDistance = diagram.PaneDistance;
                PaneLayoutDirection = diagram.PaneLayout.Direction;
                ScrollingOptions = new VChartScrollingOptions(diagram);
                ZoomingOptions = new VChartZoomingOptions(diagram);
                DefaultPane = new VChartPane(diagram.DefaultPane);

                PrimaryAxisX = new VChartAxis(diagram.AxisX);
                PrimaryAxisY = new VChartAxis(diagram.AxisY);

                SecondaryAxesX = new VSecondaryAxisCollection(diagram.SecondaryAxesX);
                SecondaryAxesY = new VSecondaryAxisCollection(diagram.SecondaryAxesY);
            }
            else if (chartDiagram is XYDiagram2D)
            {
                // No axes are read here, so PrimaryAxisX, PrimaryAxisY, SecondaryAxesX and
                // SecondaryAxesY stay null.
                Rotated = false;
                XYDiagram2D diagram = (XYDiagram2D)chartDiagram;
                Margins = new VRectangleIndents(diagram.Margins);
                PaneDistance = diagram.PaneDistance;
                PaneLayoutDirection = diagram.PaneLayout.Direction;
                ScrollingOptions = new VChartScrollingOptions(diagram);
                ZoomingOptions = new VChartZoomingOptions(diagram);
                DefaultPane = new VChartPane(diagram.DefaultPane);
            }
            else if (chartDiagram is SimpleDiagram)
            {
                // Only margins are read here: PaneDistance stays 0, and every option, axis and
                // pane member stays null.
                Rotated = false;
                SimpleDiagram diagram = (SimpleDiagram)chartDiagram;
                Margins = new VRectangleIndents(diagram.Margins);
            }
        }

        public void SetDiagramProperties(ChartControl chartControl)
        {
            // A null chartControl gives a null diagram, which matches no branch, so the call then
            // does nothing.
            DevExpress.XtraCharts.Diagram diagram = chartControl?.Diagram;

            if (diagram is XYDiagram xyDiagram)
            {
                xyDiagram.Rotated = Rotated;
                // Margins is used without a null check here. A definition read from a
                // SimpleDiagram has a null ScrollingOptions, which is skipped.
                Margins.SetDiagramMargins(xyDiagram);
                xyDiagram.PaneDistance = PaneDistance;
                xyDiagram.PaneLayout.Direction = PaneLayoutDirection;
                if (ScrollingOptions != null)
                    ScrollingOptions.SetChartScrollingOptions(xyDiagram);
                if (ZoomingOptions != null)
                    ZoomingOptions.SetChartZoomingOptions(xyDiagram);

                // Axes are written only when they are present, so a definition read from an
                // XYDiagram2D leaves the control's axes as they are.
                if (PrimaryAxisX != null)
                    PrimaryAxisX.SetChartAxis(xyDiagram.AxisX);
                if (PrimaryAxisY != null)
                    PrimaryAxisY.SetChartAxis(xyDiagram.AxisY);
                if (SecondaryAxesX != null)
                    SecondaryAxesX.SetSecondaryAxesX(xyDiagram.SecondaryAxesX);
                if (SecondaryAxesY != null)
                    SecondaryAxesY.SetSecondaryAxesY(xyDiagram.SecondaryAxesY);

                if (DefaultPane != null)
                    DefaultPane.SetDefaultPane(xyDiagram.DefaultPane);
            }
            else if (diagram is XYDiagram2D xyDiagram2D)
            {
                // This assigns this definition's own Rotated, not the diagram's, so applying the
                // settings to a 2D diagram also clears the stored value.
                Rotated = false;
                Margins.SetDiagramMargins(xyDiagram2D);
                xyDiagram2D.PaneDistance = PaneDistance;
                xyDiagram2D.PaneLayout.Direction = PaneLayoutDirection;
                if (ScrollingOptions != null)
                    ScrollingOptions.SetChartScrollingOptions(xyDiagram2D);
                if (ZoomingOptions != null)
                    ZoomingOptions.SetChartZoomingOptions(xyDiagram2D);
                if (DefaultPane != null)
                    DefaultPane.SetDefaultPane(xyDiagram2D.DefaultPane);
            }
            else if (diagram is SimpleDiagram simpleDiagram)
            {
                // As in the 2D branch, only this object's Rotated changes, and the control
                // receives margins alone.
                Rotated = false;
                Margins.SetDiagramMargins(simpleDiagram);
            }
        }
    }
}
