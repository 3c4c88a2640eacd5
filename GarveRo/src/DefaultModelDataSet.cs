/*
 * Represents the model's default data set, with a fixed name from Model.DEFAULT_DATA_SET_NAME, the
 * ID "0" and a single DefaultDataSetFile. It reports itself as the default set and as not global,
 * and IsActive is its only state.
 */
using System;
using SynoLio;
using GarveRo.DataSetFiles;

namespace GarveRo
{
    public class DefaultModelDataSet:IModelDataSet, IModelDataNode, ICloneable
    {
        #region IModelDataSet Members
        public string Name
        {
            get { return Model.DEFAULT_DATA_SET_NAME; }
        }

        public string UniqueID
        {
            get { return "0"; }
        }

        public bool IsActive
        {
            get;set;
        }

        #endregion
        #region Cloneable
        /// <summary>
        /// The clone starts with IsActive false, because the flag is not copied.
        /// </summary>
        public object Clone()
        {
            return new DefaultModelDataSet();
        }
        #endregion
        #region IModelDataSet
        /// <summary>
        /// Each read builds a new list, so changes made to the returned list are not kept.
        /// </summary>
        public SynoLio.Utils.UniqueItemsList<IModelDataSetFile> Files
        {
            get
            {
                return new SynoLio.Utils.UniqueItemsList<IModelDataSetFile>(){new DefaultDataSetFile()};
            }
        }

        public bool IsGlobalDataSet
        {
            get { return false; }
        }

        public bool IsDefaultDataSet
        {
            get { return true; }
        }
        #endregion
    }

}
