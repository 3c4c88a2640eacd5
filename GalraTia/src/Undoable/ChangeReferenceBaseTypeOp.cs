/*
 * Retargets a named reference in an owner capsule to a different base capsule. DoOp records the
 * old base tag and conditions, sets the new base, and rebuilds the conditions from the new base's
 * key attributes. It then points matching diagram nodes at the new base. UndoOp restores the
 * recorded base and conditions, then reruns the node update. The reference is rechecked in both
 * directions only when model checking is enabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalraTia.ModelChangeDescriptors;
using GarveRo;

namespace GalraTia.Undoable
{
	public class ChangeReferenceBaseTypeOp : UndoableOperation
	{
		private CapsuleTag _ownerTag;
		private string _referenceName;
		private CapsuleTag _newBaseTypeTag;
		private CapsuleTag _oldBaseTypeTag;
		private IList<KeyValuePair<string, VExpressionText>> _oldConditions;

		#region Constructors

		public ChangeReferenceBaseTypeOp(ModelDocument modelDoc, CapsuleTag ownerTag, string referenceName,
			CapsuleTag newBaseTypeTag) : base(modelDoc)
		{
			this._ownerTag = ownerTag;
			this._referenceName = referenceName;
			_newBaseTypeTag = newBaseTypeTag;
		}

		#endregion

		public override string Description { get { return "Change " + this._referenceName + " Target Type"; } }

		/// <summary>
		/// For each diagram of the parent capsule, sets the owner tag of every node whose
		/// ReferenceName matches to the reference's current base tag. It must therefore run after
		/// BaseTypeTag has been assigned.
		/// </summary>
		private void UpdateNodes(Capsule parent, VReference refer)
		{
			foreach (Diagram diagram in parent.AllDiagrams)
			{
				// copy our list to change
				// while we're iterating
				var nodesToFix = diagram.AllNodes.Where(n => n.ReferenceName == refer.Name).ToList();

				foreach (var node in nodesToFix)
				{
					var tempNode = node;
					tempNode.OwnerTag = refer.BaseTypeTag;
					diagram.UpdateNode(tempNode);
				}
			}
		}

		protected override IEnumerable<IModelChangeDescriptor> DoOp()
		{
			Capsule ownerCapsule = ModelDoc.ModelObj.CapsuleByTag(_ownerTag);
			VReference vRef = ownerCapsule.GetReference(_referenceName);
			_oldBaseTypeTag = vRef.BaseTypeTag;
			// Snapshotted into a list before the Clear below, so undo still has the old pairs.
			_oldConditions = vRef.Conditions.ToList();
			vRef.BaseTypeTag = _newBaseTypeTag;
			Capsule newBaseCapsule = ModelDoc.ModelObj.CapsuleByTag(_newBaseTypeTag);
			vRef.Conditions.Clear();
			// Each key attribute of the new base gets an empty condition. For example, keys Id and
			// Code give {Id: default, Code: default}, and a base with no key attributes leaves the
			// conditions empty.
			foreach (VAttribute keyAtt in newBaseCapsule.AllAttributes.Where(at => at.IsKey))
			{
				vRef.Conditions.Add(keyAtt.Name, default(VExpressionText));
			}
			UpdateNodes(ownerCapsule, vRef);
			if (ModelDoc.UserPrefs.ModelCheckingEnabled)
			{
				ModelDoc.ModelObj.MyModelChecker.CheckItem(vRef);
			}
			return new[] {ModelChangeDescriptor.UNKNOWN};
		}

		protected override IEnumerable<IModelChangeDescriptor> UndoOp()
		{
			Capsule ownerCapsule = ModelDoc.ModelObj.CapsuleByTag(_ownerTag);
			VReference vRef = ownerCapsule.GetReference(_referenceName);
			vRef.BaseTypeTag = _oldBaseTypeTag;
			vRef.Conditions.Clear();
			// The recorded pairs are re-added in their original order.
			foreach (var old in this._oldConditions)
			{
				vRef.Conditions.Add(old.Key, old.Value);
			}
			UpdateNodes(ownerCapsule, vRef);
			if (ModelDoc.UserPrefs.ModelCheckingEnabled)
			{
				ModelDoc.ModelObj.MyModelChecker.CheckItem(vRef);
			}
			return new[] {ModelChangeDescriptor.UNKNOWN};
		}
	}
}
