/*
 * Changes the label of a diagram node. When the label implies a different item name, it also
 * renames the underlying model item. Do and Undo run that nested rename first, then relabel
 * matching nodes in every diagram of every capsule.
 */
using System.Collections.Generic;
using GalraTia.ModelChangeDescriptors;
using GarveRo;
using SynoLio.Naming;

namespace GalraTia.Undoable
{
	class RelabelModelItemNodeOp : UndoableOperation
	{
		private readonly string _description;
		private readonly RenameModelItemOp _renameItemOp;
		private readonly CapsuleTag _nodeOwnerTag;
		private readonly NodeTypes _nodeType;
		private readonly string _newLabelText;
		private readonly string _oldlabeltext;



		/// <summary>
		/// The node is read once here, so it must exist when the op is built. Its owner tag, type
		/// and old label are fixed for all later Do and Undo calls.
		/// </summary>
		public RelabelModelItemNodeOp(ModelDocument modelDoc, CapsuleTag diagramParentTag, string diagramName,
			int nodePartId, string newLabelText) : base(modelDoc)
		{
			var node = modelDoc.ModelObj.CapsuleByTag(diagramParentTag).GetDiagram(diagramName).GetNode(nodePartId);
			_nodeOwnerTag = node.OwnerTag;
			_nodeType = node.NodeType;
			_oldlabeltext = node.LabelText;
			_newLabelText = newLabelText;

			// A nested rename is built only when the normalized new label differs from the member
			// name, the node type maps to a model item type, and that item exists.
			if (VarNameNormalizer.DiagramTextToItemName(_newLabelText) != node.MemberName
				&& NodeTypesUtils.HasCorrespondingModelItemType(node.NodeType))
			{
				var modelItem = modelDoc.ModelObj.GetModelItem(node.OwnerTag,
					node.NodeType.ToModelItemType(), node.MemberName);
				if (modelItem != null)
				{
					_renameItemOp = new RenameModelItemOp(modelDoc, modelItem, VarNameNormalizer.DiagramTextToItemName(_newLabelText));
				}
			}
			// Without a rename, the description falls back to the normalized old and new names,
			// for example Rename "a" to "b".
			_description = _renameItemOp?.Description
				?? $"Rename \"{VarNameNormalizer.DiagramTextToItemName(_oldlabeltext)}\" to \"{VarNameNormalizer.DiagramTextToItemName(_newLabelText)}\"";
		}

		public override string Description { get { return _description; } }
		/// <summary>
		/// Whole-model checking is requested only when a model item is actually renamed.
		/// </summary>
		public override bool ShouldCheckWholeModel { get { return _renameItemOp != null; } }



		protected override IEnumerable<IModelChangeDescriptor> DoOp()
		{
			_renameItemOp?.Do();
			RelabelAllDiagramNodes(_newLabelText);
			return new[] {ModelChangeDescriptor.UNKNOWN};
		}


		protected override IEnumerable<IModelChangeDescriptor> UndoOp()
		{
			_renameItemOp?.Undo();
			RelabelAllDiagramNodes(_oldlabeltext);
			return new[] {ModelChangeDescriptor.UNKNOWN};
		}


		private void RelabelAllDiagramNodes(string updatedLabelText)
		{
			var nodeName = VarNameNormalizer.DiagramTextToItemName(updatedLabelText);
			foreach (var cap in ModelDoc.ModelObj.AllCapsules)
			{
				foreach (var diag in cap.AllDiagrams)
				{
					diag.RenameItemNode(_nodeType, _nodeOwnerTag, nodeName, nodeName, updatedLabelText);
				}
			}
		}
	}
}
