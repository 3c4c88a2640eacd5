/*
 * Holds a chart fill style in a form XmlSerializer can write: the fill mode, a second color kept
 * as a string through SerialUtils, a gradient direction and a hatch pattern. One constructor reads
 * these from a DevExpress RectangleFillStyle, and the SetFillStyle overloads write them back onto
 * a legend, a chart control, an axis's interlaced fill or a diagram pane. Reading and writing both
 * branch on FillMode. Only the gradient or hatch fields that match the mode cross over, and the
 * rest keep whatever they held.
 */
using DevExpress.XtraCharts;
using System.Drawing.Drawing2D;
using System;
using GarveRo.Serial;
using FillMode = DevExpress.XtraCharts.FillMode;

namespace GarveRo.Charting
{
    [Serializable]
    public class VFillStyle
    {
        // FillStyle
        [System.Xml.Serialization.XmlAttribute]
        public FillMode FillMode { get; set; }


        // RectangleGradientFillOptions
        [System.Xml.Serialization.XmlAttribute]
        public string Color2 { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public RectangleGradientMode GradientMode { get; set; }


        // HatchFillOptions
        [System.Xml.Serialization.XmlAttribute]
        public HatchStyle HatchStyle { get; set; }


        /// <summary>
        /// XmlSerializer creates instances through this constructor, so these values remain for any
        /// attribute missing from the XML.
        /// </summary>
        public VFillStyle()
        {
            FillMode = FillMode.Solid;
            Color2 = SerialUtils.ColorToString(System.Drawing.Color.White);
            GradientMode = RectangleGradientMode.TopToBottom;
            HatchStyle = HatchStyle.BackwardDiagonal;
        }
        public VFillStyle(VFillStyle fillStyle)
        {
            FillMode = fillStyle.FillMode;
            Color2 = fillStyle.Color2;
            GradientMode = fillStyle.GradientMode;
            HatchStyle = fillStyle.HatchStyle;
        }
        /// <summary>
        /// Gives the same field values as the VFillStyle copy constructor; Color2 is an immutable
        /// string, so sharing the reference does not tie the two copies together.
        /// </summary>
        public VFillStyle Copy()
        {
            return new VFillStyle()
            {
                FillMode = FillMode,
                Color2 = Color2,
                GradientMode = GradientMode,
                HatchStyle = HatchStyle
            };
        }
        /// <summary>
        /// FillMode is read in every case. Gradient mode fills Color2 and GradientMode, and Hatch
        /// mode fills Color2 and HatchStyle. Any other mode, such as Solid, leaves Color2 null and
        /// the two enums at their zero values, because this constructor sets no defaults. Each cast
        /// throws InvalidCastException if Options is not the type for that case.
        /// </summary>
        public VFillStyle(RectangleFillStyle fillStyle)
        {
            FillMode = fillStyle.FillMode;
            switch (FillMode)
            {
                case FillMode.Gradient:
                    RectangleGradientFillOptions rectGradOpt = (RectangleGradientFillOptions)fillStyle.Options;
                    Color2 = SerialUtils.ColorToString(rectGradOpt.Color2);
                    GradientMode = rectGradOpt.GradientMode;
                    break;
                case FillMode.Hatch:
                    HatchFillOptions hatchOpt = (HatchFillOptions)fillStyle.Options;
                    Color2 = SerialUtils.ColorToString(hatchOpt.Color2);
                    HatchStyle = hatchOpt.HatchStyle;
                    break;
            }
        }

        /// <summary>
        /// FillMode is written first and Options is read after it, so the cast is made against
        /// whatever options object the legend holds once the mode is set; it throws
        /// InvalidCastException if that object is not the expected type. Example: with FillMode
        /// Hatch, Color2 and HatchStyle are applied while GradientMode is ignored.
        /// </summary>
        public void SetFillStyle(Legend legend)
        {
            legend.FillStyle.FillMode = FillMode;
            switch (FillMode)
            {
                case FillMode.Gradient:
                    RectangleGradientFillOptions rectGradOpt = (RectangleGradientFillOptions)legend.FillStyle.Options;
                    rectGradOpt.Color2 = SerialUtils.StringToColor(Color2);
                    rectGradOpt.GradientMode = GradientMode;
                    break;
                case FillMode.Hatch:
                    HatchFillOptions hatchOpt = (HatchFillOptions)legend.FillStyle.Options;
                    hatchOpt.Color2 = SerialUtils.StringToColor(Color2);
                    hatchOpt.HatchStyle = HatchStyle;
                    break;
            }
        }
        /// <summary>
        /// Same mode-dependent steps as the legend overload, applied to the chart control's own
        /// FillStyle.
        /// </summary>
        public void SetFillStyle(ChartControl chartControl)
        {
            chartControl.FillStyle.FillMode = FillMode;
            switch (FillMode)
            {
                case FillMode.Gradient:
                    RectangleGradientFillOptions rectGradOpt = (RectangleGradientFillOptions)chartControl.FillStyle.Options;
                    rectGradOpt.Color2 = SerialUtils.StringToColor(Color2);
                    rectGradOpt.GradientMode = GradientMode;
                    break;
                case FillMode.Hatch:
                    HatchFillOptions hatchOpt = (HatchFillOptions)chartControl.FillStyle.Options;
                    hatchOpt.Color2 = SerialUtils.StringToColor(Color2);
                    hatchOpt.HatchStyle = HatchStyle;
                    break;
            }
        }
        /// <summary>
        /// Targets the axis's InterlacedFillStyle, with the same mode-dependent steps as the other
        /// overloads.
        /// </summary>
        public void SetFillStyle(Axis axis)
        {
            axis.InterlacedFillStyle.FillMode = FillMode;
            switch (FillMode)
            {
                case FillMode.Gradient:
                    RectangleGradientFillOptions rectGradOpt = (RectangleGradientFillOptions)axis.InterlacedFillStyle.Options;
                    rectGradOpt.Color2 = SerialUtils.StringToColor(Color2);
                    rectGradOpt.GradientMode = GradientMode;
                    break;
                case FillMode.Hatch:
                    HatchFillOptions hatchOpt = (HatchFillOptions)axis.InterlacedFillStyle.Options;
                    hatchOpt.Color2 = SerialUtils.StringToColor(Color2);
                    hatchOpt.HatchStyle = HatchStyle;
                    break;
            }
        }
        /// <summary>
        /// Same mode-dependent copy onto a pane's FillStyle; the parameter type lets it take any
        /// pane deriving from XYDiagramPaneBase.
        /// </summary>
        public void SetFillStyle(XYDiagramPaneBase pane)
        {
            pane.FillStyle.FillMode = FillMode;
            switch (FillMode)
            {
                case FillMode.Gradient:
                    RectangleGradientFillOptions rectGradOpt = (RectangleGradientFillOptions)pane.FillStyle.Options;
                    rectGradOpt.Color2 = SerialUtils.StringToColor(Color2);
                    rectGradOpt.GradientMode = GradientMode;
                    break;
                case FillMode.Hatch:
                    HatchFillOptions hatchOpt = (HatchFillOptions)pane.FillStyle.Options;
                    hatchOpt.Color2 = SerialUtils.StringToColor(Color2);
                    hatchOpt.HatchStyle = HatchStyle;
                    break;
            }
        }
    }
}
