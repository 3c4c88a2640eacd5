/*
 * A named set of input data files for a model, with a fresh GUID per instance created through the
 * internal constructor. NewDataSetName picks the first unused "Input N" name, Clone copies each
 * file while ShalowClone shares the same file objects, and RecreateNames renames the set and its
 * built-in files against the model.
 */
using System.Collections.Generic;
using System.Linq;
using SynoLio;
using SynoLio.Utils;

namespace GarveRo
{
    public class ModelDataSet : IModelDataSet
    {
        public string UniqueID { get; set; }
        public string Name { get; set; }
        public virtual bool IsGlobalDataSet { get { return false; } }
        public virtual bool IsDefaultDataSet { get { return false; } }

        public UniqueItemsList<IModelDataSetFile> Files { get; internal set; }

        public virtual bool IsActive { get; set; }

        /// <summary>
        /// This constructor leaves UniqueID, Name and Files unset, so Files stays null until it is
        /// assigned.
        /// </summary>
        public ModelDataSet()
            : base()
        { }

        internal ModelDataSet(string l_name)
        {
            UniqueID = System.Guid.NewGuid().ToString();
            Files = new UniqueItemsList<IModelDataSetFile>();
            Name = l_name;
        }

        public static string NewDataSetName(GarveRo.Model m)
        {
            string name;
            int i = 1;
            // Counts up from 1 until the name matches no existing input data set exactly; with
            // "Input 1" and "Input 2" taken, it returns "Input 3".
            do
            {
                name = "Input " + i++;
            } while (m.InputDataSets.Any(t => t.Name.Equals(name)));
            return name;
        }

        public static GarveRo.ModelDataSet makeEmpty(GarveRo.Model m)
        {
            return new ModelDataSet(ModelDataSet.NewDataSetName(m));
        }

        public object Clone()
        {

            // The clone gets a new UniqueID but keeps the same name.
            ModelDataSet clone = new ModelDataSet(this.Name);
            foreach (var f in Files)
            {
                clone.Files.Add(f.Clone() as IModelDataSetFile);
            }
            return clone;
        }

        public object ShalowClone(string newName = null)
        {
            // A null or empty newName keeps the current name.
            ModelDataSet clone = new ModelDataSet(string.IsNullOrEmpty(newName) ? this.Name : newName);
            clone.Files.AddRange(Files);
            return clone;
        }

        public IEnumerable<BuiltinDataSetFile> BuiltinDataSetFiles
        {
            get
            {
                return this.Files.OfType<BuiltinDataSetFile>();
            }
        }

        public void RecreateNames(GarveRo.Model m)
        {
            Name = NewDataSetName(m);
            foreach (BuiltinDataSetFile f in BuiltinDataSetFiles)
            {
                // Each built-in file gets a fresh model-wide name, and when the file has data, its
                // DataSetName is updated to match.
                f.Name = BuiltinDataSetFile.NewBuiltinName(m, "Entities ");
                if (f.Data != null)
                {
                    f.Data.DataSetName = f.Name;
                }
            }
        }
    }
}
