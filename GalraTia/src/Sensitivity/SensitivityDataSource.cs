/*
 * DataTable whose new rows are SensitivityDataRow instances, by overriding both the reported row
 * type and the row factory.
 */
using System;
using System.Data;

namespace GalraTia.Sensitivity
{
    internal class SensitivityDataTable : DataTable
    {
        protected override Type GetRowType() { return typeof(SensitivityDataRow); }

        protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new SensitivityDataRow(builder); }
    }

    internal class SensitivityDataRow : DataRow
    {
        protected internal SensitivityDataRow(DataRowBuilder builder) : base(builder) { }
    }
}
