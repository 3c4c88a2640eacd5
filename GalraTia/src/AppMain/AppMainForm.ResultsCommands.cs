/*
 * Runs the commands of the results windows: runs held in ModelDoc.ModelRunResults are loaded,
 * saved, exported and compared, and their data tables, causal tracing views and line charts are
 * opened. It also edits data styles, manages sensitivity and optimization reports, runs
 * visualization viewers, and exports data files. Runs are found by UniqueID or by ScenarioName. A
 * failed lookup, a failed consistency check or a file error writes a line to
 * AppGlobals.ConsoleWriter instead of throwing. Views are opened through RegisterNewDockablePanel.
 * Commands that change the set of runs or reports end by notifying ModelDoc, so that other windows
 * refresh.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevExpress.XtraBars.Docking;
using SynoLio;
using SynoLio.Results;
using VE_RuntimeManager;
using VE_RuntimeManager.Initialization;
using VentityGlobals;
using GalraTia.DataVisualization;
using GalraTia.DataVisualization.CausalTracing;
using GalraTia.DataVisualization.VisualizationManager;
using GalraTia.Optimization;
using GalraTia.Plotting;
using GalraTia.Sensitivity;
using GalraTia.Undoable;
using GalraTia.Undoable.DataStyles;
using GarveRo;
using GarveRo.Adapter;
using GarveRo.Charting;
using GarveRo.Serial;
using VenUtils;
using ScenarioResult = SynoLio.Results.ScenarioResult;

namespace GalraTia.AppMain
{
    /// <summary>
    /// The commands of the results and analysis windows: runs and reports loaded, saved, exported,
    /// compared and unloaded; their tables, charts, causal tracing and viewers.
    /// </summary>
    public partial class AppMainForm
    {
        /// <summary>A saved run (ScenarioResultSerializer's binary form).</summary>
        private const string RESULT_EXT = "vres";
        /// <summary>A saved sensitivity report (RuntimeTaskReportSensitivity's binary form).</summary>
        private const string SENSITIVITY_REPORT_EXT = "vsrp";

        #region Run Results
        /// <summary>
        /// Each selected file is loaded under its own stored name; a file that fails is reported on
        /// the console, and the remaining files still load.
        /// </summary>
        public void DoLoadScenarioResult()
        {
            using (var dialog = new OpenFileDialog())
            {
                dialog.InitialDirectory = ModelDoc.GetFolderPath(ModelSerializer.RESULTS_DIRNAME);
                dialog.Filter = $"Run Results (*.{RESULT_EXT})|*.{RESULT_EXT}";
                dialog.Multiselect = true;
                dialog.Title = "Load Results";
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                foreach (var fileName in dialog.FileNames)
                    DoLoadScenarioResult(fileName, null, out _);
            }
        }

        /// <summary>
        /// Reads a saved run and adds it to the document under scenarioName (its own name when none
        /// is given); the file becomes the run's file.
        /// </summary>
        public bool DoLoadScenarioResult(string filePath, string scenarioName, out object scenarioResult, bool isRosterDeserialization = false)
        {
            // The out value is cleared first, so a failed load returns false with a null result.
            scenarioResult = null;
            ScenarioResult isr;
            try
            {
                // Any exception from reading the file is caught, so a corrupt or unreadable file
                // never reaches the document.
                isr = ScenarioResultSerializer.LoadFromFileBinary(filePath);
            }
            catch (Exception e)
            {
                AppGlobals.ConsoleWriter.AppendLine("Could not load results from " + filePath + ": " + e.Message);
                return false;
            }

            // The path is set before the run is added, so the document receives a run that already
            // knows its file.
            isr.Filepath = filePath;
            // A null or empty name keeps the name that was stored in the file.
            if (!string.IsNullOrEmpty(scenarioName))
                isr.ScenarioName = scenarioName;
            // isRosterDeserialization is passed through unchanged to AddModelRunResults.
            ModelDoc.AddModelRunResults(isr, false, null, isRosterDeserialization);
            scenarioResult = isr;

            // These three refreshes run only after a successful add: the results menu, then the
            // results listeners, then the document's change event.
            DoUpdateResultsMenu();
            NotifyResultsChanged();
            ModelDoc.OnModelDataChanged(ModelDataChangeType.AddedModelRunResults);
            return true;
        }

        /// <summary>
        /// Writes the run to the model's results folder, named after the run, replacing the file
        /// there; returns the file's path, or null when nothing was written.
        /// </summary>
        public string DoSaveModelRunToDisk(string isrUid)
        {
            // Runs are identified here by UniqueID, not by name.
            var isr = ModelDoc.ModelRunResults.FirstOrDefault(t => t.UniqueID.Equals(isrUid));
            if (isr == null)
            {
                AppGlobals.ConsoleWriter.AppendLine("Could not find specified result");
                return null;
            }

            var dir = Path.Combine(ModelDoc.StorageDirPath, ModelSerializer.RESULTS_DIRNAME);
            // The file name comes from the run's name alone, so two runs with the same name are
            // written to the same file, and the later save replaces the earlier one.
            var filePath = Path.Combine(dir, FileUtils.StringToValidFileName(isr.ScenarioName) + "." + RESULT_EXT);
            try
            {
                // CreateDirectory does nothing when the folder already exists, so saving into an
                // existing results folder costs nothing extra.
                Directory.CreateDirectory(dir);
                ScenarioResultSerializer.SaveToFileBinary(isr, filePath, true);
            }
            catch (Exception e)
            {
                AppGlobals.ConsoleWriter.AppendLine("Could not save results to " + filePath + ": " + e.Message);
                return null;
            }

            // Filepath and the roster entry are updated only after the write has succeeded; on
            // failure both keep their old values.
            isr.Filepath = filePath;
            // The roster keeps the file relative to the model folder, as AddModelRunResults does.
            var rosterItem = ModelDoc.ModelObj.ScenarioRoster.ModelScenarios.FirstOrDefault(s => s.UniqueId.Equals(isr.UniqueID));
            // A run that has no roster entry only has its own Filepath updated.
            if (rosterItem != null)
                rosterItem.FilePath = FileUtils.GetRelativePath(filePath, ModelDoc.StorageDirPath);
            ModelDoc.OnModelDataChanged(ModelDataChangeType.RenamedModelRunResults);
            AppGlobals.ConsoleWriter.AppendWithTimestamp($"Run \"{isr.ScenarioName}\" saved to {filePath}");
            return filePath;
        }

        public void DoExportModelRun(string isrUid, string format, ReportingStyle style = ReportingStyle.Horizontal)
        {
            var isr = ModelDoc.ModelRunResults.FirstOrDefault(t => t.UniqueID.Equals(isrUid));
            // A run that exists but fails CheckResultConsistency gets the same not-found message
            // and is not exported.
            if (isr == null || !CheckResultConsistency(isr))
            {
                AppGlobals.ConsoleWriter.AppendLine("Could not find specified result");
                return;
            }

            using (var dialog = new SaveFileDialog())
            {
                // The format is compared ignoring case. Any value other than "csv" gets the
                // workbook filter, while DefaultExt takes the format exactly as passed.
                var isCsv = format.Equals("csv", StringComparison.OrdinalIgnoreCase);
                dialog.InitialDirectory = ModelDoc.GetFolderPath(ModelSerializer.RESULTS_DIRNAME);
                dialog.AddExtension = true;
                dialog.DefaultExt = format;
                dialog.Filter = isCsv ? "Csv (*.csv)|*.csv" : "Excel Workbook (*.xlsx)|*.xlsx";
                dialog.OverwritePrompt = true;
                dialog.Title = "Export Data: " + isr.ScenarioName;
                dialog.FileName = FileUtils.StringToValidFileName(isr.ScenarioName);
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                try
                {
                    // style chooses the table layout, horizontal by default; the whole run goes to
                    // the one chosen file.
                    TabularFileReporter.CreateReport(isr, dialog.FileName, null, null, format, style);
                }
                catch (Exception e)
                {
                    // An export error is only logged, and the dialog closes normally.
                    AppGlobals.ConsoleWriter.AppendLine("Error during data export " + e.Message);
                }
            }
        }

        /// <summary>
        /// Compares the two runs value by value and shows each table of differences in a pane.
        /// </summary>
        public void DoModelRunDiff(string isr1, string isr2)
        {
            var result1 = ModelDoc.ModelRunResults.FirstOrDefault(t => t.UniqueID.Equals(isr1));
            var result2 = ModelDoc.ModelRunResults.FirstOrDefault(t => t.UniqueID.Equals(isr2));
            if (result1 == null || result2 == null)
            {
                AppGlobals.ConsoleWriter.AppendLine("Could not find specified result");
                return;
            }

            var diff = new ScenarioResultDiff(result1, result2);
            // Compare returns true when the runs match. Either way, the diff's message is written
            // to the console.
            var same = diff.Compare(0, false, false, 0);
            AppGlobals.ConsoleWriter.AppendWithTimestamp(diff.UniqueID + ": " + diff.Message);
            // Identical runs, or a diff with no data set, produce only the console line and no
            // panes.
            if (same || diff.DiffDS == null)
                return;

            var panes = new List<Control>();
            // Each difference table gets its own floating, read-only grid whose caption joins the
            // diff id and the table name.
            foreach (DataTable table in diff.DiffDS.Tables)
            {
                var grid = new DataGridView { DataSource = table, ReadOnly = true, AllowUserToAddRows = false, Text = table.TableName };
                _windowKeeper.CreatePalette(grid, DockingStyle.Float, null).SetCaption(diff.UniqueID + " - " + table.TableName);
                panes.Add(grid);
            }
            // With two or more tables the grids are docked together as tabs; a single table stays
            // floating on its own.
            if (panes.Count > 1)
                _windowKeeper.DockAsTabs(panes.ToArray());
        }

        public void DoExportActionLogRun(string isrUid)
        {
            var isr = ModelDoc.ModelRunResults.FirstOrDefault(t => t.UniqueID.Equals(isrUid));
            // Uses the same lookup and consistency check as DoExportModelRun.
            if (isr == null || !CheckResultConsistency(isr))
            {
                AppGlobals.ConsoleWriter.AppendLine("Could not find specified result");
                return;
            }

            using (var dialog = new SaveFileDialog())
            {
                dialog.InitialDirectory = ModelDoc.GetFolderPath(ModelSerializer.RESULTS_DIRNAME);
                dialog.AddExtension = true;
                dialog.DefaultExt = "xlsx";
                // The filter offers both workbook formats, and DefaultExt is used when the user
                // types a name without an extension.
                dialog.Filter = "Excel Workbook|*.xlsx|Excel 97-2003 Workbook|*.xls";
                dialog.OverwritePrompt = true;
                dialog.Title = "Save Action Log: " + isr.ScenarioName;
                dialog.FileName = "Action Log - " + FileUtils.StringToValidFileName(isr.ScenarioName);
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                try
                {
                    // The file is opened only after the export succeeds; if the export throws, the
                    // open is skipped and the error is logged.
                    ActionLogViewControl.ExportToExcelFile(ModelDoc, isr, dialog.FileName);
                    ExcelUtility.OpenFile(dialog.FileName);
                }
                catch (Exception e)
                {
                    AppGlobals.ConsoleWriter.AppendLine("Error during Action Log export " + e.Message);
                }
            }
        }

        public void DoOverviewResults()
        {
            RegisterNewDockablePanel(new ResultOverviewControl(ModelDoc));
        }

        /// <summary>
        /// The item's data table in the named run, or side by side in every run that holds it.
        /// </summary>
        public void DoDataTableCmd(string isrName, ICausalTreeNode item, bool isAdjacentView)
        {
            // Runs are looked up by ScenarioName here, so when names repeat, the first match is
            // used.
            var isr = ModelDoc.ModelRunResults.FirstOrDefault(t => t.ScenarioName.Equals(isrName));
            if (isr == null || !CheckResultConsistency(isr))
            {
                AppGlobals.ConsoleWriter.AppendLine("Could not find specified result");
                return;
            }

            // In the adjacent view, the named run serves only as a check that it exists. The panel
            // gets every run that contains the item, in document order, whether or not that
            // includes the named run.
            var results = isAdjacentView ? ModelDoc.ModelRunResults.Where(r => r.Contains(item)).ToArray() : new[] { isr };
            RegisterNewDockablePanel(new SingleDataGridScenarioViewControl(ModelDoc, item, results));
        }

        /// <summary>
        /// An element of a comparison (ElementType "Attribute" or "Variable") in the compared runs
        /// side by side; with hasDataOnlyOneResult set, only the runs that hold it.
        /// </summary>
        public void DoScenarioResultDiffDataTable(List<object> scenarioResultList, string componentName, string elementName, string elementType, string entityId, int hasDataOnlyOneResult)
        {
            var component = ModelDoc.ModelObj.EntityTypeOrCollection(componentName);
            // Any elementType other than "Attribute" is treated as a variable; a component that is
            // missing by name leaves element null.
            IModelTreeNode element = elementType == "Attribute" ? (IModelTreeNode)component?.GetAttribute(elementName) : component?.GetVariable(elementName);
            if (element == null)
            {
                AppGlobals.ConsoleWriter.AppendLine($"Could not find {componentName}.{elementName} in the model");
                return;
            }

            // Entries that are not ScenarioResult are dropped. hasDataOnlyOneResult equal to 0
            // keeps every run; any other value keeps only the runs that contain the element.
            var results = scenarioResultList.OfType<ScenarioResult>().Where(r => hasDataOnlyOneResult == 0 || r.Contains(element)).ToArray();
            RegisterNewDockablePanel(new SingleDataGridScenarioViewControl(ModelDoc, element, results));
        }
        #endregion

        #region Causal Tracing
        /// <summary>
        /// The causal tracing table of the named run: of one variable, or of all with none.
        /// </summary>
        public void DoViewCausalTracingTableRun(string isrName, ICausalTreeNode variable, bool selectedEntities)
        {
            var isr = ModelDoc.ModelRunResults.FirstOrDefault(t => t.ScenarioName.Equals(isrName));
            if (isr == null || !CheckResultConsistency(isr))
            {
                AppGlobals.ConsoleWriter.AppendLine("Could not find specified result");
                return;
            }

            try
            {
                // Errors thrown while the table view is built are caught and logged, so no panel
                // is registered.
                RegisterNewDockablePanel(new CausalTracingTableViewControl(ModelDoc, isr, variable, selectedEntities));
            }
            catch (Exception e)
            {
                AppGlobals.ConsoleWriter.AppendLine("Error during Causal Tracing table generation " + e.Message);
            }
        }

        /// <summary>
        /// The causal tracing table of a component's variable for one entity, in each of the runs.
        /// </summary>
        public void DoViewCausalTracingTableRun(List<object> scenarioResultList, string componentName, bool isCollectionComponentType, string elementName, string entityId)
        {
            // The flag decides which list the name is searched in: collections when true, entity
            // types when false.
            var component = isCollectionComponentType ? (Capsule)ModelDoc.ModelObj.CollectionByName(componentName) : ModelDoc.ModelObj.EntityTypeByName(componentName);
            var variable = component?.GetVariable(elementName);
            if (variable == null)
            {
                AppGlobals.ConsoleWriter.AppendLine($"Could not find {componentName}.{elementName} in the model");
                return;
            }

            // One panel is opened per run, each focused on the same variable and entity.
            foreach (var isr in scenarioResultList.OfType<ScenarioResult>())
                RegisterNewDockablePanel(new CausalTracingTableViewControl(ModelDoc, isr, variable, false, entityId));
        }

        public void DoCausalTree(ICausalTreeNode variable, bool isCausalTree)
        {
            RegisterNewDockablePanel(new CausalTracingTree(this, ModelDoc, variable, isCausalTree));
        }

        /// <summary>
        /// diagramType numbers a CausalTracingDiagramType (causes, uses, both).
        /// </summary>
        public void DoCausalTreeDiagram(ICausalTreeNode variable, int diagramType)
        {
            // The integer is cast straight to the enum; the callers choose its value.
            RegisterNewDockablePanel(new CausalTracingDiagram(this, ModelDoc, variable, (CausalTracingDiagramType)diagramType));
        }
        #endregion

        #region Charts
        /// <summary>
        /// A line chart of the item in every successful run, its entities found in the owner's
        /// capsule when the item has no parent.
        /// </summary>
        public void DoLinePlotCmd(ICausalTreeNode item, CapsuleTag ownerTag)
        {
            // Only runs that ran successfully are charted; with none, a console hint is shown
            // instead of an empty chart.
            var results = ModelDoc.ModelRunResults.Where(r => r.RanSuccessfully).ToList();
            if (!results.Any())
            {
                AppGlobals.ConsoleWriter.AppendLine("Plots are not drawn until you run the model at least once");
                return;
            }

            // The chart holds the one item; the owner's tag is turned into its capsule here.
            RegisterNewDockablePanel(new VLineChartView(ModelDoc, new List<IModelTreeNode> { item }, results, ModelDoc.ModelObj.CapsuleByTag(ownerTag)) { PlotType = PlotTypeEnum.Variable });
        }

        public void DoPlotVariable(ICausalTreeNode variable, List<object> scenarioResultList, ICausalTreeNode capsule, string entityId)
        {
            // A capsule node that is not a Capsule reaches the chart as null, through the as cast.
            RegisterNewDockablePanel(new VLineChartView(ModelDoc, new List<IModelTreeNode> { variable }, scenarioResultList.OfType<ScenarioResult>(), capsule as Capsule)
            {
                PlotType = PlotTypeEnum.Variable,
                UniqueEntityName = entityId
            });
        }

        public void DoPlotCauses(ICausalTreeNode variable, List<object> scenarioResultList, ICausalTreeNode capsule, string entityId)
        {
            // The causes listed by DoGetVariablesOfCauses become the drill-down series next to the
            // variable.
            PlotDrillDown(variable, DoGetVariablesOfCauses(variable), scenarioResultList, capsule, entityId, PlotTypeEnum.Causes);
        }

        public void DoPlotUses(ICausalTreeNode variable, List<object> scenarioResultList, ICausalTreeNode capsule, string entityId)
        {
            // Uses the same drill-down as DoPlotCauses, with the variable's uses instead of its
            // causes.
            PlotDrillDown(variable, DoGetVariablesOfUses(variable), scenarioResultList, capsule, entityId, PlotTypeEnum.Uses);
        }

        /// <summary>
        /// A chart of the variable followed by its causes or uses, drilled down by variable.
        /// </summary>
        private void PlotDrillDown(ICausalTreeNode variable, List<Variable> others, List<object> scenarioResultList, ICausalTreeNode capsule, string entityId, PlotTypeEnum plotType)
        {
            // The variable is passed apart from the others, so it heads the chart, and the
            // drill-down is by variable.
            RegisterNewDockablePanel(new VLineChartView(ModelDoc, variable, others.Cast<IModelTreeNode>().ToList(), scenarioResultList.OfType<ScenarioResult>(), capsule as Capsule, DrillDownType.DrillDownToVariable)
            {
                PlotType = plotType,
                UniqueEntityName = entityId
            });
        }

        /// <summary>
        /// Edits the model's data styles in a grid (change or remove), as one undoable step.
        /// </summary>
        public void DoShowDataStyleWizard()
        {
            // The existing styles become the first rows of a BindingList, so rows the user deletes
            // in the grid are removed from items.
            var items = new BindingList<VChartDataStyleGridItem>(ModelDoc.ModelObj.DataStyleCollection.DataStyles.Select(s => new VChartDataStyleGridItem(s)).ToList());
            // kept starts with every existing style and later gains each row whose properties
            // change. Rows that are never edited are dropped when the dialog is confirmed.
            var kept = new HashSet<VChartDataStyleGridItem>(items);
            // Beside the styles, a row for each series the runs can show: each variable of each entity in each run.
            foreach (var result in ModelDoc.ModelRunResults.Where(r => r.RanSuccessfully))
            {
                // A run is found by its id first, and by its name only when no id matches.
                var scenarios = ModelDoc.ModelObj.ScenarioRoster.ModelScenarios.Concat(items.Select(i => i.Result)).ToList();
                // The search list also holds the runs of the rows added so far, so every row of
                // one run shares the same ModelScenario. Only a run found in neither place gets a
                // new ModelScenario built from the result.
                var run = scenarios.FirstOrDefault(s => s?.UniqueId == result.UniqueID) ?? scenarios.FirstOrDefault(s => s?.Name == result.ScenarioName)
                          ?? new ModelScenario { UniqueId = result.UniqueID, Name = result.ScenarioName, DateRun = result.CompletedAt, IsLoaded = true, Visibility = true, ScenarioResult = result };
                // One row is made for each run, capsule, variable and entity: 2 runs of a capsule
                // with 3 variables and 10 entities give 60 rows.
                foreach (var capsule in ModelDoc.ModelObj.AllEntityTypesAndCollections)
                    foreach (var variable in capsule.AllVariables)
                        foreach (var (entity, _) in VSeriesUtility.GetEntityValues(result, variable, capsule))
                        {
                            var row = new VChartDataStyleGridItem { Variable = new VChartVariable(variable), Result = run, EntityName = entity.UniqueName };
                            // Contains decides what counts as a duplicate using the equality of
                            // VChartDataStyleGridItem, and rows it reports as present are not
                            // added again.
                            if (!items.Contains(row))
                                items.Add(row);
                        }
            }
            // The handlers are attached only after all rows exist; editing any cell of a row marks
            // that row as kept.
            foreach (var item in items)
                item.PropertyChanged += (s, e) => kept.Add((VChartDataStyleGridItem)s);
            using (var dialog = new Form { Text = "Data Styles", Size = new Size(800, 400), StartPosition = FormStartPosition.CenterParent })
            {
                var grid = new DataGridView { Dock = DockStyle.Fill, DataSource = items, AllowUserToAddRows = false };
                // Columns are generated from the data source during binding, so they can only be
                // set to read-only or hidden once binding has completed.
                grid.DataBindingComplete += (s, e) =>
                {
                    // The identifying columns are read-only, which leaves only the style
                    // properties open to editing.
                    grid.Columns[nameof(VChartDataStyleGridItem.Variable)].ReadOnly = true;
                    grid.Columns[nameof(VChartDataStyleGridItem.Result)].ReadOnly = true;
                    grid.Columns[nameof(VChartDataStyleGridItem.EntityName)].ReadOnly = true;
                    grid.Columns[nameof(VChartDataStyleGridItem.SynchronizationContext)].Visible = false;
                };
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
                dialog.Controls.Add(grid);
                dialog.Controls.Add(ok);
                dialog.AcceptButton = ok;
                // Closing without OK returns before any operation is built, so the model's styles
                // are not replaced.
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
            }

            // The new collection holds the rows still in the grid that are in kept, in grid order,
            // each turned into a VChartDataStyle; it replaces the old collection as one undoable
            // step.
            var styles = new ModelDataStyleCollection { DataStyles = items.Where(kept.Contains).Select(i => new VChartDataStyle(i)).ToList() };
            DoUndoableOperation(new ReplaceModelDataStylesOp(ModelDoc, styles));
        }
        #endregion

        #region Reports
        public void DoViewReport(string uniqueId)
        {
            // The panel is chosen by the report's runtime type. A missing report, or one of any
            // other type, gets the not-found message.
            var report = ModelDoc.Reports.FirstOrDefault(r => r.UniqueID.Equals(uniqueId));
            if (report is RuntimeTaskReportSensitivity sensitivityReport)
                RegisterNewDockablePanel(new SensitivityReportControl(this, ModelDoc, sensitivityReport));
            else if (report is RuntimeTaskReportOptimization optimizationReport)
                RegisterNewDockablePanel(new OptimizationProgressControl(this, ModelDoc, optimizationReport));
            else
                AppGlobals.ConsoleWriter.AppendLine("Could not find specified report");
        }

        /// <summary>
        /// Writes a sensitivity report to the model's results folder as a .vsrp file under its
        /// name and id: the records in memory, else those of the file the run wrote.
        /// </summary>
        public void DoSaveReportToDisk(string uniqueId)
        {
            var report = ModelDoc.Reports.FirstOrDefault(r => r.UniqueID.Equals(uniqueId)) as RuntimeTaskReportSensitivity;
            if (report == null)
            {
                AppGlobals.ConsoleWriter.AppendLine("Only sensitivity reports can be saved");
                return;
            }

            var dir = Path.Combine(ModelDoc.StorageDirPath, ModelSerializer.RESULTS_DIRNAME);
            // The file is named after the report's name only, so a report with the same name
            // writes over the same file.
            var filePath = Path.Combine(dir, FileUtils.StringToValidFileName(report.Name) + "." + SENSITIVITY_REPORT_EXT);
            try
            {
                // Records in memory, or a missing binary file, mean the report itself is the
                // source. For example, a report with no records whose binary file exists has its
                // records read back from that file.
                var source = report.Records.Any() || !File.Exists(report.BinaryFilePath) ? report : RuntimeTaskReportSensitivity.Load(report.BinaryFilePath);
                Directory.CreateDirectory(dir);
                // The output is always opened on report itself, even when the metadata and records
                // come from a loaded copy.
                report.CreateOutputFile(filePath);
                try
                {
                    // The metadata is written before any record, in the same file.
                    report.AddReportMetaDataToBinaryFile(report.Name, filePath, report.UniqueID, source.FieldInfos, source.ParamInfos,
                        source.StartTime, source.EndTime, source.Timestep, source.IsRelativeTime, source.TimeStamp, source.TimeSlices, source.TimeSliceStrings,
                        source.CalendarStartTime, source.CalendarEndTime, source.CalendarTimestep,
                        source.SaveStartTime, source.SaveEndTime, source.SaveTimestep, source.SaveTimeStamps,
                        source.SaveCalendarStartTime, source.SaveCalendarEndTime, source.SaveCalendarTimestep, source.SaveTimeSlices, source.HasSaveTimes);
                    foreach (var record in source.Records)
                        report.AddRecordToBinaryFile(record.Iteration, record.Parameters, record.Values, record.NoiseSeed, record.SensitivitySeed);
                }
                finally
                {
                    // The output file is closed even when a write throws; the exception then
                    // reaches the outer catch, which logs it.
                    report.CloseOutputFile();
                }
            }
            catch (Exception e)
            {
                AppGlobals.ConsoleWriter.AppendLine("Could not save the report to " + filePath + ": " + e.Message);
                return;
            }

            // The report's path changes only after the whole file was written without error.
            report.Filepath = filePath;
            ModelDoc.OnModelDataChanged(ModelDataChangeType.RenamedModelReport);
        }

        public void DoRenameReport(string uniqueId)
        {
            var report = ModelDoc.Reports.FirstOrDefault(r => r.UniqueID.Equals(uniqueId));
            if (report == null)
            {
                AppGlobals.ConsoleWriter.AppendLine("Could not find specified report");
                return;
            }
            // The new name must differ, ignoring case, from every loaded report's name.
            using (var dlgName = new ItemNameEditDialog("Rename Report", report.Name, true, false, s => !ModelDoc.Reports.Any(r => r.Name.Equals(s, StringComparison.InvariantCultureIgnoreCase))))
            {
                // The validator also rejects the report's own current name in any letter case, so
                // the dialog accepts only a genuinely different name.
                if (dlgName.ShowDialog() == DialogResult.OK)
                {
                    ModelDoc.RenameReport(report, dlgName.ItemName);
                }
            }
        }

        public void DoUnloadReport(string uniqueId, bool removeFromDisk)
        {
            var report = ModelDoc.Reports.FirstOrDefault(r => r.UniqueID.Equals(uniqueId));
            if (report == null)
            {
                AppGlobals.ConsoleWriter.AppendLine("Could not find specified report");
                return;
            }

            // The file is deleted only when asked and only when it exists. The report is then
            // removed from the document whether or not a file was deleted.
            if (removeFromDisk && !string.IsNullOrEmpty(report.Filepath) && File.Exists(report.Filepath))
                File.Delete(report.Filepath);
            ModelDoc.RemoveModelReport(report);
        }

        public void DoUnloadAllReports()
        {
            // Removes every report from the document in one call; no files are deleted.
            ModelDoc.RemoveAllModelReports();
        }

        /// <summary>
        /// Reads saved sensitivity reports (.vsrp) into the document.
        /// </summary>
        public void DoLoadReport()
        {
            using (var dialog = new OpenFileDialog())
            {
                dialog.InitialDirectory = ModelDoc.GetFolderPath(ModelSerializer.RESULTS_DIRNAME);
                dialog.Filter = $"Sensitivity Reports (*.{SENSITIVITY_REPORT_EXT})|*.{SENSITIVITY_REPORT_EXT}";
                dialog.Multiselect = true;
                dialog.Title = "Load Reports";
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                // Each file is loaded on its own, so one bad file is logged without stopping the
                // others.
                foreach (var fileName in dialog.FileNames)
                {
                    try
                    {
                        ModelDoc.AddReport(RuntimeTaskReportSensitivity.Load(fileName), false, null);
                    }
                    catch (Exception e)
                    {
                        AppGlobals.ConsoleWriter.AppendLine("Could not load the report " + fileName + ": " + e.Message);
                    }
                }
            }
        }
        #endregion

        #region Visualization Viewers
        public void DoNewVisualizationViewer(DataVisualizationsAdapterFactory factory)
        {
            // Creating a viewer is undoable, like the other model changes.
            DoUndoableOperation(new CreateNewVisualizationViewerOp(ModelDoc, factory));
        }

        public void DoEditViewerName(VisualizationViewerDefinition viewer)
        {
            // Names are unique among the viewers of one visualization.
            using (var dlgName = new ItemNameEditDialog("Rename Viewer", viewer.Name, true, false, s => !viewer.ParentDefinition.Viewers.Any(v => v.Name.Equals(s))))
            {
                // Unlike the report rename, this check is case-sensitive. It also includes the
                // viewer itself, so its current name is rejected.
                if (dlgName.ShowDialog(this) == DialogResult.OK)
                {
                    // The old and new names are both kept, so undo restores the old one through
                    // the same setter.
                    DoUndoableOperation(new ChangeVisualizationViewerProperty<string>(ModelDoc, viewer, viewer.Name, dlgName.ItemName, (v, name) => v.Name = name));
                }
            }
        }

        public void DoRemoveVisualizationViewer(VisualizationViewerDefinition viewer)
        {
            // The viewer is removed from its parent definition as one undoable step.
            DoUndoableOperation(new RemoveVisualizationViewerOp(ModelDoc, viewer.ParentDefinition, viewer));
        }

        /// <summary>
        /// Shows the current run through the viewer, in a panel its factory makes.
        /// </summary>
        public void DoViewVisualizationsByViewer(VisualizationViewerDefinition viewer)
        {
            // A viewer always shows the document's current result, and there must be one.
            if (ModelDoc.CurrentResult == null)
            {
                AppGlobals.ConsoleWriter.AppendLine("There is no current result to view");
                return;
            }
            // The viewer is shown by the adapter factory that lists it; if no factory does,
            // nothing opens and nothing is logged.
            var factory = ModelDoc.VisualizationsManager.AdapterFactories.FirstOrDefault(f => f.Viewers.Contains(viewer));
            if (factory != null)
                RegisterNewDockablePanel(factory.CreateNewVisualizationPanel(ModelDoc.CurrentResult, ModelDoc, viewer));
        }
        #endregion

        #region Data Files
        public void DoExportBuiltinFileToExcel(IModelDataSetFile builtinDataSetFile)
        {
            // Data set files of any other kind are ignored without a message.
            if (!(builtinDataSetFile is BuiltinDataSetFile file))
                return;
            using (var dialog = new SaveFileDialog())
            {
                dialog.InitialDirectory = ModelDoc.GetFolderPath(ModelSerializer.DATA_DIRNAME);
                dialog.AddExtension = true;
                dialog.DefaultExt = "xlsx";
                dialog.Filter = "Excel Workbook|*.xlsx|Excel 97-2003 Workbook|*.xls";
                dialog.OverwritePrompt = true;
                dialog.Title = "Export Data: " + file.Name;
                dialog.FileName = FileUtils.StringToValidFileName(file.Name);
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                try
                {
                    DataSourceBuiltinControl.ExportToExcelFile(ModelDoc, file, dialog.FileName);
                    // The workbook is opened only after the export succeeds; otherwise the failure
                    // is logged.
                    ExcelUtility.OpenFile(dialog.FileName);
                }
                catch (Exception e)
                {
                    AppGlobals.ConsoleWriter.AppendLine("Failed to export the data to " + dialog.FileName + ": " + e.Message);
                }
            }
        }

        /// <summary>
        /// Builds the adapter's initialization workbook for the model and saves it where the user
        /// says; the result is the file's path, or null when none was written.
        /// </summary>
        public Task<object> DoCreateInitializationDataTemplate(object initializationDataAdapter)
        {
            // A non-adapter argument returns an already completed task with a null result, without
            // showing a dialog.
            if (!(initializationDataAdapter is IInitializationDataAdapter adapter))
                return Task.FromResult<object>(null);
            string fileName;
            using (var dialog = new SaveFileDialog())
            {
                dialog.InitialDirectory = ModelDoc.GetFolderPath(ModelSerializer.DATA_DIRNAME);
                dialog.AddExtension = true;
                dialog.DefaultExt = "xlsx";
                dialog.Filter = "Excel Workbook|*.xlsx|Excel 97-2003 Workbook|*.xls";
                dialog.OverwritePrompt = true;
                dialog.Title = adapter.MenuName;
                dialog.FileName = FileUtils.StringToValidFileName(ModelDoc.ModelName) + " Initialization";
                // Cancelling also returns a completed task with null, so callers can await every
                // path the same way.
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return Task.FromResult<object>(null);
                // The path is copied out before the dialog is disposed, for use by the background
                // task.
                fileName = dialog.FileName;
            }

            // The runtime adapter is built on the calling thread, before the work moves to the
            // background.
            var rta = new RuntimeAdapter(ModelDoc.ModelObj, ModelDoc.UserPrefs.MacroVarsInInspectors);
            // Building and saving the workbook run on a thread-pool thread. A SaveFile result of
            // false gives null, and an exception ends the task faulted.
            return Task.Run<object>(() => adapter.Create(rta).SaveFile(fileName) ? fileName : null);
        }
        #endregion
    }
}
