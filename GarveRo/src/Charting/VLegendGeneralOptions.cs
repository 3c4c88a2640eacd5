/*
 * Carries a legend's visibility, placement, direction, item spacing, check-box flag, size limits
 * and margins between a DevExpress Legend and XML. Values come in from a Legend or another
 * instance, are duplicated with Copy, and go back through SetLegendGeneralOptions, which hands the
 * margins to VRectangleIndents.SetLegendMargins. Visibility is never stored or applied as
 * DefaultBoolean.Default, because both directions turn it into False.
 */
using DevExpress.Utils;
using DevExpress.XtraCharts;
using System;

namespace GarveRo.Charting
{
    [Serializable]
    public class VLegendGeneralOptions
    {
        [System.Xml.Serialization.XmlAttribute]
        public DefaultBoolean Visibility { get; set; }

        [System.Xml.Serialization.XmlAttribute]
        public LegendAlignmentHorizontal AlignmentHorizontal { get; set; }
        [System.Xml.Serialization.XmlAttribute]
        public LegendAlignmentVertical AlignmentVertical { get; set; }
        [System.Xml.Serialization.XmlAttribute]
        public LegendDirection Direction { get; set; }
        [System.Xml.Serialization.XmlAttribute]
        public bool EquallySpacedItems { get; set; }
        [System.Xml.Serialization.XmlAttribute]
        public bool UseCheckBoxes { get; set; }
        [System.Xml.Serialization.XmlAttribute]
        public double MaxHorizontalPercentage { get; set; }
        [System.Xml.Serialization.XmlAttribute]
        public double MaxVerticalPercentage { get; set; }

        public VRectangleIndents Margins { get; set; }


        /// <summary>
        /// XmlSerializer builds instances here, so these defaults hold for attributes absent from
        /// the XML; a new instance describes a hidden legend placed outside the chart on the right,
        /// at the top.
        /// </summary>
        public VLegendGeneralOptions()
        {
            Visibility = DefaultBoolean.False;

            UseCheckBoxes = false;
            AlignmentHorizontal = LegendAlignmentHorizontal.RightOutside;
            AlignmentVertical = LegendAlignmentVertical.Top;
            Direction = LegendDirection.TopToBottom;
            EquallySpacedItems = true;
            MaxHorizontalPercentage = 100;
            MaxVerticalPercentage = 100;

            Margins = new VRectangleIndents();
        }
        /// <summary>
        /// Example: a legend whose Visibility is Default is stored as False, so applying it back
        /// later hides the legend explicitly instead of passing Default back.
        /// </summary>
        public VLegendGeneralOptions(Legend chartLegend) 
        {
            Visibility = (chartLegend.Visibility == DefaultBoolean.Default) ?
                                                       DefaultBoolean.False : chartLegend.Visibility;

            AlignmentHorizontal = chartLegend.AlignmentHorizontal;
            AlignmentVertical = chartLegend.AlignmentVertical;
            Direction = chartLegend.Direction;
            EquallySpacedItems = chartLegend.EquallySpacedItems;
            MaxHorizontalPercentage = chartLegend.MaxHorizontalPercentage;
            MaxVerticalPercentage = chartLegend.MaxVerticalPercentage;
            UseCheckBoxes = chartLegend.UseCheckBoxes;

            Margins = new VRectangleIndents(chartLegend.Margins);
        }
        public VLegendGeneralOptions(VLegendGeneralOptions legendGeneralOptions) 
        {
            Visibility = legendGeneralOptions.Visibility;

            AlignmentHorizontal = legendGeneralOptions.AlignmentHorizontal;
            AlignmentVertical = legendGeneralOptions.AlignmentVertical;
            Direction = legendGeneralOptions.Direction;
            EquallySpacedItems = legendGeneralOptions.EquallySpacedItems;
            MaxHorizontalPercentage = legendGeneralOptions.MaxHorizontalPercentage;
            MaxVerticalPercentage = legendGeneralOptions.MaxVerticalPercentage;
            UseCheckBoxes = legendGeneralOptions.UseCheckBoxes;

            Margins = new VRectangleIndents(legendGeneralOptions.Margins);
        }
        /// <summary>
        /// Margins.Copy() is called without a null check, so Copy throws NullReferenceException
        /// when Margins is null, while SetLegendGeneralOptions simply skips null margins.
        /// </summary>
        public VLegendGeneralOptions Copy()
        {
            return new VLegendGeneralOptions()
            {
                Visibility = Visibility,
                AlignmentHorizontal = AlignmentHorizontal,
                AlignmentVertical = AlignmentVertical,
                Direction = Direction,
                EquallySpacedItems = EquallySpacedItems,
                MaxHorizontalPercentage = MaxHorizontalPercentage,
                MaxVerticalPercentage = MaxVerticalPercentage,
                UseCheckBoxes = UseCheckBoxes,

                Margins = Margins.Copy()
            };
        }

        /// <summary>
        /// Direction is assigned before the check below, which reads it back from the legend.
        /// </summary>
        public void SetLegendGeneralOptions(Legend chartLegend) 
        {
            chartLegend.Visibility = (Visibility == DefaultBoolean.Default) ?
                                                    DefaultBoolean.False : Visibility;
            chartLegend.AlignmentHorizontal = AlignmentHorizontal;
            chartLegend.AlignmentVertical = AlignmentVertical;
            chartLegend.Direction = Direction;

            // EquallySpacedItems is written only when the direction is not TopToBottom; with
            // TopToBottom the legend keeps its current value whatever this object holds. Example:
            // Direction TopToBottom with EquallySpacedItems false leaves the legend's setting
            // unchanged.
            if (chartLegend.Direction != LegendDirection.TopToBottom)
            {
                chartLegend.EquallySpacedItems = EquallySpacedItems;
            }
            chartLegend.MaxHorizontalPercentage = MaxHorizontalPercentage;
            chartLegend.MaxVerticalPercentage = MaxVerticalPercentage;
            chartLegend.UseCheckBoxes = UseCheckBoxes;

            // A null Margins skips the margin update, and the other properties are still applied.
            Margins?.SetLegendMargins(chartLegend);
        }
    }
}
