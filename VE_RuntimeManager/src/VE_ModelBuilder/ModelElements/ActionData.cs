/*
 * Builds the data for one action on top of what EntityClassData's constructor collects, then sorts
 * out every stock, flow, auxiliary and attribute whose name contains the relationship separator
 * character. Separator stocks move into AltStocks. Separator attributes go to NewAttributes or
 * NotNewAttributes, depending on whether their first segment starts with "new". Separator flows
 * and auxiliaries are dropped. Expressions that stay are rewritten through
 * ConvertFromSurrogateSeparator. The two Propagate methods turn the set-aside stocks and
 * attributes into generated assignment lines, so they rely on that sorting having been done by the
 * constructor.
 */
using System.Collections.Generic;
using System.Text;
using SynoLio;
using SynoLio.Naming;
using GarveRo.Adapter;

namespace VE_RuntimeManager.VE_ModelBuilder.ModelElements
{
    public class ActionData : EntityClassData
    {
        public List<StockData> AltStocks { get; set; }
        public List<AttributeData> NewAttributes { get; set; }
        public List<AttributeData> NotNewAttributes { get; set; }

        public ActionData(IEntityDefinition entityDef, EntitySet entitySet)
            : base(entityDef, entitySet, null, false)
        {
            AltStocks = new List<StockData>();
            NewAttributes = new List<AttributeData>();
            NotNewAttributes = new List<AttributeData>();
            ModelDefiniiton = entitySet.MyGarveRo; // EntityClassData does not set this

            // Each loop walks a ToArray snapshot so that removing from the live list does not
            // break the enumeration. The initial value is converted even for stocks just moved to
            // AltStocks.
            foreach (var stock in Stocks.ToArray())
            {
                if (stock.Name.Contains(VarNameNormalizer.RelationshipItemSeparatorChar))
                {
                    Stocks.Remove(stock);
                    AltStocks.Add(stock);
                }

                stock.InitialValue = ConvertFromSurrogateSeparator(stock.InitialValue);
            }

            // Flows removed here still get their end links and rate rewritten, because the
            // conversion steps run for every flow in the snapshot.
            foreach (var flow in Flows.ToArray())
            {
                if (flow.Name.Contains(VarNameNormalizer.RelationshipItemSeparatorChar))
                {
                    Flows.Remove(flow);
                }

                // From and To start as null in FlowData, so each end is checked before its text is
                // converted.
                if (flow.From != null)
                {
                    flow.From.LinkContent = ConvertFromSurrogateSeparator(flow.From.LinkContent);
                }

                if (flow.To != null)
                {
                    flow.To.LinkContent = ConvertFromSurrogateSeparator(flow.To.LinkContent);
                }

                flow.HowMuch = ConvertFromSurrogateSeparator(flow.HowMuch);
            }

            foreach (var aux in Auxiliaries.ToArray())
            {
                if (aux.Name.Contains(VarNameNormalizer.RelationshipItemSeparatorChar))
                {
                    Auxiliaries.Remove(aux);
                }

                aux.HowMuch = ConvertFromSurrogateSeparator(aux.HowMuch);
            }

            foreach (var attr in Attributes.ToArray())
            {
                // An attribute named "parent" in any letter case is dropped before any other
                // handling, and its value is not converted.
                if (attr.Name.ToLower().Equals("parent"))
                {
                    Attributes.Remove(attr);
                    continue;
                }
                if (attr.Name.Contains(VarNameNormalizer.RelationshipItemSeparatorChar))
                {
                    Attributes.Remove(attr);
                    // Whether the attribute is "new" is decided by the same first-segment test
                    // that ConvertFromSurrogateSeparator uses.
                    if (IsNewSurrogate(attr.Name)) NewAttributes.Add(attr);
                    else NotNewAttributes.Add(attr);
                }

                attr.InitialValue = ConvertFromSurrogateSeparator(attr.InitialValue);
            }

            // References named exactly "invoker" or "parent" are removed, and so is any whose name
            // equals the normalized form of one of the action's specific reference names. This
            // reads MyAction, which the base constructor sets for actions.
            foreach (var r in References.ToArray())
            {
                if (r.Name == "invoker" || r.Name == "parent")
                {
                    References.Remove(r);
                }

                foreach (var specialRefName in MyAction.SpecificReferenceNames())
                {
                    if (r.Name == VarNameNormalizer.FromUserInputForm(specialRefName))
                    {
                        References.Remove(r);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Emits one line per AltStock that has a non-empty initial value, setting
        /// "&lt;prefix&gt;&lt;name&gt;_CURRENT" and its _HASBEENINITIALIZED flag. The name is the
        /// converted stock VarName, and only the text after its last dot is looked up in the type
        /// to create or delete. For example, a converted name ending in ".qty" checks variable
        /// "qty", and the line is written only if that variable is missing or IsNecessary.
        /// </summary>
        public string PropagateStockFlowAuxAndAttributeCharacteristicsToNew(string prefix)
        {
            var capsuleName = CompilableEntityTypeToCreateOrDelete;
            // When ModelDefiniiton is null, ct and vbl are null, so every stock with an initial
            // value is emitted.
            var ct = ModelDefiniiton?.EntityTypeOrCollection(capsuleName);
            var sb = new StringBuilder();
            foreach (var altStock in AltStocks)
            {
                if (!string.IsNullOrEmpty(altStock.InitialValue))
                {
                    var fullVarName = prefix + ConvertFromSurrogateSeparator(altStock.VarName);
                    var last = fullVarName.LastIndexOf(".");
                    var end = fullVarName.Substring(last + 1);
                    var vbl = ct?.GetVariable(end);
                    if (vbl == null || vbl.IsNecessary)
                    {
                        sb.AppendFormat("{0}_CURRENT = {1}; {0}_HASBEENINITIALIZED = true;\r\n", fullVarName, altStock.InitialValue);
                    }
                }
            }

            foreach (var newAtt in NewAttributes)
            {
                // Values that are empty once quotes are trimmed, such as the "" that AttributeData
                // returns when unset, are skipped. Others are emitted as a lambda assigned to
                // InitialValue.
                if (newAtt.InitialValue != null && newAtt.InitialValue.Trim ('"')!= string.Empty)
                {
                    sb.AppendFormat("{0}{1}.InitialValue = ()=>{2};\r\n", prefix, ConvertFromSurrogateSeparator(newAtt.VarName), newAtt.InitialValue);
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Unlike new attributes, these are assigned directly to CurrentValue, using the value text
        /// as it is.
        /// </summary>
        public string PropagateOtherAttributes(string prefix)
        {
            var sb = new StringBuilder();
            foreach (var newAtt in NotNewAttributes)
            {
                if (newAtt.InitialValue != null && newAtt.InitialValue.Trim('"') != string.Empty)
                {
                    sb.AppendFormat("{0}{1}.CurrentValue = {2};\r\n", prefix, ConvertFromSurrogateSeparator(newAtt.VarName), newAtt.InitialValue);
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// from must not be null. With the separator, only the first two segments are used. If the
        /// first segment starts with "new" (any case), the result is "m_" plus its first three
        /// characters as written, then the normalized rest, a dot and the normalized second
        /// segment, with ".currentvalue" recased to ".CurrentValue". Any other pair A and B becomes
        /// "A.referredtoentity.B". Every input, with or without the separator, then goes through
        /// OptimizeGeneratedInstruction with the action's reference names.
        /// </summary>
        internal string ConvertFromSurrogateSeparator(string from)
        {
            if (from.Contains(VarNameNormalizer.RelationshipItemSeparatorChar))
            {
                var s = from.Split(VarNameNormalizer.RelationshipItemSeparatorChar);
                if (s[0].StartsWith("new", System.StringComparison.OrdinalIgnoreCase))
                {
                    from = "m_" + s[0].Substring(0, 3) + VarNameNormalizer.FromUserInputForm(s[0].Substring(3)) + "." + VarNameNormalizer.FromUserInputForm(s[1]);
                    from = from.Replace(".currentvalue", ".CurrentValue");
                }
                else
                {
                    from = s[0] + ".referredtoentity." + s[1];
                }
            }

            from = ActionExpressions.OptimizeGeneratedInstruction(from, MyAction.SpecificReferenceNames());

            return from;
        }

        /// <summary>
        /// Returns true only for a separator name whose first segment starts with "new" in any
        /// case.
        /// </summary>
        private bool IsNewSurrogate(string from)
        {
            if (from.Contains(VarNameNormalizer.RelationshipItemSeparatorChar))
            {
                var s = from.Split(VarNameNormalizer.RelationshipItemSeparatorChar);
                return s[0].StartsWith("new", System.StringComparison.OrdinalIgnoreCase);
            }

            return false;
        }
    }
}
