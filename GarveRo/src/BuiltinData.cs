/*
 * Holds one table per entity type of a Model, each a BuiltinEntityTypeData, and moves them to and
 * from XML files. Tables are added from entity types or from prebuilt tables, found by name, and
 * enumerated in table-name order through a sorted copy. WriteData clears time-zone handling on
 * date columns, then writes data together with its schema. ReadData and ReadXLSData rebuild typed
 * tables from such a file and take the singular flag from the model's current entity type.
 * HasSameData compares two sets table by table and cell by cell.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using GarveRo.DataSetFiles;

namespace GarveRo
{
    public class BuiltinData : DataSet, System.Collections.Generic.IEnumerable<BuiltinEntityTypeData>
    {
        #region Construction
        /// <summary>
        /// The model is kept so that tables read from a file can look up their entity types and
        /// register for changes to them.
        /// </summary>
        public BuiltinData(string name, Model model) : base(name)
        {
            this.MyModel = model;
        }
        #endregion Construction

        public Model MyModel { get; private set; }

        /// <summary>
        /// Names come in Tables order, not sorted, and every table must be a BuiltinEntityTypeData
        /// or the foreach cast throws.
        /// </summary>
        public IEnumerable<string> EntityTypeNames
        {
            get
            {
                foreach (BuiltinEntityTypeData dt in this.Tables)
                {
                    yield return dt.EntityTypeName;
                }
            }
        }

        public IEnumerable<BuiltinEntityTypeData> EntityTypeData
        {
            get
            {
                return from dt in Tables.Cast<BuiltinEntityTypeData>() select dt;
            }
        }

        public void RemoveEntityType(EntityType entityType)
        {
            this.RemoveEntityType(entityType.Name);
        }

        /// <summary>
        /// The table name must match exactly and case-sensitively, and an unknown name changes
        /// nothing. The break is needed because removing from Tables while the foreach went on
        /// would invalidate the enumerator.
        /// </summary>
        public void RemoveEntityType(string entityTypeName)
        {
            foreach (BuiltinEntityTypeData dt in this.Tables)
            {
                if (object.Equals(dt.TableName, entityTypeName))
                {
                    this.Tables.Remove(dt);
                    break;
                }
            }
        }

        /// <summary>
        /// When a table already has the entity type's name, that table is returned. Otherwise a new
        /// one is built, but only for entity types that are not data entities, so a new data entity
        /// type returns null and adds nothing.
        /// </summary>
        public BuiltinEntityTypeData AddEntityType(EntityType et)
        {
            BuiltinEntityTypeData dt = null;
            if (this.Tables[et.Name] == null)
            {
                if (et.IsDataEntity == false)
                {
                    this.Tables.Add(dt = new BuiltinEntityTypeData(et));
                }
            }
            else
            {
                dt = (BuiltinEntityTypeData)this.Tables[et.Name];
            }
            return dt;
        }

		/// <summary>
		/// A table whose entity type name is already present is ignored, so the first one added for
		/// a name wins.
		/// </summary>
		public void AddBuiltInEntityTypeData(BuiltinEntityTypeData builtinEntityTypeData)
		{
			if (this.Tables[builtinEntityTypeData.MyEntityType.Name] == null)
			{
				this.Tables.Add(builtinEntityTypeData);
			}
		}

        /// <summary>
        /// Returns null both for a missing name and for a table that is not a
        /// BuiltinEntityTypeData.
        /// </summary>
        public BuiltinEntityTypeData this[string Name]
        {
            get
            {
                return this.Tables[Name] as BuiltinEntityTypeData;
            }
        }

        #region IEnumerable<BuiltinEntityTypeData> Members
        /// <summary>
        /// Sorting by TableName gives an order independent of insertion, e.g. tables added as
        /// "Plant" then "Depot" come out as Depot, Plant.
        /// </summary>
        public IEnumerator<BuiltinEntityTypeData> GetEnumerator()
        {
            //We don't want to alter the Tables list, actually wrapping the set of tables directly
            //in a sorted list causes problems because the add method in the list changes the table range of the set.
            //so instead the tables are copied into a sorted list and that is returned.
            var sortedDataTables = new SortedList<string, BuiltinEntityTypeData>();
			foreach (DataTable dt in this.Tables)
            {
                    sortedDataTables.Add(dt.TableName, dt as BuiltinEntityTypeData);
            }
            return sortedDataTables.Values.GetEnumerator();
        }
        #endregion

		#region Timezone removal
		/// <summary>
		/// Setting every DateTime column to Unspecified makes the written values carry no time-zone
		/// offset for a reader to shift.
		/// </summary>
		private void RemoveTimezone()
		{
			foreach (DataTable dt in this.Tables)
			{
				foreach (DataColumn dc in dt.Columns)
				{
					if (dc.DataType == typeof(DateTime))
					{
						dc.DateTimeMode = DataSetDateTime.Unspecified;
					}
				}
			} 
		} 

		#endregion

        /// <summary>
        /// The date columns must be switched before writing. WriteSchema puts column types and
        /// extended properties into the file, including each table's stored key fields, so ReadData
        /// can rebuild them.
        /// </summary>
        public void WriteData(string filepath)
        {
			this.RemoveTimezone();
			this.WriteXml(filepath, XmlWriteMode.WriteSchema);
        }

        public void ReadData(string fileName)
        {
            // A plain DataSet reads the file first, and a typed table is then built for each table
            // it read.
            var ds = new DataSet();
            ds.ReadXml(fileName, XmlReadMode.ReadSchema);
            this.DataSetName = ds.DataSetName;
            foreach (DataTable dt in ds.Tables)
            {
				var et = this.MyModel.EntityTypeByName(dt.TableName);
				var bed = new BuiltinEntityTypeData();
				// Loading into the empty typed table takes both the columns and the rows from the
				// table that was read.
				bed.Load(dt.CreateDataReader());
                Tables.Add(bed);
                // Copying extended properties restores the stored EntityKeyFields string that the
                // key logic of BuiltinEntityTypeData reads.
                foreach (DictionaryEntry entry in dt.ExtendedProperties)
                {
                    bed.ExtendedProperties.Add(entry.Key, entry.Value);
                }
				// The entity type is looked up by the table's name, and an unknown name registers
				// nothing.
				bed.RegisterForChangesInEntityType(this.MyModel);
				//ET.Is_Singular gets stored in the data and we don't want to
				//read in isSingular from the controlfile entity type def here.
				if (et != null)
				{
					//ET.IsSingular may be changed later, but this is the state of it when the control file was written
					bed.IsEntityTypeSingular = et.IsSingular;
				}
            }
        }

        /// <summary>
        /// Reads the same way as ReadData, but copies no extended properties and registers no
        /// change handlers, so these tables do not follow later edits to their entity types.
        /// </summary>
        public void ReadXLSData(string fileName)
        {
            var ds = new DataSet();
            ds.ReadXml(fileName, XmlReadMode.ReadSchema);
            this.DataSetName = ds.DataSetName;
            foreach (DataTable dt in ds.Tables)
            {
                var et = this.MyModel.EntityTypeByName(dt.TableName);
                var bed = new BuiltinEntityTypeData();
                bed.Load(dt.CreateDataReader());
                Tables.Add(bed);
                //ET.Is_Singular gets stored in the data and we don't want to
                //read in isSingular from the controlfile entity type def here.
                if (et != null)
                {
                    //ET.IsSingular may be changed later, but this is the state of it when the control file was written
                    bed.IsEntityTypeSingular = et.IsSingular;
                }
            }
        }

        /// <summary>
        /// Two sets match when every non-empty table here has a counterpart with the same column
        /// count and row count and, row by row and column by column, the same string form of each
        /// cell. An empty table here only needs the other side to be missing or empty. Because
        /// strings are compared, DBNull equals an empty string, since both print as "".
        /// </summary>
        public bool HasSameData(BuiltinData newbuiltindata)
        {
            // Tables are visited in name order through the sorted enumerator.
            foreach (DataTable dt in this)
            {
                var newDT = newbuiltindata.GetEntityTypeData(dt.TableName);

                    int rows = dt.Rows.Count;
                    // An exception while comparing one table is caught, and the loop moves on to
                    // the next table.
                    try
                    {
                        if (rows > 0)
                        {
                            if (newDT == null)
                            {
                                return false;
                            }
                            var cols = dt.Columns.Count;
                            if (cols != newDT.Columns.Count)
                            {
                                return false;
                            }
                            if (rows != newDT.Rows.Count)
                            {
                                return false;
                            }

                            for (int i = 0; i < rows; i++)
                            {
                                DataRow dr = dt.Rows[i];
                                DataRow newdr = newDT.Rows[i];
                                for (int j = 0; j < cols; j++)
                                {
                                    var curval = dr[j].ToString();
                                    var newval = newdr[j].ToString();
                                    if (!curval.Equals(newval))
                                    {
                                        return false;
                                    }
                                }
                            }
                        }
                        else if (newDT?.Rows.Count > 0)
                        {
                            return false;
                        }
                    }
                    catch (Exception e)
                    {
                    }
            }
            // This second pass catches tables that have rows only in the other set, which the
            // first pass never visits.
            foreach (DataTable dt in newbuiltindata)
            {
                if (dt.Rows.Count > 0)
                {
                    if (this.GetEntityTypeData(dt.TableName) == null)
                    {
                        return (false);
                    }
                }
            }
            return (true);
        }


		/// <summary>
		/// An entity type name with no table here is ignored.
		/// </summary>
		public void AddGuiInputItem(string entityTypeName, string entityName, string variableName, double newValue)
		{
			BuiltinEntityTypeData entityTypeData = GetEntityTypeData(entityTypeName);
			if (entityTypeData != null)
			{
				entityTypeData.AddGuiInputItem(entityName, variableName, newValue);
			}
		}

		/// <summary>
		/// Matches TableName exactly and ordinally. The Tables indexer used by AddEntityType and
		/// this[] also accepts a name that differs only in case when only one such table exists.
		/// </summary>
		public BuiltinEntityTypeData GetEntityTypeData(string entityTypeName)
		{
			foreach (DataTable table in this.Tables)
			{
				if (table.TableName == entityTypeName)
				{
					return table as BuiltinEntityTypeData;
				}
			}
			return null;
		} 


        /// <summary>
        /// Uses the same sorted order as the generic enumerator, but each table is cast, so a table
        /// of another type throws here instead of yielding null.
        /// </summary>
        IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            var sortedDataTables = new SortedList<string, BuiltinEntityTypeData>();
            foreach (BuiltinEntityTypeData dt in this.Tables)
            {
                sortedDataTables.Add(dt.TableName, dt);
            }
            return sortedDataTables.Values.GetEnumerator();
        }
    }
}
