/*
 * A cloneable data node that groups data set files and is flagged as global or default.
 */
using System;
using System.Xml.Serialization;
using SynoLio;
using SynoLio.Utils;

namespace GarveRo
{
    public interface IModelDataSet : IModelDataNode, ICloneable
    {
        bool IsGlobalDataSet { get; }

        bool IsDefaultDataSet { get; }

        UniqueItemsList<IModelDataSetFile> Files { get; }
    }
}
