/*
 * Inspector panes for actions, components and macros. Each pane sets its header icon, builds the
 * properties editor for its kind, docks it to fill the base's properties tab, and returns it
 * through PropertiesPane. Components share PlainCapsuleInspectorPane, which uses the general
 * capsule properties editor; actions and macros each build their own.
 */
using System.Windows.Forms;
using GalraTia.ItemEditor;
using GarveRo;

namespace GalraTia.Inspector
{
    /// <summary>
    /// The inspector of a capsule kind with no properties of its own beyond name and description:
    /// components.
    /// </summary>
    public abstract class PlainCapsuleInspectorPane : CapsuleInspectorPane
    {
        /// <summary>
        /// Built once in the constructor and returned by PropertiesPane for the pane's whole life.
        /// </summary>
        private readonly CapsulePropertiesPane _propertiesPane;

        protected override IModelItemEditor PropertiesPane => _propertiesPane;

        protected PlainCapsuleInspectorPane(ModelDocument modelDoc, Capsule capsule, IAppCommandTarget app, string iconName) : base(modelDoc, capsule, app)
        {
            // The icon key comes from the subclass, which is the only thing besides the title that
            // sets a plain kind apart.
            headerIconLabel.ImageKey = iconName;
            _propertiesPane = new CapsulePropertiesPane(modelDoc, capsule, app) { Dock = DockStyle.Fill };
            propertiesTabPage.Controls.Add(_propertiesPane);
        }
    }

    /// <summary>
    /// Shows an action with ActionPropertiesPane in place of the general capsule properties editor.
    /// </summary>
    public class ActionInspectorPane : CapsuleInspectorPane
    {
        private readonly ActionPropertiesPane _propertiesPane;

        protected override string PaletteTitle => "Action Inspector";

        protected override IModelItemEditor PropertiesPane => _propertiesPane;

        public ActionInspectorPane(ModelDocument modelDoc, VAction action, IAppCommandTarget app) : base(modelDoc, action, app)
        {
            headerIconLabel.ImageKey = ACTION_ICONNAME;
            _propertiesPane = new ActionPropertiesPane(modelDoc, action, app) { Dock = DockStyle.Fill };
            propertiesTabPage.Controls.Add(_propertiesPane);
        }
    }

    /// <summary>
    /// Passes only its icon and title; the plain base builds the properties editor.
    /// </summary>
    public class ComponentInspectorPane : PlainCapsuleInspectorPane
    {
        protected override string PaletteTitle => "Component Inspector";

        public ComponentInspectorPane(ModelDocument modelDoc, VComponent component, IAppCommandTarget app) : base(modelDoc, component, app, COMPONENT_ICONNAME) { }
    }

    /// <summary>
    /// Shows a macro with MacroPropertiesPane docked in the properties tab.
    /// </summary>
    public class MacroInspectorPane : CapsuleInspectorPane
    {
        private readonly MacroPropertiesPane _propertiesPane;

        protected override string PaletteTitle => "Macro Inspector";

        protected override IModelItemEditor PropertiesPane => _propertiesPane;

        public MacroInspectorPane(ModelDocument modelDoc, VUserMacro macro, IAppCommandTarget app) : base(modelDoc, macro, app)
        {
            headerIconLabel.ImageKey = MACRO_ICONNAME;
            _propertiesPane = new MacroPropertiesPane(modelDoc, macro, app) { Dock = DockStyle.Fill };
            propertiesTabPage.Controls.Add(_propertiesPane);
        }
    }
}
