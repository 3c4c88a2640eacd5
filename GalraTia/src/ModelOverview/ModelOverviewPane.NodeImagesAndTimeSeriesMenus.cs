/*
 * Chooses the icons shown beside model tree nodes and handles icon clicks and context-menu
 * commands for data sets, time series data sets, save lists and mappings. GetStateImage picks a
 * type icon from where a node sits under the built-in nodes and from what its Tag holds.
 * GetSelectImage picks an enabled or disabled icon for data nodes, and SelectImageClick turns a
 * click on that icon into undoable operations. Changes to the model are passed to
 * _app.DoUndoableOperation, and related changes are often grouped in one CompoundUndoableOp. Most
 * menu handlers read _rightClickedNode, so it must already hold the node the menu was opened on.
 */
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraVerticalGrid;
using DevExpress.XtraVerticalGrid.Rows;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using VentityGlobals;
using GalraTia.Undoable;
using GalraTia.Undoable.TimeSeriesData;
using GarveRo;
using System.Drawing.Printing;
using GarveRo.TimeSeriesData;
using VenUtils;
using SynoLio;
namespace GalraTia.ModelOverview
{
    public partial class ModelOverviewPane : UserControl
    {
        /// <summary>
        /// Runs three passes that each may assign e.NodeImageIndex, and a later pass overrides an
        /// earlier one. The first pass picks an icon by position and Tag. The second gives the
        /// active default "No Data" set its own icon. The third marks data set nodes as empty or
        /// holding files.
        /// </summary>
        private void ModelTreeView_GetStateImage(object sender, GetStateImageEventArgs e)
        {
            // Root nodes skip every pass, so their image index stays whatever the event arguments
            // came in with.
            if (e.Node.ParentNode != null)
            {
                // The two data set folders share one folder icon, whichever kind of data they
                // hold.
                if (e.Node == GetBuiltinNode(NodeKey.DataSets) || e.Node == GetBuiltinNode(NodeKey.TimeSeriesDataSets))
                {
                    e.NodeImageIndex = _imageIds.IndexOf(ImageKeeper.DS16_DATASETS);
                }
                else if (e.Node.ParentNode == GetBuiltinNode(NodeKey.DataSources)
                         || e.Node.ParentNode == GetBuiltinNode(NodeKey.TimeSeriesDataSources)
                         || (e.Node.ParentNode.ParentNode == GetBuiltinNode(NodeKey.DataSets)
                             || e.Node.ParentNode.ParentNode == GetBuiltinNode(NodeKey.TimeSeriesDataSets)))
                {
                    // This branch covers children of either data sources node and grandchildren of
                    // either data sets folder. Only data set file Tags get an icon. Example: a
                    // file Tag named "rates.XLSX" gives ".XLSX", which is lowered to ".xlsx" and
                    // maps to DS16_XLSX.
                    if (e.Node.Tag is IModelDataSetFile)
                    {
                        IModelDataSetFile dataFile = (IModelDataSetFile)e.Node.Tag;
                        // The built-in icon is also the fallback for external files whose
                        // extension is not one of the three handled below.
                        int builtInDataSourceImageIndex = _imageIds.IndexOf(ImageKeeper.DS16_BUILT_IN);
                        if (dataFile is BuiltinDataSetFile)
                        {
                            e.NodeImageIndex = builtInDataSourceImageIndex;
                        }
                        else if (dataFile is ExternalDataSetFile)
                        {
                            // An external file with no extension leaves the index unassigned in
                            // this branch.
                            String extension = System.IO.Path.GetExtension(dataFile.Name);
                            if (!String.IsNullOrEmpty(extension))
                            {
                                // Lowering the extension makes the match case-insensitive; an
                                // extension such as ".xlsm" falls to the default case and shows
                                // the built-in icon.
                                switch (extension.ToLower())
                                {
                                    case ".csv":
                                        e.NodeImageIndex = _imageIds.IndexOf(ImageKeeper.DS16_CSV);
                                        break;
                                    case ".xls":
                                        e.NodeImageIndex = _imageIds.IndexOf(ImageKeeper.DS16_XLS);
                                        break;
                                    case ".xlsx":
                                        e.NodeImageIndex = _imageIds.IndexOf(ImageKeeper.DS16_XLSX);
                                        break;
                                    default:
                                        e.NodeImageIndex = builtInDataSourceImageIndex;
                                        break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // A node in this position whose Tag is not a data set file gets -1, which
                        // shows no state icon.
                        e.NodeImageIndex = -1;
                    }
                }
                else if (GetTopParent(e.Node) == GetBuiltinNode(NodeKey.Visualizations))
                {
                    // In the visualizations subtree the first matching test wins, so the order of
                    // these tests decides the icon. Direct children of the Visualizations node get
                    // the folder icon whatever their label is.
                    if (e.Node.ParentNode == GetBuiltinNode(NodeKey.Visualizations))
                    {
                        int visualizationsFolderImageIndex = _imageIds.IndexOf(ImageKeeper.DS16_VISUALIZATION);
                        e.NodeImageIndex = visualizationsFolderImageIndex;
                    }
                    else if (e.Node.IsLabeled(VISUALIZATION_MAPPINGS_NODENAME, StringComparison.InvariantCultureIgnoreCase))
                    {
                        // Folders are recognised by label, ignoring case, so renaming the constant
                        // changes which nodes match.
                        int mappingsFolderImageIndex = _imageIds.IndexOf(ImageKeeper.DS16_MAPPINGS);
                        e.NodeImageIndex = mappingsFolderImageIndex;
                    }
                    else if (e.Node.ParentNode.IsLabeled(VISUALIZATION_MAPPINGS_NODENAME,
                                                         StringComparison.InvariantCultureIgnoreCase))
                    {
                        // Children of a mappings folder get the single-mapping icon.
                        int mappingImageIndex = _imageIds.IndexOf(ImageKeeper.DS16_MAPPING);
                        e.NodeImageIndex = mappingImageIndex;
                    }
                    // A node two levels below the viewers folder gets the mapping icon, and only
                    // when that is false are the viewers folder and viewer checks below tried.
                    else if (e.Node.ParentNode.ParentNode
                          .IsLabeled(VISUALIZATION_VIEWERS_NODENAME, StringComparison.InvariantCultureIgnoreCase))
                    {
                        int visualizationViewerFolderImageIndex = _imageIds.IndexOf(ImageKeeper.DS16_MAPPING);
                        e.NodeImageIndex = visualizationViewerFolderImageIndex;
                    }
                    else if (e.Node.IsLabeled(VISUALIZATION_VIEWERS_NODENAME,
                                              StringComparison.InvariantCultureIgnoreCase))
                    {
                        // This is the viewers folder itself. It is reached only when the node's
                        // grandparent is not a viewers folder.
                        int viewersFolderImageIndex = _imageIds.IndexOf(ImageKeeper.DS16_VIEWERS);
                        e.NodeImageIndex = viewersFolderImageIndex;
                    }
                    else if (e.Node.ParentNode.IsLabeled(VISUALIZATION_VIEWERS_NODENAME,
                                                         StringComparison.InvariantCultureIgnoreCase))
                    {
                        // A viewer shows the full viewer icon only if its Tag is a viewer
                        // definition with at least one mapping. A null or different Tag, or an
                        // empty mappings list, gives the empty-viewer icon.
                        var definition = e.Node.Tag as VisualizationViewerDefinition;
                        int defaultVisualizationViewerIndex =
                            definition != null && definition.Mappings.Any()
                                ? _imageIds.IndexOf(ImageKeeper.DS16_VIEWER)
                                : _imageIds.IndexOf(ImageKeeper.DS16_EMPTY_VIEWER);
                        e.NodeImageIndex = defaultVisualizationViewerIndex;
                    }
                    else
                    {
                        // Any other node under Visualizations falls through to the viewers icon.
                        int customVisualizationViewerImageIndex = _imageIds.IndexOf(ImageKeeper.DS16_VIEWERS);
                        e.NodeImageIndex = customVisualizationViewerImageIndex;
                    }
                }


                // This second pass runs after the first. It replaces the icon of a "No Data" node
                // only when its Tag is a default set flagged IsDefaultDataSet.
                if (e.Node.IsLabeled("No Data", StringComparison.InvariantCultureIgnoreCase))
                {
                    var defaultDataSet = e.Node.Tag as DefaultModelDataSet;
                    if (defaultDataSet != null && defaultDataSet.IsDefaultDataSet)
                    {
                        int defaultDataSourceImageIndex = _imageIds.IndexOf(ImageKeeper.DS16_NO_DATA);
                        e.NodeImageIndex = defaultDataSourceImageIndex;
                    }
                    else if (defaultDataSet == null)//not defaultdataset
                    {
                        // The time series default is tried only when the Tag is not a
                        // DefaultModelDataSet. A DefaultModelDataSet that is not flagged as
                        // default therefore keeps its earlier icon.
                        var defaultTimeSeriesDataSet = e.Node.Tag as DefaultTimeSeriesDataSet;
                        if (defaultTimeSeriesDataSet != null && defaultTimeSeriesDataSet.IsDefaultDataSet)
                        {
                            int defaultDataSourceImageIndex = _imageIds.IndexOf(ImageKeeper.DS16_NO_DATA);
                            e.NodeImageIndex = defaultDataSourceImageIndex;
                        }
                    }
                }
                // This third pass covers children of the two data sets folders and the two data
                // sources nodes themselves. It overrides any icon set above for these nodes.
                if (e.Node.ParentNode == GetBuiltinNode(NodeKey.DataSets)
                    || e.Node.ParentNode == GetBuiltinNode(NodeKey.TimeSeriesDataSets)
                    || e.Node == GetBuiltinNode(NodeKey.DataSources)
                    || e.Node == GetBuiltinNode(NodeKey.TimeSeriesDataSources))
                {
                    object nodeObj = e.Node.Tag;
                    if (nodeObj != null)
                    {
                        // The node's ancestry, checked through HasAncestorNode with a limit of 3,
                        // decides which data set type the Tag is cast to.
                        bool isDataSetNode = HasAncestorNode(e.Node, GetBuiltinNode(NodeKey.Data), 3);
                        bool isTimeSeriesDataSetNode = HasAncestorNode(e.Node, GetBuiltinNode(NodeKey.TimeSeriesData), 3);
                        int noFilesImageIndex = _imageIds.IndexOf(ImageKeeper.DS16_EMPTY_DATASET);
                        int withFilesImageIndex = _imageIds.IndexOf(ImageKeeper.DS16_CONTAINS_FILE_DATASET);
                        if (isDataSetNode)
                        {
                            ModelDataSet data = nodeObj as ModelDataSet;
                            if (data != null)
                            {
                                // Example: a data set with 2 files gets the contains-file icon;
                                // one with 0 files gets the empty icon. A Tag of another type
                                // leaves the earlier icon in place.
                                e.NodeImageIndex = data.Files.Count > 0 ? withFilesImageIndex : noFilesImageIndex;
                                return;
                            }
                        }
                        else if (isTimeSeriesDataSetNode)
                        {
                            TimeSeriesDataSet data = nodeObj as TimeSeriesDataSet;
                            if (data != null)
                            {
                                e.NodeImageIndex = data.Files.Count > 0 ? withFilesImageIndex : noFilesImageIndex;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Starts from -1, so a node whose Tag is not a data node, or that no rule below matches,
        /// shows no enabled/disabled icon.
        /// </summary>
        private void ModelTreeView_GetSelectImage(object sender, GetSelectImageEventArgs e)
        {
            int nodeImageIndex = -1;
            if (e.Node.Tag is IModelDataNode) {
                IModelDataNode nodeObject = e.Node.Tag as IModelDataNode;
                bool isModelDataSet = nodeObject is IModelDataSet;
                IModelDataSet parentDataSet = null;
                // The parent's data set is looked up so that files of the global data set can be
                // told apart from files of other sets.
                if (e.Node.ParentNode.Tag is IModelDataSet) {
                    parentDataSet = e.Node.ParentNode.Tag as IModelDataSet;
                }
                // True only for a non-data-set node under a global set. Example: a file under the
                // global set gives true; the global set itself gives false.
                bool isParentGlobalFile = parentDataSet != null && parentDataSet.IsGlobalDataSet && !isModelDataSet;
                bool isDataSetNode = HasAncestorNode(e.Node, GetBuiltinNode(NodeKey.Data), 3);
                bool isTimeSeriesDataSetNode = HasAncestorNode(e.Node, GetBuiltinNode(NodeKey.TimeSeriesData), 3);
                int activeStateImageIndex = _imageIds.IndexOf(ImageKeeper.DS16_ENABLED);
                int inactiveStateImageIndex = _imageIds.IndexOf(ImageKeeper.DS16_DISABLED);

                // The Data sources node is skipped. A global file shows disabled while the global
                // set is off, and otherwise shows its own state. Data sets other than
                // GlobalDataSet show their own state. Files of non-global sets stay at -1.
                if (isDataSetNode &&
                    e.Node != GetBuiltinNode(NodeKey.DataSources)) {
                    // Example: if the global set is off and its file is on, the file still shows
                    // the disabled icon.
                    if (isParentGlobalFile &&
                        !_modelDoc.ModelObj.GlobalDataSet.IsActive) {
                        nodeImageIndex = inactiveStateImageIndex;
                    }
                    else if (isParentGlobalFile &&
                             _modelDoc.ModelObj.GlobalDataSet.IsActive) {
                                 nodeImageIndex = nodeObject.IsActive ? activeStateImageIndex : inactiveStateImageIndex;
                             }
                             else if (isModelDataSet &&
                                      !(nodeObject is GlobalDataSet)) {
                                          nodeImageIndex = nodeObject.IsActive ? activeStateImageIndex : inactiveStateImageIndex;
                                      }
                }

                // This follows the same rules for time series nodes. If a node matched both
                // blocks, this block's result would win because it runs last.
                if (isTimeSeriesDataSetNode &&
                    e.Node != GetBuiltinNode(NodeKey.TimeSeriesDataSources)) {
                    if (isParentGlobalFile &&
                        !_modelDoc.ModelObj.GlobalTimeSeriesDataSet.IsActive) {
                            nodeImageIndex = inactiveStateImageIndex;
                        }
                        else if (isParentGlobalFile &&
                             _modelDoc.ModelObj.GlobalTimeSeriesDataSet.IsActive) {
                        nodeImageIndex = nodeObject.IsActive ? activeStateImageIndex : inactiveStateImageIndex;
                    }
                    else if (isModelDataSet &&
                             !(nodeObject is GlobalTimeSeriesDataSet)) {
                        nodeImageIndex = nodeObject.IsActive ? activeStateImageIndex : inactiveStateImageIndex;
                    }
                }
            }

            e.NodeImageIndex = nodeImageIndex;
        }

        /// <summary>
        /// Turns a click on a node's select image into one undoable operation. Data sets are
        /// toggled directly. A click on a global file makes that file the only active file of the
        /// global set. When no operation is built, for example for a file of a non-global set,
        /// nothing is run.
        /// </summary>
        private void ModelTreeView_SelectImageClick(object sender, NodeClickEventArgs e)
        {
            if (e.Node.Tag is IModelDataNode)
            {
                IModelDataNode nodeObject = e.Node.Tag as IModelDataNode;
                bool isModelDataSet = nodeObject is IModelDataSet;
                // This is the same global-file test that GetSelectImage uses, so the click and the
                // icon agree on which nodes are global files.
                bool isParentGlobalFile = !(nodeObject is IModelDataSet) && e.Node.ParentNode.Tag is IModelDataSet
                                          && (e.Node.ParentNode.Tag as IModelDataSet).IsGlobalDataSet;
                bool isDataSetNode = HasAncestorNode(e.Node, GetBuiltinNode(NodeKey.Data), 3);
                bool isTimeSeriesDataSetNode = HasAncestorNode(e.Node, GetBuiltinNode(NodeKey.TimeSeriesData), 3);
                UndoableOperation op = null;
                List<UndoableOperation> ops = new List<UndoableOperation>();
                // The status the click asks for: a node that is on is turned off, one that is off on.
                var nodeStatus = nodeObject.IsActive
                                     ? DataNodeEnabledStatus.Disable
                                     : DataNodeEnabledStatus.Enable;
                if (isModelDataSet)
                {
                    if (isDataSetNode)
                    {
                        if (nodeObject is DefaultModelDataSet)
                        {
                            var defaultModelDataSet = (DefaultModelDataSet)nodeObject;
                            // An active default set cannot be switched off by a click. Past this
                            // return it is inactive, so nodeStatus is Enable and the next test
                            // holds.
                            if (defaultModelDataSet.IsActive)
                            {
                                return;//not clickable
                            }
                            if (nodeStatus.Equals(DataNodeEnabledStatus.Enable) && !defaultModelDataSet.IsActive)
                            {
                                var dataSet = (IModelDataSet)defaultModelDataSet;
                                op = new ChangeDataSetOp(_modelDoc, dataSet, nodeStatus);
                            }
                        }
                        else
                        {
                            // Any other data set, the global one included, is flipped to the
                            // opposite of its current state.
                            IModelDataSet dataSet = (IModelDataSet)e.Node.Tag;
                            op = new ChangeDataSetOp(_modelDoc, dataSet, nodeStatus);
                        }
                    }
                    else if (isTimeSeriesDataSetNode)
                    {
                        if (nodeObject is DefaultTimeSeriesDataSet)
                        {
                            var defaultTimeSeriesDataSet = (DefaultTimeSeriesDataSet)nodeObject;
                            if (defaultTimeSeriesDataSet.IsActive)
                            {
                                return;//not clickable
                            }
                            if (nodeStatus.Equals(DataNodeEnabledStatus.Enable) && !defaultTimeSeriesDataSet.IsActive)
                            {
                                var dataSet = (IModelDataSet)defaultTimeSeriesDataSet;
                                op = new ChangeTimeSeriesDataSetOp(_modelDoc, dataSet, nodeStatus);
                            }
                        }
                        else
                        {
                            IModelDataSet dataSet = (IModelDataSet)e.Node.Tag;
                            op = new ChangeTimeSeriesDataSetOp(_modelDoc, dataSet, nodeStatus);
                        }
                    }
                }

                // Because isParentGlobalFile requires a non-data-set node, op is still null here,
                // and the compound operation built below is the only one. Example: with files A on
                // and B off, a click on B enables the global set, enables B and disables A. A
                // click on A only re-enables the set, and A stays on.
                if (isParentGlobalFile)
                {
                    if (isDataSetNode) {
                        //global dataset should always be on!
                        var globalDataSet = (IModelDataSet)GetBuiltinNode(NodeKey.DataSources).Tag;
                        ops.Add(new ChangeDataSetOp(_modelDoc, globalDataSet, DataNodeEnabledStatus.Enable));
                        if (globalDataSet.Files != null) {
                            foreach (IModelDataSetFile propertyDataSetFile in globalDataSet.Files) {
                                // Files are matched by Name with a case-sensitive comparison, so
                                // every file sharing the clicked file's name counts as the clicked
                                // one.
                                if (propertyDataSetFile.Name.Equals(((IModelDataSetFile)e.Node.Tag).Name)) {
                                    if (!propertyDataSetFile.IsActive) {
                                        ops.Add(new ChangeDataSetFileOp(_modelDoc, propertyDataSetFile,
                                                                        nodeStatus));
                                    }
                                }
                                else {
                                    if (propertyDataSetFile.IsActive) {
                                        ops.Add(new ChangeDataSetFileOp(_modelDoc, propertyDataSetFile,
                                                                        DataNodeEnabledStatus.Disable));
                                    }
                                }
                            }
                        }

                        // Grouping the changes lets them run, and be undone, as one operation.
                        op = new CompoundUndoableOp(null, ops);
                    }
                    else if (isTimeSeriesDataSetNode) {
                        //global dataset should always be on!
                        var globalDataSet = (IModelDataSet)GetBuiltinNode(NodeKey.TimeSeriesDataSources).Tag;
                        ops.Add(new ChangeTimeSeriesDataSetOp(_modelDoc, globalDataSet, DataNodeEnabledStatus.Enable));
                        if (globalDataSet.Files != null) {
                            foreach (IModelDataSetFile propertyDataSetFile in globalDataSet.Files) {
                                if (propertyDataSetFile.Name.Equals(((IModelDataSetFile)e.Node.Tag).Name)) {
                                    if (!propertyDataSetFile.IsActive) {
                                        ops.Add(new ChangeTimeSeriesDataSetFileOp(_modelDoc, propertyDataSetFile,
                                                                        nodeStatus));
                                    }
                                }
                                else {
                                    if (propertyDataSetFile.IsActive) {
                                        ops.Add(new ChangeTimeSeriesDataSetFileOp(_modelDoc, propertyDataSetFile,
                                                                        DataNodeEnabledStatus.Disable));
                                    }
                                }
                            }
                        }

                        op = new CompoundUndoableOp(null, ops);
                    }
                }

                // When op is null no operation is run, and the document is left unchanged.
                if (op != null)
                {
                    _app.DoUndoableOperation(op);
                }
            }
        }

        private void OptimizationEditToolStripMenuItemOnClick(object sender, EventArgs eventArgs)
        {
            _app.DoViewOptimizations();
        }

        private void SensitivityEditToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _app.DoViewSensitivities();
        }

        /// <summary>
        /// Creates a save list under a name not yet used by any save list.
        /// </summary>
        private void NewSaveListToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string saveListName = "Save List";
            // The highest numeric suffix after "Save List" among existing names, or 1 when none is
            // found, is passed to CreateUniqueName together with a predicate. That predicate
            // accepts a name only if no save list already has it, ignoring case.
            int maxNumExt = _modelDoc.ModelObj.SaveLists.Select(sl => sl.Name).GetHighestNumericSuffix(saveListName) ??
                            1;
            string uniqueName = StringUtils.CreateUniqueName(saveListName,
                                                                                                    s =>
                                                                                                    !_modelDoc.ModelObj.SaveLists.Any(
                                                                                                                                 t =>
                                                                                                                                 t.Name.Equals(s,
                                                                                                                                     StringComparison.OrdinalIgnoreCase)),
                                                                                                    true, maxNumExt, "", true);

            _app.DoCreateSaveList(uniqueName);
        }

        private void NewDataEntityTypeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The null-conditional call makes this a no-op when _app is null.
            _app?.DoNewDataEntityTypeCmd(null);
        }

        /// <summary>
        /// Asks for a spreadsheet, opening in the model's data folder, and adds it to the
        /// right-clicked time series set. The file must still exist after the dialog closes. The
        /// mapping editor is then opened, and a mapping node is added under the new file's node.
        /// </summary>
        private void AddDataFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TimeSeriesDataSet dataSet;
            AddExternalFileToTimeSeriesDataSetOp addFileOperation;
            using (OpenFileDialog fileDialog = new OpenFileDialog())
            {
                fileDialog.Filter = "Excel WorkBook (*.xls, *.xlsx)|*.xls;*.xlsx|All Files (*.*)|*.*";
                fileDialog.InitialDirectory = _modelDoc.GetFolderPath(GarveRo.Serial.ModelSerializer.DATA_DIRNAME);
                fileDialog.FilterIndex = 1;

                if (fileDialog.ShowDialog() == DialogResult.OK && System.IO.File.Exists(fileDialog.FileName))
                {
                    dataSet = _rightClickedNode.Tag as TimeSeriesDataSet;
                    UndoableOperation op = null;
                    List<UndoableOperation> ops = new List<UndoableOperation>();
                    addFileOperation = new AddExternalFileToTimeSeriesDataSetOp(_modelDoc, dataSet.Name,
                                                                                fileDialog.FileName);
                    // For the global set, the file is added. While the "No Data" default time
                    // series set is active, the global set is also enabled, the new file is
                    // enabled and each file already active in the set is disabled.
                    if (dataSet.IsGlobalDataSet)
                    {
                        ops.Add(addFileOperation);
                        // The default set is found by its "No Data" label together with its Tag
                        // type, so another node labelled "No Data" is not picked.
                        if (((DefaultTimeSeriesDataSet)modelTreeView.FindNode(node => node.IsLabeled("No Data", StringComparison.InvariantCultureIgnoreCase) && node.Tag is DefaultTimeSeriesDataSet).Tag).IsActive)
                    {
                        var dataFile = (ExternalDataSetFile)addFileOperation.NewDataFile;
                        IModelDataSet ds = dataSet;
                            ops.Add(new ChangeTimeSeriesDataSetOp(_modelDoc, ds, DataNodeEnabledStatus.Enable));
                        ops.Add(new ChangeTimeSeriesDataSetFileOp(_modelDoc, dataFile, DataNodeEnabledStatus.Enable));
                        if (ds.Files != null)
                        {
                            foreach (IModelDataSetFile propertyDataSetFile in ds.Files)
                            {
                                if (propertyDataSetFile.IsActive)
                                {
                                    ops.Add(new ChangeTimeSeriesDataSetFileOp(_modelDoc, propertyDataSetFile,
                                                                   DataNodeEnabledStatus.Disable));
                                }
                                }
                            }
                        }
                    }
                    else
                    {
                        // For a non-global set, the add is chained with adding the same file to
                        // the global set. Both steps are supplied as factories, and the second
                        // reads addFileOperation.NewDataFile when it is invoked.
                        op = new GeneratedChainUndoableOp(_modelDoc, string.Empty,
                                                                     () => addFileOperation,
                                                                     () =>
                                                                     new AddFileToTimeSeriesDataSetOp(_modelDoc,
                                                                         Model.GLOBAL_DATA_SET_NAME,
                                                                         addFileOperation.NewDataFile));
                        ops.Add(op);

                        // The new file takes on the data set's state.
                        UndoableOperation enableOp =
                            new ChangeTimeSeriesDataSetFileOp(_modelDoc, addFileOperation.NewDataFile,
                                                   dataSet.IsActive ? DataNodeEnabledStatus.Enable : DataNodeEnabledStatus.Disable);

                        ops.Add(enableOp);
                    }
                    // Both branches end in one compound operation, so all the steps of the add are
                    // grouped together.
                    op = new CompoundUndoableOp(null, ops);

                    _app.DoUndoableOperation(op);

                    // The flag is set after the operation has run.
                    _forceExpandDataFilesFolder = true;
                    // Both branches put the file in the global time series set, which is the
                    // TimeSeriesDataSources node's Tag. The new file's node is therefore searched
                    // for directly under that node, by display name and ignoring case. The steps
                    // below assume it is found.
                    TreeListNode inputNode =
                        modelTreeView.FindNode(node => node.ParentNode == GetBuiltinNode(NodeKey.TimeSeriesDataSources)
                                                       && node.IsLabeled(addFileOperation.NewDataFile.DisplayName,
                                                                         StringComparison.InvariantCultureIgnoreCase));
                    _app.DoShowDataSourceMappingControl(addFileOperation.NewDataFile);

                    // The mapping node is added straight to the tree rather than through an
                    // undoable operation. It is tagged with the file's mapping and then focused.
                    TreeListNode newMappingNode = inputNode.Nodes.Add(addFileOperation.NewDataFile.Mapping.Name);
                    newMappingNode.Tag = addFileOperation.NewDataFile.Mapping;
                    newMappingNode.StateImageIndex = _imageIds.IndexOf(ImageKeeper.MISC16_PALETTE);
                    inputNode.ExpandAll();
                    modelTreeView.FocusedNode = newMappingNode;
                }
            }
        }

        /// <summary>
        /// Renames the right-clicked time series set through an undoable operation keyed by its
        /// current name.
        /// </summary>
        private void RenameTimeSeriesDataSet_Click(object sender, EventArgs e)
        {
            TimeSeriesDataSet dataSet = _rightClickedNode.Tag as TimeSeriesDataSet;
            // The dialog's validator accepts a name only if no time series set already has it,
            // compared case-sensitively.
            using (ItemNameEditDialog changeNameDialog = new ItemNameEditDialog($"Rename {dataSet.Name}", dataSet.Name, true, false, name => _modelDoc.ModelObj.TimeSeriesDataSets.All(s => !s.Name.Equals(name))))
            {
                changeNameDialog.ShowDialog(this);
                if (changeNameDialog.DialogResult == DialogResult.OK)
                {
                    RenameTimeSeriesDataSetOp op = new RenameTimeSeriesDataSetOp(_modelDoc, dataSet.Name, changeNameDialog.ItemName);
                    _app.DoUndoableOperation(op);
                }
            }
        }

        private void MakeNewCopyTimeSeriesDataSet_Click(object sender, EventArgs e)
        {
            TimeSeriesDataSet dataSet = _rightClickedNode.Tag as TimeSeriesDataSet;
            // Copies the right-clicked set by name with ReplicationType.Copy.
            UndoableOperation op = new MakeCopyOfTimeSeriesDataSetOp(_modelDoc, dataSet.Name, Undoable.InputData.ReplicationType.Copy);
            _app.DoUndoableOperation(op);
        }

        /// <summary>
        /// Deletes the right-clicked set after a Yes/No confirmation.
        /// </summary>
        private void DeleteTimeSeriesDataSet_Click(object sender, EventArgs e)
        {
            TimeSeriesDataSet dataSet = _rightClickedNode.Tag as TimeSeriesDataSet;
            if (DialogResult.Yes == MessageBox.Show(this, $"Are you sure you want to delete data set \"{dataSet.Name}\"?",
                                                    AppInfo.AppName,
                                                    MessageBoxButtons.YesNo, MessageBoxIcon.Warning))
            {
                UndoableOperation op = null;
                List<UndoableOperation> ops = new List<UndoableOperation>();
                ops.Add(new DeleteTimeSeriesDataSetOp(_modelDoc, dataSet.Name));


                // When the deleted set was active, the "No Data" default time series set is
                // enabled in the same compound operation. Undoing the delete then also reverts
                // that switch.
                if (dataSet.IsActive)
                {
                    var timeSeriesNoData = (DefaultTimeSeriesDataSet)modelTreeView.FindNode(node => node.IsLabeled("No Data", StringComparison.InvariantCultureIgnoreCase) && node.Tag is DefaultTimeSeriesDataSet).Tag;
                    ops.Add(new ChangeTimeSeriesDataSetOp(_modelDoc, timeSeriesNoData, DataNodeEnabledStatus.Enable));
                }

                op = new CompoundUndoableOp(null, ops);

                _app.DoUndoableOperation(op);
            }
        }

        private void NewTimeSeriesDataSetToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The flag is set only after the new set has been created.
            _app.DoUndoableOperation(new NewTimeSeriesDataSetOp(_modelDoc));
            _forceExpandDataFilesFolder = true;
        }

        /// <summary>
        /// Every item is made enabled and visible again at each opening. Visibility set while
        /// opening on the global set would otherwise stay on the same strip for the next node.
        /// </summary>
        private void TimeSeriesDataSetContextMenu_Opening(object sender, CancelEventArgs e)
        {
            ContextMenuStrip menuStrip = (ContextMenuStrip)sender;

            foreach (ToolStripItem item in menuStrip.Items)
            {
                item.Enabled = true;
                item.Visible = true;
            }

            // The global time series set cannot be renamed, copied or deleted from this menu, so
            // those items are hidden for it.
            if (_rightClickedNode.Tag == _modelDoc.ModelObj.GlobalTimeSeriesDataSet)
            {
                menuStrip.Items["renameTimeSeriesDataSet"].Visible = false;
                menuStrip.Items["makeNewCopyTimeSeriesDataSet"].Visible = false;
                menuStrip.Items["deleteTimeSeriesDataSet"].Visible = false;
            }
        }

        /// <summary>
        /// Only an external file Tag passes the null test. A right-click on anything else does
        /// nothing.
        /// </summary>
        private void CreateMappingToModelFieldsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ExternalDataSetFile dataFile = _rightClickedNode.Tag as ExternalDataSetFile;
            if (dataFile != default(ExternalDataSetFile))
            {
                _app.DoShowDataSourceMappingControl(dataFile);
                // The mapping node is added directly to the tree after the mapping editor is
                // shown. The model is then flagged as modified, outside any undoable operation.
                TreeListNode newMappingNode = _rightClickedNode.Nodes.Add(dataFile.Mapping.Name);
                newMappingNode.Tag = dataFile.Mapping;
                _rightClickedNode.ExpandAll();
                //check to see if it should show up on save button.
                _modelDoc.KnowModelWasModified(null);
            }
        }

        /// <summary>
        /// Forwards to EditDataFileMenuItem_Click with the same sender and arguments.
        /// </summary>
        private void EditTimeSeriesFile_Click(object sender, EventArgs e)
        {
            EditDataFileMenuItem_Click(sender, e);
        }

        /// <summary>
        /// Forwards through EditTimeSeriesFile_Click, so both time series edit items end in the
        /// shared data file edit handler.
        /// </summary>
        private void EditTimeSeriesFile2_Click(object sender, EventArgs e)
        {
            EditTimeSeriesFile_Click(sender, e);
        }
    }
}
