using System.ComponentModel;

namespace GalraTia.DataVisualization.SpatialVisualizations.Viewer3D.Viewer
{
    partial class ScenePropertiesControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public delegate void PropertiesChanged(System.EventArgs args);

        public event PropertiesChanged PropertiesChangedEventHandler;

        public SceneProperties SceneProperties
        {
            get => propertyGridControl1.SelectedObject as SceneProperties;
            set
            {
                propertyGridControl1.SelectedObject = value;
                propertyGridControl1.ExpandAllRows();
            }
        }

        public GalraTia.DataVisualization.SpatialVisualizations.Viewer3D.Data.SpatialViewer3DModelAdapter Adapter { get; set; }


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
            this.propertyGridControl1 = new DevExpress.XtraVerticalGrid.PropertyGridControl();
            this._riColorEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemColorEdit();
            this._riEntityVariableFieldComboBox = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.propertyGridControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._riColorEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._riEntityVariableFieldComboBox)).BeginInit();
            this.SuspendLayout();
            // 
            // propertyGridControl1
            // 
            this.propertyGridControl1.Cursor = System.Windows.Forms.Cursors.Default;
            this.propertyGridControl1.DefaultEditors.AddRange(new DevExpress.XtraVerticalGrid.Rows.DefaultEditor[] {
            new DevExpress.XtraVerticalGrid.Rows.DefaultEditor(typeof(System.Drawing.Color), this._riColorEdit1)});
            this.propertyGridControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGridControl1.Location = new System.Drawing.Point(0, 0);
            this.propertyGridControl1.Margin = new System.Windows.Forms.Padding(4, 2, 4, 2);
            this.propertyGridControl1.Name = "propertyGridControl1";
            this.propertyGridControl1.OptionsMenu.EnableContextMenu = false;
            this.propertyGridControl1.OptionsView.AllowReadOnlyRowAppearance = DevExpress.Utils.DefaultBoolean.True;
            this.propertyGridControl1.OptionsView.MinRowAutoHeight = 12;
            this.propertyGridControl1.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this._riColorEdit1,
            this._riEntityVariableFieldComboBox});
            this.propertyGridControl1.Size = new System.Drawing.Size(317, 494);
            this.propertyGridControl1.TabIndex = 0;
            this.propertyGridControl1.CustomRecordCellEditForEditing += new DevExpress.XtraVerticalGrid.Events.GetCustomRowCellEditEventHandler(this.propertyGridControl1_CustomRecordCellEditForEditing);
            this.propertyGridControl1.CustomDrawRowValueCell += new DevExpress.XtraVerticalGrid.Events.CustomDrawRowValueCellEventHandler(this.propertyGridControl1_CustomDrawRowValueCell);
            this.propertyGridControl1.CellValueChanged += new DevExpress.XtraVerticalGrid.Events.CellValueChangedEventHandler(this.propertyGridControl1_CellValueChanged);
            // 
            // _riColorEdit1
            // 
            this._riColorEdit1.AutoHeight = false;
            this._riColorEdit1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this._riColorEdit1.Name = "_riColorEdit1";
            this._riColorEdit1.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.Standard;
            // 
            // _riEntityVariableFieldComboBox
            // 
            this._riEntityVariableFieldComboBox.AutoHeight = false;
            this._riEntityVariableFieldComboBox.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this._riEntityVariableFieldComboBox.Name = "_riEntityVariableFieldComboBox";
            // 
            // ScenePropertiesControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.propertyGridControl1);
            this.Margin = new System.Windows.Forms.Padding(4, 2, 4, 2);
            this.Name = "ScenePropertiesControl";
            this.Size = new System.Drawing.Size(317, 494);
            ((System.ComponentModel.ISupportInitialize)(this.propertyGridControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._riColorEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._riEntityVariableFieldComboBox)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraVerticalGrid.PropertyGridControl propertyGridControl1;

        private DevExpress.XtraEditors.Repository.RepositoryItemColorEdit _riColorEdit1;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox _riEntityVariableFieldComboBox;

        public string GetFocusedRow()
        {
            return propertyGridControl1.FocusedRow?.Name;
        }

        private void propertyGridControl1_CellValueChanged(object sender, DevExpress.XtraVerticalGrid.Events.CellValueChangedEventArgs e)
        {
            PropertiesChangedEventHandler?.Invoke(System.EventArgs.Empty);
        }

        private void propertyGridControl1_CustomDrawRowValueCell(object sender, DevExpress.XtraVerticalGrid.Events.CustomDrawRowValueCellEventArgs e)
        {
            if (e.CellValue != null && e.CellValue.GetType().IsArray)
            {
                e.CellText = "Array";
            }
        }

        private void propertyGridControl1_CustomRecordCellEditForEditing(object sender, DevExpress.XtraVerticalGrid.Events.GetCustomRowCellEditEventArgs e)
        {
            string rowKey = e.Row.Properties.FieldName;
            if (rowKey.StartsWith("Entities"))
                if (rowKey.EndsWith(".X") || rowKey.EndsWith(".Y") || rowKey.EndsWith(".Z") || rowKey.EndsWith(".Size"))
                {
                    string[] rowKeySpl = rowKey.Split('.');
                    var entityName = rowKeySpl.Length > 1 ? rowKeySpl[1] : rowKeySpl[0];

                    var varNames = Adapter?.Result?.ModelData?.EntityTypes[entityName]?.VariableNames;
                    _riEntityVariableFieldComboBox.Items.Clear();
                    if (varNames != null)
                        _riEntityVariableFieldComboBox.Items.AddRange(varNames);

                    e.RepositoryItem = this._riEntityVariableFieldComboBox;
                }
        }
    }

    internal class EntityPropertiesConverter : ExpandableObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value,
            System.Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                if (value is EntityProperties)
                {
                    return ((EntityProperties)value).Name;
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
    internal class EntityPropertiesCollectionConverter : ExpandableObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value,
            System.Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                if (value is EntityPropertiesCollection)
                {
                    return "Entity Visual Properties";
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
