/*
 * Applies a caller-supplied setter to the document's model: the new value on Do and the old value
 * on Undo. The op reads no model state itself, so undo is correct only if oldValue matches the
 * model as it was when the op was built.
 */
using System;
using System.Collections.Generic;
using GalraTia.ModelChangeDescriptors;
using GarveRo;

namespace GalraTia.Undoable
{
	public class ChangeModelPropertyOp<T> : UndoableOperation
	{
		private Action<Model, T> _modifyModel;
		private T _oldValue;
		private T _newValue;


		public ChangeModelPropertyOp(ModelDocument modelDoc, T oldValue, T newValue, Action<Model, T> modify)
			: base(modelDoc)
		{
			_oldValue = oldValue;
			_newValue = newValue;
			_modifyModel = modify;
		}


		public override string Description { get { return "Modify Model"; } }


		/// <summary>
		/// Unlike the other operations here, this one asks for units checking after each change.
		/// </summary>
		public override bool ShouldCheckUnits { get { return true; } }


		protected override IEnumerable<IModelChangeDescriptor> DoOp()
		{
			_modifyModel(ModelDoc.ModelObj, _newValue);
			return new[] { ModelChangeDescriptor.UNKNOWN };
		}


		protected override IEnumerable<IModelChangeDescriptor> UndoOp()
		{
			_modifyModel(ModelDoc.ModelObj, _oldValue);
			return new[] { ModelChangeDescriptor.UNKNOWN };
		}
	}
}
