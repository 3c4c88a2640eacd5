/*
 * Viewer status values, plus a tag interface that reports which TreeNodeDataType level an entity
 * selection tree node holds.
 */
namespace GalraTia.DataVisualization;

public enum AdjacentViewerStatus
{
    Perfect     = 0,
    LateStart   = 1,
    EarlyDemise = 2,
    Missing     = 3,
}

public interface IEntitySelectionTreeNodeTag
{
    TreeNodeDataType NodeType { get; }
}

public enum TreeNodeDataType
{
    ResultsFolder  = 0,
    ScenarioValue  = 1,
    EntityType     = 2,
    Attribute      = 3,
    AttributeValue = 4,
}
