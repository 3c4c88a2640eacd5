/*
 * Chart series types that also build their own crosshair tooltip text from the report.
 * IndividualSeries draws one run of one variable as a line. ConfidenceBoundsSeries draws one band
 * as a range area whose points carry a low and a high value.
 */
using DevExpress.XtraCharts;

using SynoLio.Results;
using System.Drawing;

namespace GalraTia.Sensitivity
{
    abstract class SensitivitySeriesBase : Series
    {
        public abstract string GetToolTipText(RuntimeTaskReportSensitivity report, CrosshairElement crossElement);
    }

    class IndividualSeries : SensitivitySeriesBase
    {
        public IndividualSeries(string name)
        {
            Name = name;
            View = new LineSeriesView();
        }

        public override string GetToolTipText(RuntimeTaskReportSensitivity report, CrosshairElement crossElement)
        {
            // Parameters must line up with report.ParamInfos by index, and VarIndex indexes
            // FieldInfos; the hovered value is shown to four decimals.
            var res = $"Run {Iteration}\n{report.FieldInfos[VarIndex].VariableName}:{crossElement.SeriesPoint.Values[0]:0.####}";
            for (int i = 0; i < report.ParamInfos.Length; i++)
            {
                string varname = report.ParamInfos[i].VariableName;
                double value = Parameters[i];
                res += $"\n{varname}:{value:0.####}";
            }

            return res;
        }

        public double[] Parameters { get; set; }
        public int VarIndex { get; set; }
        public int Iteration { get; set; }
    }

    class ConfidenceBoundsSeries : SensitivitySeriesBase
    {
        public ConfidenceBoundsSeries(string name, int percentile, Color color)
        {
            // Percentile is in tenths of a percent, as RecordAdapter reads it: 950 is the 95%
            // band.
            Percentile = percentile;
            Name = name;
            View = new RangeAreaSeriesView { Color = color };
        }

        public override string GetToolTipText(RuntimeTaskReportSensitivity report, CrosshairElement crossElement)
        {
            // Values[0] and Values[1] are the band's low and high edges, in the order
            // RecordAdapter adds them.
            return $"{Name} lo:{crossElement.SeriesPoint.Values[0]:0.###} hi:{crossElement.SeriesPoint.Values[1]:0.###}";
        }

        public int Percentile { get; set; }
    }
}
