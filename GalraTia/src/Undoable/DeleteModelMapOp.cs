/*
 * Deletes a named model map and, on undo, puts the same map object back. DoOp looks the map up
 * each time it runs and keeps the removed instance. Undo therefore re-adds that exact object with
 * its contents instead of rebuilding it.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using GalraTia.ModelChangeDescriptors;
using GarveRo;

namespace GalraTia.Undoable
{
	class DeleteModelMapOp : UndoableOperation
	{
		private readonly string _name;
		private ModelMap _deletedMap;


		#region Constructors

		public DeleteModelMapOp(ModelDocument modelDoc, string name) : base(modelDoc)
		{
			_name = name;
		}

		#endregion


		public override string Description { get { return "Delete " + _name; } }


		protected override IEnumerable<IModelChangeDescriptor> DoOp()
		{
			_deletedMap = ModelDoc.ModelObj.ModelMapByName(_name);
			ModelDoc.ModelObj.DeleteModelMap(_deletedMap);

			return new[] {ModelChangeDescriptor.UNKNOWN};
		}


		protected override IEnumerable<IModelChangeDescriptor> UndoOp()
		{
			ModelDoc.ModelObj.AddModelMap(_deletedMap);

			return new[] {ModelChangeDescriptor.UNKNOWN};
		}
	}
}
