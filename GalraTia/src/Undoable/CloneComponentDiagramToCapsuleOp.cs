using System.Collections.Generic;
using System.Linq;
using SynoLio;
using GalraTia.ModelChangeDescriptors;
using GarveRo;


namespace GalraTia.Undoable
{
    /// <summary>
    /// This class implements an undoable action that clones a component diagram into a new diagram
    /// in the destination capsule.
    /// </summary>
    public class CloneComponentDiagramToCapsuleOp : UndoableOperation
    {
        private readonly CapsuleTag _srcCompTag; // Tag identifying the source component
        private readonly string _diagName; // Name of the source diagram to be cloned
        private readonly string _inclusionId; // Component inclusion identifier
        private readonly CapsuleTag _destCapTag; // Tag identifying the destination capsule for clone
        private readonly InclusionItemRenameMap _renamingMap; // Mapping of original item names to the modified names
        private string _newDiagramName; // Name of the diagram created in the destination capsule

        public CloneComponentDiagramToCapsuleOp(ModelDocument modelDoc, CapsuleTag srcCompTag, string diagName, string inclusionId, 
            CapsuleTag destCapTag, InclusionItemRenameMap renamingMap): base(modelDoc)
        {
            _srcCompTag = srcCompTag;
            _diagName = diagName;
            _inclusionId = inclusionId;
            _destCapTag = destCapTag;
            _renamingMap = new InclusionItemRenameMap(renamingMap);
        }

        /// <summary>
        /// Copies the nodes and links of one component diagram into a new diagram of the
        /// destination capsule, applying the rename map to owned model elements.
        /// </summary>
        protected override IEnumerable<IModelChangeDescriptor> DoOp()
        {
            // Save new diagram name if not previously set
            if (_newDiagramName == null)
            {
                // A missing mapping makes the lookup throw.
                _newDiagramName = _renamingMap.NewNameFor(_diagName, ModelTreeNodeType.Diagram);
            }


            // Collect the changes to inform the model doc of the new diagram and its contents
            List<IModelChangeDescriptor> retVal = new List<IModelChangeDescriptor>();

            // Find the source component diagram
            Diagram srcDiag = ((ModelDoc.ModelObj.CapsuleByTag(_srcCompTag) as VComponent).GetDiagram(_diagName));

            // Create the new diagram inside the destination capsule
            Diagram destDiag = new Diagram(_newDiagramName) {FromInclusionId = _inclusionId};

            ModelDoc.ModelObj.CapsuleByTag(_destCapTag).AddItem(destDiag);
            retVal.Add(ModelChangeDescriptor.NewForModelItemCreated(destDiag.ToLocator()));

            // Clone the nodes
            foreach (var srcNode in srcDiag.AllNodes)
            {
                // The source node is reused, not copied, so these edits also change the node seen
                // through the source diagram.
                Node destNode = srcNode;
                // Only nodes owned by the source component are retargeted to the destination;
                // other nodes are added unchanged.
                if (destNode.OwnerTag == _srcCompTag)
                {
                    // Update the new node's owner tag
                    destNode.OwnerTag = _destCapTag;
                    // Update the new node's diagram name
                    destNode.NodeDiagramName = _newDiagramName;

                    // Update variable names if necessary
                    if (NodeTypesUtils.HasCorrespondingModelItemType(destNode.NodeType))
                    {
                        var destModelElType =NodeTypesUtils.ToModelItemType(destNode.NodeType);
                        if (_renamingMap.HasMappingFor(destNode.MemberName, destModelElType))
                        {
                            destNode.MemberName = _renamingMap.NewNameFor(destNode.MemberName, destModelElType);
                            destNode.LabelText = destNode.MemberName; // Keep the node and the model item names aligned unless the user choses otherwise
                        }

                        // Set the model element on the new node 
                        destNode.ModelElement = ModelDoc.ModelObj.GetModelItem(_destCapTag, destModelElType, destNode.MemberName) as VCausalElement;
                    }
                }
                destDiag.AddNode(destNode);
            }
            if (srcDiag.AllNodes.Any())
            {
                retVal.Add(ModelChangeDescriptor.NewForNodeCreated());
            }

            // Clone the links
            foreach (var srcLink in srcDiag.AllLinks)
            {
                destDiag.AddLink(srcLink);
            }
            if (srcDiag.AllLinks.Any())
            {
                retVal.Add(ModelChangeDescriptor.UNKNOWN);
            }

          
            return retVal;
        }

        protected override IEnumerable<IModelChangeDescriptor> UndoOp()

        {
            // Find capsule owning the new diagram
            Capsule destCapsule = ModelDoc.ModelObj.CapsuleByTag(_destCapTag);

            // Find the new diagram
            Diagram destDiag = destCapsule.GetDiagram(_newDiagramName);

            // Save the locator to the new diagram to be able to instruct the model doc to delete it from the tree
            var diagLocator = destDiag.ToLocator();

            // Remove the diagram from the capsule/ model tree
            destCapsule.RemoveDiagram(_newDiagramName);

            // Create changes reflecting the running of this operation in the reverse direction
            List<IModelChangeDescriptor> retVal = new List<IModelChangeDescriptor>();
            retVal.Add(ModelChangeDescriptor.NewForUndoModelItemCreated(diagLocator));
            // The removed diagram keeps its nodes and links, so it still reports which kinds of
            // change to announce.
            if (destDiag.AllNodes.Any())
            {
                retVal.Add(ModelChangeDescriptor.NewForNodeDeleted());
            }
            if (destDiag.AllLinks.Any())
            {
                retVal.Add(ModelChangeDescriptor.UNKNOWN);
            }
            return retVal;

        }
    }
}
