/*
 * Handles the diagram form's context menus and toolbar buttons: it enables, shows and relabels
 * menu items for the selected node or link, and sends clicks on to App commands, undoable
 * operations and chart panels. Most handlers read the view's primary selection. GetNodeOfSelection
 * and GetLinkOfSelection move between a flow link and its mid-label node, so either one can be
 * selected. The chart menu works in two steps: contextMenu_Charts_Opening stores item lists in the
 * menu items' Tag properties, and contextMenu_Charts_ItemClicked reads them back, so the menu must
 * be opened before a click. ModeChange switches between editing and app mode by hiding the palette
 * and toolbars and disabling every context menu.
 */
namespace GalraTia.Diagrams
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using Northwoods.Go;
    using SynoLio;
    using SynoLio.Results;
    using VentityGlobals;
    using GalraTia.MenuBuilding;
    using GalraTia.Undoable;
    using GalraTia.Plotting;
    using GalraTia.DataVisualization.CausalTracing;
    using GalraTia.ItemEditor;
    using DevExpress.XtraBars;
    using VenUtils;
    using GarveRo;

    public partial class DiagramForm : Form, IUpdatableFromModel
    {
        /// <summary>
        /// A flow-direction link stands for its mid-label node, and any other object is cast to
        /// BasicNode. Objects that give no node are dropped, so only real nodes are tested for
        /// deletion.
        /// </summary>
        public void UpdateMultipleObjsContextMenuItems(IEnumerable<GoObject> goObjs)
        {
            // first, a meager attempt at reusing existing code - see if we have anything that can be deleted from the model
            var deletables = from bn in goObjs.Select(obj => obj is DiagramLink link && link.LinkType == LinkTypes.FlowDirection ? link.MidLabel as BasicNode : (obj as BasicNode))
                             where bn != null
                             select bn;
            var deletablesList = deletables.ToList();
            // Any is false on an empty list, so the delete item is disabled when nothing usable is
            // selected.
            bool anyDeletablesInModel = deletablesList.Any(bn => MyView.CanDeleteNodeTypeFromModel(bn.NodeType));
            deleteMultipleFromModelMenuItem.Enabled = anyDeletablesInModel;
        }

        /// <summary>
        /// Looks up a trigger by the node's member name in the owning capsule. The Create and Edit
        /// items are never visible together. For example, with no trigger named "T1" the menu shows
        /// Create Trigger "T1", hides Edit, and disables rename, delete and copy.
        /// </summary>
        public void UpdateTriggerContextMenuItems(IDiagramNode bnode)
        {
            Trigger trigger = MyOwner.GetTrigger(bnode.MemberName);
            bool triggerExists = trigger != null;
            if (triggerExists)
            {
                var action = trigger.GetInvokedAction();
                editInvokedActionMenuItem.Enabled = action != null;
                // The invoked action is cast to Capsule to read its name, which is shown in quotes
                // in the label.
                editInvokedActionMenuItem.Text = (action != null) ? string.Format("Inspect Action \"{0}\"", ((Capsule)action).Name) : "Inspect Invoked Action";
            }
            else
            {
                editInvokedActionMenuItem.Enabled = false;
                editInvokedActionMenuItem.Text = "Inspect Invoked Action";

            }
            createTriggerMenuItem.Visible = !triggerExists;
            createTriggerMenuItem.Text = "Create Trigger \"" + bnode.MemberName + "\"";
            editTriggerMenuItem.Visible = triggerExists;
            renameTriggerMenuItem.Enabled = triggerExists;
            deleteTriggerFromModelMenuItem.Enabled = triggerExists;
            copyTriggerMenuItem.Enabled = triggerExists;
            // trigger may be null here when no trigger exists.
            MenuBuilder.AddCausalTreeMenuItems(App, trigger, contextMenu_TriggerNode);
        }
        /// <summary>
        /// Does nothing when there is no node or the node has no owner tag, because the edit
        /// command needs both.
        /// </summary>
        public void EditTriggerNode(IDiagramNode bnode)
        {
            if (bnode == null || bnode.OwnerTag == null)
                return;
            App.DoEditTriggerCmd(bnode.OwnerTag, bnode.MemberName);
        }
        /// <summary>
        /// The setter writes to the view only when the value differs from the current one.
        /// </summary>
        public bool InSynthesimMode
        {
            get { return diagramGoView1.InSynthesimMode; }
            set
            {
                if (diagramGoView1.InSynthesimMode != value)
                    diagramGoView1.InSynthesimMode = value;
            }
        }

        private void openDiagramMenuItem_Click(object sender, EventArgs e)
        {
            OpenDiagramFromNode(diagramGoView1.Selection.Primary as BasicNode);
        }

        /// <summary>
        /// Opens nothing unless there is a node with a member name. The owner tag is passed on
        /// without a check.
        /// </summary>
        public void OpenDiagramFromNode(IDiagramNode bnode)
        {
            if (bnode != null)
            {
                if (bnode.MemberName != null)
                {
                    App.DoOpenDiagram(bnode.OwnerTag, bnode.MemberName);
                }
            }
        }
        private void inspectMenuItem_Click(object sender, EventArgs e)
        {
            App.DoInspectCapsuleCmd(MyOwner.MyTag, showDiagram: false);
        }
        private void renameDiagramToolStripMenuItem_Click(object sender, EventArgs e)
        {
            App.DoRenameDiagramCmd(MyOwner.MyTag, DiagramName);
        }
        /// <summary>
        /// Charts need at least one successful run. The node lists come from the Tags filled in
        /// when the menu opened.
        /// </summary>
        private void contextMenu_Charts_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (!TheModelDoc.ModelRunResults.Any(scen => scen.RanSuccessfully))
            {
                AppGlobals.ConsoleWriter.AppendLine("Plots are not drawn until you run the model at least once");
                return;
            }
            // Only the successful runs are passed to the new chart.
            var runScens = TheModelDoc.ModelRunResults.Where(scen => scen.RanSuccessfully);
            var clickedItem = e.ClickedItem;
            VLineChartView vChart = null;
            // Appending is done by the Click handlers on this item's dropdown entries, added when
            // the menu opened, so the parent item itself does nothing.
            if (clickedItem.Equals(appendToLineChartMenuItem))
            {
                // has sub-menu items...
                return;
            }
            else if (clickedItem.Equals(variableLineChartMenuItem))
            {
                App.RegisterNewDockablePanel(vChart = new VLineChartView(TheModelDoc, (((ToolStripItem)variableLineChartMenuItem).Tag as IEnumerable<IModelTreeNode>)?.ToList(), runScens, MyOwner));
                vChart.PlotType = PlotTypeEnum.Variable;
            }
            else if (clickedItem.Equals(usesLineChartMenuItem))
            {
                // The variable item's Tag is a one-element list holding the selected item, and
                // that item is the drill-down target for the uses chart.
                IModelTreeNode varNode = (((ToolStripItem)variableLineChartMenuItem).Tag as IEnumerable<IModelTreeNode>)?.ToList()[0];
                App.RegisterNewDockablePanel(vChart = new VLineChartView(TheModelDoc, varNode, (((ToolStripItem)usesLineChartMenuItem).Tag as IEnumerable<IModelTreeNode>)?.ToList(), runScens, MyOwner, drillDown: DrillDownType.DrillDownToVariable));
                vChart.PlotType = PlotTypeEnum.Uses;
            }
            else if (clickedItem.Equals(causesLineChartMenuItem))
            {
                // The causes chart drills down to the same selected item, but plots the causes
                // list.
                IModelTreeNode varNode = (((ToolStripItem)variableLineChartMenuItem).Tag as IEnumerable<IModelTreeNode>)?.ToList()[0];
                App.RegisterNewDockablePanel(vChart = new VLineChartView(TheModelDoc, varNode, (((ToolStripItem)causesLineChartMenuItem).Tag as IEnumerable<IModelTreeNode>)?.ToList(), runScens, MyOwner, drillDown: DrillDownType.DrillDownToVariable));
                vChart.PlotType = PlotTypeEnum.Causes;
            }
            // The App reference is set only when a chart was created.
            if (vChart != null)
                vChart.App = _app;
        }

        private void button_TogglePalette_ItemClick(object sender, ItemClickEventArgs e)
        {
            SetPaletteVisibility(!_showPalette);
        }

        /// <summary>
        /// Saves the flag so the toggle button can flip it next time. The palette lives in
        /// splitContainer2's first panel. Image index 3 goes with "Hide Palette" and index 2 with
        /// "Show Palette".
        /// </summary>
        public void SetPaletteVisibility(bool show)
        {
            _showPalette = show;
            if (_showPalette)
            {
                splitContainer2.Panel1Collapsed = false;
                button_TogglePalette.ImageIndex = 3;
                button_TogglePalette.Caption = "Hide Palette";
            }
            else
            {
                splitContainer2.Panel1Collapsed = true;
                button_TogglePalette.ImageIndex = 2;
                button_TogglePalette.Caption = "Show Palette";
            }
        }

        private void button_Inspect_ItemClick(object sender, ItemClickEventArgs e)
        {
            App.DoInspectCapsuleCmd(MyOwner.MyTag, showDiagram: false);
        }

        public bool HasSelections()
        {
            return diagramGoView1.Selection.Any();
        }
        /// <summary>
        /// If the selection is a link's mid-label node rather than the link, the link is found
        /// through the node's PartID.
        /// </summary>
        private DiagramLink GetLinkOfSelection()
        {
            var link = diagramGoView1.Selection.Primary as DiagramLink;
            if (link == null)
            {
                var dn = diagramGoView1.Selection.Primary as IDiagramNode;
                if (dn != null && dn.IsMidLabel)
                    link = GetDiagramLink(dn.PartID, true);
            }
            return link;
        }
        /// <summary>
        /// The reverse of GetLinkOfSelection: a selected link yields its mid-label node.
        /// </summary>
        private IDiagramNode GetNodeOfSelection()
        {
            var bnode = diagramGoView1.Selection.Primary as IDiagramNode;
            if (bnode == null)
            {
                var link = diagramGoView1.Selection.Primary as DiagramLink;
                if (link != null)
                    bnode = link.MidLabel as IDiagramNode;
            }
            return bnode;
        }

        /// <summary>
        /// Only the first dotted part of the reference name is looked up, so "a.b.c" resolves the
        /// reference "a". Returns null when the node has no reference name.
        /// </summary>
        private VReference GetFirstNodeReference(IDiagramNode bnode)
        {
            VReference vref = null;
            if (!string.IsNullOrEmpty(bnode.ReferenceName))
            {
                var lastName = bnode.ReferenceName;
                if (lastName.Contains('.'))
                {
                    lastName = lastName.Split('.')[0];
                }
                vref = diagramGoView1.MyOwner.GetReference(lastName);
            }
            return vref;
        }


        /// <summary>
        /// Makes a flow variable for the selected node. If the node's link ends at Attribute nodes,
        /// those ends become the stocks, named "Ref.Member", or just "Member" when there is no
        /// reference. For example, ReferenceName "Tank" with MemberName "Level" gives "Tank.Level".
        /// Ends that are not Attribute nodes leave the stock null.
        /// </summary>
        private void createFlowMenuItem_Click(object sender, EventArgs e)
        {
            var bn = diagramGoView1.Selection.Primary as BasicNode;
            if (bn == null)
                return;
            string fromRef = null;
            string toRef = null;
            var dlink = GetDiagramLink(bn.PartID, true);
            if (dlink != null)
            {
                var bnodef = dlink.FromNode as BasicNode;
                var bnodet = dlink.ToNode as BasicNode;
                if (bnodef != null && bnodef.NodeType == NodeTypes.Attribute)
                {
                    fromRef = string.IsNullOrEmpty(bnodef.ReferenceName) ? bnodef.MemberName : bnodef.ReferenceName + "." + bnodef.MemberName;
                }
                if (bnodet != null && bnodet.NodeType == NodeTypes.Attribute)
                {
                    toRef = string.IsNullOrEmpty(bnodet.ReferenceName) ? bnodet.MemberName : bnodet.ReferenceName + "." + bnodet.MemberName;
                }
            }
            NewFlowVarOp operation = new NewFlowVarOp(TheModelDoc, bn.OwnerTag, bn.MemberName, fromStock: fromRef, toStock: toRef);
            // The operation runs before the editor opens, so the new flow variable exists for
            // EditVariableNode.
            App.DoUndoableOperation(operation);
            EditVariableNode(bn);
        }
        private void editFlowMenuItem_Click(object sender, EventArgs e)
        {
            var bn = GetNodeOfSelection();
            if (bn != null)
                EditVariableNode(bn);
        }
        private void renameFlowMenuItem_Click(object sender, EventArgs e)
        {
            var go = GetNodeOfSelection() as GoObject;
            if (go != null)
                diagramGoView1.EditObject(go);
        }
        /// <summary>
        /// Turns every context menu of the form on or off together. ModeChange uses this to block
        /// editing menus in app mode.
        /// </summary>
        public void SetContextMenusEnabled(bool enabled)
        {
            contextMenu_AttributeNode.Enabled = enabled;
            contextMenu_Button.Enabled = enabled;
            contextMenu_Image.Enabled = enabled;
            contextMenu_Text.Enabled = enabled;
            contextMenu_Charts.Enabled = enabled;
            contextMenu_CloudNode.Enabled = enabled;
            contextMenu_DiagramViewBackground.Enabled = enabled;
            contextMenu_FlowNode.Enabled = enabled;
            contextMenu_Groups.Enabled = enabled;
            contextMenu_Plots.Enabled = enabled;
            contextMenu_TriggerNode.Enabled = enabled;
            contextMenu_VariableNode.Enabled = enabled;
            contextMenu_Slider.Enabled = enabled;
            contextMenu_MultiSlider.Enabled = enabled;
        }
        private void reverseFlowDirectionMenuItem_Click(object sender, EventArgs e)
        {
            var dlink = GetLinkOfSelection();
            // Only flow-direction links can be reversed. Other link types are ignored.
            if (dlink != null && dlink.LinkType == LinkTypes.FlowDirection)
                diagramGoView1.DoReverseFlowDirection(dlink.PartID);
        }
        private void removeFlowFromDiagramMenuItem_Click(object sender, EventArgs e)
        {
            var go = GetNodeOfSelection() as GoObject;
            if (go != null)
            {
                // Makes the flow's node the only selected object, so that EditDelete removes just
                // that node from the diagram.
                diagramGoView1.Selection.Select(go);
                diagramGoView1.EditDelete();
            }
        }
        /// <summary>
        /// A Chart node is floated only if its chart exists in the capsule with the node's owner
        /// tag. A Plot node is popped out through DiagramUtils. Other node types do nothing.
        /// </summary>
        private void popoutPlotMenuItem_Click(object sender, EventArgs e)
        {
            var bnode = diagramGoView1.Selection.Primary as IDiagramNode;
            if (diagramGoView1 != null)
            {
                if (bnode != null)
                {
                    if (bnode.NodeType == NodeTypes.Chart)
                    {
                        var chart = diagramGoView1.TheModelDoc.ModelObj.CapsuleByTag(bnode?.OwnerTag)?.GetChart(bnode.MemberName);
                        if (chart != null)
                        {
                            diagramGoView1.App.DoFloatDiagramChart(bnode?.OwnerTag, bnode.MemberName);
                        }
                    }
                    else if (bnode.NodeType == NodeTypes.Plot)
                    {
                        DiagramUtils.DoPopOut(bnode, TheModelDoc.ModelObj, MyOwner);
                    }
                }
            }
        }
        /// <summary>
        /// Sets up the chart menu for the selected node. The capsule used for lookups is the form's
        /// own owner when the node has no reference name. Otherwise it is the base type of the
        /// node's first reference. If the node's item is a Variable, each of its uses and
        /// primary-equation causes is resolved to a variable and collected for the Uses and Causes
        /// charts.
        /// </summary>
        private void contextMenu_Charts_Opening(object sender, CancelEventArgs e)
        {
            var bnode = GetNodeOfSelection() as BasicNode;
            if (bnode == null)
                return;
            GarveRo.Capsule owner = string.IsNullOrEmpty(bnode.ReferenceName) ? MyOwner : TheModelDoc.ModelObj.CapsuleByTag(GetFirstNodeReference(bnode).BaseTypeTag);
            var myMemberItem = GetItemFromNode(bnode);
            List<IModelTreeNode> usesNodes = new List<IModelTreeNode>();
            List<IModelTreeNode> causesNodes = new List<IModelTreeNode>();
	        if (myMemberItem is Variable thisVar)
	        {
                // Resolves one use or cause. An empty reference name means the owner capsule found
                // above. Otherwise the reference is looked up in owner1, and if it is missing, the
                // first capsule with that name is used. Both calls pass owner as owner1.
                Action<Capsule, string, string, bool> processCauseOrUse = (owner1, varName, refName, isCause) =>
                {
                    Capsule cOwner = null;
                    if (string.IsNullOrEmpty(refName))
                    {
                        cOwner = owner;
                    }
                    else
                    {
                        var myRef = owner1.GetReference(refName);
                        if (myRef != null)
                        {
                            cOwner = TheModelDoc.ModelObj.CapsuleByTag(myRef.BaseTypeTag);
                        }
                        else
                        {
                            // if the name of the ref cannot be found, just take the first capsule that matches
                            cOwner = TheModelDoc.ModelObj.AllCapsules.FirstOrDefault(c => c.Name.Equals(refName));
                        }
                    }
                    if (cOwner != null)
                    {
                        foreach (var v in cOwner.AllVariables)
                        {
                            if (v.Name.Equals(varName))
                            {
                                if (isCause)
                                    causesNodes.Add(v);
                                else
                                    usesNodes.Add(v);
                                // Stops at the first variable whose name matches. Uses or causes
                                // that cannot be resolved add nothing, and the same variable can
                                // be added once for each use that names it.
                                return;
                            }
                        }
                    }
                };
                foreach (var use in thisVar.AllUses)
                {
                    processCauseOrUse.Invoke(owner, use.VariableName, use.ReferenceName, false);
                }
                foreach (var cause in thisVar.PrimaryEquationCauses)
                {
                    processCauseOrUse.Invoke(owner, cause.VariableName, cause.ReferenceName, true);
                }
            }

            // populate append to dropdown
            var chartArray = App.GetDockableVLineCharts().Where(m => !m.ChartedItems.Contains(myMemberItem)).ToArray();
            // set tags on the menu items
            variableLineChartMenuItem.Tag = new List<IModelTreeNode>() { myMemberItem };
            // These Tags are what contextMenu_Charts_ItemClicked reads to build the chart.
            usesLineChartMenuItem.Tag = usesNodes;
            causesLineChartMenuItem.Tag = causesNodes;
            appendToLineChartMenuItem.Tag = chartArray;

            // disable menu items that cannot be charted
            variableLineChartMenuItem.Visible = myMemberItem != null;
            // Uses and Causes are shown only when at least one entry was resolved. Append is shown
            // only when some docked chart does not yet hold this item.
            usesLineChartMenuItem.Visible = usesNodes.Any();
            causesLineChartMenuItem.Visible = causesNodes.Any();
            appendToLineChartMenuItem.Visible = chartArray.Any();
            var anyModelRun = TheModelDoc.ModelRunResults.Any(scen => scen.RanSuccessfully);
            // The items stay visible but disabled until a run succeeds, and the click handler
            // checks this again.
            variableLineChartMenuItem.Enabled = anyModelRun;
            usesLineChartMenuItem.Enabled = anyModelRun;
            causesLineChartMenuItem.Enabled = anyModelRun;
            appendToLineChartMenuItem.Enabled = anyModelRun;
            // add the dropdown list
            if (chartArray.Any())
            {
                // Clears the old entries on each opening so charts are not listed twice. Each new
                // entry captures its own chart and adds the item to it, then repopulates the
                // chart.
                appendToLineChartMenuItem.DropDownItems.Clear();
                foreach (var chart in chartArray)
                {
                    var newChartMenuItem = appendToLineChartMenuItem.DropDownItems.Add(chart.Text);
                    newChartMenuItem.Tag = chart;
                    newChartMenuItem.Click += (mySender, myEvtArgs) => { chart.AddChartedItem(myMemberItem); chart.Repopulate(); };
                }
            }
        }

        private void causalTracingMenuItem_Click(object sender, EventArgs e)
        {
            // Opens a causal tracing panel of type All for the item behind the primary BasicNode.
            var nodeObj = GetItemFromNode(diagramGoView1.Selection.Primary as BasicNode);
            App.RegisterNewDockablePanel(new CausalTracingDiagram(App, TheModelDoc, nodeObj, CausalTracingDiagramType.All));
        }

        private void exportDiagramMenuItem_Click(object sender, EventArgs e)
        {
            diagramGoView1.ExportDiagramToFile(Text);
        }

        private void pasteNewMenuItem_Click(object sender, EventArgs e)
        {
            diagramGoView1.DoPaste(true);
        }

        /// <summary>
        /// The new inflow is placed 200 units to the left of the selected node's centre, at the
        /// same height, and links into that node. Its name is "Flow" plus a number, starting from
        /// the highest existing suffix, or 1 when there is none. A name is accepted only if no
        /// variable with it exists in the owner.
        /// </summary>
        private void addInflowMenuItem_Click(object sender, EventArgs e)
        {
            var sourceNode = this.GetNodeOfSelection();
            var srcPt = ((BasicNode)sourceNode).Center;
            Point ptTo = new Point((int)srcPt.X - 200, (int)srcPt.Y);
            var objTypeAbbrev = "Flow";
            int nextExtension = diagramGoView1.MyOwner.AllVariables.Select(item => item.Name).GetHighestNumericSuffix(objTypeAbbrev) ?? 1;
            var defaultName = StringUtils.CreateUniqueName(objTypeAbbrev, name => diagramGoView1.MyOwner.GetVariable(name) == null, true, nextExtension);
            diagramGoView1.CreateNewFlowAndLink(null, sourceNode, defaultName, ptTo, Point.Truncate(sourceNode.Position));
        }

        /// <summary>
        /// Mirrors the inflow case: the flow starts at the selected node and ends 200 units to its
        /// right.
        /// </summary>
        private void addOutflowMenuItem_Click(object sender, EventArgs e)
        {
            var bn = this.GetNodeOfSelection();
            var srcPt = ((BasicNode)bn).Center;
            Point ptTo = new Point((int)srcPt.X + 200, (int)srcPt.Y);
            var objTypeAbbrev = "Flow";
            int nextExtension = diagramGoView1.MyOwner.AllVariables.Select(item => item.Name).GetHighestNumericSuffix(objTypeAbbrev) ?? 1;
            var defaultName = StringUtils.CreateUniqueName(objTypeAbbrev, name => diagramGoView1.MyOwner.GetVariable(name) == null, true, nextExtension);
            diagramGoView1.CreateNewFlowAndLink(bn, null, defaultName, Point.Truncate(bn.Position), ptTo);
        }

        private void ToPinChart_Click(object sender, EventArgs e)
        {
            // Acts only while the view cursor is a cross, which means the form is in chart-pinning
            // mode.
            if (MyView.DefaultCursor == Cursors.Cross)
            {
                var pinnedCharts = App.GetDockableVLineCharts().ToArray();
                if (pinnedCharts.Any())
                {
                    foreach (var chart in pinnedCharts)
                    {
                        // Only charts with a positive PartID are embedded, at the document point
                        // of the last input.
                        if (chart?.PartID > 0)
                            AddLineChartNode(chart, MyView.LastInput.DocPoint);
                    }
                }
            }
        }

        /// <summary>
        /// After embedding, the cursor is reset on every open diagram form of every capsule, which
        /// ends pinning mode everywhere.
        /// </summary>
        private void AddLineChartNode(VLineChartView chart, PointF pos)
        {
            MyView.EmbedControl(chart, pos);
            // Now, set all diagram cursors back to default
            foreach (var capsule in TheModelDoc.ModelObj.AllCapsules)
            {
                foreach (var diagram in capsule.AllDiagrams)
                {
                    var form = App.DoGetDiagramForm(capsule.MyTag, diagram.Name);
                    if (form != null)
                        form.MyView.DefaultCursor = Cursors.Default;
                }
            }
        }

        private void Button_Properties_Click(object sender, EventArgs e)
        {
            // Looks for the button by member name in this form's capsule first. If it is not
            // there, the first capsule in the model that has a button with that name is used.
            var node = diagramGoView1.Selection.Primary as IDiagramNode;
            if (node != null)
            {
                var xobj = TheModelDoc.ModelObj.CapsuleByTag(MyOwner.MyTag);
                var but = xobj.GetButton(node.MemberName);
                if (but == null)
                {
                    foreach (var capsule in TheModelDoc.ModelObj.AllCapsules)
                    {
                        but = capsule.GetButton(node.MemberName);
                        if (but != null)
                        {
                            xobj = capsule;
                            break;
                        }
                    }
                }
                var buttonEditPane = new ButtonEditPane(this._app, TheModelDoc, xobj, but, node.LabelText);
                buttonEditPane.Dock = DockStyle.Fill;
                var popup = new PopupControlContainer()
                {
                    Size = buttonEditPane.Size,
                    Controls = { buttonEditPane }
                };
                // The edit pane fills a popup of the same size, shown at the mouse position.
                popup.ShowPopup(barManager, Cursor.Position);
            }
        }

        /// <summary>
        /// A true state means app mode: the palette and toolbars are hidden and every context menu
        /// is disabled. False restores editing.
        /// </summary>
        public void ModeChange(bool state)
        {
            PaletteState(state);
            SetContextMenusEnabled(!state);
        }

        public void PaletteState(bool state)
        {
            // Hides the palette, grid and palette buttons and the toolbar in app mode, and
            // collapses the side and header panels.
            diagramNodesPalettePane1.Visible = (!state);
            button_ToggleGrids.Visibility = (state) ? BarItemVisibility.Never : BarItemVisibility.Always;
            button_TogglePalette.Visibility = (state) ? BarItemVisibility.Never : BarItemVisibility.Always;
            toolBarDx.Visible = (!state);
            if (state)
            {
                splitContainer1.Panel1Collapsed = true;
                splitContainer1.Panel1.Hide();
                splitContainer2.Panel1Collapsed = true;
                splitContainer2.Panel1.Hide();
                splitContainer1_Header.Panel1Collapsed = true;
            }
            else
            {
                splitContainer1.Panel1Collapsed = false;
                splitContainer1.Panel1.Show();
                splitContainer2.Panel1Collapsed = false;
                splitContainer2.Panel1.Show();
                // Leaving app mode restores the header panel from the grid setting instead of
                // always showing it.
                splitContainer1_Header.Panel1Collapsed = !_showGrids;
            }
            // AppMode is set before the nodes are updated so they see the new mode. The background
            // colour shows which mode is active.
            diagramGoView1.AppMode = state;
            diagramGoView1.BackColor = (state) ? Color.Thistle : Color.FloralWhite;
            diagramGoView1.UpdateNodesForModeChange();
        }

        private void ImageMenuItem_Click(object sender, EventArgs e)
        {
            // The file dialog opens in My Documents and lists image files first.
            var initialDir = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            using (var imageFileDialog = new OpenFileDialog
            {
                InitialDirectory = initialDir,
                Filter = @"Image Files(*.BMP;*.JPG;*.GIF;*.PNG)|*.BMP;*.JPG;*.GIF;*.PNG|All files (*.*)|*.*",
                FilterIndex = 1,
                Multiselect = false
            })
            {
                if (imageFileDialog.ShowDialog(this) == DialogResult.OK)
                {
                    // Any exception from loading the chosen file is shown as a message box, and
                    // the form stays open.
                    try
                    {
                        var node = diagramGoView1.Selection.Primary as IDiagramNode;
                        if (node != null)
                            EditImageNode(node, imageFileDialog.FileName);
                        return;
                    }
                    catch (Exception es)
                    {
                        MessageBox.Show("Error: Please use an image file.\nOriginal error: " + es.Message);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Makes the right-clicked node the only selection, so menu handlers that read the primary
        /// selection act on it.
        /// </summary>
        public void CustomNodeContextMenu_RightClick(int partid)
        {
            var bnode = MyView.GetBasicNode(partid);
            MyView.Selection.Clear();
            MyView.Selection.Add((GoObject)bnode);
        }
    }
}
