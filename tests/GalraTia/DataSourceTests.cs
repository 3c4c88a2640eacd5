/*
 * Tests for the data and run windows that set each window's controls directly, without showing it,
 * and then check the model it edits. Each test builds a model document in code and wraps one
 * window around it. It then types into the window's text boxes, clicks its buttons or fills its
 * grid cells. Finally it asserts on the model's data sets, its run configurations or the results
 * of ModelRuns.Run. The App proxy answers every command with nothing, so only the windows' own
 * work is tested. The helpers All, Click and Field find controls in the tree, raise clicks, and
 * read labelled fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Forms;
using ClosedXML.Excel;
using DevExpress.XtraEditors;
using DevExpress.XtraTab;
using GalraTia;
using GalraTia.Controls;
using GalraTia.DataMapping;
using GalraTia.RunConfig;
using GarveRo;
using SynoLio;
using SynoLio.Results;
using Xunit;

namespace Tests.GalraTia
{
    /// <summary>
    /// The data and run windows: built-in tables, the mapping of a data file, run configurations
    /// and save lists. The initialization template is written by 002's ExcelInitializer (see
    /// InputDataTests).
    /// </summary>
    [Collection("Model documents")]
    public class DataSourceTests
    {
        /// <summary>
        /// The program's command target; the windows here only hold it.
        /// </summary>
        private class App : RealProxy
        {
            /// <summary>
            /// Giving the base the IAppCommandTarget type lets the transparent proxy made in _app
            /// be cast to that interface.
            /// </summary>
            public App() : base(typeof(IAppCommandTarget)) { }
            /// <summary>
            /// Every call made through the interface lands here, whatever the method.
            /// </summary>
            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                // The reply has a null return value and no out arguments, so each command the
                // windows send does nothing; the call's logical context is passed back with it.
                return new ReturnMessage(null, null, 0, call.LogicalCallContext, call);
            }
        }

        /// <summary>
        /// xUnit builds a new instance of the class for each test, so each test gets its own proxy.
        /// </summary>
        private readonly IAppCommandTarget _app = (IAppCommandTarget)new App().GetTransparentProxy();

        /// <summary>
        /// Walks the tree depth first and lists each child before that child's own children; the
        /// control itself is left out. For a window holding panel A, which holds text box B, the
        /// result is A, then B.
        /// </summary>
        private static IEnumerable<Control> All(Control control) =>
            control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

        /// <summary>
        /// The protected OnClick is called directly so the button's Click handlers run even though
        /// the window is never shown.
        /// </summary>
        private static void Click(Control button) =>
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(button, new object[] { EventArgs.Empty });

        /// <summary>
        /// Returns the control in column 1 of the row that holds the label with this exact text.
        /// Single throws if the window has more than one table, or more than one such label.
        /// </summary>
        private static Control Field(Control window, string label)
        {
            var table = All(window).OfType<TableLayoutPanel>().Single();
            return table.GetControlFromPosition(1, table.GetRow(table.Controls.OfType<Label>().Single(l => l.Text == label)));
        }

        [Fact]
        public void RowsAddedEditedAndRemovedInTheBuiltInTableGoToTheDataSet()
        {
            // Each test makes its model in a new directory, so no state carries over between
            // tests.
            var doc = ModelDocument.MakeEmptyModelAtDir("Savers", AppDataFolder.NewModelDir("Savers"));
            var person = new EntityType("Person");
            doc.ModelObj.AddEntityType(person);
            person.AddItem(new VAttribute("Id", isKey: true));
            person.AddItem(new StockVariable("Savings"));
            var file = BuiltinDataSetFile.makeNew(doc.ModelObj);
            doc.ModelObj.GlobalDataSet.Files.Add(file);
            // The handler counts how often InputDatasetsChanged fires while the grid is edited;
            // the last assertion expects exactly two.
            int changes = 0;
            doc.ModelObj.InputDatasetsChanged += (m, e) => changes++;
            var control = new DataSourceBuiltinControl(_app, doc, file.UniqueID, file.Data);
            var tabs = All(control).OfType<XtraTabControl>().Single();
            // The built-in data control has a tab page for each entity type, named after it.
            tabs.SelectedTabPage = tabs.TabPages.Single(p => p.Text == "Person");
            var view = ((BuiltinDataGridControl)tabs.SelectedTabPage.Controls[0]).BuiltinDataGridView;

            // The control's only text box gives how many rows "+" adds. With "2", row 0 is filled
            // in as Ann and row 1 is selected and removed by "-". That should leave a single
            // enabled row.
            All(control).OfType<TextBox>().Single().Text = "2";
            Click(All(control).OfType<SimpleButton>().Single(b => b.Text == "+"));
            view.SetRowCellValue(0, view.Columns["Id"], "Ann");
            view.SetRowCellValue(0, view.Columns["Savings"], 100.0);
            view.SelectRow(1);
            Click(All(control).OfType<SimpleButton>().Single(b => b.Text == "-"));

            var ann = (BuiltinEntityData)file.Data["Person"].Rows.Cast<BuiltinEntityData>().Single();
            Assert.Equal(("Ann", 100.0, true), ((string)ann["Id"], (double)ann["Savings"], ann.Enabled));
            Assert.Equal(2, changes);
        }

        [Fact]
        public void AnExcelFileMappedThroughTheMappingControlFeedsARun()
        {
            // The model is made in the run storage directory, and the workbook goes in its Data
            // subfolder.
            var dir = ModelRuns.StorageDirPath;
            Directory.CreateDirectory(Path.Combine(dir, "Data"));
            var doc = ModelDocument.MakeEmptyModelAtDir("Market", dir);
            var model = doc.ModelObj;
            var market = new EntityType("Market Data") { IsDataEntity = true };
            model.AddEntityType(market);
            market.AddItem(new VAttribute("Region", isKey: true));
            market.AddItem(new DataVariable("Price"));
            market.AddItem(new StockVariable("Total Paid"));
            // Paying moves the current Price into Total Paid at each step, so the stock adds up
            // the prices seen.
            market.AddItem(new FlowVariable("Paying") { EquationText = "Price", ToStock = "Total Paid" });
            // A tidy sheet named "Market": North's price is 10 from time 0 and 30 from time 2.
            var path = Path.Combine(dir, "Data", "Prices.xlsx");
            using (var workbook = new XLWorkbook())
            {
                var sheet = workbook.AddWorksheet("Market");
                // The header row names the time column, the key column and the value column,
                // followed by two rows for North.
                var rows = new[] { new object[] { "DateTime", "Region", "Price" }, new object[] { 0, "North", 10 }, new object[] { 2, "North", 30 } };
                for (int r = 0; r < rows.Length; r++)
                    for (int c = 0; c < 3; c++)
                        sheet.Cell(r + 1, c + 1).Value = XLCellValue.FromObject(rows[r][c]);
                workbook.SaveAs(path);
            }
            var file = new ExternalDataSetFile(path, dir) { IsActive = true };
            model.GlobalTimeSeriesDataSet.Files.Add(file);
            // The file is active, and its data set is made the active time series set, so the run
            // reads it.
            model.ActiveTimeSeriesDataSet = model.GlobalTimeSeriesDataSet;

            // Building the control maps the file and names the mapping after the workbook
            // ("Prices"). Its one text box takes the data entity type that the sheet feeds.
            var control = new DataSourceMappingControl(doc, file, _app);
            All(control).OfType<TextBox>().Single().Text = "Market Data";
            model.RunConfigs.Clear();
            // Times run from 0 to 4 at a step of 1, and every step is saved.
            model.RunConfigs.Add(new ModelRunConfig { Name = "Base", FinalTime = 4, Timestep = 1, FinalSaveTime = 4, SaveTimeStep = 1 });
            var result = ModelRuns.Run(model);

            Assert.Equal("Prices", file.Mapping.Name);
            var rowsOfMarket = file.Mapping.Mappings.Single().MappingDataTable.Rows.Cast<System.Data.DataRow>();
            // Region is mapped as the key and Price as a variable, each to the field of the same
            // name.
            Assert.Equal(new[] { "Region Key Region", "Price Variable Price" }, rowsOfMarket.Select(r => $"{r["dataFieldName"]} {r["dataFieldType"]} {r["dataEntityFieldName"]}"));
            Assert.True(result.RanSuccessfully, string.Join("\n", result.ModelErrors));
            var north = result.ModelData.GetEntityTypeData("Market Data");
            // Price holds at 10 until time 2 and is 30 from then on. Total Paid is therefore 0,
            // then 0+10=10, 10+10=20, 20+30=50 and 50+30=80.
            Assert.Equal(new[] { 0, 10, 20, 50, 80.0 }, north.Entities.Single().VariableValues(north.GetVariableIndex("Total Paid").Value).Take(5));
        }

        [Fact]
        public void ARunConfigurationEditedInTheConfigControlRunsWithItsTimesAndSaveList()
        {
            var doc = ModelDocument.MakeEmptyModelAtDir("Town", AppDataFolder.NewModelDir("Town"));
            var town = new EntityType("Town") { IsSingular = true };
            doc.ModelObj.AddEntityType(town);
            // Population starts at 100 and Births adds a tenth of it at each step.
            town.AddItem(new StockVariable("Population") { EquationText = "100" });
            town.AddItem(new FlowVariable("Births") { EquationText = "Population * 0.1", ToStock = "Population" });
            var saveList = new ModelSaveList { Name = "Kept" };
            doc.ModelObj.SaveLists.Add(saveList);
            var saveListControl = new SaveListConfigControl(doc, saveList);
            var grid = All(saveListControl).OfType<DataGridView>().Single();
            // In the save list grid, cell 1 holds the variable name and cell 2 the tick that keeps
            // it.
            grid.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells[1].Value == "Population").Cells[2].Value = true;

            var control = new ModelMultiRunConfigurationContol(doc);
            Field(control, "Name").Text = "Short";
            Field(control, "Final Time").Text = "3";
            Field(control, "Final Save Time").Text = "3";
            // The assertion below expects a Timestep of 1.0 after this non-numeric text, so this
            // entry does not change the step.
            Field(control, "Time Step").Text = "one";
            ((ComboBox)Field(control, "Save List")).SelectedItem = "Kept";
            // The run uses the configuration that the control has just edited.
            var result = ModelRuns.Run(doc.ModelObj);

            var config = doc.ModelObj.RunConfigs.Single();
            Assert.Equal(("Short", 3.0, 1.0, saveList), (config.Name, config.FinalTime, config.Timestep, config.SaveList));
            Assert.True(result.RanSuccessfully, string.Join("\n", result.ModelErrors));
            var data = result.ModelData.GetEntityTypeData("Town");
            // Final time 3 at step 1 saves times 0, 1, 2 and 3, which gives four values.
            Assert.Equal(4, data.Entities.Single().GetVariableValues("Population").Count);
            // Births is not ticked in the "Kept" save list, so the results hold no index for it.
            Assert.Null(data.GetVariableIndex("Births"));
        }
    }
}
