using System.Drawing;
using System.Runtime.Serialization;
using SynoLio;
using VentityGlobals;

namespace GarveRo;


/// <summary>
/// A mutable struct: copies taken from collections must be written back for property changes to
/// stick.
/// </summary>
public struct Node : IDiagramItem
{
    public int PartID { get; set; }

    public NodeTypes NodeType { get; set; }

    public float LocationX { get; set; }

    public float LocationY { get; set; }

    public float Height { get; set; }

    public float Width { get; set; }

    public bool IsMidLabel { get; set; }    // LabelPosition unavailable & LabelSize == {0,0}

    public bool IsEditable { get; set; }

    /// <summary> 
    /// Gets or sets the name of the node.
    /// Does not include reference path.
    /// </summary>
    public string MemberName { get; set; }

    /// <summary> 
    /// Gets or sets the diagram name of the node, which may differ from its model item name.
    /// </summary>
    public string NodeDiagramName { get; set; }

    /// <summary> 
    /// Gets or sets the reference path to the node.
    /// May even be outside the owning capsule, direct or by name, leading with '^'
    /// </summary>
    public string ReferenceName { get; set; }

    /// <summary> 
    /// Gets or sets the text that will appear in the node's label.
    /// Includes reference path can differ from MemberName. 
    /// </summary>
    public string LabelText { get; set; }   // the label on screen (may be different than name)

    /// <summary>
    /// Gets or sets the position of the node label.
    /// Location is in pixel coordinates of the diagram.
    /// </summary>
    public PointF LabelPosition { get; set; }

    /// <summary>
    /// Gets or sets the size of the node label.
    /// Size is in pixel coordinates of the diagram.
    /// </summary>
    public SizeF LabelSize { get; set; }

    public bool IsPrimary { get; set; }

    [IgnoreDataMember] public CapsuleTag OwnerTag { get; set; }

    [IgnoreDataMember] public VCausalElement ModelElement { get; set; }
    
    public bool CaptionHidden { get; set; }

    public string FullNameWithReference()
    {
        return string.IsNullOrEmpty(ReferenceName) ? MemberName : ReferenceName + "." + MemberName;
    }

    /// <summary>
    /// Empty when LabelText has no '.' or only a leading one; "A.B.C" gives "A.B". Throws if
    /// LabelText is null.
    /// </summary>
    public string LabelReference
    {
        get
        {
            int lastIndex = LabelText.LastIndexOf(".");
            return lastIndex > 0 ? LabelText.Substring(0, lastIndex) : string.Empty;
        }
    }

    /// <summary>
    /// Requires matching name, type and owner tag; node types with no model item type never match.
    /// </summary>
    public bool IsForModelItem(ModelItemLocator itemLoc)
    {
        if (itemLoc == null)
            return false;

        return this.NodeType.HasCorrespondingModelItemType() && MemberName == itemLoc.ItemName && this.NodeType.ToModelItemType() == itemLoc.ItemType && OwnerTag == itemLoc.ParentTag;
    }

    public override string ToString()
    {
        return $"{GetType().Name} : {NodeType} \"{MemberName}\"";
    }
}
