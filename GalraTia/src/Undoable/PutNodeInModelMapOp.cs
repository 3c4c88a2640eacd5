/*
 * Places or replaces one node in a named model map, keyed by the node's target tag. DoOp records
 * the node the map held for that tag, or null if there was none, before adding the new one. UndoOp
 * puts the recorded node back, or removes the tag's node when there was none.
 */
using System.Collections.Generic;
using GalraTia.ModelChangeDescriptors;
using GarveRo;

namespace GalraTia.Undoable
{
	class PutNodeInModelMapOp : UndoableOperation
	{
		private string _modelMapName;
		private ModelMapNodeDef _newNode;
		/// <summary>
		/// Null means the map had no node for this target before Do, and this selects the removal
		/// path on undo.
		/// </summary>
		private ModelMapNodeDef? _oldNode;


		public PutNodeInModelMapOp(ModelDocument modelDoc, string modelMapName, ModelMapNodeDef nodeDef)
			: base(modelDoc)
		{
			_modelMapName = modelMapName;
			_newNode = nodeDef;
		}


		public override string Description { get { return "Set " + _newNode.TargetTag.TargetName + " Node Location"; } }


		protected override IEnumerable<IModelChangeDescriptor> DoOp()
		{
			var modelMap = ModelDoc.ModelObj.ModelMapByName(_modelMapName);
			_oldNode = modelMap.GetNode(_newNode.TargetTag);
			modelMap.AddNode(_newNode);

			return new[] {ModelChangeDescriptor.UNKNOWN};
		}


		protected override IEnumerable<IModelChangeDescriptor> UndoOp()
		{
			var modelMap = ModelDoc.ModelObj.ModelMapByName(_modelMapName);
			if (_oldNode != null)
			{
				modelMap.AddNode((ModelMapNodeDef) _oldNode);
			}
			else
			{
				modelMap.RemoveNode(_newNode.TargetTag);
			}

			return new[] {ModelChangeDescriptor.UNKNOWN};
		}
	}
}
