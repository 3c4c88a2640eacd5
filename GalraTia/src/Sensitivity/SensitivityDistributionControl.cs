/*
 * A WinForms control for choosing a sensitivity distribution type from a dropdown and editing that
 * distribution's parameters in a property grid. The shared _distribution field ties both paths
 * together. Assigning EditValue stores the distribution, syncs the dropdown to its type and shows
 * it in the grid. Picking another type replaces it with a fresh distribution from
 * SensitivityDistributionBase.GetDistribution, carrying the parameters over. InitializeComponent
 * must run before the dropdown items are added, because it creates the combo.
 */
using SynoLio.Results;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraVerticalGrid.Rows;
using DevExpress.XtraVerticalGrid.Events;
using DevExpress.XtraVerticalGrid;

namespace GalraTia.Sensitivity
{
    public class SensitivityDistributionControl : DevExpress.XtraEditors.XtraUserControl
    {
        /// <summary>
        /// The object being edited; it stays null until EditValue is assigned or a type is picked,
        /// and the grid edits this same reference.
        /// </summary>
        ISensitivityDistribution _distribution;
        private System.ComponentModel.IContainer components = null;
        private PropertyGridControl propertyGridControl1;
        private DevExpress.XtraEditors.ComboBoxEdit distributionTypeComboBoxEdit;

        public SensitivityDistributionControl()
        {
            InitializeComponent();
            // The dropdown lists every enum value, including any type the switch below only
            // handles through its default branch.
            var objs = Enum.GetValues(typeof(SensitivityDistributionType));
            distributionTypeComboBoxEdit.Properties.Items.AddRange(objs);
        }

        /// <summary>
        /// After a dropdown change this returns the new distribution, not the instance the caller
        /// assigned.
        /// </summary>
        public ISensitivityDistribution EditValue
        {
            get { return _distribution; }
            set
            {
                _distribution = value;
                if (_distribution != null)
                {
                    // Setting EditValue on the combo can raise SelectedIndexChanged; _distribution
                    // is already assigned, so that handler finds the types equal and returns
                    // without building a new distribution.
                    distributionTypeComboBoxEdit.EditValue = (SensitivityDistributionType)_distribution.Type;
                }
                SetPropertyGridObject();
            }
        }

        private void distributionTypeComboBoxEdit_SelectedValueChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// On a first pick with no distribution yet, the new object keeps whatever parameters
        /// GetDistribution gives it, because there is nothing to copy.
        /// </summary>
        private void distributionTypeComboBoxEdit_SelectedIndexChanged(object sender, EventArgs e)
        {

            // Assumes the cast succeeds; _distribution may still be null when no EditValue
            // has been assigned.
            SensitivityDistributionType type = (SensitivityDistributionType)distributionTypeComboBoxEdit.SelectedItem;

            
            // Without this check, re-selecting the current type, or the echo from the EditValue
            // setter, would replace the distribution and reset the grid.
            if (_distribution != null && _distribution.Type.Equals(type))
                return;

            // Choosing Normal while Uniform is shown builds a new Normal object, which then
            // replaces _distribution.
            ISensitivityDistribution distribution = SensitivityDistributionBase.GetDistribution(type);
            // Parameters are copied positionally into the new distribution, so the value at each
            // index carries over whatever it meant under the old type.
            if (_distribution != null)
                distribution.Params = _distribution.Params.ToArray();
            _distribution = distribution;
            SetPropertyGridObject();
        }

        /// <summary>
        /// Each branch assigns the same reference; a cast throws InvalidCastException if Type does
        /// not match the concrete class.
        /// </summary>
        void SetPropertyGridObject()
        {
            // With no distribution the grid keeps whatever object it showed before.
            if (_distribution == null)
                return;
            switch (_distribution.Type)
            {
                case SensitivityDistributionType.Uniform:
                    SensitivityDistributionUniform cp = (SensitivityDistributionUniform)_distribution;
                    propertyGridControl1.SelectedObject = cp;
                    break;
                case SensitivityDistributionType.Normal:
                    SensitivityDistributionNormal cn = (SensitivityDistributionNormal)_distribution;
                    propertyGridControl1.SelectedObject = cn;
                    break;
                case SensitivityDistributionType.Binomial:
                    SensitivityDistributionBinomial bp = (SensitivityDistributionBinomial)_distribution;
                    propertyGridControl1.SelectedObject = bp;
                    break;
                default:
                    propertyGridControl1.SelectedObject = _distribution;
                    break;
            }
            // UpdateRows rebuilds the grid rows, since the new selected object may expose
            // different properties than the previous one.
            propertyGridControl1.UpdateRows();
        }

        private void DistributionControl_Load(object sender, EventArgs e)
        {

        }

        private void propertyGridControl1_CustomRecordCellEdit(object sender, GetCustomRowCellEditEventArgs e)
        {
        }

        /// <summary>
        /// Base disposal also disposes the child controls added in InitializeComponent.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// BeginInit and EndInit batch the property setup. The grid is added before the combo, so
        /// the top-docked combo claims its strip first and the fill-docked grid takes the remaining
        /// space.
        /// </summary>
        private void InitializeComponent()
        {
            this.propertyGridControl1 = new PropertyGridControl();
            this.distributionTypeComboBoxEdit = new DevExpress.XtraEditors.ComboBoxEdit();
            ((System.ComponentModel.ISupportInitialize)(this.propertyGridControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.distributionTypeComboBoxEdit.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // propertyGridControl1
            // 
            this.propertyGridControl1.Dock = DockStyle.Fill;
            this.propertyGridControl1.Location = new System.Drawing.Point(0, 22);
            this.propertyGridControl1.Name = "propertyGridControl1";
            this.propertyGridControl1.Size = new System.Drawing.Size(373, 241);
            this.propertyGridControl1.TabIndex = 0;
            this.propertyGridControl1.CustomRecordCellEdit += new GetCustomRowCellEditEventHandler(this.propertyGridControl1_CustomRecordCellEdit);
            // 
            // distributionTypeComboBoxEdit
            // 
            this.distributionTypeComboBoxEdit.Dock = DockStyle.Top;
            this.distributionTypeComboBoxEdit.Location = new System.Drawing.Point(0, 0);
            this.distributionTypeComboBoxEdit.Name = "distributionTypeComboBoxEdit";
            this.distributionTypeComboBoxEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.distributionTypeComboBoxEdit.Size = new System.Drawing.Size(373, 22);
            this.distributionTypeComboBoxEdit.TabIndex = 1;
            this.distributionTypeComboBoxEdit.SelectedIndexChanged += new System.EventHandler(this.distributionTypeComboBoxEdit_SelectedIndexChanged);
            this.distributionTypeComboBoxEdit.SelectedValueChanged += new System.EventHandler(this.distributionTypeComboBoxEdit_SelectedValueChanged);
            // 
            // SensitivityDistributionControl
            // 
            this.Appearance.BackColor = System.Drawing.Color.FromArgb(235, 236, 239);
            this.Appearance.Options.UseBackColor = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 16F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.propertyGridControl1);
            this.Controls.Add(this.distributionTypeComboBoxEdit);
            this.Name = "SensitivityDistributionControl";
            this.Size = new System.Drawing.Size(373, 263);
            this.Load += new System.EventHandler(this.DistributionControl_Load);
            ((System.ComponentModel.ISupportInitialize)(this.propertyGridControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.distributionTypeComboBoxEdit.Properties)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
