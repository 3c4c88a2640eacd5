/*
 * A DataSet holding one FastInputDataTable per model entity type, named after that type, plus an
 * optional source-file table. Tables are added and removed by name, and enumerating the set yields
 * them sorted by table name. WriteData saves the set as XML with its schema after clearing
 * timezone handling on date columns. ReadData and ReadXLSData rebuild the tables from such a file
 * and take each table's singular flag from the model's matching entity type.
 */
using System.Collections;
using System.Data;
using GarveRo;
using SynoLio.ModelInput;

namespace VE_RuntimeManager
{
    public class FastInputDataSet : DataSet, IEnumerable<FastInputDataTable>
    {
        public Model MyModel{ get; private set; }
        public FastInputDataSet(string name,Model model) : base(name)
        {
            MyModel = model;
        }
        
        /// <summary>
        /// Returns all EntityType names within this IModelDataSet
        /// </summary>
        public IEnumerable<string> EntityTypeNames
        {
            get
            {
                foreach (var dt in Tables)
                    yield return ((FastInputDataTableBase)dt).EntityTypeName;
            }
        }
        
        /// <summary>
        /// Returns all data for all EntityTypes in this ModelDataSet
        /// </summary>
        public IEnumerable<FastInputDataTable> EntityTypeData    => Tables.Cast<FastInputDataTable>().Select(dt => dt);
        public void RemoveEntityType(EntityType entityType) => RemoveEntityType(entityType.Name);
        public void RemoveEntityType(string entityTypeName)
        {            
            // Only the first table whose name matches exactly is removed; an unknown name leaves
            // the set unchanged.
            foreach (var dt in Tables)
                if (Equals(((DataTable)dt).TableName, entityTypeName))
                {
                    Tables.Remove((DataTable)dt);
                    return;
                }
        }
        
        public FastInputDataTable AddEntityType(EntityType et)
        {
            FastInputDataTable fastInpDataTable = null;
            // An existing table of that name is returned as is. A new table is created only for
            // entity types that are not data entities, so a data entity gets null.
            if (Tables[et.Name] == null)
            {
                if (!et.IsDataEntity)
                    Tables.Add((DataTable)(fastInpDataTable = new FastInputDataTable(et)));
            }
            else
            {
                fastInpDataTable = (FastInputDataTable)Tables[et.Name];
            }
            return fastInpDataTable;
        }

        //For CDS
        public void AddFastInputDataTable(FastInputDataTable FastInputDataTable)
        {
            // The prepared table is added only if no table already has its entity type's name;
            // otherwise the call does nothing.
            if (Tables[FastInputDataTable.MyEntityType.Name] == null)
            {
                Tables.Add(FastInputDataTable);
            }
        }
        
        public void AddSourceFileInfo(FileInfo sourceFileInfo)
        {
            // A missing file adds nothing to the set.
            if (!sourceFileInfo.Exists) return;

            var srcTime = sourceFileInfo.LastWriteTimeUtc;
            var srcSize = sourceFileInfo.Length;
            
            // Stores the file's UTC last-write time in column 0 and its size in column 1, as a
            // single row in a table named "_SourceInfoTable".
            var sdt = new FastInputDataTable("_SourceInfoTable");
            sdt.AddFileInfoColumns();
            
            var sdr = sdt.GetNewDataRow();
            sdr[0] = srcTime;
            sdr[1] = srcSize;

            sdt.Rows.Add(sdr);                
            Tables.Add(sdt);
        }
        
        /// <summary>
        /// Returns null when no table has that name or when that table is not a FastInputDataTable.
        /// </summary>
        public FastInputDataTable this[string Name] => Tables[Name] as FastInputDataTable;
        public IEnumerator<FastInputDataTable> GetEnumerator()
        {
            // Sorting by name gives an order that does not depend on insertion, e.g. tables added
            // as "Site" then "Crop" enumerate as "Crop", "Site".
            var sortedTables = new SortedList<string, FastInputDataTable>();
            foreach (DataTable dt in Tables)
            {
                sortedTables.Add(dt.TableName, dt as FastInputDataTable);
            }
            return sortedTables.Values.GetEnumerator();
        }
        
        private void RemoveTimezone()
        {
            foreach (var o in Tables)
            {
                var dt = (DataTable)o;
                foreach (DataColumn dc in dt.Columns)
                {
                    // Unspecified mode makes date values serialize without a timezone offset.
                    if (dc.DataType == typeof(DateTime))
                        dc.DateTimeMode = DataSetDateTime.Unspecified;
                }
            }
        }
        public void WriteData(string filepath)
        {
            RemoveTimezone();
            WriteXml(filepath, XmlWriteMode.WriteSchema);
        }
        
        public void ReadData(string fileName)
        {
            var tds = new DataSet();
            // The file is read into a scratch DataSet first, then each table is copied into a new
            // FastInputDataTable through a data reader.
            tds.ReadXml(fileName, XmlReadMode.ReadSchema);
            DataSetName = tds.DataSetName;
            
            foreach(DataTable tempDt in tds.Tables)
            {
                // A table with no matching entity type keeps the default singular flag.
                var et = MyModel.EntityTypeByName(tempDt.TableName);
                var dt = new FastInputDataTable();
                dt.Load(tempDt.CreateDataReader());
                Tables.Add(dt);

                //Need to update the table with extended properties stored in the xml
                foreach (DictionaryEntry de in tempDt.ExtendedProperties)
                    dt.ExtendedProperties.Add(de.Key, de.Value);
                
                if (et != null) dt.IsEntityTypeSingular = et.IsSingular; //Update the table with this var
            }
            
        }

        /// <summary>
        /// Read Data from the given xls file which will have an data set name
        /// </summary>
        /// <param name="fileName"></param>
        public void ReadXLSData(string fileName)
        {
            var tds = new DataSet();
            tds.ReadXml(fileName,XmlReadMode.ReadSchema);
            DataSetName = tds.DataSetName;
            
            foreach(DataTable tempDt in tds.Tables)
            {
                var et = MyModel.EntityTypeByName(tempDt.TableName);
                // Unlike ReadData, this copies no extended properties to the new tables.
                var dt = new FastInputDataTable();
                dt.Load(tempDt.CreateDataReader());
                Tables.Add(dt);
                if (et != null) dt.IsEntityTypeSingular = et.IsSingular; //Update the table with this var
            }
        }
        /// <summary>
        /// Gives the non-generic enumeration the same name-sorted order.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            var sortedTables = new SortedList<string, FastInputDataTable>();
            foreach (FastInputDataTable dt in Tables)
            {
                sortedTables.Add(dt.TableName, dt);
            }
            return sortedTables.Values.GetEnumerator();
        }
    }

}
