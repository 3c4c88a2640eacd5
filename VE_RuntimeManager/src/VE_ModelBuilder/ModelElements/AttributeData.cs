/*
 * Holds one attribute's design-time properties and derives generated-code text from its initial
 * value: a named function whose body returns that value, and a SetCurrentValue call when the value
 * is a GetCategory expression. VarName comes from NamingService through BaseData's Name setter.
 */
using GarveRo;
using SynoLio.Naming;
using GarveRo.Adapter;

namespace VE_RuntimeManager.VE_ModelBuilder.ModelElements
{
    public class AttributeData : BaseData
    {

        public AttributeData()
        {
            ConstrainedType = null;
            Value = "";
            IsUniqueID = false;
            IsKey = false;
        }


        /// <summary>
        /// Never returns null, which lets callers such as ActionData call Contains and ToLower on
        /// it directly.
        /// </summary>
        public override string Name
        {
            get => base.Name ?? string.Empty;
            set => base.Name = value;
        }

        public string ConstrainedType { get; set; }
        public string Value { get; set; }

        public bool IsUniqueID { get; set; }

        public bool IsKey { get; set; }

        private string m_InitialValue;

        public bool IsConstrained => !string.IsNullOrEmpty(ConstrainedType);

        public bool IsValueNull { get; set; }

        public VAttribute MyAttribute { get; set; }
        /// <summary>
        /// An unset value reads as the two-character literal "". Setting text longer than three
        /// characters clears IsValueNull. In an object initializer that sets IsValueNull after
        /// InitialValue, as EntityClassData does, the later assignment wins.
        /// </summary>
        public string InitialValue
        {
            get
            {
                return m_InitialValue ?? "\"\"";
            }

            set
            {
                m_InitialValue = value;
                if (m_InitialValue?.Length > 3 && IsValueNull)
                {
                    IsValueNull = false;
                }
            }
        }

        /// <summary>
        /// Uses the first '(' , ',' and ')' in the whole string and returns empty as soon as any
        /// step fails. For example, "GetCategory(size, (big))" gives i=11, j=16 and k=22, so vname
        /// is "size". One space and one '(' are then skipped, giving cat "big" and the result
        /// "SetCurrentValue(size.GetCategory(big))".
        /// </summary>
        public string CategoryString
        {
            get
            {
                string vname = string.Empty;
                string cat = string.Empty;
                if (string.IsNullOrEmpty(m_InitialValue)) return string.Empty;
                var i = m_InitialValue.IndexOf("GetCategory");
                if (i < 0) return string.Empty;
                i = m_InitialValue.IndexOf('(');
                if (i > 0)
                {
                    var j = m_InitialValue.IndexOf(',');
                    if (j < 0) return string.Empty;
                    var x = m_InitialValue[j];
                    var k = m_InitialValue.IndexOf(')');
                    if (j > i + 2)
                    {
                        vname = m_InitialValue.Substring(i + 1, j - i - 1);
                        if (k > j + 2)
                        {
                            var m = j + 1;
                            x = m_InitialValue[m];
                            if (m_InitialValue[m] == ' ') m++;
                            if (m_InitialValue[m] == '(') m++;
                            cat = m_InitialValue.Substring(m, k - m);
                        }
                    }
                }
                if (string.IsNullOrEmpty(cat)) return string.Empty;
                return "SetCurrentValue(" + vname + ".GetCategory("+cat+"))";
            }
        }

        /// <summary>
        /// Adds a fixed prefix to VarName, with separator characters and dots turned into
        /// underscores, so nested names form one identifier.
        /// </summary>
        public string InitialValueFunctionName => "iniτ_" + VarName.Replace(VarNameNormalizer.RelationshipItemSeparatorChar, '_').Replace('.', '_');
        /// <summary>
        /// A value starting with "{if" is inserted as a whole function body, while any other value
        /// is wrapped in a return statement. In both cases an empty value or "" becomes
        /// (string)null.
        /// </summary>
        public string InitialValueFunctionDef
        {
            get
            {
                if (InitialValue.StartsWith("{if"))
                {
                    return string.Format("string {0}() {{ {1} }}",
                        InitialValueFunctionName,
                        string.IsNullOrEmpty(InitialValue) || InitialValue == "\"\"" ? "(string)null" : InitialValue);
                }
            
                return string.Format("string {0}() {{  return {1}; }}",
                                InitialValueFunctionName,
                                string.IsNullOrEmpty(InitialValue) || InitialValue == "\"\"" ? "(string)null" : InitialValue);
            }

        }

        protected override void SetVarName()
        {
            m_varName = NamingService.RuntimeVarNameFromDesignTimeName(m_name);
        }

        public override string ToString()
        {
            return "AttributeData : "
                + "[" + Name + "/" + VarName + "] (" + (IsKey ? "Key" : "not key") + "), (" + (IsUniqueID ? "Unique" : "Not Unique")
                + "), (" + (IsConstrained ? "Constrained to " + ConstrainedType : "Not Constrained") + " = "
                + Value;
        }
    }
}
