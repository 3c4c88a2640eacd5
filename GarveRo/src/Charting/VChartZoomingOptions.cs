/*
 * Keeps the zooming switches and the two maximum zoom percentages of a DevExpress XY chart diagram
 * as XML attributes. A diagram constructor reads the two axis switches from the diagram and the
 * rest from its ZoomingOptions. The matching SetChartZoomingOptions overload writes all eight back
 * with the same pairing, so reading one diagram and setting another copies them across. XYDiagram
 * and XYDiagram2D get separate overloads with identical bodies. The copy constructor and Copy both
 * return a new instance with the same eight values.
 */
using System;
using SynoLio;
using System.Xml.Serialization;
using DevExpress.XtraCharts;
using DevExpress.Utils;

namespace GarveRo.Charting {
    [Serializable]
    public class VChartZoomingOptions {

        #region Properties

        [XmlAttribute]
        public bool EnableAxisXZooming { get; set; }

        [XmlAttribute]
        public bool EnableAxisYZooming { get; set; }

        [XmlAttribute]
        public bool KeyboardZooming { get; set; }

        [XmlAttribute]
        public bool KeyboardWithMouseZooming { get; set; }

        [XmlAttribute]
        public bool MouseWheelZooming { get; set; }

        [XmlAttribute]
        public bool TouchDeviceZooming { get; set; }

        /// <summary>
        /// Upper limit on zoom along X, as a percentage; it is applied unchanged to
        /// ZoomingOptions.AxisXMaxZoomPercent.
        /// </summary>
        [XmlAttribute]
        public double AxisXMaxZoomPercent { get; set; }

        [XmlAttribute]
        public double AxisYMaxZoomPercent { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Every zoom input starts enabled. Because XmlSerializer constructs through here, an
        /// attribute missing from stored XML keeps these defaults.
        /// </summary>
        public VChartZoomingOptions() {
            EnableAxisXZooming = true;
            EnableAxisYZooming = true;
            KeyboardZooming = true;
            KeyboardWithMouseZooming = true;
            MouseWheelZooming = true;
            TouchDeviceZooming = true;

            // 10000.0 percent is the starting limit for both axes, and it stays whenever a stored
            // document lacks the attribute.
            AxisXMaxZoomPercent = 10000.0;
            AxisYMaxZoomPercent = 10000.0;
        }

        /// <summary>
        /// KeyboardZooming, KeyboardWithMouseZooming, MouseWheelZooming and TouchDeviceZooming come
        /// from UseKeyboard, UseKeyboardWithMouse, UseMouseWheel and UseTouchDevice. The
        /// percentages are copied without rounding or range checks.
        /// </summary>
        public VChartZoomingOptions(DevExpress.XtraCharts.XYDiagram diagram) {
            EnableAxisXZooming = diagram.EnableAxisXZooming;
            EnableAxisYZooming = diagram.EnableAxisYZooming;
            KeyboardZooming = diagram.ZoomingOptions.UseKeyboard;
            KeyboardWithMouseZooming = diagram.ZoomingOptions.UseKeyboardWithMouse;
            MouseWheelZooming = diagram.ZoomingOptions.UseMouseWheel;
            TouchDeviceZooming = diagram.ZoomingOptions.UseTouchDevice;
            AxisXMaxZoomPercent = diagram.ZoomingOptions.AxisXMaxZoomPercent;
            AxisYMaxZoomPercent = diagram.ZoomingOptions.AxisYMaxZoomPercent;
        }

        public VChartZoomingOptions(DevExpress.XtraCharts.XYDiagram2D diagram) {
            EnableAxisXZooming = diagram.EnableAxisXZooming;
            EnableAxisYZooming = diagram.EnableAxisYZooming;
            KeyboardZooming = diagram.ZoomingOptions.UseKeyboard;
            KeyboardWithMouseZooming = diagram.ZoomingOptions.UseKeyboardWithMouse;
            MouseWheelZooming = diagram.ZoomingOptions.UseMouseWheel;
            TouchDeviceZooming = diagram.ZoomingOptions.UseTouchDevice;
            AxisXMaxZoomPercent = diagram.ZoomingOptions.AxisXMaxZoomPercent;
            AxisYMaxZoomPercent = diagram.ZoomingOptions.AxisYMaxZoomPercent;
        }

        /// <summary>
        /// Same result as Copy; a null argument throws NullReferenceException.
        /// </summary>
        public VChartZoomingOptions(VChartZoomingOptions zoomingOptions) {
            EnableAxisXZooming = zoomingOptions.EnableAxisXZooming;
            EnableAxisYZooming = zoomingOptions.EnableAxisYZooming;
            KeyboardZooming = zoomingOptions.KeyboardZooming;
            KeyboardWithMouseZooming = zoomingOptions.KeyboardWithMouseZooming;
            MouseWheelZooming = zoomingOptions.MouseWheelZooming;
            TouchDeviceZooming = zoomingOptions.TouchDeviceZooming;
            AxisXMaxZoomPercent = zoomingOptions.AxisXMaxZoomPercent;
            AxisYMaxZoomPercent = zoomingOptions.AxisYMaxZoomPercent;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Starts from the defaults and then overwrites all eight values, so nothing of the
        /// defaults survives.
        /// </summary>
        public VChartZoomingOptions Copy() {
            var copy = new VChartZoomingOptions() {
                EnableAxisXZooming = this.EnableAxisXZooming,
                EnableAxisYZooming = this.EnableAxisYZooming,
                KeyboardZooming = this.KeyboardZooming,
                KeyboardWithMouseZooming = this.KeyboardWithMouseZooming,
                MouseWheelZooming = this.MouseWheelZooming,
                TouchDeviceZooming = this.TouchDeviceZooming,
                AxisXMaxZoomPercent = this.AxisXMaxZoomPercent,
                AxisYMaxZoomPercent = this.AxisYMaxZoomPercent
            };

            return copy;
        }

        /// <summary>
        /// Sets values on the diagram's existing ZoomingOptions object in place. The percentages
        /// are passed through without checks, so any limits on them are left to the diagram.
        /// </summary>
        public void SetChartZoomingOptions(DevExpress.XtraCharts.XYDiagram diagram) {
            diagram.EnableAxisXZooming = EnableAxisXZooming;
            diagram.EnableAxisYZooming = EnableAxisYZooming;
            diagram.ZoomingOptions.UseKeyboard = KeyboardZooming;
            diagram.ZoomingOptions.UseKeyboardWithMouse = KeyboardWithMouseZooming;
            diagram.ZoomingOptions.UseMouseWheel = MouseWheelZooming;
            diagram.ZoomingOptions.UseTouchDevice = TouchDeviceZooming;
            diagram.ZoomingOptions.AxisXMaxZoomPercent = AxisXMaxZoomPercent;
            diagram.ZoomingOptions.AxisYMaxZoomPercent = AxisYMaxZoomPercent;
        }

        /// <summary>
        /// Same mapping as the XYDiagram overload, for a 2D diagram.
        /// </summary>
        public void SetChartZoomingOptions(DevExpress.XtraCharts.XYDiagram2D diagram) {
            diagram.EnableAxisXZooming = EnableAxisXZooming;
            diagram.EnableAxisYZooming = EnableAxisYZooming;
            diagram.ZoomingOptions.UseKeyboard = KeyboardZooming;
            diagram.ZoomingOptions.UseKeyboardWithMouse = KeyboardWithMouseZooming;
            diagram.ZoomingOptions.UseMouseWheel = MouseWheelZooming;
            diagram.ZoomingOptions.UseTouchDevice = TouchDeviceZooming;
            diagram.ZoomingOptions.AxisXMaxZoomPercent = AxisXMaxZoomPercent;
            diagram.ZoomingOptions.AxisYMaxZoomPercent = AxisYMaxZoomPercent;
        }

        #endregion
    }
}
