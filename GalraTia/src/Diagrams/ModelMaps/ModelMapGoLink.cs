/*
 * Draws a directed Bezier link between two model-map nodes that users cannot relink or delete. It
 * also turns the link into a definition record built from the two capsules' tags and a copy of the
 * link's route points, and builds a tooltip. The tooltip looks up the target capsule in the shared
 * causal-connections cache and lists the cached items that belong to the source capsule.
 */
using System.Collections.Generic;
using System.Linq;
using Northwoods.Go;
using SynoLio;
using GarveRo;

namespace GalraTia.Diagrams.ModelMaps {
  #region class ModelMapGoLink

  public class ModelMapGoLink : GoLink {
    public ModelMapGoNode FromModelMapNode => FromNode as ModelMapGoNode;
    public ModelMapGoNode ToModelMapNode => ToNode as ModelMapGoNode;

    public ModelMapGoLink( IGoPort fromPort, IGoPort toPort ) {
      FromPort      = fromPort;
      ToPort        = toPort;
      ToArrow       = true;
      Style         = GoStrokeStyle.Bezier;
      Curviness     = 20.0f;
      Relinkable    = false;
      Deletable     = false;
    }
    /// <summary>
    /// Both ends must be ModelMapGoNode instances, because the casts in the end properties give
    /// null for any other node type.
    /// </summary>
    public ModelMapLinkDef ToDefinitionStruct() {
      return new ModelMapLinkDef( 
        FromModelMapNode.TargetCapsule.MyTag 
        ,ToModelMapNode.TargetCapsule.MyTag
        ,CopyPointsArray( ) 
        );
    }
    public override string GetToolTip( GoView view ) {
      if ( view is not ModelMapGoView capsuleMapView 
        || FromNode is not ModelMapGoNode fromNode
        || ToNode is not ModelMapGoNode toNode
        ) {
        return string.Empty;
      }

      var targetCapsule = toNode.TargetCapsule;
      var targetPortNode = fromNode.TargetCapsule;
      // If the capsule is not cached, TryGetValue leaves causalTreeNode null, so the next check
      // returns an empty tooltip.
      CausalConnectionsCache.Instance.CausalItemsByCapsule.TryGetValue(targetCapsule, out var causalTreeNode);
      if (causalTreeNode == null) {
        return string.Empty;
      }

      var nestedPortNames = new List<string>();
      foreach ( IModelTreeNode modelTreeNode in causalTreeNode ) {
        var maybeTargetPortNode = modelTreeNode.Parent as Capsule;
        // A collection item counts as its own owner, while any other item is owned by its parent
        // capsule.
        if (modelTreeNode.TargetTreeNodeType == ModelTreeNodeType.Collection) {
          maybeTargetPortNode = modelTreeNode as Capsule;
        }
        // The casts to object make both tests compare references, and the target capsule itself is
        // never listed.
        if ((object)maybeTargetPortNode == targetPortNode && (object)modelTreeNode != targetCapsule) {
          nestedPortNames.Add(modelTreeNode.Name);
        }
      }

      // For names a and b this gives "(a, b)", and with no match it gives "()".
      return "("+string.Join(", ", nestedPortNames)+")";
    }
    public override string ToString() {
      return $"[{FromNode}] ----> [{ToNode}]";
    }
  }

  #endregion
}
