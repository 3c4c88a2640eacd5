/*
 * Replaces the node filter of a named model map as one undoable step. DoOp looks the map up by
 * name, saves the filter it has now and sets the new one. UndoOp looks the map up again and puts
 * the saved filter back.
 */
using SynoLio;
using GalraTia.ModelChangeDescriptors;
using GarveRo;
using System.Collections.Generic;

namespace GalraTia.Undoable
{
    internal class ApplyModelMapFilterOp : UndoableOperation
    {
        private string _modelMapName;
        private ModelMapNodeFilter _newFilter;
        private ModelMapNodeFilter _oldFilter;

        public ApplyModelMapFilterOp(ModelDocument modelDoc, string modelMapName, ModelMapNodeFilter newFilter)
            : base(modelDoc)
        {
            _modelMapName = modelMapName;
            _newFilter = newFilter;
        }

        public override string Description
        {
            get { return "Edit Node Filter for " + _modelMapName; }
        }

        protected override IEnumerable<IModelChangeDescriptor> DoOp()
        {
            var modelMap = ModelDoc.ModelObj.ModelMapByName(_modelMapName);

            // This is saved on every Do, not in the constructor, so a redo saves whatever filter
            // the map has at that time.
            _oldFilter = modelMap.NodeFilter;

            modelMap.NodeFilter = _newFilter;

            return new[] {ModelChangeDescriptor.UNKNOWN};
        }

        protected override IEnumerable<IModelChangeDescriptor> UndoOp()
        {
            var modelMap = ModelDoc.ModelObj.ModelMapByName(_modelMapName);

            modelMap.NodeFilter = _oldFilter;

            return new[] {ModelChangeDescriptor.UNKNOWN};
        }
    }
}
