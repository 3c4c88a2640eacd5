/*
 * A typed row of a BuiltinEntityTypeData table that exposes the standard columns CalendarTime,
 * Time, Enabled and EntityName as typed properties. It also builds the row's entity key from the
 * table's key columns. Values are read by parsing each cell's string form, so an empty cell gives
 * null, zero or false depending on the property.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Collections.Generic;

namespace GarveRo
{
    public class BuiltinEntityData : DataRow
    {
        public static readonly string DEFAULT_SUFFIX_FOR_ENTITY = "_0001";
        public BuiltinEntityData(DataRowBuilder builder)
            : base(builder)
        {
        }

        /// <summary>
        /// Returns null when the column is not DateTime-typed or the cell does not parse. Otherwise
        /// only the date part is returned, so any stored time of day is dropped.
        /// </summary>
        public DateTime? CalendarTime
        {
            get
            {
                if (this.Table.Columns["CalendarTime"].DataType != typeof(DateTime))
                {
                    return new DateTime?();
                }
                DateTime r;
                if (DateTime.TryParse(this["CalendarTime"].ToString(), out r))
                {
                    return new DateTime?(r.Date);
                }
                return new DateTime?();
            }
        }

        public uint UId { get; set; }

        public string EntityName
        {
            get
            {
                return this["EntityName"].ToString();
            }
            set
            {
                this["EntityName"] = value;
            }
        }

        /// <summary>
        /// Null comes only from a column that is not double-typed. An empty or unparsable cell
        /// leaves r at 0 and returns 0.
        /// </summary>
        public double? Time
        {
            get
            {
                if (this.Table.Columns["Time"].DataType != typeof(double))
                {
                    return new double?();
                }
                double r;
                Double.TryParse(this["Time"].ToString(), out r);
                return new double?(r);
            }
        }

        /// <summary>
        /// A value that parses as a number goes to Time, e.g. "12.5" sets Time to 12.5. Otherwise a
        /// value that parses as a date goes to CalendarTime, and anything else is ignored.
        /// </summary>
        public void SetTime(string Value)
        {
            double r1;
            if (Double.TryParse(Value, out r1))
            {
                this["Time"] = r1;
            }
            else
            {
                DateTime r2;
                if (DateTime.TryParse(Value, out r2))
                {
                    this["CalendarTime"] = r2;
                }
            }
        }

        /// <summary>
        /// An empty cell prints as "" and parses as false.
        /// </summary>
        public bool Enabled
        {
            get
            {
                var r = false;
                Boolean.TryParse(this["Enabled"].ToString(), out r);
                return r;
            }
            set
            {
                this["Enabled"] = value;
            }
        }

        /// <summary>
        /// A singular entity type always keys as its type name plus "_0001". Otherwise the key is
        /// the string form of the key columns, joined with "|" when there are several, e.g. Region
        /// "North" and Id "7" give "North|7", the form that AddGuiInputItem splits again. With a
        /// single empty key, EntityName is used, then the type name and row index, e.g. "Depot_3"
        /// for the fourth row.
        /// </summary>
        [Browsable(false)]
        public string EntityKey
        {
            get
            {
                var keys = new List<string>();
                var keysCount = 0;
                var dt = this.Table as BuiltinEntityTypeData;
                if (dt.IsEntityTypeSingular)
                {
                    return this.EntityTypeName + DEFAULT_SUFFIX_FOR_ENTITY;
                }
                if (dt != null)
                {
                    keysCount = dt.EntityKeyFields.Count();
                    keys.AddRange(dt.EntityKeyFields.Select(column =>
                    {
                        return this[column].ToString();
                    }));
                }
                if (keys.All(string.IsNullOrEmpty) && keysCount == 1)
                {
                    if (!string.IsNullOrEmpty(this.EntityName))
                    {
                        return this.EntityName;
                    }
                    return this.EntityTypeName + "_" + this.Table.Rows.IndexOf(this);
                }
                if (keys.All(string.IsNullOrEmpty) && keysCount > 1
                    && string.IsNullOrEmpty(this.EntityName))
                {
                    // A compound key whose parts are all empty, with no EntityName, yields a
                    // marker string that names the entity type.
                    return "Error in compound key|Simple keys have null values|" + this.EntityTypeName;
                }
                return keys.Count == 1 ? keys[0] : string.Join("|", keys);
            }
        }



        public string EntityTypeName
        {
            get
            {
                return this.Table.TableName;
            }
        }

        /// <summary>
        /// An empty cell holds DBNull, not null, so any existing column returns true.
        /// </summary>
        public bool ContainsData(string key)
        {
            return this.Table.Columns.Contains(key) && this[key] != null;
        }

        public string TimeString
        {
            get
            {
                return this["Time"].ToString();
            }
        }

        public string CalendarTimeString
        {
            get
            {
                return this["CalendarTime"].ToString();
            }
        }

        /// <summary>
        /// Normalizes all column names to lowercase
        /// </summary>
        public Dictionary<string, string> DataValues
        {
            // Keys are lowercased with the current culture, so two columns whose names differ only
            // in case make Dictionary.Add throw. Empty cells hold DBNull and appear as "".
            get
            {
                Dictionary<string, string> values = new Dictionary<string, string>();
                foreach (DataColumn col in this.Table.Columns)
                {
                    if (this.ItemArray[col.Ordinal] != null)
                    {
                        values.Add(col.ColumnName.ToLower(), this.ItemArray[col.Ordinal].ToString());
                    }
                }
                return values;
            }
        }
    }
}
