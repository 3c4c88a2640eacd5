/*
 * Camera commands for the 3D entity viewer, plus the contract for entity nodes drawn in a
 * Northwoods.Go document. A node exposes a size value and its difference, a display size and an
 * EntitySpatialPoint location, and UpdateEntity moves it to a given index.
 */
using System;
using System.Drawing;
using Northwoods.Go;
using GalraTia.DataVisualization.SpatialVisualizations.Viewer3D.Data;

namespace GalraTia.DataVisualization.SpatialVisualizations.Viewer3D.Viewer;

public enum EntityGLControlCameraAction
{
    Up                      = 0,
    Down                    = 1,
    Left                    = 2,
    Right                   = 3,
    RotateLeft              = 4,
    RotateRight             = 5,
    IncreaseElevation       = 6,
    DecreaseElevation       = 7,
    ResetViewPoint          = 8,
    SwitchColorTags         = 9,
    SwitchCamera            = 10,
    SwitchCameraOverview    = 11,
    SwitchCameraPerspective = 12,
    ZoomIn                  = 13,
    ZoomOut                 = 14,
}

internal interface IGoEntityNode
{
    double SizeData { get; }
    string EntityName { get; }
    int Index { get; }
    /// <summary>
    /// The caller passes in the normalizer, so the node turns its EntitySpatialPoint into a diagram
    /// PointF using whatever scaling the caller chooses.
    /// </summary>
    void UpdateEntity(int ndx, Func<EntitySpatialPoint, PointF> normalizePosition);
    GoDocument Document { get; }
    float SizeDataDifference { get; }
    SizeF Size { get; set; }
    float Width { get; set; }
    float Height { get; set; }
    EntitySpatialPoint Location { get; set; }
}
