using System;
using System.Collections.Generic;
using GalraTia.ModelChangeDescriptors;

namespace GalraTia
{
    /// <summary>
    /// The changes an edit made to the model, as ModelDocument.ModelChanged reports them.
    /// </summary>
    public class ModelChangedEventArgs : EventArgs
    {
        public IEnumerable<IModelChangeDescriptor> Changes { get; }

        public ModelChangedEventArgs(IEnumerable<IModelChangeDescriptor> changes) { Changes = changes; }
    }

    /// <summary>
    /// What changed in the document's results or reports (ModelDocument.ModelOutputDataChanged).
    /// </summary>
    public class ModelDataChangedEventArgs : EventArgs
    {
        public ModelDataChangeType ChangeType { get; }

        public ModelDataChangedEventArgs(ModelDataChangeType changeType) { ChangeType = changeType; }
    }

    /// <summary>
    /// A run result's old and new name (ModelDocument.ModelResultChangedName).
    /// </summary>
    public class ResultChangedNameEventArgs : EventArgs
    {
        public string OldName { get; }
        public string NewName { get; }

        public ResultChangedNameEventArgs(string oldName, string newName) { OldName = oldName; NewName = newName; }
    }
}
