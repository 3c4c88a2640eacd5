/*
 * Shows an inspector for a collection capsule. The constructor builds a properties pane and places
 * it in the properties tab. The name and subscript label methods split the collection's name at
 * its first '['.
 */
using VentityGlobals;
using GarveRo;

namespace GalraTia.Inspector
{
    public class CollectionInspectorPane : CapsuleInspectorPane
    {
        /// <summary>
        /// Create properties inspector table
        /// </summary>
        private CollectionPropertiesPane _propertiesPane;

        /// <summary>
        /// The cast throws if the base holds a capsule that is not a VCollection.
        /// </summary>
        public VCollection TargetCollection { get { return (VCollection)TargetCapsule; } }

        protected override string PaletteTitle { get { return "Collection Inspector"; } }
        protected override ItemEditor.IModelItemEditor PropertiesPane { get { return _propertiesPane; } }

        public CollectionInspectorPane(ModelDocument modelDoc, VCollection collection, IAppCommandTarget app) 
            : base(modelDoc, collection, app)
        {
            this.headerIconLabel.ImageKey = COLLECTION_ICONNAME;

            _propertiesPane = new CollectionPropertiesPane(modelDoc, collection, app);
            // Fill docking makes the properties pane take up the whole tab page.
            _propertiesPane.Dock = System.Windows.Forms.DockStyle.Fill;
            propertiesTabPage.Controls.Add(_propertiesPane);
        }

        //Implement abstract functions
        protected override string GetNameLabelText()
        {
            string collectionName = TargetCollection.Name;
            // For example, "Sales[Region]" gives the name label "Sales", and a name with no '[' is
            // returned whole.
            int subscriptPos = collectionName.IndexOf('[');
            if (subscriptPos > -1)
            {
                return collectionName.Substring(0, subscriptPos);
            }

            return collectionName;
        }

        protected override string GetSubscriptLabelText()
        {
            string collectionName = TargetCollection.Name;
            int subscriptPos = collectionName.IndexOf('[');
            if (subscriptPos > -1)
            {
                // The subscript keeps its bracket: "Sales[Region]" gives "[Region]".
                return collectionName.Substring(subscriptPos);
            }

            return "";
        }
    }
}
