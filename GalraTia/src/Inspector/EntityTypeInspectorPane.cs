/*
 * Builds an inspector pane for one entity type: it picks the header icon by whether the type is a
 * data entity, and puts a properties editor into the properties tab.
 */
using VentityGlobals;
using GalraTia.ItemEditor;
using GarveRo;

namespace GalraTia.Inspector
{
    public class EntityTypeInspectorPane : CapsuleInspectorPane
    {
        /// <summary>
        /// The cast relies on the base holding the EntityType passed to the constructor.
        /// </summary>
        public EntityType TargetEntityType => (EntityType)TargetCapsule;

        private EntityTypePropertiesPane _propertiesPane;

        protected override string PaletteTitle => "Entity Type Inspector";

        /// <summary>
        /// This hands the editor made in the constructor to the base class.
        /// </summary>
        protected override IModelItemEditor PropertiesPane => _propertiesPane;

        public EntityTypeInspectorPane(ModelDocument modelDoc, EntityType enttype, IAppCommandTarget app) : base(modelDoc, enttype, app)
        {
            headerIconLabel.ImageKey = enttype.IsDataEntity ? DATAENTITYTYPE_ICONNAME : ENTITYTYPE_ICONNAME;

            _propertiesPane = new EntityTypePropertiesPane(modelDoc, enttype, app);

            // Fill docking makes the editor take up the whole tab page.
            _propertiesPane.Dock = System.Windows.Forms.DockStyle.Fill;
            propertiesTabPage.Controls.Add(_propertiesPane);
        }

    }
}
