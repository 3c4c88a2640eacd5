/*
 * Holds allocation settings as settable properties with no behaviour of its own, mostly expression
 * texts plus two naming strings and an integer-allocation flag.
 */
namespace GarveRo;

public class AllocationConfig
{
    /// <summary>
    /// Nothing here assigns these, so each stays null until set.
    /// </summary>
    public VExpressionText CollectionExpression { get; set; }
    public string CollectionBaseType { get; set; }
    public string CollectionReferenceName { get; set; }
    public VExpressionText Quantity { get; set; }
    public VExpressionText RequestedAmount { get; set; }
    public VExpressionText RequestPriority { get; set; }
    public VExpressionText StandardDeviation { get; set; }
    public VExpressionText DemandCurve { get; set; }
    public VExpressionText ResultVariable { get; set; }
    public bool IntegerAllocation { get; set; }
}
