/*
 * Holds the main form's handlers that update and export model data. DoUpdateTidyExcel adds header
 * columns to an input workbook for every model variable that is missing. It renames the old file
 * to a backup, saves, and puts the backup back if the save fails. The grid and equation exports
 * loop on a save dialog and offer a retry after an IOException. The sensitivity and optimization
 * exports run on a background task behind a wait window. RuntimeTaskFinished passes a finished
 * runtime task to the progress tracker on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Export;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraPivotGrid;
using DevExpress.XtraPrinting;
using DevExpress.XtraSpreadsheet.Model;
using SynoLio.Naming;
using SynoLio.Results;
using VE_RuntimeManager;
using VE_RuntimeManager.DataLoaders;
using VentityGlobals;
using GalraTia.AppMain;
using GalraTia.Optimization;
using GalraTia.Properties;
using GalraTia.Sensitivity;
using GalraTia.Sensitivity.SensitivityExport;
using GarveRo;
using GarveRo.Serial;
using VenUtils;
using SynoLio.SensitivityExport;

namespace GalraTia.AppMain
{
	public partial class AppMainForm : Form, IAppCommandTarget, IRuntimeAccessibleApp
	{
		/// <summary>
		/// Returns without doing anything when dataReader is not an InputDataReader or it has no
		/// workbook. Otherwise it edits only row 0 (the header row) of the workbook's sheets before
		/// saving.
		/// </summary>
		public void DoUpdateTidyExcel(object dataReader, string fileName)
		{
			var inputReader = dataReader as InputDataReader;
			if (inputReader == null)
				return;

			var workbook = inputReader.Workbook;
			if (workbook == null)
				return;

			var time = new Stopwatch();
			time.Start();
			var newFileName = "";
			try
			{
				// Only EntityType items that are not data entities are processed. Collections and
				// data entity types are skipped by the pattern check below.
				foreach (var entityType in ModelDoc.ModelObj.AllEntityTypesAndCollections)
				{
					if (!(entityType is EntityType type) || type.IsDataEntity) continue;
					// The five lists are created again for each entity type, so missing names
					// found for one type never end up in another type's sheets.
					var missingKeys = new List<string>();
					var missingAttributes = new List<string>();
					var missingConstants = new List<string>();
					var missingStocks = new List<string>();
					var missingLookups = new List<string>();

					// startColumn lets only the first matching sheet gather missing names.
					// sheetExists decides whether a new sheet must be built after the sheet loop.
					var startColumn = true;
					var sheetExists = false;
					foreach (Worksheet sheet in workbook.Sheets)
					{
						// Sheets are matched to the type by name, ignoring case.
						var sheetEntityName = ExcelUtility.FindEntityTypeName(sheet);
						if (!sheetEntityName.Equals(type.Name, StringComparison.OrdinalIgnoreCase))
							continue;

						sheetExists = true;

						// This is the index of the last header cell that has text, or 0 when the
						// header row is empty. For example, headers in columns 0 to 4 give 4, so
						// appended names start at column 5.
						var columnIdx = sheet.Rows[0].Cells.Where(cell => !string.IsNullOrEmpty(cell.Text)).Select(cell => cell.ColumnIndex).DefaultIfEmpty(0).Last();

						// Missing names are gathered only from the first sheet matching this
						// entity type. Later sheets for the same type skip this block and
						// receive the same missing names, appended after their own last
						// non-empty header cell.
						if (startColumn)
						{
							startColumn = false;

							//get the last column
							var nonEmptyHeaderCells = sheet.Rows[0].Cells.Where(cell => !string.IsNullOrEmpty(cell.Text)).ToList();
							// With an empty header row nothing is gathered, but startColumn is
							// already false. No names are appended to this sheet or to later
							// sheets of the same type.
							if (nonEmptyHeaderCells.Count > 0)
							{
								columnIdx = nonEmptyHeaderCells.Last().ColumnIndex;
								var headers = new List<string>();
								// Headers are trimmed. List.Contains then compares them exactly
								// and with case, so "age" in the sheet does not match an attribute
								// named "Age", and "Age" is appended.
								foreach (var cell in nonEmptyHeaderCells)
									headers.Add(cell.Text.Trim());

								//if keyes are not in the sheet, list them as missing keys
								foreach (var attr in type.AllAttributes)
								{
									// Key attributes and other attributes go into separate lists,
									// so keys are written first.
									if (!headers.Contains(attr.Name))
									{
										if (attr.IsKey)
											missingKeys.Add(attr.Name);
										else missingAttributes.Add(attr.Name);
									}
								}

								//if constant auxiliaries are not in the sheet, list them as missing auxiliaries
								foreach (var auxVar in type.AllVariables.OfType<AuxiliaryVariable>())
								{
									// Only constant auxiliaries that are not built in count. Other
									// auxiliaries are never added as columns.
									if (auxVar.IsConstant && !auxVar.IsBuiltIn && !headers.Contains(auxVar.Name))
										missingConstants.Add(auxVar.Name);
								}

								//if stocks are not in the sheet, list them as missing stocks
								foreach (var stockVar in type.AllVariables.OfType<StockVariable>())
								{
									if (!headers.Contains(stockVar.Name))
										missingStocks.Add(stockVar.Name);
								}

								// Table functions (lookups) that are missing from the headers are
								// collected the same way.
								foreach (var lookup in type.AllVariables.OfType<TableFunction>())
								{
									if (!headers.Contains(lookup.Name))
										missingLookups.Add(lookup.Name);
								}
							}
						}

						//finally, add new columns
						++columnIdx; //next empty column
						// Names are written in the order keys, attributes, stocks, constants,
						// lookups, which is not the order they were gathered in. Example: last
						// header at column 4, two missing keys and one missing stock gives keys at
						// columns 5 and 6 and the stock at 7.
						if (missingKeys.Count > 0)
						{
							foreach (var key in missingKeys)
							{
								sheet.Rows[0].Cells.GetCell(columnIdx++).Value = key;
							}
						}

						if (missingAttributes.Count > 0)
						{
							foreach (var attribute in missingAttributes)
							{
								sheet.Rows[0].Cells.GetCell(columnIdx++).Value = attribute;
							}
						}

						if (missingStocks.Count > 0)
						{
							foreach (var missingStock in missingStocks)
							{
								sheet.Rows[0].Cells.GetCell(columnIdx++).Value = missingStock;
							}
						}

						if (missingConstants.Count > 0)
						{
							foreach (var missingConstant in missingConstants)
							{
								sheet.Rows[0].Cells.GetCell(columnIdx++).Value = missingConstant;
							}
						}

						if (missingLookups.Count > 0)
						{
							foreach (var missingLookup in missingLookups)
							{
								sheet.Rows[0].Cells.GetCell(columnIdx++).Value = missingLookup;
							}
						}
					}

					// Runs when no sheet matched the type. It builds a sheet whose header row
					// holds Enabled, Time and CalendarTime at columns 0 to 2, followed by all of
					// the type's names in the same group order as the appended columns.
					if (!sheetExists)
					{
						var sheet = new Worksheet(workbook, type.Name);
						workbook.Sheets.Add(sheet);
						var headerIdx = 0;
						sheet.Rows[0].Cells.GetCell(headerIdx++).Value = "Enabled";
						sheet.Rows[0].Cells.GetCell(headerIdx++).Value = "Time";
						sheet.Rows[0].Cells.GetCell(headerIdx++).Value = "CalendarTime";
						// Keys come from KeyAttributes, and the attributes below are AllAttributes
						// without keys. Example: one key and two attributes give the key at column
						// 3 and the attributes at 4 and 5.
						foreach (var key in type.KeyAttributes)
						{
							sheet.Rows[0].Cells.GetCell(headerIdx++).Value = key.Name;
						}

						foreach (var attribute in type.AllAttributes.Where(x => !x.IsKey))
						{
							sheet.Rows[0].Cells.GetCell(headerIdx++).Value = attribute.Name;
						}

						foreach (var stockVar in type.AllVariables.OfType<StockVariable>())
						{
							sheet.Rows[0].Cells.GetCell(headerIdx++).Value = stockVar.Name;
						}

						foreach (var auxVar in type.AllVariables.OfType<AuxiliaryVariable>().Where(x => x.IsConstant && !x.IsBuiltIn))
						{
							sheet.Rows[0].Cells.GetCell(headerIdx++).Value = auxVar.Name;
						}

						foreach (var lookup in type.AllVariables.OfType<TableFunction>())
						{
							sheet.Rows[0].Cells.GetCell(headerIdx++).Value = lookup.Name;
						}
					}
				}

				// fileName is taken as relative to the model's storage folder. Because dir is
				// already a full path, the second Combine places the backup in the same folder as
				// the original.
				var fullPath = Path.Combine(ModelDoc.StorageDirPath, fileName);
				var extension = Path.GetExtension(fullPath);
				var dir = Path.GetDirectoryName(fullPath);
				// The backup name puts a random string between the base name and the extension.
				// For example, input.xlsx becomes input plus the random text plus .xlsx.
				newFileName = Path.Combine(ModelDoc.StorageDirPath, dir, Path.GetFileNameWithoutExtension(fullPath) + StringUtils.GetRandomString() + extension);
				// If this move throws, control goes straight to the catch handler and SaveDocument
				// is never called.
				File.Move(fullPath, newFileName);
				// The rename happens before SaveDocument. If saving returns false, the file it began
				// is removed, the backup is moved back and an error message is shown.
				if (inputReader.SaveDocument())
				{
					MessageBox.Show(
						"The file updated successfully.\nA copy of the old file is located at " + newFileName,
						fileName, MessageBoxButtons.OK, MessageBoxIcon.Information);

					// The elapsed time covers the whole header pass and the save, because the
					// stopwatch started before the entity loop.
					var info = $"Info: Time elapsed to update file {fileName}: {time.Elapsed}";
					AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.Always, info);
				}
				else
				{
					// The partly written file at the original path is deleted first, so the backup
					// can be moved back under the original name.
					File.Delete(fullPath);
					File.Move(newFileName, fullPath);
					MessageBox.Show(
						"Failed to update external file: " + fileName + ".\n" + inputReader.LastException?.Message,
						fileName, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
			catch (Exception ex)
			{
				// Any failure is both written to the console pane and shown in a message box.
				var warning = "Warning: Failed to update external file: " + fileName + ".";
				AppGlobals.ConsoleWriter.AppendWithTimestamp(ConsolePaneWriter.Channel.Always, warning);
				MessageBox.Show(
					"Failed to update external file: " + fileName + ".\n" +
					ex.Message, fileName, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				// The reader is closed in every outcome, including after a failed save or an
				// exception.
				inputReader.Close();
				time.Stop();
			}
		}

		/// <summary>
		/// Returns silently unless the argument is a DevExpress GridView. The default sheet and
		/// file name come from the table behind the view's DataView.
		/// </summary>
		public void DoExportGridViewToExcel(object gridView)
		{
			if(!(gridView is GridView view))
				return;
            using (var dialog = new SaveFileDialog())
            {
	            dialog.InitialDirectory = _modelDoc?.GetFolderPath(ModelSerializer.DATA_DIRNAME);
                dialog.AddExtension = true;
                dialog.DefaultExt = "xlsx";
                dialog.Filter = "Excel Workbook|*.xlsx|Excel 97-2003 Workbook|*.xls";
                dialog.OverwritePrompt = true;
				var sheetName = ((view.DataSource as DataView)?.Table.TableName).DenormalizeEntityTypeName();
				dialog.Title = "Save Data: " + sheetName;
                dialog.FileName = sheetName;
                dialog.RestoreDirectory = true;
                var mySheetName = sheetName;
                // Square brackets are not allowed in Excel sheet names, so they become braces, for
                // example "Fleet[A]" becomes "Fleet{A}". The suggested file name keeps the
                // brackets.
                if (mySheetName.Contains("["))
                {
                    mySheetName = mySheetName.Replace('[', '{');
                    mySheetName = mySheetName.Replace(']', '}');
                }

                // The dialog is shown again and again. A successful export breaks out of the loop,
                // answering Yes after an IOException shows the dialog again, and Cancel or No ends
                // it.
                while (dialog.ShowDialog() == DialogResult.OK)
                {
                    var fileName = dialog.FileName;
                    try
                    {
                        // The user has already confirmed the overwrite through OverwritePrompt, so
                        // an existing file is deleted before export.
                        if (File.Exists(fileName))
                        {
                            File.Delete(fileName);
                        }
                        var extension = Path.GetExtension(fileName);
                        // A name with no extension is exported as xlsx.
                        if (string.IsNullOrEmpty(extension))
                        {
                            extension = "XLSX";
                        }
                        // WYSIWYG export writes the grid as it is displayed. Both option sets are
                        // built on every attempt, but only the one that matches the extension is
                        // used.
                        var xlsxOptions = new XlsxExportOptionsEx
                        {
                            SheetName = mySheetName, 
                            ExportType = ExportType.WYSIWYG,
                            TextExportMode = TextExportMode.Value,
                            ShowColumnHeaders = DefaultBoolean.True, //used only when ExportType is DataAware.
                            ExportMode = XlsxExportMode.SingleFile,
                            FitToPrintedPageWidth = false
                        }; //OPEN XML
						var xlsOptions = new XlsExportOptionsEx
                        {
	                        SheetName = mySheetName, 
                            ExportType = ExportType.WYSIWYG,
                            TextExportMode = TextExportMode.Value,
                            ShowColumnHeaders = DefaultBoolean.True, //used only when ExportType is DataAware.
                            ExportMode = XlsExportMode.SingleFile,
	                        FitToPrintedPageWidth = false
                        };//BIFF

                        // ".xlsx" does not end in "XLS", so it fails this test and falls through
                        // to the XLSX branch.
                        if (extension.EndsWith("XLS", StringComparison.InvariantCultureIgnoreCase))
                        {
                            view.ExportToXls(fileName, xlsOptions); //Save the Grid as an Excel 2000-2003 workbook 
                        }

                        else if (extension.EndsWith("XLSX", StringComparison.InvariantCultureIgnoreCase))
                        {
                            view.ExportToXlsx(fileName, xlsxOptions); //Save the Grid as an Excel 2007 workbook
                        }

                        // The exported file is opened, and the break ends the dialog loop.
                        ExcelUtility.OpenFile(fileName);
                        break;
                    }
                    catch (IOException ex)
                    {
                        var result = MessageBox.Show(
                            "Failed to export the Data to " + dialog.FileName + ".\r\n" + ex.Message
                            + "\r\nDo you want to try again?",
                            "Failure", MessageBoxButtons.YesNo, MessageBoxIcon.Error);
                        if (result == DialogResult.Yes) continue;
                        break;
                    }
                    
                }
            }
		}

        /// <summary>
        /// Uses the same dialog loop and retry rules as the grid export. Writing the file is handed
        /// to EquationReviewOverviewPane, with the chosen path, extension included.
        /// </summary>
        public void DoExportEquationsViewToExcel()
        {
			using (var dialog = new SaveFileDialog())
            {
                dialog.InitialDirectory = ModelDoc.StorageDirPath;
                dialog.AddExtension = true;
                dialog.DefaultExt = "xlsx";
                dialog.Filter = "Excel Workbook|*.xlsx|Excel 97-2003 Workbook|*.xls";
                dialog.OverwritePrompt = true;
                dialog.Title = @"Save Equation List";
                dialog.FileName = @"Equations - " + ModelDoc.ModelName;

                while (dialog.ShowDialog() == DialogResult.OK)
                {
                    var fileName = dialog.FileName;
                    try
                    {
                        // The existing file is deleted so the export can create it fresh; the
                        // overwrite was already confirmed in the dialog.
                        if (File.Exists(dialog.FileName))
                        {
                            File.Delete(dialog.FileName);
                        }

                        DataVisualization.EquationReviewOverviewPane.ExportToExcelFile(ModelDoc, fileName);

                        ExcelUtility.OpenFile(fileName);
                        break;
                    }
                    catch (IOException ex)
                    {
                        var result = MessageBox.Show(
                            "Failed to export Equations to " + dialog.FileName + ".\r\n" + ex.Message
                            + "\r\nDo you want to try again?",
                            "Failure", MessageBoxButtons.YesNo, MessageBoxIcon.Error);
                        if (result == DialogResult.Yes) continue;
                        break;
                    }
                }
            }
        }
		

		/// <summary>
		/// Export multi-dimensional sensitivity results to a tall and skinny table
		/// </summary>
		/// <param name="runtimeTaskReportSensitivity"></param>
		/// <param name="chartControl"></param>
		/// <param name="parentForm"></param>
		public void DoExportSensitivityReportToTidyFormat(
			object runtimeTaskReportSensitivity, object chartControl, object parentForm)
		{
			// If any of the three casts fails, nothing is exported, but SetTimeSlices below is
			// still called with the report.
			var chartControl1 = chartControl as Control;
			var report = runtimeTaskReportSensitivity as RuntimeTaskReportSensitivity;
			var parentFormOfReport = parentForm as Form;
			//initialize list of time slices
			RuntimeTaskReportSensitivity.SetTimeSlices(report);
			// All three must be present, because the wait window's placement uses the form and the
			// control.
			if (chartControl1 != null && report != null && parentFormOfReport != null)
			{
				var defaultDirectory = SensitivityExportUtility.GetSaveDirectory(ModelDoc);

				// A blank report name falls back to "Sensitivity Report". CSV is listed first in
				// the filter, so it is the default type.
				using var dialog = new SaveFileDialog
				{
					InitialDirectory = defaultDirectory,
					FileName = string.IsNullOrWhiteSpace(report.Name) ? "Sensitivity Report" : report.Name,
					Filter = $"Csv (*.{GlobalUtility.ExtCsvFiles})|*.{GlobalUtility.ExtCsvFiles}" +
					         $"|Excel Workbook (*.{GlobalUtility.ExtExcelFiles})|*.{GlobalUtility.ExtExcelFiles}",
					DefaultExt = GlobalUtility.ExtCsvFiles,
					ValidateNames = true,
				};
				if (dialog.ShowDialog() == DialogResult.OK)
				{
					// The export runs on a thread-pool thread, so the UI stays responsive while
					// the file is written.
					Task.Run(() =>
					{
						WaitFormSimple wait = null;
						try
						{
							// The window covers the chart using the form's position plus the
							// control's offset. Example: form at (100,50) and chart at (10,20)
							// sized 400x300 give the rectangle (110,70,400,300).
							wait = new WaitFormSimple(
								"Exporting, please wait...", "Export to Tidy format",
								new Size(200, 50),
								new Rectangle(
									parentFormOfReport.Left + chartControl1.Left,
									parentFormOfReport.Top + chartControl1.Top,
									chartControl1.Width,
									chartControl1.Height));

							// The entity structure is built once, and each record gets its own
							// clone filled with that record's data, keyed by iteration. A repeated
							// iteration number makes Dictionary.Add throw, and that is reported as
							// a failure.
							var entityTypesStructure =
								SensitivityExportUtility.GetSensitivityEntityTypes(report);

							//deep copy entity structure for each iteration
							var simulationRuns = new Dictionary<int, Dictionary<string, SensitivityEntityType>>();
							foreach (var record in report.Records)
							{
								var allEntityTypesNew = SensitivityExportUtility.CloneEntityTypes(entityTypesStructure);
								SensitivityExportUtility.FillEntityTypeWithData(record, allEntityTypesNew);
								simulationRuns.Add(record.Iteration, allEntityTypesNew);
							}

							// The extension comparison is ordinal and case-sensitive, so a CSV
							// extension that differs only in case is written as a workbook.
							var isCsv = false;
							var ext = Path.GetExtension(dialog.FileName);
							if ((ext != null) && ext.Equals("." + GlobalUtility.ExtCsvFiles))
								isCsv = true;

							SensitivityExportUtility.WriteFile(dialog.FileName, isCsv, 
								entityTypesStructure, 
								simulationRuns, report);
						}
						catch (Exception ex)
						{
							// Errors are printed to the console and shown in a message box. The
							// task itself completes without a fault.
							Console.WriteLine(ex);
							MessageBox.Show("Failed to export the sensitivity report to " + dialog.FileName + ".\n" + ex.Message,
								"Failure", MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
						finally
						{
							// The null checks are needed because the WaitFormSimple constructor
							// may throw before wait is assigned.
							wait?.Close();
							wait?.Dispose();
						}
					});
				}
			}

		}

		/// <summary>
		/// Export multi-dimensional sensitivity results to a tall and skinny csv table
		/// </summary>
		/// <param name="runtimeTaskReportSensitivity"></param>
		public void DoExportSensitivityReportToCsv(object runtimeTaskReportSensitivity, 
			object parentControl, object parentForm)
		{
			// Does nothing unless all three arguments cast. The dialog allows CSV only.
			var control = parentControl as Control;
			var report = runtimeTaskReportSensitivity as RuntimeTaskReportSensitivity;
			var parentFormOfReport = parentForm as Form;

			if (control != null && report != null && parentFormOfReport != null)
			{
				var defaultDirectory = SensitivityExportUtility.GetSaveDirectory(ModelDoc);

				using var dlg = new SaveFileDialog
				{
					InitialDirectory = defaultDirectory,
					FileName = string.IsNullOrWhiteSpace(report.Name) ? "Sensitivity Report" : report.Name,
					Filter = $"Csv (*.{GlobalUtility.ExtCsvFiles})|*.{GlobalUtility.ExtCsvFiles}",
					DefaultExt = GlobalUtility.ExtCsvFiles,
					ValidateNames = true,
				};

				if (dlg.ShowDialog() == DialogResult.OK)
				{
					Task.Factory.StartNew(() =>
					{
						WaitFormSimple wait = null;
						try
						{
							wait = new WaitFormSimple("Exporting, please wait...", "Export To CSV",
								new Size(200, 50),
								new Rectangle(
									parentFormOfReport.Left + control.Left,
									parentFormOfReport.Top + control.Top,
									control.Width,
									control.Height));

							// All report formatting and writing is handed to
							// SensitivityReportControl.ExportCsv.
							SensitivityReportControl.ExportCsv(dlg.FileName, report);
						}
						catch (Exception ex)
						{
							Console.WriteLine(@"Exception " + ex.Message);
							MessageBox.Show("Failed to export the sensitivity report to " + dlg.FileName + ".\n" + ex.Message,
								"Failure", MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
						finally
						{
							wait?.Close();
							wait?.Dispose();
						}
					});
				}
			}
		}

		/// <summary>
		/// Export optimization results to a csv table
		/// </summary>
		/// <param name="runtimeTaskReportOptimization"></param>
		public void DoExportOptimizationReportToCsv(object runtimeTaskReportOptimization, 
			object parentControl, object parentForm)
		{
			// Only the report is required. A missing form or control just changes where the wait
			// window appears.
			var control = parentControl as Control;
			var report = runtimeTaskReportOptimization as RuntimeTaskReportOptimization;
			var parentFormOfReport = parentForm as Form;

			// The default file name is always "Optimization Report", whatever the report's name.
			if (report != null)
			{
				var defaultDirectory = SensitivityExportUtility.GetSaveDirectory(ModelDoc);

				using var dlg = new SaveFileDialog
				{
					InitialDirectory = defaultDirectory,
					FileName = "Optimization Report",
					Filter = $"Csv (*.{GlobalUtility.ExtCsvFiles})|*.{GlobalUtility.ExtCsvFiles}",
					DefaultExt = GlobalUtility.ExtCsvFiles,
					ValidateNames = true,
				};

				if (dlg.ShowDialog() == DialogResult.OK)
				{
					Task.Factory.StartNew(() =>
					{
						WaitFormSimple wait;
						// When the form and control are known, the window is placed over the
						// control as in the sensitivity exports. Otherwise only a size is given.
						if (parentFormOfReport != null && control != null)
						{
							wait = new WaitFormSimple(
								"Exporting, please wait...", "Export To CSV",
								new Size(200, 50),
								new Rectangle(
									parentFormOfReport.Left + control.Left,
									parentFormOfReport.Top + control.Top,
									control.Width,
									control.Height));
						}
						else
						{
							wait = new WaitFormSimple(
								"Exporting, please wait...", "Export To CSV",
								new Size(200, 50));
						}

						// The wait window is closed and disposed even if the export fails.
						try
						{
							// The CSV is written by OptimizationProgressControl using its parallel
							// builders, on this background task.
							OptimizationProgressControl.ExportCsvUsingParallelBuilders(
								dlg.FileName, report);
						}
						catch (Exception ex)
						{
							Console.WriteLine(@"Exception " + ex.Message);
							MessageBox.Show("Failed to export the optimization report to " + dlg.FileName + ".\n" + ex.Message,
								"Failure", MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
						finally
						{
							// wait is assigned in both branches before the try block, so it needs
							// no null check here.
							wait.Close();
							wait.Dispose();
						}
					});
				}
			}
		}

		/// <summary>
		/// Does nothing unless the ShowTaskProgress setting is on. Invoke runs the handler on the
		/// form's UI thread and blocks the caller until it finishes. The "as" casts pass null when
		/// the arguments are of other types.
		/// </summary>
		public void RuntimeTaskFinished(object task, object result)
		{
			if (RuntimeSettings.Settings.SimulationSettings.ShowTaskProgress)
			{
				Invoke(new Action(() =>
				{
					TaskProgressKeeper.Instance.RaiseRuntimeTaskFinished(task as RuntimeTaskBase, result as ScenarioResult);
				}));
			}
		}
	}
}
