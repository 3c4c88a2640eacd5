using System;
using System.Linq;
using System.Collections.Generic;
using SynoLio;
using SynoLio.Naming;
using GarveRo.Parsing;
using GarveRo.Checking;

namespace GarveRo
	{
	/// <summary>
	/// Actions are Methods that are local to an Entity.
	/// ---think of the Entity as an object in an Object Oriented language.
	/// And all Attributes of the Entity are properties.
	/// --Actions have:  
	///  	--a Name
	///  	--an ActionType
	///  	--a reference to a collection for a List processing action
	///  	--a type to create for a Create action
	///  	--a number to create or a rule for how many to create or clone
	///  	--an entity reference to get for a GetByKey action
	///  	--a key to identify which entity to get from a collection or table
	///  	--a collection reference for a RemoveList action, and a [removal] expression
	///  	--an entity reference to remove for a Remove action
	///  		(it can affect collections or delete)
	///  	--an entity reference and a list to produce Lines or Objects
	///  	--triggers:  Messages or Conditions that are associated with the action
	/// </summary>
	public class VAction : Capsule, ICausalTreeNode
		{
		#region Private Fields

		private readonly AllocationConfig[] _allocationCfgs = { new AllocationConfig(), new AllocationConfig() };
		private string m_entityTypeToCreate, m_entityTypeForProcessList;
		public string refEntityTypeForProcessList;
		public string newEntityTypeForCreate; public Model MyModel;
		private CausesHash ActionCausesList;
        private int ixx;
		private HashSet<Variable> filterCauses = new HashSet<Variable>();
		private HashSet<Variable> _filterCauses = new HashSet<Variable>();
		private HashSet<Variable> _sortCauses = new HashSet<Variable>();
		private HashSet<Variable> _whileCauses = new HashSet<Variable>();
		private HashSet<Variable> _maxSelectCauses = new HashSet<Variable>();
		private HashSet<Variable> _allTheRest = new HashSet<Variable>();

        #endregion Private Fields

        #region Public Constructors


        public VAction(string name, CapsuleTag parentTag):base(name)
			{
			this.Name = name;
			ParentTag = parentTag;
			ActionInvokerList = new List<string>();
			ActionType = ActionTypes.Create; NumberToCreate = "1";
			EntityKeyAttributeValues = new SortedList<string, VExpressionText>();
			ActionCausesList = new CausesHash(null);
			}

		#endregion Public Constructors

		#region Public Properties

		/// <summary>
		/// Gets the tag for this VAction, based on the parent entity tag and Action Name
		/// </summary>
		public override CapsuleTag MyTag
			{
			get { return CapsuleTag.NewForAction( ParentTag, Name); }
			}

		/// <summary>
		/// Gets the tag of the parent entity
		/// </summary>
		public CapsuleTag ParentTag{
            get; internal set; }

		/// <summary>
		/// Gets or sets which type of action this is.
		/// </summary>
		public ActionTypes ActionType { get; set; }

		/// <summary>
		/// Gets or sets the reference to an entity type to use for this action
		/// </summary>
		public string EntityTypeToCreate
			{
			get { return m_entityTypeToCreate; }
			set { m_entityTypeToCreate = value;
                // A null type leaves the earlier derived "new…" name in place.
                if(value != null)
                  newEntityTypeForCreate = "new" + NamingService.RuntimeVarNameFromDesignTimeName(value);
				}
			}

		/// <summary>
		/// Get or set an entity reference for actions that use it
		/// </summary>
		public string EntityRefToDelete { get; set; }

		/// <summary>
		/// Get/set the "number to create" for Create actions
		/// </summary>
		public string NumberToCreate { get; set; }

		public CapsuleTag EntityTagToGet { get; set; }
		public SortedList<String, VExpressionText> EntityKeyAttributeValues { get; private set; }

		/// <summary>
		/// reference to the collection to select FROM to create a new list from
		/// </summary>
		public string CollectionRefToProcess { get; set; }

		public string CollectionFilter { get; set; }
		public string ProcessWhileCondition { get; set; }

		public string EntityTypeForProcessList
			{
			get { return m_entityTypeForProcessList; }
			set { m_entityTypeForProcessList = value;
                // A null type leaves the earlier derived "ref…" name in place.
                if(value != null)
                    refEntityTypeForProcessList = "ref" + NamingService.RuntimeVarNameFromDesignTimeName(value);
				}
			}
		public ActionSortTypes SortOrder { get; set; }
		public string SortBy { get; set; }
		public string MaximumToSelect { get; set; }
		public VExpressionText MarketPrice { get; set; }

		public int AllocationConfigCount { get { return _allocationCfgs.Length; } }
		/// <summary>
		/// A List of CompilableCause for the SortBy statement (which is mutable and
		///  will be adjusted to make a compilable statement)
		/// </summary>
		public List<string> CompilableSortByCauses { get; set; }

		/// <summary>
		/// A List of CompilableCause for the MaximumToSelect statement (which is mutable and
		///  will be adjusted to make a compilable statement)
		/// </summary>
		public List<string> CompilableMaximumToSelectCauses { get; set; }

		/// <summary>
		/// The compilable CauseList for the WHILE statement of a ProcessList action.
		/// </summary>
		public List<string> CompilableProcessWhileConditionCauses { get; set; }

		/// <summary>
		/// The compilable cause list for the CollectionFilter statement of a ProcessList action.
		/// </summary>
		public List<string> CompilableCollectionFilterCauses { get; set; }

		/// <summary>
		/// A variant of the SortBy statement which has had the Context information added
		/// via Context walking methods.
		/// </summary>
		public string CompilableSortBy { get; set; }

		/// <summary>
		/// A variant of the MaximumToSelect statemnent which has had the Context information added
		/// via Context walking methods.
		/// </summary>
		public string CompilableMaximumToSelect { get; set; }

		/// <summary>
		/// A variant of the entity reference to be deleted statement
		/// which has had the Context information added
		/// via Context walking methods.
		/// --this is only used in GeneralRemove actions.
		/// </summary>
		public string CompilableEntityRefToDelete { get; set; }

		/// <summary>
		/// A variant of the NumberToCreate rule for Create actions
		/// which has had the Context information added
		/// via Context walking methods.
		/// --this is only used in Create actions
		/// </summary>
		public string CompilableNumberToCreate { get; set; }

		/// <summary>
		/// A variant of the WHILE condition statement of a ProcessList
		/// action, which has had the context information added
		/// via Context walking methods.
		/// </summary>
		public string CompilableProcessWhileCondition { get; set; }

		/// <summary>
		/// A variant of the IT FITS EXPRESSION Action Condition of a ProcessList
		/// action, which has had the Context information added via Context
		/// walking methods.
		/// </summary>
		public string CompilableCollectionFilter { get; set; }

		/// <summary>
		/// A variant of the collecton to process for ProcessList, which
		/// has had the Context information added via context walking methods.
		/// </summary>
		public string CompilableCollectionRefToProcess { get; set; }

		public List<string> ActionInvokerList { get; set; }
		public Dictionary<string, ActionCausalNode> ActionCausalNodes =
			new Dictionary<string, ActionCausalNode>();


		#endregion Public Properties

		/// <summary>
		/// If the Action is allocation-like, return the Invoker.Name, otherwise,
		/// just the Name.
		/// </summary>
		public string ActionInvokerType
			{
			get
				{
				var rvi = GetReference("Invoker");
				if (rvi != null)
					return rvi.SecondaryTreeNode.Name;
				return this.Name;
				}
			}

		public AllocationConfig GetAllocationConfig(int index)
			{
			return _allocationCfgs[index];
			}

		public void PutAllocationConfig(int index, AllocationConfig allocCfg)
			{
			if(allocCfg == null)
				throw new NullReferenceException("An AllocationConfig stored in VAction must never be null!");
			// The array has a fixed length of two, so any index other than 0 or 1 throws.
			_allocationCfgs[index] = allocCfg;
			}

		#region Public Methods

		public override ModelTreeNodeType TargetTreeNodeType
			{
			get { return ModelTreeNodeType.Action; }
			}
		public override bool IsBuiltIn
			{
			get
				{
				return false;
				}
			}
		public override bool CanHaveCollections
			{
			get { return false; }
			}
		public override bool CanHaveActions
			{
			get { return false; }
			}

		public void UpdateParentTag(CapsuleTag parenttag)
			{
			ParentTag = parenttag;
			}
		public override string ToString()
			{
			return this.GetType().Name + " : \"" + Name + "\"";
			}

        public IEnumerable<IModelTreeNode> GetSurrogatesFor( CapsuleTag parentTag, string name, ModelTreeNodeType itemType)
            {
            var lst = new List<IModelTreeNode>();
            IEnumerable<IModelTreeNode> itemList = null;

            switch( itemType )
                {
                case ModelTreeNodeType.Attribute: itemList = this.AllAttributes; break;
                case ModelTreeNodeType.StockVariable: itemList = this.AllVariables.OfType<StockVariable>(); break;
                default: return lst;
                }

            // Surrogate names have the form reference●target. Only the first '●' splits, so the
            // target part may contain more of them.
            var items = itemList.Where( it => it.Name.Contains('●') );
            foreach(var item in items)
                {
                var split = item.Name.Split( new[] { '●' }, 2 );
                var refName = split[ 0 ];
                var targetName = split[ 1 ];
                var refItem = this.GetReference(refName);
                if(refItem != null && refItem.BaseTypeTag == parentTag && targetName == name )
                    lst.Add(item);

                }
            return lst;
            }

        public IEnumerable<IModelTreeNode> AllSurrogates
            {
            get { return this.AllAttributes.Concat<IModelTreeNode>(this.AllVariables).Where( item => item.Name.Contains('●') ); }
            }

		/// <summary>
		/// The names of the references that refer to a specific ModelTreeNode
		/// </summary>
		public string[] SpecificReferenceNames()
			{
			switch (ActionType)
				{
				case ActionTypes.ProcessList:
					return new string[] { refEntityTypeForProcessList};
				case ActionTypes.Create:
					return new string[] { newEntityTypeForCreate};
				case ActionTypes.Allocate:
					var ac = GetAllocationConfig(0);
					return new string[] { ac.CollectionReferenceName };
				case ActionTypes.Market:
					// Market uses both allocation configs and normalizes their reference names;
					// Allocate uses only the first, unnormalized.
					var strs = new string[2];
					var ac1 = GetAllocationConfig(0);
					strs[0] = VarNameNormalizer.FromUserInputForm(ac1.CollectionReferenceName);
					var ac2 = GetAllocationConfig(1);
					strs[1] = VarNameNormalizer.FromUserInputForm(ac2.CollectionReferenceName);
					return strs;
				default:
					return new string[] { };
				}
			}

		//read the Action definition, figure out which attributes and variables get set...
		public List<VAttribute> SequencedActionAttributes(List<VAttribute> attributeList)
			{
			// Zero or one attribute needs no ordering, so the list passed in is returned as is,
			// not a copy.
			if (attributeList.Count < 2) return attributeList;
			
			List<VAttribute> sequencedAttributeList = new List<VAttribute>();
			HashSet<VAttribute> usedAttributes = new HashSet<VAttribute>(attributeList);
			bool incomplete = true, checkStuck = false;

			// Each pass picks the first remaining attribute that is not caused by another
			// remaining attribute, appends it, removes it, then starts over, because the set
			// cannot be changed while it is being enumerated. The loop ends when a pass finds no
			// such attribute or the set becomes empty.
			while (incomplete && !checkStuck)
				{
				incomplete = false;
				checkStuck = false;

				foreach (VAttribute attrib in usedAttributes)
					{
					bool noAffectors = true;
					foreach (Cause cause in attrib.AllCauses)
						{
						object causeElement = cause.MyCausalElement;
						if (causeElement is VAttribute)
							{
							VAttribute causalAttribute = causeElement as VAttribute;
							if (usedAttributes.Contains(causalAttribute))
								{
								noAffectors = false; checkStuck = false;
								break;	
								}
							}						
						}
					if (noAffectors)
						{
						sequencedAttributeList.Add(attrib);
						incomplete = true;
						usedAttributes.Remove(attrib);
						if (usedAttributes.Count >= 1) 
							{
							break;
							}
						else
							{
							checkStuck = true;
							break;
							}
						}
					}
				}
			//end of sequencing
			//catch any remaining -- in the case of an irreducible loop)
			foreach (VAttribute attrib in usedAttributes)
				{
				sequencedAttributeList.Add(attrib);
				}
			return sequencedAttributeList;
			}
			/// <summary>
			/// Add a cause to the VAction
			/// </summary>
			/// <param name="causalType">Cause or Use (maybe information source someday?)</param>
			/// <param name="referenceName">The cause owner information</param>
			/// <param name="iCausalTreeNode">The object which has the reference</param>
		public void AddCause(CausalType causalType, string referenceName, ICausalTreeNode iCausalTreeNode)
			{
			AddCause(new Cause(causalType, referenceName, iCausalTreeNode));
			}

		/// <summary>
		/// Resolves the cause's reference and element before the duplicate check, so names match
		/// the normalized forms already stored.
		/// </summary>
		public void AddCause(Cause cause)
			{
			UpdateCausalVariableInfo(cause);

			// Check for duplicates
			foreach(Cause existing in this.Causes)
				{
				// Two causes count as the same when variable name, causal type, reference name and
				// owner tag all match; the first one kept wins.
				if(existing.VariableName == cause.VariableName && existing.Causal_type == cause.Causal_type && existing.ReferenceName == cause.ReferenceName && existing.CauseOwnerTag == cause.CauseOwnerTag)
					return;
				}

			this.Causes.Add(cause);
			}

		private void UpdateCausalVariableInfo(Cause cause)
			{
			var capsule = this.Parent as Capsule;
			if(capsule != null)
				{
				Variable myVariable = null;

				var reference = capsule.GetReference(cause.ReferenceName);
				if(reference != null)
					cause.ReferenceName = reference.Name;

				// A cause that already has an element keeps it; only the reference name is
				// normalized.
				if(cause.MyCausalElement != null)
					return;	// This cause was imported with the .ve file, so we shouldn't need to even try to get the cause from the runtime.

				//Attempt to get variable from referenced Entity
				if(cause.CauseOwnerTag == capsule.MyTag)
				   myVariable = capsule.GetVariable(cause.VariableName); //Get Local Variable
				else
					{
					var causeCapsule = (capsule.ParentModel() as Model)?.CapsuleByTag(cause.CauseOwnerTag);
					if(causeCapsule != null)
						myVariable = causeCapsule.GetVariable(cause.VariableName);
					}

				if(myVariable != null)
					{
					cause.MyCausalElement = myVariable;
					cause.VariableName = myVariable.Name;
					}
				else
					{
					var myTrigger = capsule.GetTrigger(cause.VariableName);
					if(myTrigger != null)
						{
						cause.MyCausalElement = myTrigger;
						cause.VariableName = myTrigger.Name;
						}
					}
				}
			}

		public void ClearCauses()
			{
			this.Causes.Clear();
			}

		public override List<Cause> AllCauses => this.Causes.ToList();

		/// <summary>
		/// See if there's anything here that's causal to an action
		/// </summary>
		public void AddCausesForActionExpression(IParseResults ipr)
			{
			// A reference token sets the name used for the next variable token, which then clears
			// it, so each reference applies only to the variable right after it.
			string referenceName = "";
			foreach (VToken tok in ipr.TokenArray)
				{
				if (tok.ObjectIdentifierType == ObjectIdentifierType.Reference)
					{
					VReference refe = this.GetReference(tok.Text);
					if (refe != null) 
						referenceName = refe.Name;
					else 
						referenceName = tok.Text;
					}
				else if (tok.ObjectIdentifierType == ObjectIdentifierType.Variable)
					{
					var causalElement = tok.ModelTreeNode as VCausalElement;
					if (causalElement != null)
						{
						var capsule = causalElement.Parent as Capsule;
						// Only variables owned by another entity become causes of the action
						// itself. MyModel must already be set, as AddCausesForAction does.
						if (capsule != this && capsule!= null)
							{
							this.AddCause(CausalType.Information, referenceName, causalElement);
							MyModel.AddToCausesHash(this.ActionCausesList, causalElement, ipr, true);
							causalElement.AddUse(CausalType.InformationSource, capsule.Name, this);
							}
						}
					referenceName = "";
					}
				}
			}

		/// <summary>
		/// Creates the named node on first use, links it both ways with this action, and caches it.
		/// Later calls return the cached node unchanged.
		/// </summary>
		public ActionCausalNode GetActionCausalNode(string name)
			{
			ActionCausalNode causalNode;
			if (!this.ActionCausalNodes.TryGetValue(name, out causalNode))
				{
				causalNode = new ActionCausalNode(name);
				causalNode.Parent = this;
				causalNode.AddUse(CausalType.InformationSource, "", this);
				this.AddCause(CausalType.InformationSource, "", causalNode);
				this.ActionCausalNodes.Add(name, causalNode);
				}
			return causalNode;
			}

		public void UpdateCausalNode(string nodename, IParseResults ipr)
			{
			var causalNode = GetActionCausalNode(nodename);
			string referenceName = "";
			foreach (VToken tok in ipr.TokenArray)
				{
				if (tok.ObjectIdentifierType == ObjectIdentifierType.Reference)
					{
					VReference refe = this.GetReference(tok.Text);
					if (refe != null)
						referenceName = refe.Name;
					else
						referenceName = tok.Text;
					}
				else if (tok.ObjectIdentifierType == ObjectIdentifierType.Variable || 
						 tok.ObjectIdentifierType == ObjectIdentifierType.Statistic )
					{
					var causalElement = tok.ModelTreeNode as VCausalElement;
					if (causalElement != null)
						{
						var capsule = causalElement.Parent as Capsule;
						// Local elements only feed the node; elements reached through a reference
						// also become causes of the action and go into the action's causes hash.
						if (capsule == this)
							{//elements with owner = this capsule
								causalElement.AddUse(CausalType.InformationSource, "", causalNode);
								causalNode.AddCause(CausalType.Information, "", causalElement);
							}
						else if (capsule != null)
							{//elements with owner through reference
							this.AddCause(CausalType.Information, referenceName, causalElement);
							MyModel = (this.ParentModel() as Model);
							MyModel.AddToCausesHash(this.ActionCausesList, causalElement, ipr, true);
							causalElement.AddUse(CausalType.InformationSource, capsule.Name, causalNode);
							causalNode.AddCause(CausalType.Information, referenceName, causalElement);
							}
						}
					referenceName = "";
					}
				else if(tok.ObjectIdentifierType == ObjectIdentifierType.Entity)
					{
					var causalElement = tok.ModelTreeNode as Capsule;
					if (causalElement != null)
						{
						MyModel = (this.ParentModel() as Model);
						MyModel.AddToCausesHash(this.ActionCausesList, causalElement, ipr, true);
						causalElement.AddUse(CausalType.InformationSource, causalElement.Name, causalNode);
						causalNode.AddCause(CausalType.Information, referenceName, causalElement);
						}
					}
				}
			}

		/// <summary>
		/// Same cache as GetActionCausalNode, but the links point the other way: the node is used
		/// by the action. Whichever method first creates a name decides the direction.
		/// </summary>
		public ActionCausalNode GetActionCausalNodeUses(string name)
			{
			ActionCausalNode causalNode;
			if (!this.ActionCausalNodes.TryGetValue(name, out causalNode))
				{
				causalNode = new ActionCausalNode(name);
				causalNode.Parent = this;
				causalNode.AddCause(CausalType.InformationSource, "", this);
				this.AddUse(CausalType.InformationSource, "", causalNode);
				this.ActionCausalNodes.Add(name, causalNode);
				}
			return causalNode;
			}
		public void UpdateCausalNodeUses(string nodename, IParseResults ipr)
			{
			var causalNode = GetActionCausalNodeUses(nodename);
			string referenceName = "";
			foreach (VToken tok in ipr.TokenArray)
				{
				if (tok.ObjectIdentifierType == ObjectIdentifierType.Reference)
					{
					VReference refe = this.GetReference(tok.Text);
					if (refe != null)
						referenceName = refe.Name;
					else
						referenceName = tok.Text;
					}
				else if (tok.ObjectIdentifierType == ObjectIdentifierType.Variable ||
						 tok.ObjectIdentifierType == ObjectIdentifierType.Statistic)
					{
					var causalElement = tok.ModelTreeNode as VCausalElement;
					if (causalElement != null )
						{
						var capsule = causalElement.Parent as Capsule;
						if (capsule != null )
							{//elements with owner through reference
							MyModel = (this.ParentModel() as Model);
							causalElement.AddCause(CausalType.InformationSource, nodename, causalNode);
							var varE = causalElement as Variable;
							if(varE != null)
								{
								// Copies every recorded cause into PrimaryEquationCauses on each
								// call, with no duplicate check here.
								foreach(var cause in varE.Causes.Values)
									{
									varE.PrimaryEquationCauses.Add(cause);
									}
								}
							causalNode.AddUse(CausalType.Information, referenceName, causalElement);
							}
						}
					referenceName = "";
					}
				else if(tok.ObjectIdentifierType == ObjectIdentifierType.Entity)
					{
					var causalElement = tok.ModelTreeNode as Capsule;
					if (causalElement != null)
						{
						MyModel = (this.ParentModel() as Model);
						causalElement.Causes.Add(new Cause(CausalType.InformationSource, causalNode.Name, causalNode));

						causalNode.AddUse(CausalType.Information, referenceName, causalElement);
						}
					}
				}
			}

		public List<Variable> ActionVariableSequenceList { get; set; }
		public List<Variable> ActionMaxSelectVariableSequenceList { get; set; }
		public List<Variable> ActionSortVariableSequenceList { get; set; }
		public List<Variable> ActionFilterVariableSequenceList { get; set; }
		public List<Variable> ActionWhileVariableSequenceList { get; set; }
		public List<Variable> ActionAllTheRestVariableSequenceList { get; set; }
		public List<VAttribute> ActionRegularAttributes { get; set; }
		public List<VAttribute> ActionNewAttributes { get; set; }
		public List<VAttribute> ActionNotNewAttributes { get; set; }


		/// <summary>
		/// Rebuilds this action's dependencies from its expressions. For ProcessList, the order
		/// MaximumToSelect, Sort, Filter, While, then flows/attributes matters. The running union
		/// filterCauses is passed into the later subsets so a variable is kept only in the first
		/// section that needs it, and SetActionSequences later orders each section separately.
		/// </summary>
		public void AddCausesForAction()
			{
			var model = this.ParentModel() as Model;
			MyModel = model;

			// This local hides the field of the same name. AddCausesForActionFilter below fills
			// the field, not this local set.
			var filterCauses = new HashSet<Variable>();
			_filterCauses = new HashSet<Variable>();
			_sortCauses = new HashSet<Variable>();
			_whileCauses = new HashSet<Variable>();
			_maxSelectCauses = new HashSet<Variable>();
			_allTheRest = new HashSet<Variable>();

			// Links the action and each of its triggers to each other as information sources.
			foreach(Trigger tr in AllTriggers)
				{
				AddUse(CausalType.InformationSource, "", tr);
				tr.AddCause(CausalType.InformationSource, "", this);
				}

			IParseResults ipr = null;
			switch (ActionType)
				{
				case ActionTypes.Create:
					if (String.IsNullOrEmpty(NumberToCreate)) break;
					ipr = ParseEngine.ParseForNumericExpression(NumberToCreate, model, this);
					AddCausesForActionExpression(ipr);
					break;
				case ActionTypes.ProcessList:
					if (!String.IsNullOrEmpty(MaximumToSelect))
						{
						ipr = ParseEngine.ParseForStatement(MaximumToSelect, model, this);
						AddCausesForActionExpression(ipr);
						_maxSelectCauses = AddCausesForActionSubSet(ipr, model);
						if (_maxSelectCauses.Any())
							{
							filterCauses.UnionWith(_maxSelectCauses);
							}
						}
					// Sorting by None or Random does not evaluate SortBy, so its variables are not
					// collected.
					if (!String.IsNullOrEmpty(SortBy) && SortOrder != ActionSortTypes.None && SortOrder != ActionSortTypes.Random)
						{
						ipr = ParseEngine.ParseForStatement(SortBy, model, this);
						AddCausesForActionExpression(ipr);
						if (filterCauses.Any())
							{
							_sortCauses = AddCausesForActionSubSet(ipr, model, filterCauses);
							}
						else
							{
							_sortCauses = AddCausesForActionSubSet(ipr, model);
							}

						if(_sortCauses.Any())
							{
							filterCauses.UnionWith(_sortCauses);
							}
						}
					if (!String.IsNullOrEmpty(CollectionFilter))
						{
						ipr = ParseEngine.ParseForLogicalExpression(CollectionFilter, model, this);
						AddCausesForActionExpression(ipr);
						AddCausesForActionFilter(ipr, model);
						if (filterCauses.Any())
							{
							_filterCauses = AddCausesForActionSubSet(ipr, model,filterCauses);
							}
						else
							{
							_filterCauses = AddCausesForActionSubSet(ipr, model);
							}
						if (_filterCauses.Any())
							{
							filterCauses.UnionWith(_filterCauses);
							}

						}

					if (!String.IsNullOrEmpty(ProcessWhileCondition))
						{
						ipr = ParseEngine.ParseForLogicalExpression(ProcessWhileCondition, model, this);
						AddCausesForActionExpression(ipr);
						_whileCauses = AddCausesForActionSubSet(ipr, model, filterCauses);
						if (_whileCauses.Any())
							{
							filterCauses.UnionWith(_whileCauses);
							}
						}



					// Find any variable that is a flow, or attributes, and put them in the all 
					//the rest list ...
					var causesFromFlowsAndAttributes = this.CausesFromFlowsAndAttributes();
					if (causesFromFlowsAndAttributes.Any())
						{
						// Uses the list overload, which does not exclude variables already claimed
						// by earlier sections.
						_allTheRest = AddCausesForActionSubSet(causesFromFlowsAndAttributes.ToList(), model, filterCauses);
						}

					break;
				case ActionTypes.Market:
				case ActionTypes.Allocate:
					// MarketPrice must be set for Market and Allocate actions or this throws. The
					// price is parsed here but only its later per-config parse records causes.
					var thePrice = new VExpressionText(MarketPrice.UserText);
					if (!String.IsNullOrEmpty(thePrice.UserText))
						{
						ipr = ParseEngine.ParseForStatement(thePrice.UserText, model, this);
						}

					// Both allocation configs are scanned; each non-empty expression adds causes,
					// and the market price is parsed again once per config.
					for (int i = 0; i < AllocationConfigCount; i++)
						{
						var ac = GetAllocationConfig(i);
						thePrice = new VExpressionText(ac.Quantity.UserText);
						if (!String.IsNullOrEmpty(thePrice.UserText))
							{
							ipr = ParseEngine.ParseForNumericExpression(thePrice.UserText, model, this);
							AddCausesForActionExpression(ipr);
							}
						thePrice = new VExpressionText(ac.RequestedAmount.UserText);
						if (!String.IsNullOrEmpty(thePrice.UserText))
							{
							ipr = ParseEngine.ParseForNumericExpression(thePrice.UserText, model, this);
							AddCausesForActionExpression(ipr);
							}
						thePrice = new VExpressionText(ac.RequestPriority.UserText);
						if (!String.IsNullOrEmpty(thePrice.UserText))
							{
							ipr = ParseEngine.ParseForNumericExpression(thePrice.UserText, model, this);
							AddCausesForActionExpression(ipr);
							}
						thePrice = new VExpressionText(ac.StandardDeviation.UserText);
						if (!String.IsNullOrEmpty(thePrice.UserText))
							{
							ipr = ParseEngine.ParseForNumericExpression(thePrice.UserText, model, this);
							AddCausesForActionExpression(ipr);
							}
						thePrice = new VExpressionText(MarketPrice.UserText);
						if (!String.IsNullOrEmpty(thePrice.UserText))
							{
							ipr = ParseEngine.ParseForStatement(thePrice.UserText, model, this);
							AddCausesForActionExpression(ipr);
							}
						}

					break;
				default:
					break;
				}
			}


		/// <summary>
		/// Searches Collections and Filters expressions to build a subset of variables on which the action depends. 
		/// </summary>
		public void AddCausesForActionFilter(IParseResults ipr, Model model)
			{
			// Replaces the field set with a fresh one; FilterCausesDive fills it with local
			// variables from the filter and, recursively, from their equations.
			filterCauses = new HashSet<Variable>();
			foreach (VToken tok in ipr.TokenArray)
				{
				if (tok.ObjectIdentifierType == ObjectIdentifierType.Variable)
					{
					var variable = tok.ModelTreeNode as Variable;
					if (variable != null && variable.Parent as Capsule == this && !filterCauses.Contains(variable))
						{
						filterCauses.Add(variable);
						FilterCausesDive(variable, model);
						}
					}
				}
			}

		/// <summary>
		/// Collects local variables in the expression plus, through their recorded causes, the
		/// local variables they depend on.
		/// </summary>
		public HashSet<Variable>AddCausesForActionSubSet(IParseResults ipr, Model model)
			{
			var subsetCauses = new HashSet<Variable>();
			foreach (VToken tok in ipr.TokenArray)
				{
				if (tok.ObjectIdentifierType == ObjectIdentifierType.Variable)
					{
					var variable = tok.ModelTreeNode as Variable;
					if (variable != null && variable.Parent as Capsule == this)
						{				
						if(!subsetCauses.Contains(variable))
							subsetCauses.Add(variable);
						SubsetCausesDive(subsetCauses, variable, model);
						}
					}
				}
			return subsetCauses;
			}

		/// <summary>
		/// Like the two-argument overload, but it skips stocks and variables already claimed by
		/// previousVariables. The first step of the dive does the same, but deeper levels use the
		/// unfiltered dive.
		/// </summary>
		public HashSet<Variable> AddCausesForActionSubSet(IParseResults ipr, Model model, HashSet<Variable> previousVariables )
			{
			var subsetCauses = new HashSet<Variable>();
			foreach (VToken tok in ipr.TokenArray)
				{
				if (tok!= null && tok.ObjectIdentifierType == ObjectIdentifierType.Variable)
					{
					var variable = tok.ModelTreeNode as Variable;
					if (variable != null
						&& variable.TargetTreeNodeType != ModelTreeNodeType.StockVariable
						&& variable.Parent as Capsule == this
						&& !subsetCauses.Contains(variable) && !previousVariables.Contains(variable))
						{
						subsetCauses.Add(variable);
						SubsetCausesDive(subsetCauses, variable, model, previousVariables);
						}
					}
				}
			return subsetCauses;
			}
		/// <summary>
		/// Collect the given variables together with the local variables that
		/// cause them, recursively.
		/// </summary>
		public HashSet<Variable> AddCausesForActionSubSet(List<Variable> variables, Model model, HashSet<Variable> previousVariables)
			{
			var subsetCauses = new HashSet<Variable>();
			foreach (var variable in variables)
				{
				if (!subsetCauses.Contains(variable))
					{
					subsetCauses.Add(variable);
					SubsetCausesDive(subsetCauses, variable, model);
					}
				}
			return subsetCauses;
			}


		public void FilterCausesDive(Variable variable, Model model)
			{
			var ipr = ParseEngine.ParseForStatement(variable.EquationText, model, this);

			foreach (VToken tok in ipr.TokenArray)
				{
				if (tok.ObjectIdentifierType == ObjectIdentifierType.Variable)
					{
					var filterVariable = tok.ModelTreeNode as Variable;
					if (filterVariable != null && filterVariable.Parent as Capsule == this && !filterCauses.Contains(filterVariable)) 
						{
						filterCauses.Add(filterVariable);
						FilterCausesDive(filterVariable, model);
						}
					}
				}
			}
		public void SubsetCausesDive(HashSet<Variable> subsetCauses, Variable variable, Model model)
			{
			// The HashSet check before recursing keeps cyclic cause chains from recursing forever.
			foreach(var cause in variable.AllCausesVariables)
				{
				var subsetVariable = cause;
				if (subsetVariable != null && subsetVariable.Parent as Capsule == this
					&& !subsetCauses.Contains(subsetVariable))
					{
					subsetCauses.Add(subsetVariable);
					SubsetCausesDive(subsetCauses, subsetVariable, model);
					}
				}
			}

		/// <summary>
		/// Reparses the variable's equation instead of using recorded causes, so causes come from
		/// the current equation text.
		/// </summary>
		public void SubsetCausesDive(HashSet<Variable> subsetCauses, Variable variable, Model model, HashSet<Variable> previousVariables)
			{
			var ipr = ParseEngine.ParseForStatement(variable.EquationText, model, this);

			foreach (VToken tok in ipr.TokenArray)
				{
				if (tok != null && tok.ObjectIdentifierType == ObjectIdentifierType.Variable)
					{
					var subsetVariable = tok.ModelTreeNode as Variable;
					if (subsetVariable != null && 
						subsetVariable.TargetTreeNodeType != ModelTreeNodeType.StockVariable &&
						subsetVariable.Parent as Capsule == this && 
						!subsetCauses.Contains(subsetVariable) && 
						!previousVariables.Contains(subsetVariable))
						{
						subsetCauses.Add(subsetVariable);
						SubsetCausesDive(subsetCauses, subsetVariable, model);
						}
					}
				}
			}
		/// <summary>
		/// Gathers this entity's flows, plus the local steady-state variables and flows that
		/// directly cause its attributes or triggers. The ProcessList case then places these in the
		/// "all the rest" section.
		/// </summary>
		public HashSet<Variable> CausesFromFlowsAndAttributes()
			{
			HashSet<Variable> flowsAndAttributes = new HashSet<Variable>();
			foreach (Variable variable in this.AllVariables)
				{//in case not in where clause
				if (variable.TargetTreeNodeType == ModelTreeNodeType.Flow)
					{
					flowsAndAttributes.Add(variable);
					}
				}
			foreach (VAttribute atr in this.AllAttributes)
				{
				foreach (var cause in atr.AllCauses)
					{
					var variable = cause.MyVariable;
					if(variable != null && ( variable.TargetTreeNodeType == ModelTreeNodeType.SteadyStateVariable 
											|| variable.TargetTreeNodeType == ModelTreeNodeType.Flow) )
						{
						if(variable.Parent == this)
							{
							flowsAndAttributes.Add(variable);
							}
						}
					}
				}
			foreach (var trg in this.AllTriggers)
				{
				foreach (var cause in trg.AllCauses)
					{
					var variable = cause.MyVariable;
					if (variable != null && (variable.TargetTreeNodeType == ModelTreeNodeType.SteadyStateVariable
											|| variable.TargetTreeNodeType == ModelTreeNodeType.Flow))
						{
						if (variable.Parent == this)
							{							
							flowsAndAttributes.Add(variable);
							}
						}
					}
				}
			return flowsAndAttributes ;

			}

		/// <summary>
		/// Builds the evaluation order for this entity's variables and attributes. For ProcessList
		/// actions, it first orders each section subset collected by AddCausesForAction, so
		/// AddCausesForAction must have run first. It then numbers all variables from 1 upward:
		/// constants first, then every variable whose local causes are already set. Whatever is
		/// left unplaced is reported as a potential circularity.
		/// </summary>
		public void SetActionSequences(Model model)
			{
			ActionVariableSequenceList = new List<Variable>();

			if (ActionType == ActionTypes.ProcessList)
				{
				this.ActionFilterVariableSequenceList = SortedActionVariableList(this._filterCauses, "FILTER");
				this.ActionSortVariableSequenceList = SortedActionVariableList(this._sortCauses, "SORT");
				// Sort variables are numbered 1, 2, 3 in their dependency order, independent of
				// ActionSequenceNumber below.
				int sortSequenceNumber = 1;
				foreach (var vSorted in this.ActionSortVariableSequenceList)
					{// go along the list and set their sequence numbers ...
					vSorted.ActionSortSequenceNumber = sortSequenceNumber++;
					}
				this.ActionWhileVariableSequenceList = SortedActionVariableList(this._whileCauses, "WHILE");
				this.ActionMaxSelectVariableSequenceList = SortedActionVariableList(this._maxSelectCauses, "MaximumToSelect");

				this.ActionAllTheRestVariableSequenceList = SortedActionVariableList(this._allTheRest, "Flow, Attributes, and Triggers");
				}
			var actionSquence = 1;

			foreach (Variable variable in AllVariables)
				{
				// Resets state left over from a previous sequencing run. A variable starts as
				// Constant and turns None if it uses a random function or has any cause owned by
				// this same entity, because those must be evaluated and cannot simply be listed
				// first.
				variable.ActionSequenceNumber = 0;
				variable.ActionVariableCauses = new HashSet<Cause>();
				variable.MyActionSequenceStatus = ActionSequenceStatus.Constant;
				if (variable.ContainsRandomFunction)
					variable.MyActionSequenceStatus = ActionSequenceStatus.None;

				// Stocks count as already set, so they never enter the sequence list and never
				// block a variable that depends on them.
				if (variable.TargetTreeNodeType == ModelTreeNodeType.StockVariable)
					{
					variable.MyActionSequenceStatus = ActionSequenceStatus.Set;
					continue; 
					}
				foreach (var cause in variable.AllCauses)
					{
					if(cause.MyVariable != null)
						{
						var rcv = cause.MyVariable.Parent;
						if(rcv == this) 
							{
							variable.ActionVariableCauses.Add(cause);
							variable.MyActionSequenceStatus = ActionSequenceStatus.None;
							}
						}
					}
				}

			//set all constants ...
			foreach (Variable schVar in AllVariables)
				{
				if (schVar.MyActionSequenceStatus == ActionSequenceStatus.Constant)
					{			
					schVar.ActionSequenceNumber = actionSquence++;
					this.ActionVariableSequenceList.Add(schVar);
					schVar.MyActionSequenceStatus = ActionSequenceStatus.Set;
					}
				}

			//loop to set all variables ...
			var continueLoop = true;
			var stuck = false;
			// Each sweep places every variable whose local causes are all Set. A sweep that places
			// nothing stops the loop through continueLoop, and stuck stays true only when no unset
			// variable remained at all.
			while (continueLoop && !stuck)
				{
				continueLoop = false;
				stuck = true;
				foreach (Variable schVar in AllVariables)
					{
					if (schVar.MyActionSequenceStatus != ActionSequenceStatus.Set)
						{
						bool foundCauseNotSet = true;
						stuck = false;
						foreach (Cause cause in schVar.ActionVariableCauses)
							{
							if (cause.MyVariable.MyActionSequenceStatus != ActionSequenceStatus.Set)
								{
								foundCauseNotSet = false;
								}
							}
						if (foundCauseNotSet)
							{
							schVar.ActionSequenceNumber = actionSquence++;
							this.ActionVariableSequenceList.Add(schVar);
							schVar.MyActionSequenceStatus = ActionSequenceStatus.Set;
							continueLoop = true;
							}
						}
					}
				}
			//show sequence circularity ...
			if (!stuck)
				{
				foreach (Variable schVar in AllVariables)
					{
					if (schVar.MyActionSequenceStatus != ActionSequenceStatus.Set)
						{
						string passedSequence = "";
						foreach (Cause cause in schVar.ActionVariableCauses)
							{
							var causeVariable = cause.MyVariable;

							if (causeVariable != null && causeVariable.MyActionSequenceStatus != ActionSequenceStatus.Set)
								{
								passedSequence = passedSequence + cause.MyVariable.FullTypedName + ", ";
								}
							}
						// The warning is informational and only added when the model checker asks
						// for sequence circularity warnings.
						if(model.MyModelChecker.WarnForSequenceCircularity)
							model.ErrorKeeper.Add(new VModelDefinitionError(VErrorStatus.Information, "Potential Circularity with " + schVar.Name + " BECAUSE of:  " + passedSequence, schVar));
						}
					}
				}

			this.ActionRegularAttributes = new List<VAttribute>();
			this.ActionNewAttributes = new List<VAttribute>();
			this.ActionNotNewAttributes = new List<VAttribute>();
			foreach (VAttribute atr in AllAttributes)
				{
				var atrStr = atr.Name;
				// Attributes named "parent" in any case are left out of all three lists. Names
				// with '●' are surrogates for attributes reached through a reference. A reference
				// part that starts with "new" in any case (as built by EntityTypeToCreate) marks
				// attributes of the entity being created.
				if (!String.IsNullOrEmpty(atrStr) && !atrStr.ToLower().Equals("parent"))
					{
					if (atrStr.Contains('●'))
						{
						var strs = atrStr.Split('●');
						if (strs[0].Length >= 3 && strs[0].Substring(0, 3).ToLower() == "new")
							{
							this.ActionNewAttributes.Add(atr);
							}
						else
							{
							this.ActionNotNewAttributes.Add(atr);
							}
						}
					else // its not a surrogate attribute...
						{//assuming no Parent Child interaction.
						this.ActionRegularAttributes.Add(atr);
						}
					}

				}
			//Sequence...
			this.ActionNotNewAttributes = SequencedActionAttributes(this.ActionNotNewAttributes);
			this.ActionNewAttributes = SequencedActionAttributes(this.ActionNewAttributes);
			this.ActionRegularAttributes = SequencedActionAttributes(this.ActionRegularAttributes);
			//sequenced actions ...
			}


		/// <summary>
		/// Same numbering as SetActionSequences(Model) but it appends to the existing
		/// ActionVariableSequenceList and ActionFilterVariableSequenceList, which must therefore
		/// already be non-null. Variables in the filter set are also added to the filter list in
		/// placement order. targetVariables is not read, and the returned list is always empty.
		/// </summary>
		public List<Variable> SetActionSequences(Model model, List<Variable> targetVariables)
			{
			var whileSequenceVariables = new List<Variable>();
			int actionSquence = 1;
			foreach (var variable in AllVariables)
				{
				variable.ActionSequenceNumber = 0;
				variable.ActionVariableCauses = new HashSet<Cause>();
				variable.MyActionSequenceStatus = ActionSequenceStatus.Constant;
				if (variable.ContainsRandomFunction)
					variable.MyActionSequenceStatus = ActionSequenceStatus.None;
				if (variable.TargetTreeNodeType == ModelTreeNodeType.StockVariable)
					{
					variable.MyActionSequenceStatus = ActionSequenceStatus.Set;
					continue;
					}
				foreach (var cause in variable.AllCauses)
					{
					if(cause.MyVariable != null)
						{
						var rcv = cause.MyVariable.Parent;
						if(rcv == this) 
							{
							variable.ActionVariableCauses.Add(cause);
							variable.MyActionSequenceStatus = ActionSequenceStatus.None;
							}
						}
					}
				}
			//set all constants ...
			foreach (var schVar in AllVariables)
				{
				if (schVar.MyActionSequenceStatus == ActionSequenceStatus.Constant )
					{			
					schVar.ActionSequenceNumber = actionSquence++;
					this.ActionVariableSequenceList.Add(schVar);
					if(this.filterCauses.Contains(schVar))
						{
						this.ActionFilterVariableSequenceList.Add(schVar);					
						}
					schVar.MyActionSequenceStatus = ActionSequenceStatus.Set;
					}
				}
			//loop to set all variables ...
			var continueLoop = true;
			var stuck = false;
			while (continueLoop && !stuck)
				{
				continueLoop = false;
				stuck = true;
				foreach (var schVar in AllVariables)
					{
					if (schVar.MyActionSequenceStatus != ActionSequenceStatus.Set)
						{
						bool foundCauseNotSet = true;
						stuck = false;
						foreach (Cause cause in schVar.ActionVariableCauses)
							{
							if (cause.MyVariable.MyActionSequenceStatus != ActionSequenceStatus.Set)
								{
								foundCauseNotSet = false;
								}
							}
						if (foundCauseNotSet)
							{
							schVar.ActionSequenceNumber = actionSquence++;
							this.ActionVariableSequenceList.Add(schVar);
							if(this.filterCauses.Contains(schVar))
								{
								this.ActionFilterVariableSequenceList.Add(schVar);					
								}
							schVar.MyActionSequenceStatus = ActionSequenceStatus.Set;
							continueLoop = true;
							}
						}
					}
				}
			//show sequence circularity ...
			if (!stuck)
				{
				foreach (var schVar in AllVariables)
					{
					if (schVar.MyActionSequenceStatus != ActionSequenceStatus.Set)
						{
						string passedSequence = "";
						foreach (Cause cause in schVar.ActionVariableCauses)
							{
							var causeVariable = cause.MyVariable;

							if (causeVariable != null && causeVariable.MyActionSequenceStatus != ActionSequenceStatus.Set)
								{
								passedSequence = passedSequence + cause.MyVariable.FullTypedName + ", ";
								}
							}
						if(model.MyModelChecker.WarnForSequenceCircularity)
							model.ErrorKeeper.Add(new VModelDefinitionError(VErrorStatus.Information, "Potential Circularity with " + schVar.Name + " BECAUSE of:  " + passedSequence, schVar));
						}
					}
				}
			return whileSequenceVariables;
			}
			/// <summary>
			/// Take the variablesToSequence and return a List sorted in the order the variables should be used so that all
			/// causes of a variable are either already in the list, or will appear after it.
			/// </summary>
		public List<Variable> SortedActionVariableList(HashSet<Variable> variablesToSequence, string section)
			{
			// Peels off, round by round, every variable none of whose causes are still in the
			// working set, and appends it, so each variable lands after the variables it depends
			// on. Rounds stop when all are placed, when a round places nothing, or after about 100
			// rounds; anything still waiting is left out of the result, so a cycle silently drops
			// its members rather than warning.
			var seqSet = new List<Variable>();
			int tries = 0;
			bool allPlaced = false;
			while (!allPlaced)
				{
				var found = false;
				allPlaced = true;
				var stillToSequence = new HashSet<Variable>();

				// A guard against endless rounds; with a shrinking set it only matters if the set
				// stops shrinking, which the found check below already catches.
				if (tries++ > 100)
					return seqSet;
				foreach (var variable in variablesToSequence)
					{
					bool causesPlaced = true;
					foreach (var causVar in variable.AllCausesVariables)
						{
						if (variablesToSequence.Contains(causVar))
							{
							causesPlaced = false;
							}
						}
					if (causesPlaced)
						{
						found = true;
						seqSet.Add(variable);
						}
					else
						{
						allPlaced = false;
						stillToSequence.Add(variable);
						}
					}
				// If every remaining variable was placed (allPlaced stays true) the list is
				// complete; if none was placed the rest form a cycle. Either way, return.
				if (allPlaced || !found)
					{
					return seqSet;
					}
				else
					{
					// Only the unplaced variables go into the next round. For example, with A
					// caused by B and B caused by nothing, round one places B and keeps A, and
					// round two places A.
					variablesToSequence = stillToSequence;
					}
				}
			return seqSet;
			}
		}
		#endregion Public Methods


	}
