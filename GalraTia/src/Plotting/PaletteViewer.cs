/*
 * Runs as its own application and previews a named palette as a bar chart, with one single-colour
 * series per colour. Three editors feed the _lineWidth, _paletteName and _maxColors fields. Each
 * change handler compares the new value with its field and calls PopulateView only on a real
 * change. PopulateView clears the chart and rebuilds every series from the shared palette helper.
 */
using DevExpress.XtraCharts;
using DevExpress.XtraEditors;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace GalraTia.Plotting
{
    public partial class PaletteViewer : XtraForm
    {
        private float _lineWidth;
        private string _paletteName;
        private int _maxColors = 100;

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            Application.Run(new PaletteViewer());
        }

        public PaletteViewer()
        {
            InitializeComponent();

            // The field is set before the editor, so the ValueChanged raised by the next line
            // finds no difference and skips a rebuild.
            _lineWidth = 3;
            lineWidthSpinEdit.Value = (decimal)_lineWidth;

            string[] comboBoxValues = Palettes.GetNames();

            this.paletteComboBoxEdit.Properties.Items.AddRange(comboBoxValues);
            // Selecting index 0 moves _paletteName away from null, so this handler call performs
            // the first PopulateView, using _maxColors of 100 from the field initializer.
            paletteComboBoxEdit.SelectedIndex = 0;

            _maxColors = 100;
            maxColorsSpinEdit.Value = (decimal)_maxColors;
        }

        private void PopulateView()
        {
            VChartPaletteHelper.MaxColors = _maxColors;
            VChartPaletteHelper.Init(_paletteName, PaletteScaleMode.Extrapolate, true);

            // Each colour gets a bar from y 0 to 1 at its own x; the third colour, for example,
            // sits at x = 3.
            double y1 = 0, y2 = 1, x = 1, xInc = 1;

            // BeginInit/EndInit wrap the clear and the additions so the chart applies them as one
            // batch.
            chartControl1.BeginInit();
            chartControl1.Series.Clear();
            for (int colorIx = 0; colorIx < _maxColors; colorIx++)
            {
                var color = VChartPaletteHelper.GetNextColor();
                var point1 = new SeriesPoint(x, new double[] { y1 });
                var point2 = new SeriesPoint(x, new double[] { y2 });
                // The cast below relies on a new Series defaulting to a side-by-side bar view.
                var series = new DevExpress.XtraCharts.Series() { View = { Color = color } };
                chartControl1.Series.Add(series);

                // Make all series use fixed-width, partially overlapping bars
                var barView = (SideBySideBarSeriesView)series.View;
                barView.BarWidth = 0.9;
                barView.BarDistanceFixed = 0;

                // Clear emptied the list first, so index colorIx is the series just added.
                chartControl1.Series[colorIx].Points.Add(point1);
                chartControl1.Series[colorIx].Points.Add(point2);
                x += xInc;
            }
            chartControl1.EndInit();
        }

        private void lineWidthSpinEdit_ValueChanged(object sender, EventArgs e)
        {
            var newLineWidth = (float)lineWidthSpinEdit.Value;
            // A tolerance of 1e-6 keeps float rounding of the decimal value from causing extra
            // rebuilds.
            if (Math.Abs(newLineWidth - _lineWidth) > 1e-6)
            {
                _lineWidth = newLineWidth;
                PopulateView();
            }
        }

        private void paletteComboBoxEdit_SelectedValueChanged(object sender, EventArgs e)
        {
            // The static Equals also handles a null _paletteName on the first selection.
            if (!Equals(_paletteName, (string)paletteComboBoxEdit.SelectedItem))
            {
                _paletteName = (string)paletteComboBoxEdit.SelectedItem;
                PopulateView();
            }
        }

        private void maxColorsSpinEdit_EditValueChanged(object sender, EventArgs e)
        {
            // The decimal value is truncated toward zero by the int cast.
            var newMaxColors = (int)maxColorsSpinEdit.Value;
            if (_maxColors != newMaxColors)
            {
                _maxColors = newMaxColors;
                PopulateView();
            }
        }
    }
}
