namespace GalraTia.Optimization {
    using System.ComponentModel ;
    using DevExpress.XtraEditors ;
    using DevExpress.XtraVerticalGrid ;

    partial class OptimizerControl {
        private IContainer               components ;
        private PropertyGridControl      propertyGridControl1 ;
        private ComboBoxEdit             optimizerNameComboBoxEdit ;
        protected override void Dispose ( bool disposing ) { if ( disposing && ( components != null ) ) { components.Dispose () ; } base.Dispose ( disposing ) ; }

        private void InitializeComponent () {
            this.propertyGridControl1 = new PropertyGridControl () ;
            this.optimizerNameComboBoxEdit = new DevExpress.XtraEditors.ComboBoxEdit () ;
            ( (System.ComponentModel.ISupportInitialize)( this.propertyGridControl1 ) ).BeginInit () ;
            ( (System.ComponentModel.ISupportInitialize)( this.optimizerNameComboBoxEdit.Properties ) ).BeginInit () ;
            this.SuspendLayout () ;
            // 
            // propertyGridControl1
            // 
            this.propertyGridControl1.Dock = System.Windows.Forms.DockStyle.Fill ;
            this.propertyGridControl1.Location = new System.Drawing.Point ( 0 , 20 ) ;
            this.propertyGridControl1.Margin = new System.Windows.Forms.Padding ( 3 , 2 , 3 , 2 ) ;
            this.propertyGridControl1.Name = "propertyGridControl1" ;
            this.propertyGridControl1.Size = new System.Drawing.Size ( 320 , 194 ) ;
            this.propertyGridControl1.TabIndex = 0 ;
            // 
            // optimizerNameComboBoxEdit
            // 
            this.optimizerNameComboBoxEdit.Dock = System.Windows.Forms.DockStyle.Top ;
            this.optimizerNameComboBoxEdit.EditValue = "Powell" ;
            this.optimizerNameComboBoxEdit.Location = new System.Drawing.Point ( 0 , 0 ) ;
            this.optimizerNameComboBoxEdit.Margin = new System.Windows.Forms.Padding ( 3 , 2 , 3 , 2 ) ;
            this.optimizerNameComboBoxEdit.Name = "optimizerNameComboBoxEdit" ;
            this.optimizerNameComboBoxEdit.Properties.Buttons.AddRange ( new DevExpress.XtraEditors.Controls.EditorButton[] {
                                                                                                                               new DevExpress.XtraEditors.Controls.EditorButton ( DevExpress.XtraEditors.Controls.ButtonPredefines.Combo ) } ) ;
            this.optimizerNameComboBoxEdit.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor ;
            this.optimizerNameComboBoxEdit.Size = new System.Drawing.Size ( 320 , 20 ) ;
            this.optimizerNameComboBoxEdit.TabIndex = 1 ;
            this.optimizerNameComboBoxEdit.SelectedIndexChanged += new System.EventHandler ( this.optimizerNameComboBoxEdit_SelectedIndexChanged ) ;
            this.optimizerNameComboBoxEdit.SelectedValueChanged += new System.EventHandler ( this.optimizerNameComboBoxEdit_SelectedValueChanged ) ;
            // 
            // OptimizerControl
            // 
            this.Appearance.BackColor = System.Drawing.Color.FromArgb ( ( (int)( ( (byte)( 235 ) ) ) ) , ( (int)( ( (byte)( 236 ) ) ) ) , ( (int)( ( (byte)( 239 ) ) ) ) ) ;
            this.Appearance.Options.UseBackColor = true ;
            this.AutoScaleDimensions = new System.Drawing.SizeF ( 6F , 13F ) ;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font ;
            this.Controls.Add ( this.propertyGridControl1 ) ;
            this.Controls.Add ( this.optimizerNameComboBoxEdit ) ;
            this.Margin = new System.Windows.Forms.Padding ( 3 , 2 , 3 , 2 ) ;
            this.Name = "OptimizerControl" ;
            this.Size = new System.Drawing.Size ( 320 , 214 ) ;
            this.Load += new System.EventHandler ( this.OptimizerControl_Load ) ;
            ( (System.ComponentModel.ISupportInitialize)( this.propertyGridControl1 ) ).EndInit () ;
            ( (System.ComponentModel.ISupportInitialize)( this.optimizerNameComboBoxEdit.Properties ) ).EndInit () ;
            this.ResumeLayout ( false ) ;
        }
    }
}
