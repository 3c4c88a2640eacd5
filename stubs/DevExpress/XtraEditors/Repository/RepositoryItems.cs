// Stand-in for DevExpress.XtraEditors.Repository (RepositoryItem and the Repository* items) and
// DevExpress.XtraEditors.Controls (EditorButton and the editor enums), written from this program's
// callers. A repository item describes an editor (its kind and settings); the editor controls of
// XtraEditors hold one as their Properties, and the grids pick one per cell.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors.Controls
{
    public enum ButtonPredefines { Glyph, Close, Right, Left, Up, Down, Ellipsis, Combo, Plus, Minus, Delete, OK, Search, Clear }
    public enum TextEditStyles { Standard, DisableTextEditor, HideTextEditor }
    public enum CheckStyles { Standard, Radio, UserDefined, Default }

    public class EditorButton
    {
        public EditorButton() { }
        public EditorButton(ButtonPredefines kind) { Kind = kind; }
        public ButtonPredefines Kind { get; set; }
    }

    public class EditorButtonCollection : List<EditorButton> { }

    /// <summary>Items of a combo box editor; the editor showing them is told of each change.</summary>
    public class ComboBoxItemCollection : List<object>
    {
        internal event Action Changed;
        public new void Add(object item) { base.Add(item); Changed?.Invoke(); }
        public void AddRange(ICollection items) { foreach (var i in items) base.Add(i); Changed?.Invoke(); }
        public new void Clear() { base.Clear(); Changed?.Invoke(); }
        public new bool Remove(object item) { var removed = base.Remove(item); Changed?.Invoke(); return removed; }
    }
}

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItem : Component, ISupportInitialize
    {
        public string Name { get; set; }
        public bool AutoHeight { get; set; } = true;
        public bool ReadOnly { get; set; }
        public EditorButtonCollection Buttons { get; } = new EditorButtonCollection();
        public TextEditStyles TextEditStyle { get; set; }
        public event EventHandler EditValueChanged;
        internal void RaiseEditValueChanged(object editor) => EditValueChanged?.Invoke(editor, EventArgs.Empty);
        internal void CopyEditValueChanged(RepositoryItem item) => EditValueChanged = item.EditValueChanged;
        /// <summary>Makes the WinForms control that edits a value as this item describes (grids place it in a cell).</summary>
        internal virtual Control MakeEditor() => new TextBox { BorderStyle = BorderStyle.None };
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    public class RepositoryItemTextEdit : RepositoryItem { }

    public class RepositoryItemMemoEdit : RepositoryItemTextEdit
    {
        internal override Control MakeEditor() => new TextBox { Multiline = true, BorderStyle = BorderStyle.None };
    }

    public class RepositoryItemCheckEdit : RepositoryItem
    {
        public string Caption { get; set; }
        public CheckStyles CheckStyle { get; set; }
        public HorzAlignment GlyphAlignment { get; set; }
        internal override Control MakeEditor() => new CheckBox { Text = Caption };
    }

    public class RepositoryItemColorEdit : RepositoryItem { }

    public class RepositoryItemComboBox : RepositoryItem
    {
        public ComboBoxItemCollection Items { get; } = new ComboBoxItemCollection();
        public event EventHandler SelectedIndexChanged;
        internal void RaiseSelectedIndexChanged(object editor) => SelectedIndexChanged?.Invoke(editor, EventArgs.Empty);
        internal override Control MakeEditor()
        {
            var box = new ComboBox { DropDownStyle = TextEditStyle == TextEditStyles.Standard ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList };
            box.Items.AddRange(Items.ToArray());
            box.SelectedIndexChanged += (s, e) => RaiseSelectedIndexChanged(box);
            return box;
        }
    }

    public class RepositoryItemSpinEdit : RepositoryItem
    {
        public decimal MinValue { get; set; }
        /// <summary>
        /// MaxValue defaults to 100 here, whereas in DevExpress both limits default to zero, which
        /// leaves the value unbounded.
        /// </summary>
        public decimal MaxValue { get; set; } = 100;
        internal override Control MakeEditor() => new NumericUpDown { Minimum = MinValue, Maximum = MaxValue, DecimalPlaces = 2 };
    }

    public class RepositoryItemProgressBar : RepositoryItem
    {
        public int Minimum { get; set; }
        public int Maximum { get; set; } = 100;
        /// <summary>
        /// ShowTitle is only stored and no text is drawn on the bar, unlike DevExpress, which
        /// prints the position over it.
        /// </summary>
        public bool ShowTitle { get; set; }
        internal override Control MakeEditor() => new ProgressBar { Minimum = Minimum, Maximum = Maximum };
    }

    public class RepositoryItemMarqueeProgressBar : RepositoryItem
    {
        public bool Stopped { get; set; }
        /// <summary>
        /// Stopped is read once, when the editor is made, so later changes don't reach bars already
        /// made, unlike DevExpress, where a change to the item reaches its editors.
        /// </summary>
        internal override Control MakeEditor() => new ProgressBar { Style = ProgressBarStyle.Marquee, MarqueeAnimationSpeed = Stopped ? 0 : 100 };
    }

    public class RepositoryItemTrackBar : RepositoryItem
    {
        int _minimum, _maximum = 10;
        event Action RangeChanged;
        /// <summary>A change of the range reaches the editors made from this item.</summary>
        public int Minimum { get => _minimum; set { _minimum = value; RangeChanged?.Invoke(); } }
        public int Maximum { get => _maximum; set { _maximum = value; RangeChanged?.Invoke(); } }
        public int TickFrequency { get; set; } = 1;
        public TickStyle TickStyle { get; set; } = TickStyle.BottomRight;
        public bool ShowValueToolTip { get; set; }
        /// <summary>
        /// ShowLabels, AutoSize, Labels and LabelAppearance are only stored and no labels are
        /// drawn, unlike DevExpress, which shows Labels beside the ticks when ShowLabels is on.
        /// </summary>
        public bool ShowLabels { get; set; }
        public bool AutoSize { get; set; }
        public TrackBarLabelCollection Labels { get; } = new TrackBarLabelCollection();
        public AppearanceObject LabelAppearance { get; } = new AppearanceObject();
        public event TrackBarValueToolTipEventHandler BeforeShowValueToolTip;
        public event EventHandler ValueChanged;
        public event MouseEventHandler MouseDown;
        public event MouseEventHandler MouseUp;

        public void Assign(RepositoryItemTrackBar item)
        {
            Minimum = item.Minimum; Maximum = item.Maximum; TickFrequency = item.TickFrequency; TickStyle = item.TickStyle;
            ShowValueToolTip = item.ShowValueToolTip; ShowLabels = item.ShowLabels;
            BeforeShowValueToolTip = item.BeforeShowValueToolTip; ValueChanged = item.ValueChanged;
            MouseDown = item.MouseDown; MouseUp = item.MouseUp; CopyEditValueChanged(item);
        }

        internal string ToolTipFor(object editor, int value)
        {
            var e = new TrackBarValueToolTipEventArgs(value);
            BeforeShowValueToolTip?.Invoke(editor, e);
            return e.ShowArgs.ToolTip;
        }

        internal void Hook(TrackBar bar)
        {
            bar.ValueChanged += (s, e) => { ValueChanged?.Invoke(bar, e); RaiseEditValueChanged(bar); };
            bar.MouseDown += (s, e) => MouseDown?.Invoke(bar, e);
            bar.MouseUp += (s, e) => MouseUp?.Invoke(bar, e);
        }

        /// <summary>A track bar control with this item's settings and handlers, so handlers see a TrackBarControl as sender.</summary>
        internal override Control MakeEditor()
        {
            var bar = new TrackBarControl { Minimum = Minimum, Maximum = Math.Max(Minimum, Maximum), AutoSize = false };
            bar.Properties.Assign(this);
            RangeChanged += () =>
            {
                bar.Properties.Minimum = Minimum; bar.Properties.Maximum = Maximum;
                bar.Minimum = Minimum; bar.Maximum = Math.Max(Minimum, Maximum);
            };
            return bar;
        }
    }

    /// <summary>The repository items of a control; Add(editorName) makes the item of the editor named (e.g. "TrackBarControl").</summary>
    public class RepositoryItemCollection : List<RepositoryItem>
    {
        public RepositoryItem this[string name] => Find(i => i.Name == name);
        public RepositoryItem Add(string editorName)
        {
            var type = typeof(RepositoryItem).Assembly.GetType(typeof(RepositoryItem).FullName + editorName.Replace("Control", ""))
                ?? throw new ArgumentException($"No repository item stands in for the editor \"{editorName}\".");
            var item = (RepositoryItem)Activator.CreateInstance(type);
            Add(item);
            return item;
        }
    }

    public class TrackBarLabel
    {
        public TrackBarLabel() { }
        public TrackBarLabel(string label, int value) { Label = label; Value = value; }
        public string Label { get; set; }
        public int Value { get; set; }
        public bool Visible { get; set; } = true;
    }

    public class TrackBarLabelCollection : List<TrackBarLabel>
    {
        public TrackBarLabel GetLabelByValue(int value) => Find(l => l.Value == value);
    }
}

namespace DevExpress.XtraEditors
{
    public delegate void TrackBarValueToolTipEventHandler(object sender, TrackBarValueToolTipEventArgs e);

    public class TrackBarValueToolTipEventArgs : EventArgs
    {
        public TrackBarValueToolTipEventArgs(int value) { Value = value; }
        public int Value { get; }
        public ToolTipControllerShowEventArgs ShowArgs { get; } = new ToolTipControllerShowEventArgs();
    }

    public class ToolTipControllerShowEventArgs : EventArgs
    {
        public string ToolTip { get; set; }
        public string Title { get; set; }
    }
}
