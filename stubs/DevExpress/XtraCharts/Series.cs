// Stand-in for DevExpress.XtraCharts SeriesBase, Series, SeriesCollection, SeriesPoint and SeriesPointCollection,
// written from this program's callers.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using DevExpress.Utils;

namespace DevExpress.XtraCharts
{
    /// <summary>
    /// The settings a series shares with the chart's series template: its view (how it is drawn), the kind of its
    /// arguments and its point labels.
    /// </summary>
    public class SeriesBase
    {
        private SeriesViewBase _view = new SideBySideBarSeriesView();

        /// <summary>How the series is drawn; a new series draws bars.</summary>
        public SeriesViewBase View
        {
            get { return _view; }
            set { _view = value ?? new SideBySideBarSeriesView(); }
        }

        /// <summary>Auto takes the kind from the first point's argument (number, date, else text).</summary>
        public ScaleType ArgumentScaleType { get; set; } = ScaleType.Auto;
        /// <summary>Text of a series' line in the crosshair label: {S} series name, {A} argument, {V} value (with an optional format, {V:F2}).</summary>
        public string CrosshairLabelPattern { get; set; } = string.Empty;
        /// <summary>Whether each point's value is written beside it.</summary>
        public DefaultBoolean LabelsVisibility { get; set; } = DefaultBoolean.Default;
        public object SeriesColorizer { get; set; }
    }

    /// <summary>A named row of points drawn in a chart's diagram.</summary>
    public class Series : SeriesBase, ISupportInitialize
    {
        public Series()
        {
            Points = new SeriesPointCollection();
        }

        public Series(string name, ViewType viewType) : this()
        {
            Name = name;
            View = SeriesViewBase.Create(viewType);
        }

        public string Name { get; set; } = string.Empty;
        public SeriesPointCollection Points { get; }
        public bool Visible { get; set; } = true;
        public bool ShowInLegend { get; set; } = true;
        /// <summary>Text of the series in the legend; empty means its name.</summary>
        public string LegendText { get; set; } = string.Empty;

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    /// <summary>The series of a chart, in drawing order; a change repaints the chart.</summary>
    public class SeriesCollection : Collection<Series>
    {
        private readonly ChartControl _chart;

        internal SeriesCollection(ChartControl chart)
        {
            _chart = chart;
        }

        public void AddRange(Series[] series)
        {
            foreach (var s in series)
                Add(s);
        }

        protected override void InsertItem(int index, Series item)
        {
            base.InsertItem(index, item);
            _chart.RequestRepaint();
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            _chart.RequestRepaint();
        }

        protected override void SetItem(int index, Series item)
        {
            base.SetItem(index, item);
            _chart.RequestRepaint();
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            _chart.RequestRepaint();
        }
    }

    /// <summary>One point of a series: its argument (a number, a date or a text) and its values (two for a range).</summary>
    public class SeriesPoint
    {
        public SeriesPoint(object argument, params double[] values)
        {
            Argument = argument;
            Values = values ?? new double[0];
        }

        public SeriesPoint(double argument, params double[] values) : this((object)argument, values)
        {
        }

        public SeriesPoint(DateTime argument, params double[] values) : this((object)argument, values)
        {
        }

        public object Argument { get; }
        public double[] Values { get; }
        public object Tag { get; set; }
    }

    /// <summary>The points of a series, in order.</summary>
    public class SeriesPointCollection : List<SeriesPoint>
    {
    }
}
