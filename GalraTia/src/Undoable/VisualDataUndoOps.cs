/*
 * Undoable edits to the data-visualization setup: linking and unlinking a mapping and a viewer,
 * changing a property of a mapping or a viewer, and creating or removing viewers. Links are kept
 * on the mapping as a list of viewer names, so adding and removing a link both work on that list
 * using the viewer's name. The property-change operations never touch a property themselves.
 * Instead they replay a setter supplied by the caller with either the new or the old value. Every
 * operation here reports only ModelChangeDescriptor.UNKNOWN and gives no detail of what changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VenUtils;
using GalraTia.DataVisualization.VisualizationManager;
using GalraTia.ModelChangeDescriptors;
using GarveRo;

namespace GalraTia.Undoable
{
    /// <summary>
    /// Links a mapping to a viewer by recording the viewer's name on the mapping, not by changing
    /// the viewer.
    /// </summary>
    public class AddMappingToViewerOp : UndoableOperation
    {
        readonly VisualizationViewerDefinition _viewer;
        readonly VisualizationMappingDefinition _visualizationMapping;

        public AddMappingToViewerOp(ModelDocument modelDoc, VisualizationViewerDefinition viewer,
            VisualizationMappingDefinition mapping)
            : base(modelDoc)
        {
            _visualizationMapping = mapping;
            _viewer = viewer;
        }

        public override string Description => "Add mapping to viewer";

        protected override IEnumerable<IModelChangeDescriptor> DoOp()
        {
            // The name string is captured when DoOp runs, and undo removes that same name.
            _visualizationMapping.ViewerNames.Add(_viewer.Name);
            return new[] { ModelChangeDescriptor.UNKNOWN };
        }

        protected override IEnumerable<IModelChangeDescriptor> UndoOp()
        {
            _visualizationMapping.ViewerNames.Remove(_viewer.Name);
            return new[] { ModelChangeDescriptor.UNKNOWN };
        }
    }

    /// <summary>
    /// The caller supplies the old value, the new value and the setter, so the old value must be
    /// read from the mapping before this operation runs.
    /// </summary>
    public class ChangeVisualizationMappingProperty<T> : UndoableOperation
    {
        private readonly VisualizationMappingDefinition _mapping;
        private readonly T _oldValue;
        private readonly T _newValue;
        private readonly Action<VisualizationMappingDefinition, T> _modifyAction;

        public ChangeVisualizationMappingProperty(ModelDocument modelDoc,
            VisualizationDefinition definition,
            VisualizationMappingDefinition mapping,
            T oldValue, T newValue,
            Action<VisualizationMappingDefinition, T> modify)
            : base(modelDoc)
        {
            _mapping = mapping;
            _oldValue = oldValue;
            _newValue = newValue;
            _modifyAction = modify;
        }

        public override string Description => "Modify mapping " + _mapping.Name;

        protected override IEnumerable<IModelChangeDescriptor> DoOp()
        {
            // DoOp and UndoOp use the same delegate with different values, so undo restores the
            // prior state only if the setter is a plain assignment. For example, a setter that
            // appends to a list would add the old value instead of restoring it.
            _modifyAction(_mapping, _newValue);
            return new[] { ModelChangeDescriptor.UNKNOWN };
        }

        protected override IEnumerable<IModelChangeDescriptor> UndoOp()
        {
            _modifyAction(_mapping, _oldValue);
            return new[] { ModelChangeDescriptor.UNKNOWN };
        }
    }

    /// <summary>
    /// Works like the mapping version: the caller reads the old value beforehand and provides the
    /// setter that is replayed in both directions.
    /// </summary>
    public class ChangeVisualizationViewerProperty<T> : UndoableOperation
    {
        readonly VisualizationViewerDefinition _viewer;
        readonly T _oldValue;
        readonly T _newValue;
        readonly Action<VisualizationViewerDefinition, T> _modifyAction;

        public ChangeVisualizationViewerProperty(ModelDocument modelDoc,
            VisualizationViewerDefinition viewer,
            T oldValue, T newValue,
            Action<VisualizationViewerDefinition, T> modify)
            : base(modelDoc)
        {
            _viewer = viewer;
            _oldValue = oldValue;
            _newValue = newValue;
            _modifyAction = modify;
        }

        public override string Description => "Modify viewer " + _viewer.Name;

        protected override IEnumerable<IModelChangeDescriptor> DoOp()
        {
            // The setter is replayed with the new value here and with the old one in UndoOp.
            _modifyAction(_viewer, _newValue);
            return new[] { ModelChangeDescriptor.UNKNOWN };
        }

        protected override IEnumerable<IModelChangeDescriptor> UndoOp()
        {
            _modifyAction(_viewer, _oldValue);
            return new[] { ModelChangeDescriptor.UNKNOWN };
        }
    }

    /// <summary>
    /// Makes a uniquely named viewer through the factory and adds it to the factory's current
    /// visualization definition.
    /// </summary>
    public class CreateNewVisualizationViewerOp : UndoableOperation
    {
        /// <summary>
        /// Holds the viewer created by the last DoOp so that undo removes exactly that object.
        /// </summary>
        VisualizationViewerDefinition _newViewer;
        private readonly DataVisualizationsAdapterFactory _factory;

        public CreateNewVisualizationViewerOp(ModelDocument modelDoc, DataVisualizationsAdapterFactory factory)
            : base(modelDoc)
        {
            _factory = factory;
        }

        public override string Description => "Create New Viewer";

        protected override IEnumerable<IModelChangeDescriptor> DoOp()
        {
            string newName = "New Viewer ";
            // The highest numeric suffix among existing names with this prefix seeds the counter,
            // and 1 is used when none is found. The predicate passed to CreateUniqueName then
            // rejects any name that a viewer already holds.
            int nextNum = VenUtils.StringUtils.GetHighestNumericSuffix(_factory.VisualizationDefinition.Viewers.Select(v => v.Name), newName) ?? 1;
            newName = VenUtils.StringUtils.CreateUniqueName(newName,
                                                                n => !_factory.VisualizationDefinition.Viewers.Any(v => v.Name.Equals(n)),
                                                                true, nextNum);
            // The factory may return null. In that case nothing is added, and undo's null check
            // turns undo into a no-op.
            _newViewer = _factory.CreateNewViewer(newName);
            if (_newViewer != null)
            {
                // A redo runs DoOp again, so it computes the name afresh and creates a new viewer
                // object.
                _factory.VisualizationDefinition.Viewers.Add(_newViewer);
            }
            return new[] { ModelChangeDescriptor.UNKNOWN };
        }

        protected override IEnumerable<IModelChangeDescriptor> UndoOp()
        {
            if (_newViewer != null)
            {
                _factory.VisualizationDefinition.Viewers.Remove(_newViewer);
            }
            return new[] { ModelChangeDescriptor.UNKNOWN };
        }
    }

    /// <summary>
    /// Mirror of AddMappingToViewerOp: DoOp removes the viewer's name from the mapping, and UndoOp
    /// adds it back.
    /// </summary>
    public class RemoveMappingFromViewerOp : UndoableOperation
    {
        readonly VisualizationViewerDefinition _viewer;
        readonly VisualizationMappingDefinition _visualizationMapping;

        public RemoveMappingFromViewerOp(ModelDocument modelDoc, VisualizationViewerDefinition viewer,
            VisualizationMappingDefinition mapping)
            : base(modelDoc)
        {
            _visualizationMapping = mapping;
            _viewer = viewer;
        }

        public override string Description => "Remove mapping from viewer";

        protected override IEnumerable<IModelChangeDescriptor> DoOp()
        {
            _visualizationMapping.ViewerNames.Remove(_viewer.Name);
            return new[] { ModelChangeDescriptor.UNKNOWN };
        }

        protected override IEnumerable<IModelChangeDescriptor> UndoOp()
        {
            _visualizationMapping.ViewerNames.Add(_viewer.Name);
            return new[] { ModelChangeDescriptor.UNKNOWN };
        }
    }

    public class RemoveVisualizationMappingOp : UndoableOperation
    {
        private readonly VisualizationMappingDefinition _mapping;
        private readonly VisualizationDefinition _definition;

        public override string Description => "Remove Mapping";

        public RemoveVisualizationMappingOp(ModelDocument modelDoc,
            VisualizationDefinition definition,
            VisualizationMappingDefinition mapping)
            : base(modelDoc)
        {
            _definition = definition;
            _mapping = mapping;
        }

        protected override IEnumerable<IModelChangeDescriptor> DoOp()
        {
            return new[] { ModelChangeDescriptor.UNKNOWN };
        }

        protected override IEnumerable<IModelChangeDescriptor> UndoOp()
        {
            return new[] { ModelChangeDescriptor.UNKNOWN };
        }
    }

    /// <summary>
    /// Removes a viewer from the definition passed in. Undo adds back the same object, so its
    /// settings return unchanged.
    /// </summary>
    public class RemoveVisualizationViewerOp : UndoableOperation
    {
        readonly VisualizationViewerDefinition _viewer;
        private readonly VisualizationDefinition _definition;

        public override string Description => "Remove Viewer";

        public RemoveVisualizationViewerOp(ModelDocument modelDoc, VisualizationDefinition definition, VisualizationViewerDefinition viewer)
            : base(modelDoc)
        {
            _definition = definition;
            _viewer = viewer;
        }

        protected override IEnumerable<IModelChangeDescriptor> DoOp()
        {
            // A null viewer makes both directions a no-op.
            if (_viewer != null)
            {
                _definition.Viewers.Remove(_viewer);
            }
            return new[] { ModelChangeDescriptor.UNKNOWN };
        }

        protected override IEnumerable<IModelChangeDescriptor> UndoOp()
        {
            if (_viewer != null)
            {
                _definition.Viewers.Add(_viewer);
            }
            return new[] { ModelChangeDescriptor.UNKNOWN };
        }
    }
}
