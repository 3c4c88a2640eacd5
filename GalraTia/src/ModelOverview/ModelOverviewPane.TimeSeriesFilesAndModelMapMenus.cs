/*
 * Context-menu handlers for the model overview tree that act on time-series data files, their
 * mappings and model maps. Most handlers read the object stored in the Tag of _rightClickedNode
 * (the repoint handler uses the focused node instead), build one or more undoable operations and
 * pass them to _app.DoUndoableOperation. Where several changes belong together they are wrapped in
 * a CompoundUndoableOp, so a single undo reverts all of them. Files of the global time-series data
 * set can also belong to non-system data sets, so deleting or repointing a global file walks
 * TimeSeriesDataSets to fix each set that holds it. The FromGUI cleanup edits the file list
 * directly and raises change notifications itself, outside the undo path.
 */
using DevExpress.XtraTreeList.Nodes;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Security;
using System.Windows.Forms;
using VentityGlobals;
using GarveRo;
using GarveRo.DataEntityTypes;
using GarveRo.Serial;
using GarveRo.TimeSeriesData;
using VenUtils;
using GalraTia.DataMapping;
using GalraTia.Undoable;
using GalraTia.Undoable.TimeSeriesData;
using SynoLio;
using DevExpress.XtraGrid.Columns;

namespace GalraTia.ModelOverview
{
    /// <summary>
    /// This pane is intended to provide complete access to all model objects that are accessible via the GUI.  Some objects may only be
    /// modifiable via other GUI Panes, such as properties, etc.
    /// </summary>
    public partial class ModelOverviewPane : UserControl
    {
        /// <summary>
        /// Repoints an external data file at a new location picked by the user. The outcome depends
        /// on whether the chosen path matches a file already in the global data set: no match gives
        /// a plain repoint, a match with another entry merges this entry into it, and a match with
        /// this same entry does nothing.
        /// </summary>
        private void RepointAtFileToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            var selectedNode = modelTreeView.FocusedNode;

            // Acts only on a direct child of the time-series data sources node or a grandchild of
            // the time-series data sets node, and only when that node's Tag is an
            // ExternalDataSetFile.
            if (selectedNode?.ParentNode == GetBuiltinNode(NodeKey.TimeSeriesDataSources)
                || selectedNode?.ParentNode?.ParentNode == GetBuiltinNode(NodeKey.TimeSeriesDataSets))
                if (selectedNode.Tag is ExternalDataSetFile)
                {
                    var externalFile = selectedNode.Tag as ExternalDataSetFile;
                    // The file's Name is used both in the dialog title and as the suggested file
                    // name, and its extension becomes the default extension.
                    var fileUUIDStr = externalFile.Name;
                    var oldUniqueId = externalFile.UniqueID;
                    var initDir = _modelDoc.GetFolderPath(ModelSerializer.DATA_DIRNAME);

                    // A SaveFileDialog with CheckFileExists true and OverwritePrompt false lets
                    // the user pick an existing file without being warned about overwriting it.
                    using (var fd = new SaveFileDialog())
                    {
                        fd.InitialDirectory = initDir;
                        fd.AddExtension = true;
                        fd.DefaultExt = Path.GetExtension(externalFile.Name);
                        fd.Filter = "Excel WorkBook (*.xls, *.xlsx)|*.xls;*.xlsx|All Files (*.*)|*.*";
                        fd.FilterIndex = 1;
                        fd.Title = "Repoint to new location of file: " + fileUUIDStr;
                        fd.FileName = Path.GetFileName(fileUUIDStr);
                        fd.CheckFileExists = true;
                        fd.OverwritePrompt = false;

                        if (DialogResult.OK == fd.ShowDialog()
                            && !string.IsNullOrEmpty(fd.FileName))
                        {
                            var newPath = fd.FileName;

                            // The new unique id is built from the path relative to the model
                            // storage directory, so it can be compared with the UniqueID of the
                            // files already in the global data set.
                            var relativePath = FileUtils.GetRelativePath(newPath, _modelDoc.StorageDirPath);
                            var newUniqueId = StringUtils.CreateGuid(relativePath);

                            var existingModelDataFile = _modelDoc.ModelObj.GlobalTimeSeriesDataSet.Files.FirstOrDefault(
                                file => file.UniqueID.Equals(newUniqueId));

                            if (existingModelDataFile == null)
                            {
                                UndoableOperation op = new RepointAtTimeSeriesFileOp(_modelDoc, externalFile, fileUUIDStr, fd.FileName);
                                _app.DoUndoableOperation(op);
                            }
                            else if (!oldUniqueId.Equals(existingModelDataFile.UniqueID))
                            {
                                // The chosen file is already present under a different entry, so
                                // this entry is dropped from the global set and every data set
                                // that referenced it is redirected to the existing file.
                                UndoableOperation op = null;
                                var opItems = new List<UndoableOperation>();
                                opItems.Add(new RemoveTimeSeriesDataSetFileOp(_modelDoc, _modelDoc.ModelObj.GlobalTimeSeriesDataSet, externalFile));

                                foreach (var nonsystemDataSet in _modelDoc.ModelObj.TimeSeriesDataSets.OfType<TimeSeriesDataSet>())
                                {
                                    var sameModelDataFile = nonsystemDataSet.Files.Find(file => file == externalFile);
                                    if (sameModelDataFile != null)
                                    {
                                        // If this data set already holds the target file, the old
                                        // entry is removed rather than repointed, so the set does
                                        // not end up listing the same file twice.
                                        var existingFile = nonsystemDataSet.Files.FirstOrDefault(file => file.UniqueID.Equals(newUniqueId));
                                        if (existingFile == null)
                                        {
                                            // The repoint target is the existing file's Name
                                            // joined to the storage directory, not the path chosen
                                            // in the dialog.
                                            opItems.Add(new RepointAtTimeSeriesFileOp(_modelDoc, sameModelDataFile, sameModelDataFile.Name,
                                                Path.Combine(_modelDoc.StorageDirPath, existingModelDataFile.Name)));
                                        }
                                        else
                                        {
                                            opItems.Add(new RemoveTimeSeriesDataSetFileOp(_modelDoc, nonsystemDataSet, sameModelDataFile));
                                        }
                                    }
                                }

                                // Wrapping the removal and each per-set change in one compound op
                                // lets a single undo restore the original entry and all its
                                // memberships.
                                op = new CompoundUndoableOp(null, opItems, false);
                                _app.DoUndoableOperation(op);
                            }
                        }
                    }
                }
        }

        // Delete TimeSeriesDataFile
        private void DeleteTimeSeriesFile_Click(object sender, EventArgs e)
        {
            // Deletion applies only to files under the global data set and only after the user
            // confirms. The file is removed from the global set and from every data set that
            // contains it.
            var dataFile = _rightClickedNode.Tag as IModelDataSetFile;
            var dataSet = _rightClickedNode.ParentNode.Tag as TimeSeriesDataSet;

            if (dataFile != null && dataSet != null && dataSet.IsGlobalDataSet
                 && DialogResult.Yes == MessageBox.Show(this, @"Are you sure you want to delete data source """
                                        + dataFile.Name + @"""?",
                     AppInfo.AppName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning))
            {
                UndoableOperation op = null;
                var opItems = new List<UndoableOperation>();
                opItems.Add(new RemoveTimeSeriesDataSetFileOp(_modelDoc, dataSet, dataFile));

                foreach (var nonsystemDataSet in _modelDoc.ModelObj.TimeSeriesDataSets.OfType<TimeSeriesDataSet>())
                {
                    if (nonsystemDataSet.Files.Contains(dataFile))
                    {
                        opItems.Add(new RemoveTimeSeriesDataSetFileOp(_modelDoc, nonsystemDataSet, dataFile));
                    }
                }

                // If the deleted file was active, the compound op also enables the default data
                // set whose tree node is labelled "No Data".
                if (dataFile.IsActive)
                {
                    var modelDataSet = (DefaultTimeSeriesDataSet)modelTreeView.FindNode(node => node.IsLabeled("No Data", StringComparison.InvariantCultureIgnoreCase)
                        && node.Tag is DefaultTimeSeriesDataSet).Tag;
                    opItems.Add(new ChangeTimeSeriesDataSetOp(_modelDoc, modelDataSet, DataNodeEnabledStatus.Enable));
                }

                op = new CompoundUndoableOp(null, opItems, false);

                _app.DoUndoableOperation(op);
            }
        }

        /// <summary>
        /// Removes a file from a non-global data set only; the global set's copy is kept. For a
        /// global data set no operation is added, and the compound op is still executed with an
        /// empty list.
        /// </summary>
        private void RemoveTimeSeriesFile_Click(object sender, EventArgs e)
        {
            var dataFile = _rightClickedNode.Tag as IModelDataSetFile;
            var dataSet = _rightClickedNode.ParentNode.Tag as TimeSeriesDataSet;

            UndoableOperation op = null;
            var opItems = new List<UndoableOperation>();

            if (!dataSet.IsGlobalDataSet)
            {
                // Remove this file from the selected data set but not from the global data set.
                var file = ((List<IModelDataSetFile>)dataSet.Files).Find(mds => mds == dataFile);
                opItems.Add(new RemoveTimeSeriesDataSetFileOp(_modelDoc, dataSet, file));

                // A file removed from the active data set is also disabled through its own
                // undoable op, so undo re-enables it as well.
                if (dataSet.IsActive)
                {
                    opItems.Add(new ChangeTimeSeriesDataSetFileOp(_modelDoc, file, DataNodeEnabledStatus.Disable));
                }
            }

            op = new CompoundUndoableOp(null, opItems, false);
            _app.DoUndoableOperation(op);
        }

        private void EditTimeSeriesMapping_Click(object sender, EventArgs e)
        {
            // A mapping node is a selected
            if (_rightClickedNode.Tag is IModelDataFileMapping)
            {
                // The Tag is cast to the concrete ModelDataFileMapping type before the mapping
                // editor is opened for it.
                var mapping = (ModelDataFileMapping)_rightClickedNode.Tag;
                _app.DoShowDataSourceMappingControl(mapping);
            }
        }

        private void DeleteTimeSeriesMapping_Click(object sender, EventArgs e)
        {
            var mapping = _rightClickedNode.Tag as IModelDataFileMapping;
            var datasetFile = _rightClickedNode.ParentNode.Tag as IModelDataSetFile;
            UndoableOperation op = null;

            if (DialogResult.Yes == MessageBox.Show(this, @"Are you sure you want to delete mapping """
                    + mapping?.Name + @"""?", AppInfo.AppName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning))
            {
                op = new RemoveDataFileMappingOp(_modelDoc, mapping, datasetFile);

                // The mapping's Guid is passed to ActivateOrCloseControlByGuid for
                // DataSourceMappingControl before the removal runs, so any editor for that mapping
                // is handled first.
                _app.ActivateOrCloseControlByGuid(typeof(DataSourceMappingControl), mapping?.Guid, false, true);
                _app.DoUndoableOperation(op);
            }
        }

        private void RenameTimeSeriesMapping_Click(object sender, EventArgs e)
        {
            // A mapping node is a selected
            if (_rightClickedNode.Tag is IModelDataFileMapping)
            {
                var oldName = (_rightClickedNode.Tag as IModelDataFileMapping).Name;
                // The validator rejects a name that, after trimming and ignoring case, matches the
                // mapping name of any global data file. For example, "Sales " clashes with an
                // existing "sales". Keeping the old name also fails if the mapping is attached to
                // a global file.
                using (var dlg = new ItemNameEditDialog("Rename " + oldName, oldName, true, false,
                    name =>
                    {
                        var mappingNameTaken = false;
                        foreach (var dataSetFile in _modelDoc.ModelObj.GlobalTimeSeriesDataSet.Files)
                        {
                            if (dataSetFile.Mapping != null
                                && dataSetFile.Mapping.Name.Trim().Equals(name.Trim(), StringComparison.OrdinalIgnoreCase))
                            {
                                mappingNameTaken = true;
                                break;
                            }
                        }
                        return false == mappingNameTaken;
                    }))
                {
                    dlg.ShowDialog(this);

                    if (dlg.DialogResult == DialogResult.OK)
                    {
                        // The rename op finds the mapping by its old name.
                        _app.DoUndoableOperation(new RenameDataFileMappingOp(_modelDoc, oldName, dlg.ItemName));
                    }
                }
            }
        }

        private void CreateDataEntityTypesFromMapping_Click(object sender, EventArgs e)
        {
            // A direct cast is used here, so a Tag that is not a ModelDataFileMapping throws
            // InvalidCastException.
            var mapping = (ModelDataFileMapping)_rightClickedNode.Tag;

            _app?.DoCreateDataEntityTypesOfMapping(mapping);
        }

        /// <summary>
        /// Drops every global data file whose Name starts with "FromGUI". The check is
        /// case-sensitive and culture-sensitive. This change bypasses the undo system.
        /// </summary>
        private void removeAllFromGUIFilesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var guiFiles = new List<IModelDataSetFile>();

            var dataSet = _modelDoc.ModelObj.GlobalDataSet;
            foreach (var file in dataSet.Files)
            {
                if (file.Name.StartsWith("FromGUI"))
                {
                    // Matches are collected first and removed in a second loop, because removing
                    // from the list while enumerating it with foreach would throw
                    // InvalidOperationException.
                    guiFiles.Add(file);
                }
            }

            // Remove the files from the model
            foreach (var file in guiFiles)
            {
                ((List<IModelDataSetFile>)dataSet.Files).Remove(file);
            }

            // The list was edited directly, so listeners are notified and the document is marked
            // as modified by hand.
            _modelDoc.ModelObj.RaiseInputDatasetsChanged();
            _modelDoc.KnowModelWasModified(null);
        }

        private void unloadAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _app.DoUnloadAllReports();
        }

        private void dataEntityTypesFolderContextMenu_Opening(object sender, CancelEventArgs e)
        {
        }

        private void NewModelMapMenuItem_Click(object sender, EventArgs e)
        {
            _app.DoNewModelMap();
        }

        private void DeleteModelMapMenuItem_Click(object sender, EventArgs e)
        {
            // Model map nodes store the map's name as a string in their Tag, and that name is what
            // the model map actions receive.
            _app.DoDeleteModelMap((string)_rightClickedNode.Tag);
        }

        private void ViewModelMapMenuItem_Click(object sender, EventArgs e)
        {
            _app.DoOpenModelMap((string)_rightClickedNode.Tag);
        }

        private void RenameModelMapMenuItem_Click(object sender, EventArgs e)
        {
            _app.DoRenameModelMap((string)_rightClickedNode.Tag);
        }

        private void DuplicateModelMapMenuItem_Click(object sender, EventArgs e)
        {
            // Takes a snapshot of the existing maps before duplicating. After the operation, the
            // first map not in the snapshot is taken to be the new copy and is opened. If no new
            // map appears, nothing is opened.
            var modelMaps = new HashSet<ModelMap>(_modelDoc.ModelObj.ModelMaps);

            _app.DoUndoableOperation(new DuplicateModelMapOp(_modelDoc, (string)_rightClickedNode.Tag));

            foreach (var m in _modelDoc.ModelObj.ModelMaps)
            {
                if (false == modelMaps.Contains(m))
                {
                    _app.DoOpenModelMap(m.Name);
                    break;
                }
            }
        }

        /// <summary>
        /// Disposes the designer components when disposing is true, then lets the base UserControl
        /// release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
