/*
 * Keeps one VBarSeriesCollection per charted model item of a scenario result, and keeps those
 * collections in step with the chart. Update first removes the collections of items no longer
 * charted. It then groups the remaining items by owning capsule, falling back to the entity
 * capsule. For each item it finds or creates a collection keyed by type name and item, and asks it
 * to update its series. DisplayRequired and FullReloadRequired tell the caller how much to redraw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraCharts;
using SynoLio;
using SynoLio.Naming;
using SynoLio.Results;
using SynoLio.Variables;
using GarveRo;
using GarveRo.Charting;

namespace GalraTia.Plotting
{
    public class VBarChartScenario
    {
        public ScenarioResult ScenarioResult;

        public List<IModelTreeNode> ChartedItems { get; private set; }

        private VBarChartView ParentChart { get; }

        public List<VBarSeriesCollection> SeriesCollections = new List<VBarSeriesCollection>();

        /// <summary>
        /// Set only to true here; nothing in this class clears it.
        /// </summary>
        public bool DisplayRequired { get; set; }

        public bool IsVisible { get; set; }

        /// <summary>
        /// Reset at the start of each Update. It is set again when a collection is removed or a
        /// collection reports it needs a full reload.
        /// </summary>
        public bool FullReloadRequired { get; set; }

        /// <summary>
        /// Passed to collections only when they are created, so later changes do not reach existing
        /// collections.
        /// </summary>
        public string _CrossHairLabelPattern;

        public ChartControl _ChartControl;

        public VBarChartScenario(ScenarioResult scenarioResult, List<IModelTreeNode> chartedItems, VBarChartView vBarChart,ChartControl xtraChartControl)
        {
            ScenarioResult = scenarioResult;
            ChartedItems = chartedItems;
            ParentChart = vBarChart;
            _ChartControl = xtraChartControl;
        }

        public void Update(IEnumerable<IModelTreeNode> chartedItems, string entityUniqueName, ViewType viewType, VSeriesHelperStyleObject helperStyleObject,int timeSlice)
        {
            FullReloadRequired = false;

            // Remove loaded variables that are no longer charted
            var chartedItemList = chartedItems as List<IModelTreeNode> ?? chartedItems.ToList();
            // Membership uses the items' Equals, and the old list is compared before ChartedItems
            // is replaced.
            var removedLoadedVariables = ChartedItems.Where((i) => !chartedItemList.Contains(i)).ToList();
            foreach (var loadedVariable in removedLoadedVariables)
            {
                // Removed items fall back to the entity capsule when the parent is not one, as the
                // grouping below does.
                var collectionType = GetTargetTypeName((loadedVariable.Parent as Capsule) ?? ParentChart.EntityCapsule);

                // If no collection matches, Remove gets null and leaves the list unchanged, but
                // both flags are still set.
                var removedSeriesCollection = this.FirstOrDefaultCollection(collectionType, loadedVariable);
                SeriesCollections.Remove(removedSeriesCollection);
                DisplayRequired = true;
                FullReloadRequired = true;
            }

            ChartedItems = chartedItemList;

            // Items sharing a capsule share one collection type name, computed once per group.
            foreach (var grouping in ChartedItems.ToLookup(v => (v.Parent as Capsule) ?? ParentChart.EntityCapsule, v => v))
            {
                var collectionType = GetTargetTypeName(grouping.Key);

                foreach (var variable in grouping)
                {
                    // Variables with Raw interpolation are drawn as points whatever view type was
                    // requested.
                    var variableViewType = SetPointTypeToRawDataVariable(variable, viewType);

                    var seriesCollection = this.FirstOrDefaultCollection(collectionType, variable);
                    if (seriesCollection == null)
                    {
                        seriesCollection = new VBarSeriesCollection(this.ScenarioResult,collectionType, variable, ParentChart, _CrossHairLabelPattern);
                        this.DisplayRequired = true;
                        SeriesCollections.Add(seriesCollection);
                    }
                    helperStyleObject.FindSeriesSettingsOfVariable(variable);

                    // Set settings before updating series so settings will be applied
                    if (!string.IsNullOrEmpty(entityUniqueName))
                    {
                        // With an entity name, the style comes from that entity's settings. This
                        // branch never raises FullReloadRequired.
                        var chartDataStyle = helperStyleObject.GetSeriesSettingsOfEntity(entityUniqueName, variable, this.ScenarioResult);
                        if (seriesCollection.UpdateSeries(_ChartControl, entityUniqueName, variableViewType, chartDataStyle))
                        {
                            this.DisplayRequired = true;
                        }
                    }
                    else
                    {
                        // Without an entity name the time slice is passed on. The collection's
                        // FullReloadRequired is only checked when UpdateSeries reports a change.
                        if (seriesCollection.UpdateSeries(_ChartControl, variableViewType, helperStyleObject,timeSlice))
                        {
                            this.DisplayRequired = true;
                            if (seriesCollection.FullReloadRequired)
                            {
                                FullReloadRequired = true;
                            }
                        }
                    }
                }
            }
        }

        private static ViewType SetPointTypeToRawDataVariable(IModelTreeNode variable, ViewType viewType)
        {
            if (variable is DataVariable dataVariable)
            {
                if (dataVariable.InterpolationMethod == DataInterpolationType.Raw)
                {
                    viewType = ViewType.Point;
                }
            }

            return viewType;
        }

        private static string GetTargetTypeName(Capsule fromCapsule)
        {
            // VCollection capsules use the collection type name; any other capsule uses its
            // pathless entity, action or attribute name.
            return !(fromCapsule is VCollection) ? NamingService.RuntimeTypePathlessNameForEntity_Action_OrAttribute(fromCapsule.RuntimeTypeName) : NamingService.GetCollectionTypeNameFromRuntimeTypeName(fromCapsule.RuntimeTypeName, true);
        }

        /// <summary>
        /// Linear scan returning the first collection that matches both the type name and the item
        /// by Equals, or null if none does.
        /// </summary>
        private VBarSeriesCollection FirstOrDefaultCollection(string entityTypeName, IModelTreeNode variable)
        {
            VBarSeriesCollection defaultSeriesCollection = null;
            foreach (var currentCollection in SeriesCollections)
            {
                if (currentCollection.EntityTypeName == entityTypeName && variable.Equals(currentCollection.ModelVariable))
                {
                    defaultSeriesCollection = currentCollection;
                    break;
                }
            }
            return defaultSeriesCollection;
        }
    }
}
