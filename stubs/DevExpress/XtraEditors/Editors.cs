// Stand-in for DevExpress.XtraEditors' controls (XtraForm, XtraUserControl, XtraScrollableControl,
// SimpleButton, LabelControl, HyperlinkLabelControl, CheckEdit, TextEdit, MemoEdit, ComboBoxEdit,
// SpinEdit, TrackBarControl, ProgressBarControl, PanelControl, GroupControl, PopupContainerControl,
// SplitContainerControl, XtraMessageBox), written from this program's callers. Each derives from the
// WinForms control that does the same work; Properties is the editor's repository item.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    internal static class EditorTips
    {
        internal static readonly ToolTip Tip = new ToolTip();
    }

    /// <summary>
    /// A plain WinForms form: the DevExpress skins and skinned form painting are absent.
    /// </summary>
    public class XtraForm : Form { }

    public class XtraUserControl : UserControl
    {
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        protected override void OnLoad(EventArgs e)
        {
            // Appearance.BackColor is copied only when the control loads, so later changes to it
            // are not shown, unlike DevExpress, which repaints with the new colour.
            if (Appearance.Options.UseBackColor) BackColor = Appearance.BackColor;
            base.OnLoad(e);
        }
    }

    public class XtraScrollableControl : ScrollableControl { }

    public class SimpleButtonImageOptions
    {
        readonly Button _button;
        internal SimpleButtonImageOptions(Button button) { _button = button; }
        public Image Image { get => _button.Image; set { _button.Image = value; _button.ImageAlign = ContentAlignment.MiddleLeft; _button.TextImageRelation = TextImageRelation.ImageBeforeText; } }
    }

    public class SimpleButton : Button
    {
        public SimpleButton() { ImageOptions = new SimpleButtonImageOptions(this); }
        public SimpleButtonImageOptions ImageOptions { get; }
        public string ToolTip { get => EditorTips.Tip.GetToolTip(this); set => EditorTips.Tip.SetToolTip(this, value); }
    }

    public class LabelControl : Label
    {
        public LabelControl() { AutoSize = true; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        protected override void OnPaint(PaintEventArgs e)
        {
            if (Appearance.Font != null && !Equals(Font, Appearance.Font)) Font = Appearance.Font;
            if (!Appearance.ForeColor.IsEmpty) ForeColor = Appearance.ForeColor;
            base.OnPaint(e);
        }
    }

    public class HyperlinkLabelControl : LinkLabel
    {
        public bool LineVisible { get => LinkBehavior != LinkBehavior.NeverUnderline; set => LinkBehavior = value ? LinkBehavior.AlwaysUnderline : LinkBehavior.NeverUnderline; }
        public string ToolTip { get => EditorTips.Tip.GetToolTip(this); set => EditorTips.Tip.SetToolTip(this, value); }
    }

    public class CheckEditProperties : RepositoryItemCheckEdit
    {
        readonly CheckBox _box;
        internal CheckEditProperties(CheckBox box) { _box = box; }
        public new string Caption { get => _box.Text; set => _box.Text = value; }
    }

    public class CheckEdit : CheckBox
    {
        public CheckEdit() { Properties = new CheckEditProperties(this); }
        public CheckEditProperties Properties { get; }
        public object EditValue { get => Checked; set => Checked = value is bool b && b; }
        public event EventHandler EditValueChanged { add => CheckedChanged += value; remove => CheckedChanged -= value; }
        public string ToolTip { get => EditorTips.Tip.GetToolTip(this); set => EditorTips.Tip.SetToolTip(this, value); }
    }

    public class TextEdit : TextBox
    {
        public RepositoryItemTextEdit Properties { get; } = new RepositoryItemTextEdit();
        public object EditValue { get => Text; set => Text = value?.ToString() ?? string.Empty; }
        public event EventHandler EditValueChanged;
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            EditValueChanged?.Invoke(this, e);
            Properties.RaiseEditValueChanged(this);
        }
        public string ToolTip { get => EditorTips.Tip.GetToolTip(this); set => EditorTips.Tip.SetToolTip(this, value); }
    }

    public class MemoEdit : TextEdit
    {
        public MemoEdit() { Multiline = true; ScrollBars = ScrollBars.Vertical; AcceptsReturn = true; }
    }

    /// <summary>A combo box whose items are those of Properties.Items.</summary>
    public class ComboBoxEdit : ComboBox
    {
        public ComboBoxEdit()
        {
            Properties.Items.Changed += () => { var text = Text; Items.Clear(); Items.AddRange(Properties.Items.ToArray()); Text = text; };
        }
        public RepositoryItemComboBox Properties { get; } = new ComboBoxEditProperties();
        public object EditValue { get => SelectedItem ?? Text; set { SelectedItem = value; if (SelectedItem == null) Text = value?.ToString() ?? string.Empty; } }
        public event EventHandler EditValueChanged;
        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            Properties.RaiseSelectedIndexChanged(this);
        }
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            EditValueChanged?.Invoke(this, e);
        }
        protected override void OnCreateControl()
        {
            DropDownStyle = Properties.TextEditStyle == TextEditStyles.Standard ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList;
            base.OnCreateControl();
        }
        class ComboBoxEditProperties : RepositoryItemComboBox { }
    }

    public class SpinEdit : NumericUpDown
    {
        /// <summary>
        /// Properties.MinValue and MaxValue are never applied to this control, so its range stays
        /// the whole decimal range, whereas in DevExpress those settings bound the value.
        /// </summary>
        public SpinEdit() { Minimum = decimal.MinValue; Maximum = decimal.MaxValue; DecimalPlaces = 2; }
        public RepositoryItemSpinEdit Properties { get; } = new RepositoryItemSpinEdit();
        public object EditValue { get => Value; set => Value = Convert.ToDecimal(value ?? 0m); }
        public event EventHandler EditValueChanged { add => ValueChanged += value; remove => ValueChanged -= value; }
    }

    /// <summary>A track bar whose range, ticks and value tool tip come from Properties when it is shown.</summary>
    public class TrackBarControl : TrackBar, ISupportInitialize
    {
        public TrackBarControl() { Properties.Hook(this); }
        public RepositoryItemTrackBar Properties { get; } = new RepositoryItemTrackBar();
        public object EditValue { get => Value; set => Value = value == null ? Minimum : Math.Max(Minimum, Math.Min(Maximum, Convert.ToInt32(value))); }
        public event EventHandler EditValueChanged { add => ValueChanged += value; remove => ValueChanged -= value; }
        public event TrackBarValueToolTipEventHandler BeforeShowValueToolTip { add => Properties.BeforeShowValueToolTip += value; remove => Properties.BeforeShowValueToolTip -= value; }
        public bool ShowToolTips { get; set; }

        protected override void OnCreateControl()
        {
            Minimum = Properties.Minimum; Maximum = Math.Max(Properties.Minimum, Properties.Maximum);
            TickFrequency = Properties.TickFrequency; TickStyle = Properties.TickStyle;
            base.OnCreateControl();
        }

        protected override void OnValueChanged(EventArgs e)
        {
            base.OnValueChanged(e);
            if (Properties.ShowValueToolTip) EditorTips.Tip.SetToolTip(this, Properties.ToolTipFor(this, Value) ?? Value.ToString());
        }

        /// <summary>
        /// BeginInit and EndInit do nothing in this stub, whereas DevExpress controls hold back
        /// applying property changes between the two calls.
        /// </summary>
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    public class ProgressBarControl : ProgressBar
    {
        public RepositoryItemProgressBar Properties { get; } = new RepositoryItemProgressBar();
        public int Position { get => Value; set { Maximum = Properties.Maximum; Minimum = Properties.Minimum; Value = Math.Max(Minimum, Math.Min(Maximum, value)); } }
    }

    public class PanelControl : Panel, ISupportInitialize
    {
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    public class GroupControl : GroupBox, ISupportInitialize
    {
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    public class PopupContainerControl : Panel, System.ComponentModel.ISupportInitialize
    {
        void System.ComponentModel.ISupportInitialize.BeginInit() { }
        void System.ComponentModel.ISupportInitialize.EndInit() { }
    }

    public enum SplitPanelVisibility { Both, Panel1, Panel2 }

    public enum SplitFixedPanel { None, Panel1, Panel2 }

    /// <summary>A panel of a SplitContainerControl, filling its side of the splitter.</summary>
    public class SplitGroupPanel : Panel, ISupportInitialize
    {
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    public class SplitContainerControl : SplitContainer
    {
        public SplitContainerControl() { base.Panel1.Controls.Add(Panel1); base.Panel2.Controls.Add(Panel2); }
        public new SplitGroupPanel Panel1 { get; } = new SplitGroupPanel { Dock = DockStyle.Fill };
        public new SplitGroupPanel Panel2 { get; } = new SplitGroupPanel { Dock = DockStyle.Fill };
        public new SplitFixedPanel FixedPanel { get => (SplitFixedPanel)base.FixedPanel; set => base.FixedPanel = (FixedPanel)value; }
        public bool Horizontal { get => Orientation == Orientation.Vertical; set => Orientation = value ? Orientation.Vertical : Orientation.Horizontal; }
        /// <summary>The size of the fixed panel when Panel2 is fixed, otherwise of Panel1.</summary>
        public int SplitterPosition
        {
            get => FixedPanel == SplitFixedPanel.Panel2 ? Width - SplitterDistance - SplitterWidth : SplitterDistance;
            set => SplitterDistance = FixedPanel == SplitFixedPanel.Panel2 ? Math.Max(0, Width - value - SplitterWidth) : value;
        }
        public SplitPanelVisibility PanelVisibility
        {
            get => Panel1Collapsed ? SplitPanelVisibility.Panel2 : Panel2Collapsed ? SplitPanelVisibility.Panel1 : SplitPanelVisibility.Both;
            set { Panel1Collapsed = value == SplitPanelVisibility.Panel2; Panel2Collapsed = value == SplitPanelVisibility.Panel1; }
        }
    }

    /// <summary>
    /// Every overload forwards to the WinForms MessageBox, so the dialog is the standard system one
    /// rather than the skinned DevExpress dialog.
    /// </summary>
    public static class XtraMessageBox
    {
        public static DialogResult Show(string text) => MessageBox.Show(text);
        public static DialogResult Show(string text, string caption) => MessageBox.Show(text, caption);
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons) => MessageBox.Show(text, caption, buttons);
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) => MessageBox.Show(text, caption, buttons, icon);
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) => MessageBox.Show(owner, text, caption, buttons, icon);
    }
}
