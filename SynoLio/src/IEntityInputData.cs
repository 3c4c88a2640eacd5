using System;
using System.Collections.Generic;
using System.Data;

namespace SynoLio
{
    /// <summary>
    /// One entity record of an input data set (implemented by EntityInputData).
    /// </summary>
    public interface IEntityInputData
    {
        double? Time { get; set; }
        DateTime? CalendarTime { get; set; }
        string Name { get; set; }
        Dictionary<int, string> Fields { get; set; }
        string TypeName { get; set; }
        uint UId { get; set; }
    }

    /// <summary>
    /// Maps the fields of a source entity type in a data file onto a data entity type.
    /// </summary>
    public interface IEntityTypeMapping
    {
        string SourceEntityTypeName { get; set; }
        string DataEntityTypeName { get; set; }
        DataTable MappingDataTable { get; set; }
    }

    /// <summary>
    /// What a compiled model tells about its entity types.
    /// </summary>
    public interface IVentityRuntimeGlobals
    {
        Dictionary<string, int> EntityTypeIndices { get; }
        Dictionary<string, IEntityTypeInformation> EntityTypeInfoDictionary { get; }
    }

    /// <summary>
    /// The names and indices of one compiled entity type.
    /// </summary>
    public interface IEntityTypeInformation
    {
        string EntityTypeName { get; }
        bool IsCollection { get; }
        bool IsSingular { get; }
        IEnumerable<KeyValuePair<string, int>> AllVariableIndexDictionary { get; }
        IEnumerable<KeyValuePair<string, int>> AttributeIndex { get; }
        IEnumerable<string> KeyAttributeNames { get; }
        Dictionary<string, int> TableLookupIndexDictionary { get; }
    }
}
