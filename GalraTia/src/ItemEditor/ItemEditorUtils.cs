using System;
using System.Windows.Forms;

using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;

using SynoLio;
using GarveRo;
using SynoLio.Naming;

namespace GalraTia.ItemEditor
{
    internal static class ItemEditorUtils
    {
        public static string ErrorTextForRenameCandidate(IModelTreeNode item, string newName)
        {
            Capsule capsule = item.Parent as Capsule;
            Model model = item.ParentModel() as Model;

            if (!NamingService.IsValidModelItemName(newName, out var errorText))
            {
                return errorText?.Replace("&", "&&"); // if we have ONLY an & at the end of a control, it gets literally printed; to get an & printed, it needs to be && escaped
            }

            // The lookup is scoped to the parent capsule's tag; items with no capsule parent pass
            // null.
            IModelTreeNode existingItem = model.GetModelItem(capsule?.MyTag, item.TargetTreeNodeType, newName);
            // The lookup finds the item itself, so keeping its current name is not reported as a
            // conflict.
            if (existingItem == item)
            {
                return string.Empty;
            }

            if (!Model.IsNameAvailableFor(item, newName))
            {
                // An empty string means the name is acceptable; any other text is the error to
                // show.
                return "The name \"" + newName + "\" is already in use or reserved";
            }

            return string.Empty;
        }
    }
}
