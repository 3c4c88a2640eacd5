/*
 * Carries the key and style of a chart series whose settings changed. Key can be reassigned after
 * construction, Settings cannot.
 */
using System;
using GarveRo.Charting;

namespace GalraTia.Plotting
{
    public class SeriesSettingsChangedEventArgs : EventArgs
    {
        public SeriesSettingsChangedEventArgs(string key, VChartSeriesStyle settings)
        {
            this.Key = key;
            this.Settings = settings;
        }

        public string Key { get; set; }

        public VChartSeriesStyle Settings { get; }
    }
}
