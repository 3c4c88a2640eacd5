/*
 * Holds a pane's name and associated entity; the entity's DisplayName gives property grids the
 * label "Associate To Entity".
 */
using System.ComponentModel;

namespace GalraTia.ItemEditor
{
    public class MultichartPaneProperties
    {
        public string Name { get; set; }

        [DisplayName("Associate To Entity")]
        public string AssociatedEntity { get; set; }
        public MultichartPaneProperties(string name, string entity)
        {
            Name = name;
            AssociatedEntity = entity;
        }
    }
}
