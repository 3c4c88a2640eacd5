/*
 * Captures the chart control's own look so it can be stored and put back: auto layout, back and
 * fore colors, border, padding, fill, and the texts shown for an empty or too-small chart. Each
 * nested setting is its own V-type. Like this class, each one is built from defaults, from the
 * live ChartControl or from another instance. SetChartArea hands the control to each of them in
 * turn. Colors travel as strings through SerialUtils.
 */
using System;
using System.Drawing;
using DevExpress.XtraCharts;
using GarveRo.Serial;

namespace GarveRo.Charting
{
    [Serializable]
    public class VChartArea
    {
        public bool AutoLayout { get; set; }
        public string BackColor { get; set; }
        public string ForeColor { get; set; }
        public VBorder Border { get; set; }
        public VRectangleIndents Padding { get; set; }
        public VFillStyle FillStyle { get; set; }
        public VEmptyChartText EmptyChartText { get; set; }
        public VSmallChartText SmallChartText { get; set; }

        public VChartArea()
        {
            AutoLayout = true;
            BackColor = ForeColor = SerialUtils.ColorToString(Color.White);
            Border = new VBorder();
            Padding = new VRectangleIndents();
            FillStyle = new VFillStyle();
            EmptyChartText = new VEmptyChartText();
            SmallChartText = new VSmallChartText();
        }

        public VChartArea(ChartControl chartControl)
        {
            AutoLayout = chartControl.AutoLayout;
            BackColor = SerialUtils.ColorToString(chartControl.BackColor);
            ForeColor = SerialUtils.ColorToString(chartControl.ForeColor);
            Border = new VBorder(chartControl.BorderOptions);
            Padding = new VRectangleIndents(chartControl.Padding);
            FillStyle = new VFillStyle(chartControl.FillStyle);
            EmptyChartText = new VEmptyChartText(chartControl.EmptyChartText);
            SmallChartText = new VSmallChartText(chartControl.SmallChartText);
        }

        public VChartArea(VChartArea chartArea)
        {
            AutoLayout = chartArea.AutoLayout;
            BackColor = chartArea.BackColor;
            ForeColor = chartArea.ForeColor;
            Border = new VBorder(chartArea.Border);
            Padding = new VRectangleIndents(chartArea.Padding);
            FillStyle = new VFillStyle(chartArea.FillStyle);
            EmptyChartText = new VEmptyChartText(chartArea.EmptyChartText);
            SmallChartText = new VSmallChartText(chartArea.SmallChartText);
        }

        public VChartArea Copy()
        {
            // Copy calls Copy on each of the five nested objects with no null check, so all of
            // them must be set; SetChartArea, by contrast, tolerates nulls.
            return new VChartArea()
            {
                AutoLayout = AutoLayout,
                BackColor = BackColor,
                ForeColor = ForeColor,
                Border = Border.Copy(),
                Padding = Padding.Copy(),
                FillStyle = FillStyle.Copy(),
                EmptyChartText = EmptyChartText.Copy(),
                SmallChartText = SmallChartText.Copy(),
            };
        }
        public void SetChartArea(ChartControl chartControl)
        {
            chartControl.AutoLayout = AutoLayout;
            // StringToColor reverses the ColorToString used when the colors were read in the
            // constructors.
            chartControl.BackColor = SerialUtils.StringToColor(BackColor);
            chartControl.ForeColor = SerialUtils.StringToColor(ForeColor);
            // A null nested setting is skipped by the null-conditional call, which leaves that
            // part of the control as it was before.
            Border?.SetBorder(chartControl);
            Padding?.SetPadding(chartControl);
            FillStyle?.SetFillStyle(chartControl);
            EmptyChartText?.SetEmptyChartTextToControl(chartControl);
            SmallChartText?.SetSmallChartTextToControl(chartControl);
        }
    }
}
