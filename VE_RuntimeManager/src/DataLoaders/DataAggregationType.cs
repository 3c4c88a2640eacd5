/*
 * Aggregation kinds for data values. Each member carries a DataAggregationTypeFields attribute
 * whose AggregationTypeLabel repeats the member name as its display text.
 */
namespace VE_RuntimeManager.DataLoaders
{
    public enum DataAggregationType
    { 
        [DataAggregationTypeFields(AggregationTypeLabel="Last")]
        Last,
        [DataAggregationTypeFields(AggregationTypeLabel="First")]
        First,
        [DataAggregationTypeFields(AggregationTypeLabel="Sum")]
        Sum,
        [DataAggregationTypeFields(AggregationTypeLabel = "Count")]
        Count,
        [DataAggregationTypeFields(AggregationTypeLabel = "Min")]
        Min,
        [DataAggregationTypeFields(AggregationTypeLabel = "Max")]
        Max,
        [DataAggregationTypeFields(AggregationTypeLabel = "Average")]
        Average,
        [DataAggregationTypeFields(AggregationTypeLabel = "Median")]
        Median,
    }
}
