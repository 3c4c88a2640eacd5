using System;
using System.Collections.Generic;
using System.Xml.Linq;
using GarveRo.ModelMaps;
using GarveRo.Rename;

namespace GarveRo
{
    /// <summary>
    /// Decides which capsules a <see cref="ModelMap"/> shows. The kinds are the subclasses in
    /// ModelMaps/ModelMapNodeFilters.cs, one per <see cref="ModelMapNodeFilterType"/>.
    /// Stored in the model map's XML as
    /// <c>&lt;Filter Type="ExcludeSpecificItems"&gt;…config elements…&lt;/Filter&gt;</c>.
    /// </summary>
    public abstract class ModelMapNodeFilter
    {
        /// <summary>Name of the element the filter is stored as (read back by ModelMapSerializer).</summary>
        public const string Filter_El = "Filter";
        /// <summary>Attribute holding the <see cref="FilterType"/> name.</summary>
        public const string Type_At = "Type";

        /// <summary>
        /// Removes from <paramref name="displayCapsules"/> the capsules this filter hides, given the
        /// causal connections (source, target) between capsules.
        /// </summary>
        public abstract void Filter(IList<Capsule> displayCapsules, IEnumerable<Tuple<Capsule, Capsule>> connections, Model model);

        /// <summary>Follows capsule renames in whatever the filter stores about capsules.</summary>
        public abstract void UpdateRenamedCapsules(IEnumerable<RenameDescriptor> renames);

        /// <summary>An independent copy.</summary>
        public abstract ModelMapNodeFilter Duplicate();

        public abstract ModelMapNodeFilterType FilterType { get; }

        /// <summary>The filter's own settings, written as children of the Filter element.</summary>
        protected abstract IEnumerable<XElement> MakeConfigElements();

        public XElement ToXmlElement()
        {
            return new XElement(Filter_El,
                new XAttribute(Type_At, FilterType.ToString()),
                MakeConfigElements());
        }

        /// <summary>
        /// Reads a filter written by <see cref="ToXmlElement"/>. Gives null (no filter) when the
        /// type is missing or unknown, or when the filter's settings are missing.
        /// </summary>
        public static ModelMapNodeFilter NewFromXmlElement(XElement filterElem)
        {
            if (filterElem == null)
                return null;

            string typeStr = (string)filterElem.Attribute(Type_At);
            if (typeStr == null || !Enum.TryParse(typeStr, false, out ModelMapNodeFilterType filterType)
                || !Enum.IsDefined(typeof(ModelMapNodeFilterType), filterType))
                return null;

            switch (filterType)
            {
                case ModelMapNodeFilterType.ExcludeSoloNodes:
                    return new ExcludeSoloNodesFilter();
                case ModelMapNodeFilterType.ExcludeSpecificItems:
                    return ExcludeSpecificNodesFilter.FromConfigElements(filterElem);
                case ModelMapNodeFilterType.IncludeSpecificItems:
                    return IncludeSpecificNodesFilter.FromConfigElements(filterElem);
                case ModelMapNodeFilterType.SingleEntityTypeLinks:
                    return SingleEntityTypeConnectionsFilter.FromConfigElements(filterElem);
                default:
                    return null;
            }
        }
    }
}
