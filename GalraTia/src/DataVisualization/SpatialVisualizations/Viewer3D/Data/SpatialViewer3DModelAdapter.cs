/*
 * Builds, from one scenario result, the list of per-entity coordinate series that the 3D viewer
 * draws, and turns time indices back into dates. For each mapping whose variables are all bound,
 * it asks a SpatialViewer3DEntityDataAdapter for one wrapper per entity of the mapped type and
 * keeps the non-null ones. A null result gives an empty list with IndexRange 0 and leaves every
 * other property at its default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SynoLio;
using SynoLio.Results;
using GarveRo;
using ISpatialEntityExtractor = GalraTia.DataVisualization.SpatialVisualizations.ISpatialEntityExtractor;

namespace GalraTia.DataVisualization.SpatialVisualizations.Viewer3D.Data
{
    internal class SpatialViewer3DModelAdapter : ISpatialEntityExtractor
    {
        public SpatialViewer3DModelAdapter(
            ScenarioResult isr, IEnumerable<VisualizationMappingDefinition> mappings)
        {
            Entities = new List<ICoordinates>();
            if (isr == null)
            {
                IndexRange = 0;
                return;
            }
            VisualizationMappings = mappings;
            // the grid's last slice lies one step past the final time
            IndexRange = isr.ModelData.TimeSlices.Length - 1;
            // Relative time counts days from DateTime.MinValue, so a RelativeStartTime of 2.5
            // starts 2 days 12 hours past it.
            var startTime = isr.IsRelativeTime
                            ? DateTime.MinValue + TimeSpan.FromDays(isr.RelativeStartTime)
                            : isr.CalendarStartTime;
            Result = isr;

            Timeslices = isr.ModelData.TimeSlices.Length;

            foreach (var visualizationMappingDefinition in VisualizationMappings)
            {
                // A mapping with any unbound variable adds no entities.
                if (visualizationMappingDefinition.MappedVariables.Any(mv => mv.Value == null))
                    continue;
                var edata = new SpatialViewer3DEntityDataAdapter(visualizationMappingDefinition, startTime,
                    isr.CalendarTimeStep);
                var typeDefinition = visualizationMappingDefinition.EntityType;
                var typeData = isr.ModelData.GetEntityTypeData(typeDefinition.Name);
                if (typeData != null)
                {
                    _startTime = startTime;
                    _deltaT = isr.CalendarTimeStep;
                    // At most the first 100000 entities of each type are wrapped.
                    foreach (var rabbit in typeData.Entities.Take(100000))
                    {
                        var eWrapper = edata.NewWrapper(typeDefinition, rabbit, isr.DataReport);
                        if (eWrapper != null)
                            Entities.Add(eWrapper);
                    }
                }
            }
        }

        public ScenarioResult Result { get; }
        public List<ICoordinates> Entities { get; }
        public int IndexRange { get; }
        public int Timeslices { get; private set; }
        public IEnumerable<VisualizationMappingDefinition> VisualizationMappings { get; }

        /// <summary>
        /// Set only when some mapping finds type data. Otherwise both keep their defaults, and
        /// GetTimeFromIndex returns DateTime.MinValue for every index.
        /// </summary>
        private readonly DateTime _startTime;
        private TimeSpan _deltaT;

        /// <summary>
        /// Index 3 with a one hour step gives three hours after the start time. Indices are not
        /// checked against IndexRange.
        /// </summary>
        public DateTime GetTimeFromIndex(int index)
        {
            return _startTime.AddMilliseconds(index * _deltaT.TotalMilliseconds);
        }
    }
}
