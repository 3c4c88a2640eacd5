/*
 * Wraps a model tree node with its classified NodeType and, for capsules and their direct
 * children, the capsule name and field name.
 */
using GarveRo;
using SynoLio;

namespace GalraTia.Selector;

/// <summary>
/// データ管理の構成要素(NodeType)を判別するために使うタグ
/// </summary>
class NodeTag
{
    public IModelTreeNode ModelTreeNode;
    public NodeType NodeType;
    public string CapsuleName;
    public string FieldName;            // カプセル内のノードのときのフィールド名

    public NodeTag(IModelTreeNode node)
    {
        ModelTreeNode = node;
        NodeType = GetNodeType(node);
        // A capsule names itself and keeps FieldName null, a direct child of a capsule takes the
        // parent's name, and any other node leaves both names null.
        if (node is Capsule)
        {
            CapsuleName = node.Name;
        }
        else if (node.Parent is Capsule capsule)
        {
            CapsuleName = capsule.Name;
            FieldName = node.Name;
        }
    }

    public static NodeType GetNodeType(IModelTreeNode node)
    {
        switch (node)
        {
            // The guarded case comes first so data entities are told apart; the plain EntityType
            // case below catches the rest.
            case EntityType entityType when entityType.IsDataEntity:
                return NodeType.DataEntityType;
            case EntityType entityType:
                return NodeType.EntityType;
            case VCollection _:
                return NodeType.Collection;
            case VAction _:
                return NodeType.Action;
            case VAttribute _:
                return NodeType.Attribute;
            case AuxiliaryVariable _:
                return NodeType.Auxiliary;
            case StockVariable _:
                return NodeType.Stock;
            case FlowVariable _:
                return NodeType.Flow;
            case DataVariable _:
                return NodeType.Data;
            case AggregateVariable _:
                return NodeType.Aggregate;   // 集約変数
            // Any other node type, including a null node, maps to Uknown.
            default:
                return NodeType.Uknown;
        }
    }
}
