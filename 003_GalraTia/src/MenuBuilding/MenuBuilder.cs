using System.Linq;
using System.Windows.Forms;
using GarveRo;

namespace GalraTia.MenuBuilding
{
    /// <summary>Adds the shared model-item commands to the program's context menus.</summary>
    public static class MenuBuilder
    {
        /// <summary>
        /// Puts "Causes Tree" and "Uses Tree" for the item at the end of the menu, replacing the
        /// ones an earlier opening put there; with no item they are disabled.
        /// </summary>
        public static void AddCausalTreeMenuItems(IAppCommandTarget app, ICausalTreeNode item, ContextMenuStrip menu)
        {
            foreach (var old in menu.Items.OfType<ToolStripItem>().Where(i => i.Name == "causesTreeMenuItem" || i.Name == "usesTreeMenuItem").ToList())
                menu.Items.Remove(old);
            menu.Items.Add(new ToolStripMenuItem("Causes Tree", null, (s, e) => app.DoCausalTree(item, true), "causesTreeMenuItem") { Enabled = item != null });
            menu.Items.Add(new ToolStripMenuItem("Uses Tree", null, (s, e) => app.DoCausalTree(item, false), "usesTreeMenuItem") { Enabled = item != null });
        }
    }
}
