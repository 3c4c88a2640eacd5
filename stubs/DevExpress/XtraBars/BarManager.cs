// Stand-in for DevExpress.XtraBars (BarManager, Bar, BarDockControl, PopupMenu, PopupControlContainer,
// LinkPersistInfo), written from this program's callers: a bar becomes a WinForms ToolStrip in the
// dock control on its side of the form; a popup menu becomes a ContextMenuStrip. The manager clicks
// the item whose shortcut is pressed anywhere in its form.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraBars
{
    public enum BarDockStyle { None, Left, Top, Right, Bottom, Standalone }
    public enum BarCanDockStyle { Floating = 1, Left = 2, Top = 4, Right = 8, Bottom = 16, Standalone = 32, All = 63 }

    public class BarManager : Component, ISupportInitialize
    {
        public BarManager() { }
        public BarManager(IContainer container) { container?.Add(this); }

        public List<Bar> Bars { get; } = new List<Bar>();
        public List<BarDockControl> DockControls { get; } = new List<BarDockControl>();
        public List<BarItem> Items { get; } = new List<BarItem>();
        public List<RepositoryItem> RepositoryItems { get; } = new List<RepositoryItem>();
        public Control Form { get; set; }
        /// <summary>The images that items pick by ImageOptions.ImageIndex (an ImageList or ImageCollection).</summary>
        public object Images { get; set; }
        public object DockManager { get; set; }
        public Bar MainMenu { get; set; }
        public Bar StatusBar { get; set; }
        public int MaxItemId { get; set; }
        public bool AllowCustomization { get; set; }
        public bool AllowItemAnimatedHighlighting { get; set; }
        public bool AllowMoveBarOnToolbar { get; set; }
        public bool AllowQuickCustomization { get; set; }
        public bool AllowShowToolbarsPopup { get; set; }

        internal Image ImageAt(int index)
        {
            var list = Images as ImageList ?? (Images as ImageCollection)?.ImageList;
            return list != null && index >= 0 && index < list.Images.Count ? list.Images[index] : null;
        }

        /// <summary>The popup menu shows as the control's context menu.</summary>
        public void SetPopupContextMenu(Control control, PopupMenu menu) => control.ContextMenuStrip = menu.MakeStrip();

        void ISupportInitialize.BeginInit() { }
        /// <summary>Puts each bar's tool strip into the dock control of its side; several bars on the top or
        /// bottom stack in rows, row 0 at the form's edge.</summary>
        void ISupportInitialize.EndInit()
        {
            foreach (var item in Items.Where(i => i.Manager == null)) { item.Manager = this; item.Update(); }
            if (Form is Form form)
            {
                form.KeyPreview = true;
                form.KeyDown += (s, e) =>
                {
                    var item = Items.FirstOrDefault(i => i.ItemShortcut?.Key == e.KeyData && i.Enabled && i.Visibility != BarItemVisibility.Never);
                    if (item == null) return;
                    e.Handled = e.SuppressKeyPress = true;
                    item.PerformClick();
                };
            }
            foreach (var bar in Bars.OrderBy(b => b.DockStyle == BarDockStyle.Bottom ? -b.DockRow : b.DockRow).ThenBy(b => b.DockCol))
            {
                bar.Manager = this;
                var side = bar.DockStyle == BarDockStyle.Bottom ? DockStyle.Bottom : bar.DockStyle == BarDockStyle.Left ? DockStyle.Left
                    : bar.DockStyle == BarDockStyle.Right ? DockStyle.Right : DockStyle.Top;
                var dock = DockControls.FirstOrDefault(d => d.Dock == side);
                if (dock == null) continue;
                var rows = side == DockStyle.Top || side == DockStyle.Bottom;
                if (rows) bar.Strip.Dock = DockStyle.Top;
                dock.Controls.Add(bar.Strip);
                dock.Controls.SetChildIndex(bar.Strip, 0);
                dock.Height = rows ? Bars.Where(b => b.Strip.Parent == dock && b.Shown).Sum(b => b.Strip.PreferredSize.Height) : dock.Height;
            }
        }
    }

    /// <summary>The area along one side of the form that holds the bars docked there.</summary>
    public class BarDockControl : Panel
    {
        public BarManager Manager { get; set; }
        /// <summary>Its size is its bars': the form's font scaling leaves it.</summary>
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified) => base.ScaleControl(new SizeF(1, 1), specified);
    }

    /// <summary>A bar's tool strip, whose font is the tool strips' own and not the form's: the form's font scaling
    /// leaves its height (Mono would shrink it and its items below their text).</summary>
    class BarStrip : ToolStrip
    {
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified) => base.ScaleControl(new SizeF(factor.Width, 1), specified);
    }

    public class Bar
    {
        public Bar() { }
        public Bar(BarManager manager, string name = null) { Manager = manager; BarName = name; }
        internal ToolStrip Strip { get; } = new BarStrip { GripStyle = ToolStripGripStyle.Hidden, Dock = System.Windows.Forms.DockStyle.Fill };
        public BarManager Manager { get; set; }
        public string BarName { get; set; }
        public string Text { get => Strip.Text; set => Strip.Text = value; }
        public BarDockStyle DockStyle { get; set; }
        public BarCanDockStyle CanDockStyle { get; set; }
        public int DockCol { get; set; }
        public int DockRow { get; set; }
        public int Offset { get; set; }
        public int BarItemHorzIndent { get; set; }
        public bool Visible { get => Shown; set => Strip.Visible = Shown = value; }
        internal bool Shown { get; private set; } = true;
        public BarOptions OptionsBar { get; } = new BarOptions();
        public LinksInfo LinksPersistInfo => _links ?? (_links = new LinksInfo(l => l.Item.AddTo(Strip.Items, l.BeginGroup, false)));
        LinksInfo _links;
    }

    public class BarOptions
    {
        public bool AllowQuickCustomization { get; set; }
        public bool DisableClose { get; set; }
        public bool DisableCustomization { get; set; }
        public bool DrawDragBorder { get; set; }
        public bool MultiLine { get; set; }
        public bool UseWholeRow { get; set; }
    }

    /// <summary>An item's place in a bar or menu; BeginGroup puts a separator before it.</summary>
    public class LinkPersistInfo
    {
        public LinkPersistInfo(BarItem item, bool beginGroup = false) { Item = item; BeginGroup = beginGroup; }
        public LinkPersistInfo(BarLinkUserDefines userDefines, BarItem item, BarItemPaintStyle paintStyle) : this(item) { }
        /// <summary>A width given for an edit item is its editor's width.</summary>
        public LinkPersistInfo(BarLinkUserDefines userDefines, BarItem item, string keyTip, bool beginGroup, bool mostRecentlyUsed, bool visible, int width) : this(item, beginGroup)
        {
            if (item is BarEditItem edit && width > 0) edit.EditWidth = width;
        }
        public BarItem Item { get; }
        public bool BeginGroup { get; }
    }

    public class LinksInfo : List<LinkPersistInfo>
    {
        readonly Action<LinkPersistInfo> _added;
        internal LinksInfo(Action<LinkPersistInfo> added) { _added = added; }
        public new void Add(LinkPersistInfo link) { base.Add(link); _added(link); }
        public new void AddRange(IEnumerable<LinkPersistInfo> links) { foreach (var l in links) Add(l); }
    }

    public class PopupMenu : Component, ISupportInitialize
    {
        public PopupMenu() { }
        public PopupMenu(IContainer container) { container?.Add(this); }
        public PopupMenu(BarManager manager) { Manager = manager; }
        public BarManager Manager { get; set; }
        public string Name { get; set; }
        public LinksInfo LinksPersistInfo { get; } = new LinksInfo(l => { });
        public void AddItem(BarItem item) => LinksPersistInfo.Add(new LinkPersistInfo(item));
        public void AddItems(params BarItem[] items) { foreach (var i in items) AddItem(i); }
        public void ClearLinks() => LinksPersistInfo.Clear();

        internal ContextMenuStrip MakeStrip()
        {
            var strip = new ContextMenuStrip();
            strip.Opening += (s, e) => { strip.Items.Clear(); foreach (var l in LinksPersistInfo) l.Item.AddTo(strip.Items, l.BeginGroup); };
            strip.Items.Add(new ToolStripSeparator());
            return strip;
        }

        public void ShowPopup(Point screenPoint) => MakeStrip().Show(screenPoint);
        public void ShowPopup(BarManager manager, Point screenPoint) => ShowPopup(screenPoint);
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    /// <summary>A panel of controls shown as a drop-down at a point of the screen.</summary>
    public class PopupControlContainer : Panel
    {
        public BarManager Manager { get; set; }

        public void ShowPopup(BarManager manager, Point screenPoint)
        {
            var host = new ToolStripDropDown { Padding = Padding.Empty };
            host.Items.Add(new ToolStripControlHost(this) { Padding = Padding.Empty, AutoSize = false, Size = Size });
            host.Show(screenPoint);
        }

        public void HidePopup() => (Parent as ToolStripDropDown)?.Close();
    }
}
