using System.Data ;

namespace GalraTia.Optimization ;

/// <summary>
///     Represents strongly named DataRow class.
/// </summary>
internal class OptimizationDataRow : DataRow {
    protected internal OptimizationDataRow (DataRowBuilder builder) : base (builder) { }
    /// <summary>
    /// Plain property, not a column: it is not stored in the table data and DataTable copies or
    /// merges do not carry it.
    /// </summary>
    public bool BetterPayoff { get; set; }
}
