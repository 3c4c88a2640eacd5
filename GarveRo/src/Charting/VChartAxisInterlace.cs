/*
 * Stores whether an axis draws alternating interlaced bands, along with their color and fill
 * style. These are properties of Axis itself, so both the constructor and SetInterlace take the
 * whole Axis. The fill style is read from Axis.InterlacedFillStyle and written back through the
 * Axis overload of VFillStyle.SetFillStyle.
 */
using DevExpress.XtraCharts;
using System;
using System.Drawing;
using GarveRo.Serial;
using System.Xml.Serialization;

namespace GarveRo.Charting
{
    [Serializable]
    public class VChartAxisInterlace
    {
        [XmlAttribute]
        public bool Enabled { get; set; }
        [XmlAttribute]
        public string Color { get; set; }
        public VFillStyle FillStyle { get; set; }

        public VChartAxisInterlace()
        {
            // Interlacing starts off, with white bands and a default fill.
            Enabled = false;
            Color = SerialUtils.ColorToString(System.Drawing.Color.White);
            FillStyle = new VFillStyle();
        }

        public VChartAxisInterlace(Axis axis)
        {
            Enabled = axis.Interlaced;

            Color = SerialUtils.ColorToString(axis.InterlacedColor);
            FillStyle = new VFillStyle(axis.InterlacedFillStyle);
        }

        public VChartAxisInterlace(VChartAxisInterlace interlace)
        {
            Enabled = interlace.Enabled;
            Color = interlace.Color;
            FillStyle = new VFillStyle(interlace.FillStyle);
        }

        public VChartAxisInterlace Copy()
        {
            return new VChartAxisInterlace() 
            {
                Enabled = Enabled,
                Color = Color,
                FillStyle = FillStyle.Copy(),
            };
        }

        public void SetInterlace(Axis axis)
        {
            axis.Interlaced = Enabled;
            axis.InterlacedColor = SerialUtils.StringToColor(Color);
            // The fill is applied by passing the whole axis, whereas the constructor reads
            // InterlacedFillStyle directly.
            FillStyle.SetFillStyle(axis);
        }
    }
}
