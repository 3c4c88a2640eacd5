/*
 * Keeps a model container's members in per-kind lists keyed by normalized name, and announces
 * additions, renames and removals through ItemAdded, ItemChanged and ItemRemoved. Diagram methods
 * bind primary nodes to their elements and derive cause sets from incoming links, and AddUse
 * resolves and records Uses. LoadInitializationSequence grades every variable and fills
 * AllDynamicVariables. The Prepare*SequenceGroup methods then peel off groups whose dependencies
 * are already placed, and the Final variants gather the rest with warnings or errors.
 * Initialization ordering drains VariablesRequiringInitializaton the same way. Most state lives on
 * Variable and Cause objects, so call order matters.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using GarveRo.Charting;
using GarveRo.Calculation;
using GarveRo.Checking;
using SynoLio;
using SynoLio.Naming;

namespace GarveRo
{
    /// <summary>
    /// Derived classes supply MyTag and TargetTreeNodeType and may change the Can* capability
    /// flags. The ICausalTreeNode side is served by the Causes and Uses section, where
    /// AllCauseNodes and AllUseNodes return bound elements.
    /// </summary>
    public abstract class Capsule : ICausalTreeNode
    {
        /// <summary>
        /// Backing store for Name. Every write to Name also recomputes RuntimeName, so set it only
        /// through the property.
        /// </summary>
        private string m_name;
        /// <summary>
        /// Assigned by LoadInitializationSequence and read by SafetyCheck, which looks up reference
        /// owners through CapsuleByTag. Until the first load it is null, so SafetyCheck on a cause
        /// with a reference name needs that load to have run.
        /// </summary>
        private Model MyModel = null;

        #region Preparation for Initialization 

        /// <summary>
        /// Starts null and must be given a set before PrepareForInitialization or
        /// AddVariableToRequiredHash runs. The Contains call on a null set would throw inside
        /// AddVariableToRequiredHash's catch, so nothing would be added and no error would surface.
        /// PrepareInitializatonSequenceGroup replaces it after each pass with the variables still
        /// waiting.
        /// </summary>
        public HashSet<Variable> VariablesRequiringInitializaton = null;
        /// <summary>
        /// Not assigned in this class; PrepareLocalInitializationGroup returns a new group rather
        /// than storing one here.
        /// </summary>
        public CapsuleSequenceGroup LocalInitializationGroup;
        #endregion

        #region Item Added or Changed or Removed Events 

        /// <summary>
        /// All three events use the ItemAddedToCapsuleEventArgs delegate type and carry a
        /// CapsuleItemChangeEventArgsBase-derived argument. ItemChanged also carries renames and
        /// expression regenerations, which handlers tell apart by ChangeType.
        /// </summary>
        public event ItemAddedToCapsuleEventArgs ItemAdded;
        public event ItemAddedToCapsuleEventArgs ItemChanged;
        public event ItemAddedToCapsuleEventArgs ItemRemoved;

        /// <summary>
        /// Common payload of the item events: ModelItem is the untyped node, and ChangeType states
        /// what kind of change happened.
        /// </summary>
        public class CapsuleItemChangeEventArgsBase : EventArgs
        {
            public IModelTreeNode ModelItem { get; }
            /// <summary>
            /// Settable so a raiser can stamp the kind after construction, as
            /// OnItemExpresions_Regenerated does with an object initializer. When nobody sets it,
            /// it keeps the enum's default value.
            /// </summary>
            public CapsuleItemChange ChangeType { get; set; }

            public CapsuleItemChangeEventArgsBase(IModelTreeNode item)
            {
                ModelItem = item;
            }
        }

        /// <summary>
        /// Typed variant in which Item and the base ModelItem refer to the same node, so handlers
        /// can read it without a cast.
        /// </summary>
        public class CapsuleItemChangeEventArgs<T> : CapsuleItemChangeEventArgsBase where T : IModelTreeNode
        {
            public T Item { get; private set; }

            public CapsuleItemChangeEventArgs(T item):base(item)
            {
                Item = item;
            }
        }

        /// <summary>
        /// Raised through ItemChanged with ChangeType preset to ItemRename. OldName and NewName are
        /// the raw strings passed to RenameItem, not normalized keys.
        /// </summary>
        public class CapsuleItemRenameEventArgs : CapsuleItemChangeEventArgsBase
        {
            public string OldName { get;}
            public string NewName { get; set; }

            public CapsuleItemRenameEventArgs(IModelTreeNode item, string oldName, string newName) : base(item)
            {
                ChangeType = CapsuleItemChange.ItemRename;
                OldName = oldName;
                NewName = newName;

            }
        }

        /// <summary>
        /// Internal so that item classes in this assembly can report edits to the owning capsule;
        /// ChangeType stays at its default value.
        /// </summary>
        internal void OnItemChanged<T>(T obj) where T : IModelTreeNode
        {
            ItemChanged?.Invoke(this, new CapsuleItemChangeEventArgs<T>(obj));
        }

        /// <summary>
        /// Raises the same event as OnItemChanged, but marks it ExpresionRegeneration so handlers
        /// can tell a regenerated expression from other edits.
        /// </summary>
        internal void OnItemExpresions_Regenerated<T>(T obj) where T : IModelTreeNode
        {
            ItemChanged?.Invoke(this,new CapsuleItemChangeEventArgs<T>(obj){ChangeType = CapsuleItemChange.ExpresionRegeneration});
        }

        /// <summary>
        /// AddItem raises this only after the item is in its list and its Parent points here, so
        /// handlers can already look it up through this capsule.
        /// </summary>
        protected void OnItemAdded<T>(T obj) where T : IModelTreeNode
        {
            ItemAdded?.Invoke(this, new CapsuleItemChangeEventArgs <T>(obj));
        }

        /// <summary>
        /// RemoveItem raises this after the list entry is gone, so the item's Parent may already be
        /// null.
        /// </summary>
        protected void OnItemRemoved<T>(T item) where T : IModelTreeNode
        {
            ItemRemoved?.Invoke(this, new CapsuleItemChangeEventArgs<T>(item));
        }

        protected void OnItemRenamed(IModelTreeNode item, string oldName, string newName)
        {
            ItemChanged?.Invoke(this,new CapsuleItemRenameEventArgs(item, oldName, newName));
        }
        #endregion

        #region Constructors 

        /// <summary>
        /// Assigning Name calls the virtual SetRuntimeName from the base constructor. An override
        /// in a derived class therefore runs before that class's own constructor body, and must not
        /// rely on the derived class's fields being set.
        /// </summary>
        protected Capsule(string name)
        {
            Name = name;
        }

        #endregion

        /// <summary>
        /// Capability flags that derived capsule kinds can override. In this class only
        /// CanIncludeComponents is read, by AddComponentInclusion.
        /// </summary>
        public  virtual bool CanHaveReferences => true;
        public  virtual bool CanHaveCollections => true;
        public  virtual bool CanHaveActions => true;
        public  virtual bool CanHaveTriggers => true;
        public virtual bool CanIncludeComponents => false;

        /// <summary>
        /// True for the main VCollection or for a singular EntityType, false for anything else.
        /// SafetyCheck uses it so that causes owned by a singular capsule do not make the reference
        /// state Unsafe.
        /// </summary>
        public bool IsSingularCapsule => this is VCollection ? ((VCollection)this).IsMainCollection : (this is EntityType && ((EntityType)this).IsSingular) ? true : false;
        public virtual bool IsCollection => false;
        public virtual bool IsMainCollection => false;

        /// <summary>
        /// Derived from MyTag.TargetType. A collection tag maps to MainCollection or SubCollection,
        /// an entity tag to SingularEntity or Entity, and every other tag to Action. The as-casts
        /// assume the tag's type matches the object's class; a mismatch ends in a
        /// NullReferenceException.
        /// </summary>
        public CapsuleProcessingType ProcessingType
        {
            get
            {
                switch (MyTag.TargetType)
                {
                    case ModelTreeNodeType.Collection:

                        return (this as VCollection).IsMainCollection
                            ? CapsuleProcessingType.MainCollection
                            : CapsuleProcessingType.SubCollection;

                    case ModelTreeNodeType.Entity:

                        return (this as EntityType).IsSingular
                            ? CapsuleProcessingType.SingularEntity
                            : CapsuleProcessingType.Entity;

                    default:
                        return CapsuleProcessingType.Action;
                }
            }
        }

        /// <summary>
        /// Its TargetType drives ProcessingType, DefaultReferenceName, SetAttributeKeys and the
        /// descent in RenameItemOnDiagrams. The tag itself identifies this capsule's nodes in
        /// diagram searches.
        /// </summary>
        public abstract CapsuleTag MyTag { get; }
        public abstract ModelTreeNodeType TargetTreeNodeType { get; }

        /// <summary>
        /// Empty when the parent is not a capsule, including when Parent is null.
        /// </summary>
        public string ParentRuntimeName => (this.Parent is Capsule parentCapsule) ? parentCapsule.RuntimeName : string.Empty;

        //NOTE:  Name here can be any text string,  but then normalized to a variable name
        public string Name
        {
            get => this.m_name;
            // The raw text is kept as Name. RuntimeName is recomputed on every set, so an override
            // of SetRuntimeName in a derived class controls the identifier form.
            set
            {
                this.m_name = value;
                SetRuntimeName(m_name);
           }
        }

        /// <summary>
        /// Written by SetRuntimeName and by derived classes. It names this capsule in the model's
        /// ModifiedEntities and in the children's ParentRuntimeName.
        /// </summary>
        public string RuntimeName { get; protected set; }

        /// <summary>
        /// Converts user-entered text to identifier form through VarNameNormalizer, passing false
        /// as the second argument. Derived capsules can override this to change how RuntimeName is
        /// formed.
        /// </summary>
        public virtual void SetRuntimeName(string name)
        {
            RuntimeName = VarNameNormalizer.FromUserInputForm(name, false);
        }

        public string Description { get; set; }

        public bool IsDataEntity { get; set; }

        /// <summary>
        /// Each member kind has its own SortedList keyed by normalized name. As a result, the All*
        /// properties enumerate in key order, and two members of the same kind cannot share a key,
        /// while members of different kinds can.
        /// </summary>
        private readonly SortedList<string, VAttribute> Attributes_list = 
            new SortedList<string, VAttribute>();
        private readonly SortedList<string, VReference> References_list = 
            new SortedList<string, VReference>();
        private readonly SortedList<string, VAction> Actions_list = 
            new SortedList<string, VAction>();
        private readonly SortedList<string, VCollection> Collections_list = 
            new SortedList<string, VCollection>();
        private readonly SortedList<string, Variable> Variables_list =
            new SortedList<string, Variable>();
        private readonly SortedList<string, Diagram> Diagrams_list = 
            new SortedList<string, Diagram>();
        private readonly SortedList<string, VChartDefinition> Charts_list = 
            new SortedList<string, VChartDefinition>();
        private readonly SortedList<string, VRichText> RichText_list = 
            new SortedList<string, VRichText>();
        private readonly SortedList<string, VButton> ButtonControl_list = 
            new SortedList<string, VButton>();
        private readonly SortedList<string, VImage> ImageControl_list = 
            new SortedList<string, VImage>();
        private readonly SortedList<string, VSlider> SliderControl_list = 
            new SortedList<string, VSlider>();
        private readonly SortedList<string, VMultiSlider> MultiSlider_list = 
            new SortedList<string, VMultiSlider>();

        private readonly SortedList<string, VMultiChart> MultiCharts_list =
            new SortedList<string, VMultiChart>();
        private readonly SortedList<string, Trigger> Triggers_list = 
            new SortedList<string, Trigger>();

        #region Mapped Attribute & Records for MAPPED Entities

        public readonly List<VAttribute> MappedAttributeList = 
            new List<VAttribute>();

        #endregion

        #region Component Inclusions

        /// <summary>
        /// Keyed by ComponentInclusion.Id, unlike the member lists, which are keyed by normalized
        /// name.
        /// </summary>
        private readonly SortedList<string, ComponentInclusion> _compIncls = 
            new SortedList<string,ComponentInclusion>();

        #endregion

        #region Collections 

        #region Capsule Parent

        /// <summary>
        /// AddItem sets this on children. Root, ParentRuntimeName and UpdateCausalVariableInfo read
        /// it, so a capsule with no parent cannot answer Root.
        /// </summary>
        public IModelTreeNode Parent { get; set; } 

        #endregion

        #region Causes and Uses

        /// <summary>
        /// Causes is an unkeyed set of Cause objects. Uses is keyed by Cause.FullVariablePath, so
        /// each path is stored once.
        /// </summary>
        public HashSet<Cause> Causes = new HashSet<Cause>();
        public SortedList<string, Cause> Uses = new SortedList<string, Cause>();

        #endregion Causes and Uses 

        #region Code Generation 


        /// <summary>
        /// LoadInitializationSequence resets this to an empty list; no method here adds to it.
        /// </summary>
        public List<CapsuleSequenceGroup> CalculationGroups = new List<CapsuleSequenceGroup>();

        /// <summary>
        /// PrepareStartOfPeriodSequenceGroup walks StartOfPeriodVariableList, while
        /// PrepareStartOfPeriodFinalSequenceGroup walks the set StartOfPeriodVariables. This class
        /// fills neither of them.
        /// </summary>
        public List<CapsuleSequenceGroup> StartOfPeriodGroups = new List<CapsuleSequenceGroup>();
        public HashSet<Variable> StartOfPeriodVariables = new HashSet<Variable>();
        public List<Variable> StartOfPeriodVariableList = new List<Variable>();

        /// <summary>
        /// Rebuilt by BuildUnsafeList from the dynamic variables still in
        /// CodeOptimizationStatus.None.
        /// </summary>
        public List<Variable> UnSafeList = new List<Variable>();

        public List<CapsuleSequenceGroup> InitialEquationsGroups = new List<CapsuleSequenceGroup>();
        /// <summary>
        /// PrepareForInitialization resets both lists to empty.
        /// </summary>
        public List<CapsuleSequenceGroup> InitialCalculationGroups = new List<CapsuleSequenceGroup>();
        public List<CapsuleSequenceGroup> ConstantInitializationGroups = new List<CapsuleSequenceGroup>();

        #endregion

        #endregion Collections

        #region Properties 

        public virtual IModelTreeNode SecondaryTreeNode => null;

        /// <summary>
        /// Walks up the Parent chain, so it throws NullReferenceException while Parent is null.
        /// GetChildNodeByName and GetChildNodesByName compare it with this capsule to stop at the
        /// top.
        /// </summary>
        public IModelTreeNode Root => Parent.Root;

        public string Lineage => this.MyLineage();

        public virtual bool IsBuiltIn => false;
        public VErrorStatus ErrorStatus { get; set; }

        #region Collection Properties

        #region All Items

        public IEnumerable<VAttribute> AllAttributes => Attributes_list.Values;
        
        /// <summary>
        /// Only attributes flagged IsKey, in key order. SetAttributeKeys and DefaultReferenceName
        /// rely on the same flag.
        /// </summary>
        public IEnumerable<VAttribute> KeyAttributes 
            => Attributes_list.Values.Where(attr => attr.IsKey);

        /// <summary>
        /// References whose target node is something other than this capsule, so self-references
        /// are left out.
        /// </summary>
        public IEnumerable<VReference> NonSelfReferences 
            => AllReferences.Where(m => m.SecondaryTreeNode != this);

        public IEnumerable<VReference> AllReferences => References_list.Values;
        public IEnumerable<VAction> AllActions => Actions_list.Values;
        public IEnumerable<VCollection> AllCollections => Collections_list?.Values;
        public IEnumerable<Variable> AllVariables => Variables_list.Values;
        /// <summary>
        /// Filters variables by runtime type, so the result keeps the key order of Variables_list.
        /// </summary>
        public IEnumerable<FlowVariable> AllFlowVariables => AllVariables.OfType<FlowVariable>();
        public IEnumerable<Diagram> AllDiagrams => Diagrams_list.Values;
        public IEnumerable<VChartDefinition> AllCharts => Charts_list.Values;
        public IEnumerable<VRichText> AllRichTexts => RichText_list.Values;
        public IEnumerable<VButton> AllButtons => ButtonControl_list.Values;
        public IEnumerable<VImage> AllImages => ImageControl_list.Values;
        public IEnumerable<VSlider> AllSliders => SliderControl_list.Values;
        public IEnumerable<VMultiSlider> AllMultiSliders => MultiSlider_list.Values;
        public IEnumerable<VMultiChart> AllMulticharts => MultiCharts_list.Values;
        public IEnumerable<Trigger> AllTriggers => Triggers_list.Values;

        /// <summary>
        /// Keeps the order of SortedTriggers, so start-of-period triggers come out by
        /// SequenceNumber and then by RuntimeName.
        /// </summary>
        public List<Trigger> StartofPeriodTriggers
        {
            get
            {
                var tList = new List<Trigger>();
                foreach (Trigger trigger in SortedTriggers)
                {
                    if(trigger.ScheduleType == ActionScheduleTypes.StartOfPeriod)
                        tList.Add(trigger);
                }
                return tList;
            }
        }

        /// <summary>
        /// Same filter and ordering as StartofPeriodTriggers, but for EndOfPeriod triggers.
        /// </summary>
        public List<Trigger> EndofPeriodTriggers
        {
            get
            {
                var tList = new List<Trigger>();
                foreach (Trigger trigger in SortedTriggers)
                {
                    if(trigger.ScheduleType == ActionScheduleTypes.EndOfPeriod)
                        tList.Add(trigger);
                }
                return tList;
            }
        }

        /// <summary>
        /// Rebuilds the ordering on every read. The key is the sequence number padded to five
        /// digits, followed by RuntimeName. For example, sequence 7 for Alpha gives 00007Alpha,
        /// which sorts before 00012Beta. Padding keeps numeric order under string sorting for
        /// non-negative numbers up to 99999. Two triggers with the same sequence number and
        /// RuntimeName make Add throw ArgumentException.
        /// </summary>
        public List<Trigger> SortedTriggers
        {
            get
            {
                var sorttriggers = new SortedList<string, Trigger>();
                foreach (Trigger aTr in Triggers_list.Values)
                {
                    string key = aTr.SequenceNumber.ToString("D5") + aTr.RuntimeName;
                    sorttriggers.Add(key, aTr);
                }

                return sorttriggers.Values.ToList();
            }
        }

        public IEnumerable<ComponentInclusion> AllComponentInclusions => _compIncls.Values;

        /// <summary>
        /// Silently ignored unless a derived capsule sets CanIncludeComponents. A repeated Id makes
        /// SortedList.Add throw ArgumentException.
        /// </summary>
        public void AddComponentInclusion(ComponentInclusion compIncl)
        {
            if (!CanIncludeComponents)
                return;

            _compIncls.Add(compIncl.Id, compIncl);
        }

        /// <summary>
        /// Returns null for an unknown id instead of throwing.
        /// </summary>
        public ComponentInclusion GetComponentInclusion(string id)
        {
            if (!_compIncls.ContainsKey(id))
                return null;
            return _compIncls[id];
        }

        /// <summary>
        /// SortedList.Remove ignores an id that is not present.
        /// </summary>
        public void RemoveComponentInclusion(string id)
        {
            _compIncls.Remove(id);
        }

        /// <summary>
        /// Only entity capsules offer candidates; for any other capsule the list is empty. Because
        /// &amp;&amp; binds tighter than ||, a variable qualifies if it is a non-built-in constant,
        /// or if it is a stock or table-function variable whatever its constant flag.
        /// </summary>
        public IEnumerable<Variable> AllEligibleForSliders
        {
            get
            {
                var eligible = new List<Variable>();
                if (TargetTreeNodeType == ModelTreeNodeType.Entity)
                {
                    foreach (Variable var in AllVariables)
                        if (var.IsConstant && !var.IsBuiltIn
                            || var.TargetTreeNodeType.Equals(ModelTreeNodeType.StockVariable) || var.TargetTreeNodeType.Equals(ModelTreeNodeType.TableFunctionVariable))
                            eligible.Add(var);
                }
                return eligible; 
                
            }
        }


        #endregion

        /// <summary>
        /// Lazily yields members kind by kind in a fixed order: actions, attributes, collections,
        /// references, variables, diagrams, charts, triggers, rich texts, buttons, images, sliders,
        /// multi-sliders, multi-charts. Each kind comes in key order. Adding or removing members
        /// while a caller is still enumerating makes the underlying SortedList enumerator throw
        /// InvalidOperationException.
        /// </summary>
        public virtual IEnumerable<IModelTreeNode> Children
        {
            get
            {
                foreach (var node in AllActions)
                    yield return node;
                foreach (var node in AllAttributes)
                    yield return node;
                foreach (var node in AllCollections)
                    yield return node;
                foreach (var node in AllReferences)
                    yield return node;
                foreach (var node in AllVariables)
                    yield return node;
                foreach (var node in AllDiagrams)
                    yield return node;
                foreach (var node in AllCharts)
                    yield return node;
                foreach (var node in AllTriggers)
                    yield return node;
                foreach (var node in AllRichTexts)
                    yield return node;
                foreach (var node in AllButtons)
                    yield return node;
                foreach (var node in AllImages)
                    yield return node;
                foreach (var node in AllSliders)
                    yield return node;
                foreach (var node in AllMultiSliders)
                    yield return node;
                foreach (var node in AllMulticharts)
                    yield return node;
            }
        }

        #endregion

        #endregion Properties

        /// <summary>
        /// Returns at the first match: any stock variable, or an element or flow variable that is
        /// constant and not a count variable. Other variable kinds are ignored, so a capsule
        /// holding only aggregates returns false.
        /// </summary>
        public bool HasSettableVariables
        {
            get
            {

                foreach (Variable var in AllVariables)
                {
                    switch (var.TargetTreeNodeType)
                    {
                        case ModelTreeNodeType.VElementVariable:
                        case ModelTreeNodeType.FlowVariable:
                            if (var.IsCountVariable)
                                break;
                            if (var.IsConstant)
                            {
                                return true;
                            }
                            break;
                        case ModelTreeNodeType.StockVariable:
                            return true;
                    }
                }
                return false;
            }
           
        }

        public virtual string RuntimeTypeName =>
            NamingService.RuntimeTypePathlessNameForEntity_Action_OrAttribute(Name);

        #region Item Management

        /// <summary>
        /// Variables always go to Variables_list whatever T is, so a FlowVariable passed under its
        /// own type still lands there. Other items go through GetList, which accepts only the exact
        /// listed types. Keys come from VarNameNormalizer with true as the second argument. A
        /// duplicate variable key throws ArgumentException to the caller. On the other path, any
        /// failure (a duplicate key, an unsupported T, or an exception in an ItemAdded handler) is
        /// swallowed and breaks into an attached debugger.
        /// </summary>
        public void AddItem<T>(T obj) where T : IModelTreeNode
        {
            if (obj is Variable variable)
            {
                Variables_list.Add(VarNameNormalizer.FromUserInputForm(obj.Name, true), variable);
                obj.Parent = this;
                OnItemAdded(obj);
                // Only entity capsules record non-macro variable additions in the model's
                // ModifiedEntities, under this capsule's RuntimeName. Nothing is recorded when no
                // Model is found up the tree.
                if (TargetTreeNodeType == ModelTreeNodeType.Entity && !variable.IsMacroVariable)
                {
                    (this.ParentModel() as Model)?.ModifiedEntities.Add(RuntimeName);
                }
            }
            else
            {
                try
                {
                    GetList<T>().Add(VarNameNormalizer.FromUserInputForm(obj.Name, true), obj);
                    obj.Parent = this;
                    OnItemAdded(obj);
                }
                catch
                {
                    if (Debugger.IsAttached)
                        Debugger.Break();
                }
            }
        }

        /// <summary>
        /// Re-keys an item after its name changed. The entry whose value equals obj is found
        /// whatever its key, and that key is passed to RemoveItem; obj is then added under the key
        /// built from its current Name. Comparing with default(KeyValuePair) detects the not-found
        /// case, because FirstOrDefault then returns a pair with a null key and a default value.
        /// </summary>
        public void UpdateItemKey<T>(T obj) where T : IModelTreeNode
        {
            if (obj.Parent == null || obj.Parent != this)
                AddItem(obj);

            var existing = GetList<T>().FirstOrDefault(kp => kp.Value.Equals(obj));
            if (!default(KeyValuePair<string, T>).Equals(existing))
                RemoveItem<T>(existing.Key);

            AddItem(obj);
        }

        /// <summary>
        /// This and the other Get* lookups below normalize the name with false as the second
        /// argument and return null when no entry has that key.
        /// </summary>
        public VChartDefinition GetChart(string name)
        {
            Charts_list.TryGetValue(VarNameNormalizer.FromUserInputForm(name, false), out VChartDefinition chart);
            return chart;
        }

        public VRichText GetRichText(string name)
        {
            RichText_list.TryGetValue(VarNameNormalizer.FromUserInputForm(name, false), out VRichText richText);
            return richText;
        }

        public VButton GetButton(string name)
        {
            ButtonControl_list.TryGetValue(VarNameNormalizer.FromUserInputForm(name, false), out VButton button);
            return button;
        }

        public VImage GetImage(string name)
        {
            ImageControl_list.TryGetValue(VarNameNormalizer.FromUserInputForm(name, false), out VImage image);
            return image;
        }

        public VSlider GetSlider(string name)
        {
            SliderControl_list.TryGetValue(VarNameNormalizer.FromUserInputForm(name, false), out VSlider slider);
            return slider;
        }

        public VMultiSlider GetMultiSlider(string name)
        {
            MultiSlider_list.TryGetValue(VarNameNormalizer.FromUserInputForm(name, false), out VMultiSlider multiSlider);
            return multiSlider;
        }

        public VMultiChart GetMultiChart(string name)
        {
            MultiCharts_list.TryGetValue(VarNameNormalizer.FromUserInputForm(name, false), out VMultiChart multiChart);
            return multiChart;
        }

        public Diagram GetDiagram(string name)
        {
            Diagrams_list.TryGetValue(VarNameNormalizer.FromUserInputForm(name, false), out Diagram diagram);
            return diagram;
        }

        public VAttribute GetAttribute(string name)
        {
            Attributes_list.TryGetValue(VarNameNormalizer.FromUserInputForm(name, false), out VAttribute attribute);
            return attribute;
        }

        /// <summary>
        /// A normalized name that contains both brackets is first passed through
        /// NamingService.GetCollectionTypeNameFromRuntimeTypeName, and the lookup then uses
        /// whatever that method returns.
        /// </summary>
        public VReference GetReference(string name)
        {
            string key = VarNameNormalizer.FromUserInputForm(name, false);
            if (key.Contains("[") && key.Contains("]"))
            {
                key = NamingService.GetCollectionTypeNameFromRuntimeTypeName(key, false);
            }

            References_list.TryGetValue(key, out VReference reference);
            return reference;
        }

        /// <summary>
        /// Tests BaseTypeTag with == and keeps matches in the key order of AllReferences. Returns
        /// an empty list when nothing matches.
        /// </summary>
        public List<VReference> GetReferencesForTarget(CapsuleTag targetTag)
        {
            var references = new List<VReference>();
            foreach (VReference reference in AllReferences)
            {
                if (reference.BaseTypeTag == targetTag)
                    references.Add(reference);
            }
            return references;
        }

        public VAction GetAction(string name)
        {
            Actions_list.TryGetValue(VarNameNormalizer.FromUserInputForm(name, false), out VAction action);
            return action;
        }

        public Variable GetVariable(string name)
        {
            Variables_list.TryGetValue(VarNameNormalizer.FromUserInputForm(name, false), out Variable variable);
            return variable;
        }

        public VCollection GetCollection(string name)
        {
            Collections_list.TryGetValue(VarNameNormalizer.FromUserInputForm(name, false), out VCollection collection);
            return collection;
        }

        public Trigger GetTrigger(string name)
        {
            Triggers_list.TryGetValue(VarNameNormalizer.FromUserInputForm(name, false), out Trigger trigger);
            return trigger;
        }

        /// <summary>
        /// Picks the list by exact typeof match. A subclass passed as T matches nothing and ends in
        /// InvalidCastException; once the types match, the as-cast cannot fail.
        /// </summary>
        private SortedList<string, T> GetList<T>() where T : IModelTreeNode
        {
            if (typeof(T) == typeof(VAttribute))
                return Attributes_list as SortedList<string, T>;
            if (typeof(T) == typeof(VAction))
                return Actions_list as SortedList<string, T>;
            if (typeof(T) == typeof(VCollection))
                return Collections_list as SortedList<string, T>;
            if (typeof(T) == typeof(Variable))
                return Variables_list as SortedList<string, T>;
            if (typeof(T) == typeof(Diagram))
                return Diagrams_list as SortedList<string, T>;
            if (typeof(T) == typeof(VReference))
                return References_list as SortedList<string, T>;
            if (typeof(T) == typeof(VChartDefinition))
                return Charts_list as SortedList<string, T>;
            if (typeof(T) == typeof(VRichText))
                return RichText_list as SortedList<string, T>;
            if (typeof(T) == typeof(VButton))
                return ButtonControl_list as SortedList<string, T>;
            if (typeof(T) == typeof(VImage))
                return ImageControl_list as SortedList<string, T>;
            if (typeof(T) == typeof(VSlider))
                return SliderControl_list as SortedList<string, T>;
            if (typeof(T) == typeof(VMultiSlider))
                return MultiSlider_list as SortedList<string, T>;
            if (typeof(T) == typeof(VMultiChart))
                return MultiCharts_list as SortedList<string, T>;
            if (typeof(T) == typeof(Trigger))
                return Triggers_list as SortedList<string, T>;

            throw new InvalidCastException("Invalid list item class");
        }

        /// <summary>
        /// Only variables and attributes are renamed and re-keyed here: the object gets the new
        /// Name, and its entry moves from the old key to the new one, both built with true. Other
        /// kinds keep their name and key, yet ItemChanged still fires for every item found. An old
        /// name that is not a key (checked with false) makes the method do nothing.
        /// </summary>
        public void RenameItem<T>(string oldMemberName, string newMemberName) where T : IModelTreeNode
        {
            string oldKey = VarNameNormalizer.FromUserInputForm(oldMemberName, false);
            if (!GetList<T>().ContainsKey(oldKey))
                return;

            T item = GetList<T>()[oldKey];
            if (item is Variable variable)
            {
                variable.Name = newMemberName;
                string variableKey = VarNameNormalizer.FromUserInputForm(oldMemberName, true);
                Variable stored = Variables_list[variableKey];
                Variables_list.Remove(variableKey);
                Variables_list[VarNameNormalizer.FromUserInputForm(newMemberName, true)] = stored;
            }
            else if (item is VAttribute attribute)
            {
                attribute.Name = newMemberName;
                string attributeKey = VarNameNormalizer.FromUserInputForm(oldMemberName, true);
                VAttribute stored = Attributes_list[attributeKey];
                Attributes_list.Remove(attributeKey);
                Attributes_list[VarNameNormalizer.FromUserInputForm(newMemberName, true)] = stored;
            }

            OnItemRenamed(item, oldMemberName, newMemberName);
        }

        /// <summary>
        /// Private; callers use the typed Remove* wrappers below. A key that is not present returns
        /// without raising an event.
        /// </summary>
        private void RemoveItem<T>(string memberName) where T : IModelTreeNode
        {
            string key = VarNameNormalizer.FromUserInputForm(memberName, false);
            if (!GetList<T>().ContainsKey(key))
                return;

            T item = GetList<T>()[key];
            // Parent is cleared only when exactly one entry holds the item, so an object stored
            // under two keys keeps its Parent when one of those keys is removed.
            if (GetList<T>().Count(kp => kp.Value.Equals(item)) == 1)
            {
                T current = GetList<T>()[key];
                current.Parent = null;
            }

            GetList<T>().Remove(key);
            OnItemRemoved(item);

            // Removing any non-macro element, flow or stock variable records this capsule's
            // RuntimeName in the model's ModifiedEntities, whatever the capsule's kind. The cast
            // assumes that nodes of those types are Variable objects.
            switch (item?.TargetTreeNodeType)
            {
                case ModelTreeNodeType.VElementVariable:
                case ModelTreeNodeType.FlowVariable:
                case ModelTreeNodeType.StockVariable:
                    if (!(item as Variable).IsMacroVariable)
                    {
                        (this.ParentModel() as Model)?.ModifiedEntities.Add(RuntimeName);
                    }
                    break;
            }
        }

        public void RemoveAttribute(string name) => RemoveItem<VAttribute>(name);

        public void RemoveChart(string memberName) => RemoveItem<VChartDefinition>(memberName);

        public void RemoveRichText(string memberName) => RemoveItem<VRichText>(memberName);

        public void RemoveButton(string memberName) => RemoveItem<VButton>(memberName);

        public void RemoveImage(string memberName) => RemoveItem<VImage>(memberName);

        public void RemoveSlider(string memberName) => RemoveItem<VSlider>(memberName);

        public void RemoveMultiSlider(string memberName) => RemoveItem<VMultiSlider>(memberName);

        public void RemoveMultichart(string memberName) => RemoveItem<VMultiChart>(memberName);

        public void RemoveReference(string name) => RemoveItem<VReference>(name);

        public void RemoveAction(string name) => RemoveItem<VAction>(name);

        public void RemoveCollection(string name) => RemoveItem<VCollection>(name);

        public void RemoveVariable(string name) => RemoveItem<Variable>(name);

        public void RemoveDiagram(string name) => RemoveItem<Diagram>(name);

        public void RemoveTrigger(string name) => RemoveItem<Trigger>(name);

        /// <summary>
        /// Renames the matching node in each of this capsule's diagrams. Unless this is an action
        /// capsule, it then recurses into child collections and actions so their diagrams follow
        /// the same rename; action capsules end the descent.
        /// </summary>
        public void RenameItemOnDiagrams(ModelTreeNodeType itemType, CapsuleTag ownertag, string oldname, string newname, string labeltext)
        {
            foreach (Diagram diagram in AllDiagrams)
            {
                diagram.RenameItemNode(NodeTypesUtils.FromModelItemType(itemType), ownertag, oldname, newname, labeltext);
            }

            if (MyTag.TargetType != ModelTreeNodeType.Action)
            {
                foreach (VCollection collection in AllCollections)
                    collection.RenameItemOnDiagrams(itemType, ownertag, oldname, newname, labeltext);
                foreach (VAction action in AllActions)
                    action.RenameItemOnDiagrams(itemType, ownertag, oldname, newname, labeltext);
            }
        }

        /// <summary>
        /// Renames plot nodes for the given owner tag in this capsule's diagrams. Unlike
        /// RenameItemOnDiagrams, it does not descend into child capsules.
        /// </summary>
        public void RenameChartOnDiagrams(CapsuleTag ownertag, string oldname, string newname, string labeltext)
        {
            if (MyTag == ownertag)
            {
                foreach (Diagram diagram in AllDiagrams)
                    diagram.RenameItemNode(NodeTypes.Plot, ownertag, oldname, newname, labeltext);
            }

            foreach (Diagram diagram in AllDiagrams)
                diagram.RenameItemNode(NodeTypes.Plot, ownertag, oldname, newname, labeltext);
        }

        /// <summary>
        /// Collects at most one match per member list, plus one from Root, so a name shared by a
        /// variable and an attribute yields both. Diagrams are always searched; charts and controls
        /// only for NodeUsageType.All. GetByName does no normalization, so name must already be in
        /// stored key form.
        /// </summary>
        public virtual IEnumerable<IModelTreeNode> GetChildNodesByName(string name, NodeUsageType nodeUsage = NodeUsageType.All)
        {
            var nodes = new List<IModelTreeNode>();

            IModelTreeNode node = GetByName(References_list, name);
            if (node != null)
                nodes.Add(node);
            node = GetByName(Attributes_list, name);
            if (node != null)
                nodes.Add(node);
            node = GetByName(Actions_list, name);
            if (node != null)
                nodes.Add(node);
            node = GetByName(Collections_list, name);
            if (node != null)
                nodes.Add(node);
            node = GetByName(Diagrams_list, name);
            if (node != null)
                nodes.Add(node);
            node = GetByName(Variables_list, name);
            if (node != null)
                nodes.Add(node);
            node = GetByName(Triggers_list, name);
            if (node != null)
                nodes.Add(node);

            if (nodeUsage == NodeUsageType.All)
            {
                node = GetByName(Charts_list, name);
                if (node != null)
                    nodes.Add(node);
                node = GetByName(ButtonControl_list, name);
                if (node != null)
                    nodes.Add(node);
                node = GetByName(ImageControl_list, name);
                if (node != null)
                    nodes.Add(node);
                node = GetByName(SliderControl_list, name);
                if (node != null)
                    nodes.Add(node);
                node = GetByName(MultiSlider_list, name);
                if (node != null)
                    nodes.Add(node);
                node = GetByName(MultiCharts_list, name);
                if (node != null)
                    nodes.Add(node);
            }

            // Root's own match is added unless this capsule is the root, so children also see
            // top-level members.
            if (Root != this)
            {
                node = Root.GetChildNodeByName(name, nodeUsage);
                if (node != null)
                    nodes.Add(node);
            }

            return nodes;
        }

        /// <summary>
        /// Returns the first hit in a fixed priority order: references, attributes, variables,
        /// actions, collections, triggers, and then, for NodeUsageType.All, diagrams, charts and
        /// controls. The root is asked only when nothing local matches, and null comes back when
        /// the root has nothing either.
        /// </summary>
        public virtual IModelTreeNode GetChildNodeByName(string name, NodeUsageType nodeUsage = NodeUsageType.All)
        {
            IModelTreeNode node = GetByName(References_list, name);
            if (node != null)
                return node;
            node = GetByName(Attributes_list, name);
            if (node != null)
                return node;
            node = GetByName(Variables_list, name);
            if (node != null)
                return node;
            node = GetByName(Actions_list, name);
            if (node != null)
                return node;
            node = GetByName(Collections_list, name);
            if (node != null)
                return node;
            node = GetByName(Triggers_list, name);
            if (node != null)
                return node;

            if (nodeUsage == NodeUsageType.All)
            {
                node = GetByName(Diagrams_list, name);
                if (node != null)
                    return node;
                node = GetByName(Charts_list, name);
                if (node != null)
                    return node;
                node = GetByName(ButtonControl_list, name);
                if (node != null)
                    return node;
                node = GetByName(ImageControl_list, name);
                if (node != null)
                    return node;
                node = GetByName(SliderControl_list, name);
                if (node != null)
                    return node;
                node = GetByName(MultiSlider_list, name);
                if (node != null)
                    return node;
                node = GetByName(MultiCharts_list, name);
                if (node != null)
                    return node;
            }

            if (Root != this)
            {
                node = Root.GetChildNodeByName(name, nodeUsage);
            }

            return node;
        }

        /// <summary>
        /// A null name returns null at once, because TryGetValue would reject it with
        /// ArgumentNullException. A missing key gives default(T), which is null for reference
        /// types.
        /// </summary>
        private IModelTreeNode GetByName<T>(SortedList<string, T> sl, string name) where T : IModelTreeNode
        {
            if (name == null)
                return null;

            T item = default(T);
            if (sl != null)
                sl.TryGetValue(name, out item);
            return item;
        }

        /// <summary>
        /// Non-key attributes always lose IsUnique and AutoIncrement. With exactly one key, that
        /// key becomes unique, and it auto-increments only in entity capsules. With two or more
        /// keys, every attribute, keys included, has both flags cleared. With zero keys, the first
        /// loop's clearing is all that happens. For example, keys Id and Code give keyCount 2, so
        /// neither becomes unique.
        /// </summary>
        public void SetAttributeKeys()
        {
            int keyCount = 0;
            foreach (VAttribute attribute in AllAttributes)
            {
                if (attribute.IsKey)
                {
                    keyCount++;
                }
                else
                {
                    attribute.IsUnique = false;
                    attribute.AutoIncrement = false;
                }
            }

            if (keyCount == 1)
            {
                foreach (VAttribute attribute in AllAttributes)
                {
                    if (attribute.IsKey)
                    {
                        attribute.IsUnique = true;
                        attribute.AutoIncrement = MyTag.TargetType == ModelTreeNodeType.Entity;
                    }
                }
            }
            else if (keyCount > 1)
            {
                foreach (VAttribute attribute in AllAttributes)
                {
                    attribute.IsUnique = false;
                    attribute.AutoIncrement = false;
                }
            }
        }

        /// <summary>
        /// Only collection capsules build a name; every other capsule returns Name. Suppose the
        /// parent tag's target is Customer and the key attributes are Code then Id in key order:
        /// the result is "Customer by Code Id". With no key attributes it is "Customer Collection".
        /// </summary>
        public string DefaultReferenceName()
        {
            string referenceName = Name;
            switch (MyTag.TargetType)
            {
                case ModelTreeNodeType.Collection:
                    referenceName = MyTag.ParentTag.TargetName;
                    if (AllAttributes.Any(att => att.IsKey))
                    {
                        referenceName += " by";
                        foreach (VAttribute keyAttribute in AllAttributes.Where(att => att.IsKey))
                        {
                            referenceName += " ";
                            referenceName += keyAttribute.Name;
                        }
                    }
                    else
                    {
                        referenceName += " Collection";
                    }
                    break;
            }
            return referenceName;
        }

        #endregion

        #region Diagrams

        /// <summary>
        /// Binds each primary variable or attribute node to the member of the same name and records
        /// that diagram as the member's home. Node is a value type, as its use with Node? and
        /// default(Node) shows. The edited copies are therefore collected and written back through
        /// UpdateNode after each diagram's scan. Nodes whose member name matches nothing are left
        /// unchanged.
        /// </summary>
        public void SetHomeDiagrams()
        {
            var updatedNodes = new List<Node>();
            foreach (Diagram diagram in AllDiagrams)
            {
                foreach (Node node in diagram.AllNodes)
                {
                    if (!node.IsPrimary)
                        continue;

                    switch (node.NodeType)
                    {
                        case NodeTypes.Aggregate:
                        case NodeTypes.Auxiliary:
                        case NodeTypes.Flow:
                        case NodeTypes.Stock:
                            Variable variable = GetVariable(node.MemberName);
                            if (variable == null)
                                continue;
                            Node variableNode = node;
                            variableNode.ModelElement = variable;
                            updatedNodes.Add(variableNode);
                            variable.HomeDiagram = diagram;
                            variable.PrimaryNodePartID = node.PartID;
                            break;
                        case NodeTypes.Attribute:
                            VAttribute attribute = GetAttribute(node.MemberName);
                            if (attribute != null)
                            {
                                Node attributeNode = node;
                                attributeNode.ModelElement = attribute;
                                updatedNodes.Add(attributeNode);
                                attribute.HomeDiagram = diagram;
                                attribute.PrimaryNodePartID = node.PartID;
                            }
                            break;
                    }
                }

                // Writing back after the inner loop keeps the diagram's node collection unchanged
                // while it is being enumerated. The list is then renewed for the next diagram.
                if (updatedNodes.Count > 0)
                {
                    foreach (Node updated in updatedNodes)
                        diagram.UpdateNode(updated);
                    updatedNodes = new List<Node>();
                }
            }
        }

        /// <summary>
        /// Works like SetHomeDiagrams but for any causal element. A primary node without a bound
        /// element is resolved through model.GetModelItem by owner tag, node type and member name,
        /// and the bound copy is written back. Each resolved element gets its home diagram, and its
        /// DiagramCauses are rebuilt from incoming links.
        /// </summary>
        public void AddCausesFromDiagrams(Model model)
        {
            var updatedNodes = new List<Node>();
            foreach (Diagram diagram in AllDiagrams)
            {
                foreach (Node node in diagram.AllNodes)
                {
                    if (!node.IsPrimary)
                        continue;

                    VCausalElement element = node.ModelElement;
                    if (element == null)
                    {
                        element = model.GetModelItem(node.OwnerTag, node.NodeType, node.MemberName) as VCausalElement;
                        if (element != null)
                        {
                            Node resolvedNode = node;
                            resolvedNode.ModelElement = element;
                            updatedNodes.Add(resolvedNode);
                        }
                    }

                    if (element != null)
                    {
                        element.HomeDiagram = diagram;
                        element.PrimaryNodePartID = node.PartID;
                        AddCausesForNode(element, diagram, node, model);
                    }
                }

                if (updatedNodes.Count > 0)
                {
                    foreach (Node updated in updatedNodes)
                        diagram.UpdateNode(updated);
                    updatedNodes = new List<Node>();
                }
            }
        }

        /// <summary>
        /// Replaces DiagramCauses with a fresh set, so when an element has several primary nodes,
        /// only the last node processed keeps its causes. Each Information or Initial link ending
        /// at this node adds an Information cause built from the source node's element. That
        /// element is resolved through the model when the node has none, and sources with a PartID
        /// of 0 or less are skipped.
        /// </summary>
        private void AddCausesForNode(VCausalElement vCausalElement, Diagram diagram, Node basenode, Model model)
        {
            vCausalElement.DiagramCauses = new HashSet<Cause>();
            foreach (Link link in diagram.AllLinks)
            {
                if (link.ToNode != basenode.PartID)
                    continue;

                if (link.LinkType == LinkTypes.Information || link.LinkType == LinkTypes.Initial)
                {
                    Node fromNode = diagram.GetNode(link.FromNode);
                    if (fromNode.PartID > 0)
                    {
                        VCausalElement element = fromNode.ModelElement;
                        if (element == null)
                            element = model.GetModelItem(fromNode.OwnerTag, fromNode.NodeType, fromNode.MemberName) as VCausalElement;
                        if (element != null)
                            vCausalElement.DiagramCauses.Add(new Cause(CausalType.Information, fromNode.ReferenceName, element));
                    }
                }
            }
        }

        /// <summary>
        /// For a Variable, the cached HomeDiagram and PrimaryNodePartID are kept only while three
        /// things hold: the diagram still has a parent, the cached part is a primary node, and its
        /// member name equals the variable's Name. Otherwise the cache is cleared and rebuilt
        /// below. Items not owned by this capsule, or with no matching diagram node type, get null.
        /// Only variables cache the diagram that is found.
        /// </summary>
        public Diagram GetHomeDiagram(IModelTreeNode item)
        {
            Variable itemVar = item as Variable;
            if (itemVar != null)
            {
                if (itemVar.HomeDiagram?.Parent != null)
                {
                    Node checkTuple = itemVar.HomeDiagram.GetNode(itemVar.PrimaryNodePartID);
                    if (checkTuple.PartID > 0 && checkTuple.IsPrimary)
                    {
                        if (checkTuple.MemberName == item.Name)
                            return itemVar.HomeDiagram;
                    }
                }
                itemVar.PrimaryNodePartID = 0;
                itemVar.HomeDiagram = null;
            }
            if (item.Parent != this
                || !NodeTypesUtils.HasValueForModelItemType(item.TargetTreeNodeType))
            {
                return null;
            }

            NodeTypes nodeType = NodeTypesUtils.FromModelItemType(item.TargetTreeNodeType);
            CapsuleTag ctag = this.MyTag;
            string name = item.Name;
            foreach (Diagram diag in Diagrams_list.Values)
            {
                // The search uses this capsule's tag, so only nodes owned by this capsule count.
                Node? node = diag.GetCapsuleItemPrimaryNode(ctag, name, nodeType);
                if (node != null)
                {
                    if (itemVar != null)
                    {
                        itemVar.HomeDiagram = diag;
                        itemVar.PrimaryNodePartID = node.Value.PartID;
                    }
                    return diag;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns every node, primary or not, across this capsule's diagrams that has the given
        /// owner tag, node type and member name. An item type with no node type gives an empty
        /// sequence.
        /// </summary>
        public IEnumerable<Node> NodesForItem(CapsuleTag parentTag, ModelTreeNodeType itemType, string itemName)
        {
            if (!NodeTypesUtils.HasValueForModelItemType(itemType))
                return Enumerable.Empty<Node>();

            NodeTypes nodeType = NodeTypesUtils.FromModelItemType(itemType);
            List<Node> nodes = new List<Node>();
            foreach (Node node in this.AllDiagrams.SelectMany(d => d.AllNodes))
            {
                if (node.OwnerTag == parentTag
                    && node.NodeType == nodeType
                    && node.MemberName == itemName)
                {
                    nodes.Add(node);
                }
            }
            return nodes;
        }

        /// <summary>
        /// Prefers an existing primary node. Failing that, the first matching node found is
        /// promoted to primary and written back with UpdateNode, since Node is a value type. When
        /// nothing matches it returns default(Node), which callers must tell apart from a real
        /// node.
        /// </summary>
        public Node SelectPrimaryNode(ModelItemLocator itemLoc)
        {
            foreach (Diagram d in AllDiagrams)
            {
                foreach (Node node in d.AllNodes)
                {
                    if (node.IsPrimary && node.IsForModelItem(itemLoc))
                        return node;
                }
            }
            foreach (Diagram d in AllDiagrams)
            {
                foreach (Node node in d.AllNodes)
                {
                    if (node.IsForModelItem(itemLoc))
                    {
                        var goodPrim = node;
                        goodPrim.IsPrimary = true;
                        d.UpdateNode(goodPrim);
                        return goodPrim;
                    }
                }
            }
            return default(Node);
        }

        #endregion

        #region Causes and Uses for all Capsules

        public string FullName => Name;

        /// <summary>
        /// Collects each cause's bound element unless some ActionCausalNode uses that element.
        /// Causes with no bound element are left out.
        /// </summary>
        public List<ICausalTreeNode> AllCauseNodes
        {
            get
            {
                var causenodes = new List<ICausalTreeNode>();
                foreach (Cause cause in Causes)
                {
                    ICausalTreeNode node = cause.MyCausalElement;
                    if (node != null)
                    {
                        bool skipnode = false;
                        foreach (ICausalTreeNode node1 in node.AllUseNodes)
                        {
                            if (node1 is ActionCausalNode)
                            {
                                skipnode = true;
                                break;
                            }
                        }

                        if (!skipnode)
                            causenodes.Add(cause.MyCausalElement);
                    }
                }

                return causenodes;
            }
        }

        /// <summary>
        /// Returns a copy, so callers may change Causes while iterating the result.
        /// </summary>
        public virtual List<Cause> AllCauses => Causes.ToList();

        // A convenience overload.
        public void AddUse(CausalType useType, string referenceName, ICausalTreeNode iCausalTreeNode)
        {
            AddUse(new Cause(useType, referenceName, iCausalTreeNode));
        }

        /// <summary>
        /// UpdateCausalVariableInfo runs first and may rewrite ReferenceName, VariableName and
        /// MyCausalElement on the given cause, so the duplicate test below compares canonical
        /// names. A cause matching an existing one on variable name, causal type, reference name
        /// and owner tag is dropped. Any other cause is stored under its FullVariablePath unless
        /// that key is already taken.
        /// </summary>
        public void AddUse(Cause use)
        {

            //Match up references
            UpdateCausalVariableInfo(use);

            //If this entry with the same variable details already exists, we don't need to do anything
            foreach (Cause aCause in Uses.Values)
            {
                if (aCause.VariableName == use.VariableName && aCause.Causal_type == use.Causal_type &&
                    aCause.ReferenceName == use.ReferenceName && aCause.CauseOwnerTag == use.CauseOwnerTag)
                {
                    return;
                }
            }

            string fullname = use?.FullVariablePath();
            if (fullname != null && !Uses.ContainsKey(fullname))
                Uses.Add(fullname, use);

        }

        /// <summary>
        /// The owner is this capsule's parent capsule when the tags match; otherwise it is whatever
        /// capsule the model returns for CauseOwnerTag. References are looked up in the parent
        /// capsule, while the named element is looked up in the owner: as a variable, then a
        /// trigger, then an attribute. The first hit becomes MyCausalElement and its Name replaces
        /// VariableName. With no owner found, the cause is left unchanged.
        /// </summary>
        private void UpdateCausalVariableInfo(Cause cause)
        {
            Capsule ParentCapsule = this.Parent as Capsule;
            Capsule OwnerCapsule = ParentCapsule;
            if (cause.CauseOwnerTag != ParentCapsule?.MyTag)
                OwnerCapsule = (ParentCapsule ?.ParentModel() as Model)?.CapsuleByTag(cause.CauseOwnerTag);

            if (OwnerCapsule == null) return;

            //if the named reference is found in the calling element, save its name
            VReference reference = ParentCapsule?.GetReference(cause.ReferenceName);
            if (reference != null)
            {
                cause.ReferenceName = reference.Name;
            }

            //if the named variable is found in the owner of the reference, save that specific causal element BINDING
            //so the reference is "resolved"
            Variable referredToElement = OwnerCapsule.GetVariable(
                cause.VariableName);
            if (referredToElement != null)
            {
                cause.MyCausalElement = referredToElement;
                cause.VariableName = referredToElement.Name;
                return;
            }

            //Then look in Triggers
            Trigger referredToTrigger = OwnerCapsule.GetTrigger(cause.VariableName);
            if (referredToTrigger != null)
            {
                cause.MyCausalElement = referredToTrigger;
                cause.VariableName = referredToTrigger.Name;
                return;
            }

            //Then look in the attributes
            VAttribute referredToAttribute = OwnerCapsule.GetAttribute(cause.VariableName);
            if (referredToAttribute != null)
            {
                cause.MyCausalElement = referredToAttribute;
                cause.VariableName = referredToAttribute.Name;
            }
        }

        /// <summary>
        /// Takes the FullVariablePath key that AddUse stored; unknown paths are ignored.
        /// </summary>
        public void RemoveUse(string fullpath) => Uses.Remove(fullpath);

        public virtual IEnumerable<Cause> AllUses => Uses.Values;

        /// <summary>
        /// Returns the bound elements of the stored uses in key order and skips unbound uses.
        /// </summary>
        public List<ICausalTreeNode> AllUseNodes
        {
            get
            {
                var usenodes = new List<ICausalTreeNode>();

                foreach (Cause cause in Uses.Values)
                {
                    if (cause.MyCausalElement != null)
                        usenodes.Add(cause.MyCausalElement);
                }

                return usenodes;
            }
        }

        /// <summary>
        /// Any exception while reading MyVariable is swallowed, and the variables gathered up to
        /// that point are returned.
        /// </summary>
        public List<Variable> AllUsesVariables
        {
            get
            {
                var usenodes = new List<Variable>();

                try
                {
                    foreach (Cause cause in Uses.Values)
                    {
                        if (cause.MyVariable != null)
                            usenodes.Add(cause.MyVariable);
                    }
                }
                catch (Exception)
                {
                }

                return usenodes;
            }
        }

        /// <summary>
        /// Only Uses is emptied; the Causes set keeps its entries.
        /// </summary>
        public void ClearCausesAndUses()
        {
            Uses.Clear();
        }
        #endregion Causes and Uses for all Capsules 



        #region Sequencing 

        #region Properties 

        /// <summary>
        /// Both are created by LoadInitializationSequence. HasUnsequencedVariables,
        /// AssessDynamicCapsule and the sequence-group methods read them and throw
        /// NullReferenceException if that method has not run.
        /// </summary>
        public List<Variable> AllDynamicVariables { get; set; }
        public List<Variable> OnDemandVariables { get; set; }

        public bool HasSavedStocks { get; set; }

        public bool HasSavedVariables { get; set; }

        public bool HasFlows { get; set; }

        public bool UsesTimeStep { get; set; }

        public HashSet<Capsule> SingletonReferenceSubscribers { get; set; }

        #endregion Properties 

        /// <summary>
        /// Runs in three phases and must come before the sequence-group methods, which read the
        /// states it sets. First, every variable gets its SafetyCheck result, and element or flow
        /// variables get IsRuntimeConstant. Next, variables are classified: stocks and runtime
        /// constants go into a dependency map, and dynamic ones fill AllDynamicVariables. Finally,
        /// the map is drained in dependency order. Returns false when the map stops shrinking and
        /// no remaining entry has a reference name to force through.
        /// </summary>
        public bool LoadInitializationSequence(Model model)
        {
            this.CalculationGroups = new List<CapsuleSequenceGroup>();
            this.AllDynamicVariables = new List<Variable>();
            this.OnDemandVariables = new List<Variable>();

            // Must be set before the first SafetyCheck, which looks up reference owners through
            // MyModel.
            this.MyModel = model;

            var InitializedVariablesNames = new HashSet<string>();
            var IncludedVariablesNames = new HashSet<string>();
            var NecessaryVariablesHash =
                new Dictionary<string, InitializationVariable>();

            foreach (var variable in AllVariables)
            {
                // SafetyCheck reads IsRuntimeConstant on the causes, and this loop sets that flag
                // as it goes. A cause in this capsule that comes earlier in key order therefore
                // already carries this run's value, while a later one still carries the previous
                // run's.
                variable.SafeCalculationState = SafetyCheck(variable);

                if (variable.TargetTreeNodeType == ModelTreeNodeType.VElementVariable ||
                    variable.TargetTreeNodeType == ModelTreeNodeType.FlowVariable)
                {

                    // The built-in Time variable is forced to StocksOrRandom, which keeps it from
                    // becoming a runtime constant, and it is registered as the model's time
                    // variable.
                    if (variable.IsBuiltIn && variable.Name == "Time")
                    {
                        variable.SafeCalculationState = SafeCalculation.StocksOrRandom;
                        MyModel.TimeVariable = variable;
                    }

                    variable.IsRuntimeConstant = false;
                    // A runtime constant needs a Constant grade, and it must not be built in, use
                    // a dynamic or random function, or be a trigger variable. For example, a
                    // variable with equation 5 and no causes starts at NoInputs, SafetyCheck turns
                    // that into Constant, and so the variable becomes a runtime constant.
                    if (variable.SafeCalculationState == SafeCalculation.Constant && 
                        !variable.IsBuiltIn && !variable.ContainsDynamicFunction && 
                        !variable.ContainsRandomFunction && !variable.IsTriggerVariable)
                    {
                        variable.IsRuntimeConstant = true;
                    }
                    else
                    {
                        variable.IsRuntimeConstant = false;
                    }
                }
            }



            // Any exception during classification is swallowed. The variables after the failing
            // one are then left unclassified, still holding the states from the previous run.
            try
            {
                foreach (var variable in AllVariables)
                {
                    // Stocks and runtime constants need initial values. Those whose
                    // InitializationVariable has causes go into NecessaryVariablesHash together
                    // with their causes; those without causes are marked Initialized at once.
                    if (variable.TargetTreeNodeType == ModelTreeNodeType.StockVariable ||
                        variable.IsRuntimeConstant)
                    {
                        var name = variable.Name;
                        IncludedVariablesNames.Add(name);

                        variable.StartOfPeriodStatus = CodeOptimizationStatus.Safe;

                        if (!NecessaryVariablesHash.ContainsKey(name))
                        {
                            var newItem = new InitializationVariable(variable.Name, string.Empty, variable);

                            if (newItem.HashedCauses.Count > 0)
                            {
                                NecessaryVariablesHash.Add(name, newItem);
                                // Pulls in this variable's initial causes, recursively, so the
                                // drain loop below can order them too.
                                AddCausesToDictionary(NecessaryVariablesHash, InitializedVariablesNames, variable, string.Empty);
                            }
                            else
                            {
                                newItem.MyVariable.CodeOptimizationState = CodeOptimizationStatus.Initialized;
                                InitializedVariablesNames.Add(name);
                            }
                        }
                    }
                    else if (variable.IsDataVariable)
                    {
                        // Data, aggregate, table-function and count variables each get their own
                        // status. Only aggregates, and element or flow variables that are
                        // non-built-in, non-trigger and not count variables, join
                        // AllDynamicVariables for sequencing.
                        variable.CodeOptimizationState = CodeOptimizationStatus.Data;
                        variable.StartOfPeriodStatus = CodeOptimizationStatus.Data;
                    }
                    else if (variable.TargetTreeNodeType == ModelTreeNodeType.AggregateVariable)
                    {
                        AllDynamicVariables.Add(variable);
                        variable.CodeOptimizationState = CodeOptimizationStatus.None;
                        variable.StartOfPeriodStatus = CodeOptimizationStatus.None;
                    }
                    else if (variable.TargetTreeNodeType == ModelTreeNodeType.TableFunctionVariable)
                    {
                        variable.CodeOptimizationState = CodeOptimizationStatus.TableFunction;
                        variable.StartOfPeriodStatus = CodeOptimizationStatus.TableFunction;
                    }
                    else if (variable.TargetTreeNodeType == ModelTreeNodeType.VElementVariable ||
                             variable.TargetTreeNodeType == ModelTreeNodeType.FlowVariable)
                    {
                        variable.CodeOptimizationState = CodeOptimizationStatus.None;
                        variable.StartOfPeriodStatus = CodeOptimizationStatus.None;

                        if (variable.IsCountVariable)
                        {
                            variable.CodeOptimizationState = CodeOptimizationStatus.Count;
                            variable.StartOfPeriodStatus = CodeOptimizationStatus.Count;
                        }
                        else if (!variable.IsBuiltIn && !variable.IsTriggerVariable)
                        {
                            AllDynamicVariables.Add(variable);
                        }
                        else
                        {
                            // Built-in and trigger variables are treated as already available to
                            // the sequencing passes.
                            variable.CodeOptimizationState = CodeOptimizationStatus.Safe;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            // Each pass moves out every entry whose HashedCauses are all among the initialized
            // names, and entries freed earlier in a pass count for later ones in the same pass.
            // For example, take A with causes {B}, and B with no causes. B is marked Initialized
            // during classification, so A leaves the map in the first pass.
            while (NecessaryVariablesHash.Count > 0)
            {
                var progressOccured = false;
                // Iterates over a copy because entries are removed from the dictionary inside the
                // loop.
                var arrayOfRemainingUnsequencedVariables = NecessaryVariablesHash.Values.ToArray();

                foreach (var necessaryVar in arrayOfRemainingUnsequencedVariables)
                {
                    if (!necessaryVar.HashedCauses.IsSubsetOf(InitializedVariablesNames))
                        continue;

                    InitializedVariablesNames.Add(necessaryVar.KeyName);
                    NecessaryVariablesHash.Remove(necessaryVar.KeyName);

                    progressOccured = true;

                    if (necessaryVar.MyVariable.TargetTreeNodeType == ModelTreeNodeType.StockVariable ||
                        necessaryVar.MyVariable.IsRuntimeConstant)
                    {
                        necessaryVar.MyVariable.CodeOptimizationState = CodeOptimizationStatus.Initialized;
                    }
                }

                // When a pass frees nothing, entries that came in through a reference are taken as
                // satisfied to break the stall. If none of them has a reference name, the
                // remaining dependencies cannot be ordered and the method returns false.
                if (!progressOccured)
                {
                    foreach (var necessaryVar in arrayOfRemainingUnsequencedVariables)
                    {
                        if (!string.IsNullOrEmpty(necessaryVar.ReferenceName))
                        {
                            InitializedVariablesNames.Add(necessaryVar.KeyName);
                            NecessaryVariablesHash.Remove(necessaryVar.KeyName);
                            progressOccured = true;
                        }
                    }

                    if (!progressOccured)
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Adds the initial causes of the variable to the work map, keyed by each cause's
        /// FullVariablePath. Inflow, outflow and table-function causes, and causes already known,
        /// are skipped. Built-ins, and causes that have no causes themselves, go straight into
        /// includeSet; the latter are also marked Initialized when they are stocks or runtime
        /// constants. Each map entry is added before recursing, which stops the recursion on cyclic
        /// causes. Causes reached through a reference are not followed further.
        /// </summary>
        public void AddCausesToDictionary(
            Dictionary<string, InitializationVariable> workDictionary,
            HashSet<string> includeSet, Variable variable, string refprefix)
        {
            foreach (Cause cause in variable.InitialCauses)
            {
                Variable Variableforcause = cause.MyVariable;
                if (Variableforcause != null)
                {
                    var txt = cause.FullVariablePath();

                    if (cause.Causal_type != CausalType.InFlow &&
                        cause.Causal_type != CausalType.OutFlow &&
                        Variableforcause.TargetTreeNodeType !=
                        ModelTreeNodeType.TableFunctionVariable &&
                        !includeSet.Contains(txt) && !workDictionary.ContainsKey(txt))
                    {

                        if (Variableforcause.IsBuiltIn)
                        {
                            includeSet.Add(txt);
                        }
                        else
                        {
                            var initVar = new InitializationVariable(txt,
                                cause.ReferenceName, Variableforcause);

                            if (initVar.HashedCauses.Count < 1)
                            {
                                includeSet.Add(txt);

                                if (Variableforcause.TargetTreeNodeType == ModelTreeNodeType.StockVariable ||
                                    Variableforcause.IsRuntimeConstant)
                                {
                                    Variableforcause.CodeOptimizationState =
                                        CodeOptimizationStatus.Initialized;
                                }
                            }
                            else
                            {
                                workDictionary.Add(txt, initVar);
                                if (string.IsNullOrEmpty(cause.ReferenceName))
                                    AddCausesToDictionary(workDictionary, includeSet, Variableforcause, string.Empty);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Grades how a variable's value can change. The grade starts at NoInputs and only ever
        /// moves to StocksOrRandom or Unsafe, with Unsafe final; a NoInputs result becomes Constant
        /// at the end. A dynamic function or macro variable sets StocksOrRandom from the start. For
        /// example, causes from a stock and from a non-built-in auxiliary that is not a runtime
        /// constant give StocksOrRandom, then Unsafe. CausalReferenceState and UnsafeReferences are
        /// rebuilt as side effects.
        /// </summary>
        public SafeCalculation SafetyCheck(Variable variable)
        {
            SafeCalculation safeReturn = SafeCalculation.NoInputs;

            if (variable.ContainsDynamicFunction || variable.ContainsMacroVariable)
            {
                safeReturn= SafeCalculation.StocksOrRandom;
            }

            // Reset before the cause loop so that states from an earlier check do not carry over.
            variable.CausalReferenceState = CausalReferencesStatus.None;
            variable.UnsafeReferences = new HashSet<VReference>();

            // Only the causes of the primary equation are graded.
            foreach (Cause causeFromDrop in variable.PrimaryEquationCauses)
            {
                Variable variableFromDrop = causeFromDrop.MyVariable;

                if (variableFromDrop != null)
                {
                    // Once a cause has made the variable Unsafe it stays Unsafe; reference state
                    // below is still computed for every cause.
                    if (safeReturn != SafeCalculation.Unsafe)
                    {
                        switch (variableFromDrop.TargetTreeNodeType)
                        {
                            case ModelTreeNodeType.TableFunctionVariable:
                                //Table VALUES are safe
                                break;
                            case ModelTreeNodeType.StockVariable:
                                safeReturn = SafeCalculation.StocksOrRandom;
                                break;

                            case ModelTreeNodeType.VElementVariable:
                            case ModelTreeNodeType.FlowVariable:
                                if (variableFromDrop.IsRuntimeConstant)
                                {
                                    // A runtime constant adds nothing when it lives in the same
                                    // capsule or in a singular capsule. From any other capsule it
                                    // raises the grade to StocksOrRandom.
                                    if (variableFromDrop.Parent != variable.Parent &&
                                        !(variableFromDrop.Parent is Capsule pc &&
                                        pc.IsSingularCapsule))
                                    {
                                        safeReturn = SafeCalculation.StocksOrRandom;
                                    }
                                    break;
                                }
                                // A non-built-in auxiliary or flow that is not a runtime constant
                                // makes the variable Unsafe. Among built-ins, only Time and Count
                                // raise the grade; other built-ins leave it unchanged.
                                if (!variableFromDrop.IsBuiltIn)
                                {
                                    safeReturn = SafeCalculation.Unsafe;
                                }
                                else if (variableFromDrop.Name == "Time" || variableFromDrop.Name == "Count")
                                {
                                    safeReturn = SafeCalculation.StocksOrRandom;
                                }
                                break;
                            case ModelTreeNodeType.AggregateVariable:
                                // An aggregate whose target is a stock is graded like a stock. Any
                                // other aggregate, including one with no target, is Unsafe.
                                if (variableFromDrop is AggregateVariable aggregateFromDrop &&
                                    aggregateFromDrop.TargetVariable?.TargetTreeNodeType == ModelTreeNodeType.StockVariable)
                                {
                                    safeReturn = SafeCalculation.StocksOrRandom;
                                }
                                else
                                {
                                    safeReturn = SafeCalculation.Unsafe;
                                }
                                break;
                            case ModelTreeNodeType.DataVariable:
                                safeReturn = SafeCalculation.StocksOrRandom;
                                break;
                        }
                    }



                    if (!string.IsNullOrEmpty(causeFromDrop.ReferenceName))
                    {
                        // Safe is set only while no earlier cause has set a state, so a later
                        // safe reference does not hide an Unsafe one.
                        if (variable.CausalReferenceState == CausalReferencesStatus.None)
                        {
                            variable.CausalReferenceState = CausalReferencesStatus.Safe;
                        }

                        // CapsuleByTag must find the owner, because its result is used without a
                        // null check. A cause owned by a capsule that is not singular makes the
                        // reference state Unsafe. The reference is also recorded in
                        // UnsafeReferences when this capsule has one by that name.
                        var cop = MyModel.CapsuleByTag(causeFromDrop.CauseOwnerTag);
                        if (!cop.IsSingularCapsule)
                        {
                            variable.CausalReferenceState = CausalReferencesStatus.Unsafe;
                            VReference column = GetReference(causeFromDrop.ReferenceName);
                            if (column != null)
                            {
                                variable.UnsafeReferences.Add(column);
                            }
                        }
                    }
                }
                else if (!string.IsNullOrEmpty(causeFromDrop.ReferenceName))
                {
                    // An unbound cause with a reference name makes the state Unsafe only when its
                    // owner is neither singular nor a VCollection. Unbound causes never change the
                    // returned grade.
                    var cop = MyModel.CapsuleByTag(causeFromDrop.CauseOwnerTag);
                    if (!cop.IsSingularCapsule && !(cop is VCollection))
                    {
                        variable.CausalReferenceState = CausalReferencesStatus.Unsafe;
                        VReference column = GetReference(causeFromDrop.ReferenceName);
                        if (column != null)
                        {
                            variable.UnsafeReferences.Add(column);
                        }
                    }
                }
            }

            if (safeReturn == SafeCalculation.NoInputs)
            {
                safeReturn = SafeCalculation.Constant;
            }
            return safeReturn;
        }

        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, any stock counts, while a runtime constant
        /// counts only when it is not built in.
        /// </summary>
        public bool HasInitializedVariables()
        {
            foreach (var var in AllVariables)
            {
                if (var.TargetTreeNodeType == ModelTreeNodeType.StockVariable ||
                    var.IsRuntimeConstant && !var.IsBuiltIn)
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// True while any dynamic variable still has CodeOptimizationStatus.None, meaning the group
        /// passes have not placed everything yet.
        /// </summary>
        public bool HasUnsequencedVariables()
        {
            foreach (var v in AllDynamicVariables)
            {
                if (v.CodeOptimizationState == CodeOptimizationStatus.None)
                {
                    return true;
                }
            }

            return false;
        }

        #region assessment of step state

        public bool ASSESS_Clean { get; set; }
        public HashSet<Capsule> ASSESS_ReferencesUsed { get; set; }

        public int ASSESS_CleanCount { get; set; }

        /// <summary>
        /// A dry run of one sequencing pass, which sequences nothing and changes no variable state.
        /// For each necessary dynamic variable still in None, it checks whether every dependency is
        /// already placed. Ready variables are counted in ASSESS_CleanCount, and ASSESS_Clean is
        /// cleared if any variable is blocked. For example, three unplaced variables, two ready and
        /// one waiting on another unplaced variable, give a count of 2 and Clean false.
        /// </summary>
        public void AssessDynamicCapsule()
        {
            ASSESS_Clean = true;
            ASSESS_CleanCount = 0;
            ASSESS_ReferencesUsed = new HashSet<Capsule>();
            foreach (var v in AllDynamicVariables)
            {

                if (v.IsNecessary)
                {
                    if (v.CodeOptimizationState != CodeOptimizationStatus.None)
                        continue;
                    switch (v.TargetTreeNodeType)
                    {
                        // Attribute and table-function entries are skipped without being counted.
                        case ModelTreeNodeType.Attribute:
                            continue;
                        case ModelTreeNodeType.TableFunctionVariable:
                            continue;
                        case ModelTreeNodeType.AggregateVariable:
                            // An aggregate is ready once its target is placed, is a runtime
                            // constant, or is a stock. An aggregate with no target blocks.
                            var avar = (v as AggregateVariable)?.TargetVariable;
                            if (avar == null || (avar.CodeOptimizationState == CodeOptimizationStatus.None 
                                                 && !avar.IsRuntimeConstant
                                                 && avar.TargetTreeNodeType != ModelTreeNodeType.StockVariable))
                            {
                                ASSESS_Clean = false;
                            }
                            else
                            {
                                ASSESS_CleanCount++;
                            }
                            
                            continue;
                    }
                    var isClean = true;
                    foreach (Cause cause in v.SequenceCauses)
                    {
                        var dependency = cause.MyVariable;


                        // A dependency blocks only when it is not a stock, not a runtime constant,
                        // and still unplaced. Every cause is checked, so ASSESS_Clean takes all
                        // blockers into account.
                        if (dependency != null && dependency.TargetTreeNodeType != ModelTreeNodeType.StockVariable && 
                            !dependency.IsRuntimeConstant && dependency.CodeOptimizationState == CodeOptimizationStatus.None)
                        {
                            isClean = false;
                            ASSESS_Clean = false;
                        }
                    }
                    if (isClean)
                    {
                        ASSESS_CleanCount++;
                    }
                }
            }

            // With nothing ready, the capsule is never reported clean, even when nothing is
            // blocked.
            if (ASSESS_CleanCount < 1)
            {
                ASSESS_Clean = false;
            }
        }
        #endregion
        /// <summary>
        /// Fills one calculation group by repeated passes over AllDynamicVariables. Each necessary
        /// variable still in None whose dependencies are all placed is added and marked Safe at
        /// once, so later variables in the same pass can build on it. Passes repeat until one adds
        /// nothing. IsFinal is set when that last pass found no blocked variable; otherwise another
        /// group is needed. AggregateVariables is only appended to here.
        /// </summary>
        public void PrepareCapsuleSequenceGroup(CapsuleSequenceGroup capsuleSequenceGroup)
        {
            // Replaced rather than cleared, so a group object can be filled again.
            capsuleSequenceGroup.SequencedVariables = new List<Variable>();
            bool gotOneFlag = true;
            bool tailCleanFlag = true;

            while (gotOneFlag)
            {
                gotOneFlag = false;
                // Reset on every pass, so after the loop it describes only the last pass, the one
                // that added nothing.
                tailCleanFlag = true;

                foreach (Variable v in AllDynamicVariables)
                {
                    if (v.IsNecessary)
                    {
                        if (v.CodeOptimizationState == CodeOptimizationStatus.None)
                        {
                            bool discoveryFlag = true;
                            switch (v.TargetTreeNodeType)
                            {
                                case ModelTreeNodeType.AggregateVariable:
                                    var avar = (v as AggregateVariable)?.TargetVariable;
                                    if (avar == null || (avar.CodeOptimizationState == CodeOptimizationStatus.None 
                                                         && !avar.IsRuntimeConstant
                                                         && avar.TargetTreeNodeType != ModelTreeNodeType.StockVariable))
                                    {
                                        tailCleanFlag = false;
                                        discoveryFlag = false;
                                    }
                                    else
                                    {
                                        var aggregateVariable = v as AggregateVariable;
                                        var function = aggregateVariable.AggregateFunction;
                                        // Sum, Max, Min and Average aggregates go to the group's
                                        // AggregateVariables list instead of the ordinary
                                        // sequence. In either case the aggregate is marked placed.
                                        if(function == "Sum" ||
                                           function == "Max" ||
                                           function == "Min" ||
                                           function == "Average")
                                            capsuleSequenceGroup.AggregateVariables.Add(aggregateVariable);
                                        else
                                            capsuleSequenceGroup.SequencedVariables.Add(v);

                                        v.CodeOptimizationState = CodeOptimizationStatus.Safe;                                       
                                        gotOneFlag = true;
                                        discoveryFlag = false;
                                    }
                                    break;
                                // A table-function variable that reaches this list is marked
                                // TableFunction and is never added to the group.
                                case ModelTreeNodeType.TableFunctionVariable:
                                    v.CodeOptimizationState = CodeOptimizationStatus.TableFunction;
                                    discoveryFlag = false;
                                    break;
                                default:

                                    foreach (Cause cause in v.SequenceCauses)
                                    {
                                        Variable variableForCause = cause.MyVariable;
                                        // A cause not bound to a variable falls back to a lookup
                                        // by name in this capsule.
                                        if (variableForCause == null)
                                        {
                                            variableForCause = GetVariable(cause.VariableName);
                                        }

                                        // Stocks, runtime constants and trigger variables never
                                        // block, so only ordinary dependencies are examined.
                                        if (variableForCause != null && variableForCause.TargetTreeNodeType !=
                                            ModelTreeNodeType.StockVariable && 
                                            !variableForCause.IsRuntimeConstant && 
                                            !variableForCause.IsTriggerVariable)
                                        {
                                            //Dependency on other variables must first of all check to see if it is in the list of those sequenced from this iteration
                                            if (!string.IsNullOrEmpty(cause.ReferenceName) && 
                                                variableForCause.Parent.Name == v.Parent.Name)
                                            {
                                                // A dependency reached through a reference, whose
                                                // parent has the same name as this variable's
                                                // parent, must not share a group with this variable.
                                                // If it was placed in this group, the variable waits
                                                // for a later group, even though the dependency is
                                                // no longer in None.
                                                foreach (var seqVar in capsuleSequenceGroup.SequencedVariables)
                                                {
                                                    if (seqVar == variableForCause)
                                                    {
                                                        tailCleanFlag = false;
                                                        discoveryFlag = false;
                                                        break;
                                                    }
                                                }
                                            }

                                            // An unplaced dependency blocks the variable for this
                                            // pass, and the break skips its remaining causes.
                                            if (variableForCause.CodeOptimizationState ==
                                                CodeOptimizationStatus.None)
                                            {
                                                tailCleanFlag = false;
                                                discoveryFlag = false;
                                                break;
                                            }
                                        }
                                    }
                                    break;
                            }
                            if (discoveryFlag)
                            {
                                capsuleSequenceGroup.SequencedVariables.Add(v);
                                v.CodeOptimizationState = CodeOptimizationStatus.Safe;
                                gotOneFlag = true;
                            }
                        }
                    }
                }
            }

            if (tailCleanFlag)
            {
                capsuleSequenceGroup.IsFinal = true;
            }


        }

        /// <summary>
        /// The last resort after the ordinary groups. Every necessary dynamic variable still in
        /// None goes into this group, is flagged for on-demand calculation, and is added to
        /// OnDemandVariables, while keeping its None state. When the model checker asks for it, a
        /// warning names the still-unplaced causes that are not stocks or constants, each followed
        /// by a comma and a space.
        /// </summary>
        public void PrepareCapsuleFinalSequenceGroup(CapsuleSequenceGroup capsuleSequenceGroup, Model model)
        {
            capsuleSequenceGroup.SequencedVariables = new List<Variable>();

            foreach (Variable v in AllDynamicVariables)
            {
                if (v.IsNecessary)
                {
                    if (v.CodeOptimizationState == CodeOptimizationStatus.None)
                    {
                        capsuleSequenceGroup.SequencedVariables.Add(v);

                        v.IsOnDemandCalculation = true;
                        OnDemandVariables.Add(v);

                        var s = "";
                        foreach (Cause cause in v.AllCauses)
                        {
                            Variable variableForCause = cause.MyVariable;
                            if (variableForCause != null && variableForCause.CodeOptimizationState == CodeOptimizationStatus.None
                                && variableForCause.TargetTreeNodeType != ModelTreeNodeType.StockVariable && !variableForCause.IsRuntimeConstant)
                                s = s + cause.MyVariable.FullTypedName + ", ";
                        }

                        if (model.MyModelChecker.WarnForSequenceCircularity)
                            model.ErrorKeeper.Add(new VModelDefinitionError(VErrorStatus.Warning,
                                "Potential Circularity with " + v.Name + " BECAUSE of:  " + s, v, VModelDefinitionError.Kind.Unspecified));

                    }
                }
            }
        }

        #region sequence variables in start of period groups

        /// <summary>
        /// Orders StartOfPeriodVariableList for start-of-period code the same way, using
        /// StartOfPeriodStatus in place of CodeOptimizationStatus. SequencedVariables is not reset,
        /// so the caller must pass in an empty list. Passes stop when one adds nothing or blocks
        /// nothing, and IsFinal is set when the last pass blocked nothing.
        /// </summary>
        public void PrepareStartOfPeriodSequenceGroup(CapsuleSequenceGroup capsuleSequenceGroup)
        {
            bool gotOneFlag = true;
            bool tailCleanFlag = true;
            bool tailDirtyFlag = true;

            // On bools, & evaluates both operands but gives the same result as &&.
            while (gotOneFlag & tailDirtyFlag)
            {
                gotOneFlag = false;
                tailDirtyFlag = false;
                tailCleanFlag = true;

                foreach (Variable v in StartOfPeriodVariableList)
                {
                    if (v.StartOfPeriodStatus != CodeOptimizationStatus.Safe)
                    {
                        bool discoveryFlag = true;

                        foreach (Cause cause in v.AllCauses)
                        {
                            Variable variableForCause = cause.MyVariable;
                            if (variableForCause != null && variableForCause.StartOfPeriodStatus != CodeOptimizationStatus.Safe)
                            {
                                // This switch changes the dependency, not the variable. A
                                // dependency in None or Initialized is simply promoted to Safe,
                                // and so is a built-in, stock or runtime constant with any other
                                // status. A dependency with another status, such as Data,
                                // TableFunction or Count, that is none of those blocks the
                                // variable. The Safe case cannot occur, because Safe dependencies
                                // are filtered out above.
                                switch (variableForCause.StartOfPeriodStatus)
                                {
                                    case CodeOptimizationStatus.None:
                                    case CodeOptimizationStatus.Initialized:
                                    case CodeOptimizationStatus.Safe:
                                        variableForCause.StartOfPeriodStatus = CodeOptimizationStatus.Safe;
                                        break;
                                    default:
                                        if (variableForCause.IsBuiltIn || variableForCause.TargetTreeNodeType == ModelTreeNodeType.StockVariable || 
                                            variableForCause.IsRuntimeConstant)
                                        {
                                            variableForCause.StartOfPeriodStatus = CodeOptimizationStatus.Safe;
                                        }
                                        else
                                        {
                                            tailCleanFlag = false;
                                            tailDirtyFlag = true;
                                            discoveryFlag = false;
                                        }
                                        break;
                                }

                            }
                        }

                        // A variable whose dependencies were all already Safe, or just promoted,
                        // joins the group in this pass.
                        if (discoveryFlag)
                        {
                            capsuleSequenceGroup.SequencedVariables.Add(v);
                            v.StartOfPeriodStatus = CodeOptimizationStatus.Safe;
                            gotOneFlag = true;
                        }
                    }
                }
            }

            if (tailCleanFlag)
            {
                capsuleSequenceGroup.IsFinal = true;
            }
        }

        /// <summary>
        /// Walks the set StartOfPeriodVariables, not the list used above. Necessary stocks and
        /// table functions that are not yet Safe are simply marked Safe. Any other necessary
        /// variable still left goes into the group with an Error naming its unplaced causes that
        /// are neither stocks nor runtime constants.
        /// </summary>
        public void PrepareStartOfPeriodFinalSequenceGroup(
            CapsuleSequenceGroup capsuleSequenceGroup, Model model)
        {
            capsuleSequenceGroup.SequencedVariables = new List<Variable>();
            foreach (Variable v in StartOfPeriodVariables)
            {
                if (v.IsNecessary)
                {
                    if (v.StartOfPeriodStatus != CodeOptimizationStatus.Safe)
                    {
                        if (v.TargetTreeNodeType == ModelTreeNodeType.StockVariable ||
                            v.TargetTreeNodeType == ModelTreeNodeType.TableFunctionVariable)
                        {
                            v.StartOfPeriodStatus = CodeOptimizationStatus.Safe;

                        }
                        else
                        {
                            capsuleSequenceGroup.SequencedVariables.Add(v);
                            var s = "";
                            foreach (Cause cause in v.AllCauses)
                            {
                                Variable variableForCause = cause.MyVariable;
                                if (variableForCause != null && variableForCause.StartOfPeriodStatus !=
                                    CodeOptimizationStatus.Safe 
                                    && variableForCause.TargetTreeNodeType != ModelTreeNodeType.StockVariable 
                                    && !variableForCause.IsRuntimeConstant)
                                    s = s + cause.MyVariable.FullTypedName + ", ";
                            }
                            model.ErrorKeeper.Add(new VModelDefinitionError(VErrorStatus.Error,
                                "Start of period problem with " + v.Name + " BECAUSE of:  " + s, v, VModelDefinitionError.Kind.Unspecified));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilt from scratch on each call, from AllDynamicVariables in list order.
        /// </summary>
        public void BuildUnsafeList()
        {
            UnSafeList = new List<Variable>();

            foreach (Variable v in AllDynamicVariables)
            {
                if (v.CodeOptimizationState == CodeOptimizationStatus.None)
                {
                    UnSafeList.Add(v);
                }
            }
        }

        public List<string> FlowUpdateList { get; set; }
        /// <summary>
        /// Generates C# statements that integrate stocks. Each necessary flow subtracts
        /// name_CURRENT from its necessary source stock and adds it to its necessary target stock,
        /// keyed by the compilable stock text. For example, take a stock whose compilable name is
        /// Level, with flows Fill (in) and Drain (out), Fill enumerated first. This produces
        /// Level_CURRENT +=  ((+Fill_CURRENT-Drain_CURRENT) * IntegrationFactor);
        /// </summary>
        public void BuildFlowUpdateList()
        {
            var mapping = new Dictionary<string, string>();

            FlowUpdateList = new List<string>();

            foreach (FlowVariable flow in AllFlowVariables)
            {
                if (!flow.IsNecessary)
                    continue;

                // FromStockVariable is dereferenced whenever CompilableFromStock is non-empty, so
                // the two must be set together. The same holds for ToStockVariable and
                // CompilableToStock.
                if (!string.IsNullOrEmpty(flow.CompilableFromStock) && flow.FromStockVariable.IsNecessary)
                {
                    if (mapping.TryGetValue(flow.CompilableFromStock, out var cumulations))
                    {
                        mapping[flow.CompilableFromStock] = cumulations + "-" + flow.RuntimeName + "_CURRENT";
                    }
                    else
                    {
                        mapping.Add(flow.CompilableFromStock, "-" + flow.RuntimeName + "_CURRENT");
                    }

                }
                if (!String.IsNullOrEmpty(flow.CompilableToStock) && flow.ToStockVariable.IsNecessary)
                {
                    if (mapping.TryGetValue(flow.CompilableToStock, out var cumulations))
                    {
                        mapping[flow.CompilableToStock] = cumulations + "+" + flow.RuntimeName + "_CURRENT";
                    }
                    else
                    {
                        mapping.Add(flow.CompilableToStock, "+" + flow.RuntimeName + "_CURRENT");
                    }
                }
            }

            foreach (var stockName in mapping.Keys)
            {
                // A dot after the first character marks a stock reached through a reference. Then
                // .referredtoentity becomes _REF, every " ?? Double.NaN)" is removed, one leading
                // +, - or ( is dropped, and the text before the last dot becomes a null guard. For
                // example, R.referredtoentity.Level gives if (R_REF!= null)R_REF.Level_CURRENT +=
                // followed by the same flow sum.
                var indx = stockName.IndexOf(".");
                if (indx > 0)
                {
                    var referencename = stockName.Replace(".referredtoentity", "_REF");
                    var nameonly = referencename.Replace(" ?? Double.NaN)","");

                    if (nameonly[0]=='+'||nameonly[0]=='-'||nameonly[0]=='(')
                    {
                        referencename = nameonly.Substring(1);
                    }
                    else
                    {
                        referencename = nameonly;
                    }

                    indx = referencename.LastIndexOf(".");
                    var reference = referencename.Substring(0, indx);
                    FlowUpdateList.Add("if (" + reference + "!= null)" + referencename + "_CURRENT +=  ((" + mapping[stockName] + ") * IntegrationFactor);");
                }
                else
                {
                    // A plain stock name is updated directly, without a null guard.
                    FlowUpdateList.Add(stockName + "_CURRENT +=  ((" + mapping[stockName] + ") * IntegrationFactor);");
                }
            }
        }

        #endregion

        #region Initializiation Sequencing

        public bool CapsuleHasInitializationVariables { get; set; } = false;

        /// <summary>
        /// Rebuilds every variable's initial causes and clears its initialization flags, so the
        /// initialization passes that follow start from a blank state.
        /// </summary>
        public void ResetInitializationFlags(Model model)
        {
            foreach(var v in AllVariables)
            {
                v.SetupInitialCauses();

                v.IsInitialized = false;
                v.IsInitializedOnDemand = false;

                v.IsUsedInInitialEquations = false;
            }

            CapsuleHasInitializationVariables = false;
        }

        /// <summary>
        /// Gives every variable, skipped or not, a VariableIndex in key order; three variables get
        /// 0, 1 and 2. It then seeds VariablesRequiringInitializaton with stocks and runtime
        /// constants, and through AddVariableToRequiredHash with their causes. Locally initialized
        /// and count variables are left out. In this class IsLocallyInitialized is set by
        /// PrepareLocalInitializationGroup, so that method has to run first for the skip to take
        /// effect.
        /// </summary>
        public void PrepareForInitialization(Model model)
        {
            this.InitialCalculationGroups = new List<CapsuleSequenceGroup>();
            this.ConstantInitializationGroups = new List<CapsuleSequenceGroup>();

            int varindex = 0;

            foreach (Variable variable in AllVariables)
            {
                variable.VariableIndex = varindex++;

                if (variable.IsLocallyInitialized) continue;
                if (variable.IsCountVariable) continue;

                // A failure for one variable is swallowed, so the remaining variables are still
                // seeded.
                try
                {
                    if (variable.TargetTreeNodeType == ModelTreeNodeType.StockVariable)
                    {
                        AddVariableToRequiredHash(variable, model);
                    }
                    else if (variable.IsRuntimeConstant)
                    {
                        AddVariableToRequiredHash(variable, model);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Rebuilds InitializationCausesHashSet from freshly set-up initial causes. A bound cause
        /// whose variable still needs initializing is marked unsatisfied, and its variable joins a
        /// required set. That set belongs to the owner capsule when the cause comes through a
        /// reference or this variable is an aggregate; otherwise it is this capsule's. Other bound
        /// causes are marked satisfied: flow links, table functions, built-ins, data or locally
        /// initialized variables. Unbound causes keep their flags.
        /// </summary>
        public void AddCausesToRequiredHash(Variable variable, Model model)
        {
            variable.InitializationCausesHashSet = new HashSet<string>();

            variable.SetupInitialCauses();
            foreach (Cause cause in variable.InitialCauses)
            {
                try
                {
                    var causeOfVariableFromDrop = cause.MyVariable;

                    if (causeOfVariableFromDrop != null)
                    {
                        if (cause.Causal_type != CausalType.InFlow &&
                            cause.Causal_type != CausalType.OutFlow &&
                            causeOfVariableFromDrop.TargetTreeNodeType !=
                            ModelTreeNodeType.TableFunctionVariable &&
                            !causeOfVariableFromDrop.IsBuiltIn &&
                            !(causeOfVariableFromDrop.IsDataVariable) &&
                            !causeOfVariableFromDrop.IsLocallyInitialized)
                        {
                            cause.IsSatisfiedInitial = false;
                            cause.IsSatisfiedInitialOnDemand = false;

                            if (!string.IsNullOrEmpty(cause.ReferenceName) ||
                                variable.TargetTreeNodeType == ModelTreeNodeType.AggregateVariable)
                            {
                                // The owner capsule records the dependency in its own set and is
                                // flagged as having initialization work, so its own passes pick
                                // the dependency up.
                                Capsule call = model.CapsuleByTag(cause.CauseOwnerTag);
                                if (call != null)
                                {
                                    call.AddVariableToRequiredHash(causeOfVariableFromDrop, model);

                                    call.CapsuleHasInitializationVariables = true;
                                }
                            }
                            else if (!VariablesRequiringInitializaton.Contains(causeOfVariableFromDrop))
                            {
                                AddVariableToRequiredHash(causeOfVariableFromDrop, model);
                            }


                            variable.InitializationCausesHashSet.Add(causeOfVariableFromDrop.FullTypedName);
                        }

                        else
                        {
                            cause.IsSatisfiedInitial = true;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }

        }

        /// <summary>
        /// Adds one variable and, recursively, its causes. Null, parentless, data, count, locally
        /// initialized and unnecessary variables are ignored. A variable whose parent's Name
        /// differs from this capsule's Name is not stored here, but its causes are still walked.
        /// The Contains test stops the recursion for variables already stored. Every exception is
        /// swallowed, including the one a null set would raise.
        /// </summary>
        public void AddVariableToRequiredHash(Variable variable, Model model)
        {
            try
            {
                if (variable == null || variable.Parent == null ||
                variable.IsDataVariable ||
                variable.IsCountVariable ||
                variable.IsLocallyInitialized) return;

                if (!VariablesRequiringInitializaton.Contains(variable) && variable.IsNecessary)
                {
                    if (variable.Parent.Name == this.Name)
                        VariablesRequiringInitializaton.Add(variable);

                    AddCausesToRequiredHash(variable, model);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Fills one initialization group through repeated passes over
        /// VariablesRequiringInitializaton. Each variable whose initial causes are all satisfied is
        /// added, marked IsInitialized and IsUsedInInitialEquations, and the set is replaced by the
        /// variables still waiting. A cause counts as satisfied when it is unbound, already
        /// satisfied, a flow link, or its variable is initialized. Built-in or data dependencies
        /// never hold a variable back. The loop ends when a pass adds nothing or the set empties,
        /// and only an empty set makes the group final.
        /// </summary>
        public void PrepareInitializatonSequenceGroup(
            CapsuleSequenceGroup capsuleSequenceGroup, HashSet<string> initializedVariables)
        {
            capsuleSequenceGroup.SequencedVariables = new List<Variable>();
            var newHash = new HashSet<Variable>();
            var madeProgress = true;

            if(VariablesRequiringInitializaton.Any()) CapsuleHasInitializationVariables = true;


            while (madeProgress)
            {
                madeProgress = false;
                newHash = new HashSet<Variable>();


                foreach (var variable in VariablesRequiringInitializaton)
                {
                    var satisfied = true;

                    // InitialCauses is built here when no earlier step has set it up.
                    if (variable.InitialCauses == null)
                    {
                        variable.SetupInitialCauses();
                    }
                    foreach (var cause in variable.InitialCauses)
                    {
                        var depvar = cause.MyVariable;
                        if (depvar == null)
                        {
                            cause.IsSatisfiedInitial = true;
                        }

                        if (!cause.IsSatisfiedInitial)
                        {
                            // IsInitialized is set as soon as a variable is added, so a variable
                            // met later in the same pass can already rely on it. HashSet order is
                            // unspecified, so how many variables land in one pass can vary, but a
                            // variable's dependencies are still placed first.
                            if ((depvar?.IsInitialized == true) ||
                                cause.Causal_type == CausalType.InFlow ||
                                cause.Causal_type == CausalType.OutFlow
                                )
                            {
                                cause.IsSatisfiedInitial = true;
                            }
                            else if (depvar == null || !(depvar.IsBuiltIn || depvar.IsDataVariable))
                            {
                                satisfied = false;
                            }
                        }
                    }
                    if (satisfied)
                    {
                        capsuleSequenceGroup.SequencedVariables.Add(variable);
                        variable.IsInitialized = true;
                        variable.IsUsedInInitialEquations = true;
                        madeProgress = true;
                    }
                    else
                    {
                        newHash.Add(variable);
                    }
                }

                // In both branches the set shrinks to the unplaced variables. When nothing moved,
                // those variables stay for the next group or for the on-demand and final methods.
                if (madeProgress)
                {
                    VariablesRequiringInitializaton = newHash;
                    if (newHash.Count < 1)
                    {
                        capsuleSequenceGroup.IsFinal = true;
                        break;
                    }
                }
                else
                {
                    VariablesRequiringInitializaton = newHash;
                    if (newHash.Count < 1)
                    {
                        capsuleSequenceGroup.IsFinal = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Collects variables with fixed initial values. These are stocks with no Information
        /// cause, and element or flow variables with no causes at all and no macro or dynamic
        /// content. The return value becomes true only when an element or flow variable was added,
        /// so a group holding only stocks returns false. SequencedVariables is appended to, not
        /// reset.
        /// </summary>
        public bool PrepareConstantsInitializationGroup(CapsuleSequenceGroup sequenceGroup)
        {
            var hashMade = false;
            foreach (var var in AllVariables)
            {
                switch (var.TargetTreeNodeType)
                {
                    case ModelTreeNodeType.StockVariable:
                        bool hasAnyCauses = false;
                        foreach (Cause cause in var.AllCauses)
                        {
                            if (cause.Causal_type == CausalType.Information)
                            {
                                hasAnyCauses = true;
                                break;
                            }
                        }
                        if (hasAnyCauses)
                            break;

                        sequenceGroup.SequencedVariables.Add(var);
                        break;
                    case ModelTreeNodeType.VElementVariable:
                    case ModelTreeNodeType.FlowVariable:
                        if (var.ContainsMacroVariable ||
                            var.AllCauses.Any() ||
                            var.IsMacroVariable ||
                            var.ContainsDynamicFunction)
                        {
                            break;
                        }
                        sequenceGroup.SequencedVariables.Add(var);
                        hashMade = true;

                        break;
                }
            }

            return hashMade;
        }

        /// <summary>
        /// Builds the group of variables this capsule can initialize on its own, without remote
        /// data. The first sweep resets IsLocallyInitialized and UsesRemoteReferences, and marks
        /// count variables and non-constant random variables as remote. It takes stocks whose
        /// Information causes all point at non-count built-ins, and element or flow variables with
        /// no causes. The second loop adds variables whose causes are all local or built in, and
        /// spreads UsesRemoteReferences from referenced causes or remote dependencies.
        /// </summary>
        public CapsuleSequenceGroup PrepareLocalInitializationGroup()
        {
            var localInit = new CapsuleSequenceGroup("LOCALINITIALIZATION", 1, this);

            foreach (var var in AllVariables)
            {
                var.IsLocallyInitialized = false;
                var.UsesRemoteReferences = false;

                if (var.IsCountVariable)
                {
                    var.UsesRemoteReferences = true;
                    continue;
                }

                switch (var.TargetTreeNodeType)
                {
                    case ModelTreeNodeType.StockVariable:
                        {
                            var hasAnyCauses = false;

                            foreach (var cause in var.AllCauses)
                            {
                                if (cause.Causal_type != CausalType.Information) continue;

                                var variableForCause = cause.MyCausalElement as Variable;
                                // A cause whose element is not a Variable, or is a non-built-in or
                                // count variable, counts as a real input. Such a stock waits for
                                // the second loop.
                                if (variableForCause == null ||
                                    (!variableForCause.IsBuiltIn || variableForCause.IsCountVariable))
                                {
                                    hasAnyCauses = true;
                                    break;
                                }
                            }

                            if (hasAnyCauses) continue;

                            localInit.SequencedVariables.Add(var);
                            var.IsLocallyInitialized = true;
                        }
                        break;
                    case ModelTreeNodeType.VElementVariable:
                    case ModelTreeNodeType.FlowVariable:
                        if (var.IsCountVariable)
                        {
                            var.UsesRemoteReferences = true;
                            continue;
                        }
                        if (var.ContainsRandomFunction && !var.IsConstant)
                        {
                            var.UsesRemoteReferences = true;
                            continue;
                        }

                        if (var.ContainsMacroVariable ||
                            var.AllCauses.Any() ||
                            var.ContainsDynamicFunction ||
                            var.ContainsRandomFunction)
                        {
                            continue;
                        }
                        localInit.SequencedVariables.Add(var);
                        var.IsLocallyInitialized = true;

                        break;
                }
            }

            // Repeats while an element or flow variable was added, since each addition can unlock
            // others. For example, A, a plain constant with no causes, is made local in the first
            // sweep, and B = A * 2 is added in the first pass. C, which reads R.X through a
            // reference, is marked remote, and a variable using C that is checked after C becomes
            // remote too.
            bool keepLooking = true;
            while (keepLooking)
            {
                keepLooking = false;
                foreach (var var in AllVariables)
                {
                    // Variables already made local, variables using macros, and variables marked
                    // remote are skipped.
                    if (var.IsLocallyInitialized ||
                        var.ContainsMacroVariable ||
                        var.UsesRemoteReferences) continue;
                    switch (var.TargetTreeNodeType)
                    {
                        case ModelTreeNodeType.StockVariable:
                            {
                                bool goodToGo = true;

                                foreach (var cause in var.AllCauses)
                                {
                                    if (cause.Causal_type != CausalType.Information) continue;

                                    var variableForCause = cause.MyVariable;
                                    if (variableForCause != null)
                                    {
                                        if (variableForCause.IsBuiltIn && !variableForCause.IsCountVariable) continue;

                                        // A referenced cause or a remote dependency makes this
                                        // variable remote, which keeps it out of every later pass.
                                        if (variableForCause.UsesRemoteReferences ||
                                            !string.IsNullOrEmpty(cause.ReferenceName))
                                        {
                                            var.UsesRemoteReferences = true;
                                            goodToGo = false;
                                            break;
                                        }
                                        else if (variableForCause.IsLocallyInitialized) continue;

                                        // A local dependency that is not yet initialized blocks
                                        // only for now; a later pass may still add this variable.
                                        goodToGo = false;
                                        break;
                                    }

                                    // An unbound cause with a reference name also makes the stock
                                    // remote.
                                    if (!string.IsNullOrEmpty(cause.ReferenceName))
                                    {
                                        var.UsesRemoteReferences = true;
                                        goodToGo = false;
                                        break;
                                    }
                                }

                                if (!goodToGo) continue;

                                localInit.SequencedVariables.Add(var);
                                var.IsLocallyInitialized = true;
                            }
                            break;
                        case ModelTreeNodeType.VElementVariable:
                        case ModelTreeNodeType.FlowVariable:
                            {
                                bool goodToGo = true;

                                foreach (var cause in var.AllCauses)
                                {
                                    var variableForCause = cause.MyVariable;
                                    if (variableForCause != null)
                                    {
                                        if (variableForCause.IsBuiltIn && !variableForCause.IsCountVariable) continue;

                                        if (variableForCause.UsesRemoteReferences ||
                                        !string.IsNullOrEmpty(cause.ReferenceName))
                                        {
                                            var.UsesRemoteReferences = true;
                                            goodToGo = false;
                                            break;
                                        }
                                        else if (variableForCause.IsLocallyInitialized) continue;

                                        goodToGo = false;
                                        break;
                                    }

                                    if (!string.IsNullOrEmpty(cause.ReferenceName))
                                    {
                                        var.UsesRemoteReferences = true;
                                        goodToGo = false;
                                        break;
                                    }
                                }

                                if (!goodToGo) continue;

                                var.IsLocallyInitialized = true;
                                localInit.SequencedVariables.Add(var);

                                keepLooking = true;
                            }
                            break;
                    }
                }
            }

            return localInit;
        }

        /// <summary>
        /// For the variables still needing initialization, unbound causes are marked satisfied, and
        /// every unsatisfied cause with a reference name is marked satisfied on demand. Returns
        /// true whenever at least one such cause exists, even if an earlier call had already marked
        /// it.
        /// </summary>
        public bool MarkInternalReferences(HashSet<string> initializedVariables)
        {
            bool madeProgress = false;
            foreach (var variable in VariablesRequiringInitializaton)
            {
                if (variable.InitialCauses == null)
                {
                    variable.SetupInitialCauses();
                }
                foreach (var cause in variable.InitialCauses)
                {
                    if (cause.MyVariable == null)
                    {
                        cause.IsSatisfiedInitial = true;
                    }

                    if (!cause.IsSatisfiedInitial)
                    {
                        if (!string.IsNullOrEmpty(cause.ReferenceName))
                        {
                            cause.IsSatisfiedInitialOnDemand = true;
                            madeProgress = true;
                        }
                    }
                }
            }

            return madeProgress;
        }

        /// <summary>
        /// Grants on-demand initialization to pending variables, those neither initialized nor on
        /// demand. A variable qualifies when each cause is satisfied, satisfied on demand, or has a
        /// dependency already initialized on demand; that last case also marks the cause. The first
        /// blocking cause ends that variable's check and makes the result false. onDemandProgress
        /// reports whether any variable qualified, since a further call may then let more qualify.
        /// </summary>
        public bool CheckOnDemand(out bool onDemandProgress)
        {
            bool returnValue = true;
            onDemandProgress = false;
            foreach (var variable in VariablesRequiringInitializaton)
            {
                if (!variable.IsInitialized && !variable.IsInitializedOnDemand)
                {
                    if (variable.InitialCauses == null)
                    {
                        variable.SetupInitialCauses();
                    }
                    bool satisfied = true;
                    foreach (var cause in variable.InitialCauses)
                    {
                        // MyVariable is dereferenced here, so an unsatisfied cause must be bound.
                        // MarkInternalReferences and the group passes mark unbound causes
                        // satisfied beforehand.
                        if ((!cause.IsSatisfiedInitial) && (!cause.IsSatisfiedInitialOnDemand))
                        {
                            // An on-demand cause is marked satisfied, and the later causes of this
                            // variable are still checked.
                            if (cause.MyVariable.IsInitializedOnDemand)
                            {
                                cause.IsSatisfiedInitialOnDemand = true;
                                continue;
                            }
                            else
                            {
                                returnValue = false;
                                satisfied = false;
                                break;
                            }
                        }
                    }
                    if (satisfied)
                    {
                        variable.IsInitializedOnDemand = true;
                        onDemandProgress = true;
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Adds every variable that is still not initialized to a final group and reports it: a
        /// Warning if it was granted on-demand initialization, an Error otherwise.
        /// </summary>
        public void PrepareInitializationFinalSequenceGroup(CapsuleSequenceGroup capsuleSequenceGroup, Model model)
        {
            capsuleSequenceGroup.SequencedVariables = new List<Variable>();

            foreach (Variable variable in VariablesRequiringInitializaton)
            {
                if (!variable.IsInitialized)
                {
                    var s = "";
                    foreach (var cause in variable.InitialCauses)
                    {
                        // The message lists the FullTypedName of each unsatisfied initial cause,
                        // each followed by a comma and a space. Unbound causes must already have
                        // been marked satisfied by an earlier pass, because MyVariable is
                        // dereferenced here.
                        if (!cause.IsSatisfiedInitial)
                            s = s + cause.MyVariable.FullTypedName + ", ";
                    }

                    if (variable.IsInitializedOnDemand)
                    {
                        model.ErrorKeeper.Add(new VModelDefinitionError(VErrorStatus.Warning,
                            "INITIAL SEQUENCE on Demand Required " + variable.Name + " BECAUSE of:  " + s, variable, VModelDefinitionError.Kind.Unspecified));
                    }
                    else
                    {
                        model.ErrorKeeper.Add(new VModelDefinitionError(VErrorStatus.Error,
                            "INITIAL SEQUENCE problem with " + variable.Name + " BECAUSE of:  " + s, variable, VModelDefinitionError.Kind.Unspecified));
                    }

                    capsuleSequenceGroup.SequencedVariables.Add(variable);
                }
            }
        }

        #endregion

        #endregion
    }
}
