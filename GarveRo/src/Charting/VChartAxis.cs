/*
 * Stores the settings of one DevExpress chart axis: name, visibility, color, thickness, direction,
 * alignment, logarithmic scale, minor count, ranges, scale options, interlacing, title, tickmarks,
 * grid lines, labels and custom labels. Simple values sit on this class as XML attributes. Each
 * group is a nested V-type built from the matching part of the Axis. The object can be created
 * with defaults, read from a live Axis, cloned from another VChartAxis or duplicated with Copy.
 * SetChartAxis writes it all back to an Axis and delegates each group to that group's own setter.
 */
using DevExpress.Utils;
using DevExpress.XtraCharts;
using System;
using System.Drawing;
using GarveRo.Serial;
using System.Xml.Serialization;

namespace GarveRo.Charting
{
    [Serializable]
    public class VChartAxis
    {
        [XmlAttribute]
        public string Name { get; set; }
        [XmlAttribute]
        public DefaultBoolean Visibility { get; set; }

        [XmlAttribute]
        public AxisAlignment AxisAlignment { get; set; }
        [XmlAttribute]
        public string Color { get; set; }
        [XmlAttribute]
        public int Thickness { get; set; }

        [XmlAttribute]
        public bool Reverse { get; set; }

        [XmlAttribute]
        public bool Logarithmic { get; set; }
        [XmlAttribute]
        public double LogarithmicBase { get; set; }

        /// <summary>
        /// Numeric and date-time scale options are kept apart, as they are on the Axis, and
        /// SetChartAxis does not write either one back to an AxisY.
        /// </summary>
        public VChartAxisScaleOptions NumericScaleOptions { get; set; }
        public VChartAxisScaleOptions DateTimeScaleOptions { get; set; }

        public VChartAxisRange VisualRange { get; set; }
        public VChartAxisWholeRange WholeRange { get; set; }
        public VChartAxisInterlace Interlace { get; set; }
        public VChartAxisTitle Title { get; set; }
        public VChartAxisTickmarks Tickmarks { get; set; }
        public VChartAxisGridLines GridLines { get; set; }
        public VChartAxisLabel Label { get; set; }
        public VCustomLabelCollection CustomLabels { get; set; }
        public int MinorCount { get; set; }

        public VChartAxis()
        {
            // The defaults give a visible, light-gray axis one pixel thick at the near side, a
            // linear scale with base 10 ready in case Logarithmic is turned on, a MinorCount of 4,
            // and an automatic visual range.
            Visibility = DefaultBoolean.True;

            Name = "Axis 1";
            Color = SerialUtils.ColorToString(System.Drawing.Color.LightGray);
            Thickness = 1;

            Reverse = false;
            AxisAlignment = AxisAlignment.Near;

            Logarithmic = false;
            LogarithmicBase = 10;
            MinorCount = 4;

            VisualRange = new VChartAxisRange();
            WholeRange = new VChartAxisWholeRange();

            NumericScaleOptions = new VChartAxisScaleOptions();
            DateTimeScaleOptions = new VChartAxisScaleOptions();

            Interlace = new VChartAxisInterlace();
            Title = new VChartAxisTitle();
            Tickmarks = new VChartAxisTickmarks();
            GridLines = new VChartAxisGridLines();
            Label = new VChartAxisLabel();
                
            CustomLabels = new VCustomLabelCollection();
        }

        public VChartAxis(Axis axis)
        {
            // A Default visibility on the axis is saved as False, and SetChartAxis applies the
            // same mapping on the way back.
            Visibility = axis.Visibility == DefaultBoolean.Default ? DefaultBoolean.False : axis.Visibility;
            Name = axis.Name;
            Color = SerialUtils.ColorToString(axis.Color);
            Thickness = axis.Thickness;

            Reverse = axis.Reverse;
            AxisAlignment = axis.Alignment;

            Logarithmic = axis.Logarithmic;
            LogarithmicBase = axis.LogarithmicBase;
            MinorCount = axis.MinorCount;

            VisualRange = new VChartAxisRange(axis.VisualRange);
            WholeRange = new VChartAxisWholeRange(axis.WholeRange);

            NumericScaleOptions = new VChartAxisScaleOptions(axis.NumericScaleOptions);
            DateTimeScaleOptions = new VChartAxisScaleOptions(axis.DateTimeScaleOptions);

            // Interlace reads the whole axis because the interlace flag, color and fill style are
            // properties of Axis itself rather than of a sub-object.
            Interlace = new VChartAxisInterlace(axis);
            Title = new VChartAxisTitle(axis.Title);
            Tickmarks = new VChartAxisTickmarks(axis.Tickmarks);
            GridLines = new VChartAxisGridLines(axis.GridLines);
            Label = new VChartAxisLabel(axis.Label);

            CustomLabels = new VCustomLabelCollection(axis.CustomLabels);
        }


        /// <summary>
        /// Rebuilds every nested group through that group's own copy constructor. Copy below does
        /// the same through each group's Copy method, so it needs every group to be set.
        /// </summary>
        public VChartAxis(VChartAxis axis)
        {
            Visibility = axis.Visibility;
            Name = axis.Name;
            Color = axis.Color;
            Thickness = axis.Thickness;

            Reverse = axis.Reverse;
            AxisAlignment = axis.AxisAlignment;

            Logarithmic = axis.Logarithmic;
            LogarithmicBase = axis.LogarithmicBase;
            MinorCount = axis.MinorCount;

            VisualRange = new VChartAxisRange(axis.VisualRange);
            WholeRange = new VChartAxisWholeRange(axis.WholeRange);

            NumericScaleOptions = new VChartAxisScaleOptions(axis.NumericScaleOptions);
            DateTimeScaleOptions = new VChartAxisScaleOptions(axis.DateTimeScaleOptions);

            Interlace = new VChartAxisInterlace(axis.Interlace);
            Title = new VChartAxisTitle(axis.Title);
            Tickmarks = new VChartAxisTickmarks(axis.Tickmarks);
            GridLines = new VChartAxisGridLines(axis.GridLines);
            Label = new VChartAxisLabel(axis.Label);

            CustomLabels = new VCustomLabelCollection(axis.CustomLabels);
        }

        public VChartAxis Copy()
        {
            return new VChartAxis()
            {
                Visibility = Visibility,
                Name = Name,
                Color = Color,
                Thickness = Thickness,

                Reverse = Reverse,
                AxisAlignment = AxisAlignment,

                Logarithmic = Logarithmic,
                LogarithmicBase = LogarithmicBase,
                MinorCount = MinorCount,

                VisualRange = VisualRange.Copy(),
                WholeRange = WholeRange.Copy(),

                NumericScaleOptions = NumericScaleOptions.Copy(),
                DateTimeScaleOptions = DateTimeScaleOptions.Copy(),

                Interlace = Interlace.Copy(),
                Title = Title.Copy(),
                Tickmarks = Tickmarks.Copy(),
                GridLines = GridLines.Copy(),
                Label = Label.Copy(),

                CustomLabels = CustomLabels.Copy(),
            };
        }

        /// <summary>
        /// Writes the stored settings onto an existing Axis in a set order: the scalar properties
        /// first, then the whole range, then the scale options (skipped for AxisY), then the visual
        /// range, and then the remaining groups.
        /// </summary>
        public void SetChartAxis(Axis axis)
        {
            axis.Visibility = Visibility == DefaultBoolean.Default ? DefaultBoolean.False : Visibility;
            axis.Name = Name;
            axis.Color = SerialUtils.StringToColor(Color);
            axis.Thickness = Thickness;

            axis.Reverse = Reverse;
            axis.Alignment = AxisAlignment;

            axis.Logarithmic = Logarithmic;
            axis.LogarithmicBase = LogarithmicBase;
            axis.MinorCount = MinorCount;

            // The whole range goes in before the visual range, which DevExpress keeps inside the
            // whole range.
            WholeRange.SetWholeRange(axis.WholeRange);

            // чтобы NumericScaleOptions и DateTimeScaleOptions не вызывали изменение 
            // auto range c manual в AxisY (т.к. исторически там один диапазон значений)
            if (!(axis is AxisY))
            {
                // Only axes other than AxisY receive the stored scale options, so an AxisY keeps
                // the scale options it already has.
                NumericScaleOptions.SetNumericScaleOptions(axis.NumericScaleOptions);
                DateTimeScaleOptions.SetDateTimeScaleOptionss(axis.DateTimeScaleOptions);
            }

            VisualRange.SetVisualRange(axis.VisualRange);

            Interlace.SetInterlace(axis);
            Title.SetAxisTitle(axis.Title);
            Tickmarks.SetTickmarks(axis.Tickmarks);
            GridLines.SetGridLines(axis.GridLines);
            Label.SetLabel(axis.Label);

            // Custom labels are written last, into the axis's own CustomLabels collection.
            CustomLabels.SetCustomLabelsToAxis(axis.CustomLabels);
        }

    }
}
