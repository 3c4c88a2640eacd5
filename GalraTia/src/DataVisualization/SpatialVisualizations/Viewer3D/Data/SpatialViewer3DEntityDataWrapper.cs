/*
 * Turns four parallel value series for one entity into an indexed list of EntitySpatialPoint, each
 * holding position, size, time stamp and an active flag, and exposes them through ICoordinates.
 * The constructor builds every point in one pass. Units and ModelItem are the only members that
 * can change after construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SynoLio;
using SynoLio.Results;
using GarveRo;

namespace GalraTia.DataVisualization.SpatialVisualizations.Viewer3D.Data
{
    internal class SpatialViewer3DEntityDataWrapper : List<EntitySpatialPoint>, ICoordinates
    {

        private readonly DateTime _startDate;
        private readonly TimeSpan _delta;

        public SpatialViewer3DEntityDataWrapper(string uniqueIdentifier, IReadOnlyCollection<double> xVariable,
            IReadOnlyCollection<double> yVariable, IReadOnlyCollection<double> zVariable,
            IReadOnlyCollection<double> sizeVariable, DateTime startDate, TimeSpan delta, int activeStart, int activeEnd, string entityTypename, VisualizationMappingDefinition mapping)
        {
            Mapping = mapping;
            EntityTypeName = entityTypename;
            _delta = delta;
            _startDate = startDate;
            UniqueIdentifier = uniqueIdentifier;
            // The point count is the length of the shortest series, so longer series are cut off.
            // With 10 X values and 8 of each other series, 8 points are built, indexed 0 to 7.
            Capacity = (new[] { xVariable, yVariable, zVariable, sizeVariable }).Select(x => x.Count).Min();
            for (var i = 0; i < Capacity; i++)
            {
                // Active covers activeStart to activeEnd, both included. Date is startDate
                // plus i steps; with a 30 minute delta, point 4 falls 2 hours after the start.
                Add(new EntitySpatialPoint
                {
                    Index = i,
                    Active = i >= activeStart && i <= activeEnd,
                    X = xVariable.ElementAt(i),
                    Y = yVariable.ElementAt(i),
                    Z = zVariable.ElementAt(i),
                    Size = sizeVariable.ElementAt(i),
                    Date = _startDate.AddMilliseconds(delta.TotalMilliseconds * i)
                });
            }
        }

        /// <summary>
        /// Gives the points as Entity3DPoint in index order, so position i holds the point whose
        /// Index is i.
        /// </summary>
        public Entity3DPoint[] Location => this.ToArray<Entity3DPoint>();

        public string UniqueIdentifier { get;}

        public string EntityTypeName { get; }

        public VisualizationMappingDefinition Mapping { get; }
        public Dictionary<string, string> Units { get; internal set; }

        public IModelTreeNode ModelItem;
    }
}
