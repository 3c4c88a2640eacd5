// Stand-in for DevExpress.XtraTreeList's option objects and enums, written from this program's
// callers. The options the WinForms TreeView can follow are handed to it; the rest are kept.
using System.Windows.Forms;

namespace DevExpress.XtraTreeList
{
    /// <summary>
    /// Only ShowRoot, ShowCheckBoxes and CheckBoxStyle act on the wrapped TreeView; every other
    /// option here is a plain stored value.
    /// </summary>
    public enum DefaultNodeCheckBoxStyle { Default, Check, Radio }
    public enum DragNodesMode { None, Single, Multiple }
    public enum DropNodesMode { Default, Standard, Advanced }
    public enum FilterMode { Default, Standard, Extended, Smart, ParentBranch, EntireBranch }
    public enum NodeChangeTypeEnum { Expanded, CheckedState, StateImageIndex, ImageIndex, SelectImageIndex, Tag }
    public enum ColumnSortMode { Default, Value, DisplayText, Custom }

    public class TreeListOptionsView
    {
        readonly TreeView _tree;
        internal TreeListOptionsView(TreeView tree) { _tree = tree; }
        public bool ShowColumns { get; set; }
        public bool ShowHorzLines { get; set; }
        public bool ShowVertLines { get; set; }
        public bool ShowIndicator { get; set; }
        public bool ShowRoot { get => _tree.ShowRootLines; set => _tree.ShowRootLines = value; }
        public bool ShowCheckBoxes { get => _tree.CheckBoxes; set => _tree.CheckBoxes = value; }
        public DefaultNodeCheckBoxStyle CheckBoxStyle
        {
            get => _tree.CheckBoxes ? DefaultNodeCheckBoxStyle.Check : DefaultNodeCheckBoxStyle.Default;
            // Radio turns on ordinary check boxes here, because the TreeView draws no radio
            // buttons, whereas the library's Radio style shows radio buttons.
            set => _tree.CheckBoxes = value != DefaultNodeCheckBoxStyle.Default;
        }
    }

    public class TreeListOptionsBehavior
    {
        public bool AllowExpandOnDblClick { get; set; } = true;
        public bool AllowRecursiveNodeChecking { get; set; }
        public bool Editable { get; set; } = true;
    }

    public class TreeListOptionsMenu
    {
        public bool EnableColumnMenu { get; set; } = true;
        public bool ShowExpandCollapseItems { get; set; } = true;
    }

    public class TreeListOptionsSelection
    {
        public bool InvertSelection { get; set; }
        public bool MultiSelect { get; set; }
    }

    public class TreeListOptionsDragAndDrop
    {
        public DragNodesMode DragNodesMode { get; set; }
        public DropNodesMode DropNodesMode { get; set; }
    }

    public class TreeListOptionsCustomization
    {
        public bool AllowColumnMoving { get; set; } = true;
    }

    public class TreeListOptionsFilter
    {
        public FilterMode FilterMode { get; set; }
    }
}
