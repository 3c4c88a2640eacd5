/*
 * User control that shows an ISensitivitySettings object in a property grid, with a description
 * panel below and Boolean properties edited as check boxes.
 */
using System;
using SynoLio.Results;
using DevExpress.Utils;
using DevExpress.XtraVerticalGrid;

namespace GalraTia.Sensitivity
{
    public partial class SensitivitySettingsControl : DevExpress.XtraEditors.XtraUserControl
    {
        private ISensitivitySettings _settings;

        public SensitivitySettingsControl()
        {
            this.InitializeComponent();
            // Registers the check-box editor as the default for every Boolean row in the grid.
            this.propertyGridControl1.DefaultEditors.Add(
                typeof(Boolean), new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit()
                {
                    CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Default
                });
        }

        /// <summary>
        /// Setting this stores the object and makes it the grid's selection; the getter returns
        /// that same object.
        /// </summary>
        public ISensitivitySettings EditValue
        {
            get { return _settings; }

            set
            {
                _settings = value;
                propertyGridControl1.SelectedObject = _settings;
            }
        }

        private void optimizerNameComboBoxEdit_SelectedValueChanged(object sender, EventArgs e)
        {
        }

        private void optimizerNameComboBoxEdit_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        private void SensitivitySettingsControl_Load(object sender, EventArgs e)
        {
        }
    }
}
