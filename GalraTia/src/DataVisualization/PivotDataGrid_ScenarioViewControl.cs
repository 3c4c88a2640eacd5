/*
 * Shows one scenario's results as a dockable pivot grid whose data arrives after construction. The
 * constructor records the scenario and starts late loading, LoadDataAsync fetches the pivot table,
 * and PopulateUI binds it and builds the row, column and data fields. If PopulateUI runs from
 * OnLoad before the table exists, it only sets _repopulatePending, and LoadDataAsync calls it
 * again once the table arrives. Caption and tab text go through WinProxy, which can be assigned
 * once.
 */
using System;
using System.Windows.Forms;


using DevExpress.XtraPivotGrid;

using SynoLio.Results;
using DevExpress.Utils;
using DevExpress.Spreadsheet;
using DevExpress.XtraCharts;
using System.Globalization;
using DevExpress.XtraEditors.Repository;

namespace GalraTia.DataVisualization
{
    public partial class PivotDataGrid_ScenarioViewControl : System.Windows.Forms.UserControl, IDockableControl, ILateLoadingControl
    {
        /// <summary>
        /// Filled by LoadDataAsync and null until its await completes; PopulateUI derives the
        /// pending flag from that null.
        /// </summary>
        VE_PivotDataTable _pivotTable;
        /// <summary>
        /// Created by PopulateUI and null until the grid is first bound; the cell display handler
        /// compares against these by reference.
        /// </summary>
        private DevExpress.XtraPivotGrid.PivotGridField _dateTimeHeader = null;
        private DevExpress.XtraPivotGrid.PivotGridField entityTypeHeader = null;
        private DevExpress.XtraPivotGrid.PivotGridField _entityNameHeader = null;
        private DevExpress.XtraPivotGrid.PivotGridField _fieldTypeHeader = null;
        private DevExpress.XtraPivotGrid.PivotGridField _fieldNameHeader = null;
        private DevExpress.XtraPivotGrid.PivotGridField _fieldValueHeader = null;

        public LateLoadingHandler DataLoadingHandler { get; }

        private IWinStyleProxy _winProxy;

        ScenarioResult Scenario;

        /// <summary>
        /// True when PopulateUI ran before _pivotTable was loaded, telling LoadDataAsync to call
        /// PopulateUI again.
        /// </summary>
        private bool _repopulatePending = false;

        public PivotDataGrid_ScenarioViewControl(ScenarioResult isr)
        {
            InitializeComponent();

            this.DataLoadingHandler = new LateLoadingHandler(this);

            // Scenario is assigned first because Text is taken from its name and LoadDataAsync and
            // Equals read it later.
            this.Scenario = isr;
            this.Text = this.Scenario.ScenarioName;

            UpdateWindowDressing();

            ApplyFiltersFromVisualizationCriteria();

            this.DataLoadingHandler.StartLateDataLoading();
        }

        /// <summary>
        /// Being async void, callers cannot await it or see an exception from GetPivotTable. The
        /// grid stays hidden until PopulateUI makes it visible after binding.
        /// </summary>
        public async void LoadDataAsync()
        {
            this.mScenarioEntitiesPivotGridControl.Visible = false;
            this._pivotTable = await this.Scenario.DataReport.GetPivotTable();

            if (this._repopulatePending)
            {
                this.PopulateUI();
            }
        }

        private void mScenarioEntitiesPivotGridControl_CustomCellDisplayText(object sender, DevExpress.XtraPivotGrid.PivotCellDisplayTextEventArgs e)
        {
            if (e.DataField == this._fieldNameHeader)
            {

            }
            else if (e.DataField == this._fieldValueHeader)
            {
                // Only non-empty strings that parse as decimal in the current culture are
                // reformatted, e.g. "3.14159" shows as "3.142" and "2.000" as "2"; other values
                // keep their default text.
                if (!string.IsNullOrEmpty((string)e.Value)
                    && decimal.TryParse(e.Value.ToString(), out decimal dec))
                {
                    e.DisplayText = dec.ToString("0.###");
                }
            }
        }

        public void PopulateUI()
        {
            // The grid must be changed on the thread that owns the control, so a call from another
            // thread is re-posted with BeginInvoke and returns at once.
            if (this.InvokeRequired)
            {
                this.BeginInvoke((Action)(delegate ()
                {
                    this.PopulateUI();

                }));
                return;
            }
            // Worked case: an early call sees _pivotTable and DataSource both null, so the flag
            // becomes true and the check below returns; after loading, the next call finds them
            // unequal and builds the grid. The same check stops a repeat call from adding the
            // fields twice.
            this._repopulatePending = this._pivotTable == null;

            if (this.mScenarioEntitiesPivotGridControl.DataSource == this._pivotTable)
            {
                return;
            }

            this.mScenarioEntitiesPivotGridControl.OptionsBehavior.CopyToClipboardWithFieldValues = true;

            // BeginUpdate/EndUpdate and SuspendLayout/ResumeLayout bracket the whole rebuild so
            // the grid redraws once at the end.
            this.mScenarioEntitiesPivotGridControl.BeginUpdate();
            this.mScenarioEntitiesPivotGridControl.Visible = true;
            this.mScenarioEntitiesPivotGridControl.SuspendLayout();
            this.mScenarioEntitiesPivotGridControl.OptionsView.ShowColumnGrandTotals = false;
            this.mScenarioEntitiesPivotGridControl.OptionsView.ShowRowGrandTotals = false;

            this.mScenarioEntitiesPivotGridControl.DataSource = this._pivotTable;

            // DateTime values form the rows; the four column fields nest in the order added,
            // EntityType outermost and FieldName innermost, and FieldValue fills the cells.
            this._dateTimeHeader = this.mScenarioEntitiesPivotGridControl.Fields.Add("DateTime", PivotArea.RowArea);
            this.entityTypeHeader = this.mScenarioEntitiesPivotGridControl.Fields.Add("EntityType", PivotArea.ColumnArea);
            this._entityNameHeader = this.mScenarioEntitiesPivotGridControl.Fields.Add("EntityName", PivotArea.ColumnArea);
            this._fieldTypeHeader = this.mScenarioEntitiesPivotGridControl.Fields.Add("FieldType", PivotArea.ColumnArea);
            this._fieldTypeHeader.Options.ShowTotals = false;
            this._fieldNameHeader = this.mScenarioEntitiesPivotGridControl.Fields.Add("FieldName", PivotArea.ColumnArea);
            this._fieldNameHeader.Options.ShowTotals = false;
            this._fieldValueHeader = this.mScenarioEntitiesPivotGridControl.Fields.Add("FieldValue", PivotArea.DataArea);
            this._fieldValueHeader.Options.ShowTotals = false;
            this._fieldValueHeader.CellFormat.FormatType = FormatType.Custom;
            // Max picks the value shown when several source rows fall into the same cell.
            this._fieldValueHeader.SummaryType = DevExpress.Data.PivotGrid.PivotSummaryType.Max;

            this._entityNameHeader.FieldEdit = new RepositoryItemCheckEdit();

            // Maps a DateTimeFormat member to a format string: General gives the standard "G"
            // pattern, QuarterAndYear a fixed string, and the rest the matching pattern of the
            // current culture.
            string formatString = "";
            switch (DateTimeFormat.General)
            {
                case DateTimeFormat.General: formatString = "G"; break;
                case DateTimeFormat.LongDate: formatString = DateTimeFormatInfo.CurrentInfo.LongDatePattern; break;
                case DateTimeFormat.LongTime: formatString = DateTimeFormatInfo.CurrentInfo.LongTimePattern; break;
                case DateTimeFormat.MonthDay: formatString = DateTimeFormatInfo.CurrentInfo.MonthDayPattern; break;
                case DateTimeFormat.YearMonth: formatString = DateTimeFormatInfo.CurrentInfo.YearMonthPattern; break;
                case DateTimeFormat.QuarterAndYear: formatString = "QQ YYYY"; break;
                case DateTimeFormat.ShortDate: formatString = DateTimeFormatInfo.CurrentInfo.ShortDatePattern; break;
                case DateTimeFormat.ShortTime: formatString = DateTimeFormatInfo.CurrentInfo.ShortTimePattern; break;
            }

            // The patterns above come from the current culture, while the format provider set here
            // is the installed UI culture.
            this._dateTimeHeader.ValueFormat.Format = System.Globalization.CultureInfo.InstalledUICulture;
            this._dateTimeHeader.ValueFormat.FormatType = FormatType.DateTime;
            this._dateTimeHeader.ValueFormat.FormatString = formatString;

            this.mScenarioEntitiesPivotGridControl.ResumeLayout(true);

            this.mScenarioEntitiesPivotGridControl.EndUpdate();
            this.UseWaitCursor = false;

            // Refreshes the caption so the Loading suffix goes once DataLoadingIsComplete is true.
            this.UpdateWindowDressing();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Binds at once if the table loaded before the control did; otherwise this only sets
            // the pending flag.
            this.PopulateUI();
        }

        private void ApplyFiltersFromVisualizationCriteria()
        {
        }

        public void UpdateWindowDressing()
        {

            if (this.WinProxy != null)
            {
                // With Text "Base" the caption reads "Data - Base - Loading" until
                // DataLoadingIsComplete, then "Data - Base"; nothing happens while WinProxy is
                // null.
                this.WinProxy.SetCaption(this.DataLoadingHandler.DataLoadingIsComplete ? "Data - " + this.Text : ("Data - " + this.Text + " - Loading"));

                this.WinProxy.SetTabText(this.Text);
            }
        }

        public IWinStyleProxy WinProxy
        {
            get { return this._winProxy; }
            // Once a non-null proxy is held, any further set throws, even with the same value.
            // Each accepted assignment refreshes the caption immediately.
            set
            {
                if (this._winProxy != null)
                {
                    throw new InvalidOperationException("Already set!");
                }
                this._winProxy = value;
                UpdateWindowDressing();
            }
        }

        public IAppCommandTarget App { get; set; }

        /// <summary>
        /// Matches only another instance of this control with the same Scenario by !=. When both
        /// have finished loading, data sources of different types give false; every other
        /// same-scenario case, including one still loading, gives true.
        /// </summary>
        public bool Equals(IDockableControl panel)
        {
            if (panel == null)
            {
                return false;
            }
            else if (panel is PivotDataGrid_ScenarioViewControl)
            {
                PivotDataGrid_ScenarioViewControl dg = panel as PivotDataGrid_ScenarioViewControl;
                if (dg.Scenario != this.Scenario)
                {
                    return false;
                }
                else
                {
                    if (dg.DataLoadingHandler.DataLoadingIsComplete && this.DataLoadingHandler.DataLoadingIsComplete)
                    {
                        if (dg.mScenarioEntitiesPivotGridControl.DataSource.Equals(this.mScenarioEntitiesPivotGridControl.DataSource))
                        {
                            return true;
                        }
                        else if (!dg.mScenarioEntitiesPivotGridControl.DataSource.GetType().Equals(this.mScenarioEntitiesPivotGridControl.DataSource.GetType()))
                        {
                            return false;
                        }
                        else
                        {
                            var s1 = dg.mScenarioEntitiesPivotGridControl.DataSource as System.Data.DataSet;
                            return true;
                        }
                    }
                    return true;
                }
            }
            else
            {
                return false;
            }
        }
    }
}
