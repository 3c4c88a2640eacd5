/*
 * Wraps a Model as the runtime-facing IRuntimeAdapter and builds, at construction, the
 * name-to-index tables the runtime reads and a normalized copy of the run configurations. The
 * constructor walks the model's entity types once, in order, giving each a running index,
 * recording singular and data types in their own maps under that same index, filling per-type
 * attribute, variable, table function and key attribute maps, and wrapping each type in an
 * EntityTypeAdapter. Every name used as a key first passes through
 * VarNameNormalizer.FromUserInputForm, so lookups must use that normalized form. Most other
 * members read or write straight through to the wrapped model, and Accept drives a visitor over
 * the adapter and then over each root entity adapter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SynoLio;
using SynoLio.Naming;
using SynoLio.Utils;
using VentityGlobals;

namespace GarveRo.Adapter
{
    public class RuntimeAdapter : IRuntimeAdapter
    {
        private readonly Model m_model;
        private readonly List<IEntityDefinition> m_rootLevelEntities;
        private List<string> m_libraryDependencies;
        /// <summary>
        /// Normalized entity type name to its running index; every entity type has an entry here.
        /// </summary>
        private readonly Dictionary<String, int> _entityTypeIndexes;
        /// <summary>
        /// Subset of the entity type indexes holding only non-data singular types, with the same
        /// index values.
        /// </summary>
        private readonly Dictionary<String, int> _singularEntityTypeIndexes;
        /// <summary>
        /// Subset of the entity type indexes holding only data entity types, with the same index
        /// values.
        /// </summary>
        private readonly Dictionary<String, int> _dataEntityTypeIndexes;
        /// <summary>
        /// Per entity type, attribute name to its position in AllAttributes; types with no
        /// attributes have no entry.
        /// </summary>
        private readonly Dictionary<String, Dictionary<String, int>> _mapAttributeIndexesByEntityType;
        /// <summary>
        /// Per entity type, the normalized names of its key attributes; every type has an entry,
        /// possibly an empty list.
        /// </summary>
        private readonly Dictionary<String, List<string>> _mapKeyAttributeNamesByEntityType;
        /// <summary>
        /// Per entity type, variable name to its position in AllVariables; types with no variables
        /// have no entry.
        /// </summary>
        private readonly Dictionary<String, Dictionary<String, int>> _mapVariableIndexesByEntityType;
        /// <summary>
        /// Per entity type, table function name to its position among that type's table functions
        /// only.
        /// </summary>
        private readonly Dictionary<String, Dictionary<String, int>> _mapTableFunctionIndexesByEntityType;


        private readonly IList<IModelRunConfig> _runConfigs;


        public VErrorStatus ErrorStatus { get; set; }
        public bool SaveMacroVariables { get; set; }
        public string ModelNamespaceSuffix { get; private set; }
        public bool IsEnabled { get; set; } = true;
        public SynoLio.Results.ScenarioResult LastMemTabularResults { get; set; }

        /// <summary>
        /// The List constructor copies the default namespaces, so adding includes here leaves
        /// AppGlobals.DefaultCodeNamespaces unchanged.
        /// </summary>
        readonly List<string> m_namespaceIncludes = new List<string>(AppGlobals.DefaultCodeNamespaces);

        public RuntimeAdapter(Model model, bool saveMacroVariables)
        {
            m_model = model;

            SaveMacroVariables = saveMacroVariables;
            // A fresh unique id each time an adapter is built, so each adapter gets its own
            // namespace suffix.
            ModelNamespaceSuffix = IdentifierUtils.GenerateUniqueIdString();
            // NormalizeConfigs reads m_model, so this call must stay after the model is assigned.
            _runConfigs = NormalizeConfigs(model.RunConfigs);

            m_rootLevelEntities = new List<IEntityDefinition>();
            _entityTypeIndexes = new Dictionary<String, int>();
            _singularEntityTypeIndexes = new Dictionary<String, int>();
            _dataEntityTypeIndexes = new Dictionary<String, int>();
            _mapAttributeIndexesByEntityType = new Dictionary<String, Dictionary<string, int>>();
            _mapKeyAttributeNamesByEntityType = new Dictionary<String, List<String>>();
            _mapVariableIndexesByEntityType = new Dictionary<string, Dictionary<string, int>>();
            _mapTableFunctionIndexesByEntityType = new Dictionary<string, Dictionary<string, int>>();
            // Advances once per entity type, whichever branch runs. For example, types A (plain),
            // B (singular) and C (data) give A=0 and B=1, with B also in the singular map, and
            // C=2, also in the data map.
            var entityTypeIndex = 0;

            foreach (var capsule in m_model.EntityTypes)
            {
                string entityTypename = VarNameNormalizer.FromUserInputForm(capsule.Name);

                // A data entity never enters the singular map, even if it is flagged singular.
                if (!capsule.IsDataEntity)
                {
                    if (capsule.IsSingular)
                    {
                        _singularEntityTypeIndexes.Add(entityTypename, entityTypeIndex);
                    }

                    // Dictionary.Add throws if two entity types normalize to the same name.
                    _entityTypeIndexes.Add(entityTypename, entityTypeIndex++);
                }
                else
                {
                    _entityTypeIndexes.Add(entityTypename, entityTypeIndex);
                    _dataEntityTypeIndexes.Add(entityTypename, entityTypeIndex++);
                }

                CreateMapForAttributeIndexes(capsule, entityTypename);
                CreateMapForVariableIndexes(capsule, entityTypename);
                CreateMapForKeyAttributeNames(capsule, entityTypename);

                // Root entities are wrapped in the same order as their indexes.
                m_rootLevelEntities.Add(new EntityTypeAdapter(capsule));

            }
            // The public maps share these dictionary instances, so a change through either name
            // shows in both.
            this.ModelDefinition = m_model;
            this.EntityTypeIndexes = _entityTypeIndexes;
            this.SingularEntityTypeIndexes = _singularEntityTypeIndexes;
            this.DataEntityTypeIndexes = _dataEntityTypeIndexes;
            this.AttributeIndexesByEntityType = _mapAttributeIndexesByEntityType;
            this.KeyAttributeNamesByEntityType = _mapKeyAttributeNamesByEntityType;
            this.VariableIndexesByEntityType = _mapVariableIndexesByEntityType;
            this.TableFunctionIndexesByEntityType = _mapTableFunctionIndexesByEntityType;

        }

        /// <summary>
        /// Every variable gets a position among all variables, and a table function also gets a
        /// separate position among table functions. For example, X, TF1, Y, TF2 give all-variable
        /// indexes 0 to 3 and table function indexes TF1=0, TF2=1.
        /// </summary>
        private void CreateMapForVariableIndexes(EntityType capsule, string entityTypename)
        {
            if (capsule.AllVariables.Any())
            {
                var allVariablesMap = new Dictionary<string, int>();
                var variableIndex = 0;
                var tableFunctionIndex = 0;

                var tableFunctions = new Dictionary<String, int>();
                foreach (var kvpVariable in capsule.AllVariables)
                {
                    var varName = VarNameNormalizer.FromUserInputForm(kvpVariable.Name);

                    if (kvpVariable.TargetTreeNodeType == ModelTreeNodeType.TableFunction)
                    {
                        tableFunctions.Add(varName, tableFunctionIndex);
                        tableFunctionIndex++;
                    }

                    allVariablesMap.Add(varName, variableIndex);
                    variableIndex++;
                }

                // Both maps are added only when the type has variables, so a type with none has no
                // entry in either.
                _mapVariableIndexesByEntityType.Add(entityTypename, allVariablesMap);
                _mapTableFunctionIndexesByEntityType.Add(entityTypename, tableFunctions);
            }
        }

        /// <summary>
        /// Positions follow AllAttributes order; a duplicate normalized attribute name makes Add
        /// throw.
        /// </summary>
        private void CreateMapForAttributeIndexes(EntityType capsule, string entityTypename)
        {
            if (capsule.AllAttributes.Any())
            {
                var attributes = new Dictionary<string, int>();
                var attributeIndex = 0;

                foreach (var attr in capsule.AllAttributes)
                {
                    var attrName = VarNameNormalizer.FromUserInputForm(attr.Name);

                    attributes.Add(attrName, attributeIndex);
                    attributeIndex++;
                }
                _mapAttributeIndexesByEntityType.Add(entityTypename, attributes);
            }
        }
        /// <summary>
        /// Unlike the other maps, this one always gets an entry, even when the type has no key
        /// attributes.
        /// </summary>
        private void CreateMapForKeyAttributeNames(EntityType entityType, string entityTypename)
        {
            var keyAttributeNames = new List<String>();
            foreach (var attr in entityType.KeyAttributes)
            {
                var attrName = VarNameNormalizer.FromUserInputForm(attr.Name);
                keyAttributeNames.Add(attrName);
            }

            _mapKeyAttributeNamesByEntityType.Add(entityTypename, keyAttributeNames);
        }

        /// <summary>
        /// Drops save-list items that no longer resolve, working in place on the passed-in
        /// configurations, and then returns clones with default data and time-series data sets
        /// filled in.
        /// </summary>
        private IList<IModelRunConfig> NormalizeConfigs(IEnumerable<IModelRunConfig> modelRunConfigs)
        {
            foreach (var runConfig in modelRunConfigs)
            {
                // Items are gathered first and removed afterwards, because removing them while the
                // foreach walks Items would break the enumeration.
                if (runConfig.SaveList != null)
                {
                    var listToRemove = new List<IModelSaveListItem>();

                    foreach (var item in runConfig.SaveList.Items)
                    {
                        var collectionNameFromEntityCollectionName =
                            NamingService.GetCollectionRuntimeNameFromCollectionName(item.EntityName);
                        Capsule capsule = m_model.AllEntityTypesAndCollections.FirstOrDefault(n =>
                            n.RuntimeName.Equals(collectionNameFromEntityCollectionName,
                                StringComparison.OrdinalIgnoreCase));
                        // Reads as capsule == null || (!variable match && !attribute match): the
                        // collection is found ignoring case, but the field name must match a
                        // variable or attribute name exactly.
                        if (capsule == null || !capsule.AllVariables.Any(v => v.Name.Equals(item.FieldName)) &&
                            !capsule.AllAttributes.Any(v => v.Name.Equals(item.FieldName)))
                        {
                            listToRemove.Add(item);
                        }

                    }
                    foreach (var item in listToRemove)
                    {
                        runConfig.SaveList.Items.Remove(item);
                    }
                }
            }

            // Everything after this point changes only the clones.
            var adaptedConfigs = modelRunConfigs.Select(modelRunConfig => (IModelRunConfig)modelRunConfig.Clone()).ToList();
            var dataCollection = m_model.ActiveDataSet;
            // Only runs with no data sets of their own get the model's active data set.
            foreach (var run in adaptedConfigs.Where(t => !t.Data.Any()))
            {
                // For a global data set, the run gets a new inactive set named "temp" holding only
                // the global set's active files, rather than the global set itself.
                if (dataCollection.IsGlobalDataSet)
                {
                    var moveArea = new ModelDataSet("temp");
                    moveArea.IsActive = false;
                    foreach (var f in dataCollection.Files)
                    {
                        if (f.IsActive)
                            moveArea.Files.Add(f);
                    }
                    run.Data.Add(moveArea);
                }
                else
                    run.Data.Add(dataCollection);
            }

            // Runs with no time-series data get the model's active time-series data set.
            dataCollection = m_model.ActiveTimeSeriesDataSet;
            foreach (var runConfig in adaptedConfigs.Where(t => !t.TimeSeriesData.Any()))
            {
                runConfig.TimeSeriesData.Add(dataCollection);
            }

            return adaptedConfigs;
        }
        /// <summary>
        /// Yields each root entity followed directly by its collections, root by root.
        /// </summary>
        private IEnumerable<IEntityDefinition> AllDefinedEntities
        {
            get
            {
                foreach (var edef in m_rootLevelEntities)
                {
                    yield return edef;
                    foreach (var cde in edef.Collections)
                        yield return cde;
                }
            }
        }
        /// <summary>
        /// Setting the name also sets RuntimeName to its normalized form; the constructor leaves
        /// RuntimeName unset.
        /// </summary>
        public string Name
        {
            get => m_model.Name;
            set
            {
                RuntimeName = VarNameNormalizer.FromUserInputForm(value);
                m_model.Name = value;
            }
        }
        public string ModelGuid => m_model.Guid;
        public Model ModelDefinition { get; set; }
        public string RuntimeName { get; set; }

        public string Owner
        {
            get => m_model.LastModifiedBy;
            set => m_model.LastModifiedBy = value;
        }

        public Version Version
        {
            get
            {
                if (m_model.Version == null)
                {
                    Console.WriteLine("GarveRo has no version.");
                    return new Version(0, 0, 0, 0);
                }
                return m_model.Version;
            }
            set => m_model.Version = value;
        }

        public DateTime CreatedOrModified
        {
            get => m_model.LastModifiedWhen;
            set => m_model.LastModifiedWhen = value;
        }

        public IEnumerable<IEntityDefinition> RootLevelEntityDefinitions => m_rootLevelEntities;
        public IModelTreeNode ModelRoot => m_model;

        /// <summary>
        /// Visits the adapter itself, then each root entity in index order; it returns true
        /// whatever the children return.
        /// </summary>
        public bool Accept(IModelVisitor visitor)
        {
            visitor.EnterVisit(this as IModelStructure);
            m_rootLevelEntities.ForEach(n => n.Accept(visitor));
            visitor.LeaveVisit(this as IModelStructure);
            return true;
        }

        #region IReadOnlyModelTreeNode Members

        public IModelTreeNode Parent => m_model.Parent;
        public IModelTreeNode Root => ModelRoot;

        public IEnumerable<IModelTreeNode> Children => m_model.Children;

        public IModelTreeNode GetChildNodeByName(string name, NodeUsageType usedIn)
        {
            return m_model.GetChildNodeByName(name, usedIn);
        }

        public IEnumerable<IModelTreeNode> GetChildNodesByName(string name, NodeUsageType nodeUsage)
        {
            return m_model.GetChildNodesByName(name, nodeUsage);
        }

        public ModelTreeNodeType TargetTreeNodeType => m_model.TargetTreeNodeType;
        public IModelTreeNode SecondaryTreeNode => m_model.SecondaryTreeNode;
        public bool IsBuiltIn => m_model.IsBuiltIn;

        #endregion

        /// <summary>
        /// Built on first read as the imported source libraries united with the default libraries,
        /// with duplicates dropped; later changes to the settings are not picked up.
        /// </summary>
        public List<string> LibraryDependencies
        {
            get
            {
                if (m_libraryDependencies == null)
                    m_libraryDependencies = ModelSettings.Settings.FunctionImportSettings.SourceLibraries
                        .Union(AppGlobals.DefaultLibraries).ToList();
                return m_libraryDependencies;
            }
        }

        /// <summary>
        /// The list is returned by reference, so callers add includes straight into it.
        /// </summary>
        public List<string> NamespaceIncludes => m_namespaceIncludes;
        public IEnumerable<object> Scenarios => throw new NotImplementedException();
        public IList<IModelSaveList> SaveLists => m_model.SaveLists;

        public IList<IModelRunConfig> RunConfigs => _runConfigs;

        public List<string> PreviousModelNamespaces => m_model.PreviousModelNamespaces;

        public Dictionary<string, object> PreviousInjectorExecutables => m_model.PreviousInjectorExecutables;
        public Dictionary<String, int> EntityTypeIndexes { get; set; }
        public Dictionary<String, int> SingularEntityTypeIndexes { get; set; }
        public Dictionary<String, int> DataEntityTypeIndexes { get; set; }
        public Dictionary<String, Dictionary<String, int>> AttributeIndexesByEntityType { get; set; }
        public Dictionary<String, List<string>> KeyAttributeNamesByEntityType { get; set; }
        public Dictionary<string, Dictionary<string, int>> VariableIndexesByEntityType { get; set; }
        public Dictionary<string, Dictionary<string, int>> TableFunctionIndexesByEntityType { get; set; }

    }
}
