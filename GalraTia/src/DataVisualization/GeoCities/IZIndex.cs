/*
 * Declares a settable integer z-index for objects that take part in stacking.
 */
namespace GalraTia.DataVisualization.GeoCities;

public interface IZIndex
{
    int ZIndex { get; set; }
}
