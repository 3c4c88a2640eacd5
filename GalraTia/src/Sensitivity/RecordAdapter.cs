/*
 * Turns the records of a sensitivity report into chart series and grid rows. Confidence bands are
 * rebuilt in full on each call. Individual-run series and rows are built incrementally: private
 * cursors remember how many records were already consumed, so each call handles only records
 * appended since the last one. Those new items are reported separately from the full list the
 * caller keeps. Times come from SaveTimeStamps when the report uses relative time and from
 * SaveTimeSlices otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraCharts;

using SynoLio.Results;
using VentityGlobals;

namespace GalraTia.Sensitivity
{
    internal class RecordAdapter
    {
        public RecordAdapter(RuntimeTaskReportSensitivity report) { _report = report; }

        readonly RuntimeTaskReportSensitivity _report;

        /// <summary>
        /// Fills the list with four range series, widest band first, each holding one point per
        /// saved time whose two values are the band's low and high edges across all runs.
        /// Percentiles are in tenths of a percent, so 1000 is the full range.
        /// </summary>
        internal void GetConfidenceBoundsSeries(int varIndex, List<Series> series)
        {
            series.Clear();
            series.Add(new ConfidenceBoundsSeries("100%", 1000, System.Drawing.Color.BurlyWood));
            series.Add(new ConfidenceBoundsSeries("95%", 950, System.Drawing.Color.Aquamarine));
            series.Add(new ConfidenceBoundsSeries("75%", 750, System.Drawing.Color.Yellow));
            series.Add(new ConfidenceBoundsSeries("50%", 500, System.Drawing.Color.Red));

            double[] values = new double[_report.Records.Count];
            // With no records the four series are returned without points.
            if (values.Length == 0)
                return;

            int timecount = _report.IsRelativeTime ? _report.SaveTimeStamps.Length : _report.SaveTimeSlices.Length;
            for (int i = 0; i < timecount; i++)
            {
                for (int j = 0; j < values.Length; j++)
                {
                    // A missing record or missing variable leaves that run's slot holding its
                    // value from the previous time, or 0 at the first time.
                    if (_report.Records[j]?.Values[varIndex] != null)
                        values[j] = _report.Records[j].Values[varIndex][i];
                }

                // Sorting a copy lets each band be read by index (the band edges are order
                // statistics of the runs at this time) and keeps each run's slot for the next step.
                double[] sorted = (double[])values.Clone();
                Array.Sort(sorted);
                for (var index = 0; index < series.OfType<ConfidenceBoundsSeries>().Count(); index++)
                {
                    var s = (ConfidenceBoundsSeries)series[index];
                    // Half of the excluded share, trimmed from each end. Example with 21 records
                    // and the 95% band: percent is 25, minIndex is (int)(25*20/1000) = 0 and
                    // maxIndex is (int)(975*20/1000) = 19. For the 50% band they are 5 and 15, and
                    // for 100% they are 0 and 20.
                    double percent = (1000 - s.Percentile) / 2.0;
                    double minIndex = (int)(percent * (_report.Records.Count - 1) / 1000.0);
                    double maxIndex = (int)((1000.0 - percent) * (_report.Records.Count - 1) / 1000.0);
                    double min = sorted[(int)minIndex];
                    double max = sorted[(int)maxIndex];
                    var point = _report.IsRelativeTime
                        ? new SeriesPoint(_report.SaveTimeStamps[i], new[] { min, max })
                        : new SeriesPoint(_report.SaveTimeSlices[i], new[] { min, max });
                    s.Points.Add(point);
                }
            }
        }

        /// <summary>
        /// Appends one line series per record added since the previous call to seriesAll and puts
        /// just those into seriesNew. Asking for a different variable than last time clears
        /// seriesAll and starts again from the first record.
        /// </summary>
        internal void GetSeries(int varIndex, List<Series> seriesAll, List<Series> seriesNew)
        {
            int count = _report.Records.Count;
            if (varIndex != _lastVarIndex)
            {
                _seriesLastIndex = 0;
                seriesAll.Clear();
            }
            _lastVarIndex = varIndex;

            seriesNew.Clear();
            int delta = count - _seriesLastIndex;
            // No new records: seriesNew stays empty and seriesAll is untouched.
            if (delta < 1)
                return;
            var list = _report.Records.GetRange(_seriesLastIndex, delta);
            foreach (var record in list)
            {
                // The name counts series already in seriesAll, so it gives the run's position from
                // zero, not its Iteration.
                var series = new IndividualSeries("Run " + seriesAll.Count().ToString())
                {
                    Parameters = record.Parameters,
                    VarIndex = varIndex,
                    Iteration = record.Iteration
                };
                // A run without values for the variable gets an empty series.
                double[] vars = record.Values[varIndex] ?? new double[0];
                var points = new SeriesPoint[vars.Length];
                if (_report.IsRelativeTime)
                {
                    // Point i takes saved time i as its argument, so a run's value array is
                    // matched to the time array by position.
                    for (int i = 0; i < vars.Length; i++)
                    {
                        double v = vars[i];
                        points[i] = new SeriesPoint(_report.SaveTimeStamps[i], new[] { v });
                    }
                }
                else
                {
                    for (int i = 0; i < vars.Length; i++)
                    {
                        double v = vars[i];
                        points[i] = new SeriesPoint(_report.SaveTimeSlices[i], new[] { v });
                    }
                }
                series.Points.AddRange(points);
                seriesAll.Add(series);
                seriesNew.Add(series);
            }
            _seriesLastIndex = _seriesLastIndex + delta;
        }

        /// <summary>
        /// Rewinds only the row cursor used by GetRecords, so its next call clears rowsAll and
        /// rebuilds from the first record; the series cursor is not touched.
        /// </summary>
        internal void Reset() { _lastIndex = 0; }

        /// <summary>
        /// Builds grid rows for records added since the previous call and adds them to both lists.
        /// With allTimes each record gives a row per saved time and the build restarts from the
        /// first record. Otherwise each record gives one row, for its last saved time.
        /// </summary>
        internal void GetRecords(List<object[]> rowsAll, List<object[]> rowsNew, bool allTimes = false)
        {
            int count = _report.Records.Count;
            if (allTimes)
            {
                _lastIndex = 0;
                rowsAll.Clear();
            }
            else if (_lastIndex == 0)
                rowsAll.Clear();
            rowsNew.Clear();

            int delta = count - _lastIndex;
            if (delta < 1)
                return;
            var list = _report.Records.GetRange(_lastIndex, delta);
            foreach (var record in list)
            {
                int timecount = _report.IsRelativeTime ? _report.SaveTimeStamps.Length : _report.SaveTimeSlices.Length;
                for (int t = allTimes ? 0 : (timecount - 1); t < timecount; t++)
                {
                    // Row layout: iteration, time, parameters, variable values, then noise and
                    // sensitivity seeds. Example with 2 parameters and 3 variables: length 9,
                    // parameters at 2 and 3, values at 4 to 6, seeds at 7 and 8.
                    var values = new object[4 + record.Parameters.Length + record.Values.Length];
                    values[0] = record.Iteration;
                    values[1] = _report.IsRelativeTime ? (object)_report.SaveTimeStamps[t] : _report.SaveTimeSlices[t];
                    int j = 0;
                    for (; j < record.Parameters.Length; j++)
                        values[j + 2] = double.IsNaN(record.Parameters[j]) ? null : (object)record.Parameters[j];
                    for (int i = 0; i < record.Values.Length; i++)
                    {
                        if (record.Values[i] != null)
                        {
                            double v = record.Values[i][t];
                            values[2 + j + i] = double.IsNaN(v) ? null : (object)v;
                        }
                        else
                            values[2 + j + i] = null;
                    }
                    values[values.Length - 2] = record.NoiseSeed;
                    values[values.Length - 1] = record.SensitivitySeed;
                    rowsAll.Add(values);
                    rowsNew.Add(values);
                }
            }

            _lastIndex = _lastIndex + delta;
        }

        private int _lastIndex;

        private int _seriesLastIndex;

        private int _lastVarIndex;
    }
}
