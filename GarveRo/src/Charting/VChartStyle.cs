/*
 * Holds one chart background color; the empty constructor leaves BackColor at Color.Empty.
 */
using SynoLio;
using System.Xml.Serialization;
using System.Drawing;

namespace GarveRo.Charting {
    public class VChartStyle {

        #region Properties

        public Color BackColor { get; set; }

        #endregion

        #region Constructors

        public VChartStyle() { }

        #endregion
    }
}
