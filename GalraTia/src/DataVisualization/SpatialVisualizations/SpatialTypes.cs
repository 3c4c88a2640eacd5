/*
 * Contracts for spatial visualizations. An ISpatialEntityExtractor exposes a ScenarioResult, its
 * entities as ICoordinates and their mappings, and an integer index range that GetTimeFromIndex
 * maps to DateTime values. An IGoXYNode wraps one ICoordinates in a Northwoods.Go document, and
 * its Update takes an index and returns an Entity3DPoint.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Northwoods.Go;
using SynoLio.Results;
using GarveRo;

namespace GalraTia.DataVisualization.SpatialVisualizations;

public interface ICoordinates
{
    string                         EntityTypeName   { get; }
    VisualizationMappingDefinition Mapping          { get; }
    string                         UniqueIdentifier { get; }
    Entity3DPoint[]                Location         { get; }
}

internal interface IGoXYNode
{
    int Index { get; }
    string UniqueId { get; }
    Entity3DPoint Update(int ndx);
    ICoordinates XYData { get; }
    GoDocument Document { get; }
    PointF Location { get; set; }
}

public interface ISpatialEntityExtractor
{
    ScenarioResult Result { get; }
    List<ICoordinates> Entities { get; }
    int IndexRange { get; }
    DateTime GetTimeFromIndex(int index);
    IEnumerable<VisualizationMappingDefinition> VisualizationMappings { get; }
}
