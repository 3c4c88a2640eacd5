/*
 * Models an attribute node of a capsule or collection: its key, unique and auto-increment flags,
 * base type name, equation text and, for mapping attributes, the three expressions that describe
 * the mapping. Several read-only properties derive runtime names by passing user text through
 * NamingService, so MapSubcollection, MapFromKeyAttributeName and Parent must be set before those
 * properties are read. GenerateReferenceResetList scans the parent capsule's references and
 * collects those that depend on this attribute by name or by a condition. Compilable equation text
 * is normalised so that a null or empty value is stored as two quote characters.
 */
using System;
using SynoLio;
using SynoLio.Naming;
using System.Collections.Generic;
namespace GarveRo
{

	public class VAttribute : VCausalElement, IIncludableFromComponent
	{
		#region Properties


		public bool IsKey { get; set; }
		public bool IsMappingAttribute { get; set; }
		public VExpressionText MapSubcollection { get; set; }
		public VExpressionText MapFromKeyAttributeName { get; set; }
		public VExpressionText MapToAttributeName { get; set; }
		/// <summary>
		/// Reads UserText from MapSubcollection directly, so this throws if MapSubcollection has
		/// not been assigned.
		/// </summary>
		public String RuntimeMapSubcollectionMemberName { get { return NamingService.GetElementTypeNameFromCollectionTypeName(this.MapSubcollection.UserText); } }

		/// <summary>
		/// Requires Parent to be set, since it reads the parent's RuntimeName.
		/// </summary>
		public string MapTargetSubCollection { get { return this.Parent.RuntimeName; } }
		public string MapSubCollectionKey { get { return NamingService.GetKeyNameFromCollectionName(this.MapSubcollection.UserText); } }

		public string RuntimeBaseTypeName { get; set; }
		public string BaseTypeName
        {
			get
			{
				// The getter never returns null: a null backing value is replaced by an empty
				// string the first time it is read.
				if (_basetypename == null)
					_basetypename = string.Empty;
				return _basetypename;
			}
			set 
			{ 
				_basetypename = value;
				// RuntimeBaseTypeName is recomputed on every assignment. A null value makes it
				// null, while BaseTypeName itself later reads back as an empty string.
				RuntimeBaseTypeName = _basetypename == null ? null : VarNameNormalizer.FromUserInputForm(BaseTypeName, false);
			}
		}
        #endregion

        #region Constructors

		/// <summary>
		/// Null baseType, description and expression become empty strings. This means the
		/// BaseTypeName setter always receives a non-null value, so RuntimeBaseTypeName is always
		/// computed here.
		/// </summary>
		public VAttribute(string name, string baseType = null, bool isKey = false, bool autoIncrement = false, string description = null, string expression = null)
			: base(name,  ModelTreeNodeType.Attribute)
		{
			this.Name = name;
			this.BaseTypeName = baseType!=null ? baseType : "";
			this.IsKey = isKey;
			this.AutoIncrement = autoIncrement;
			this.Description = description!=null ? description : "";
			this.EquationText = expression != null ? expression : "";
			CompilableEquationTextCauses = new List<string>();
		}
        #endregion


        /// <summary>
        /// Builds "MemberType[KeyText]" and converts it to a collection type name. For example,
        /// member type "Order" and key text "Id" pass "Order[Id]". If Parent is not a VCollection,
        /// the member type is null and C# concatenation yields "[Id]".
        /// </summary>
        public string MapFromSubcollection { get { return NamingService.GetCollectionTypeNameFromRuntimeTypeName(this.MapFromMemberType + "[" + MapFromKeyAttributeName.CompilableText + "]", true); } }
		public string MapFromMemberType
        {
			get
            {
				// Only a VCollection parent supplies a base type; any other parent gives null.
				var pp = Parent as VCollection;
				if (pp == null)
					return null;
				return NamingService.RuntimeVarNameFromDesignTimeName(pp.BaseType);
            }
        }

		public string FromInclusionId { get; set; }
		public List<string> CompilableEquationTextCauses { get; set; }

		public bool AutoIncrement { get; set; }
		public bool IsUnique { get; set; }

		/// <summary>
		/// The initializer can use a static field declared further down, because static fields are
		/// set before any instance initializer runs.
		/// </summary>
		private string _compilableEquationText = EMPTY_STRING_AS_A_STRING;
		public string CompilableEquationText
        {
		    get
			{
				return _compilableEquationText;
			}
			set
            {
				// Null or empty input is stored as two quote characters, so the getter never
				// returns null or "".
				if (string.IsNullOrEmpty(value))
					value = EMPTY_STRING_AS_A_STRING;

				_compilableEquationText = value;
             }
        }

		private string _basetypename = string.Empty;
		public List<VReference> ReferenceResetList = new List<VReference>();

		#region Public Methods
		/// <summary>
		/// Always starts from a new empty list. Key attributes, and attributes whose parent is not
		/// a Capsule, end with an empty list.
		/// </summary>
		public void GenerateReferenceResetList()
        {
			ReferenceResetList = new List<VReference>();
			if (!IsKey)
			{
				Capsule parentCapsule = this.Parent  as Capsule;
				if (parentCapsule == null)
					return;

				foreach (VReference reference in parentCapsule.AllReferences)
				{
					// A reference whose own name matches this attribute is added with no further
					// checks.
					if (reference.Name == Name)
					{
						ReferenceResetList.Add(reference);
					}
					else if (reference.Conditions.TryGetValue(this.Name, out var expressiontext))
					{
						if (!expressiontext.CompilableText.Contains("Literal"))
							ReferenceResetList.Add(reference);
						continue;
					}
					else
                    {
						// Otherwise, the first condition whose user text equals this name decides
						// the outcome. It adds the reference unless that condition's compiled text
						// contains "Literal", so each reference is added at most once per pass.
						foreach (VExpressionText vetxt in reference.Conditions.Values)
                        {
							
							if (vetxt.UserText == this.Name)
							{
								if (vetxt.CompilableText.Contains("Literal"))
									break;
								ReferenceResetList.Add(reference);
								break;
							}
						}
					}
						
				}
			}
		}


		#endregion
		#region Utilities

		public override string ToString()
		{
			return this.GetType().Name + " : \"" + this.Name + "\"";
		}

		#endregion
        private static readonly string EMPTY_STRING_AS_A_STRING = "\"\"";
        public override ModelTreeNodeType TargetTreeNodeType => ModelTreeNodeType.Attribute;

        /// <summary>
        /// Looks up the base type name among the root's children, using the target-type usage. This
        /// requires Root to be reachable.
        /// </summary>
        public override IModelTreeNode SecondaryTreeNode => (this.Root as IReadOnlyModelTreeNode).GetChildNodeByName(this.BaseTypeName, NodeUsageType.isNodeTargetType);
        /// <summary>
        /// True only for key attributes that sit directly under a VCollection.
        /// </summary>
        public override bool IsBuiltIn => Parent is VCollection && IsKey;
    }
}
