/*
 * Keeps the six scrolling switches of a DevExpress XY chart diagram as plain booleans that
 * XmlSerializer writes as attributes. A diagram constructor reads each switch from the diagram and
 * its ScrollingOptions. The matching SetChartScrollingOptions overload writes them back with the
 * same pairing, so reading one diagram and setting another carries all six across. XYDiagram and
 * XYDiagram2D get separate overloads with identical bodies. The copy constructor and Copy both
 * give a new instance holding the same six values.
 */
using System;
using SynoLio;
using System.Xml.Serialization;
using DevExpress.XtraCharts;
using DevExpress.Utils;
using GarveRo.Serial;

namespace GarveRo.Charting {
    [Serializable]
    public class VChartScrollingOptions {

        #region Properties

        [XmlAttribute]
        public bool EnableAxisXScrolling { get; set; }

        [XmlAttribute]
        public bool EnableAxisYScrolling { get; set; }

        [XmlAttribute]
        public bool UseScrollBars { get; set; }

        [XmlAttribute]
        public bool KeyboardScrolling { get; set; }

        [XmlAttribute]
        public bool MouseScrolling { get; set; }

        [XmlAttribute]
        public bool TouchDeviceScrolling { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Every switch starts true. XmlSerializer builds instances through this constructor, so an
        /// attribute missing from stored XML leaves that switch on.
        /// </summary>
        public VChartScrollingOptions() {
            EnableAxisXScrolling = true;
            EnableAxisYScrolling = true;
            UseScrollBars = true;
            KeyboardScrolling = true;
            MouseScrolling = true;
            TouchDeviceScrolling = true;
        }

        /// <summary>
        /// Property names differ from the diagram's: KeyboardScrolling, MouseScrolling and
        /// TouchDeviceScrolling come from UseKeyboard, UseMouse and UseTouchDevice on
        /// ScrollingOptions, while the two axis switches sit on the diagram itself.
        /// </summary>
        public VChartScrollingOptions(DevExpress.XtraCharts.XYDiagram diagram) {
            EnableAxisXScrolling = diagram.EnableAxisXScrolling;
            EnableAxisYScrolling = diagram.EnableAxisYScrolling;
            UseScrollBars = diagram.ScrollingOptions.UseScrollBars;
            KeyboardScrolling = diagram.ScrollingOptions.UseKeyboard;
            MouseScrolling = diagram.ScrollingOptions.UseMouse;
            TouchDeviceScrolling = diagram.ScrollingOptions.UseTouchDevice;
        }

        public VChartScrollingOptions(DevExpress.XtraCharts.XYDiagram2D diagram) {
            EnableAxisXScrolling = diagram.EnableAxisXScrolling;
            EnableAxisYScrolling = diagram.EnableAxisYScrolling;
            UseScrollBars = diagram.ScrollingOptions.UseScrollBars;
            KeyboardScrolling = diagram.ScrollingOptions.UseKeyboard;
            MouseScrolling = diagram.ScrollingOptions.UseMouse;
            TouchDeviceScrolling = diagram.ScrollingOptions.UseTouchDevice;
        }

        /// <summary>
        /// Gives the same result as Copy; a null argument throws NullReferenceException before any
        /// property is set.
        /// </summary>
        public VChartScrollingOptions(VChartScrollingOptions scrollingOptions) {
            EnableAxisXScrolling = scrollingOptions.EnableAxisXScrolling;
            EnableAxisYScrolling = scrollingOptions.EnableAxisYScrolling;
            UseScrollBars = scrollingOptions.UseScrollBars;
            KeyboardScrolling = scrollingOptions.KeyboardScrolling;
            MouseScrolling = scrollingOptions.MouseScrolling;
            TouchDeviceScrolling = scrollingOptions.TouchDeviceScrolling;
        }

        #endregion

        #region Methods

        public VChartScrollingOptions Copy() {
            var copy = new VChartScrollingOptions() {
                EnableAxisXScrolling = this.EnableAxisXScrolling,
                EnableAxisYScrolling = this.EnableAxisYScrolling,
                UseScrollBars = this.UseScrollBars,
                KeyboardScrolling = this.KeyboardScrolling,
                MouseScrolling = this.MouseScrolling,
                TouchDeviceScrolling = this.TouchDeviceScrolling
            };

            return copy;
        }

        /// <summary>
        /// Writes into the diagram's existing ScrollingOptions object rather than assigning a new
        /// one, so that object's other settings are left as they were.
        /// </summary>
        public void SetChartScrollingOptions(DevExpress.XtraCharts.XYDiagram diagram) {
            diagram.EnableAxisXScrolling = EnableAxisXScrolling;
            diagram.EnableAxisYScrolling = EnableAxisYScrolling;
            diagram.ScrollingOptions.UseScrollBars = UseScrollBars;
            diagram.ScrollingOptions.UseKeyboard = KeyboardScrolling;
            diagram.ScrollingOptions.UseMouse = MouseScrolling;
            diagram.ScrollingOptions.UseTouchDevice = TouchDeviceScrolling;
        }

        /// <summary>
        /// Same mapping as the XYDiagram overload, for a 2D diagram.
        /// </summary>
        public void SetChartScrollingOptions(DevExpress.XtraCharts.XYDiagram2D diagram) {
            diagram.EnableAxisXScrolling = EnableAxisXScrolling;
            diagram.EnableAxisYScrolling = EnableAxisYScrolling;
            diagram.ScrollingOptions.UseScrollBars = UseScrollBars;
            diagram.ScrollingOptions.UseKeyboard = KeyboardScrolling;
            diagram.ScrollingOptions.UseMouse = MouseScrolling;
            diagram.ScrollingOptions.UseTouchDevice = TouchDeviceScrolling;
        }

        #endregion
    }
}
