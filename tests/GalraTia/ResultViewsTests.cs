/*
 * Runs a small town model and checks the views of its result: the pivot grid, the action log with
 * its xlsx export, the scenario roster, the action prerequisites viewer and the spreadsheet
 * editor. The constructor builds the model for each test, and Run runs it with the single Base
 * config. Shown hosts a view on a form and waits for its first DataGridView to fill. It returns
 * the visible cells as text, headers first, so tests compare plain strings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ClosedXML.Excel;
using GalraTia;
using GalraTia.Controls;
using GalraTia.DataVisualization;
using GalraTia.ScenarioManager;
using GarveRo;
using SynoLio;
using SynoLio.Results;
using Xunit;

namespace Tests.GalraTia
{
    [Collection("Runs")]
    public class ResultViewsTests
    {
        private readonly ModelDocument _doc = ModelDocument.MakeEmptyModelAtDir("Town", AppDataFolder.NewModelDir("Town"));

        /// <summary>
        /// A town whose population of 100 grows by a tenth a year over 4 years; at time 2 Hire
        /// makes as many people as there are Openings (Jobs - 1, with 3 jobs), logged.
        /// </summary>
        public ResultViewsTests()
        {
            var model = _doc.ModelObj;
            // Adds the singular Model entity type that EntityTypeByName finds below; it holds
            // Jobs, Openings, Hire and Hiring.
            model.AddSingularModelEntityType();
            var town = new EntityType("Town") { IsSingular = true };
            model.AddEntityType(town);
            town.AddItem(new StockVariable("Population") { EquationText = "100" });
            town.AddItem(new FlowVariable("Births") { EquationText = "Population * 0.1", ToStock = "Population" });
            model.AddEntityType(new EntityType("Person"));
            var main = model.EntityTypeByName("Model");
            // New Jobs is 0, so Jobs stays 3 and Openings 2 all run long, and at time 2 Hire
            // creates two Person entities through its Parent reference.
            main.AddItem(new StockVariable("Jobs") { EquationText = "3" });
            main.AddItem(new FlowVariable("New Jobs") { EquationText = "0", ToStock = "Jobs" });
            main.AddItem(new AuxiliaryVariable("Openings") { EquationText = "Jobs - 1" });
            var hire = new VAction("Hire", main.MyTag) { ActionType = ActionTypes.Create, EntityTypeToCreate = "Person", NumberToCreate = "Parent.Openings" };
            main.AddItem(hire);
            hire.AddItem(new VReference("Parent", main));
            main.AddItem(new Trigger("Hiring") { ScheduleType = ActionScheduleTypes.Occurs, ConditionExpression = "Time = 2", ActionRefToInvoke = "Hire" });
            // Action logging fills the action log that the log tests read.
            model.ActionLoggingEnabled = true;
            model.RunConfigs.Clear();
            model.RunConfigs.Add(new ModelRunConfig { Name = "Base", FinalTime = 4, Timestep = 1, SaveTimeStep = 1 });
        }

        private ScenarioResult Run()
        {
            var result = ModelRuns.Run(_doc.ModelObj);
            Assert.True(result.RanSuccessfully, string.Join("\n", result.ModelErrors));
            return result;
        }

        /// <summary>
        /// Shows the control on a form until its grid has rows, and gives the cells as text, the
        /// column headers first.
        /// </summary>
        private static List<string[]> Shown(Control control)
        {
            using (var form = new Form())
            {
                form.Controls.Add(control);
                form.Show();
                var grid = All(control).OfType<DataGridView>().First();
                // Pumps events for up to 20 seconds until the grid has rows; a grid still empty
                // then is returned with only its header row.
                for (var wait = DateTime.Now.AddSeconds(20); grid.Rows.Count == 0 && DateTime.Now < wait;)
                    Application.DoEvents();
                var cells = new List<string[]> { grid.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).Select(c => c.HeaderText).ToArray() };
                // Hidden columns are left out of both headers and rows, so indexes match the
                // columns a user sees.
                cells.AddRange(grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells.Cast<DataGridViewCell>().Where(c => c.OwningColumn.Visible).Select(c => Convert.ToString(c.FormattedValue)).ToArray()));
                return cells;
            }
        }

        /// <summary>
        /// Unlike AllControls in the other tests, this yields only descendants, not the control
        /// itself, depth first.
        /// </summary>
        private static IEnumerable<Control> All(Control control) => control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

        [Fact]
        public void APivotGridOfARunShowsEachValueAtItsTime()
        {
            var result = Run();

            var cells = Shown(new PivotDataGrid_ScenarioViewControl(result));

            // Pivot headers put entity type, entity, item kind and item name on separate lines.
            var population = Array.IndexOf(cells[0], "Town\nTown\nVariable\nPopulation");
            // Population starts at 100 and gains a tenth each year: 100, 110, 121, 133.1, 146.41;
            // the first column shows each time slice in G format for the installed UI culture.
            Assert.Equal(new[] { "100", "110", "121", "133.1", "146.41" }, cells.Skip(1).Take(5).Select(r => r[population]));
            Assert.Equal(result.ModelData.TimeSlices.Take(5).Select(t => t.ToString("G", System.Globalization.CultureInfo.InstalledUICulture)), cells.Skip(1).Take(5).Select(r => r[0]));
        }

        [Fact]
        public void TheActionLogShowsARunsActionsAndItsExcelExportReadsBack()
        {
            var result = Run();
            var afternoon = new DateTime(2024, 1, 2, 13, 5, 0);
            // The first log row's clock time is overwritten with a known value, so both the grid
            // and the export can be checked against it.
            result.DataReport.GetActionLogDataTable().Rows[0]["ClockTime"] = afternoon;

            var cells = Shown(new ActionLogViewControl(_doc, result));
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xlsx");
            ActionLogViewControl.ExportToExcelFile(_doc, result, file);

            // There are two Hire rows, one for each of the two people Hire creates at time 2.
            Assert.Equal(new[] { "Time", "Date", "Action", "Entity Type", "Entity", "Affected Entity", "ClockTime" }, cells[0]);
            Assert.Equal(new[] { "Hire", "Hire" }, cells.Skip(1).Select(r => r[2]));
            // The grid shows a clock time as month/day/year followed by the time with seven
            // fractional digits.
            Assert.Equal(afternoon.ToString("MM/dd/yyyy") + " 13:05:00.0000000", cells[1][6]);
            using (var book = new XLWorkbook(file))
            {
                var sheet = book.Worksheet(1);
                // The export's first row repeats the grid headers in its first seven cells, and
                // column 7 reads back as the same DateTime.
                Assert.Equal(cells[0], sheet.Row(1).Cells(1, 7).Select(c => c.GetString()));
                Assert.Equal(new[] { "Hire", "Hire" }, new[] { sheet.Cell(2, 3).GetString(), sheet.Cell(3, 3).GetString() });
                Assert.Equal(afternoon, sheet.Cell(2, 7).GetDateTime());
            }
            File.Delete(file);
        }

        [Fact]
        public void AnActionLogPaneStandsForOneRun()
        {
            var first = Run();
            var pane = new ActionLogViewControl(_doc, first);

            // Equality follows the run: another pane on the same result is equal, one on a second
            // run of the same model is not.
            Assert.True(pane.Equals(new ActionLogViewControl(_doc, first)));
            Assert.False(pane.Equals(new ActionLogViewControl(_doc, Run())));
        }

        [Fact]
        public void TheRosterListsTheModelsRunsAsTheyChange()
        {
            var runs = _doc.ModelObj.ScenarioRoster.ModelScenarios;
            // Base is listed before the control is built and Boom is added after it;
            // OnModelDataChanged is what makes the roster show Boom as well.
            runs.Add(new ModelScenario { Name = "Base", IsLoaded = true, Visibility = true, FilePath = "Base.vres" });
            var roster = new ScenarioRosterControl(_doc);
            runs.Add(new ModelScenario { Name = "Boom" });
            _doc.OnModelDataChanged(ModelDataChangeType.AddedModelRunResults);

            var cells = Shown(roster);

            Assert.Equal(new[] { "Run", "Loaded", "Visible", "DateRun", "File" }, cells[0]);
            Assert.Equal(new[] { "Base", "Boom" }, cells.Skip(1).Select(r => r[0]));
            // Boom has no file, so its File cell is empty.
            Assert.Equal(new[] { "Base.vres", "" }, cells.Skip(1).Select(r => r[4]));
        }

        [Fact]
        public void ActionPrerequisitesListWhatAnActionReadsDownToStocks()
        {
            // The whole model is checked first so that the viewer has the dependencies it lists.
            _doc.ModelObj.MyModelChecker.CheckWholeModel();

            var cells = Shown(new ActionPrerequisitesViewer(_doc));

            // Each row joins the action, what it reads and what that reads in turn: Hire reads
            // Model.Openings, which reads the stock Model.Jobs.
            Assert.Equal(new[] { "Hire|Model.Openings|", "Hire|Model.Openings|Model.Jobs" }, cells.Skip(1).Select(r => string.Join("|", r.Take(3))));
        }

        [Fact]
        public void AWorkbookOpenedInASpreadsheetIsEditedAndSavedBack()
        {
            // The template has a Population header in A1 of a sheet named Town.
            var file = Path.Combine(AppDataFolder.NewModelDir("Data"), "template.xlsx");
            using (var book = new XLWorkbook())
            {
                book.AddWorksheet("Town").Cell(1, 1).Value = "Population";
                book.SaveAs(file);
            }
            var spreadsheet = new SpreadsheetForm(_doc, file);

            using (var form = new Form())
            {
                form.Controls.Add(spreadsheet);
                form.Show();
                var grid = All(spreadsheet).OfType<DataGridView>().Single();
                // grid[0, 1] is column 0, row 1, which the read back below finds in cell A2, under
                // the header.
                grid.CurrentCell = grid[0, 1];
                grid.BeginEdit(true);
                grid.EditingControl.Text = "2.5";
                grid.EndEdit();
                // The first tool strip item saves the workbook back to the file it was opened
                // from, as the read back below expects.
                All(spreadsheet).OfType<ToolStrip>().Single().Items[0].PerformClick();
            }

            using (var book = new XLWorkbook(file))
            {
                Assert.Equal("Population", book.Worksheet("Town").Cell(1, 1).GetString());
                Assert.Equal(2.5, book.Worksheet("Town").Cell(2, 1).GetDouble());
            }
        }
    }
}
