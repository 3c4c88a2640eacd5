/*
 * Builds the generation-ready description of one entity definition. The constructor first decides
 * from the save list which capsule variables are stored, setting flags on the shared Variable
 * objects. It then derives runtime type names and collection key expressions, and recursively
 * builds nested collections as EntityClassData and nested actions as ActionData. Finally it copies
 * attributes, auxiliaries, table functions, flows, stocks, references and triggers into data
 * objects. Flow filtering reads IsNecessary, which StoreAllVariables may already have set earlier
 * in the same constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SynoLio;
using SynoLio.Naming;
using GarveRo;
using GarveRo.Adapter;

namespace VE_RuntimeManager.VE_ModelBuilder.ModelElements
{
    public class EntityClassData : TypeBaseData
    {
        public Model ModelDefiniiton { get; set; }
        public Capsule MyCapsule { get; set; }

        public string[] CollectionDiscriminatingAttributeNames { get; set; }
        private readonly IEntityDefinition m_entityDef;
        public string CollectionMembersRuntimeTypeName { get; set; }
        private readonly EntitySet m_entitySet;

        public EntityClassData()
        {
            Stocks = new List<StockData>();
            Flows = new List<FlowData>();
            Attributes = new List<AttributeData>();
            References = new List<ReferenceData>();
            Auxiliaries = new List<AuxiliaryData>();
            TableFunctions = new List<TableFunctionData>();
            Actions = new List<EntityClassData>();
            Collections = new List<EntityClassData>();
            Triggers = new List<TriggerData>();
        }

        public Version Version { get; set; }

        /// <summary>
        /// Steps run in a set order because later ones read what earlier ones assign, such as
        /// m_entityDef, MyCapsule, Name and MyAction.
        /// </summary>
        public EntityClassData(IEntityDefinition entityDef, EntitySet entitySet, IModelSaveList saveList, bool saveMacroVariables)
            : this()
        {
            m_entityDef = entityDef;            //Entity declaration

            // MyCapsule stays null for other kinds of definition; InitHistoryVars and the
            // collection branch both read it.
            if (m_entityDef is EntityTypeAdapter eta) MyCapsule = eta.MyCapsule;

            m_entitySet = entitySet;

            // The Name setter calls SetVarName, which reads m_entityDef, so m_entityDef has to be
            // assigned first.
            Name = entityDef.TypeName;
            CollectionDiscriminatingAttributeNames = new string[0];
            CollectionUIDArguments = "";
            CollectionKeyArgument = "";
            SingleKeyName = "";

            SaveList = saveList;
            // Must follow the Name and SaveList assignments, since it compares Name with "model"
            // and with save-list entity names, and must precede the flow loop, which reads
            // IsNecessary.
            InitHistoryVars(saveMacroVariables);

            // Builds the UID argument list and key expression from the key attributes. For keys a
            // and b this gives args "a.ValueIndex,b.ValueIndex" and key
            // a.CurrentValue+"|"+b.CurrentValue. SingleKeyName is filled only when there is
            // exactly one key.
            if (m_entityDef.IsCollection)
            {
                CollectionMembersRuntimeTypeName = entityDef.CollectionMembersRuntimeTypeName;
                RuntimeTypeName = NamingService.GetCollectionTypeNameForTypeAndKey(entityDef.RuntimeTypeName, ((ICollection)entityDef).KeyName);
                string args = "";
                string key = "";
                var coll = MyCapsule as VCollection;
                foreach (VAttribute kd in coll.KeyAttributes)
                {
                    string s = kd.RuntimeName;
                    if (args.Length > 0) // more than the first time multiple keys
                    {
                        args = args + @",";
                        key = key + @"+""|""+";
                    }

                    args = args + s + ".ValueIndex";
                    key = key + s + ".CurrentValue";
                    if (coll.KeyAttributes.Count() == 1) SingleKeyName = kd.RuntimeName;
                }

                CollectionUIDArguments = args;
                CollectionKeyArgument = key;
            }
            else if (IsAction)
            {
                // MyAction is set only on this branch. Later steps check it to choose the
                // ReferenceData constructor and the OptimizeInstruction path.
                MyAction = MyCapsule as VAction;
                RuntimeTypeName = entityDef.RuntimeTypeName;
                if (MyAction.ActionType == ActionTypes.ProcessCollection)
                {
                    CollectionRefElementRuntimeTypeName = VarNameNormalizer.FromUserInputForm(MyAction.EntityTypeForProcessList);
                }
            }
            else
            {
                RuntimeTypeName = entityDef.RuntimeTypeName;
                if (MyCapsule is EntityType et) IsSingular = et.IsSingular;
            }

            // Nested entities share this entity set, save list and macro flag, and point back
            // through Parent, so the whole tree is built by this one call.
            foreach (IEntityDefinition nestedEntity in entityDef.Collections)
            {
                var ne = new EntityClassData(nestedEntity, m_entitySet, saveList, saveMacroVariables) {Parent = this};
                Collections.Add(ne);
            }
            foreach (IEntityDefinition nested in entityDef.Actions)
            {
                var nn = new ActionData(nested, m_entitySet) { Parent = this };
                Actions.Add(nn);
            }

            // Key attributes are counted while they are copied, and NumberOfAttributes is taken
            // from the full list afterwards.
            NumberOfKeyAttributes = 0;
            foreach (var attr in entityDef.Attributes)
            {
                var at = new AttributeData
                {
                    IsKey = attr.IsKey,
                    IsUniqueID = attr.IsUniqueID,
                    Name = attr.Name,
                    InitialValue = attr.InitialValue,
                    IsValueNull = attr.IsValueNull,
                    ConstrainedType = attr.ConstrainedType,
                    MyAttribute = attr.MyVAttribute
                };
                if (at.IsKey) NumberOfKeyAttributes++;
                Attributes.Add(at);
            }

            NumberOfAttributes = Attributes.Count;
            // A null ActionBody becomes "0"; the auxiliary variable is read to copy its
            // runtime-constant flag.
            foreach (var aux in entityDef.Auxiliaries)
            {
                var q = aux.MyAuxiliaryVariable;
                Auxiliaries.Add(new AuxiliaryData
                {
                    HowMuch = (aux.ActionBody ?? "0"),
                    Name = aux.Name,
                    IsRuntimeConstant = q.IsRuntimeConstant
                });
            }

            foreach (var tbl in entityDef.TableFunctions)
            {
                TableFunctions.Add(new TableFunctionData
                {
                    HowMuch = (tbl.ActionBody ?? "0"),
                    Name = tbl.Name,
                    XValues = tbl.XValues,
                    YValues = tbl.YValues,
                });
            }

            // Flows without a flow variable are skipped. Others are kept only if they are
            // necessary or belong to an action. Each end keeps "static_cloud" unless its stock
            // exists and is necessary or belongs to an action, in which case the discrete
            // inventory name is used.
            foreach (var flo in entityDef.Flows)
            {
                FlowVariable fv = flo.MyFlowVariable;
                if (fv == null) continue;
                var fa = fv.Parent as VAction;
                if (fv.IsNecessary || fa != null)
                {
                    StockVariable sv1 = fv.FromStockVariable;
                    string sf1 = "static_cloud"; //not cloud source or sink
                    if (sv1 != null)
                    {
                        var q1 = sv1.Parent as VAction;
                        if (sv1.IsNecessary || q1 != null)
                        {
                            sf1 = flo.FromDiscreteInventoryName;
                        }
                    }

                    StockVariable sv2 = fv.ToStockVariable;
                    string sf2 = "static_cloud";  //not cloud source or sink
                    if (sv2 != null)
                    {
                        var q2 = sv2.Parent as VAction;
                        if (sv2.IsNecessary || q2 != null)
                        {
                            sf2 = flo.ToDiscreteInventoryName;
                        }
                    }

                    Flows.Add(new FlowData
                    {
                        Name = flo.Name,
                        From = new LinkData { LinkContent = sf1 },
                        To = new LinkData { LinkContent = sf2 },
                        IsLiteralConstant = flo.IsLiteralConstant,
                        IsConstant = fv.IsRuntimeConstant
                    });
                }
            }

            // For actions, the action equation text is used as it is, even when empty, and is null
            // when there is no stock variable. Other entities keep "0" unless the compilable
            // equation text is non-empty.
            foreach (var stn in entityDef.Stocks)
            {
                StockVariable sv = stn.MyStockVariable;
                string it = "0";
                if (IsAction)
                {
                    it = sv?.CompilableActionEquationText;
                }
                else
                {
                    if (!string.IsNullOrEmpty(sv?.CompilableEquationText)) it = sv?.CompilableEquationText;
                }

                Stocks.Add(new StockData
                {
                    Name = stn.Name,
                    InitialValue = it,
                    MyVariable = sv
                });
            }

            // Actions start with no schedule and a trigger condition of "true"; a null description
            // or type to create or delete becomes empty.
            if (entityDef.IsAction)
            {
                ActionScheduleType = ActionScheduleTypes.NoSchedule;
                Description = ((IAction)entityDef).Description ?? "";
                EntityTypeToCreateOrDelete = ((IAction)entityDef).EntityTypeToCreateOrDelete ?? "";
                TriggerCondition = "true";
                ActionParentType = ((IAction)entityDef).ActionParentType;
                RuntimeTypeName = entityDef.RuntimeTypeName;
                RuntimeActionParentType = VarNameNormalizer.FromUserInputForm(ActionParentType);
            }

            // A reference is skipped when an attribute already has the same runtime var name or
            // when the name contains a dot. Actions build their references against MyAction.
            foreach (IReference r in entityDef.References)
            {
                string refVarName = NamingService.RuntimeVarNameFromDesignTimeName(r.Name);
                if (Attributes.FirstOrDefault(n => n.VarName.Equals(refVarName)) == null &&
                    !refVarName.Contains('.'))
                {
                    ReferenceData rr = MyAction != null
                        ? new ReferenceData(r, MyAction)
                        : new ReferenceData(r, false, MyCapsule);
                    References.Add(rr);
                }
            }

            // Triggers whose schedule type is the enum default are not copied.
            foreach (var tr in entityDef.Triggers)
            {
                if (tr.ActionScheduleType != default(ActionScheduleTypes))
                {
                    Triggers.Add(new TriggerData
                    {
                        Name = tr.Name,
                        Target = tr.Target,
                        CompilableTarget = tr.CompilableTarget,
                        ActionScheduleType = tr.ActionScheduleType,
                        TriggerCondition = tr.TriggerCondition,
                        CompilableTriggerCondition = tr.CompilableTriggerCondition,
                        TriggerTime = tr.TriggerTime,
                        SequenceNumber = tr.SequenceNumber
                    }
                    );
                }
            }
        }

        public bool IsSingular { get; set; }

        public string CollectionUIDArguments { get; set; }

        public string CollectionKeyArgument { get; set; }

        public string SingleKeyName { get; set; }

        public string CollectionRefElementRuntimeTypeName { get; set; }

        public List<EntityClassData> Actions { get; set; }
        public List<EntityClassData> Collections { get; set; }
        public List<StockData> Stocks { get; set; }
        public List<FlowData> Flows { get; set; }
        public List<AttributeData> Attributes { get; set; }
        public List<ReferenceData> References { get; set; }
        public List<AuxiliaryData> Auxiliaries { get; set; }
        public List<TableFunctionData> TableFunctions { get; set; }
        public List<TriggerData> Triggers { get; set; }

        public bool IsClosed { get; set; }
        /// <summary>
        /// IsCollection, HasCollections, KeyName and IsAction read m_entityDef, which only the
        /// four-argument constructor sets.
        /// </summary>
        public bool IsCollection => m_entityDef.IsCollection;


        public int NumberOfAttributes { get; set; }

        public int NumberOfKeyAttributes { get; set; }

        public bool HasCollections => m_entityDef.Collections.Any();

        /// <summary>
        /// Valid only for collection definitions; the cast throws an InvalidCastException for
        /// anything else.
        /// </summary>
        public string KeyName => ((ICollection)m_entityDef).KeyName;

        public VAction MyAction { get; set; }

        public ActionScheduleTypes ActionScheduleType { get; set; }

        public bool IsAction => m_entityDef.IsAction;

        public string ActionParentType { get; set; }

        public string RuntimeActionParentType { get; set; }

        public string Description { get; set; }

        #region liquidity

        public string EntityTypeToCreateOrDelete { get; set; }

        public string TriggerCondition { get; set; }

        public DateTime TriggerTime { get; set; }

        public string CompilableEntityTypeToCreateOrDelete => VarNameNormalizer.FromUserInputForm(EntityTypeToCreateOrDelete);

        public string CompilableEntityTypeForProcessList => VarNameNormalizer.FromUserInputForm(MyAction.EntityTypeForProcessList);
        #endregion

        /// <summary>
        /// Actions and plain entities use the same naming call; collections also include their key
        /// name.
        /// </summary>
        protected override void SetVarName()
        {
            if (IsAction)
            {
                m_varName = NamingService.RuntimeTypePathlessNameForEntity_Action_OrAttribute(m_entityDef.Name);
            }
            else if (IsCollection)
            {
                m_varName = NamingService.RuntimeTypePathlessNameForCollection(m_entityDef.Name, KeyName);
            }
            else
            {
                m_varName = NamingService.RuntimeTypePathlessNameForEntity_Action_OrAttribute(m_entityDef.Name);
            }
        }

        /// <summary>
        /// Returns "" for null. Otherwise the name is lowercased, then normalized, and a result
        /// ending in "]" is treated as a collection runtime type name and converted.
        /// </summary>
        public string ShortTypeNameFor(string shortName)
        {
            if (shortName == null)
            {
                return "";
            }

            shortName = VarNameNormalizer.FromUserInputForm(shortName.ToLower());
            if (shortName.EndsWith("]"))
            {
                shortName = NamingService.GetCollectionTypeNameFromRuntimeTypeName(shortName, true);
            }

            return shortName;
        }

        /// <summary>
        /// The order of the two steps differs by case. With an action, the text is optimized with
        /// its reference names first and ".CurrentValue" is then replaced by "_CURRENT". Without
        /// one, the replacement happens before optimizing.
        /// </summary>
        public string OptimizeInstruction(string instruction)
        {
            var rtv = MyAction != null ?
                GarveRo.Adapter.ActionExpressions.OptimizeGeneratedInstruction(instruction, MyAction.SpecificReferenceNames()).Replace(".CurrentValue", "_CURRENT")
                : GarveRo.Adapter.ActionExpressions.OptimizeGeneratedInstruction(instruction.Replace(".CurrentValue", "_CURRENT"));
            return rtv;
        }

        private static readonly string[] KeySeparator = {"|"};

        public IModelSaveList SaveList { get; set; }
        public Dictionary<Variable, IModelSaveListItem> HistoryVars { get; set; }
        /// <summary>
        /// The "model" entity (any case) ignores the save list and stores all variables. Otherwise,
        /// enabled save-list items with a full field name whose entity runtime name matches Name
        /// are kept by lowercase field name, and the first item wins on duplicates. No match stores
        /// only delayed variables. Matches are recorded in HistoryVars and stored, while unmatched
        /// variables are stored only if delayed. A null or empty save list stores everything.
        /// </summary>
        private void InitHistoryVars(bool saveMacroVariables)
        {
            HistoryVars = new Dictionary<Variable, IModelSaveListItem>();

            if (Name.Equals("model", StringComparison.OrdinalIgnoreCase))
            {
                SaveList = null;
            }


            if (SaveList != null && SaveList.Items.Any())
            {
                var mySaveListItems = new Dictionary<string, IModelSaveListItem>();

                foreach (var item in SaveList.Items)
                {
                    if (!item.Enabled || string.IsNullOrEmpty(item.FullFieldName))
                    {
                        continue;
                    }

                    string savelistRuntimeName = NamingService.GetCollectionRuntimeNameFromCollectionName(item.EntityName);
                    string fieldName = item.FieldName.ToLower();
                    if (savelistRuntimeName.Equals(Name, StringComparison.OrdinalIgnoreCase) && !mySaveListItems.ContainsKey(fieldName))
                    {
                        mySaveListItems.Add(fieldName, item);
                    }
                }

                if (!mySaveListItems.Any())
                {
                    StoreNoVariables();
                }
                else
                {
                    foreach (var myVariable in MyCapsule.AllVariables)
                    {
                        if (mySaveListItems.TryGetValue(myVariable.Name.ToLower(), out var item))
                        {
                            HistoryVars.Add(myVariable, item);
                            myVariable.IsStored = true;
                        }
                        else
                        {
                            myVariable.IsStored = myVariable.IsDelayedVariable;
                        }
                    }
                }
            }
            else
            {
                StoreAllVariables(saveMacroVariables);
            }
        }

        /// <summary>
        /// Every variable is marked stored and necessary, except macro variables when
        /// saveMacroVariables is false.
        /// </summary>
        private void StoreAllVariables(bool saveMacroVariables)
        {
            foreach (var myVariable in MyCapsule.AllVariables)
            {
                if (!myVariable.IsMacroVariable | saveMacroVariables)
                {
                    myVariable.IsStored = true;
                    myVariable.IsNecessary = true;
                }
            }
        }

        /// <summary>
        /// Leaves IsNecessary unchanged and keeps only delayed variables stored.
        /// </summary>
        private void StoreNoVariables()
        {
            foreach (var myVariable in MyCapsule.AllVariables)
            {
                myVariable.IsStored = myVariable.IsDelayedVariable;
            }
        }
    }
}
