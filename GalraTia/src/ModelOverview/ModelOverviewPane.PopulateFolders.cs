/*
 * Rebuilds the model navigation tree from the current model document, replacing every child node
 * and its right-click menu on each pass while keeping the top-level folders once they exist.
 * RepopulateView is the entry point: it moves itself onto the tree's thread, disposes the menus
 * from the previous pass, makes sure the root folders exist, empties them, and then runs one
 * populate method per folder. Each populate method looks up its folder with GetBuiltinNode, adds
 * child nodes whose Tag carries the model object, guid or name that later actions use, and records
 * any context menu in _nodeMenus keyed by node. Several folders and menu items appear only when a
 * runtime or visualization setting enables them, and the same setting is checked both where the
 * root node is made and where it is filled. Saved expand state is applied after every folder is
 * filled, and the scroll position is restored last.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Nodes;
using VentityGlobals;
using GalraTia.DataVisualization.VisualizationManager;
using GalraTia.Properties;
using GarveRo;
using SynoLio;
using SynoLio.Results;
using VE_RuntimeManager;
using VenUtils;

namespace GalraTia.ModelOverview
{
    /// <summary>
    /// The tree view used to navigate the model
    /// </summary>
    public partial class ModelOverviewPane : UserControl
    {
        /// <summary>
        /// Repopulate the tree view from our internal model document
        /// </summary>
        public void RepopulateView()
        {
            // The flag and the cleared right-click node are set before the thread check, so they
            // are already set when the call is re-run on the tree's thread.
            _isPopulating = true;
            _rightClickedNode = null;

            // Off the UI thread the whole method is re-run through Invoke, which blocks until the
            // marshalled run ends, and this call then returns without touching the tree.
            if (modelTreeView.InvokeRequired)
            {
                modelTreeView.Invoke(new MethodInvoker(RepopulateView));
                return;
            }

            // Menus from the previous pass are keyed by nodes that are about to be removed, so
            // they are disposed and the map is emptied before any new menus are added.
            foreach (ContextMenuStrip menu in _nodeMenus.Values)
                menu.Dispose();

            _nodeMenus.Clear();

            // With no document loaded the tree and the built-in node map are emptied entirely, so
            // the next document gets freshly created root folders.
            if (_modelDoc == null)
            {
                modelTreeView.Nodes.Clear();
                _builtinNodes.Clear();
                return;
            }

            // The first visible row is remembered here and written back at the end, so rebuilding
            // the tree does not scroll the view back to the top.
            var topVisibleIdx = modelTreeView.TopVisibleNodeIndex;
            // BeginUnboundLoad and EndUnboundLoad batch all node changes into one update, and the
            // finally block makes sure the batch is closed even if a populate step throws.
            modelTreeView.BeginUnboundLoad();

            try
            {
                // Creation must come before clearing: roots are only made when the tree is empty,
                // and clearing then removes every child node and prunes map entries for nodes that
                // went with them.
                CreateTopLevelNodes();
                ClearTopLevelNodes();

                PopulateModelMapsFolder();
                PopulateEntityTypesFolders();
                PopulateComponentsFolder();
                PopulateMacrosFolder();
                PopulateEntityInitDataFolder();
                PopulateTimeSeriesDataFolder();
                PopulateAnalysisFolder();
                PopulateVisualizationsFolder();
                PopulateSaveListsFolder();
                PopulateResultsFolder();
                PopulateReportsFolder();
                PopulateChartManagersFolder();

                // If we have a selected run profile we need to rename the Results node to "Scenario Roster"
                var scenarioRosterNode = GetBuiltinNode(NodeKey.ScenarioRoster);
                // When the run roster is in use the roster root takes the text that the Results
                // folder would otherwise show.
                if (scenarioRosterNode != null)
                    TreeListUtils.SetLabel(scenarioRosterNode, ResultsNodeText);

                // This runs after every folder is filled, so it acts on the new child nodes; the
                // forced expansion below comes after it and so wins over it.
                LoadExpandState();

                if (_forceExpandEntityTypesFolder)
                {
                    var entityTypesNode = GetBuiltinNode(NodeKey.Entitytypes);

                    // The request flag is only cleared once the folder has children, so a request
                    // made while there are no entity types stays pending until a later pass finds
                    // some.
                    if (entityTypesNode.HasChildren)
                    {
                        entityTypesNode.Expanded = true;
                        _forceExpandEntityTypesFolder = false;
                    }
                }

                modelTreeView.TopVisibleNodeIndex = topVisibleIdx;
            }
            finally
            {
                modelTreeView.EndUnboundLoad();
                _isPopulating = false;
            }

            modelTreeView.InvalidateNodes(); // make sure it redraws
        }

        /// <summary>
        /// Root folders are made only when the tree has no nodes at all, so the settings read here
        /// take effect only on the first fill or after a pass with no document cleared the tree.
        /// </summary>
        private void CreateTopLevelNodes()
        {
            var nodes = modelTreeView.Nodes;

            if (nodes.Count > 0)
                return;

            // Image positions are looked up in _imageIds by key, and the call order below sets the
            // order in which the root folders are listed.
            var folderIdx = _imageIds.IndexOf(ImageKeeper.MISC16_FOLDER);
            var paletteIdx = _imageIds.IndexOf(ImageKeeper.MISC16_PALETTE);

            MakeBuiltinNode(nodes, NodeKey.ModelMaps, folderIdx);
            MakeBuiltinNode(nodes, NodeKey.Entitytypes, folderIdx);
            MakeBuiltinNode(nodes, NodeKey.Components, folderIdx);
            MakeBuiltinNode(nodes, NodeKey.Macros, folderIdx);
            MakeBuiltinNode(nodes, NodeKey.DataEntitytypes, folderIdx);
            MakeBuiltinNode(nodes, NodeKey.TimeSeriesData, folderIdx);
            MakeBuiltinNode(nodes, NodeKey.Data, folderIdx);
            MakeBuiltinNode(nodes, NodeKey.RunControl, paletteIdx);

            // If we have a selected run roster, we are using a Scenario Roster instead of a Results folder
            if (RuntimeSettings.Settings.RunRosterSettings.UseRunRoster)
            {
                // The Scenario Roster and Results roots are chosen by the same setting, so exactly
                // one of them is created.
                MakeBuiltinNode(nodes, NodeKey.ScenarioRoster, paletteIdx);
            }

            MakeBuiltinNode(nodes, NodeKey.Analysis, folderIdx);
            MakeBuiltinNode(nodes, NodeKey.Savelists, folderIdx);

            // Only display Results folder if we are not using a run roster
            if (!RuntimeSettings.Settings.RunRosterSettings.UseRunRoster)
            {
                // An image index of -1 is passed, so the Results folder is made without the folder
                // image the other roots use.
                MakeBuiltinNode(nodes, NodeKey.Results, -1);
            }

            MakeBuiltinNode(nodes, NodeKey.Reports, folderIdx);

            // If visualizations are enabled, the node is creted
            if (GalraTiaSettings.Settings.VisualizationSettings.EnableVisualizations)
            {
                // The Visualizations root exists only under the same setting that
                // PopulateVisualizationsFolder checks before it looks the node up.
                MakeBuiltinNode(nodes, NodeKey.Visualizations, _imageIds.IndexOf(ImageKeeper.DS16_VISUALIZATIONS));
            }

            MakeBuiltinNode(nodes, NodeKey.ChartManagers, folderIdx);
        }

        /// <summary>
        /// Only the children of the root nodes are removed; the roots themselves and the nodes held
        /// for them in the map stay in place.
        /// </summary>
        private void ClearTopLevelNodes()
        {
            foreach (TreeListNode node in modelTreeView.Nodes)
                node.Nodes.Clear();

            // clear dict entries for missing nodes
            // (e.g. if the "analysis" section has been removed)
            var existingNodes = modelTreeView.GetNodeList();

            // ToList takes a copy of the matching entries first, because removing keys while
            // enumerating the dictionary itself would throw.
            foreach (var kvp in _builtinNodes.Where(p => !existingNodes.Contains(p.Value)).ToList())
            {
                _builtinNodes.Remove(kvp.Key);
            }
        }

        private void PopulateEntityTypesFolders()
        {
            TreeListNode etFolder = GetBuiltinNode(NodeKey.Entitytypes);
            TreeListNode dataEtFolder = GetBuiltinNode(NodeKey.DataEntitytypes);

            foreach (var et in _modelDoc.ModelObj.EntityTypes)
            {
                // Data entity types are always added; other entity types are added unless their
                // name is exactly "Run Control", with a case-sensitive match.
                if (et.IsDataEntity ||!et.Name.Equals("Run Control"))
                {
                    // Each entity type goes to the data folder or the plain folder depending on
                    // IsDataEntity.
                    MakeCapsuleNode(et, et.IsDataEntity ? dataEtFolder : etFolder);
                }
            }
        }

        private void PopulateComponentsFolder()
        {
            TreeListNode compFolder = GetBuiltinNode(NodeKey.Components);

            if (compFolder == null)
                return;

            foreach (var c in _modelDoc.ModelObj.Components)
            {
                MakeCapsuleNode(c, compFolder);
            }
        }

        private void PopulateMacrosFolder()
        {
            TreeListNode macroFolder = GetBuiltinNode(NodeKey.Macros);

            if (macroFolder == null)
                return;

            foreach (var macro in _modelDoc.ModelObj.Macros)
            {
                MakeCapsuleNode(macro, macroFolder);
            }
        }

        /// <summary>
        /// Adds one node for the capsule, with MyTag as its tag, sets an icon by its type, and then
        /// recurses, so the tree mirrors how collections and actions nest.
        /// </summary>
        private void MakeCapsuleNode(Capsule capsule, TreeListNode parentNode)
        {
            TreeListNode capNode = modelTreeView.AppendNode(new object[] { capsule.Name }, parentNode, capsule.MyTag);

            // Capsules that match none of these types keep the node's default state image.
            if (capsule is EntityType)
            {
                capNode.StateImageIndex = capsule.IsDataEntity ? _imageIds.IndexOf(ImageKeeper.MI16_DATA_ENTITY_TYPE) : _imageIds.IndexOf(ImageKeeper.MI16_ENTITY_TYPE);
            }
            else if (capsule is VAction)
            {
                capNode.StateImageIndex = _imageIds.IndexOf(ImageKeeper.MI16_ACTION);
            }
            else if (capsule is VCollection)
            {
                capNode.StateImageIndex = _imageIds.IndexOf(ImageKeeper.MI16_COLLECTION);
            }
            else if (capsule is VComponent)
            {
                capNode.StateImageIndex = _imageIds.IndexOf(ImageKeeper.MI16_COMPONENT);
            }
            else if (capsule is VUserMacro)
            {
                capNode.StateImageIndex = _imageIds.IndexOf(ImageKeeper.MI16_MACRO);
            }

            // recurse into your subordinate objects
            foreach (var coll in capsule.AllCollections)
            {
                MakeCapsuleNode(coll, capNode);
            }

            foreach (var action in capsule.AllActions)
            {
                MakeCapsuleNode(action, capNode);
            }
        }

        /// <summary>
        /// Under the Data folder a Data Sources node and a Data Sets node are made anew on each
        /// pass, since the clear removed the previous ones.
        /// </summary>
        private void PopulateEntityInitDataFolder()
        {
            TreeListNode data = GetBuiltinNode(NodeKey.Data);
            TreeListNode sources = MakeBuiltinNode(data.Nodes, NodeKey.DataSources, -1); // fake node
            TreeListNode sets = MakeBuiltinNode(data.Nodes, NodeKey.DataSets, -1); // fake node

            foreach (IModelDataSet set in _modelDoc.ModelObj.InputDataSets)
            {
                TreeListNode treeDataSet = null;

                // A default set becomes a new child of Data Sets labelled with the model's default
                // data set name; a global set adds its files straight under Data Sources; any
                // other set becomes its own child of Data Sets.
                if (set.IsDefaultDataSet)
                {
                    // If it's the default dataset, don't display the default subdirectory, just label it with the model name
                    treeDataSet = sets.Nodes.Add(_modelDoc.ModelObj.DefaultDataSet.Name);
                    treeDataSet.Tag = _modelDoc.ModelObj.DefaultDataSet; // placeholder for default dataset right-click menu
                }
                else if (set.IsGlobalDataSet)
                {
                    // No new node is made for a global set: Data Sources itself takes the set as
                    // its tag and holds its files.
                    treeDataSet = sources;
                    treeDataSet.Tag = set;
                }
                else
                {
                    treeDataSet = sets.Nodes.Add(set.Name);
                    treeDataSet.Tag = set; // placeholder for set right-click menu
                }

                foreach (var setEntry in set.Files)
                {
                    // Null entries and entries named "Default", in any letter case, are left out;
                    // the rest are labelled with DisplayName and tagged with the entry.
                    if (setEntry == null || setEntry.Name.Equals("Default", StringComparison.OrdinalIgnoreCase))
                        continue;

                    treeDataSet.Nodes.Add(setEntry.DisplayName).Tag = setEntry;
                }

                // now make sure to open up whatever dataset is active
                if (set.IsActive && set.IsGlobalDataSet)
                {
                    // The Data Sources folder is only expanded when requested
                    sources.Expanded = _forceExpandDataFilesFolder;
                    sets.Expanded = true;
                }
                else if (!set.IsActive && !set.IsGlobalDataSet)
                {
                    // If the dataset is not active and not a globalDataset then keep it closed, but expand the Data Sources folder
                    treeDataSet.Expanded = false;
                    sources.Expanded = true;
                }
                else if (set.IsActive && !set.IsGlobalDataSet)
                {
                    // Expand the active dataset together with both folders
                    treeDataSet.Expanded = true;
                    sets.Expanded = true;
                    sources.Expanded = true;
                }
            }
        }

        /// <summary>
        /// Builds the time-series folders the same way as the init-data folders, with one more
        /// level for mappings.
        /// </summary>
        private void PopulateTimeSeriesDataFolder()
        {
            TreeListNode data = GetBuiltinNode(NodeKey.TimeSeriesData);
            TreeListNode sources = MakeBuiltinNode(data.Nodes, NodeKey.TimeSeriesDataSources, -1); // fake node
            TreeListNode sets = MakeBuiltinNode(data.Nodes, NodeKey.TimeSeriesDataSets, -1); // fake node

            foreach (IModelDataSet set in _modelDoc.ModelObj.TimeSeriesDataSets)
            {
                TreeListNode treeDataSet = null;

                if (set.IsDefaultDataSet)
                {
                    // If it's the default dataset, don't display the default subdirectory, just label it with the model name
                    treeDataSet = sets.Nodes.Add(_modelDoc.ModelObj.DefaultTimeSeriesDataSet.Name);
                    treeDataSet.Tag = _modelDoc.ModelObj.DefaultTimeSeriesDataSet; // placeholder for default dataset right-click menu
                }
                else if (set.IsGlobalDataSet)
                {
                    treeDataSet = sources;
                    sources.Tag = set;
                }
                else
                {
                    treeDataSet = sets.Nodes.Add(set.Name);
                    treeDataSet.Tag = set; // placeholder for set right-click menu
                }

                foreach (var setEntry in set.Files)
                {
                    if (setEntry == null || setEntry.Name.Equals("Default", StringComparison.OrdinalIgnoreCase))
                        continue;

                    TreeListNode dataFileNode = treeDataSet.Nodes.Add(setEntry.DisplayName);
                    dataFileNode.Tag = setEntry;

                    // Only files of a global set that are ExternalDataSetFile and carry a Mapping
                    // get a child node for it, tagged with the mapping and shown with the palette
                    // icon.
                    if (set.IsGlobalDataSet && setEntry is ExternalDataSetFile && setEntry.Mapping != null)
                    {
                        TreeListNode mappingNode = dataFileNode.Nodes.Add(setEntry.Mapping.Name);
                        mappingNode.Tag = setEntry.Mapping;
                        mappingNode.StateImageIndex = _imageIds.IndexOf(ImageKeeper.MISC16_PALETTE);
                    }
                }

                // now make sure to open up whatever dataset is active
                if (set.IsActive && set.IsGlobalDataSet)
                {
                    // The Data Sources folder is only expanded when requested
                    sources.Expanded = _forceExpandDataFilesFolder;
                    sets.Expanded = true;
                }
                else if (!set.IsActive && !set.IsGlobalDataSet)
                {
                    // If the dataset is not active and not a globalDataset then keep it closed, but expand the Data Sources folder
                    treeDataSet.Expanded = false;
                    sources.Expanded = true;
                }
                else if (set.IsActive && !set.IsGlobalDataSet)
                {
                    // Expand the active dataset together with both folders
                    treeDataSet.Expanded = true;
                    sets.Expanded = true;
                    sources.Expanded = true;
                }
            }
        }

        private void PopulateAnalysisFolder()
        {
            TreeListNode analysis = GetBuiltinNode(NodeKey.Analysis);

            // Optimization and Sensitivity nodes appear under Analysis only while their runtime
            // setting is enabled; with both off the folder stays empty.
            if (RuntimeSettings.Settings.OptimizationSettings.EnableOptimization)
            {
                MakeBuiltinNode(analysis.Nodes, NodeKey.Optimization, _imageIds.IndexOf(ImageKeeper.MISC16_PALETTE));
            }

            if (RuntimeSettings.Settings.SensitivitySettings.EnableSensitivity)
            {
                MakeBuiltinNode(analysis.Nodes, NodeKey.Sensitivity, _imageIds.IndexOf(ImageKeeper.MISC16_PALETTE));
            }
        }

        private void PopulateVisualizationsFolder()
        {
            // The check matches the one used when the root was created, so the node looked up
            // below exists whenever this branch runs.
            if (GalraTiaSettings.Settings.VisualizationSettings.EnableVisualizations)
            {
                TreeListNode visualizations = GetBuiltinNode(NodeKey.Visualizations);

                // Each adapter factory gets a node tagged with the factory, and each of its
                // viewers a child node tagged with the viewer.
                foreach (var factory in _modelDoc.VisualizationsManager.AdapterFactories){
                    TreeListNode factoryNode = visualizations.Nodes.Add(factory.AdapterFactoryDescription);
                    factoryNode.Tag = factory;

                    ContextMenuStrip factoryMenu = new ContextMenuStrip();
                    // The handlers capture the foreach variables factory and viewer, and C# gives
                    // each iteration its own variable, so each menu acts on the item it was built
                    // for.
                    EventHandler factoryOptionOnClick = (o, ea) => _app.DoNewVisualizationViewer(factory);

                    foreach (var viewer in factory.Viewers){
                        TreeListNode viewerNode = factoryNode.Nodes.Add(viewer.Name);
                        viewerNode.Tag = viewer;

                        ContextMenuStrip viewerMenu = new ContextMenuStrip();
                        viewerMenu.Items.Add(new ToolStripMenuItem("Rename", null, (o, ea) => _app.DoEditViewerName(viewer)));
                        viewerMenu.Items.Add(new ToolStripMenuItem("Remove", null, (o, ea) => _app.DoRemoveVisualizationViewer(viewer)));
                        // The View entry is only offered while the document has a current result
                        // to show.
                        if ( _modelDoc.CurrentResult != null )
                        {
                            viewerMenu.Items.Add( new ToolStripMenuItem( "View", null, ( o, ea ) => _app.DoViewVisualizationsByViewer( viewer ) ) );
                        }
                       
                        _nodeMenus[viewerNode] = viewerMenu;
                        // The factory node is expanded inside the viewer loop, so a factory with
                        // no viewers stays collapsed.
                        factoryNode.ExpandAll();
                    }

                    // Each factory menu holds a single entry whose text names the factory, for
                    // adding a new viewer of that kind.
                    factoryMenu.Items.Add(new ToolStripMenuItem("Add " + factory.AdapterFactoryDescription + " Viewer", null, factoryOptionOnClick));
                    _nodeMenus[factoryNode] = factoryMenu;
                }
            }
        }

        /// <summary>
        /// Each save list becomes a child node tagged with its guid, and its Edit, Delete and
        /// Rename actions identify the list by that guid.
        /// </summary>
        private void PopulateSaveListsFolder()
        {
            TreeListNode savelists = GetBuiltinNode(NodeKey.Savelists);

            foreach (var set in _modelDoc.ModelObj.SaveLists)
            {
                TreeListNode c = savelists.Nodes.Add(set.Name);
                c.StateImageIndex = _imageIds.IndexOf(ImageKeeper.DS16_BUILT_IN);

                var setGuid = set.Guid; // to avoid closure on loop variable
                c.Tag = setGuid;

                ContextMenuStrip menu = new ContextMenuStrip();
                menu.Items.Add(new ToolStripMenuItem("Edit", null, (o, ea) => _app.DoEditSaveList(setGuid)));
                menu.Items.Add(new ToolStripMenuItem("Delete", null, (o, ea) => _app.DoDeleteSaveList(setGuid)));
                menu.Items.Add(new ToolStripMenuItem("Rename", null, (o, ea) => _app.DoRenameSaveList(setGuid)));
                _nodeMenus[c] = menu;
            }

            // The save list folder is expanded on every pass, whatever expand state was recorded
            // for it.
            savelists.ExpandAll();
        }

        private void PopulateModelMapsFolder()
        {
            TreeListNode modelmaps = GetBuiltinNode(NodeKey.ModelMaps);

            foreach (var map in _modelDoc.ModelObj.ModelMaps)
            {
                // Model map nodes are tagged with the map's name rather than the map object.
                TreeListNode node = modelTreeView.AppendNode(new object[] { map.Name }, modelmaps, map.Name);
                node.StateImageIndex = _imageIds.IndexOf(ImageKeeper.MI16_MODEL_MAP);
            }
        }

        /// <summary>
        /// Each loaded run becomes a node tagged with its UniqueID and given a menu whose actions
        /// all identify the run by that id.
        /// </summary>
        private void PopulateResultsFolder()
        {
            //don't need to populate results folder if we are using a runroster
            if (RuntimeSettings.Settings.RunRosterSettings.UseRunRoster) return;

            TreeListNode runs = GetBuiltinNode(NodeKey.Results);

            TreeListUtils.SetLabel(runs, ResultsNodeText);

            foreach (ScenarioResult result in _modelDoc.ModelRunResults)
            {
                // A run with no file path gets a leading asterisk, so an unsaved run named Base is
                // listed as *Base and a saved one as Base.
                string label = string.IsNullOrEmpty(result.Filepath) ? "*" + result.ScenarioName : result.ScenarioName;

                // record the guid as the node tag, to make it easy to find later
                TreeListNode node = runs.Nodes.Add(label);
                node.Tag = result.UniqueID;

                List<ToolStripItem> menuItems = new List<ToolStripItem>();

                ToolStripMenuItem viewData = new ToolStripMenuItem("View Data");
                var viewDataItems = new ToolStripItem[]
                {
                    new ToolStripMenuItem("As Data Grid", null, (o, ea) => _app.DoViewModelRun(result.UniqueID)),
                    new ToolStripMenuItem("As Spreadsheet", null, (o, ea) => _app.DoViewModelRunInSpreadsheet(result.UniqueID)),
                    new ToolStripMenuItem("As Pivot Grid", null, (o, ea) => _app.DoPivotViewModelRun(result.UniqueID)),
                };

                // The Export Data submenu gives three Excel layouts and CSV; CSV always uses the
                // Tidy style.
                viewData.DropDownItems.AddRange(viewDataItems);
                menuItems.Add(viewData);

                ToolStripMenuItem export = new ToolStripMenuItem("Export Data");
                var exportItems = new ToolStripItem[]
                {
                    new ToolStripMenuItem("As Excel - Tidy format", null, (o, ea) => _app.DoExportModelRun(result.UniqueID, "xlsx", ReportingStyle.Tidy)),
                    new ToolStripMenuItem("As Excel - Time across the top", null, (o, ea) => _app.DoExportModelRun(result.UniqueID, "xlsx", ReportingStyle.Horizontal)),
                    new ToolStripMenuItem("As Excel - Time down the side", null, (o, ea) => _app.DoExportModelRun(result.UniqueID, "xlsx", ReportingStyle.Vertical)),
                    new ToolStripMenuItem("As CSV", null, (o, ea) => _app.DoExportModelRun(result.UniqueID, "csv", ReportingStyle.Tidy)),
                };
                export.DropDownItems.AddRange(exportItems);
                menuItems.Add(export);

                menuItems.Add(new ToolStripMenuItem("Save Run", null, (o, ea) => _app.DoSaveModelRunToDisk(result.UniqueID)));
                menuItems.Add(new ToolStripMenuItem("Rename", null, (o, ea) => _app.DoRenameModelRun(result.UniqueID)));
                menuItems.Add(new ToolStripMenuItem("Unload", null, (o, ea) => _app.DoUnloadModelRun(result.UniqueID, false)));
                // Unload and delete is only offered for runs that have a file path to delete.
                if (!string.IsNullOrEmpty(result.Filepath))
                {
                    menuItems.Add(new ToolStripMenuItem("Unload and delete", null, (o, ea) => _app.DoUnloadModelRun(result.UniqueID, true)));
                }

                var otherMenu = new ToolStripMenuItem("Compare To....");
                // Except removes this run from the list, so with runs A, B and C the menu for A
                // offers B and C as comparison targets.
                foreach (var otherResult in _modelDoc.ModelRunResults.Except(new[] { result }))
                {
                    otherMenu.DropDownItems.Add(new ToolStripMenuItem(otherResult.ScenarioName, null, (o, ea) => _app.DoModelRunDiff(result.UniqueID, otherResult.UniqueID)));
                }

                menuItems.Add(otherMenu);

                if (RuntimeSettings.Settings.CausalTracingTableOfAllVariablesSettings.EnableCausalTracingTableOfAllVariables)
                {
                    // Causal tracing is opened by scenario name, not by the run's unique id.
                    menuItems.Add(new ToolStripMenuItem("Causal Tracing", null, (o, ea) => _app.DoViewCausalTracingTableRun(result.ScenarioName, null, true)));
                }

                // One View entry is added for every viewer across all factories, with the viewer
                // as the item's tag; the handler builds a visualization panel for this run and
                // registers it as a dockable panel.
                foreach (var factory in _modelDoc.VisualizationsManager.AdapterFactories){
                    foreach (var viewer in factory.Viewers)
                    {
                        menuItems.Add(new ToolStripMenuItem("View: " + viewer.Name, null, (o, ea) => _app.RegisterNewDockablePanel(factory.CreateNewVisualizationPanel(result, _modelDoc, viewer)))
                        {
                            Tag = viewer
                        });
                    }
                }

                var menu = new ContextMenuStrip();
                menu.Items.AddRange(menuItems.ToArray());

                // The Action Log submenu is added after the other items, so when action logging is
                // enabled it is the last entry.
                if (_modelDoc.ModelObj.ActionLoggingEnabled)
                {
                    var actionLog = new ToolStripMenuItem("Action Log");
                    var actionLogItems = new ToolStripItem[]
                    {
                        new ToolStripMenuItem("View Action Log", null, (o, ea) => _app.DoViewActionLogRun(result.UniqueID)),
                        new ToolStripMenuItem("Save Action Log to Excel", null, (o, ea) => _app.DoExportActionLogRun(result.UniqueID)),
                    };

                    actionLog.DropDownItems.AddRange(actionLogItems);
                    menu.Items.Add(actionLog);
                }

                _nodeMenus[node] = menu;
            }

            // If there are running results, expand results
            if (runs.Nodes.Count > 0)
                runs.Expanded = true;
        }
    }
}
