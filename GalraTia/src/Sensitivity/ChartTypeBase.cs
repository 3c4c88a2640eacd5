/*
 * Chart modes that turn report records into DevExpress series for one variable through a
 * RecordAdapter. Each mode caches the result per variable index, so the adapter builds a
 * variable's series only on the first request and later requests get the same array. The Type text
 * is what ToString shows.
 */
using System.Collections.Generic;
using DevExpress.XtraCharts;
using GalraTia.Sensitivity;

namespace GalraTia.Sensitivity
{
    internal abstract class ChartTypeBase
    {
        protected ChartTypeBase(string type) { Type = type; }

        public string Type;
        /// <summary>
        /// Built series keyed by variable index; an entry, once added, is returned as is on every
        /// later call.
        /// </summary>
        protected Dictionary<int, Series[]> _series = new Dictionary<int, Series[]>();

        public override string ToString() { return Type; }
        public abstract Series[] GetSeries(RecordAdapter adapter, int variableIndex);
    }

    internal class IndividualRunsChartType : ChartTypeBase
    {
        public IndividualRunsChartType() : base("Individual Runs") { }

        public override Series[] GetSeries(RecordAdapter adapter, int variableIndex)
        {
            if (!_series.ContainsKey(variableIndex))
            {
                var all = new List<Series>();
                var added = new List<Series>();
                // Only the full list is cached; the list of series new to this call is not used.
                adapter.GetSeries(variableIndex, all, added);
                _series.Add(variableIndex, all.ToArray());
            }

            return _series[variableIndex];
        }
    }

    internal class ConfidenceBoundsChartType : ChartTypeBase
    {
        public ConfidenceBoundsChartType() : base("Confidence Bounds") { }
        public override Series[] GetSeries(RecordAdapter adapter, int variableIndex)
        {
            // A negative index yields null and adds no cache entry.
            if (variableIndex < 0) return null;
            if (!_series.ContainsKey(variableIndex))
            {
                var series = new List<Series>();
                adapter.GetConfidenceBoundsSeries(variableIndex, series);
                _series.Add(variableIndex, series.ToArray());
            }

            return _series[variableIndex];
        }
    }
}
