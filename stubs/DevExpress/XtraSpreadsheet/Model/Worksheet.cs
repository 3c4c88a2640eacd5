// Stand-in for DevExpress.XtraSpreadsheet.Model.Worksheet (and its row list), written from this program's callers.
using System.Collections.Generic;

namespace DevExpress.XtraSpreadsheet.Model
{
    /// <summary>
    /// One sheet of a document: a name and its rows.
    /// </summary>
    public class Worksheet
    {
        public Worksheet(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
        public RowCollection Rows { get; } = new RowCollection();
    }

    /// <summary>
    /// The stored rows of a sheet, by row index (row i at position i).
    /// </summary>
    public class RowCollection : List<Row>
    {
        /// <summary>
        /// The row at the index; a row past the stored ones exists but is empty, so an empty row
        /// is returned for it (it is not added).
        /// </summary>
        public new Row this[int index]
        {
            get { return index >= 0 && index < Count ? base[index] : new Row(index); }
            set { base[index] = value; }
        }
    }
}
