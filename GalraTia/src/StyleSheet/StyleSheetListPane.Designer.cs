namespace GalraTia.StyleSheet
{
    partial class StyleSheetListPane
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
            tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            deleteButton = new System.Windows.Forms.Button();
            editButton = new System.Windows.Forms.Button();
            duplicateButton = new System.Windows.Forms.Button();
            applyButton = new System.Windows.Forms.Button();
            listLabel = new System.Windows.Forms.Label();
            itemList = new DevExpress.XtraTreeList.TreeList();
            this.styleSheetName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)itemList).BeginInit();
            SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 2;
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableLayoutPanel1.Controls.Add(deleteButton, 1, 3);
            tableLayoutPanel1.Controls.Add(editButton, 1, 2);
            tableLayoutPanel1.Controls.Add(duplicateButton, 1, 1);
            tableLayoutPanel1.Controls.Add(applyButton, 1, 5);
            tableLayoutPanel1.Controls.Add(listLabel, 0, 0);
            tableLayoutPanel1.Controls.Add(itemList, 0, 1);
            tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 6;
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel1.Size = new System.Drawing.Size(301, 151);
            tableLayoutPanel1.TabIndex = 0;
            // 
            // deleteButton
            // 
            deleteButton.Location = new System.Drawing.Point(223, 74);
            deleteButton.Name = "deleteButton";
            deleteButton.Size = new System.Drawing.Size(75, 23);
            deleteButton.TabIndex = 2;
            deleteButton.Text = "Delete...";
            deleteButton.UseVisualStyleBackColor = true;
            deleteButton.Click += deleteButton_Click;
            // 
            // editButton
            // 
            editButton.Location = new System.Drawing.Point(223, 45);
            editButton.Name = "editButton";
            editButton.Size = new System.Drawing.Size(75, 23);
            editButton.TabIndex = 1;
            editButton.Text = "Edit";
            editButton.UseVisualStyleBackColor = true;
            editButton.Click += editButton_Click;
            // 
            // duplicateButton
            // 
            duplicateButton.Location = new System.Drawing.Point(223, 16);
            duplicateButton.Name = "duplicateButton";
            duplicateButton.Size = new System.Drawing.Size(75, 23);
            duplicateButton.TabIndex = 0;
            duplicateButton.Text = "Duplicate";
            duplicateButton.UseVisualStyleBackColor = true;
            duplicateButton.Click += duplicateButton_Click;
            // 
            // applyButton
            // 
            applyButton.Location = new System.Drawing.Point(223, 125);
            applyButton.Name = "applyButton";
            applyButton.Size = new System.Drawing.Size(75, 23);
            applyButton.TabIndex = 3;
            applyButton.Text = "Apply";
            applyButton.UseVisualStyleBackColor = true;
            applyButton.Click += applyButton_Click;
            // 
            // listLabel
            // 
            listLabel.AutoSize = true;
            listLabel.Location = new System.Drawing.Point(3, 0);
            listLabel.Name = "listLabel";
            listLabel.Size = new System.Drawing.Size(35, 13);
            listLabel.TabIndex = 4;
            listLabel.Text = "label1";
            // 
            // itemList
            // 
            itemList.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] { this.styleSheetName });
            itemList.Dock = System.Windows.Forms.DockStyle.Fill;
            itemList.Location = new System.Drawing.Point(3, 16);
            itemList.Name = "itemList";
            itemList.OptionsBehavior.AllowExpandOnDblClick = false;
            itemList.OptionsBehavior.Editable = false;
            itemList.OptionsMenu.EnableColumnMenu = false;
            itemList.OptionsSelection.InvertSelection = true;
            itemList.OptionsView.ShowColumns = false;
            itemList.OptionsView.ShowHorzLines = false;
            itemList.OptionsView.ShowIndicator = false;
            itemList.OptionsView.ShowRoot = false;
            itemList.OptionsView.ShowVertLines = false;
            tableLayoutPanel1.SetRowSpan(itemList, 5);
            itemList.Size = new System.Drawing.Size(214, 132);
            itemList.TabIndex = 5;
            itemList.NodeCellStyle += itemList_NodeCellStyle;
            itemList.FocusedNodeChanged += itemList_FocusedNodeChanged;
            itemList.MouseDoubleClick += itemList_MouseDoubleClick;
            // 
            // styleSheetName
            // 
            this.styleSheetName.Caption = "Name";
            this.styleSheetName.FieldName = "StyleSheetName";
            this.styleSheetName.Name = "styleSheetName";
            this.styleSheetName.Visible = true;
            this.styleSheetName.VisibleIndex = 0;
            // 
            // StyleSheetListPane
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(tableLayoutPanel1);
            Name = "StyleSheetListPane";
            Size = new System.Drawing.Size(301, 151);
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)itemList).EndInit();
            ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Button deleteButton;
        private System.Windows.Forms.Button editButton;
        private System.Windows.Forms.Button duplicateButton;
        private System.Windows.Forms.Button applyButton;
        private System.Windows.Forms.Label listLabel;
        private DevExpress.XtraTreeList.TreeList itemList;
        private DevExpress.XtraTreeList.Columns.TreeListColumn styleSheetName;
    }
}
