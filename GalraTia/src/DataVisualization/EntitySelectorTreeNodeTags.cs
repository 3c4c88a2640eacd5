/*
 * Tag structs stored on entity selector tree nodes; each reports a fixed NodeType so callers can
 * branch on node kind, while some also carry the names and value the node stands for.
 */
using SynoLio.Results;

namespace GalraTia.DataVisualization
{
    public struct ResultsFolderTreeNodeTag : IEntitySelectionTreeNodeTag
    {
        /// <summary>
        /// NodeType is computed rather than stored, so even a default instance reports its kind.
        /// </summary>
        public TreeNodeDataType NodeType => TreeNodeDataType.ResultsFolder;
    }

    public struct ScenarioResultTreeNodeTag : IEntitySelectionTreeNodeTag
    {
        public TreeNodeDataType NodeType => TreeNodeDataType.ScenarioValue;
        public ScenarioResult ScenarioResult { get; private set; }

        /// <summary>
        /// Chaining to this() zero-initializes the struct before the private setter runs.
        /// </summary>
        public ScenarioResultTreeNodeTag(ScenarioResult isr) : this()
        {
            ScenarioResult = isr;
        }
    }

    public struct EntityTypeTreeNodeTag : IEntitySelectionTreeNodeTag
    {
        public TreeNodeDataType NodeType => TreeNodeDataType.EntityType;
        public string EntityTypeName { get; private set; }

        public EntityTypeTreeNodeTag(string entityTypeName)
        {
            EntityTypeName = entityTypeName;
        }
    }

    /// <summary>
    /// AllowsCheckedQueryOperations recognizes this tag by its struct type and then counts the
    /// node's children.
    /// </summary>
    public struct AttributeTreeNodeTag : IEntitySelectionTreeNodeTag
    {
        public TreeNodeDataType NodeType => TreeNodeDataType.Attribute;
        public string EntityTypeName { get; private set; }
        public string AttributeName { get; private set; }

        public AttributeTreeNodeTag(string entityTypeName, string attributeName)
        {
            EntityTypeName = entityTypeName;
            AttributeName = attributeName;
        }
    }

    public struct AttributeValueTreeNodeTag : IEntitySelectionTreeNodeTag
    {
        public TreeNodeDataType NodeType => TreeNodeDataType.AttributeValue;
        public string EntityTypeName { get; private set; }
        public string AttributeName { get; private set; }
        /// <summary>
        /// Compared with plain string equality when same-value nodes are checked together.
        /// </summary>
        public string Value { get; private set; }

        public AttributeValueTreeNodeTag(string entityTypeName, string attributeName, string value)
        {
            EntityTypeName = entityTypeName;
            AttributeName = attributeName;
            Value = value;
        }
    }
}
