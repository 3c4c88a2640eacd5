/*
 * Context-menu handlers for the model overview tree's data sets and data files. Each handler reads
 * the Tag of the right-clicked or focused tree node and builds undoable operations. Where there
 * are several, it bundles them into one CompoundUndoableOp and passes it to
 * _app.DoUndoableOperation, so a single undo reverts the whole step. Adding a file to the global
 * data set while the "No Data" default set is active also enables that set and the new file and
 * disables files already active in it. Adding a file to any other data set also chains it into the
 * global set and gives it the set's active state. The two Opening handlers reset or toggle menu
 * items according to which node was right-clicked.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using ModelDataSet = GarveRo.ModelDataSet;
using GalraTia.Undoable;
using GalraTia.Properties;
using RepointAtFileOp = GalraTia.Undoable.InputData.RepointAtFileOp;
using RenameBuiltinDataFileOp = GalraTia.Undoable.RenameBuiltinDataFileOp;
using VentityGlobals;
using GarveRo;
using SynoLio;
using VE_RuntimeManager.DataLoaders;
using VE_RuntimeManager.DataLoaders.Excel;
using VenUtils;

namespace GalraTia.ModelOverview
{
	public partial class ModelOverviewPane : System.Windows.Forms.UserControl
	{
		#region DataSet ContextMenuStrip

		private void MakeCopyDataSetMenuItem_Click(object sender, EventArgs e)
		{
			var dataSet = _rightClickedNode.Tag as ModelDataSet;
			// The copy is requested by data set name, with ReplicationType.Copy choosing plain
			// replication.
			UndoableOperation handler = new Undoable.InputData.MakeCopyOfDataSetOp(_modelDoc, dataSet.Name, Undoable.InputData.ReplicationType.Copy);
			_app.DoUndoableOperation(handler);
		}

		/// <summary>
		/// This method duplicates the selected builtin data file into the global data set and opens the copy.
		/// When the "No Data" data set is active, it enables the parent data set and the copy and disables the parent's active files
		/// </summary>
		private void DuplicateMenuItem_Click(object sender, EventArgs e)
		{
			var selectedNode = modelTreeView.FocusedNode;
			// Accepts a file node directly under the DataSources node, or two levels under
			// DataSets (a file inside a data set folder); a null focused node fails both tests
			// through the null-conditionals.
			if (selectedNode?.ParentNode == GetBuiltinNode(NodeKey.DataSources) ||
				selectedNode?.ParentNode?.ParentNode == GetBuiltinNode(NodeKey.DataSets))
			{
				if (selectedNode.Tag is BuiltinDataSetFile dataSetFile)
				{
					var undoableOps = new List<UndoableOperation>();
					// create a new copy of the underlying file
					var duplicateOp = new Undoable.InputData.DuplicateBuiltinFileToDataSetOp(_modelDoc, Model.GLOBAL_DATA_SET_NAME, dataSetFile.Name, dataSetFile.UniqueID);
					undoableOps.Add(duplicateOp);
					// The default data set is found by its "No Data" label together with its tag
					// type, and its IsActive flag decides whether the extra enable/disable
					// operations are queued.
					var defaultDataSetNode = modelTreeView.FindNode(node => node.IsLabeled("No Data", StringComparison.InvariantCultureIgnoreCase) && node.Tag is DefaultModelDataSet);
					var isDefaultDataSetActive = ((DefaultModelDataSet)defaultDataSetNode.Tag).IsActive;

					// When "No Data" dataset is active, enable the data set and the new file and disable its active files
					if (isDefaultDataSetActive)
					{
						// NewDataFile is read here, before DoUndoableOperation runs, so the queued
						// enable operations refer to the object the duplicate operation exposes at
						// construction.
						var newFile = (BuiltinDataSetFile)duplicateOp.NewDataFile;
						// The data set to enable is taken from the source file's parent tree node.
						var newDs = (IModelDataSet)selectedNode.ParentNode.Tag;
						undoableOps.Add(new ChangeDataSetOp(_modelDoc, newDs, DataNodeEnabledStatus.Enable));
						undoableOps.Add(new ChangeDataSetFileOp(_modelDoc, newFile, DataNodeEnabledStatus.Enable));
						if (newDs.Files != null)
						{
							// Files active at this moment are queued for disabling, so after the
							// compound step runs the enabled new file replaces them.
							foreach (IModelDataSetFile modelDataSetFile in newDs.Files)
							{
								if (modelDataSetFile.IsActive)
								{
									undoableOps.Add(new ChangeDataSetFileOp(_modelDoc, modelDataSetFile, DataNodeEnabledStatus.Disable));
								}
							}
						}
					}
					// All queued operations run and undo together as one step.
					UndoableOperation handler = new CompoundUndoableOp(null, undoableOps);
					_app.DoUndoableOperation(handler);
					// Set before RepopulateView so the rebuilt tree shows the data files folder
					// expanded.
					_forceExpandDataFilesFolder = true;
					// Opens the new file's editor by UniqueID; deletion uses the same call with
					// (false, true) to close an editor instead.
					_app.ActivateOrCloseControlByGuid(typeof(DataSourceBuiltinControl), ((BuiltinDataSetFile)duplicateOp.NewDataFile).UniqueID, true, false);
					RepopulateView();
				}
			}
		}

		#endregion

		#region Data File ContextMenuStrip

		#region Input Files

		private void AddBuiltinFileMenuItem_Click(object sender, EventArgs e)
		{
			// The pattern match makes the item do nothing when the right-clicked node is not a
			// data set.
			if (_rightClickedNode.Tag is ModelDataSet parentDs)
			{
				var undoableOps = new List<UndoableOperation>();
				UndoableOperation handler = null;
				var addFileOperation = new Undoable.AddBuiltinFileToDataSetOp(_modelDoc, parentDs.Name);

				// Global and non-global data sets take different paths: only the global branch
				// consults the "No Data" set.
				if (parentDs.IsGlobalDataSet)
				{
					undoableOps.Add(addFileOperation);

					var defaultDataSetNode = modelTreeView.FindNode(node => node.IsLabeled("No Data", StringComparison.InvariantCultureIgnoreCase) && node.Tag is DefaultModelDataSet);
					var isDefaultDataSetActive = ((DefaultModelDataSet)defaultDataSetNode.Tag).IsActive;

					// When "No Data" dataset is active, enable the data set and the new file and disable its active files
					if (isDefaultDataSetActive)
					{
						var newFile = (BuiltinDataSetFile)addFileOperation.NewDataFile;
						var newDs = parentDs;
						undoableOps.Add(new ChangeDataSetOp(_modelDoc, newDs, DataNodeEnabledStatus.Enable));
						undoableOps.Add(new ChangeDataSetFileOp(_modelDoc, newFile, DataNodeEnabledStatus.Enable));
						if (newDs.Files != null)
						{
							foreach (IModelDataSetFile modelDataSetFile in newDs.Files)
							{
								if (modelDataSetFile.IsActive)
								{
									undoableOps.Add(new ChangeDataSetFileOp(_modelDoc, modelDataSetFile, DataNodeEnabledStatus.Disable));
								}
							}
						}
					}
				}
				else
				{
					// The chain runs the add first, then builds an AddFileToDataSetOp into the
					// global set. The lambda defers reading NewDataFile until the chain runs, so
					// the new file ends up in both the chosen set and the global set.
					handler = new GeneratedChainUndoableOp(_modelDoc, "", () => addFileOperation, () =>
					{
						return new Undoable.AddFileToDataSetOp(_modelDoc, Model.GLOBAL_DATA_SET_NAME, addFileOperation.NewDataFile);
					});
					undoableOps.Add(handler);

					// The new file mirrors its data set: an active set yields Enable, an inactive
					// one Disable.
					var activeStatus = parentDs.IsActive ? DataNodeEnabledStatus.Enable : DataNodeEnabledStatus.Disable;
					// Unlike the chained step, this reads NewDataFile immediately, when the
					// operation is constructed.
					undoableOps.Add(new ChangeDataSetFileOp(_modelDoc, addFileOperation.NewDataFile, activeStatus));
				}


				handler = new CompoundUndoableOp(null, undoableOps);
				_app.DoUndoableOperation(handler);
				_forceExpandDataFilesFolder = true;
				_app.ActivateOrCloseControlByGuid(typeof(DataSourceBuiltinControl), ((BuiltinDataSetFile)addFileOperation.NewDataFile).UniqueID, true, false);
				RepopulateView();
			}
		}

		private void AddExternalFileMenuItem_Click(object sender, EventArgs e)
		{
			Undoable.UndoableOperation handler = null;

			using (OpenFileDialog ofd = new OpenFileDialog())
			{
				ofd.Filter = "Excel WorkBook (*.xls, *.xlsx)|*.xls;*.xlsx|All Files (*.*)|*.*";
				ofd.InitialDirectory = _modelDoc.GetFolderPath(GarveRo.Serial.ModelSerializer.DATA_DIRNAME);
				// FilterIndex is 1-based, so the Excel filter is preselected.
				ofd.FilterIndex = 1;

				// The File.Exists test rejects a chosen path that no longer exists by the time the
				// dialog closes.
				if (ofd.ShowDialog() == DialogResult.OK && File.Exists(ofd.FileName))
				{
					var dataSet = _rightClickedNode.Tag as ModelDataSet;
					List<UndoableOperation> undoableOps = new List<UndoableOperation>();
					// The external file is added by data set name and the full path the user
					// picked.
					var addFileOperation = new AddExternalFileToDataSetOp(_modelDoc, dataSet.Name, ofd.FileName);

					if (dataSet.IsGlobalDataSet)
					{
						undoableOps.Add(addFileOperation);

						var defaultDataSetNode = modelTreeView.FindNode(node => node.IsLabeled("No Data", StringComparison.InvariantCultureIgnoreCase) && node.Tag is DefaultModelDataSet);
						var isDefaultDataSetActive = ((DefaultModelDataSet)defaultDataSetNode.Tag).IsActive;

						// When "No Data" dataset is active, enable the data set and the new file and disable its active files
						if (isDefaultDataSetActive)
						{
							var newFile = (ExternalDataSetFile)addFileOperation.NewDataFile;
							var newDs = dataSet;
							undoableOps.Add(new ChangeDataSetOp(_modelDoc, newDs, DataNodeEnabledStatus.Enable));
							undoableOps.Add(new ChangeDataSetFileOp(_modelDoc, newFile, DataNodeEnabledStatus.Enable));
							if (newDs.Files != null)
							{
								foreach (IModelDataSetFile modelDataSetFile in newDs.Files)
								{
									if (modelDataSetFile.IsActive)
									{
										undoableOps.Add(new ChangeDataSetFileOp(_modelDoc, modelDataSetFile, DataNodeEnabledStatus.Disable));
									}
								}
							}
						}
					}
					else
					{
						// Same chaining as for built-in files: the file is added to the chosen set
						// and then to the global set.
						handler = new GeneratedChainUndoableOp(_modelDoc, "", () => addFileOperation, () =>
						{
							return new Undoable.AddFileToDataSetOp(_modelDoc, Model.GLOBAL_DATA_SET_NAME, addFileOperation.NewDataFile);
						});

						undoableOps.Add(handler);

						// The new file takes on the data set's state, as a built-in file does.
						handler = new ChangeDataSetFileOp(_modelDoc, addFileOperation.NewDataFile, dataSet.IsActive ? DataNodeEnabledStatus.Enable : DataNodeEnabledStatus.Disable);
						undoableOps.Add(handler);
					}


					handler = new CompoundUndoableOp(null, undoableOps);
					_app.DoUndoableOperation(handler);
					_forceExpandDataFilesFolder = true;
					RepopulateView();
				}
			}
		}

		/// <summary>
		/// The strip is shared by all data set nodes, so every item is first re-enabled and made
		/// visible to undo changes left by an earlier opening.
		/// </summary>
		private void DataSetContextMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			ContextMenuStrip cms = (ContextMenuStrip)sender;

			// first make them all visible
			foreach (ToolStripItem item in cms.Items)
			{
				item.Enabled = true;
				item.Visible = true;
			}

			// The template generator is hidden by default and shown only for the global data set
			// below.
			cms.Items["generateExternalFileTemplateToolStripMenuItem"].Visible = false;

			// A reference comparison: only the global data set itself hides rename, copy and
			// delete.
			if (_rightClickedNode.Tag == _modelDoc.ModelObj.GlobalDataSet)
			{
				cms.Items["renameDataSetMenuItem"].Visible = false;
				cms.Items["makeCopyDataSetMenuItem"].Visible = false;
				cms.Items["deleteDataSetMenuItem"].Visible = false;
				cms.Items["generateExternalFileTemplateToolStripMenuItem"].Visible = true;
			}
		}

		/// <summary>
		/// Removes a file from a non-global data set without deleting it from the model. For a file
		/// under the global set the list stays empty, and an empty compound operation is still
		/// passed on.
		/// </summary>
		private void RemoveDataFileMenuItem_Click(object sender, EventArgs e)
		{
			var file = _rightClickedNode.Tag as IModelDataSetFile;
			var parentDataSet = _rightClickedNode.ParentNode.Tag as ModelDataSet;

			Undoable.UndoableOperation handler = null;
			var ls = new List<Undoable.UndoableOperation>();

			if (!parentDataSet.IsGlobalDataSet)
			{
				// Find with reference equality returns the same instance that is on the node.
				var fileToRemoveFromDs = parentDataSet.Files.Find(mds => mds == file);

				//remove file from dataset
				ls.Add(new Undoable.RemoveBuiltinDataSetFileOp(_modelDoc, parentDataSet, fileToRemoveFromDs));

				//set the dataFile to inactive if ds is active
				if (parentDataSet.IsActive)
				{
					ls.Add(new Undoable.ChangeDataSetFileOp(_modelDoc, fileToRemoveFromDs, DataNodeEnabledStatus.Disable));
				}

			}

			// The removal and any disable run as one undoable step.
			handler = new CompoundUndoableOp(null, ls);
			_app.DoUndoableOperation(handler);
		}

		/// <summary>
		/// Permanent deletion is allowed only for files shown under the global data set, and only
		/// after the user confirms.
		/// </summary>
		private void DeleteDataFileMenuItem_Click(object sender, EventArgs e)
		{
			var file = _rightClickedNode.Tag as IModelDataSetFile;
			var parentDataSet = _rightClickedNode.ParentNode.Tag as ModelDataSet;

			if (file != null && parentDataSet != null && parentDataSet.IsGlobalDataSet)
			{
				if (DialogResult.Yes == MessageBox.Show(this, "Are you sure you want to delete data source \"" + file.Name + "\"?",
					AppInfo.AppName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning))
				{
					Undoable.UndoableOperation handler = null;

					//delete globalFile datafile from model/modelObj container
					List<UndoableOperation> ls = new List<UndoableOperation>
					{
						new Undoable.RemoveBuiltinDataSetFileOp(_modelDoc, parentDataSet, file)
					};

					//delete globalFile - file from the inputDatasets - in which it'a part
					foreach (var nonsDataSet in _modelDoc.ModelObj.InputDataSets.OfType<ModelDataSet>())
					{
						// Every ModelDataSet that still lists the file gets its own removal, so no
						// data set keeps a reference to the deleted file.
						if (nonsDataSet.Files.Contains(file))
						{
							ls.Add(new Undoable.RemoveBuiltinDataSetFileOp(_modelDoc, nonsDataSet, file));
						}
					}

					// Deleting an active file also turns on the "No Data" default set in the same
					// compound step.
					if (file.IsActive)
					{
						var defaultDataSetNode = (DefaultModelDataSet)modelTreeView.FindNode(node => node.IsLabeled("No Data", StringComparison.InvariantCultureIgnoreCase)
																										  && node.Tag is DefaultModelDataSet).Tag;
						ls.Add(new Undoable.ChangeDataSetOp(_modelDoc, defaultDataSetNode, DataNodeEnabledStatus.Enable));
					}

					handler = new CompoundUndoableOp(null, ls);

					// The built-in file's editor is closed before the deletion runs; external
					// files have no such control here.
					if (file is BuiltinDataSetFile)
					{
						_app.ActivateOrCloseControlByGuid(typeof(DataSourceBuiltinControl), file.UniqueID, false, true);
					}

					_app.DoUndoableOperation(handler);
				}
			}
		}

		private void RenameDataFileMenuItem_Click(object sender, EventArgs e)
		{
			if (_rightClickedNode.Tag is IModelDataSetFile)
			{
				var oldName = (_rightClickedNode.Tag as IModelDataSetFile).Name;
				// The validator rejects any name already used by a file in any input data set,
				// including this file's current name, using a case-sensitive Equals.
				using (ItemNameEditDialog dialog = new ItemNameEditDialog("Rename " + oldName, oldName, true, false,
					name => _modelDoc.ModelObj.InputDataSets.SelectMany(d => d.Files).All(shim => !shim.Name.Equals(name))))
				{
					dialog.ShowDialog(this);
					if (dialog.DialogResult == DialogResult.OK)
					{
						
						// The rename is addressed by the old name, not by the file object.
						_app.DoUndoableOperation(new RenameBuiltinDataFileOp(_modelDoc, oldName, dialog.ItemName));
					}
				}
			}
		}

		private void DataFileContextMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Nodes whose tag is not a data file leave the items as an earlier opening set them.
			var selectedNode = _rightClickedNode.Tag as IModelDataSetFile;

			if (selectedNode != null)
			{
				((ContextMenuStrip)sender).Items["renameDataFileMenuItem"].Enabled = (!(selectedNode is ExternalDataSetFile));
				((ContextMenuStrip)sender).Items["exportToExcelToolStripMenuItem"].Enabled = (!(selectedNode is ExternalDataSetFile));
				((ContextMenuStrip)sender).Items["repointAtFileToolStripMenuItem"].Enabled = (!(selectedNode is BuiltinDataSetFile));
				((ContextMenuStrip)sender).Items["updateFileMenuItem"].Enabled = (!(selectedNode is BuiltinDataSetFile));
				((ContextMenuStrip)sender).Items["duplicateMenuItem"].Enabled = (!(selectedNode is ExternalDataSetFile));
			}
		}

		private void EditDataFileMenuItem_Click(object sender, EventArgs e)
		{
			var selectedNode = modelTreeView.FocusedNode;
			if (selectedNode == null)
			{
				return;
			}

			//only open files that lie in the data source and data set folders
			if (selectedNode.ParentNode == GetBuiltinNode(NodeKey.DataSources)
				|| selectedNode.ParentNode == GetBuiltinNode(NodeKey.TimeSeriesDataSources)
				|| selectedNode.ParentNode?.ParentNode == GetBuiltinNode(NodeKey.DataSets)
				|| selectedNode.ParentNode?.ParentNode == GetBuiltinNode(NodeKey.TimeSeriesDataSets))
			{
				if (selectedNode.Tag is BuiltinDataSetFile)
				{
					BuiltinDataSetFile dataSetFile = selectedNode.Tag as BuiltinDataSetFile;
					_app.ActivateOrCloseControlByGuid(typeof(DataSourceBuiltinControl), dataSetFile.UniqueID, true, false);
				}
				else if (selectedNode.Tag is ExternalDataSetFile)
				{
					// External files open through OpenExternalDataset rather than the built-in
					// editor control.
					OpenExternalDataset(selectedNode.Tag as ExternalDataSetFile);
				}
			}
		}

		private async void UpdateFileMenuItem_Click(object sender, EventArgs e)
		{
			var selectedNode = modelTreeView.FocusedNode;
			if (selectedNode?.ParentNode == GetBuiltinNode(NodeKey.DataSources) ||
				selectedNode?.ParentNode?.ParentNode == GetBuiltinNode(NodeKey.DataSets))
			{
				var dataSetFile = selectedNode.Tag as ExternalDataSetFile;
				if (dataSetFile != null)
				{
					string fileName = dataSetFile.Name;
					// The file's Name is treated as a path relative to the model's storage
					// directory.
					string filePath = Path.Combine(_modelDoc.StorageDirPath, fileName);
					
					if (!File.Exists(filePath))
					{
						string message = String.Format("The system cannot find the file specified.\n" + filePath + "\nPlease repoint data source \"{0}\" to a file.", Path.GetFileName(filePath));
						MessageBox.Show(this, message, AppInfo.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
						return;
					}

					string questionToUpdate = String.Format("The system can update only data sources with Tidy data.\nAre you sure that you want to update file \"{0}\" with the model?", Path.GetFileName(filePath));
					if (DialogResult.Yes == MessageBox.Show(this, questionToUpdate, AppInfo.AppName, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1))
					{
						// The tidy-format check runs on a thread-pool task, so the UI stays
						// responsive while the workbook is read. Messages and the update run
						// back on the UI thread.
						try
						{
							InputDataReader reader = null;
							// The out parameter is assigned inside the thread-pool task; after the
							// await completes, reader holds what DetectFormat produced.
							var format = await Task.Run(() => FormatDetector.DetectFormat(_modelDoc.ModelObj, filePath, out reader));
							// Any format other than Tidy stops here with an error, and no update
							// is attempted.
							if (format != WorkSheetFormat.Tidy)
							{
								string form = String.Format("This file {0} doesn't have Tidy data.", Path.GetFileName(filePath));
								MessageBox.Show(this, form, AppInfo.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
								return;
							}
							 // The update is handed the reader created during detection, together
							 // with the file's stored relative name.
							 _app.DoUpdateTidyExcel(reader, fileName);
						}
						catch (Exception ex)
						{
							// Exceptions from either detection or the update are reported in a
							// message box instead of escaping the async void handler.
							MessageBox.Show(this, ex.Message, AppInfo.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
					}
				}
			}
		}

		private void RepointAtFileToolStripMenuItem_Click(object sender, EventArgs e)
		{
			var treeNode = modelTreeView.FocusedNode;
			if (treeNode?.ParentNode == GetBuiltinNode(NodeKey.DataSources) ||
				treeNode?.ParentNode?.ParentNode == GetBuiltinNode(NodeKey.DataSets))
			{
				if (treeNode.Tag is ExternalDataSetFile)
				{
					ExternalDataSetFile externalFile = treeNode.Tag as ExternalDataSetFile;
					var oldShortName = externalFile.Name;
					var oldguid = externalFile.UniqueID;

					// The dialog starts in the model's data folder under the storage directory.
					var dir = _modelDoc.StorageDirPath + "\\" + GarveRo.Serial.ModelSerializer.DATA_DIRNAME;

					using (var saveDialog = new SaveFileDialog())
					{
						saveDialog.InitialDirectory = dir;
						saveDialog.AddExtension = true;
						saveDialog.DefaultExt = Path.GetExtension(externalFile.Name);
						saveDialog.Filter = "Excel WorkBook (*.xls, *.xlsx)|*.xls;*.xlsx|All Files (*.*)|*.*";
						saveDialog.FilterIndex = 1;
						saveDialog.Title = "Repoint to new location of file: " + oldShortName;
						saveDialog.FileName = Path.GetFileName(oldShortName);
						// With overwrite prompting off and CheckFileExists on, the save dialog
						// acts as a picker of an existing file.
						saveDialog.OverwritePrompt = false;
						saveDialog.CheckFileExists = true;

						if (DialogResult.OK == saveDialog.ShowDialog() && !String.IsNullOrEmpty(saveDialog.FileName))
						{
							String relativeFilePath = FileUtils.GetRelativePath(saveDialog.FileName, _modelDoc.StorageDirPath);
							// The UniqueID is derived from the path relative to the storage
							// directory, so the same location always maps to the same ID.
							String uniqueId = StringUtils.CreateGuid(relativeFilePath);

							// Checks whether the global data set already holds a file at the
							// chosen location.
							var existingFile = _modelDoc.ModelObj.GlobalDataSet.Files.FirstOrDefault(file => file.UniqueID.Equals(uniqueId));
							if (existingFile == null)
							{
								// No file exists at the new location, so this file is simply
								// repointed at it.
								UndoableOperation handler = new RepointAtFileOp(_modelDoc, externalFile, oldShortName, saveDialog.FileName);
								_app.DoUndoableOperation(handler);
							}
							else if (!oldguid.Equals(existingFile.UniqueID))
							{
								UndoableOperation handler = null;
								List<UndoableOperation> ls = new List<UndoableOperation>();

								//delete globalFile datafile from model
								ls.Add(new Undoable.RemoveBuiltinDataSetFileOp(_modelDoc, _modelDoc.ModelObj.GlobalDataSet, externalFile));
								// In each data set containing the old file, that entry is either
								// repointed to the existing file's path or dropped if the set
								// already holds the existing file.
								foreach (var nonsDataSet in _modelDoc.ModelObj.InputDataSets.OfType<ModelDataSet>())
								{
									var foundInNonSFile = nonsDataSet.Files.Find(file => file == externalFile);
									if (foundInNonSFile != null)
									{
										var existingFileInNonS = nonsDataSet.Files.FirstOrDefault(file => file.UniqueID.Equals(uniqueId));
										if (existingFileInNonS == null)
										{
											ls.Add(new Undoable.InputData.RepointAtFileOp(_modelDoc, foundInNonSFile, foundInNonSFile.Name, Path.Combine(_modelDoc.StorageDirPath, existingFile.Name)));
										}
										else
										{
											//the data set already holds a file with the new location
											ls.Add(new Undoable.RemoveBuiltinDataSetFileOp(_modelDoc, nonsDataSet, foundInNonSFile));
										}
									}
								}

								// The global removal and all per-set changes run as one undoable
								// step.
								handler = new CompoundUndoableOp(null, ls);
								_app.DoUndoableOperation(handler);
							}
						}
					}
				}
			}

			return;
		}


		#endregion
		#endregion

		#region MasterDetailPane ContextMenuStrip

		private void EditDataFileMenuItem1_Click(object sender, EventArgs e)
		{
			// Delegates to the data file editor handler, which works from the focused node.
			EditDataFileMenuItem_Click(sender, e);
		}

		private async void GenerateExternalFileTemplateToolStripMenuItem_Click(object sender, EventArgs e)
		{
			string fileName = null;
			// A null result means no template file was produced, and nothing further happens.
			var result = await _app.DoCreateInitializationDataTemplate(new VE_RuntimeManager.Initialization.ExcelInitializer());
			if(result != null)
			{
				fileName = (string)result;
			}
			if (fileName != null)
			{
				// Right-clicking the DataSources folder targets the global set; any other node's
				// label is used as the data set name.
				string destinationDataSet = _rightClickedNode == GetBuiltinNode(NodeKey.DataSources) ? Model.GLOBAL_DATA_SET_NAME : _rightClickedNode.GetLabel().ToString();
				UndoableOperation handler = new Undoable.AddExternalFileToDataSetOp(_modelDoc, destinationDataSet, fileName);
				_app.DoUndoableOperation(handler);
				// The generated workbook is added to the data set first, then opened for editing.
				_app.DoOpenSpreadsheet(fileName);

			}
		}

		private void ExportToExcelToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Export is offered only for built-in files; other tags do nothing.
			if (_rightClickedNode.Tag is BuiltinDataSetFile dataFile)
			{
				_app.DoExportBuiltinFileToExcel(dataFile);
			}
		}

		#endregion
	}
}
