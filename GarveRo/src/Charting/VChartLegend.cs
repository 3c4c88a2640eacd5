/*
 * Keeps a chart legend's settings as seven option groups that can be built with defaults, read
 * from a DevExpress Legend, copied, or written back to a ChartControl. Each group reads and writes
 * its own part of the legend, so this class only passes the calls on to them.
 */
using System;
using DevExpress.XtraCharts;

namespace GarveRo.Charting
{
    [Serializable]
    public class VChartLegend
    {
        public VLegendGeneralOptions General { get; set; }
        public VLegendAppearanceOptions Appearance { get; set; }
        public VLegendTextOptions Text { get; set; }
        public VLegendInteriorOptions Interior { get; set; }
        public VBorder Border { get; set; }
        public VShadow Shadow { get; set; }
        public VLegendMarkerOptions Marker { get; set; }


        /// <summary>
        /// Every group gets its own default object, so a new legend has no null groups.
        /// </summary>
        public VChartLegend()
        {
            General = new VLegendGeneralOptions();
            Text = new VLegendTextOptions();
            Appearance = new VLegendAppearanceOptions();
            Interior = new VLegendInteriorOptions();
            Border = new VBorder();
            Shadow = new VShadow();
            Marker = new VLegendMarkerOptions();
        }

        /// <summary>
        /// Border and Shadow are built from the legend's own sub-objects, while the other groups
        /// read the whole Legend.
        /// </summary>
        public VChartLegend(Legend chartLegend)
        {
            General = new VLegendGeneralOptions(chartLegend);
            Text = new VLegendTextOptions(chartLegend);
            Appearance = new VLegendAppearanceOptions(chartLegend);
            Border = new VBorder(chartLegend.Border);
            Interior = new VLegendInteriorOptions(chartLegend);
            Shadow = new VShadow(chartLegend.Shadow);
            Marker = new VLegendMarkerOptions(chartLegend);
        }

        /// <summary>
        /// Copy constructor for Legend
        /// </summary>
        /// <param name="chartLegend"></param>
        public VChartLegend(VChartLegend chartLegend)
        {
            // Each group goes to its copy constructor, and none of the source groups is
            // null-checked first.
            General = new VLegendGeneralOptions(chartLegend.General);
            Text = new VLegendTextOptions(chartLegend.Text);
            Appearance = new VLegendAppearanceOptions(chartLegend.Appearance);
            Border = new VBorder(chartLegend.Border);
            Interior = new VLegendInteriorOptions(chartLegend.Interior);
            Shadow = new VShadow(chartLegend.Shadow);
            Marker = new VLegendMarkerOptions(chartLegend.Marker);
        }

        /// <summary>
        /// Make a deep copy of this ChartLegend
        /// </summary>
        /// <returns></returns>
        public VChartLegend Copy()
        {
            // Appearance and Shadow are copied through their copy constructors.
            var clone = new VChartLegend
            {
                General = General.Copy(),
                Text = Text.Copy(),
                Appearance = new VLegendAppearanceOptions(Appearance),
                Shadow = new VShadow(Shadow),
                Border = Border.Copy(),
                Interior = Interior.Copy(),
                Marker = Marker.Copy()
            };
            // General, Text, Border, Interior and Marker are copied through their own Copy calls,
            // so each must be non-null; a null one makes Copy throw NullReferenceException.
            return clone;
        }

        public void SetLegendToControl(ChartControl chartControl)
        {
            // chartControl is dereferenced at once, so it must be non-null.
            Legend legend = chartControl.Legend;

            // A null group is skipped, leaving that part of the control's legend unchanged; only
            // Interior is applied without a check, so it must be set.
            if (General != null)
                General.SetLegendGeneralOptions(legend);
            if (Text != null)
                Text.SetLegendTextProperties(legend);
            if (Appearance != null)
                Appearance.SetLegendAppearanceOptions(legend);
            if (Border != null)
                Border.SetBorder(legend);
            Interior.SetLegendInteriorOptions(legend);
            if (Shadow != null)
                Shadow.SetShadow(legend);
            if (Marker != null)
                Marker.SetLegendMarkerOptions(legend);
        }
    }
}
