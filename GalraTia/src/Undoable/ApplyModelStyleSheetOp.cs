using System.Collections.Generic;
using System.Linq;
using GalraTia.ModelChangeDescriptors;
using GarveRo.DiagramStyles;

namespace GalraTia.Undoable
{
    /// <summary>
    /// Makes a style sheet the one the model's diagrams are drawn with. It takes the place of the
    /// model's sheet of the same name; undo puts that sheet and the former current sheet back.
    /// </summary>
    public class ApplyModelStyleSheetOp : UndoableOperation
    {
        private readonly DiagramStyleSheet _styleSheet;
        private DiagramStyleSheet _replacedSheet;
        private string _oldCurrentName;

        public ApplyModelStyleSheetOp(ModelDocument modelDoc, DiagramStyleSheet styleSheet) : base(modelDoc)
        {
            _styleSheet = styleSheet;
        }

        public override string Description => "Apply Style Sheet " + _styleSheet.Name;

        protected override IEnumerable<IModelChangeDescriptor> DoOp()
        {
            var model = ModelDoc.ModelObj;
            _oldCurrentName = model.CurrentStyleSheet?.Name;
            _replacedSheet = model.DiagramStyles.FirstOrDefault(s => s.Name == _styleSheet.Name);
            if (_replacedSheet != null) model.RemoveDiagramStyle(_replacedSheet);
            model.AddDiagramStyle(_styleSheet);
            model.SelectStyleSheet(_styleSheet.Name);
            return new[] { ModelChangeDescriptor.UNKNOWN };
        }

        protected override IEnumerable<IModelChangeDescriptor> UndoOp()
        {
            var model = ModelDoc.ModelObj;
            model.RemoveDiagramStyle(_styleSheet);
            if (_replacedSheet != null) model.AddDiagramStyle(_replacedSheet);
            model.SelectStyleSheet(_oldCurrentName);
            return new[] { ModelChangeDescriptor.UNKNOWN };
        }
    }
}
