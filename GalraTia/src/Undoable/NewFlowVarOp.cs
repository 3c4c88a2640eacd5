/*
 * Creates a flow variable in a capsule as an undoable step, optionally wired between two stocks
 * given by name. The constructor records the units, equation, description and inclusion id as they
 * are passed. DoOp copies them onto a new FlowVariable, adds it, checks it when checking is
 * enabled, and reports a creation locator. UndoOp finds the variable by name, clears its checker
 * errors and removes it, reporting the same locator for the undo.
 */
using System.Collections.Generic;
using SynoLio;
using GalraTia.ModelChangeDescriptors;
using GarveRo;

namespace GalraTia.Undoable
{
    public class NewFlowVarOp : UndoableOperation
    {
        private CapsuleTag _capsuleTag;
        private string _flowName;
        private string _units;
        private string _fromStock;
        private string _toStock;
        private string _equationText;
        private string _description;
        private string _fromInclusionId;

        /// <summary>
        /// fromStock and toStock are stock names stored as strings and copied unchanged; either may
        /// be left null.
        /// </summary>
        public NewFlowVarOp(ModelDocument modelDoc, CapsuleTag capsuleTag, string flowName,
            string units = null,
            string fromStock = null, string toStock = null, string equationText = null, string description = null, string fromInclusionId = null)
            : base(modelDoc)
        {
            _capsuleTag = capsuleTag;
            _flowName = flowName;
            _units = units;
            _fromStock = fromStock;
            _toStock = toStock;
            _equationText = equationText;
            _description = description;
            _fromInclusionId = fromInclusionId;
        }

        public override string Description
        {
            get { return "Create " + _flowName; }
        }

        public override bool ShouldCheckUnits => true;

        protected override IEnumerable<IModelChangeDescriptor> DoOp()
        {
            Capsule capsule = ModelDoc.ModelObj.CapsuleByTag(_capsuleTag);
            var flowVar = new FlowVariable(_flowName);
            flowVar.Units = _units;
            // The stock links are set before AddItem, so the flow enters the capsule already
            // connected.
            flowVar.FromStock = _fromStock;
            flowVar.ToStock = _toStock;
            flowVar.EquationText = _equationText;
            flowVar.Description = _description;
            flowVar.FromInclusionId = _fromInclusionId;
            capsule.AddItem(flowVar);
            if (ModelDoc.UserPrefs.ModelCheckingEnabled)
            {
                ModelDoc.ModelObj.MyModelChecker.CheckItem(flowVar);
            }
            return new[] { ModelChangeDescriptor.NewForModelItemCreated(flowVar.ToLocator()) };
        }

        protected override IEnumerable<IModelChangeDescriptor> UndoOp()
        {
            Capsule capsule = ModelDoc.ModelObj.CapsuleByTag(_capsuleTag);
            // The as cast yields null when the name resolves to a variable that is not a flow, and
            // the error-clearing step below is guarded on that.
            FlowVariable flowVar = capsule.GetVariable(_flowName) as FlowVariable;
            ModelItemLocator flowVarLoc = flowVar.ToLocator();
            if (flowVar != null)
            {
                ModelDoc.ModelObj.MyModelChecker.RemoveErrorsFor(flowVar);
            }
            // Removal goes by name, independent of the cast result above.
            capsule.RemoveVariable(_flowName);
            return new[] { ModelChangeDescriptor.NewForUndoModelItemCreated(flowVarLoc) };
        }
    }
}
