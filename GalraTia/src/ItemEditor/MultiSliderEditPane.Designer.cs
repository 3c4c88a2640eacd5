namespace GalraTia.ItemEditor
{
    partial class MultiSliderEditPane
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            entityCombo = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            propertyGridControl1 = new DevExpress.XtraVerticalGrid.PropertyGridControl();
            varCombo = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            precisionCombo = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            boolCheckbox = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            ((System.ComponentModel.ISupportInitialize)entityCombo).BeginInit();
            ((System.ComponentModel.ISupportInitialize)propertyGridControl1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)varCombo).BeginInit();
            ((System.ComponentModel.ISupportInitialize)precisionCombo).BeginInit();
            ((System.ComponentModel.ISupportInitialize)boolCheckbox).BeginInit();
            SuspendLayout();
            // 
            // entityCombo
            // 
            entityCombo.AutoHeight = false;
            entityCombo.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            entityCombo.Name = "entityCombo";
            // 
            // propertyGridControl1
            // 
            propertyGridControl1.DefaultEditors.AddRange(new DevExpress.XtraVerticalGrid.Rows.DefaultEditor[] { new DevExpress.XtraVerticalGrid.Rows.DefaultEditor(null, null), new DevExpress.XtraVerticalGrid.Rows.DefaultEditor(typeof(bool), boolCheckbox) });
            propertyGridControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            propertyGridControl1.Location = new System.Drawing.Point(0, 0);
            propertyGridControl1.Margin = new System.Windows.Forms.Padding(2);
            propertyGridControl1.Name = "propertyGridControl1";
            propertyGridControl1.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] { varCombo, entityCombo, precisionCombo, boolCheckbox });
            propertyGridControl1.Size = new System.Drawing.Size(335, 194);
            propertyGridControl1.TabIndex = 2;
            propertyGridControl1.CustomRecordCellEdit += OnCustomRecordCellEdited;
            propertyGridControl1.CustomDrawRowHeaderCell += OnCustomDrawRowHeaderCell;
            propertyGridControl1.CellValueChanged += OnCellValueChanged;
            // 
            // boolCheckbox
            // 
            boolCheckbox.AutoHeight = false;
            boolCheckbox.Caption = "";
            boolCheckbox.GlyphAlignment = DevExpress.Utils.HorzAlignment.Near;
            boolCheckbox.Name = "boolCheckbox";
            // 
            // varCombo
            // 
            varCombo.AutoHeight = false;
            varCombo.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            varCombo.Name = "varCombo";
            // 
            // precisionCombo
            // 
            precisionCombo.AutoHeight = false;
            precisionCombo.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            precisionCombo.Name = "precisionCombo";
            // 
            // MultiSliderEditPane
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(propertyGridControl1);
            Margin = new System.Windows.Forms.Padding(2);
            Name = "MultiSliderEditPane";
            Size = new System.Drawing.Size(335, 194);
            ((System.ComponentModel.ISupportInitialize)entityCombo).EndInit();
            ((System.ComponentModel.ISupportInitialize)propertyGridControl1).EndInit();
            ((System.ComponentModel.ISupportInitialize)varCombo).EndInit();
            ((System.ComponentModel.ISupportInitialize)precisionCombo).EndInit();
            ((System.ComponentModel.ISupportInitialize)boolCheckbox).EndInit();
            ResumeLayout(false);
        }

        #endregion

        private DevExpress.XtraVerticalGrid.PropertyGridControl propertyGridControl1;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox varCombo;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox precisionCombo;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox entityCombo;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit boolCheckbox;
    }
}
