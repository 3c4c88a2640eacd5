/*
 * Two replication modes for input data, Copy and Duplicate.
 */
namespace GalraTia.Undoable.InputData;

public enum ReplicationType
{
    Copy      = 0,
    Duplicate = 1,
}
