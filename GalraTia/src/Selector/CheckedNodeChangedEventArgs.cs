/*
 * Event data telling which model tree node was checked or unchecked.
 */
using System;
using SynoLio;

namespace GalraTia.Selector;

public class CheckedNodeChangedEventArgs : EventArgs
{
    public IModelTreeNode ModelTreeNode { get; set; }
    public bool Checked { get; set; }
}
