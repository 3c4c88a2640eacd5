/*
 * Shows an optimizer for editing in a property grid. Setting EditValue stores the optimizer and
 * selects it in the grid. The combo box and load handlers do nothing.
 */
using System ;

using SynoLio.Results ;

namespace GalraTia.Optimization ;

public partial class OptimizerControl : DevExpress.XtraEditors.XtraUserControl {
    private IOptimizer _optimizer ;

    public OptimizerControl () { InitializeComponent () ; }

    /// <summary>
    /// The getter returns the same object the grid edits, so grid changes show up on it.
    /// </summary>
    public IOptimizer EditValue {
        get => _optimizer ;
        set {
            _optimizer                = value ;
            propertyGridControl1.SelectedObject = _optimizer ;
        }
    }

    // ReSharper disable once InconsistentNaming
    private void optimizerNameComboBoxEdit_SelectedValueChanged ( object    sender , EventArgs e ) { }

    private void optimizerNameComboBoxEdit_SelectedIndexChanged ( object    sender , EventArgs e ) { }


    private void OptimizerControl_Load ( object sender , EventArgs e ) { }
}
