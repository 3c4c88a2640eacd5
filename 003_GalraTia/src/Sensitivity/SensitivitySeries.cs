using DevExpress.XtraCharts;

using SynoLio.Results;
using System.Drawing;

namespace GalraTia.Sensitivity
{
    /// <summary>
    /// Chart series that can produce its own crosshair tooltip from the report it belongs to.
    /// </summary>
    abstract class SensitivitySeriesBase : Series
    {
        public abstract string GetToolTipText(RuntimeTaskReportSensitivity report, CrosshairElement crossElement);
    }

    class IndividualSeries : SensitivitySeriesBase
    {
        /// <summary>
        /// One line series per simulation run.
        /// </summary>
        public IndividualSeries(string name)
        {
            Name = name;
            View = new LineSeriesView();
        }

        /// <summary>
        /// Lists the run number, the variable value at the point, then every sensitivity parameter
        /// of the run; Parameters must have at least ParamInfos.Length entries.
        /// </summary>
        public override string GetToolTipText(RuntimeTaskReportSensitivity report, CrosshairElement crossElement)
        {
            // No separator is written between the variable name and its value.
            var res = $"Run {Iteration}\n{report.FieldInfos[VarIndex].VariableName}{crossElement.SeriesPoint.Values[0]:#.4}";
            for (int i = 0; i < report.ParamInfos.Length; i++)
            {
                string varname = report.ParamInfos[i].VariableName;
                double value = Parameters[i];
                res += $"\n{varname}:{value:#.4}";
            }

            return res;
        }

        public double[] Parameters { get; set; }
        public int VarIndex { get; set; }
        public int Iteration { get; set; }
    }

    /// <summary>
    /// Range area series holding the low and high bounds of one percentile band per saved time.
    /// </summary>
    class ConfidenceBoundsSeries : SensitivitySeriesBase
    {
        /// <summary>
        /// The color argument is not applied to the series.
        /// </summary>
        public ConfidenceBoundsSeries(string name, int percentile, Color color)
        {
            Percentile = percentile;
            Name = name;
            View = new RangeAreaSeriesView();
        }

        public override string GetToolTipText(RuntimeTaskReportSensitivity report, CrosshairElement crossElement)
        {
            return $"{Name} lo:{crossElement.SeriesPoint.Values[0]:#.3} hi:{crossElement.SeriesPoint.Values[1]:#.3}";
        }

        /// <summary>
        /// Band width in tenths of a percent, so 950 means the central 95% of runs.
        /// </summary>
        public int Percentile { get; set; }
    }
}
