/*
 * Runs a small savings model once through a five-sample sensitivity analysis and checks how the
 * report window, the CSV export and the tidy export present the resulting records. The constructor
 * builds and runs the model and keeps the report. Each test then locates fields by their index in
 * the report's FieldInfos. Chart builds a fresh report control, sets its two combo boxes and
 * returns the chart's series, so each chart reflects the report as it stands at that moment.
 * Dispose deletes the temporary folder that the run and the exports write into.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ClosedXML.Excel;
using DevExpress.XtraCharts;
using DevExpress.XtraEditors;
using GalraTia;
using GalraTia.Sensitivity;
using GalraTia.Sensitivity.SensitivityExport;
using GarveRo;
using SynoLio;
using SynoLio.Results;
using SynoLio.SensitivityExport;
using Xunit;

namespace Tests.GalraTia
{
    /// <summary>
    /// xUnit runs all classes in the "Runs" collection one after another rather than in parallel.
    /// </summary>
    [Collection("Runs")]
    public class SensitivityWindowsTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own folder, kept apart from the others by the GUID. It
        /// serves as the run's SensitivityFilePath and as the target of the exports, and Dispose
        /// removes it with everything inside.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "sensitivity " + Guid.NewGuid());
        /// <summary>
        /// xUnit builds a new instance for every test, so a test may change these records (one sets
        /// a value to null) without affecting the others.
        /// </summary>
        private readonly RuntimeTaskReportSensitivity _report;

        /// <summary>
        /// Ann and Bob save from 100 and 10 at a rate of 0.1; Ann's rate is drawn from [0, 0.2] in
        /// five runs. The run goes from 0 to 4 and saves every other time (0, 2, 4).
        /// </summary>
        public SensitivityWindowsTests()
        {
            var model = new Model { Name = "Savers" };
            model.AddSingularModelEntityType();
            var person = new EntityType("Person");
            model.AddEntityType(person);
            person.AddItem(new VAttribute("Id", isKey: true));
            person.AddItem(new AuxiliaryVariable("Rate") { EquationText = "0.1" });
            person.AddItem(new StockVariable("Savings"));
            person.AddItem(new FlowVariable("Interest") { EquationText = "Savings * Rate", ToStock = "Savings" });
            // The built-in data file supplies one input row per person, holding the key Id and the
            // stock's starting Savings.
            var file = BuiltinDataSetFile.makeNew(model);
            file.IsActive = true;
            foreach (var (id, savings) in new[] { ("Ann", 100.0), ("Bob", 10.0) })
            {
                var row = file.Data["Person"].AddInputData(id);
                row["Id"] = id;
                // The Savings cell is addressed through the column found for the item, while Id is
                // set by name.
                row[file.Data["Person"].GetColumnForItem("Savings")] = savings;
                row.Enabled = true;
            }
            model.GlobalDataSet.Files.Add(file);
            model.ActiveDataSet = model.GlobalDataSet;
            var saveList = new ModelSaveList();
            // Only Person.Savings is saved, so the report's fields are the two people's savings,
            // which the tests find through Field.
            saveList.Items.Add(new ModelSaveListItem(saveList) { EntityName = "Person", FieldName = "Savings", Enabled = true });
            var sensitivity = new ModelSensitivityConfig("Spread") { Settings = new SensitivitySettings { Seed = 7, MaxSamples = 5 } };
            var rate = SensitivityDistributionBase.GetDistribution(SensitivityDistributionType.Uniform);
            // The first two entries are the uniform bounds 0 and 0.2.
            rate.Params = new[] { 0, 0.2, 0, 0, 0, 0.0 };
            // Only Ann's Rate is sampled. Bob keeps 0.1 in every run, so with a step of 1 his
            // saved values are always 10, 12.1 and 14.641.
            sensitivity.Parameters.Items.Add(new SensitivityParameter { EntityType = "Person", EntityID = "Ann", Variable = "Rate", Distribution = rate });
            // FinalTime 4 with SaveTimeStep 2 gives the saved times 0, 2 and 4, so every field
            // holds three values in every run.
            model.RunConfigs.Add(new ModelRunConfig { Name = "Base", FinalTime = 4, Timestep = 1, FinalSaveTime = 4, SaveTimeStep = 2, SaveList = saveList, Analysis = sensitivity, SensitivityFilePath = _dir, SensitivityFileFormat = "Binary (.vsrp)" });
            _report = ModelRuns.Run(model).SensitivityReport;
            Assert.Equal(5, _report.Records.Count);
        }

        public void Dispose() => Directory.Delete(_dir, true);

        /// <summary>
        /// The returned position indexes both FieldInfos and each record's Values. It is -1 when no
        /// field matches.
        /// </summary>
        private int Field(string entity, string variable) =>
            Array.FindIndex(_report.FieldInfos, f => f.EntityName == entity && f.VariableName == variable);

        /// <summary>
        /// Yields every descendant control depth-first, each parent before its children, and leaves
        /// out the starting control itself.
        /// </summary>
        private static IEnumerable<Control> All(Control control) => control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

        /// <summary>The report window's chart after choosing the variable and the chart type.</summary>
        private Series[] Chart(int variable, int chartType)
        {
            // The test relies on the first combo box in control order choosing the variable and
            // the second choosing the chart type. The chart is read only after both have been set.
            var control = new SensitivityReportControl(null, null, _report);
            var combos = All(control).OfType<ComboBox>().ToList();
            combos[0].SelectedIndex = variable;
            combos[1].SelectedIndex = chartType;
            return All(control).OfType<ChartControl>().Single().Series.ToArray();
        }

        [Fact]
        public void TheReportWindowDrawsEachRunAndTheBandsOverTheRuns()
        {
            int ann = Field("Ann", "Savings");
            var runs = Chart(ann, 0);
            // Chart type 0 draws one series per run, in record order, whose points are that run's
            // saved values.
            Assert.Equal(_report.Records.Select(r => r.Values[ann]), runs.Select(s => s.Points.Select(p => p.Values[0])));
            // The point arguments are the saved times.
            Assert.All(runs, s => Assert.Equal(new object[] { 0.0, 2.0, 4.0 }, s.Points.Select(p => p.Argument)));
            // Ann's savings at 4 are 100 (1 + rate)^4 with the rate drawn.
            Assert.Equal(_report.Records.Select(r => 100 * Math.Pow(1 + r.Parameters[0], 4)), _report.Records.Select(r => r.Values[ann][2]), new ToleranceComparer());

            // Chart type 1 draws bands, widest first. Each point carries a lower and an upper
            // value.
            var bands = Chart(ann, 1);
            Assert.Equal(new[] { "100%", "95%", "75%", "50%" }, bands.Select(s => s.Name));
            var values = _report.Records.Select(r => r.Values[ann]).ToList();
            // The 100% band runs from the smallest to the largest run value at each time. At t = 0
            // every run starts at 100, so that point is [100, 100].
            Assert.Equal(Enumerable.Range(0, 3).Select(t => new[] { values.Min(v => v[t]), values.Max(v => v[t]) }), bands[0].Points.Select(p => p.Values));
            // With five runs the 50% band spans the second to the fourth of them.
            Assert.Equal(Enumerable.Range(0, 3).Select(t => new[] { values.Select(v => v[t]).OrderBy(v => v).ElementAt(1), values.Select(v => v[t]).OrderBy(v => v).ElementAt(3) }), bands[3].Points.Select(p => p.Values));
        }

        [Fact]
        public void ARunWithoutValuesCountsAsZeroInEveryBandTimeAndDrawsNoLine()
        {
            int ann = Field("Ann", "Savings");
            // Removes the values of the run at index 2 for Ann's savings only.
            _report.Records[2].Values[ann] = null;

            // The emptied run's series keeps its place as the third series but has no points.
            Assert.Empty(Chart(ann, 0)[2].Points);
            var others = _report.Records.Where(r => r.Values[ann] != null).Select(r => r.Values[ann]).ToList();
            // The missing run counts as 0, so the lower edge of the 100% band is 0 at every time,
            // and at t = 0 the point becomes [0, 100].
            Assert.Equal(Enumerable.Range(0, 3).Select(t => new[] { 0, others.Max(v => v[t]) }), Chart(ann, 1)[0].Points.Select(p => p.Values));
        }

        [Fact]
        public void ExportCsvWritesEveryRunAtEverySavedTimeOverAnOldFile()
        {
            var path = Path.Combine(_dir, "report.csv");
            // These three stale lines would push the count checked below from 16 to 19 if the
            // export appended to the file instead of replacing it.
            File.WriteAllText(path, "old\nlines\nand more\n");

            SensitivityReportControl.ExportCsv(path, _report);

            var lines = File.ReadAllLines(path).Select(l => l.Split(',')).ToList();
            // After Run and Time comes one column per parameter (only Ann's Rate here), then one
            // column per field, and the two seeds come last.
            Assert.Equal(new[] { "Run", "Time", "person.Ann.Rate" }, lines[0].Take(3));
            Assert.Equal(new[] { "Noise Seed", "Sensitivity Seed" }, lines[0].Skip(3 + _report.FieldInfos.Length));
            // One header line plus 5 runs × 3 saved times gives 16 lines.
            Assert.Equal(1 + 5 * 3, lines.Count);
            int bob = Field("Bob", "Savings");
            foreach (var record in _report.Records)
            {
                // A run's rows are matched on its Iteration value in the first column.
                var mine = lines.Skip(1).Where(c => c[0] == record.Iteration.ToString()).ToList();
                Assert.Equal(new[] { "0", "2", "4" }, mine.Select(c => c[1]));
                // The sampled parameter is repeated on every row of its run. Values are parsed
                // with the invariant culture, so the test expects "." as the decimal mark.
                Assert.All(mine, c => Assert.Equal(record.Parameters[0], double.Parse(c[2], CultureInfo.InvariantCulture)));
                // Field columns start after the three leading columns, so Bob's column is 3 + bob
                // and must read 10, 12.1 and 14.641.
                Assert.Equal(record.Values[bob], mine.Select(c => double.Parse(c[3 + bob], CultureInfo.InvariantCulture)));
            }
        }

        /// <summary>
        /// Bob has no parameter, only saved values; the values are those of the saved times.
        /// </summary>
        [Fact]
        public void TheTidyExportWritesEachEntitysValuesAtTheSavedTimes()
        {
            RuntimeTaskReportSensitivity.SetTimeSlices(_report);
            var types = SensitivityExportUtility.GetSensitivityEntityTypes(_report);
            var runs = new Dictionary<int, Dictionary<string, SensitivityEntityType>>();
            foreach (var record in _report.Records)
            {
                // Each run fills its own clone, so one record's data never reaches another run or
                // the template types passed to WriteFile.
                var copy = SensitivityExportUtility.CloneEntityTypes(types);
                SensitivityExportUtility.FillEntityTypeWithData(record, copy);
                runs.Add(record.Iteration, copy);
            }
            var xlsx = Path.Combine(_dir, "tidy.xlsx");
            // The boolean chooses the format; the file names mark false as xlsx and true as csv.
            SensitivityExportUtility.WriteFile(xlsx, false, types, runs, _report);
            var csv = Path.Combine(_dir, "tidy.csv");
            SensitivityExportUtility.WriteFile(csv, true, types, runs, _report);
            // Writing a second time to the same path must replace the first output, which the last
            // assertions check.
            SensitivityExportUtility.WriteFile(csv, true, types, runs, _report);

            int bob = Field("Bob", "Savings"), ann = Field("Ann", "Savings");
            using (var book = new XLWorkbook(xlsx))
            {
                var sheet = book.Worksheets.Single();
                var header = sheet.Row(1).CellsUsed().Select(c => c.GetString()).ToList();
                // Entity ID holds each person's key, and the remaining columns are Person's Rate
                // and Savings.
                Assert.Equal(new[] { "Run", "DateTime", "Entity ID", "Rate", "Savings" }, header);
                var rows = sheet.RowsUsed().Skip(1).Select(r => Enumerable.Range(1, 5).Select(i => r.Cell(i)).ToArray()).ToList();
                // 5 runs × 2 people × 3 saved times gives 30 rows.
                Assert.Equal(5 * 2 * 3, rows.Count);
                foreach (var record in _report.Records)
                {
                    var mine = rows.Where(c => c[0].GetDouble() == record.Iteration).ToList();
                    Assert.Equal(record.Values[bob], mine.Where(c => c[2].GetString() == "Bob").Select(c => c[4].GetDouble()), new ToleranceComparer());
                    Assert.All(mine.Where(c => c[2].GetString() == "Bob"), c => Assert.True(c[3].IsEmpty()));
                    Assert.Equal(record.Values[ann], mine.Where(c => c[2].GetString() == "Ann").Select(c => c[4].GetDouble()), new ToleranceComparer());
                }
            }
            // Written twice, the CSV holds one copy.
            Assert.Single(File.ReadAllLines(csv), l => l == "#person#");
            // The file has 33 lines: the 30 data rows plus three more, one of which is the single
            // #person# line. A duplicated copy would double the count.
            Assert.Equal(2 + 5 * 2 * 3, File.ReadAllLines(csv).Length - 1);
        }

        [Fact]
        public void TheSetupWindowEditsAParameterAndChangesItsDistribution()
        {
            // Uses a new empty model document in a fresh app-data folder.
            var doc = ModelDocument.MakeEmptyModelAtDir("Setup", AppDataFolder.NewModelDir("Setup"));
            var config = new ModelSensitivityConfig("Spread");
            doc.ModelObj.Sensitivities.Add(config);
            using (var form = new Form())
            {
                // The control is hosted in a shown form so that the grid can enter edit mode on
                // its cells.
                var window = new ModelSensitivitiesContol(doc) { Dock = DockStyle.Fill };
                form.Controls.Add(window);
                form.Show();
                // One click adds one row, and the test reads it as row 0 and as the config's only
                // parameter.
                All(window).OfType<Button>().Single(b => b.Text == "Add Parameter").PerformClick();
                var grid = All(window).OfType<DataGridView>().Single();
                // Only columns 0 and 2 are typed into; column 1 is left as the grid made it.
                foreach (var (column, text) in new[] { (0, "Person"), (2, "Rate") })
                {
                    // Each value goes through BeginEdit, the editing control and EndEdit, as user
                    // input would, so it is committed to the parameter.
                    grid.CurrentCell = grid.Rows[0].Cells[column];
                    grid.BeginEdit(false);
                    grid.EditingControl.Text = text;
                    grid.EndEdit();
                }
                var parameter = config.Parameters.Items.Single();
                // Max is set on the old distribution before the type changes; the checks below
                // expect it to carry over to the new Normal distribution.
                parameter.Distribution.Max = 0.3;

                All(window).OfType<ComboBoxEdit>().Single().SelectedItem = SensitivityDistributionType.Normal;

                Assert.Equal(("Person", "Rate"), (parameter.EntityType, parameter.Variable));
                Assert.IsType<SensitivityDistributionNormal>(parameter.Distribution);
                Assert.Equal(0.3, parameter.Distribution.Max);
                // The property grid must show the new distribution object rather than the replaced
                // uniform one.
                Assert.Same(parameter.Distribution, All(All(window).OfType<SensitivityDistributionControl>().Single()).OfType<DevExpress.XtraVerticalGrid.PropertyGridControl>().Single().SelectedObject);
                Assert.True(doc.IsModified);
            }
        }

        /// <summary>
        /// Two doubles are equal when they differ by less than 1e-9 times the larger of 1 and |a|.
        /// For example, with a = 14.641 the allowed gap is about 1.46e-8. The constant hash makes
        /// hashing fall back on Equals.
        /// </summary>
        private class ToleranceComparer : IEqualityComparer<double>
        {
            public bool Equals(double a, double b) => Math.Abs(a - b) < 1e-9 * Math.Max(1, Math.Abs(a));
            public int GetHashCode(double value) => 0;
        }
    }
}
