/*
 * An undoable swap of the model's entire data style collection. The old collection is captured
 * when the operation is constructed, not when DoOp runs. Undo therefore restores whichever
 * collection the model held at construction.
 */
using System.Collections.Generic;
using GarveRo;
using GalraTia.ModelChangeDescriptors;

namespace GalraTia.Undoable.DataStyles
{
    public class ReplaceModelDataStylesOp : UndoableOperation
    {
        private readonly ModelDataStyleCollection _newDataStyleCollection;
        private readonly ModelDataStyleCollection _oldDataStyleCollection;

        public ReplaceModelDataStylesOp(ModelDocument modelDoc, ModelDataStyleCollection newDataStyleCollection)
            : base(modelDoc)
        {
            _oldDataStyleCollection = modelDoc.ModelObj.DataStyleCollection;
            _newDataStyleCollection = newDataStyleCollection;
        }

        public override string Description
        {
            get
            {
                return $@"Edit Model Data Styles";
            }
        }

        protected override IEnumerable<IModelChangeDescriptor> DoOp()
        {
            // Do and Undo each assign one of the two stored collections to the model's property
            // and report UNKNOWN.
            ModelDoc.ModelObj.DataStyleCollection = _newDataStyleCollection;
            return new ModelChangeDescriptor[] { ModelChangeDescriptor.UNKNOWN };
        }

        protected override IEnumerable<IModelChangeDescriptor> UndoOp()
        {
            ModelDoc.ModelObj.DataStyleCollection = _oldDataStyleCollection;
            return new ModelChangeDescriptor[] { ModelChangeDescriptor.UNKNOWN };
        }
    }
}
