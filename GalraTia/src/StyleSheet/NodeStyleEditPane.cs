/*
 * Builds a single scrolling column of controls, each bound to one node style property through a
 * getter and setter pair. Every AddColor or AddCheck call both places a control and adds a refresh
 * action to _showValues. Setting EditedStyle stores the style, enables the column only when the
 * style is non-null, and runs every refresh action. A user edit goes through Change, which mutates
 * the stored style in place and then hands it to StyleSheet as a ghost or primary style according
 * to StyleIsForGhost. StyleSheet must therefore be set before any control is used.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GarveRo.DiagramStyles;
using Northwoods.Go;

namespace GalraTia.StyleSheet
{
    /// <summary>
    /// Edits one node style: line, fill and text colours, fill style, double line, shape visibility
    /// and text emphasis. Each change is written to the style and put back into the sheet, as a
    /// ghost or a primary style.
    /// </summary>
    public class NodeStyleEditPane : UserControl
    {
        private readonly FlowLayoutPanel _layout = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, AutoScroll = true };
        // Each puts the edited style's value into its control.
        private readonly List<Action> _showValues = new List<Action>();
        /// <summary>
        /// Null until EditedStyle is assigned. The layout stays disabled while it is null, so the
        /// click handlers below never run without a style.
        /// </summary>
        private DiagramNodeStyle _editedStyle;

        public DiagramStyleSheet StyleSheet { private get; set; }

        public bool StyleIsForGhost { private get; set; }

        public DiagramNodeStyle EditedStyle
        {
            set
            {
                _editedStyle = value;
                _layout.Enabled = value != null;
                // The refresh is skipped on null because every refresh action reads a property of
                // _editedStyle.
                if (value != null) _showValues.ForEach(show => show());
            }
        }

        public NodeStyleEditPane()
        {
            AddColor("Line colour", s => s.PenColor, (s, c) => s.PenColor = c);
            AddCheck("Double line", s => s.PenIsCompound, (s, b) => s.PenIsCompound = b);
            AddCheck("Shape visible", s => s.ShapeIsVisible, (s, b) => s.ShapeIsVisible = b);
            AddColor("Fill colour", s => s.BrushColor, (s, c) => s.BrushColor = c);
            AddColor("Fill middle colour", s => s.BrushMidColor, (s, c) => s.BrushMidColor = c);
            AddColor("Fill fore colour", s => s.BrushForeColor, (s, c) => s.BrushForeColor = c);
            var brushCombo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 200 };
            brushCombo.Items.AddRange(Enum.GetNames(typeof(GoBrushStyle)));
            // SelectionChangeCommitted fires only on a user choice, not when the refresh action
            // sets SelectedItem, so showing a style never writes back to it.
            brushCombo.SelectionChangeCommitted += (o, e) => Change(s => s.BrushStyleName = (string)brushCombo.SelectedItem);
            _showValues.Add(() => brushCombo.SelectedItem = _editedStyle.BrushStyleName);
            _layout.Controls.Add(new Label { Text = "Fill style", AutoSize = true });
            _layout.Controls.Add(brushCombo);
            AddColor("Text colour", s => s.LabelTextColor, (s, c) => s.LabelTextColor = c);
            AddCheck("Bold", s => s.LabelTextIsBold, (s, b) => s.LabelTextIsBold = b);
            AddCheck("Italic", s => s.LabelTextIsItalic, (s, b) => s.LabelTextIsItalic = b);
            AddCheck("Underlined", s => s.LabelTextIsUnderlined, (s, b) => s.LabelTextIsUnderlined = b);
            // Kept disabled until a non-null style arrives through EditedStyle.
            _layout.Enabled = false;
            Controls.Add(_layout);
        }

        private void AddColor(string text, Func<DiagramNodeStyle, Color> get, Action<DiagramNodeStyle, Color> set)
        {
            var button = new Button { Text = text, Width = 200, TextAlign = ContentAlignment.MiddleLeft };
            button.Click += (o, e) =>
            {
                // The dialog opens on the style's current colour. Cancelling leaves both the style
                // and the button untouched.
                using (var dlg = new ColorDialog { Color = get(_editedStyle) })
                {
                    if (dlg.ShowDialog(this) == DialogResult.OK)
                    {
                        Change(s => set(s, dlg.Color));
                        // The button is recoloured here because _showValues does not run again
                        // after an edit.
                        button.BackColor = dlg.Color;
                    }
                }
            };
            _showValues.Add(() => button.BackColor = get(_editedStyle));
            _layout.Controls.Add(button);
        }

        private void AddCheck(string text, Func<DiagramNodeStyle, bool> get, Action<DiagramNodeStyle, bool> set)
        {
            var check = new CheckBox { Text = text, AutoSize = true };
            // This uses Click rather than CheckedChanged, since the refresh action sets Checked
            // and CheckedChanged would then write the value straight back. By the time Click is
            // raised, an auto-checking CheckBox has already toggled Checked, so the new value is
            // passed on.
            check.Click += (o, e) => Change(s => set(s, check.Checked));
            _showValues.Add(() => check.Checked = get(_editedStyle));
            _layout.Controls.Add(check);
        }

        private void Change(Action<DiagramNodeStyle> edit)
        {
            // The style is mutated first, so the sheet update below receives the already changed
            // object.
            edit(_editedStyle);
            if (StyleIsForGhost) StyleSheet.UpdateGhostNodeStyle(_editedStyle);
            else StyleSheet.UpdatePrimaryNodeStyle(_editedStyle);
        }
    }
}
