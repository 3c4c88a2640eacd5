// Stand-in for DevExpress.Utils.Menu (DXMenuItem, DXMenuCheckItem, DXSubMenuItem, DXPopupMenu),
// written from this program's callers: menu descriptions that are shown as a WinForms ContextMenuStrip.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils.Menu
{
    public class DXMenuItem
    {
        public DXMenuItem() { }
        public DXMenuItem(string caption, EventHandler click = null) { Caption = caption; if (click != null) Click += click; }
        public string Caption { get; set; }
        public bool Visible { get; set; } = true;
        public bool Enabled { get; set; } = true;
        public bool BeginGroup { get; set; }
        public Image Image { get; set; }
        public object Tag { get; set; }
        public event EventHandler Click;
        public void PerformClick() => Click?.Invoke(this, EventArgs.Empty);

        internal virtual ToolStripItem ToToolStripItem()
        {
            var item = new ToolStripMenuItem(Caption, Image) { Enabled = Enabled, Tag = this };
            item.Click += (s, e) => PerformClick();
            return item;
        }
    }

    public class DXMenuCheckItem : DXMenuItem
    {
        bool _checked;
        public DXMenuCheckItem() { }
        public DXMenuCheckItem(string caption, bool check = false) : base(caption) { _checked = check; }
        public bool Checked { get => _checked; set { if (_checked == value) return; _checked = value; CheckedChanged?.Invoke(this, EventArgs.Empty); } }
        public event EventHandler CheckedChanged;

        internal override ToolStripItem ToToolStripItem()
        {
            var item = (ToolStripMenuItem)base.ToToolStripItem();
            item.Checked = Checked;
            item.Click += (s, e) => Checked = !Checked;
            return item;
        }
    }

    public class DXSubMenuItem : DXMenuItem
    {
        public DXSubMenuItem() { }
        public DXSubMenuItem(string caption) : base(caption) { }
        public DXMenuItemCollection Items { get; } = new DXMenuItemCollection();

        internal override ToolStripItem ToToolStripItem()
        {
            var item = new ToolStripMenuItem(Caption, Image) { Enabled = Enabled, Tag = this };
            item.DropDownItems.AddRange(Items.ToToolStripItems());
            return item;
        }
    }

    public class DXPopupMenu : DXSubMenuItem
    {
        /// <summary>Shows the visible items as a context menu at a point of the control.</summary>
        public void Show(Control control, Point point)
        {
            var strip = new ContextMenuStrip();
            strip.Items.AddRange(Items.ToToolStripItems());
            strip.Closed += (s, e) => control.BeginInvoke((Action)strip.Dispose);
            strip.Show(control, point);
        }
    }

    public class DXMenuItemCollection : List<DXMenuItem>
    {
        internal ToolStripItem[] ToToolStripItems()
        {
            var items = new List<ToolStripItem>();
            foreach (var item in this)
            {
                if (!item.Visible) continue;
                if (item.BeginGroup && items.Count > 0) items.Add(new ToolStripSeparator());
                items.Add(item.ToToolStripItem());
            }
            return items.ToArray();
        }
    }
}
