/*
 * Holds a named, separately identified set of per-entity-type data tables for a model, and
 * creates, duplicates and edits such sets. New files get a fresh GUID and a name of the form
 * prefix plus the lowest number not yet used by builtin files in the model's input data sets.
 * makeNew also fills the data with a table for each of the model's entity types. GUI edits go to
 * the table whose name equals the entity type name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using SynoLio;

namespace GarveRo
{
    [Serializable]
    public class BuiltinDataSetFile : IModelDataSetFile, ICloneable
    {
        public string UniqueID { get; set; }
        /// <summary>
        /// The table data is left out of serialization, and a copy made by Clone has no data
        /// either.
        /// </summary>
        [NonSerialized]
        private BuiltinData _data;

        public BuiltinData Data
        {
            get => _data;
            set => _data = value;
        }

        public string DisplayName => Name;
        public string Name { get; set; }

        public List<string> EntityList = new List<string>();
        public bool IsActive { get; set; }
        public IModelDataFileMapping Mapping { get; set; }

        public BuiltinDataSetFile()
        {
            UniqueID = Guid.NewGuid().ToString();
        }

        public BuiltinDataSetFile(Model m) : this()
        {
            Name = NewBuiltinName(m);
        }

        /// <summary>
        /// Only Name and UniqueID are copied, so the clone shares the original's id and has null
        /// Data, an empty EntityList, IsActive false and no Mapping.
        /// </summary>
        public object Clone()
        {
            return new BuiltinDataSetFile()
            {
                Name = Name,
                UniqueID = UniqueID
            };
        }

        /// <summary>
        /// Only builtin files in InputDataSets are counted. With "Entities 1" and "Entities 2"
        /// taken, the loop tries 1, then 2, and returns "Entities 3". The "Error" value is
        /// overwritten before the first check, so it is never returned.
        /// </summary>
        public static string NewBuiltinName(Model m, string prefix="Entities ")
        {
            var inputSetFileNames = m.InputDataSets.SelectMany(ds => ds.Files.OfType<BuiltinDataSetFile>()).Select(s => s.Name)
                .ToArray();
            string name = "Error";
            int idx = 1;
            while (inputSetFileNames.Contains(name = prefix + idx.ToString()))
                idx++;
            return name;
        }

        public static BuiltinDataSetFile makeNew(Model m)
        {
            var name = NewBuiltinName(m, "Entities ");
            var dsf = new BuiltinDataSetFile() { Name = name };
            dsf.Data = new BuiltinData(name, m);
            // The id set here replaces the one the constructor already generated.
            dsf.UniqueID = Guid.NewGuid().ToString();
            foreach (var entityType in m.EntityTypes)
            {
                dsf.Data.AddEntityType(entityType);
            }

            return dsf;
        }

        public void AddGuiInputItem(string entityTypeName, string entityName, string variableName, double newValue)
        {
            var ds = GetEntityTypeData(entityTypeName);
            // Unknown entity type names are ignored without any error.
            if(ds == null) return; 
            ds.AddGuiInputItem(entityName, variableName, newValue);
        }

        /// <summary>
        /// The search compares table names exactly and case-sensitively. It returns null when no
        /// table matches, or when the matching table is not a BuiltinEntityTypeData.
        /// </summary>
        public BuiltinEntityTypeData GetEntityTypeData(string entityTypeName)
        {
            foreach (System.Data.DataTable dataTableData in Data.Tables)
            {
                if (dataTableData.TableName == entityTypeName) 
					return dataTableData as BuiltinEntityTypeData; 
            }

            return null;
        }

        /// <summary>
        /// fileName is used as the prefix with no separator, so duplicating "Entities 1" yields
        /// "Entities 11" if that name is free. The source is looked up in GlobalDataSet. If it is
        /// not found, the returned file has a name but null Data.
        /// </summary>
        public static BuiltinDataSetFile DuplicateFile(Model model, string fileName, string fileUniqueId)
        {
            var newFileName = NewBuiltinName(model, fileName);
            var newFile = new BuiltinDataSetFile() { Name = newFileName };
            newFile.UniqueID = Guid.NewGuid().ToString();
            var source = model.GlobalDataSet.Files.FirstOrDefault(t => t.UniqueID.Equals(fileUniqueId)) as BuiltinDataSetFile;
            if (source == null) return newFile;
            newFile.Data = new BuiltinData(newFileName, model);
            // Whatever tables the new BuiltinData starts with are dropped, so the duplicate holds
            // only copies of the source tables.
            newFile.Data.Tables.Clear();
            foreach (System.Data.DataTable dataTable in source.Data.Tables)
            {
                // DataTable.Copy copies both schema and rows, so edits to the duplicate leave the
                // source tables unchanged.
                var cpy = dataTable.Copy();
                newFile.Data.Tables.Add(cpy);
            }

            return newFile;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
