using System;
using System.Text;

namespace SynoLio.Naming
{
    /// <summary>
    /// Turns names typed by model authors into the names used at runtime and in generated code.
    /// </summary>
    public static partial class VarNameNormalizer
    {
        /// <summary>
        /// Joins a reference (or a new entity) and one of its items in the name of an action's
        /// surrogate item: "newOrder●qty".
        /// </summary>
        public const char RelationshipItemSeparatorChar = '●';

        /// <summary>
        /// Trims the name, turns each run of white space into one '_' and, by default, lower-cases it;
        /// all other characters (dots, brackets, operators, digits) are kept. A result that is a C#
        /// keyword gets a leading '_', e.g. "null" becomes "_null", with prependVarKeyword or without,
        /// so that an item is stored and found under one name; "true" and "false" stay literals. With allowPeriods false each '.' also becomes '_', so the result
        /// is one name segment ("Sales.Total" gives "sales_total"). Null or empty input is returned
        /// as is.
        /// </summary>
        public static string FromUserInputForm(this string name, bool prependVarKeyword = false, bool convertToLower = true,
            bool allowPeriods = true)
        {
            if (string.IsNullOrEmpty(name))
            {
                return name;
            }

            var result = new StringBuilder(name.Length);
            bool inWhiteSpace = false;
            foreach (char c in name.Trim())
            {
                if (char.IsWhiteSpace(c))
                {
                    inWhiteSpace = true;
                    continue;
                }
                if (inWhiteSpace)
                {
                    result.Append('_');
                    inWhiteSpace = false;
                }
                result.Append(c == '.' && !allowPeriods ? '_' : c);
            }

            string runtimeName = convertToLower ? result.ToString().ToLowerInvariant() : result.ToString();

            const string csharpKeywords =
                " abstract as base bool break byte case catch char checked class const continue decimal default"
                + " delegate do double else enum event explicit extern finally fixed float for foreach goto if"
                + " implicit in int interface internal is lock long namespace new null object operator out"
                + " override params private protected public readonly ref return sbyte sealed short sizeof"
                + " stackalloc static string struct switch this throw try typeof uint ulong unchecked unsafe"
                + " ushort using virtual void volatile while ";
            if (runtimeName.Length > 0 && csharpKeywords.IndexOf(" " + runtimeName + " ", StringComparison.Ordinal) >= 0)
            {
                runtimeName = "_" + runtimeName;
            }

            return runtimeName;
        }

        /// <summary>
        /// The normalized name (as FromUserInputForm, lower case) with every character that cannot
        /// be in a C# identifier turned into '_', for use inside generated method names: "Unit
        /// Cost" gives "unit_cost", "Fleet.Size[1]" gives "fleet_size_1_". Null or empty input is
        /// returned as is.
        /// </summary>
        public static string GeneratedCodeMethodName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return name;
            }

            char[] methodName = name.FromUserInputForm(false).ToCharArray();
            for (int i = 0; i < methodName.Length; i++)
            {
                if (!char.IsLetterOrDigit(methodName[i]) && methodName[i] != '_')
                {
                    methodName[i] = '_';
                }
            }
            return new string(methodName);
        }

        /// <summary>
        /// The item name a diagram label shows: the label's text with each run of white space
        /// (line breaks of a wrapped label too) as one blank, trimmed.
        /// </summary>
        public static string DiagramTextToItemName(string labelText) =>
            labelText == null ? null : string.Join(" ", labelText.Split((char[])null, StringSplitOptions.RemoveEmptyEntries));

        /// <summary>
        /// The display form of an entity type's runtime name, the reverse of
        /// NamingService.GetCollectionRuntimeNameFromCollectionName: "Coll_trucks_by_depot" gives
        /// "trucks[depot]", "Coll_trips_by_from_by_to" gives "trips[from,to]" and "Coll_trucks"
        /// gives "trucks[]". Null and any other name are returned as is.
        /// </summary>
        public static string DenormalizeEntityTypeName(this string entityTypeName)
        {
            if (entityTypeName == null || !entityTypeName.StartsWith("Coll_", StringComparison.Ordinal))
            {
                return entityTypeName;
            }
            string[] parts = entityTypeName.Substring("Coll_".Length).Split(new[] { "_by_" }, StringSplitOptions.None);
            return parts[0] + "[" + string.Join(",", parts, 1, parts.Length - 1) + "]";
        }
    }

    /// <summary>
    /// Naming rules that tie model item names to runtime names.
    /// </summary>
    public static partial class NamingService
    {
        /// <summary>
        /// A plain entity type name gives its normalized name. A collection name "Type[Key1,Key2]"
        /// gives "Coll_" + type + "_by_" + each key, all normalized, e.g. "Trucks[Depot]" becomes
        /// "Coll_trucks_by_depot" and "Trucks[]" becomes "Coll_trucks".
        /// </summary>
        public static string GetCollectionRuntimeNameFromCollectionName(string collectionName)
        {
            if (collectionName == null || collectionName.IndexOf('[') < 0)
            {
                return collectionName.FromUserInputForm(false);
            }

            string[] parts = collectionName.Split('[', ']');
            var runtimeName = new StringBuilder("Coll_");
            runtimeName.Append(parts[0].FromUserInputForm(false));
            foreach (string key in parts[1].Split(','))
            {
                if (!string.IsNullOrWhiteSpace(key))
                {
                    runtimeName.Append("_by_").Append(key.FromUserInputForm(false));
                }
            }
            return runtimeName.ToString();
        }
    }

    /// <summary>
    /// Gives the runtime form of attribute literals (quoted string values in formulas).
    /// </summary>
    public static class AttributeLiteralNormalizer
    {
        /// <summary>
        /// Normalizes like VarNameNormalizer (trimmed, lower case, white space runs to '_') and turns
        /// any other character that cannot be in an identifier into '_'; dots are kept, since
        /// LiteralStringManager.GCVariableName replaces them. "High Income" and "high  income" both
        /// become "high_income".
        /// </summary>
        public static string Normalize(string literal)
        {
            char[] runtimeValue = literal.FromUserInputForm(false, true).ToCharArray();
            for (int i = 0; i < runtimeValue.Length; i++)
            {
                char c = runtimeValue[i];
                if (!char.IsLetterOrDigit(c) && c != '_' && c != '.')
                {
                    runtimeValue[i] = '_';
                }
            }
            return new string(runtimeValue);
        }
    }
}
