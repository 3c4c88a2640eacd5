/*
 * Describes how one source entity type maps onto one data entity type, holding the two type names
 * and a string-only DataTable whose columns mirror a fixed set of grid columns. Both constructors
 * build that table from CreateGridColumnCollection, so the table schema and the grid layout share
 * one list of field names. Identity is the pair of names compared without regard to case. The
 * table's contents play no part in equality or hashing, so two mappings with different rows still
 * compare equal.
 */
using System;
using System.Data;
using DevExpress.XtraGrid.Columns;
using SynoLio;

namespace GarveRo.DataEntityTypes
{
    [Serializable]
    public class EntityTypeMapping : IEntityTypeMapping, IEquatable<EntityTypeMapping>
    {
        public string SourceEntityTypeName { get; set; }
        public string DataEntityTypeName { get; set; }
        /// <summary>
        /// Both constructors create this with 13 string columns, and its rows are never consulted
        /// by Equals or GetHashCode.
        /// </summary>
        public DataTable MappingDataTable { get; set; }

        /// <summary>
        /// Leaves both type names null and the table unnamed. Two such instances are equal, because
        /// string.Equals treats two nulls as equal and GetHashCode maps each null name to 0.
        /// </summary>
        public EntityTypeMapping()
        {
            MappingDataTable = InitializeDataTable();
        }

        /// <summary>
        /// The table is named after the source type, so a source name of "Pump" gives a table whose
        /// TableName is Pump. Neither name is checked here.
        /// </summary>
        public EntityTypeMapping(string sourceEntityTypeName, string dataEntityTypeName)
        {
            SourceEntityTypeName = sourceEntityTypeName;
            DataEntityTypeName = dataEntityTypeName;
            MappingDataTable = InitializeDataTable(sourceEntityTypeName);
        }

        public bool Equals(EntityTypeMapping other)
        {
            if (other is null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // OrdinalIgnoreCase makes "Pump"/"flow" equal "PUMP"/"Flow" by comparing characters
            // without culture-specific casing rules.
            return string.Equals(SourceEntityTypeName, other.SourceEntityTypeName, StringComparison.OrdinalIgnoreCase)
                && string.Equals(DataEntityTypeName, other.DataEntityTypeName, StringComparison.OrdinalIgnoreCase);
        }

        public override bool Equals(object obj)
        {
            if (obj is null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // An exact runtime type match is required, so an instance of a derived class never
            // equals a plain EntityTypeMapping, even with the same names.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((EntityTypeMapping)obj);
        }

        /// <summary>
        /// Hashes each name with the same OrdinalIgnoreCase comparer that Equals uses, so mappings
        /// differing only in letter case get the same hash, as a dictionary or hash set needs.
        /// </summary>
        public override int GetHashCode()
        {
            const int base38Number = 31;
            var hash = 1;
            // With hash starting at 1, this is 31 plus the two name hashes, and each null name
            // adds 0. Because the two hashes are added, swapping the names gives the same hash,
            // while Equals still tells such pairs apart.
            hash = base38Number * hash
                + (SourceEntityTypeName is null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(SourceEntityTypeName))
                + (DataEntityTypeName is null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(DataEntityTypeName));
            return hash;
        }

        /// <summary>
        /// Calls the static object.Equals, which returns true for two nulls and false when only one
        /// side is null. Otherwise it dispatches to the Equals(object) override above.
        /// </summary>
        public static bool operator ==(EntityTypeMapping left, EntityTypeMapping right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(EntityTypeMapping left, EntityTypeMapping right)
        {
            return !Equals(left, right);
        }

        /// <summary>
        /// Adds one string column per grid column, named by its FieldName and in the order
        /// CreateGridColumnCollection returns them. Columns.Add needs distinct names, and the field
        /// names there are all distinct.
        /// </summary>
        private DataTable InitializeDataTable(string name)
        {
            var dataTable = new DataTable(name);
            foreach (var gridColumn in CreateGridColumnCollection())
            {
                dataTable.Columns.Add(gridColumn.FieldName, typeof(string));
            }

            return dataTable;
        }
        /// <summary>
        /// Builds the same schema as the named overload but leaves the table without a name.
        /// </summary>
        private DataTable InitializeDataTable()
        {
            var dataTable = new DataTable();
            foreach (var gridColumn in CreateGridColumnCollection())
            {
                dataTable.Columns.Add(gridColumn.FieldName, typeof(string));
            }

            return dataTable;
        }

        /// <summary>
        /// Builds a fresh array of 13 new GridColumn objects on each call, so no two callers share
        /// column instances. The source columns come first, then the data entity columns, and every
        /// column's Name equals its FieldName.
        /// </summary>
        public static GridColumn[] CreateGridColumnCollection()
        {
            var sourceNameColumn = new GridColumn();
            var sourceTypeColumn = new GridColumn();
            var interpolationTypeColumn = new GridColumn();
            var aggregationTypeColumn = new GridColumn();
            var sourceUnitsColumn = new GridColumn();
            var sourceDescriptionColumn = new GridColumn();
            var sourceMeasurementTypeColumn = new GridColumn();
            var sourceLowerBoundColumn = new GridColumn();
            var sourceUpperBoundColumn = new GridColumn();
            var dataNameColumn = new GridColumn();
            var dataTypeColumn = new GridColumn();
            var dataKeyColumn = new GridColumn();
            var dataUnitsColumn = new GridColumn();
            // This index is pre-incremented for every column after the first, giving visible
            // positions 0 through 12 in the same order as the returned array.
            var colVisibleIndex = 0;

            #region vector data column properties

            sourceNameColumn.Caption = "Source Name";
            sourceNameColumn.FieldName = "dataFieldName";
            sourceNameColumn.Name = "dataFieldName";
            sourceNameColumn.Visible = true;
            sourceNameColumn.VisibleIndex = colVisibleIndex;

            sourceTypeColumn.Caption = "Source Type";
            sourceTypeColumn.FieldName = "dataFieldType";
            sourceTypeColumn.Name = "dataFieldType";
            sourceTypeColumn.Visible = true;
            sourceTypeColumn.VisibleIndex = ++colVisibleIndex;

            interpolationTypeColumn.Caption = "Interpolation Type";
            interpolationTypeColumn.FieldName = "dataInterpolationType";
            interpolationTypeColumn.Name = "dataInterpolationType";
            interpolationTypeColumn.Visible = true;
            interpolationTypeColumn.VisibleIndex = ++colVisibleIndex;

            aggregationTypeColumn.Caption = "Aggregation Type";
            aggregationTypeColumn.FieldName = "dataAggregationType";
            aggregationTypeColumn.Name = "dataAggregationType";
            aggregationTypeColumn.Visible = true;
            aggregationTypeColumn.VisibleIndex = ++colVisibleIndex;

            sourceUnitsColumn.Caption = "Source Units";
            sourceUnitsColumn.FieldName = "dataFieldUnits";
            sourceUnitsColumn.Name = "dataFieldUnits";
            sourceUnitsColumn.Visible = true;
            sourceUnitsColumn.VisibleIndex = ++colVisibleIndex;

            sourceDescriptionColumn.Caption = "Source Description";
            sourceDescriptionColumn.FieldName = "dataFieldDescription";
            sourceDescriptionColumn.Name = "dataFieldDescription";
            sourceDescriptionColumn.Visible = true;
            sourceDescriptionColumn.VisibleIndex = ++colVisibleIndex;

            sourceMeasurementTypeColumn.Caption = "Source Measurement Type";
            sourceMeasurementTypeColumn.FieldName = "dataFieldMeasurementType";
            sourceMeasurementTypeColumn.Name = "dataFieldMeasurementType";
            sourceMeasurementTypeColumn.Visible = true;
            sourceMeasurementTypeColumn.VisibleIndex = ++colVisibleIndex;

            sourceLowerBoundColumn.Caption = "Source Lower Bound";
            sourceLowerBoundColumn.FieldName = "dataFieldLowerBound";
            sourceLowerBoundColumn.Name = "dataFieldLowerBound";
            sourceLowerBoundColumn.Visible = true;
            sourceLowerBoundColumn.VisibleIndex = ++colVisibleIndex;

            sourceUpperBoundColumn.Caption = "Source Upper Bound";
            sourceUpperBoundColumn.FieldName = "dataFieldUpperBound";
            sourceUpperBoundColumn.Name = "dataFieldUpperBound";
            sourceUpperBoundColumn.Visible = true;
            sourceUpperBoundColumn.VisibleIndex = ++colVisibleIndex;

            dataNameColumn.Caption = "Data Name";
            dataNameColumn.FieldName = "dataEntityFieldName";
            dataNameColumn.Name = "dataEntityFieldName";
            dataNameColumn.Visible = true;
            dataNameColumn.VisibleIndex = ++colVisibleIndex;

            dataTypeColumn.Caption = "Data Type";
            dataTypeColumn.FieldName = "dataEntityFieldType";
            dataTypeColumn.Name = "dataEntityFieldType";
            dataTypeColumn.Visible = true;
            dataTypeColumn.VisibleIndex = ++colVisibleIndex;
            // This column and the key and units columns after it are read-only in the grid. The
            // nine source columns and the data name column stay editable.
            dataTypeColumn.OptionsColumn.AllowEdit = false;

            dataKeyColumn.Caption = "Data Key";
            dataKeyColumn.FieldName = "dataEntityFieldKey";
            dataKeyColumn.Name = "dataEntityFieldKey";
            dataKeyColumn.Visible = true;
            dataKeyColumn.VisibleIndex = ++colVisibleIndex;
            dataKeyColumn.OptionsColumn.AllowEdit = false;

            dataUnitsColumn.Caption = "Data Units";
            dataUnitsColumn.FieldName = "dataEntityFieldUnits";
            dataUnitsColumn.Name = "dataEntityFieldUnits";
            dataUnitsColumn.Visible = true;
            dataUnitsColumn.VisibleIndex = ++colVisibleIndex;
            dataUnitsColumn.OptionsColumn.AllowEdit = false;

            #endregion

            // InitializeDataTable adds table columns in this array order. The grid's visible order
            // comes separately from the VisibleIndex values set above.
            return new GridColumn[]
            {
                sourceNameColumn,
                sourceTypeColumn,
                interpolationTypeColumn,
                aggregationTypeColumn,
                sourceUnitsColumn,
                sourceDescriptionColumn,
                sourceMeasurementTypeColumn,
                sourceLowerBoundColumn,
                sourceUpperBoundColumn,
                dataNameColumn,
                dataTypeColumn,
                dataKeyColumn,
                dataUnitsColumn,
            };
        }
    }
}
