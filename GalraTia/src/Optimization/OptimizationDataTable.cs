using System ;
using System.Data ;

namespace GalraTia.Optimization ;

/// <summary>
///     Represents the strongly named DataTable class.
/// </summary>
internal class OptimizationDataTable : DataTable {
    /// <summary>
    /// DataTable asks this type when building rows, so it has to match the type NewRowFromBuilder
    /// creates.
    /// </summary>
    protected override Type GetRowType () { return typeof ( OptimizationDataRow ) ; }

    /// <summary>
    /// Every row this table makes is an OptimizationDataRow, so callers can cast rows to read
    /// BetterPayoff.
    /// </summary>
    protected override DataRow NewRowFromBuilder ( DataRowBuilder builder ) { return new OptimizationDataRow ( builder ) ; }
}
