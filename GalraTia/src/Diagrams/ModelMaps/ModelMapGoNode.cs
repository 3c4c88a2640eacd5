/*
 * Builds diagram nodes for model capsules. Callers use the static factories because the
 * constructor is private, and each factory picks the shape, colour and size for one capsule kind.
 * The constructor gives every node the same settings: the capsule as its user object, a wrapping
 * middle label, a hidden port and fixed interaction flags. ToDefinitionStruct reduces a node to
 * its capsule tag and current location.
 */
using System;
using System.Drawing;
using System.Linq;
using Northwoods.Go;
using SynoLio;
using GarveRo;

namespace GalraTia.Diagrams.ModelMaps {
  #region class ModelMapGoNode

  public class ModelMapGoNode : GoBasicNode {
    public Capsule TargetCapsule { get; }
    /// <summary>
    /// Only Action, Collection and EntityType capsules get a node; any other type returns null, so
    /// callers must check the result.
    /// </summary>
    public static ModelMapGoNode NewForCapsule( Capsule capsule ) {
      switch (capsule.TargetTreeNodeType) {
        case ModelTreeNodeType.Action:     return NewForAction( capsule as VAction );
        case ModelTreeNodeType.Collection: return NewForCollection( capsule as VCollection );
        case ModelTreeNodeType.EntityType: return NewForEntityType( capsule as EntityType );
      }
      return null;
    }
    public static ModelMapGoNode NewForEntityType(EntityType entityType) {
      var shape =
        new GoDrawing( GoFigure.RoundedRectangle ) {
            BrushColor = Color.White
          , PenWidth   = 2
        };
      var result =
        new ModelMapGoNode( entityType ) {
            Shape    = shape
          , Size     = new SizeF(90, 90)
        };
      return result;
    }
    /// <summary>
    /// The initializer runs after the constructor, so BottomCenter replaces the Middle label spot
    /// that the constructor set. The node's size comes from the fixed 90 by 78 capsule shape, whose
    /// AutoRescales is off.
    /// </summary>
    public static ModelMapGoNode NewForAction( VAction action ) {
      var shape =
        new GoDrawing( GoFigure.Capsule ) {
            BrushColor = Color.Coral
          , PenWidth   = 2
          , Size       = new SizeF(90,78)
          , AutoRescales = false
        };
      var result =
        new ModelMapGoNode( action ) {
            LabelSpot  = GoObject.BottomCenter
          , Shape      = shape
          , Size       = shape.Size
        };
      return result;
    }
    public static ModelMapGoNode NewForCollection( VCollection collection ) {
      var shape =
        new GoDrawing( GoFigure.RoundedRectangle ) {
            BrushColor = Color.DarkSeaGreen
          , PenWidth   = 2
        };
      var result =
        new ModelMapGoNode( collection ) {
            Shape = shape
          , Size  = new SizeF(90,90)
        };
      return result;
    }
    private ModelMapGoNode( Capsule targetCapsule ) {
      TargetCapsule        = targetCapsule;
      this.Text            = TargetCapsule.Name;
      // Actions show their tag path joined with dots, so the parts A and B give "A.B". Every other
      // type shows just its name.
      this.ToolTipText     = targetCapsule.TargetTreeNodeType == ModelTreeNodeType.Action ? 
       string.Join( ".", targetCapsule.MyTag.PathParts ) 
       : TargetCapsule.Name;
      this.UserObject      = TargetCapsule;
      this.LabelSpot       = GoObject.Middle;
      this.Label.Multiline = true;
      this.Label.Wrapping  = true;
      this.MiddleLabelMargin = new SizeF(2,2);
      // Two nodes may share several links, but a node cannot link to itself. The port stays
      // hidden, so links attach without a visible port shape.
      Port.IsValidDuplicateLinks = true;
      Port.IsValidSelfNode = false;
      Port.Visible = false;
      // With resizing off, a longer label wraps inside the node instead of enlarging it.
      AutoResizes = false;
      this.Copyable = false;
      this.Deletable = false;
      this.Editable = true;
      this.Movable = true;
      this.Selectable = true;
      this.Shadowed = false;
    }
    /// <summary>
    /// The record holds the capsule's tag and the node's location at the time of the call.
    /// </summary>
    public ModelMapNodeDef ToDefinitionStruct() {
      return new ModelMapNodeDef( TargetCapsule.MyTag, Location );
    }

    public override string ToString() {
      return $"node {TargetCapsule.TargetTreeNodeType}: {TargetCapsule.Name}";
    }

  }

  #endregion
}
