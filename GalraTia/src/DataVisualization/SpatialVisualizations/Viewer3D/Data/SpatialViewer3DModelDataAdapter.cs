/*
 * Reads the names of the variables mapped to X, Y, Z and Size from a visualization mapping once,
 * then turns each entity's value series into a coordinate wrapper. NewWrapper fetches the four
 * series and returns null if any is missing. Otherwise it attaches a units table, the start time
 * and time step given to the constructor, and the entity's active window.
 */
using System;
using System.Collections.Generic;
using SynoLio;
using SynoLio.Results;
using GarveRo;

namespace GalraTia.DataVisualization.SpatialVisualizations.Viewer3D.Data
{
    public class EntitySpatialPoint : Entity3DPoint
    {
        public double Size { get; set; }
        public int Index { get; set; }
        public DateTime Date { get; set; }

        public override string ToString()
        {
            return $"EntitySpatialPoint Size:{Size} Index:{Index} Date:{Date} Location:[{X},{Y},{Z}] Active:{Active}";
        }
    }

    class SpatialViewer3DEntityDataAdapter
    {
        private readonly string _xVarName;
        private readonly string _yVarName;
        private readonly string _zVarName;
        private readonly string _sizeVarName;
        private readonly DateTime _startDate;
        private readonly TimeSpan _delta;
        private readonly VisualizationMappingDefinition _mapping;

        public SpatialViewer3DEntityDataAdapter(VisualizationMappingDefinition mapping, DateTime isrStartTime, TimeSpan deltaT)
        {
            _mapping = mapping;
            _delta = deltaT;
            _startDate = isrStartTime;

            // When a key is absent, TryGetValue leaves the field null, and that null is passed
            // unchanged to GetVariableValues in NewWrapper.
            mapping.MappedVariables.TryGetValue("X", out _xVarName);
            mapping.MappedVariables.TryGetValue("Y", out _yVarName);
            mapping.MappedVariables.TryGetValue("Z", out _zVarName);
            mapping.MappedVariables.TryGetValue("Size", out _sizeVarName);
        }

        public ICoordinates NewWrapper(IModelTreeNode ent, PM_EntityData etb, ScenarioResultsDataSet report)
        {
            var x = etb.GetVariableValues(_xVarName);
            var y = etb.GetVariableValues(_yVarName);
            var z = etb.GetVariableValues(_zVarName);
            var size = etb.GetVariableValues(_sizeVarName);

            // A missing series for any one of the four variables means no wrapper is built, so
            // callers must expect a null result.
            if (x == null || y == null || z == null || size == null)
                return null;

            // Units are keyed first by the axis labels X, Y, Z and Size, so a lookup works by
            // label. Each entry is null when the mapping, the entity type or the variable is null.
            Dictionary<string, string> dict = new Dictionary<string, string>
            {
                { "X", _mapping?.EntityType?.GetVariable(_xVarName)?.Units },
                { "Y", _mapping?.EntityType?.GetVariable(_yVarName)?.Units },
                { "Z", _mapping?.EntityType?.GetVariable(_zVarName)?.Units },
                { "Size", _mapping?.EntityType?.GetVariable(_sizeVarName)?.Units }
            };

            // The indexer is used instead of Add so that a variable named like an axis label, for
            // example X, overwrites that entry instead of throwing. The units are also keyed by
            // the mapped variable names.
            dict[_xVarName] = _mapping?.EntityType?.GetVariable(_xVarName)?.Units;
            dict[_yVarName] = _mapping?.EntityType?.GetVariable(_yVarName)?.Units;
            dict[_zVarName] = _mapping?.EntityType?.GetVariable(_zVarName)?.Units;
            dict[_sizeVarName] = _mapping?.EntityType?.GetVariable(_sizeVarName)?.Units;

            return new SpatialViewer3DEntityDataWrapper(etb.UniqueName, x, y, z, size,
                _startDate, _delta, etb.ActiveStart, etb.ActiveEnd, etb.EntityTypeData.EntityTypeName, _mapping)
            {
                ModelItem = ent, Units = dict
            };
        }
    }
}
