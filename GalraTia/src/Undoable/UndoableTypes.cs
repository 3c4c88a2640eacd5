/*
 * An undoable operation pairs Do with Undo, each returning change descriptors, and IUndoableInfo
 * exposes a description and two model checking flags.
 */
using System.Collections.Generic;
using GalraTia.ModelChangeDescriptors;

namespace GalraTia.Undoable;

public enum DataNodeEnabledStatus
{
    Enable   = 0,
    Disable  = 1,
    Preserve = 2,
}

public interface IUndoable : IUndoableInfo
{
    IEnumerable<IModelChangeDescriptor> Do();
    IEnumerable<IModelChangeDescriptor> Undo();
}

public interface IUndoableInfo
{
    string Description           { get; }
    bool   ShouldCheckWholeModel { get; }
    bool   ShouldCheckUnits      { get; }
}
