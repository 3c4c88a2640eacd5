/*
 * Holds two in-memory tables, Attributes and References, each built with its columns and added to
 * the data set in the constructor, so they can be reached through Tables as well as through the
 * typed properties. The Add...Row helpers add values by position, so their argument order must
 * match the column order.
 */
using System.Data;

namespace GalraTia
{
    /// <summary>
    /// The tables of a capsule's attributes and references that the diagram window's header grids
    /// show.
    /// </summary>
    public partial class DS_CapsuleLists : DataSet
    {
        public AttributesDataTable Attributes { get; } = new AttributesDataTable();
        public ReferencesDataTable References { get; } = new ReferencesDataTable();

        public DS_CapsuleLists()
        {
            Tables.Add(Attributes);
            Tables.Add(References);
        }

        public class AttributesDataTable : DataTable
        {
            public AttributesDataTable() : base("Attributes")
            {
                Columns.Add("Name");
                Columns.Add("EntityReference");
                // Only IsKey has a type; Name and EntityReference take the default column type,
                // string.
                Columns.Add("IsKey", typeof(bool));
            }

            public void AddAttributesRow(string name, string entityReference, bool isKey) => Rows.Add(name, entityReference, isKey);
        }

        public class ReferencesDataTable : DataTable
        {
            public ReferencesDataTable() : base("References")
            {
                Columns.Add("Name");
                Columns.Add("EntityReference");
                Columns.Add("Condition");
            }

            public void AddReferencesRow(string name, string entityReference, string condition) => Rows.Add(name, entityReference, condition);
        }
    }
}
