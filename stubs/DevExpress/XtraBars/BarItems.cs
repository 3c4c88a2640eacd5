// Stand-in for DevExpress.XtraBars' items (BarItem, BarButtonItem, BarCheckItem, BarStaticItem,
// BarSubItem, BarEditItem and their enums and click events), written from this program's callers.
// An item describes a command; each bar or menu it is linked into shows it as a WinForms ToolStripItem.
// A toolbar button shows its glyph alone, or its caption when the glyph is blank (a placeholder); an
// edit item shows its repository item's editor.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraBars
{
    public enum BarItemVisibility { Always, Never, OnlyInCustomizing, OnlyInRuntime }
    public enum BarItemLinkAlignment { Default, Left, Right }
    public enum BarItemPaintStyle { Standard, Caption, CaptionGlyph, CaptionInMenu }
    public enum BarButtonStyle { Default, DropDown, Check, CheckDropDown }
    public enum CheckBoxVisibility { None, BeforeText, AfterText }
    public enum BarLinkUserDefines { None, PaintStyle, Width }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public class ItemClickEventArgs : EventArgs
    {
        public ItemClickEventArgs(BarItem item, BarItemLink link) { Item = item; Link = link; }
        public BarItem Item { get; }
        public BarItemLink Link { get; }
    }

    public class BarItemLink
    {
        internal BarItemLink(BarItem item) { Item = item; }
        public BarItem Item { get; }
    }

    public class BarShortcut
    {
        public BarShortcut(Keys key) { Key = key; }
        public Keys Key { get; }
    }

    public class BarItemImageOptions
    {
        readonly BarItem _item;
        Image _image; int _imageIndex = -1;
        internal BarItemImageOptions(BarItem item) { _item = item; }
        public Image Image { get => _image; set { _image = value; _item.Update(); } }
        /// <summary>
        /// LargeImage is only stored here, and Update never shows it, even for a
        /// BarLargeButtonItem, unlike DevExpress, where large buttons draw this image.
        /// </summary>
        public Image LargeImage { get; set; }
        public int ImageIndex { get => _imageIndex; set { _imageIndex = value; _item.Update(); } }
    }

    public class BarItem : System.ComponentModel.Component
    {
        string _caption; bool _enabled = true; BarItemVisibility _visibility;
        protected readonly List<ToolStripItem> Shown = new List<ToolStripItem>();

        public BarItem() { ImageOptions = new BarItemImageOptions(this); }
        public BarManager Manager { get; set; }
        public string Name { get; set; }
        public int Id { get; set; }
        public string Hint { get; set; }
        public object Tag { get; set; }
        public string Caption { get => _caption; set { _caption = value; Update(); } }
        public bool Enabled { get => _enabled; set { _enabled = value; Update(); } }
        public BarItemVisibility Visibility { get => _visibility; set { _visibility = value; Update(); } }
        public BarItemImageOptions ImageOptions { get; }
        public Image Glyph { get => ImageOptions.Image; set => ImageOptions.Image = value; }
        public BarShortcut ItemShortcut { get; set; }
        public string ShortcutKeyDisplayString { get; set; }
        public BarItemLinkAlignment Alignment { get; set; }
        public BarItemPaintStyle PaintStyle { get => _paintStyle; set { _paintStyle = value; Update(); } }
        BarItemPaintStyle _paintStyle;
        public IEnumerable<BarItemLink> Links => Shown.Select(s => new BarItemLink(this));

        public event ItemClickEventHandler ItemClick;
        public event ItemClickEventHandler ItemDoubleClick;
        public void PerformClick() => OnClick();
        protected virtual void OnClick() => ItemClick?.Invoke(this, new ItemClickEventArgs(this, new BarItemLink(this)));
        internal void RaiseDoubleClick() => ItemDoubleClick?.Invoke(this, new ItemClickEventArgs(this, new BarItemLink(this)));

        /// <summary>Adds a new ToolStripItem that shows this item to the items of a tool strip or menu.</summary>
        internal void AddTo(ToolStripItemCollection items, bool beginGroup, bool inMenu = true)
        {
            if (beginGroup && items.Count > 0) items.Add(new ToolStripSeparator());
            var shown = MakeShown(inMenu);
            shown.Tag = this;
            shown.Alignment = Alignment == BarItemLinkAlignment.Right ? ToolStripItemAlignment.Right : ToolStripItemAlignment.Left;
            shown.DoubleClickEnabled = true;
            shown.DoubleClick += (s, e) => RaiseDoubleClick();
            Shown.Add(shown);
            items.Add(shown);
            Update();
        }

        protected virtual ToolStripItem MakeShown(bool inMenu)
        {
            ToolStripItem shown = inMenu ? (ToolStripItem)new ToolStripMenuItem() : new ToolStripButton();
            shown.Click += (s, e) => OnClick();
            // In this stub the shortcut is set only on menu entries, so an item shown only as a
            // toolbar button gets no shortcut here, unlike DevExpress, where the bar manager
            // handles an item's shortcut wherever the item is linked.
            if (shown is ToolStripMenuItem mi && ItemShortcut != null) mi.ShortcutKeys = ItemShortcut.Key;
            return shown;
        }

        internal virtual void Update()
        {
            foreach (var s in Shown)
            {
                s.Text = Caption;
                s.ToolTipText = Hint ?? Caption;
                s.Enabled = Enabled;
                s.Visible = Visibility == BarItemVisibility.Always || Visibility == BarItemVisibility.OnlyInRuntime;
                s.Image = ImageOptions.Image ?? Manager?.ImageAt(ImageOptions.ImageIndex);
                s.DisplayStyle = s.Image != null && !IsBlank(s.Image) && !(s is ToolStripMenuItem) && !(s is ToolStripLabel) ? ToolStripItemDisplayStyle.Image : ToolStripItemDisplayStyle.ImageAndText;
            }
        }

        static readonly ConditionalWeakTable<Image, object> BlankImages = new ConditionalWeakTable<Image, object>();

        /// <summary>Whether every pixel of the image is transparent.</summary>
        static bool IsBlank(Image image) => (bool)BlankImages.GetValue(image, i =>
        {
            using (var bitmap = new Bitmap(i))
                for (int x = 0; x < bitmap.Width; x++)
                    for (int y = 0; y < bitmap.Height; y++)
                        if (bitmap.GetPixel(x, y).A != 0) return false;
            return true;
        });
    }

    public class BarButtonItem : BarItem
    {
        public int ImageIndex { get => ImageOptions.ImageIndex; set => ImageOptions.ImageIndex = value; }
        bool _down;
        public BarButtonItem() { }
        public BarButtonItem(BarManager manager, string caption) { Manager = manager; Caption = caption; manager?.Items.Add(this); }
        /// <summary>
        /// ButtonStyle is only stored here, and a click never toggles Down, unlike DevExpress,
        /// where a button with the Check style flips Down on each click.
        /// </summary>
        public BarButtonStyle ButtonStyle { get; set; }
        public bool ActAsDropDown { get; set; }
        public bool Down { get => _down; set { _down = value; Update(); } }
        internal override void Update()
        {
            base.Update();
            foreach (var s in Shown) { if (s is ToolStripButton b) b.Checked = Down; else if (s is ToolStripMenuItem m) m.Checked = Down; }
        }
    }

    public class BarCheckItem : BarItem
    {
        bool _checked;
        public BarCheckItem() { }
        public BarCheckItem(BarManager manager, bool check = false) { Manager = manager; _checked = check; manager?.Items.Add(this); }
        public CheckBoxVisibility CheckBoxVisibility { get; set; }
        /// <summary>
        /// GroupIndex is only stored here, so checking one item leaves the others as they are,
        /// unlike DevExpress, where check items that share a nonzero group index act as radio
        /// buttons and checking one unchecks the rest.
        /// </summary>
        public int GroupIndex { get; set; }
        public bool BindableChecked { get => Checked; set => Checked = value; }
        public bool Checked
        {
            get => _checked;
            set { if (_checked == value) return; _checked = value; Update(); CheckedChanged?.Invoke(this, new ItemClickEventArgs(this, null)); }
        }
        public event ItemClickEventHandler CheckedChanged;
        protected override void OnClick() { Checked = !Checked; base.OnClick(); }
        internal override void Update()
        {
            base.Update();
            foreach (var s in Shown) { if (s is ToolStripButton b) b.Checked = Checked; else if (s is ToolStripMenuItem m) m.Checked = Checked; }
        }
    }

    public class BarStaticItem : BarItem
    {
        protected override ToolStripItem MakeShown(bool inMenu)
        {
            var label = new ToolStripLabel();
            label.Click += (s, e) => OnClick();
            return label;
        }
    }

    public class BarLargeButtonItem : BarButtonItem { }

    /// <summary>A sub-menu: a drop-down button in a bar, a menu item with its own items in a menu.</summary>
    public class BarSubItem : BarItem
    {
        public BarSubItem() { }
        public BarSubItem(BarManager manager, string caption) { Manager = manager; Caption = caption; manager?.Items.Add(this); }
        public LinksInfo LinksPersistInfo { get; } = new LinksInfo(l => { });
        public IEnumerable<BarItemLink> ItemLinks => LinksPersistInfo.Select(l => new BarItemLink(l.Item)).ToList();
        public event EventHandler Popup;
        public void AddItem(BarItem item) => LinksPersistInfo.Add(new LinkPersistInfo(item));
        public void AddItems(params BarItem[] items) { foreach (var i in items) AddItem(i); }
        public void ClearLinks() => LinksPersistInfo.Clear();
        public void Reset() => ClearLinks();

        protected override ToolStripItem MakeShown(bool inMenu)
        {
            var shown = inMenu ? (ToolStripDropDownItem)new ToolStripMenuItem() : new ToolStripDropDownButton();
            shown.DropDownItems.Add(new ToolStripSeparator());
            shown.DropDownOpening += (s, e) =>
            {
                Popup?.Invoke(this, EventArgs.Empty);
                shown.DropDownItems.Clear();
                foreach (var l in LinksPersistInfo) l.Item.AddTo(shown.DropDownItems, l.BeginGroup);
            };
            return shown;
        }
    }

    public class BarLinkContainerItem : BarSubItem { }

    /// <summary>An editor in a bar: the editor of its repository item (with the caption before it when the paint style
    /// shows captions), holding EditValue; an edit by the user or by code raises EditValueChanged.</summary>
    public class BarEditItem : BarItem
    {
        RepositoryItem _edit; object _editValue;
        public RepositoryItem Edit { get => _edit; set { _edit = value; foreach (var host in Shown.OfType<ToolStripControlHost>()) ShowEditor(host); Update(); } }
        public object EditValue
        {
            get => _editValue;
            set
            {
                if (Equals(_editValue, value)) return;
                _editValue = value;
                foreach (var host in Shown.OfType<ToolStripControlHost>()) ShowValue(host.Control.Controls[0]);
                EditValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }
        public int EditWidth { get; set; }
        public bool AutoFillWidth { get; set; }
        public DevExpress.Utils.HorzAlignment CaptionAlignment { get; set; }
        public event EventHandler EditValueChanged;

        protected override ToolStripItem MakeShown(bool inMenu)
        {
            var host = new ToolStripControlHost(new EditorPanel()) { AutoSize = false };
            ShowEditor(host);
            return host;
        }

        void ShowEditor(ToolStripControlHost host)
        {
            var panel = host.Control;
            foreach (var old in panel.Controls.Cast<Control>().ToList()) old.Dispose();
            var editor = Edit?.MakeEditor() ?? new TextBox();
            editor.Dock = DockStyle.Fill;
            ShowValue(editor);
            if (editor is TrackBar bar) bar.ValueChanged += (s, e) => EditValue = bar.Value;
            else if (editor is NumericUpDown spin) spin.ValueChanged += (s, e) => EditValue = spin.Value;
            else if (editor is CheckBox check) check.CheckedChanged += (s, e) => EditValue = check.Checked;
            else if (!(editor is ProgressBar)) editor.TextChanged += (s, e) => EditValue = editor.Text;
            panel.Controls.Add(editor);
            panel.Controls.Add(new Label { AutoSize = true, Dock = DockStyle.Left, TextAlign = System.Drawing.ContentAlignment.MiddleLeft });
        }

        void ShowValue(Control editor)
        {
            if (editor is TrackBar bar) bar.Value = Math.Max(bar.Minimum, Math.Min(bar.Maximum, Convert.ToInt32(_editValue ?? 0)));
            else if (editor is NumericUpDown spin) spin.Value = Math.Max(spin.Minimum, Math.Min(spin.Maximum, Convert.ToDecimal(_editValue ?? 0m)));
            else if (editor is ProgressBar progress) progress.Value = Math.Max(progress.Minimum, Math.Min(progress.Maximum, Convert.ToInt32(_editValue ?? 0)));
            else if (editor is CheckBox check) check.Checked = Convert.ToBoolean(_editValue ?? false);
            else editor.Text = _editValue?.ToString();
        }

        /// <summary>The editor and its caption; the tool strip lays it out at the size the item gives it.</summary>
        class EditorPanel : Panel
        {
            public override Size GetPreferredSize(Size proposedSize) => Size;
        }

        internal override void Update()
        {
            base.Update();
            foreach (var host in Shown.OfType<ToolStripControlHost>())
            {
                var caption = host.Control.Controls[1];
                caption.Text = Caption;
                var shown = caption.Visible = PaintStyle == BarItemPaintStyle.Caption || PaintStyle == BarItemPaintStyle.CaptionGlyph;
                host.Size = new Size((EditWidth > 0 ? EditWidth : 100) + (shown ? caption.PreferredSize.Width : 0), host.Control.Controls[0] is TrackBar ? 32 : 22);
            }
        }
    }
}
