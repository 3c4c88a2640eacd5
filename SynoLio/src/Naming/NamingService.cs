using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace SynoLio.Naming
{
    /// <summary>
    /// Runtime names of variables and types. All names are normalized as
    /// VarNameNormalizer.FromUserInputForm does (trimmed, lower case, white space runs to '_').
    /// A type name may carry a path of containers separated by '.', e.g. "EntitySpace.Resource";
    /// a collection is written "Type[Key1,Key2]" (or "Type[]" for all entities of the type), and
    /// its type is named like its runtime name: "Coll_" + type + "_by_" + each key.
    /// </summary>
    public static partial class NamingService
    {
        private const string CollectionPrefix = "Coll_";
        public const string COLLECTION_VAR_PREFIX = CollectionPrefix;
        private const string KeySeparator = "_by_";

        /// <summary>
        /// The field name of a variable, attribute or reference in generated code: the normalized
        /// name, with a leading '_' when it is a C# keyword ("Unit Cost" gives "unit_cost",
        /// "Event" gives "_event"). This is the form the expression code generator gives the
        /// names it reads in formulas.
        /// </summary>
        public static string RuntimeVarNameFromDesignTimeName(string designTimeName)
        {
            return designTimeName.FromUserInputForm(prependVarKeyword: true);
        }

        /// <summary>
        /// The class name of an entity type, action or attribute type: the last segment of its path,
        /// normalized. "Person" gives "person", "EntitySpace.Resource" gives "resource". A
        /// bracketed part is kept as it is normalized ("Trucks[Depot]" gives "trucks[depot]").
        /// Null or empty input is returned as is.
        /// </summary>
        public static string RuntimeTypePathlessNameForEntity_Action_OrAttribute(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return name;
            }
            return LastPathSegment(name).FromUserInputForm(false);
        }

        /// <summary>
        /// Whether a name can name a model item in equations, as the equation lexer reads a name:
        /// words of letters, digits, '_' and '$' separated by blanks, the first word starting with
        /// a letter, '_' or '$'. errorText says what is wrong, or is null.
        /// </summary>
        public static bool IsValidModelItemName(string name, out string errorText)
        {
            errorText = Regex.IsMatch(name ?? "", @"\A[\p{L}_$][\p{L}\d_$]*([ \t]+[\p{L}\d_$]+)*\z") ? null
                : "A name starts with a letter, '_' or '$' and holds only letters, digits, '_', '$' and blanks between words";
            return errorText == null;
        }

        public static bool IsValidModelItemName(string name) => IsValidModelItemName(name, out _);

        /// <summary>
        /// The type name with its path, each segment normalized: "EntitySpace.Resource" gives
        /// "entityspace.resource", "Person" gives "person". A collection in the last segment
        /// becomes its collection type name: "Trucks[Depot]" gives "Coll_trucks_by_depot". Null
        /// or empty input is returned as is.
        /// </summary>
        public static string FullTypeNameFor(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return name;
            }

            string last = LastPathSegment(name);
            string path = name.Substring(0, name.Length - last.Length);
            string normalizedPath = path.Length == 0
                ? ""
                : string.Join(".", path.TrimEnd('.').Split('.').Select(segment => segment.FromUserInputForm(false))) + ".";
            string normalizedLast = last.IndexOf('[') < 0
                ? last.FromUserInputForm(false)
                : GetCollectionTypeNameFromRuntimeTypeName(last, false);
            return normalizedPath + normalizedLast;
        }

        /// <summary>
        /// The type name of a collection written "Type[Key1,Key2]", design-time or normalized:
        /// "Coll_" + the pathless type + "_by_" + each key, all normalized. "Resource[EntitySpace]"
        /// and "resource[entityspace]" give "Coll_resource_by_entityspace", "Trucks[]" gives
        /// "Coll_trucks", the same as GetCollectionRuntimeNameFromCollectionName for names without
        /// a path. A name without '[' gives the pathless entity type name. The generated types
        /// all live in one namespace that this library does not know, so the name is returned
        /// unqualified whatever includeGlobalKeywordForType says. Null or empty input is returned
        /// as is.
        /// </summary>
        public static string GetCollectionTypeNameFromRuntimeTypeName(string runtimeTypeName, bool includeGlobalKeywordForType)
        {
            if (string.IsNullOrEmpty(runtimeTypeName))
            {
                return runtimeTypeName;
            }

            int open = runtimeTypeName.IndexOf('[');
            if (open < 0)
            {
                return RuntimeTypePathlessNameForEntity_Action_OrAttribute(runtimeTypeName);
            }

            string typeName = RuntimeTypePathlessNameForEntity_Action_OrAttribute(runtimeTypeName.Substring(0, open));
            return CollectionPrefix + typeName + string.Concat(KeyNames(runtimeTypeName).Select(key => KeySeparator + key));
        }

        /// <summary>
        /// The type name of a collection from its element type's runtime type name ("person", or
        /// "person[city]" as a collection capsule gives it) and its key name as
        /// GetKeyNameFromCollectionName gives it: "Coll_person_by_city"; "Coll_person" without a
        /// key. The same name GetCollectionRuntimeNameFromCollectionName gives the collection.
        /// </summary>
        public static string GetCollectionTypeNameForTypeAndKey(string runtimeTypeName, string keyName)
        {
            string typeName = GetElementTypeNameFromCollectionTypeName(runtimeTypeName);
            return CollectionPrefix + typeName + (string.IsNullOrEmpty(keyName) ? "" : KeySeparator + keyName);
        }

        /// <summary>
        /// The field name of a collection in generated code, from its design-time name and key
        /// name: the collection's type name ("Person[City]" with key "city" gives
        /// "Coll_person_by_city").
        /// </summary>
        public static string RuntimeTypePathlessNameForCollection(string collectionName, string keyName)
        {
            return GetCollectionTypeNameForTypeAndKey(collectionName, keyName);
        }

        /// <summary>
        /// The type a reference's generated field is declared with: the reference's target type,
        /// which is already a runtime type name (an entity type's pathless name, or a collection's
        /// type name).
        /// </summary>
        public static string GetTargetTypeForReference(string targetType)
        {
            return targetType;
        }

        /// <summary>
        /// The key part of a collection name, normalized: "Trucks[Home Depot]" gives
        /// "home_depot"; several keys are joined by "_by_" ("Trips[From,To]" gives "from_by_to").
        /// A name without keys ("Trucks[]" or no brackets) gives "", null gives null.
        /// </summary>
        public static string GetKeyNameFromCollectionName(string collectionName)
        {
            if (collectionName == null)
            {
                return null;
            }
            return string.Join(KeySeparator, KeyNames(collectionName));
        }

        /// <summary>
        /// The class name of the members of a collection, from its design-time name
        /// ("Person[City]" gives "person") or from its type name ("Coll_person_by_city" gives
        /// "person"). Any other name gives its pathless type name. Null or empty input is returned
        /// as is.
        /// </summary>
        public static string GetElementTypeNameFromCollectionTypeName(string collectionTypeName)
        {
            if (string.IsNullOrEmpty(collectionTypeName))
            {
                return collectionTypeName;
            }

            int open = collectionTypeName.IndexOf('[');
            if (open >= 0)
            {
                return RuntimeTypePathlessNameForEntity_Action_OrAttribute(collectionTypeName.Substring(0, open));
            }

            string typeName = collectionTypeName.Trim();
            if (typeName.StartsWith(CollectionPrefix, StringComparison.Ordinal))
            {
                typeName = typeName.Substring(CollectionPrefix.Length);
                int separator = typeName.IndexOf(KeySeparator, StringComparison.Ordinal);
                return separator < 0 ? typeName : typeName.Substring(0, separator);
            }
            return RuntimeTypePathlessNameForEntity_Action_OrAttribute(typeName);
        }

        /// <summary>
        /// The text after the last '.' that comes before any '['; the whole name when there is
        /// none. "EntitySpace.Resource[Site.Id]" gives "Resource[Site.Id]".
        /// </summary>
        private static string LastPathSegment(string name)
        {
            int open = name.IndexOf('[');
            int lastDot = (open < 0 ? name : name.Substring(0, open)).LastIndexOf('.');
            return lastDot < 0 ? name : name.Substring(lastDot + 1);
        }

        /// <summary>
        /// The normalized keys between the first '[' and the next ']' (or the end), skipping
        /// blank ones; none when there is no '['.
        /// </summary>
        private static IEnumerable<string> KeyNames(string collectionName)
        {
            int open = collectionName.IndexOf('[');
            if (open < 0)
            {
                return Enumerable.Empty<string>();
            }
            int close = collectionName.IndexOf(']', open + 1);
            string keys = close < 0
                ? collectionName.Substring(open + 1)
                : collectionName.Substring(open + 1, close - open - 1);
            return keys.Split(',')
                .Where(key => !string.IsNullOrWhiteSpace(key))
                .Select(key => key.FromUserInputForm(false))
                .ToList();
        }
    }
}
