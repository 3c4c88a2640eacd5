/*
 * Creates a stock variable in a capsule as an undoable operation and deletes it on undo. The
 * stored units, initial equation text, description and inclusion id are applied to a new
 * StockVariable on every DoOp. The variable is checked only when the model-checking preference is
 * on. Undo resolves the capsule and the variable again by tag and name, takes the locator, drops
 * checker errors and removes the variable.
 */
using System.Collections.Generic;
using SynoLio;
using GalraTia.ModelChangeDescriptors;
using GarveRo;

namespace GalraTia.Undoable
{
    public class NewStockVarOp : UndoableOperation
    {
        private CapsuleTag _capsuleTag;
        private string _stockName;
        private string _units;
        /// <summary>
        /// Stored under the name _equation but written to the stock's EquationText property in
        /// DoOp.
        /// </summary>
        private string _equation;
        private string _description;
        private string _fromInclusionId;

        public NewStockVarOp(ModelDocument modelDoc, CapsuleTag capsuleTag, string stockName, 
            string units = null,
            string equation = null, string description = null, string fromInclusionId = null)
            : base(modelDoc)
        {
            _capsuleTag = capsuleTag;
            _stockName = stockName;
            _units = units;
            _equation = equation;
            _description = description;
            _fromInclusionId = fromInclusionId;
        }

        public override string Description
        {
            get { return "Create " + _stockName; }
        }

        public override bool ShouldCheckUnits => true;

        protected override IEnumerable<IModelChangeDescriptor> DoOp()
        {
            Capsule capsule = ModelDoc.ModelObj.CapsuleByTag(_capsuleTag);
            var stockVar = new StockVariable(_stockName);
            stockVar.Units = _units;
            // The equation string is assigned as given; a null here leaves EquationText null.
            stockVar.EquationText = _equation;
            stockVar.Description = _description;
            stockVar.FromInclusionId = _fromInclusionId;
            // The variable must be fully configured before AddItem so the optional check below
            // sees its final settings.
            capsule.AddItem(stockVar);
            if (ModelDoc.UserPrefs.ModelCheckingEnabled)
            {
                ModelDoc.ModelObj.MyModelChecker.CheckItem(stockVar);
            }
            return new[] { ModelChangeDescriptor.NewForModelItemCreated(stockVar.ToLocator()) };
        }

        protected override IEnumerable<IModelChangeDescriptor> UndoOp()
        {
            Capsule capsule = ModelDoc.ModelObj.CapsuleByTag(_capsuleTag);
            Variable stockVar = capsule.GetVariable(_stockName);
            // The locator is captured while the stock is still in the capsule, for the undo
            // descriptor.
            ModelItemLocator stockVarLoc = stockVar.ToLocator();
            // Errors are cleared before removal, in the same order as the other creation ops.
            ModelDoc.ModelObj.MyModelChecker.RemoveErrorsFor(stockVar);
            capsule.RemoveVariable(_stockName);
            return new[] { ModelChangeDescriptor.NewForUndoModelItemCreated(stockVarLoc) };
        }
    }
}
