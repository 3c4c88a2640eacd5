/*
 * Tests for the data styles dialog and the hierarchical equations pane, run in the main window
 * that OpenModelTestsBase opens on the Savers model. The styles test shows the dialog modally, so
 * a UI timer finds it, edits Ann's row and presses OK. The model is then saved and reopened in a
 * second AppMainForm, which shows that the style was saved and is used to colour the chart. The
 * equations test calls the window's private menu handler and reads the pane's private grid to
 * check each entity type's equations. It then double-clicks a row and checks that the flow editor
 * opens for it.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using GalraTia.AppMain;
using GalraTia.DataVisualization;
using GalraTia.ItemEditor;
using GalraTia.Plotting;
using GarveRo;
using Xunit;

namespace Tests.GalraTia
{
    /// <summary>
    /// The data styles window and the hierarchical equations view of the main window. Persons Ann and Bob save 100 and
    /// 200 at a tenth a year.
    /// </summary>
    [Collection("Model documents")]
    public class DataStylesAndEquationsTests : OpenModelTestsBase
    {
        /// <summary>
        /// Every test in this class starts from a main window opened on the Savers model.
        /// </summary>
        public DataStylesAndEquationsTests() : base(Savers()) { }

        [Fact]
        public void AStyleGivenInTheDataStylesWindowIsSavedWithTheModelAndDrawsItsSeries()
        {
            // The styles dialog lists run series, so a finished run is needed first.
            _form.DoRunModelCmd();
            WaitForRuns(1);
            // A Windows Forms timer ticks on the UI thread, and that thread keeps pumping messages
            // while the modal dialog is open.
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                var dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f.Text == "Data Styles");
                // Ticks that fire before the dialog is open do nothing and wait for the next one.
                if (dialog == null)
                    return;
                // The timer is stopped before the edit so the handler cannot act on the dialog a
                // second time.
                timer.Stop();
                var grid = dialog.Controls.OfType<DataGridView>().Single();
                var ann = grid.Rows.Cast<DataGridViewRow>().Single(r => r.Cells["Variable"].FormattedValue.ToString() == "Person.Savings" && (string)r.Cells["EntityName"].Value == "Ann");
                ann.Cells["LineColor"].Value = Color.Red;
                ann.Cells["Thickness"].Value = 3;
                dialog.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
            };
            timer.Start();
            // This blocks until the tick handler presses OK.
            _form.DoShowDataStyleWizard();
            timer.Dispose();
            // Saving lets the second window read the style back from disk.
            _form.ModelDoc.Save();

            using (var reopened = new AppMainForm(_form.ModelDoc.StorageDirPath + Path.DirectorySeparatorChar) { Size = new Size(1400, 900) })
            {
                reopened.Show();
                Application.DoEvents();
                var person = reopened.ModelDoc.ModelObj.EntityTypeByName("Person");
                // The chart uses the reopened model, with the first window's run results, for the
                // Savings variable of Person.
                var chart = new VLineChartView(reopened.ModelDoc, new System.Collections.Generic.List<global::SynoLio.IModelTreeNode> { person.GetVariable("Savings") }, _form.ModelDoc.ModelRunResults, person);
                chart.Repopulate();

                var style = reopened.ModelDoc.ModelObj.DataStyleCollection.DataStyles.Single();
                Assert.Equal(("Savings", "Ann"), (style.Variable.VariableName, style.EntityName));
                var annSeries = chart.ChartedSeries.Single(c => c.Name == "Ann");
                Assert.Equal(Color.Red.ToArgb(), annSeries.View.Color.ToArgb());
                // Bob keeps another colour, so the style applies only to Ann's series.
                Assert.NotEqual(Color.Red.ToArgb(), chart.ChartedSeries.Single(c => c.Name == "Bob").View.Color.ToArgb());
            }
        }

        [Fact]
        public void TheHierarchicalEquationsViewListsEachEntityTypesEquationsAndOpensTheOneDoubleClicked()
        {
            // The toolbar handler is called with null sender and arguments to open the equations
            // pane.
            typeof(AppMainForm).GetMethod("EquationsHierarchicalViewBarButtonItem_ItemClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(_form, new object[] { null, null });
            Application.DoEvents();
            // The pane keeps its grid in a private field, so the field is read by name.
            var grid = (GridControl)typeof(EquationReviewOverviewPane).GetField("modelReviewGrid", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Pane<EquationReviewOverviewPane>());
            var master = grid.MainView;
            var personRow = Enumerable.Range(0, master.RowCount).Single(r => (string)master.GetRowCellValue(r, "Component") == "Person");

            // Detail level 0 of the Person row holds one row for each of that type's items.
            var detail = (GridView)master.GetDetailView(personRow, 0);
            // Maps each item name to its row handle; a repeated name would make ToDictionary
            // throw.
            var rows = Enumerable.Range(0, detail.RowCount).ToDictionary(r => (string)detail.GetRowCellValue(r, "Element"), r => r);
            Assert.Equal("100", detail.GetRowCellValue(rows["Savings"], "Expression"));
            Assert.Equal("Savings * 0.1", detail.GetRowCellValue(rows["Interest"], "Expression"));

            // A left mouse down at (1, 1) on the detail grid comes first, then Interest gets the
            // focus, and then a double click is raised.
            typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(detail.GridControl, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0) });
            detail.FocusedRowHandle = rows["Interest"];
            typeof(Control).GetMethod("OnDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(detail.GridControl, new object[] { EventArgs.Empty });
            Assert.True(Pane<FlowEditPane>().IsEditorFor(TypeNamed("Person").GetVariable("Interest")));
        }
    }
}
