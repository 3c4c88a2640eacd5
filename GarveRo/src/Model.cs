using System;
using System.Collections.Generic;
using System.Linq;
using SynoLio.Utils;

using GarveRo.Charting;
using GarveRo.Charting.Management;
using GarveRo.DiagramStyles;
using GarveRo.Parsing;
using GarveRo.Rename;
using GarveRo.TimeSeriesData;
using GarveRo.Validation;
using SynoLio;
using SynoLio.Naming;
using SynoLio.Results;

namespace GarveRo
{
    /// <summary>
    /// The root of the model tree: entity types, components, macros and model maps, with the
    /// model's data sets, run settings, styles, charts, units and error list.
    /// </summary>
    public class Model : IModelTreeNode
    {
        public const string DEFAULT_DATA_SET_NAME = "No Data";
        public const string GLOBAL_DATA_SET_NAME = "Global";
        public const string DEFAULT_SUFFIX_FOR_ENTITY = "_Default";

        public enum DataSourceMappingUpdateType
        {
            RenameAttribute,
            RenameDataEntityType,
            // A data variable's name, units or interpolation.
            Rename
        }

        private readonly List<EntityType> m_entityTypes = new List<EntityType>();
        private readonly List<VComponent> m_components = new List<VComponent>();
        private readonly List<VUserMacro> m_macros = new List<VUserMacro>();
        private readonly List<ModelMap> m_modelMaps = new List<ModelMap>();
        private readonly List<DiagramStyleSheet> m_diagramStyles = new List<DiagramStyleSheet>();
        private readonly List<VChartDefinition> m_managedChartDefs = new List<VChartDefinition>();
        private readonly List<ChartManagerDefinition> m_chartManagers = new List<ChartManagerDefinition>();
        private readonly List<VUnit> m_units = new List<VUnit>();

        public Model()
        {
            Guid = System.Guid.NewGuid().ToString();
            InputDataSets.Add(DefaultDataSet);
            TimeSeriesDataSets.Add(DefaultTimeSeriesDataSet);
            GlobalDataSet = new GlobalDataSet();
            GlobalTimeSeriesDataSet = new GlobalTimeSeriesDataSet();
            MyModelChecker = new ModelChecker(this);
        }

        #region Identity

        public string Name { get; set; }
        public string UniqueID { get; set; }
        public string Guid { get; }
        public string LastModifiedBy { get; set; }
        public DateTime LastModifiedWhen { get; set; }
        public Version Version { get; set; } = new Version(1, 0);

        /// <summary>
        /// Counts the edits of this model object, one for each change the program reports.
        /// </summary>
        public int EditCount { get; private set; }
        public void IncrementVersion() => EditCount++;

        #endregion

        #region Tree

        public IModelTreeNode Parent { get; set; }
        IModelTreeNode IReadOnlyModelTreeNode.Parent => Parent;
        public IModelTreeNode Root => this;
        public string Lineage => this.MyLineage();
        public ModelTreeNodeType TargetTreeNodeType => ModelTreeNodeType.Model;
        public IModelTreeNode SecondaryTreeNode => null;
        public bool IsBuiltIn => false;
        public VErrorStatus ErrorStatus { get; set; }
        public string RuntimeName => VarNameNormalizer.FromUserInputForm(Name, false);

        /// <summary>
        /// The entity types, components, macros and model maps.
        /// </summary>
        public IEnumerable<IModelTreeNode> Children =>
            m_entityTypes.Cast<IModelTreeNode>().Concat(m_components).Concat(m_macros).Concat(m_modelMaps);

        public IModelTreeNode GetChildNodeByName(string name, NodeUsageType usedIn = NodeUsageType.All)
        {
            return GetChildNodesByName(name, usedIn).FirstOrDefault();
        }

        public IEnumerable<IModelTreeNode> GetChildNodesByName(string name, NodeUsageType nodeUsage = NodeUsageType.All)
        {
            string runtimeName = VarNameNormalizer.FromUserInputForm(name, false);
            return AllCapsules.Where(c => c.RuntimeName == runtimeName);
        }

        /// <summary>
        /// Every node of the tree below the model.
        /// </summary>
        public IEnumerable<IModelTreeNode> AllModelTreeNodes => this.GetAllDescendants();

        #endregion

        #region Capsules

        public IEnumerable<EntityType> EntityTypes => m_entityTypes;
        public IEnumerable<VComponent> Components => m_components;
        public IEnumerable<VUserMacro> Macros => m_macros;
        public IEnumerable<ModelMap> ModelMaps => m_modelMaps;

        public void AddEntityType(EntityType entityType)
        {
            entityType.Parent = this;
            m_entityTypes.Add(entityType);
        }

        public void DeleteEntityType(EntityType entityType)
        {
            if (m_entityTypes.Remove(entityType))
                entityType.Parent = null;
        }

        /// <summary>
        /// Adds the singular entity type "Model" that every model has, unless it is there, with the
        /// model's clock as its built-in variables (Noise Seed a constant -1, as a loaded model gets it).
        /// </summary>
        public void AddSingularModelEntityType()
        {
            if (EntityTypeByName("Model") != null)
                return;
            var modelEntityType = new EntityType("Model") { IsSingular = true };
            foreach (var name in new[] { "Time", "Initial Time", "Final Time", "Time Step" })
                modelEntityType.AddItem(new AuxiliaryVariable(name) { IsModelTimeStepVariable = name == "Time Step" });
            modelEntityType.AddItem(new AuxiliaryVariable("Noise Seed") { IsConstant = true, EquationText = "-1", Units = "" });
            AddEntityType(modelEntityType);
        }

        public void AddComponent(VComponent component)
        {
            component.Parent = this;
            m_components.Add(component);
        }

        public void DeleteComponent(VComponent component)
        {
            if (m_components.Remove(component))
                component.Parent = null;
        }

        public void AddMacro(VUserMacro macro)
        {
            macro.Parent = this;
            m_macros.Add(macro);
        }

        public void DeleteMacro(VUserMacro macro)
        {
            if (m_macros.Remove(macro))
                macro.Parent = null;
        }

        public void AddModelMap(ModelMap modelMap)
        {
            modelMap.Parent = this;
            m_modelMaps.Add(modelMap);
        }

        public void DeleteModelMap(ModelMap modelMap)
        {
            if (m_modelMaps.Remove(modelMap))
                modelMap.Parent = null;
        }

        public EntityType EntityTypeByName(string name) => ByName(m_entityTypes, name);
        public VComponent ComponentByName(string name) => ByName(m_components, name);
        public VUserMacro MacroByName(string name) => ByName(m_macros, name);
        public ModelMap ModelMapByName(string name) => m_modelMaps.FirstOrDefault(m => m.Name == name);

        private static T ByName<T>(IEnumerable<T> capsules, string name) where T : Capsule
        {
            string runtimeName = VarNameNormalizer.FromUserInputForm(name, false);
            return capsules.FirstOrDefault(c => c.RuntimeName == runtimeName);
        }

        /// <summary>
        /// A collection by its name, "Type[Keys]" or "Type[]", searched in every capsule.
        /// </summary>
        public VCollection CollectionByName(string name)
        {
            string runtimeName = VarNameNormalizer.FromUserInputForm(name, false);
            return AllCapsules.OfType<VCollection>().FirstOrDefault(c => c.RuntimeName == runtimeName
                || VarNameNormalizer.FromUserInputForm(c.Name, false) == runtimeName);
        }

        public Capsule EntityTypeOrCollection(string name)
        {
            return (Capsule)EntityTypeByName(name) ?? CollectionByName(name);
        }

        /// <summary>
        /// Entity types, components and macros with their collections and actions, at any depth.
        /// </summary>
        public IEnumerable<Capsule> AllCapsules
        {
            get
            {
                var toVisit = new Stack<Capsule>(m_entityTypes.Cast<Capsule>().Concat(m_components).Concat(m_macros).Reverse());
                while (toVisit.Count > 0)
                {
                    var capsule = toVisit.Pop();
                    yield return capsule;
                    foreach (var inner in (capsule.AllActions ?? Enumerable.Empty<VAction>()).Cast<Capsule>()
                                 .Concat(capsule.AllCollections ?? Enumerable.Empty<VCollection>()).Reverse())
                        toVisit.Push(inner);
                }
            }
        }

        /// <summary>
        /// The tag of the entity type or collection of that name; null when there is none.
        /// </summary>
        public CapsuleTag GetCapsuleTag(string name) => EntityTypeOrCollection(name)?.MyTag;

        public IEnumerable<Capsule> AllEntityTypesAndCollections => AllCapsules.Where(c => c is EntityType || c is VCollection);

        /// <summary>
        /// The capsule a tag names: an entity type, component or macro at the top, or a
        /// collection or action inside the capsule of the tag's parent.
        /// </summary>
        public Capsule CapsuleByTag(CapsuleTag tag)
        {
            if (tag == null)
                return null;
            switch (tag.TargetType)
            {
                case ModelTreeNodeType.EntityType:
                    return EntityTypeByName(tag.TargetName);
                case ModelTreeNodeType.Component:
                    return ComponentByName(tag.TargetName);
                case ModelTreeNodeType.Macro:
                    return MacroByName(tag.TargetName);
                case ModelTreeNodeType.Collection:
                    return CapsuleByTag(tag.ParentTag)?.GetCollection(tag.TargetName);
                case ModelTreeNodeType.Action:
                    return CapsuleByTag(tag.ParentTag)?.GetAction(tag.TargetName);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Whether an item can take a name: no other item beside it (in its capsule, or in the
        /// model for a capsule) has it, compared as runtime names.
        /// </summary>
        public static bool IsNameAvailableFor(IModelTreeNode item, string name) =>
            !item.Parent.Children.Any(c => c != item && c.Name.FromUserInputForm() == name.FromUserInputForm());

        /// <summary>
        /// Whether a new capsule of the given type can take the name in the model: no item of the
        /// model has it (compared as runtime names).
        /// </summary>
        public static bool IsNameAvailableFor(Model model, ModelTreeNodeType itemType, string name) =>
            !model.Children.Any(c => c.Name.FromUserInputForm() == name.FromUserInputForm());

        /// <summary>
        /// An item of the given type and name: a capsule itself when the type is a capsule type,
        /// else the child of that name in the tagged capsule; a model map by its name.
        /// </summary>
        public IModelTreeNode GetModelItem(CapsuleTag parentTag, ModelTreeNodeType itemType, string itemName)
        {
            if (itemType == ModelTreeNodeType.ModelMap)
                return ModelMapByName(itemName);
            if (itemType.IsACapsuleType() && itemType != ModelTreeNodeType.Model)
            {
                var tag = itemType == ModelTreeNodeType.Collection || itemType == ModelTreeNodeType.Action
                    ? (itemType == ModelTreeNodeType.Collection ? CapsuleTag.NewForCollection(parentTag, itemName) : CapsuleTag.NewForAction(parentTag, itemName))
                    : itemType == ModelTreeNodeType.Component ? CapsuleTag.NewForComponent(itemName)
                    : itemType == ModelTreeNodeType.Macro ? CapsuleTag.NewForMacro(itemName)
                    : CapsuleTag.NewForEntityType(itemName);
                return CapsuleByTag(tag);
            }
            var parent = CapsuleByTag(parentTag);
            if (parent == null)
                return null;
            var items = parent.GetChildNodesByName(VarNameNormalizer.FromUserInputForm(itemName, true));
            return items.FirstOrDefault(i => i.TargetTreeNodeType == itemType) ?? items.FirstOrDefault();
        }

        public IModelTreeNode GetModelItem(CapsuleTag parentTag, NodeTypes nodeType, string itemName)
        {
            return GetModelItem(parentTag, nodeType.ToModelItemType(), itemName);
        }

        public IModelTreeNode GetModelItem(ModelItemLocator itemLoc) => GetModelItem(itemLoc.ParentTag, itemLoc.ItemType, itemLoc.ItemName);

        /// <summary>The variable a name "Capsule.Variable" names, or null.</summary>
        public Variable GetVariableUsingQualifiedName(string qualifiedName)
        {
            int dot = qualifiedName.LastIndexOf('.');
            return dot < 0 ? null : AllCapsules.FirstOrDefault(c => c.Name == qualifiedName.Substring(0, dot))?.GetVariable(qualifiedName.Substring(dot + 1));
        }

        /// <summary>
        /// Splits "reference.item" into the capsule the reference leads to and the item's name; a
        /// name without a reference stays in the context capsule.
        /// </summary>
        public void ResolveReferencedItemName(Capsule context, string name, out Capsule refCapsule, out string idStr)
        {
            refCapsule = context;
            idStr = name;
            if (string.IsNullOrEmpty(name))
                return;
            int dot = name.LastIndexOf('.');
            if (dot < 0)
                return;
            string refName = name.Substring(0, dot);
            idStr = name.Substring(dot + 1);
            refCapsule = context?.GetReference(refName)?.SecondaryTreeNode as Capsule
                         ?? (context?.Parent as Capsule)?.GetReference(refName)?.SecondaryTreeNode as Capsule
                         ?? EntityTypeOrCollection(refName);
        }

        /// <summary>
        /// The variable or attribute a dotted path from an action leads to.
        /// </summary>
        public IModelTreeNode GetReferencedVarOrAttribute(VAction action, string path)
        {
            ResolveReferencedItemName(action, path, out Capsule capsule, out string name);
            return (IModelTreeNode)capsule?.GetVariable(name) ?? capsule?.GetAttribute(name);
        }

        /// <summary>
        /// The entity type of the members of the collection an action names.
        /// </summary>
        public EntityType BaseTypeOfReferencedCollection(VAction action, string collectionRef)
        {
            if (string.IsNullOrEmpty(collectionRef))
                return null;
            ResolveReferencedItemName(action, collectionRef, out Capsule capsule, out string name);
            var collection = capsule?.GetCollection(name) ?? (action.Parent as Capsule)?.GetCollection(name) ?? CollectionByName(collectionRef);
            return collection == null ? null : EntityTypeByName(collection.BaseType);
        }

        /// <summary>
        /// Records an element that an action's equations read as one of the action's causes.
        /// </summary>
        public void AddToCausesHash(CausesHash causes, ICausalTreeNode causalElement, IParseResults parseResults, bool isInformation)
        {
            causes.AddCause(CausalType.Information, (causalElement.Parent as IHasName)?.Name, causalElement as VCausalElement,
                (causalElement.Parent as Capsule)?.MyTag);
        }

        #endregion

        #region Data

        /// <summary>
        /// The input data sets, the default ("No Data") and global sets among them; a set is in a list once.
        /// </summary>
        public UniqueItemsList<IModelDataSet> InputDataSets { get; } = new UniqueItemsList<IModelDataSet>();
        public UniqueItemsList<IModelDataSet> TimeSeriesDataSets { get; } = new UniqueItemsList<IModelDataSet>();
        /// <summary>A global set given takes the place of the one before in its list.</summary>
        public GlobalDataSet GlobalDataSet { get => _globalDataSet; set => _globalDataSet = Replace(InputDataSets, _globalDataSet, value); }
        public GlobalTimeSeriesDataSet GlobalTimeSeriesDataSet { get => _globalTimeSeriesDataSet; set => _globalTimeSeriesDataSet = Replace(TimeSeriesDataSets, _globalTimeSeriesDataSet, value); }
        private GlobalDataSet _globalDataSet;
        private GlobalTimeSeriesDataSet _globalTimeSeriesDataSet;
        private static T Replace<T>(List<IModelDataSet> sets, T old, T now) where T : IModelDataSet
        {
            var at = sets.IndexOf(old);
            if (at < 0) sets.Add(now); else sets[at] = now;
            return now;
        }
        public DefaultModelDataSet DefaultDataSet { get; } = new DefaultModelDataSet();
        public DefaultTimeSeriesDataSet DefaultTimeSeriesDataSet { get; } = new DefaultTimeSeriesDataSet();
        /// <summary>
        /// Data entity types made from data source mappings.
        /// </summary>
        public List<DataEntityTypes.ModelDataEntityType> DataEntityTypes { get; } = new List<DataEntityTypes.ModelDataEntityType>();
        public HarvestSchemaDesign HarvestSchemaDesign { get; } = new HarvestSchemaDesign();
        /// <summary>
        /// The set of its list marked active (the default set when none is); setting one marks it alone active.
        /// </summary>
        public IModelDataSet ActiveDataSet
        {
            get => InputDataSets.FirstOrDefault(d => d.IsActive) ?? DefaultDataSet;
            set { foreach (var d in InputDataSets) d.IsActive = ReferenceEquals(d, value); }
        }
        public IModelDataSet ActiveTimeSeriesDataSet
        {
            get => TimeSeriesDataSets.FirstOrDefault(d => d.IsActive) ?? DefaultTimeSeriesDataSet;
            set { foreach (var d in TimeSeriesDataSets) d.IsActive = ReferenceEquals(d, value); }
        }

        /// <summary>
        /// Fired by the edits of the input and time series data sets, for the views that list them.
        /// </summary>
        public event Action<Model, EventArgs> InputDatasetsChanged;
        public event Action<Model, EventArgs> TimeSeriesDatasetsChanged;
        public void RaiseInputDatasetsChanged() => InputDatasetsChanged?.Invoke(this, EventArgs.Empty);
        public void RaiseTimeSeriesDatasetsChanged() => TimeSeriesDatasetsChanged?.Invoke(this, EventArgs.Empty);

        /// <summary>
        /// The data a run can read: the default set, the global set and the others, then the
        /// files of these sets, which a run reads one by one.
        /// </summary>
        public IEnumerable<IModelDataNode> InputDataNodes => DataNodes(DefaultDataSet, GlobalDataSet, InputDataSets);

        public IEnumerable<IModelDataNode> TimeSeriesDataNodes => DataNodes(DefaultTimeSeriesDataSet, GlobalTimeSeriesDataSet, TimeSeriesDataSets);

        private static IEnumerable<IModelDataNode> DataNodes(IModelDataSet defaultSet, IModelDataSet globalSet, IEnumerable<IModelDataSet> others)
        {
            var sets = new[] { defaultSet, globalSet }.Concat(others.Where(d => !ReferenceEquals(d, globalSet) && !ReferenceEquals(d, defaultSet))).ToList();
            return sets.Cast<IModelDataNode>().Concat(sets.Skip(1).SelectMany(d => d.Files).Cast<IModelDataNode>());
        }

        /// <summary>
        /// Carries a renamed attribute or data entity type into the entity type mappings of every
        /// data file.
        /// </summary>
        public void UpdateDataSourceMappings(DataSourceMappingUpdateType updateType, RenameDescriptor descriptor)
        {
            foreach (var mapping in AllEntityTypeMappings)
            {
                if (updateType == DataSourceMappingUpdateType.RenameDataEntityType)
                {
                    if (mapping.DataEntityTypeName == descriptor.OldName)
                        mapping.DataEntityTypeName = descriptor.NewName;
                }
                else if (mapping.MappingDataTable != null && mapping.MappingDataTable.Columns.Contains("dataEntityFieldName")
                         && mapping.DataEntityTypeName == descriptor.ParentTag?.TargetName)
                {
                    foreach (System.Data.DataRow row in mapping.MappingDataTable.Rows)
                    {
                        if ((row["dataEntityFieldName"] as string) == descriptor.OldName)
                            row["dataEntityFieldName"] = descriptor.NewName;
                    }
                }
            }
        }

        /// <summary>
        /// The same for a change of a data variable's units or interpolation: the rows that map a
        /// data field to the variable (by its input name) take the new value in that column.
        /// </summary>
        public void UpdateDataSourceMappings(DataSourceMappingUpdateType updateType, RenameDescriptor descriptor, bool isModifyingUnits,
            bool isModifyingInterpolationType, string dataVarInputName)
        {
            if (!isModifyingUnits && !isModifyingInterpolationType)
            {
                UpdateDataSourceMappings(updateType, descriptor);
                return;
            }
            var column = isModifyingUnits ? "dataFieldUnits" : "dataInterpolationType";
            foreach (var mapping in AllEntityTypeMappings.Where(m => m.DataEntityTypeName == descriptor.ParentTag?.TargetName
                         && m.MappingDataTable != null && m.MappingDataTable.Columns.Contains(column)))
            {
                foreach (System.Data.DataRow row in mapping.MappingDataTable.Rows)
                {
                    if ((row["dataEntityFieldName"] as string) == dataVarInputName && ((row[column] as string) ?? "") == (descriptor.OldName ?? ""))
                        row[column] = descriptor.NewName;
                }
            }
        }

        private IEnumerable<IEntityTypeMapping> AllEntityTypeMappings =>
            InputDataSets.Concat(TimeSeriesDataSets).SelectMany(d => d.Files).Distinct()
                .Where(f => f.Mapping?.Mappings != null).SelectMany(f => f.Mapping.Mappings);

        #endregion

        #region Runs

        public List<IModelRunConfig> RunConfigs { get; } = new List<IModelRunConfig>();
        public List<IModelSaveList> SaveLists { get; } = new List<IModelSaveList>();
        public List<IModelOptimizationConfig> Optimizations { get; } = new List<IModelOptimizationConfig>();
        public List<IModelSensitivityConfig> Sensitivities { get; } = new List<IModelSensitivityConfig>();
        public ModelScenarioRoster ScenarioRoster { get; set; } = new ModelScenarioRoster();
        public ModelDataStyleCollection DataStyleCollection { get; set; } = new ModelDataStyleCollection();
        public bool ActionLoggingEnabled { get; set; }
        /// <summary>What each action reads, listed when the model is checked.</summary>
        public Calculation.ActionPrerequisitesTable ActionPrerequisites { get; } = new Calculation.ActionPrerequisitesTable("ActionPrerequisites");
        public List<string> PreviousModelNamespaces { get; } = new List<string>();
        public Dictionary<string, object> PreviousInjectorExecutables { get; } = new Dictionary<string, object>();

        #endregion

        #region Styles, charts and visualizations

        public IEnumerable<DiagramStyleSheet> DiagramStyles => m_diagramStyles;
        public DiagramStyleSheet CurrentStyleSheet { get; private set; }

        public void AddDiagramStyle(DiagramStyleSheet styleSheet)
        {
            m_diagramStyles.Add(styleSheet);
        }

        public void RemoveDiagramStyle(DiagramStyleSheet styleSheet) => m_diagramStyles.Remove(styleSheet);

        public void SelectStyleSheet(string name)
        {
            CurrentStyleSheet = m_diagramStyles.FirstOrDefault(s => s.Name == name) ?? CurrentStyleSheet;
        }

        public IEnumerable<VChartDefinition> ManagedChartDefs => m_managedChartDefs;
        public void AddManagedChartDef(VChartDefinition chartDef) => m_managedChartDefs.Add(chartDef);
        public VChartDefinition GetManagedChartDef(string name) => m_managedChartDefs.FirstOrDefault(c => c.Name == name);
        public void RemoveManagedChartDef(string name) => m_managedChartDefs.RemoveAll(c => c.Name == name);
        public IEnumerable<ChartManagerDefinition> ChartManagers => m_chartManagers;
        public void AddChartManager(ChartManagerDefinition manager, int? index = null) => m_chartManagers.Insert(index ?? m_chartManagers.Count, manager);
        public ChartManagerDefinition GetChartManager(string name) => m_chartManagers.FirstOrDefault(m => m.Name == name);
        /// <summary>
        /// Takes the chart manager out and returns where it was (-1 when it is not there).
        /// </summary>
        public int RemoveChartManager(ChartManagerDefinition manager)
        {
            int index = m_chartManagers.IndexOf(manager);
            m_chartManagers.Remove(manager);
            return index;
        }

        public Dictionary<string, VisualizationDefinition> Visualizations { get; } = new Dictionary<string, VisualizationDefinition>();

        public void AddVizualization(VisualizationDefinition visualization)
        {
            visualization.Parent = this;
            Visualizations[visualization.Name] = visualization;
        }

        #endregion

        #region Units

        public IEnumerable<VUnit> AllUnits => m_units;
        public bool UnitsCheckingEnabled { get; set; }
        public VErrorStatus ErrStatusForMissingUnits { get; set; } = VErrorStatus.Warning;
        public VErrorStatus ErrStatusForDmnlConsts { get; set; } = VErrorStatus.OK;

        /// <summary>
        /// The characters that join unit names in a units expression ("Person/Year", "m^2").
        /// </summary>
        public static readonly char[] UnitCombiningChars = { '*', '/', '^', '(', ')' };

        public void RemoveUnit(string name) => m_units.RemoveAll(u => u.Name == name);

        public VUnit GetUnit(string name) => m_units.FirstOrDefault(u => u.Name == name);

        public void AddUnit(VUnit unit)
        {
            if (m_units.All(u => u.Name != unit.Name))
                m_units.Add(unit);
        }

        /// <summary>
        /// Adds a unit for every unit name a variable uses that the model does not hold yet.
        /// </summary>
        public void UpdateModelUnits()
        {
            foreach (var units in AllCapsules.SelectMany(c => c.AllVariables).Select(v => v.Units).Where(u => !string.IsNullOrWhiteSpace(u)))
                AddUnit(new VUnit(units.Trim()));
        }

        /// <summary>
        /// Adds the units of time that runs know.
        /// </summary>
        public void LoadDefaultUnits()
        {
            foreach (var unit in new[] { "Hour", "Day", "Week", "Month", "Year" })
                AddUnit(new VUnit(unit));
        }

        /// <summary>
        /// Makes a unit named only as the base of a synonym a unit of its own.
        /// </summary>
        public void InitializeUnitsFromModel()
        {
            foreach (var baseName in m_units.Where(u => u.IsSynonym).Select(u => u.SynonymForName).ToList())
                AddUnit(new VUnit(baseName));
        }

        #endregion

        #region Checking and code generation

        public ModelErrorKeeper ErrorKeeper { get; } = new ModelErrorKeeper();
        public ModelChecker MyModelChecker { get; }
        public LiteralStringManager LiteralStrings { get; } = new LiteralStringManager();
        public Variable TimeVariable { get; set; }
        public HashSet<string> ModifiedEntities { get; set; } = new HashSet<string>();

        /// <summary>
        /// Set when entity types change in a way that makes every cached input data of a run
        /// stale; the run manager clears it when it has dropped those caches.
        /// </summary>
        public bool EntityTypeChangeMade { get; set; }

        /// <summary>
        /// The names of the built-in data files edited since the last run.
        /// </summary>
        public HashSet<string> ModifiedBuiltInData { get; set; } = new HashSet<string>();

        #endregion
    }
}
