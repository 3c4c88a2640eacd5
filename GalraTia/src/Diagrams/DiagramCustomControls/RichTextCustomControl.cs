/*
 * Hosts a rich text box that stays read-only and gray until it is double-clicked, when it turns
 * white, becomes editable and shows a formatting toolbar. Leaving the control restores the
 * read-only look and raises RtfChanged. The diagram side wires it up through
 * OnContainerControlCreated, which subscribes a handler that reports the container node to
 * DiagramUtils and then loads the node's stored RTF through OnUpdateContainerNode. The toolbar
 * buttons toggle bold, italic or underline and set alignment on the current selection, and app
 * mode disables the whole control.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GarveRo;
using VentityGlobals;

namespace GalraTia.Diagrams.DiagramCustomControls
{
    public class RichTextCustomControl : UserControl, IAppModeElement, ICustomControlInternal {
        public RichTextCustomControl() {
            InitializeComponent();
            // The toolbar is shown only while editing, so it starts hidden.
            toolStrip1.Visible = false;
        }

        public event EventHandler RtfChanged;
        public string Rtf { get => richTextBox1.Rtf; set => richTextBox1.Rtf = value; }
        #region "click handlers"

        private void richTextBox1_DoubleClick(object sender, EventArgs e) {
            richTextBox1.ReadOnly = false;
            richTextBox1.BackColor = Color.White;
            toolStrip1.Visible = true;
        }

        private  void RichTextNode_Leave(object? sender, EventArgs e) {
            richTextBox1.ReadOnly = true;
            richTextBox1.BackColor = Color.LightGray;
            toolStrip1.Visible = false;
            // This fires on every leave, whether or not the text was edited, so listeners cannot
            // take it as proof of a change.
            RtfChanged?.Invoke(this, EventArgs.Empty);
        }

        private void AlignRightButton_Click(object sender, EventArgs e)        {
            richTextBox1.SelectionAlignment = HorizontalAlignment.Right;
        }

        private void AlignCenterButton_Click(object sender, EventArgs e)        {
            richTextBox1.SelectionAlignment = HorizontalAlignment.Center;
        }

        private void AlignLeftButton_Click(object sender, EventArgs e)        {
            richTextBox1.SelectionAlignment = HorizontalAlignment.Left;
        }

        private void UnderlineButton_Click(object sender, EventArgs e){
            // SelectionFont is null when the selection spans more than one font, and then no
            // toggle is applied.
            if (richTextBox1.SelectionFont == null)
                return;
            // The Font(prototype, style) constructor replaces the whole style, so the result is
            // either plain Regular text or underline alone.
            if (richTextBox1.SelectionFont.Underline)
                richTextBox1.SelectionFont = new Font(richTextBox1.SelectionFont, FontStyle.Regular);
            else
                richTextBox1.SelectionFont = new Font(richTextBox1.SelectionFont, FontStyle.Underline);
        }

        private void ItalicButton_Click(object sender, EventArgs e) {
            if (richTextBox1.SelectionFont == null)
                return;
            if (richTextBox1.SelectionFont.Italic)
                richTextBox1.SelectionFont = new Font(richTextBox1.SelectionFont, FontStyle.Regular);
            else
                richTextBox1.SelectionFont = new Font(richTextBox1.SelectionFont, FontStyle.Italic);
        }

        private void BoldButton_Click(object sender, EventArgs e) {
            if (richTextBox1.SelectionFont == null)
                return;
            if (richTextBox1.SelectionFont.Bold)
                richTextBox1.SelectionFont = new Font(richTextBox1.SelectionFont, FontStyle.Regular);
            else
                richTextBox1.SelectionFont = new Font(richTextBox1.SelectionFont, FontStyle.Bold);
        }

        #endregion

        public void AppModeChanged(bool appMode) {
            // Disabling the control blocks double-click editing and the toolbar while app mode is
            // on.
            Enabled = !appMode;
        }


public bool HideLabelInAppMode => true;


public void OnUpdateContainerNode(DiagramGoView v, IDiagramNode containerNode) {
            var r = v.MyOwner.GetRichText(containerNode.MemberName);
            // When the lookup returns null, the current text, such as the initial placeholder,
            // stays in place.
            if (r != null) Rtf = r.RtfText;
        }

public void OnContainerControlCreated(DiagramGoView view, IDiagramNode containerNode) {

            // The lambda captures containerNode, so each later Leave reports on this node. Loading
            // RTF below sets Rtf directly and never raises RtfChanged.
            RtfChanged += (sender, args) => { DiagramUtils.RaiseNamechanged(containerNode); };
            OnUpdateContainerNode(view, containerNode);

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            richTextBox1 = new System.Windows.Forms.RichTextBox();
            toolStrip1 = new System.Windows.Forms.ToolStrip();
            BoldButton = new System.Windows.Forms.ToolStripButton();
            ItalicButton = new System.Windows.Forms.ToolStripButton();
            UnderlineButton = new System.Windows.Forms.ToolStripButton();
            toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            AlignLeftButton = new System.Windows.Forms.ToolStripButton();
            AlignCenterButton = new System.Windows.Forms.ToolStripButton();
            AlignRightButton = new System.Windows.Forms.ToolStripButton();
            toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            toolStrip1.SuspendLayout();
            SuspendLayout();
            // 
            // richTextBox1
            // 
            richTextBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            richTextBox1.Location = new System.Drawing.Point(0, 27);
            richTextBox1.Margin = new System.Windows.Forms.Padding(4);
            richTextBox1.Name = "richTextBox1";
            richTextBox1.ReadOnly = true;
            richTextBox1.Size = new System.Drawing.Size(649, 348);
            richTextBox1.TabIndex = 1;
            richTextBox1.Text = "Double click to edit";
            richTextBox1.DoubleClick += richTextBox1_DoubleClick;
            // 
            // toolStrip1
            // 
            toolStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { BoldButton, ItalicButton, UnderlineButton, toolStripSeparator1, AlignLeftButton, AlignCenterButton, AlignRightButton, toolStripSeparator2 });
            toolStrip1.Location = new System.Drawing.Point(0, 0);
            toolStrip1.Name = "toolStrip1";
            toolStrip1.Size = new System.Drawing.Size(649, 27);
            toolStrip1.TabIndex = 3;
            toolStrip1.Text = "toolStrip1";
            // 
            // BoldButton
            // 
            BoldButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            BoldButton.Image = global::GalraTia.Properties.Resources.bold;
            BoldButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            BoldButton.Name = "BoldButton";
            BoldButton.Size = new System.Drawing.Size(24, 24);
            BoldButton.Text = "toolStripButton1";
            BoldButton.Click += BoldButton_Click;
            // 
            // ItalicButton
            // 
            ItalicButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            ItalicButton.Image = global::GalraTia.Properties.Resources.italic;
            ItalicButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            ItalicButton.Name = "ItalicButton";
            ItalicButton.Size = new System.Drawing.Size(24, 24);
            ItalicButton.Text = "toolStripButton2";
            ItalicButton.Click += ItalicButton_Click;
            // 
            // UnderlineButton
            // 
            UnderlineButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            UnderlineButton.Image = global::GalraTia.Properties.Resources.underline;
            UnderlineButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            UnderlineButton.Name = "UnderlineButton";
            UnderlineButton.Size = new System.Drawing.Size(24, 24);
            UnderlineButton.Text = "toolStripButton3";
            UnderlineButton.Click += UnderlineButton_Click;
            // 
            // toolStripSeparator1
            // 
            toolStripSeparator1.Name = "toolStripSeparator1";
            toolStripSeparator1.Size = new System.Drawing.Size(6, 27);
            // 
            // AlignLeftButton
            // 
            AlignLeftButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            AlignLeftButton.Image = global::GalraTia.Properties.Resources.alignleft;
            AlignLeftButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            AlignLeftButton.Name = "AlignLeftButton";
            AlignLeftButton.Size = new System.Drawing.Size(24, 24);
            AlignLeftButton.Text = "toolStripButton4";
            AlignLeftButton.Click += AlignLeftButton_Click;
            // 
            // AlignCenterButton
            // 
            AlignCenterButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            AlignCenterButton.Image = global::GalraTia.Properties.Resources.aligncenter;
            AlignCenterButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            AlignCenterButton.Name = "AlignCenterButton";
            AlignCenterButton.Size = new System.Drawing.Size(24, 24);
            AlignCenterButton.Text = "toolStripButton5";
            AlignCenterButton.Click += AlignCenterButton_Click;
            // 
            // AlignRightButton
            // 
            AlignRightButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            AlignRightButton.Image = global::GalraTia.Properties.Resources.alignright;
            AlignRightButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            AlignRightButton.Name = "AlignRightButton";
            AlignRightButton.Size = new System.Drawing.Size(24, 24);
            AlignRightButton.Text = "toolStripButton6";
            AlignRightButton.Click += AlignRightButton_Click;
            // 
            // toolStripSeparator2
            // 
            toolStripSeparator2.Name = "toolStripSeparator2";
            toolStripSeparator2.Size = new System.Drawing.Size(6, 27);
            // 
            // RichTextCustomControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(richTextBox1);
            Controls.Add(toolStrip1);
            Margin = new System.Windows.Forms.Padding(4);
            Name = "RichTextCustomControl";
            Size = new System.Drawing.Size(649, 375);
            Leave += RichTextNode_Leave;
            toolStrip1.ResumeLayout(false);
            toolStrip1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();

        }

        #region Generated Code

        private System.ComponentModel.IContainer components;
        private RichTextBox richTextBox1;
        private ToolStrip toolStrip1;
        private ToolStripButton BoldButton;
        private ToolStripButton ItalicButton;
        private ToolStripButton UnderlineButton;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton AlignLeftButton;
        private ToolStripButton AlignCenterButton;
        private ToolStripButton AlignRightButton;
        private ToolStripSeparator toolStripSeparator2;
        #endregion
    }
}
