/*
 * Replaces the full set of conditions on a named reference, and restores the previous set on undo.
 * DoOp snapshots the current conditions, clears them and adds the new pairs in order; UndoOp
 * clears and re-adds the snapshot. The reference is rechecked in both directions only when model
 * checking is enabled. Two static helpers build one op per reference whose base is a given
 * capsule.
 */
using System.Collections.Generic;
using System.Linq;
using GalraTia.ModelChangeDescriptors;
using GarveRo;

namespace GalraTia.Undoable
{
	public class SetReferenceConditionsOp : UndoableOperation
	{
		private CapsuleTag _ownerTag;
		private string _referenceName;
		private IList<KeyValuePair<string, VExpressionText>> _newConditions;
		private IList<KeyValuePair<string, VExpressionText>> _oldConditions;

		#region Constructors

		public SetReferenceConditionsOp(ModelDocument modelDoc, CapsuleTag ownerTag, string referenceName,
			IEnumerable<KeyValuePair<string, VExpressionText>> conditions)
			: base(modelDoc)
		{
			this._ownerTag = ownerTag;
			this._referenceName = referenceName;
			// Copied now, so later changes to the caller's sequence do not change what Do applies.
			this._newConditions = conditions.ToList();
		}

		#endregion

		public override string Description { get { return "Change " + this._referenceName + " Conditions"; } }

		protected override IEnumerable<IModelChangeDescriptor> DoOp()
		{
			Capsule ownerCapsule = ModelDoc.ModelObj.CapsuleByTag(_ownerTag);
			VReference vRef = ownerCapsule.GetReference(_referenceName);
			// The snapshot is retaken on every DoOp. After an undo, a redo therefore records the
			// original set again.
			this._oldConditions = vRef.Conditions.ToList();
			vRef.Conditions.Clear();
			foreach (var cond in this._newConditions)
			{
				vRef.Conditions.Add(cond.Key, cond.Value);
			}
			if (ModelDoc.UserPrefs.ModelCheckingEnabled)
			{
				ModelDoc.ModelObj.MyModelChecker.CheckItem(vRef);
			}
			return new[] { ModelChangeDescriptor.UNKNOWN };
		}

		protected override IEnumerable<IModelChangeDescriptor> UndoOp()
		{
			Capsule ownerCapsule = ModelDoc.ModelObj.CapsuleByTag(_ownerTag);
			VReference vRef = ownerCapsule.GetReference(_referenceName);
			vRef.Conditions.Clear();
			foreach (var cond in this._oldConditions)
			{
				vRef.Conditions.Add(cond.Key, cond.Value);
			}
			if (ModelDoc.UserPrefs.ModelCheckingEnabled)
			{
				ModelDoc.ModelObj.MyModelChecker.CheckItem(vRef);
			}
			return new[] { ModelChangeDescriptor.UNKNOWN };
		}

		/// <summary>
		/// Builds, but does not run, one op for each reference in any capsule whose base tag equals
		/// attrOwnerTag. Each op's conditions are the current ones plus an empty condition for the
		/// new attribute. For example, {Id: x} with "Code" becomes {Id: x, Code: default}.
		/// </summary>
		public static IEnumerable<SetReferenceConditionsOp> InstancesForNewKeyAttribute(ModelDocument modelDoc, CapsuleTag attrOwnerTag, string newAttrName)
		{
			List<SetReferenceConditionsOp> ops = new List<SetReferenceConditionsOp>();
			foreach (Capsule item in modelDoc.ModelObj.AllCapsules)
			{
				foreach (VReference vRef in item.AllReferences.Where(r => r.BaseTypeTag == attrOwnerTag))
				{
					List<KeyValuePair<string, VExpressionText>> newConds = new List<KeyValuePair<string, VExpressionText>>(vRef.Conditions);
					newConds.Add(new KeyValuePair<string, VExpressionText>(newAttrName, default(VExpressionText)));
					ops.Add(new SetReferenceConditionsOp(modelDoc, item.MyTag, vRef.Name, newConds));
				}
			}
			// The list is empty when no reference targets the capsule.
			return ops;
		}

		/// <summary>
		/// Builds, but does not run, one op per reference targeting attrOwnerTag. Each op keeps
		/// every pair whose key is not equal, by exact case-sensitive match, to delAttrName. For
		/// example, {Id: x, Code: y} without "Code" becomes {Id: x}. A reference lacking that key
		/// still gets an op with unchanged conditions.
		/// </summary>
		public static IEnumerable<SetReferenceConditionsOp> InstancesForRemovedKeyAttribute(ModelDocument modelDoc, CapsuleTag attrOwnerTag, string delAttrName)
		{
			List<SetReferenceConditionsOp> ops = new List<SetReferenceConditionsOp>();
			foreach (Capsule item in modelDoc.ModelObj.AllCapsules)
			{
				foreach (VReference vRef in item.AllReferences.Where(r => r.BaseTypeTag == attrOwnerTag))
				{
					List<KeyValuePair<string, VExpressionText>> newConds = new List<KeyValuePair<string, VExpressionText>>(
						vRef.Conditions.Where(p => !p.Key.Equals(delAttrName)));
					ops.Add(new SetReferenceConditionsOp(modelDoc, item.MyTag, vRef.Name, newConds));
				}
			}
			return ops;
		}
	}
}
