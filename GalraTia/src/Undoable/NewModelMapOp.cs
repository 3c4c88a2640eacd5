/*
 * Adds an empty model map with the given name. On undo it looks the map up by that name and
 * deletes it, so undo removes whichever map holds the name at that moment.
 */
using System.Collections.Generic;
using GalraTia.ModelChangeDescriptors;
using GarveRo;

namespace GalraTia.Undoable
{
	public class NewModelMapOp : UndoableOperation
	{
		private readonly string _name;

		#region Constructors

		public NewModelMapOp(ModelDocument modelDoc, string name) : base(modelDoc)
		{
			_name = name;
		}

		#endregion

		public override string Description { get { return "Create " + _name; } }


		protected override IEnumerable<IModelChangeDescriptor> DoOp()
		{
			ModelDoc.ModelObj.AddModelMap(new ModelMap(_name));

			return new[] {ModelChangeDescriptor.UNKNOWN};
		}


		protected override IEnumerable<IModelChangeDescriptor> UndoOp()
		{
			var map = ModelDoc.ModelObj.ModelMapByName(_name);
			ModelDoc.ModelObj.DeleteModelMap(map);
			return new[] {ModelChangeDescriptor.UNKNOWN};
		}
	}
}
