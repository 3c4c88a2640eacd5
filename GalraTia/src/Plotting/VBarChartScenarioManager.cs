/*
 * Keeps a list of per-scenario bar chart entries in step with the owning view's scenario results
 * and feeds their series into a DevExpress chart. AddScenarios drops entries whose results left
 * the view, creates or refreshes an entry for each visible result, hides entries for invisible
 * ones, and then derives DisplayRequired and FullDisplayRequired from the entries' own flags. When
 * only a redisplay is needed, it updates series visibility in place and clears the entries' flags.
 * Otherwise FullDisplayRequired stays set, and callers rebuild the chart with
 * AddFirstLineToChartSeries or AddAllLinesFromScenarios.
 */
#nullable enable
using System;

using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using DevExpress.XtraCharts;

using GarveRo;
using GarveRo.Charting;

using SynoLio;
using SynoLio.Results;

using VenUtils.ExtensionMethods;


namespace GalraTia.Plotting
{
    internal  class VBarChartScenarioManager
    {
        public           Boolean                   DisplayRequired           { get; set; }
        public           Boolean                   FullDisplayRequired       { get; set; }
        public           ChartControl              XtraChartControl          { get; set; }

        /// <summary>
        /// Holds one entry per scenario result that has been shown. AddAllLinesFromScenarios adds
        /// series in this list's order.
        /// </summary>
        public           readonly List<VBarChartScenario> BarChartScenarios          = new List<VBarChartScenario>();
        /// <summary>
        /// Scratch list that is refilled on each AddScenarios call, because removing from
        /// BarChartScenarios while enumerating it would throw.
        /// </summary>
        public           readonly List<VBarChartScenario> BarChartScenariosToRemove  = new List<VBarChartScenario>();

        /// <summary>
        /// Supplies ScenarioResults, ChartedItems, the plotted-series counter and the limitation
        /// flag.
        /// </summary>
        private readonly VBarChartView     _myOwnerVBarChartView;

        public VBarChartScenarioManager(VBarChartView myOwnerVBarChartView, ChartControl xtraChartControl)
        {
            _myOwnerVBarChartView = myOwnerVBarChartView;
            XtraChartControl      = xtraChartControl;
        }

        /// <summary>
        /// The xtraChartControl argument is handed to new entries and used for the invoke below,
        /// while the other methods use the XtraChartControl property.
        /// </summary>
        public void AddScenarios(ChartControl            xtraChartControl, 
                                 String                  uniqueEntityName,

                                 ViewType                viewType,
                                 VChartDefinition        chartDefinition,
                                 ModelDataStyleCollection modelDataStyles,

                                 Int32                   timeSliceIndex)
        {
            // Reset first so both flags describe only this call; the early return below leaves
            // them false.
            DisplayRequired = false;
            FullDisplayRequired = false;

            if (_myOwnerVBarChartView == null)
                return;

            // Collect stale entries before removing them, since the first loop enumerates
            // BarChartScenarios.
            BarChartScenariosToRemove.Clear();

            foreach (VBarChartScenario r in BarChartScenarios)
            {
                if (!_myOwnerVBarChartView.ScenarioResults.Contains(r.ScenarioResult))
                {
                    BarChartScenariosToRemove.Add(r);
                }
            }

            foreach (VBarChartScenario r in BarChartScenariosToRemove)
            {
                // Removing any entry forces a full redraw and restarts the owner's plotted-series
                // count at zero.
                DisplayRequired = FullDisplayRequired = true;
                BarChartScenarios.Remove(r);
            }
           
            if (FullDisplayRequired)
                _myOwnerVBarChartView.CounterOfPlottedSeries = 0;

            Int32 counterScenarios = 0;
            foreach (ScenarioResult sr in _myOwnerVBarChartView.ScenarioResults)
            {
                // Once the limitation flag is set, by this call or an earlier one, only the first
                // result is processed. For example, with three results and the flag already true,
                // the loop returns at the second result with a full display requested and skips
                // the remaining checks.
                if (counterScenarios > 0 && _myOwnerVBarChartView.IsPlottedSeriesLimitation)
                {
                    FullDisplayRequired = true;
                    return;
                }

                // The first result is always processed. A later visible result that arrives once
                // the count has reached MaxNumberOfSeries sets the limitation flag and stops the
                // loop.
                if (counterScenarios > 0 && sr.ModelData.ScenarioIsVisible && _myOwnerVBarChartView.CounterOfPlottedSeries >= VBarChartView.MaxNumberOfSeries)
                {
                    _myOwnerVBarChartView.IsPlottedSeriesLimitation = true;
                    FullDisplayRequired = true;
                    return;
                }

                counterScenarios++;

                if (sr.ModelData.ScenarioIsVisible)
                {
                    VBarChartScenario? barChartScenario = null;
                    // Only the first entry whose result Equals sr is reused. Its collections are
                    // cleared so Update rebuilds them.
                    foreach (var vBarChartScenario in BarChartScenarios.Where(vBarChartScenario => vBarChartScenario.ScenarioResult.Equals(sr)))
                    {
                        barChartScenario = vBarChartScenario;
                        barChartScenario.SeriesCollections.Clear();
                        break;
                    }

                    if (barChartScenario == null)
                    {
                        // ChartedItems is handed over as a new list.
                        barChartScenario = new VBarChartScenario(sr, _myOwnerVBarChartView.ChartedItems.ToList(), _myOwnerVBarChartView, xtraChartControl);
                        BarChartScenarios.Add(barChartScenario);
                    }

                    var seriesHelperStyleObject = GetSeriesHelperStyleObject(chartDefinition, modelDataStyles, barChartScenario);
                    barChartScenario.IsVisible = true;
                    barChartScenario.Update(_myOwnerVBarChartView.ChartedItems, uniqueEntityName, viewType, seriesHelperStyleObject, timeSliceIndex);
                    // Because this flag is set, FullRePlotRequired returns true below, so
                    // refreshing any visible scenario skips the in-place visibility update.
                    barChartScenario.FullReloadRequired = true;
                }
                else
                {
                    foreach (var vBarChartScenario in BarChartScenarios.Where(vBarChartScenario => vBarChartScenario.ScenarioResult.Equals(sr)))
                    {
                        VBarChartScenario cs = vBarChartScenario;
                        // An entry that is already hidden changes nothing and raises no flags.
                        if (!cs.IsVisible)
                            break;

                        cs.IsVisible = false;
                        cs.DisplayRequired = true;
                        cs.FullReloadRequired = true;
                        DisplayRequired = true;
                        break;
                    }
                }
                // Overwritten from the entries' flags, so the values set above count only through
                // cs.DisplayRequired and the entries' state.
                DisplayRequired = RedisplayRequired();
                // Can only turn from false to true here, so a full display requested earlier in
                // the call is kept.
                if (!FullDisplayRequired)
                    FullDisplayRequired = FullRePlotRequired();

                // Evaluated after every result, so the visibility update can run several times
                // within one call.
                if (DisplayRequired && !FullDisplayRequired)
                {
                    if (BarChartScenarios?.Count > 0)
                    {
                        xtraChartControl.InvokeIfRequired(() => { UpdateVisibilityForAllScenarios(); });
                        // Clearing the flags stops the next iteration from seeing the same
                        // redisplay request again.
                        ClearRequiredFields();
                    }
                }
            }
        }

        private static VSeriesHelperStyleObject GetSeriesHelperStyleObject(VChartDefinition vChartDefinition, ModelDataStyleCollection modelDataStyles, VBarChartScenario barChartScenario)
        {
            // The chart definition's styles win when it has at least one. A null definition or an
            // empty style list falls back to modelDataStyles.
            VSeriesHelperStyleObject seriesBarHelperStyleObject = (vChartDefinition?.DataStyleCollection != null && vChartDefinition.DataStyleCollection.DataStyles.Count > 0) ?
                new VSeriesHelperStyleObject(vChartDefinition, barChartScenario)
                :
                new VSeriesHelperStyleObject(modelDataStyles, barChartScenario);
            return seriesBarHelperStyleObject;
        }

        /// <summary>
        /// Returns true on the first entry that needs a full reload, and false for an empty list.
        /// </summary>
        public Boolean FullRePlotRequired()
        {
            foreach (VBarChartScenario barChartScenario in BarChartScenarios)
            {
                if (barChartScenario.FullReloadRequired)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true on the first entry that needs a redisplay, and false for an empty list.
        /// </summary>
        public Boolean RedisplayRequired()
        {
            foreach (VBarChartScenario barChartScenario in BarChartScenarios)
            {
                if (barChartScenario.DisplayRequired)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Resets both flags on every entry, hidden ones included.
        /// </summary>
        public void ClearRequiredFields()
        {
            foreach (VBarChartScenario barChartScenario in BarChartScenarios)
            {
                barChartScenario.DisplayRequired = false;
                barChartScenario.FullReloadRequired = false;
            }
        }

        /// <summary>
        /// Leaves the chart holding only the first series of the first collection of the first
        /// visible entry. Returns false, with the chart emptied, when no visible entry has a
        /// collection.
        /// </summary>
        public Boolean AddFirstLineToChartSeries()
        {
            XtraChartControl.Series.Clear();

            foreach (VBarChartScenario barChartScenario in BarChartScenarios)
            {
                if (!barChartScenario.IsVisible)
                    continue;

                foreach (VBarSeriesCollection seriesCollection in barChartScenario.SeriesCollections)
                {
                    Series firstSeries = seriesCollection.FirstSeries;
                    XtraChartControl.Series.Add(firstSeries);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Rebuilds the chart from every non-null visible series of every visible entry, in list
        /// order, with a single AddRange.
        /// </summary>
        public void AddAllLinesFromScenarios()
        {
            XtraChartControl.Series.Clear();

            List<Series> seriesList = new List<Series>();
            foreach (VBarChartScenario barChartScenario in BarChartScenarios)
            {
                if (!barChartScenario.IsVisible)
                    continue;

                foreach (var seriesCollection in barChartScenario.SeriesCollections.Where(x => x.SeriesItems != null))
                {
                    foreach (VSeries series in seriesCollection.SeriesItems)
                    {
                        if (series != null && series.Visible)
                            seriesList.Add(series);
                    }
                }
            }
            XtraChartControl.Series.AddRange(seriesList.ToArray());
        }

        /// <summary>
        /// Applies each collection's SeriesVisibility array to its SeriesItems between BeginInit
        /// and EndInit. SeriesItems must be at least as long as the array.
        /// </summary>
        public void UpdateVisibilityForAllScenarios()
        {
            Int32 counter = 0;
            XtraChartControl.BeginInit();
            foreach (VBarChartScenario barChartScenario in BarChartScenarios)
            {
                if (!barChartScenario.IsVisible)
                    continue;

                foreach (VBarSeriesCollection seriesCollection in barChartScenario.SeriesCollections)
                {
                    Boolean[] visibility = seriesCollection.SeriesVisibility;
                    Int32 count = visibility.Length;
                    // An empty visibility array leaves that collection untouched.
                    if (count <= 0)
                        continue;

                    for (Int32 i = 0; i < count; i++)
                    {
                        // Each visibility entry belongs to the collection's own series item at the
                        // same index (the chart holds only the visible series, so its positions
                        // differ once any series is hidden).
                        Series? series = seriesCollection.SeriesItems[i];

                        // Only series whose visibility differs are written, and null items are
                        // skipped.
                        if (series != null && series.Visible != visibility[i])
                        {
                            seriesCollection.SeriesItems[i].Visible = visibility[i];
                        }

                        counter++;
                    }
                }
            }
            XtraChartControl.EndInit();
        }


    }


}
