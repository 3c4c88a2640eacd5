/*
 * Replaces the entire node and link contents of a named model map, and restores them on undo. The
 * constructor copies the caller's new definitions. The first DoOp snapshots the map's current
 * nodes and links, and later redos reuse that snapshot, so undo returns to the state before the
 * first Do. Both directions go through ReplaceModelMapContents, and each reports an unknown
 * change.
 */
using System.Collections.Generic;
using SynoLio;
using GalraTia.ModelChangeDescriptors;
using GarveRo;

namespace GalraTia.Undoable
{
	internal class ChangeModelMapContentsOp : UndoableOperation
	{
		private readonly string _modelMapName;
		private readonly List<ModelMapNodeDef> _newNodeDefs;
		private readonly List<ModelMapLinkDef> _newLinkDefs;
		private List<ModelMapNodeDef> _oldNodeDefs;
		private List<ModelMapLinkDef> _oldLinkDefs;

		#region Constructors

		public ChangeModelMapContentsOp(ModelDocument modelDoc, string modelMapName, IEnumerable<ModelMapNodeDef> nodeDefs, IEnumerable<ModelMapLinkDef> linkDefs) : base(modelDoc)
		{
			this._modelMapName = modelMapName;
			// Copying here enumerates the caller's sequences once, so later changes to them do not
			// affect what a redo applies.
			this._newNodeDefs = new List<ModelMapNodeDef>(nodeDefs);
			this._newLinkDefs = new List<ModelMapLinkDef>(linkDefs);
		}

		#endregion

		public override string Description { get { return "Modify " + _modelMapName; } }

		protected override IEnumerable<IModelChangeDescriptor> DoOp()
		{
			ModelMap modelMap = ModelDoc.ModelObj.ModelMapByName(_modelMapName);
			// The snapshot is taken only on the first run. A redo after an undo must not record
			// the new contents as the old ones.
			if (_oldNodeDefs == null || _oldLinkDefs == null)
			{
				_oldNodeDefs = new List<ModelMapNodeDef>(modelMap.AllNodes);
				_oldLinkDefs = new List<ModelMapLinkDef>(modelMap.AllLinks);
			}
			ReplaceModelMapContents(modelMap, this._newNodeDefs, this._newLinkDefs);
			return new[] { ModelChangeDescriptor.UNKNOWN };
		}

		protected override IEnumerable<IModelChangeDescriptor> UndoOp()
		{
			ReplaceModelMapContents(ModelDoc.ModelObj.ModelMapByName(_modelMapName), this._oldNodeDefs, this._oldLinkDefs);
			return new[] { ModelChangeDescriptor.UNKNOWN };
		}

		private static void ReplaceModelMapContents(ModelMap modelMap, IEnumerable<ModelMapNodeDef> nodeDefs, IEnumerable<ModelMapLinkDef> linkDefs)
		{
			// Nodes are cleared and refilled before links are touched. An empty sequence leaves
			// the map with no nodes, or no links.
			modelMap.ClearNodes();
			foreach (ModelMapNodeDef newNodeDef in nodeDefs)
			{
				modelMap.AddNode(newNodeDef);
			}
			modelMap.ClearLinks();
			foreach (ModelMapLinkDef newLinkDef in linkDefs)
			{
				modelMap.AddLink(newLinkDef);
			}
		}
	}
}
