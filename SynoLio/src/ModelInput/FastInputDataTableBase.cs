using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace SynoLio.ModelInput
{
    /// <summary>
    /// A table of input data for one entity type: one row per entity, one column per variable or
    /// attribute. The table is named after its entity type. Subclasses (GarveRo.FastInputDataTable
    /// and its built-in data table) add the columns for the model's items.
    /// </summary>
    public abstract class FastInputDataTableBase : DataTable
    {
        private const char ColumnNameSeparator = ',';

        private int[] _keyColumnIndexes = { -1 };

        protected FastInputDataTableBase()
        {
        }

        protected FastInputDataTableBase(string tableName)
            : base(tableName)
        {
        }

        /// <summary>
        /// The entity type the table holds data for; the same as TableName, so setting it (when
        /// the entity type is renamed) renames the table.
        /// </summary>
        public string EntityTypeName
        {
            get => TableName;
            set => TableName = value;
        }

        /// <summary>
        /// The ordinals of the key columns, in key order. Every slot is -1 until a subclass fills
        /// it, so KeyColumnIndexes[0] &lt; 0 means "not filled yet" (or "no key"). The array has
        /// at least one slot and at least one per column: it grows, keeping the filled slots, when
        /// columns are added.
        /// </summary>
        public int[] KeyColumnIndexes
        {
            get
            {
                if (_keyColumnIndexes.Length < Columns.Count)
                {
                    int oldLength = _keyColumnIndexes.Length;
                    Array.Resize(ref _keyColumnIndexes, Columns.Count);
                    for (int i = oldLength; i < _keyColumnIndexes.Length; i++)
                    {
                        _keyColumnIndexes[i] = -1;
                    }
                }
                return _keyColumnIndexes;
            }
        }

        /// <summary>
        /// Whether the entity type has a single entity. Set by the loaders from the model's entity
        /// type; it is not saved with the table.
        /// </summary>
        public bool IsEntityTypeSingular { get; set; }

        /// <summary>
        /// The columns that hold lookup tables (table functions). Empty until a subclass sets it.
        /// </summary>
        public IEnumerable<DataColumn> LookupTableFields { get; set; } = new DataColumn[0];

        /// <summary>
        /// A new row with the table's schema and default values; it is not added to the table.
        /// </summary>
        public DataRow GetNewDataRow()
        {
            return NewRow();
        }

        /// <summary>
        /// Adds the two columns of a source-file info table: the file's last write time (UTC) and
        /// its length in bytes, so a cache written from the file can tell whether it changed.
        /// </summary>
        public void AddFileInfoColumns()
        {
            Columns.Add("SourceLastWriteTimeUtc", typeof(DateTime));
            Columns.Add("SourceLength", typeof(long));
        }

        /// <summary>
        /// The columns named in text written by CollectionToString, in that order. Names that are
        /// not columns of this table are skipped; null or empty text gives no columns.
        /// </summary>
        protected IEnumerable<DataColumn> StringToCollection(string columnNames)
        {
            if (string.IsNullOrEmpty(columnNames))
            {
                return new DataColumn[0];
            }
            return columnNames.Split(ColumnNameSeparator)
                .Where(name => Columns.Contains(name))
                .Select(name => Columns[name])
                .ToArray();
        }

        /// <summary>
        /// The column names joined by ',', so a column list can be kept as text in
        /// ExtendedProperties and saved with the table. Null columns are left out.
        /// </summary>
        protected string CollectionToString(IEnumerable<DataColumn> columns)
        {
            if (columns == null)
            {
                return string.Empty;
            }
            return string.Join(ColumnNameSeparator.ToString(), columns.Where(c => c != null).Select(c => c.ColumnName));
        }
    }
}
