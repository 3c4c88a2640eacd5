/*
 * Builds a flat list of map points from a scenario result. For each visualization mapping whose
 * entity type has data, it reads each entity's mapped Lat, Lon, Mag and Year variables and keeps
 * the first value of each in a wrapper. The adapter also turns a time-step index into a date,
 * using the start time and step taken from the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SynoLio.Results;
using GarveRo;

namespace GalraTia.DataVisualization.GeoLocation
{
    public class GeoLocationEntityWrapper
    {
        private double _year;

        public string UniqueName { get; set; }

        public double Lat { get; set; }

        public double Lon { get; set; }

        public double Mag { get; set; }

        public double Year
        {
            get { return _year; }
            set
            {
                _year = value;
                // Buckets the year into decades from 1960, truncating toward zero: 1985 gives 2.5,
                // so 2; 1955 gives -0.5, so 0, the same bucket as the 1960s.
                NormYear = (int)((_year - 1960) / 10);
            }
        }

        public int NormYear { get; set; }

        public string MappingName { get; set; }

        public string EntityTypeName { get; set; }
    }

    public class GeoLocationModelAdapter
    {
        /// <summary>
        /// Set only when at least one mapping has entity data; otherwise both keep their default
        /// values and GetTimeFromIndex returns DateTime.MinValue.
        /// </summary>
        private DateTime _startTime;
        private TimeSpan _deltaT;
        private readonly List<GeoLocationEntityWrapper> _entities;

        public GeoLocationModelAdapter( ScenarioResult isr, IEnumerable<VisualizationMappingDefinition> mappings) 
        {
            VisualizationMappings = mappings;
            Result = isr;
            // A relative start counts RelativeStartTime as days after DateTime.MinValue, so 2.5
            // gives MinValue plus 2 days 12 hours.
            var calendarStartTime = isr.IsRelativeTime
                ? DateTime.MinValue + TimeSpan.FromDays(isr.RelativeStartTime)
                : isr.CalendarStartTime;

            _entities = new List<GeoLocationEntityWrapper>();


            foreach (VisualizationMappingDefinition mapping in VisualizationMappings)
            {
                PM_EntityTypeData pmData = isr.ModelData.GetEntityTypeData(mapping.EntityType.RuntimeTypeName);
                if ((object)pmData != null)
                {
                    _startTime = calendarStartTime;
                    _deltaT = isr.CalendarTimeStep;
           
                    foreach (PM_EntityData entity in pmData.Entities)
                    {
                        // First() below throws if an entity has no values for a variable, and only
                        // the first sample is kept.
                        IReadOnlyCollection<double> latvals = entity.GetVariableValues(mapping.MappedVariables["Lat"]);
                        IReadOnlyCollection<double> lonvals = entity.GetVariableValues(mapping.MappedVariables["Lon"]);
                        IReadOnlyCollection<double> magvals = entity.GetVariableValues(mapping.MappedVariables["Mag"]);
                        IReadOnlyCollection<double> yearvals = entity.GetVariableValues(mapping.MappedVariables["Year"]);

                        var entityWrapper = new GeoLocationEntityWrapper()
                        {
                            UniqueName = entity.UniqueName,
                            Lat = latvals.First(),
                            Lon = lonvals.First(),
                            Mag = magvals.First(),
                            Year = yearvals.First(),
                            MappingName = ((ModelTreeNodeDefault)mapping).Name,
                            EntityTypeName = entity.EntityTypeData.EntityTypeName
                        };

                        _entities.Add(entityWrapper);
                    }
                }
            }
        }

        public DateTime GetTimeFromIndex(int index)
        {
            // With a 15-minute step, index 3 gives the start plus 45 minutes.
            return _startTime.AddMilliseconds(index*_deltaT.TotalMilliseconds);
        }
        public ScenarioResult Result { get; }

        public IEnumerable<VisualizationMappingDefinition> VisualizationMappings { get; set; }

        public IEnumerable<GeoLocationEntityWrapper> Entities => _entities;
    }
}
