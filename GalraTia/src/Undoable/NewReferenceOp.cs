/*
 * Creates a reference named ReferenceName in the owner capsule, typed by the base capsule, and
 * removes it on undo. Both capsules are looked up by tag on every DoOp, so a redo builds a fresh
 * VReference rather than reusing the earlier one. The new reference is checked only when model
 * checking is enabled.
 */
using System.Collections.Generic;
using GalraTia.ModelChangeDescriptors;
using GarveRo;

namespace GalraTia.Undoable
{
	public class NewReferenceOp : UndoableOperation
	{
		public CapsuleTag OwnerTag { get; }
		public string ReferenceName { get; }
		public CapsuleTag BaseTypeTag { get; }

		#region Constructors

		public NewReferenceOp(ModelDocument modelDoc, CapsuleTag ownerTag, string referenceName, CapsuleTag baseTypeTag) : base(modelDoc)
		{
			OwnerTag = ownerTag;
			ReferenceName = referenceName;
			BaseTypeTag = baseTypeTag;
		}

		#endregion

		public override string Description { get { return "Create " + ReferenceName; } }


		protected override IEnumerable<IModelChangeDescriptor> DoOp()
		{
			Capsule ownerCapsule = ModelDoc.ModelObj.CapsuleByTag(OwnerTag);
			Capsule baseCapsule = ModelDoc.ModelObj.CapsuleByTag(BaseTypeTag);
			VReference vRef = new VReference(ReferenceName, baseCapsule);
			ownerCapsule.AddItem(vRef);
			if (ModelDoc.UserPrefs.ModelCheckingEnabled)
			{
				ModelDoc.ModelObj.MyModelChecker.CheckItem(vRef);
			}
			return new[] {ModelChangeDescriptor.UNKNOWN};
		}


		protected override IEnumerable<IModelChangeDescriptor> UndoOp()
		{
			Capsule ownerCapsule = ModelDoc.ModelObj.CapsuleByTag(OwnerTag);
			VReference vRef = ownerCapsule.GetReference(ReferenceName);
			// Checker errors are cleared while the reference is still present, before it is
			// removed by name.
			ModelDoc.ModelObj.MyModelChecker.RemoveErrorsFor(vRef);
			ownerCapsule.RemoveReference(ReferenceName);

			return new[] {ModelChangeDescriptor.UNKNOWN};
		}
	}
}
