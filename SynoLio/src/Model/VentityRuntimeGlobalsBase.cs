/*
 * Registers a model's entity types in the order they are added and, for each type, keeps its
 * names, flags and per-field name arrays. AddEntityType gives each type the next list position as
 * its index and files it under its RuntimeName in both dictionaries. Subclasses supply the runtime
 * model factory. The index views on EntityTypeInformation are rebuilt from the name arrays on
 * every read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SynoLio.Variables;

namespace SynoLio.Model
{
    /// <summary>
    /// Base of the VentityRuntimeGlobals class generated with each model: the model's entity
    /// types with their indices, and the factory of its runtime model.
    /// </summary>
    public abstract class VentityRuntimeGlobalsBase : IVentityRuntimeGlobals
    {
        public Dictionary<string, int> EntityTypeIndices { get; } = new Dictionary<string, int>();
        public Dictionary<string, IEntityTypeInformation> EntityTypeInfoDictionary { get; } = new Dictionary<string, IEntityTypeInformation>();

        /// <summary>
        /// Every entity type, collection and action by its index.
        /// </summary>
        public List<EntityTypeInformation> EntityTypes { get; } = new List<EntityTypeInformation>();

        protected void AddEntityType(EntityTypeInformation info)
        {
            // Index is set before Add, so it equals the type's position in EntityTypes; for
            // example, the third type added gets index 2.
            info.Index = EntityTypes.Count;
            EntityTypes.Add(info);
            // A repeated RuntimeName overwrites both dictionary entries with the later type, while
            // EntityTypes keeps both.
            EntityTypeIndices[info.RuntimeName] = info.Index;
            EntityTypeInfoDictionary[info.RuntimeName] = info;
        }

        public abstract RuntimeModel NewRuntimeModel(RuntimeContext runtimeContext, IRuntimeTaskBase task, string modelName, Version modelVersion,
            string userName, DateTime started, object tag, int? randomSeed, ModelErrorKeeper errorKeeper);
    }

    /// <summary>
    /// The names and indices of one compiled entity type, and the variables its entities save.
    /// </summary>
    public class EntityTypeInformation : IEntityTypeInformation
    {
        public int Index { get; set; }
        public string EntityTypeName { get; set; }
        public string RuntimeName { get; set; }
        public bool IsCollection { get; set; }
        public bool IsAction { get; set; }
        public bool IsSingular { get; set; }
        public string[] VariableNames { get; set; } = new string[0];
        public string[] AttributeNames { get; set; } = new string[0];
        public IEnumerable<string> KeyAttributeNames { get; set; } = new string[0];
        public string[] TableFunctionNames { get; set; } = new string[0];
        public string[] SavedVariableNames { get; set; } = new string[0];
        public string[] SavedVariableRuntimeNames { get; set; } = new string[0];
        public ValueHistoryType[] HistoryTypes { get; set; } = new ValueHistoryType[0];

        /// <summary>
        /// Lazy: each enumeration pairs the names with their array positions, for example {"a","b"}
        /// gives (a,0) and (b,1).
        /// </summary>
        public IEnumerable<KeyValuePair<string, int>> AllVariableIndexDictionary => Indexed(VariableNames);
        public IEnumerable<KeyValuePair<string, int>> AttributeIndex => Indexed(AttributeNames);
        /// <summary>
        /// A new dictionary is built on every read, and ToDictionary throws ArgumentException if
        /// TableFunctionNames holds the same name twice.
        /// </summary>
        public Dictionary<string, int> TableLookupIndexDictionary => Indexed(TableFunctionNames).ToDictionary(e => e.Key, e => e.Value);

        private static IEnumerable<KeyValuePair<string, int>> Indexed(string[] names)
        {
            for (var i = 0; i < names.Length; i++)
                yield return new KeyValuePair<string, int>(names[i], i);
        }
    }
}
