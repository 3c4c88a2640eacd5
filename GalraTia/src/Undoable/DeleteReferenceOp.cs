/*
 * Removes a named reference from a capsule found by tag, and re-adds the same reference object on
 * undo. DoOp clears model-checker errors for the reference before removing it from the capsule.
 * UndoOp adds it back and rechecks it only if model checking is enabled.
 */
using System.Collections.Generic;
using GalraTia.ModelChangeDescriptors;
using GarveRo;

namespace GalraTia.Undoable
{
	public class DeleteReferenceOp : UndoableOperation
	{
		private CapsuleTag _parentTag;
		private string _referenceName;
		private VReference _deletedReference;

		#region Constructors

		public DeleteReferenceOp(ModelDocument modelDoc, CapsuleTag parentTag, string referenceName) : base(modelDoc)
		{
			_parentTag = parentTag;
			_referenceName = referenceName;
		}

		#endregion

		public override string Description { get { return "Delete " + _referenceName; } }

		protected override IEnumerable<IModelChangeDescriptor> DoOp()
		{
			Capsule parentDef = ModelDoc.ModelObj.CapsuleByTag(_parentTag);
			_deletedReference = parentDef.GetReference(_referenceName);
			// Errors are dropped while the reference is still in place, before RemoveReference
			// takes it out.
			ModelDoc.ModelObj.MyModelChecker.RemoveErrorsFor(_deletedReference); ;
			parentDef.RemoveReference(_referenceName);

			return new[] {ModelChangeDescriptor.UNKNOWN};
		}


		protected override IEnumerable<IModelChangeDescriptor> UndoOp()
		{
			ModelDoc.ModelObj.CapsuleByTag(_parentTag).AddItem(_deletedReference);
			if (ModelDoc.UserPrefs.ModelCheckingEnabled)
				ModelDoc.ModelObj.MyModelChecker.CheckItem(_deletedReference);
			// The held object is released; a redo fetches the reference again by name.
			_deletedReference = null;

			return new[] {ModelChangeDescriptor.UNKNOWN};
		}

	}
}
