/*
 * Handles a diagram view's node lookup, header refresh, free-space search and paste into the same
 * capsule. SelectItemNode and UpdateNodeHeader find nodes by tag, name or part id and push view
 * changes back to MyDiagram. PasteToSameCapsule rebuilds copied data in passes: plain nodes, then
 * flows with their end and middle-label nodes, then parameter links, then variable properties, and
 * finally control nodes through PasteCustomControlNodes and CloneControlDef. The passes share the
 * nodesAdded map from copied PartID to new node. Their undoable operations are gathered into one
 * "Paste" compound operation, so undo removes the whole paste at once.
 */
namespace GalraTia.Diagrams
{
	using static System.Math;
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Linq;
	using System.Windows.Forms;
	using Northwoods.Go;
	using VentityGlobals;
	using GarveRo;
	using GarveRo.Charting;
	using SynoLio;
	using VE_RuntimeManager;
	using VenUtils;
	using GalraTia.Undoable;

	/// <summary>Container for a set of GoNodes and a Layer for links</summary>
	public partial class DiagramGoView: GoView
	{
		#region Methods (General)
		//----------------------

		/// <summary>Searches for given name in the document objects and if found, the margin view will scroll to that node and highlight the text</summary>
		/// <param name="itemOwnerTag">The tag for the capsule of the node to be found.</param>
		/// <param name="itemName">The name of the node to be found.</param>
		/// <param name="itemType">The type of the node to be found.</param>
		public void SelectItemNode(CapsuleTag itemOwnerTag, string itemName, ModelTreeNodeType itemType)
		{
			// The matches are materialised once so that both FirstOrDefault searches below read
			// the same list rather than re-running the search.
			var nodesFound = GetItemNodes(itemOwnerTag, itemName, itemType).ToList();

			// A primary node is preferred over other matches. If nothing matches, the view does
			// not scroll and the current selection is left as it is.
			var  itemToScrollTo    = nodesFound.FirstOrDefault(n => n.IsPrimary) ?? nodesFound.FirstOrDefault();
			if (itemToScrollTo != null)
			{
				// ensure the node is visible 
				ScrollRectangleToVisible(itemToScrollTo.Bounds);
				// select it and formulae referencing it
				Selection.Clear();
				// Clearing first leaves this node as the only selected object.
				Selection.Add(itemToScrollTo);
			}
		}

		//----------------------------------------------
		//Used in different places to update hidden state (while opening, when user changes the state etc.)
		public void UpdateNodeHeader(int partid, bool isHidden, bool isLoaded = false)
		{
			// The node found for partid must implement ICustomControlNode, or the cast on the next
			// line throws InvalidCastException.
			var myNode = GetBasicNode(partid);
			((ICustomControlNode)myNode).UpdateHeader(isHidden, isLoaded);
			// The node is written back as a struct so that MyDiagram's stored node matches the
			// refreshed header.
			MyDiagram.UpdateNode(myNode.NodeToStruct());
		}
		//----------------------------------------------

		public RectangleF FindEmptySpace(SizeF size)
		{
			var emptySpace = new RectangleF();
			// Snapping the size's centre to the grid and then subtracting half the size puts the
			// rectangle's centre on a grid point. For a 100×60 size that snaps to (40, 40), the
			// top-left becomes (-10, 10).
			var topLeft    = FindNearestGridPoint(new PointF(size.Width / 2, size.Height / 2));
			topLeft.X -= size.Width / 2;
			topLeft.Y -= size.Height / 2;
			// Each traversal coordinate is a step counted in grid cells, multiplied below by the
			// cell size. The candidates are tried in the order the sequence yields them.
			var spaceTraversalCoordinates = MathUtils.SpaceTraversalCoords();
			foreach (var coordinate in spaceTraversalCoordinates)
			{
				emptySpace = new RectangleF(topLeft.X + (coordinate.X * BackgroundGrid.CellSize.Width), topLeft.Y + (coordinate.Y * BackgroundGrid.CellSize.Height), size.Width, size.Height);
				// Only selectable objects lying wholly inside the candidate are counted. The first
				// candidate with none ends the search. If every candidate is occupied, the last
				// one tried is returned anyway.
				var goObjectsFound = PickObjectsInRectangle(true, true, emptySpace, GoPickInRectangleStyle.SelectableOnlyContained, null, 10);
				if (goObjectsFound.IsEmpty) break;
			}
			return emptySpace;
		}

		public override string ToString(){ return $"{GetType().Name} : {MyOwner.Name}.{MyDiagram.Name}"; }

		#endregion Methods (General)

		#region Methods (Edit Commands)
		//----------------------------

		/// <summary>Perform undoable Paste operation on GoObjects created from previous "Copy" operation (except for GoTemporaryNodes and DiagramLinks)</summary>
		public override void EditPaste()
		{
			//by default allows bypassing the lock, which is what we want.
			DoPaste(LastInput.KeyEventArgs.Shift);
		}

		/// <summary>Paste (clone) the given set of node data to the current diagram.</summary>
		private void PasteToSameCapsule(List<IDiagramItemCopyData> dataList, IEnumerable<UndoableOperation> itemOps)
		{
			//a. identify and paste nodes

			var nodeDataList        = dataList.OfType<NodeCopyData>();
			var linkDataList        = dataList.OfType<LinkCopyData>();
			var customNodeDataList  = dataList.OfType<CustomNodeCopyData>();
			// One offset is shared by all pasted nodes, so their layout relative to each other is
			// kept.
			var positionOffsetValue = CalculateProperOffset(dataList.OfType<IDiagramNodeCopyData>());
			// Maps a copied node's PartID to its original member name and the new node. Later
			// passes use it to find link ends and to avoid creating the same node twice.
			var nodesAdded        = new Dictionary<int, Tuple<string, BasicNode>>();
			// Keyed by the new middle-label node's PartID, holding the member names of the flow's
			// from and to end nodes; step c reads it to set FromStock and ToStock.
			var middleLabelNodes  = new Dictionary<int, Tuple<string, string>>();
			// The caller's operations come first, so they run before the node and link operations
			// in the compound operation.
			var undoableOpList    = new List<UndoableOperation>(itemOps);
			// && binds tighter than ||, so only constant auxiliaries qualify among Auxiliary
			// nodes. In the first pass, control types (pasted in step d) and nodes with a FromNode
			// are left out, and non-positional and Converter nodes are ordered after the rest.
			Func<NodeCopyData, bool> isNonPositionalNode = n => n.Node.NodeType == NodeTypes.Auxiliary && n.Node.IsConstant || n.Node.NodeType == NodeTypes.AuxDynamic 
			                                                                                                          || n.Node.NodeType == NodeTypes.Chart 
			                                                                                                          || n.Node.NodeType == NodeTypes.Schedule;
			//First pass for regular nodes (nonposition node and end nodes; flows come in the second pass)
			foreach (var nodeData in nodeDataList.Where(n => n.Node.NodeType != NodeTypes.Image && n.Node.NodeType != NodeTypes.Button && n.Node.NodeType != NodeTypes.Slider && n.Node.NodeType != NodeTypes.MultiChart &&
			                                                 n.Node.NodeType != NodeTypes.MultiSlider && n.Node.NodeType != NodeTypes.RichText && n.FromNode == null)
			                       .OrderBy(n => isNonPositionalNode(n) || (n as NodeCopyData).Node.NodeType == NodeTypes.Converter ? 2 : 1))
			{
				//Copy Pasting Triggers (Two different implementation in two sections, since we need to create Undoable
				if (nodeData.Node.NodeType == NodeTypes.Trigger && (MyOwner.GetTrigger(nodeData.Node.MemberName)!= null))
				{
					// Trailing digits and spaces are stripped and one space is appended, so "Alarm
					// 3" gives the base "Alarm ". Numbering then starts from the highest numeric
					// suffix already used with that base, or 2 if there is none.
					var baseName  = nodeData.Node.MemberName.TrimEnd(("0123456789").ToCharArray()).Trim() + " ";
					var startVal  = MyOwner.AllTriggers.Select(t => t.Name).GetHighestNumericSuffix(baseName) ?? 2;
					var oldStuff  = baseName.CreateUniqueName(n => !MyOwner.AllTriggers.Select(t => t.Name).Contains(n), false, startVal);
					var myTrigger = MyOwner.GetTrigger(nodeData.Node.MemberName);
					// The new trigger takes its condition, timing, schedule type, action and
					// description from the existing trigger. Only the name differs.
					undoableOpList.Add(new NewTriggerOp(TheModelDoc, MyOwner.MyTag, oldStuff, 1, myTrigger.ConditionExpression,
					                                    myTrigger.TimeToTrigger, myTrigger.ScheduleType, myTrigger.ActionRefToInvoke, myTrigger.Description));
					var triggerNode = (BasicNode) CreateNode(NodeTypes.Trigger, MyOwner.MyTag, oldStuff, "", OffsetCenter(nodeData.Node, positionOffsetValue), false, 
					                                         new SizeF(nodeData.Node.Width, nodeData.Node.Height));
					Document.Add(triggerNode);
					// The entry is keyed by the copied PartID, and Item1 keeps the copied member
					// name, not the new trigger name.
					nodesAdded.Add(nodeData.Node.PartID, Tuple.Create(nodeData.Node.MemberName, triggerNode));
					undoableOpList.Add(new NewNodeOp(TheModelDoc, triggerNode.NodeToStruct(), MyDiagram.Name, MyOwner.MyTag));
				}
				else
				{
					// Outside triggers, the node keeps the same member and reference names, so in
					// the same capsule it shows the existing model item again.
					var newNode = (BasicNode) CreateNode(nodeData.Node.NodeType, nodeData.NodeMemberOwnerTag, nodeData.Node.MemberName, nodeData.Node.ReferenceName, OffsetCenter(nodeData.Node, positionOffsetValue),
					                                     isNonPositionalNode(nodeData), new SizeF(nodeData.Node.Width, nodeData.Node.Height));
					newNode.LabelText = nodeData.Text;
					Document.Add(newNode);
					nodesAdded.Add(nodeData.Node.PartID, Tuple.Create(nodeData.Node.MemberName, newNode));
					undoableOpList.Add(new NewNodeOp(TheModelDoc, newNode.NodeToStruct(), MyDiagram.Name, MyOwner.MyTag));
				}
			}

			//Second pass for position nodes and middle partial nodes with links end points
			foreach (var nodeData in nodeDataList.Where(n => n.Node.NodeType == NodeTypes.Converter || n.Node.NodeType == NodeTypes.Flow && n.FromNode != null || n.Node.NodeType == NodeTypes.Variable || n.Node.NodeType == NodeTypes.Link)
				                   .OrderBy     (n => n.Node.NodeType == NodeTypes.Converter ? 1 : 2))
			{
				// This pass handles Converter nodes first, then flows with a FromNode, Variable
				// nodes and Link nodes. Non-positional entries here get a standalone node with no
				// link.
				if (isNonPositionalNode(nodeData))
				{
					//Create the record without adding link for parameter (aux,auxDynamic/ExFunc) and observer (chart/schedule)
					var newNonPositionNode = (BasicNode)CreateNode(nodeData.Node.NodeType, nodeData.NodeMemberOwnerTag, nodeData.Node.MemberName,
																   nodeData.Node.ReferenceName, OffsetCenter(nodeData.Node, positionOffsetValue),
																   isNonPositionalNode(nodeData), new SizeF(nodeData.Node.Width, nodeData.Node.Height));
					newNonPositionNode.IsMidLabel = false;
					Document.Add(newNonPositionNode);
					nodesAdded.Add(nodeData.Node.PartID, Tuple.Create(nodeData.Node.MemberName, newNonPositionNode));
					undoableOpList.Add(new NewNodeOp(TheModelDoc, newNonPositionNode.NodeToStruct(), MyDiagram.Name, MyOwner.MyTag));
				}
				else
				{
					// An end already pasted is reused. Otherwise CreateFlowEndNode builds it (true
					// for the from end, false for the to end) and may add its own operations to
					// the list. Entries reaching this branch must carry FromNode and ToNode.
					var fromNode = nodesAdded.ContainsKey(nodeData.FromNode.PartID) ? nodesAdded[nodeData.FromNode.PartID].Item2 : CreateFlowEndNode(nodeData, true, positionOffsetValue, undoableOpList);
					var toNode   = nodesAdded.ContainsKey(nodeData.ToNode.PartID)   ? nodesAdded[nodeData.ToNode.PartID].Item2   : CreateFlowEndNode(nodeData, false, positionOffsetValue, undoableOpList);
					var newLink  = new DiagramLink {FromPort = fromNode.Port, ToPort = toNode.Port, OwnerTag = MyOwner.MyTag,
					                                DiagramName = MyDiagram.Name};
					newLink.SetupNewLink(TheModelDoc);
					// A middle label and its link are created only once for each copied PartID.
					if (!nodesAdded.ContainsKey(nodeData.Node.PartID))     //middle label not already added in nodeAdded dictionary then add the middle label in nodesAdded
					{
						var middleNode = (BasicNode) CreateNode(NodeTypes.Flow, MyOwner.MyTag, nodeData.Node.MemberName, string.Empty, OffsetCenter(nodeData.Node, positionOffsetValue), false,
						                                        new SizeF(nodeData.Node.Width, nodeData.Node.Height));
						// The Flow node rides on the link as its middle label. The link operation
						// is recorded before the middle node's operation.
						newLink.MidLabel = middleNode;
						Document.Add(newLink);
						nodesAdded.Add(nodeData.Node.PartID, Tuple.Create(nodeData.Node.MemberName, middleNode));
						// Stores the end member names used in step c to reconnect the flow
						// variable.
						middleLabelNodes.Add(middleNode.PartID, new Tuple<string, string>(fromNode.MemberName, toNode.MemberName));
						undoableOpList.Add(new NewLinkOp(TheModelDoc, newLink.LinkToStruct(), MyDiagram.Name, MyOwner.MyTag));
						undoableOpList.Add(new NewNodeOp(TheModelDoc, middleNode.NodeToStruct(), MyDiagram.Name, MyOwner.MyTag));
					}
					if (fromNode.NodeType != NodeTypes.Cloud && !nodesAdded.ContainsKey(nodeData.FromNode.PartID))
					{
						nodesAdded[nodeData.FromNode.PartID] = Tuple.Create<string, BasicNode>(nodeData.FromNode.MemberName, fromNode);
					}
					if (toNode.NodeType   != NodeTypes.Cloud && !nodesAdded.ContainsKey(nodeData.ToNode.PartID)) //end label not already added then add to nodesAdded
					{
						nodesAdded[nodeData.ToNode.PartID] = Tuple.Create<string, BasicNode>(nodeData.ToNode.MemberName, toNode);
					}
				}
			}
			//b. identify and paste links
			foreach (var nodeData in nodeDataList.Where(n => n.Node.NodeType == NodeTypes.Auxiliary || n.Node.NodeType == NodeTypes.AuxDynamic || n.Node.NodeType == NodeTypes.Chart || n.Node.NodeType == NodeTypes.Schedule))
			{
				// Only copied links that end at this node are relevant. Nodes with none are
				// skipped.
				var linkList = linkDataList.Where(l => l.ToPartID == nodeData.Node.PartID);
				if (linkList.Any())
				{
					// The target must already be in nodesAdded from the earlier passes, or the
					// indexer throws KeyNotFoundException.
					var nodeToLinkTo = nodesAdded[nodeData.Node.PartID].Item2;
					foreach (var srcData in nodeData.SourceNodes)
					{
						// Source nodes whose link to this target was not copied get no link.
						var linkToConnect = linkList.FirstOrDefault(l => l.FromPartID == srcData.Node.PartID);
						if (linkToConnect != null)
						{
							// The source was not copied itself, so a positional node for it is
							// created with a reference name from GetReferenceName. That node is
							// added and linked only the first time this source PartID is seen.
							if (!nodeDataList.Any(n => n.Node.PartID == srcData.Node.PartID))
							{
								var oldPartIDNode = (BasicNode)CreateNode(srcData.Node.NodeType, srcData.NodeMemberOwnerTag, srcData.Node.MemberName, 
								                                          GetReferenceName(srcData.DiagramCapsuleTag, srcData.Node.ReferenceName, undoableOpList),
								                                          OffsetCenter(srcData.Node, positionOffsetValue), true, new SizeF(srcData.Node.Width, srcData.Node.Height));
								if (!nodesAdded.ContainsKey(srcData.Node.PartID))
								{
									nodesAdded.Add(srcData.Node.PartID, Tuple.Create(srcData.Node.MemberName, oldPartIDNode));
									Document.Add(oldPartIDNode);
									undoableOpList.Add(new NewNodeOp(TheModelDoc, oldPartIDNode.NodeToStruct(), MyDiagram.Name, MyOwner.MyTag));
									var parameterLink = new DiagramLink           //this link is the newLink for new node that is added in above diagram.
									{
										FromPort = oldPartIDNode.Port,
										ToPort   = nodeToLinkTo.Port,
										LinkType = linkToConnect.LinkType
									};
									Document.Add(parameterLink);
									undoableOpList.Add(new NewLinkOp(TheModelDoc, parameterLink.LinkToStruct(), MyDiagram.Name, MyOwner.MyTag));
								}
							}
							else if (nodesAdded.ContainsKey(srcData.Node.PartID))
							{
								// The source was pasted as well, so the new link starts at its
								// pasted counterpart and keeps the copied link type.
								var previousFromNode = nodesAdded[srcData.Node.PartID].Item2;
								var parameterLink    = new DiagramLink           //this link is the newLink for copied node which has already copied once below.
								{
									FromPort = previousFromNode.Port,
									ToPort   = nodeToLinkTo.Port,
									LinkType = linkToConnect.LinkType
								};
								Document.Add(parameterLink);
								undoableOpList.Add(new NewLinkOp(TheModelDoc, parameterLink.LinkToStruct(), MyDiagram.Name, MyOwner.MyTag));
							}
						}
					}
				}
			}
			//c. initialize the values for the copied variables
			foreach ( var nodeItem in nodesAdded.Where(kv => kv.Key > 0))
			{
				var pasteNode = nodeItem.Value.Item2;
				// The variable is looked up by the copied member name, which in the same capsule
				// finds the item the pasted node refers to.
				var capsVar = MyOwner.GetVariable(nodeItem.Value.Item1);
				if (capsVar != null)
				{
					var modelItemLocator = new ModelItemLocator(MyOwner.MyTag, capsVar.TargetTreeNodeType, pasteNode.MemberName);
					// Units and description are recorded as changes from their values, so that
					// undo leaves them as they were on a variable that was there before.
					if (!string.IsNullOrEmpty(capsVar?.Units))
					{
						var undoableLabelChange = new ChangeModelItemPropertyOp<Variable, string>(TheModelDoc, modelItemLocator, capsVar.Units, capsVar.Units, (v, p) => v.Units = p);
						undoableOpList.Add(undoableLabelChange);
					}
					if (!string.IsNullOrEmpty(capsVar?.Description))
					{
						var undoableDescriptionChange = new ChangeModelItemPropertyOp<Variable, string>(TheModelDoc, modelItemLocator, capsVar.Description, capsVar.Description, (v, p) => v.Description = p);
						undoableOpList.Add(undoableDescriptionChange);
					}
					switch (capsVar.TargetTreeNodeType)
					{
						case ModelTreeNodeType.Auxiliary:
							// Assumes an Auxiliary-type item is an AuxiliaryVariable; any other type
							// makes this cast yield null and the property access throw.
							if ((capsVar as AuxiliaryVariable).IsConstant)
							{
								// Records IsConstant as a change between false and true, so undo
								// and redo toggle it with the rest of the paste.
								var setIsConstant = new ChangeModelItemPropertyOp<AuxiliaryVariable, bool>(TheModelDoc, modelItemLocator, false, true, (v, p) => v.IsConstant = p);
								undoableOpList.Add(setIsConstant);
							}
							break;
						case ModelTreeNodeType.Flow:
							var varNode = capsVar as FlowVariable;
							// Flow nodes reach here only as middle labels from the second pass.
							// The indexer throws KeyNotFoundException if the PartID has no entry.
							var (fromNode, toNode) = middleLabelNodes[pasteNode.PartID];
							// FromStock and ToStock are pointed at the member names of the pasted
							// flow's end nodes.
							var fNodechange = new ChangeModelItemPropertyOp<FlowVariable, string>(TheModelDoc, modelItemLocator, varNode.FromStock, fromNode, (v, p) => v.FromStock = p);
							var tNodeChange = new ChangeModelItemPropertyOp<FlowVariable, string>(TheModelDoc, modelItemLocator, varNode.ToStock, toNode, (v, p) => v.ToStock = p);
							undoableOpList.Add(fNodechange);
							undoableOpList.Add(tNodeChange);
							break;
					}
				}
			}

			//d. identify and paste control nodes for custom controls
			undoableOpList.AddRange(PasteCustomControlNodes(customNodeDataList.ToList(), positionOffsetValue));
			//add all undoable ops for new nodes with respective values, new links, and initializing values created above
			if (undoableOpList.Any()) App.DoUndoableOperation(new CompoundUndoableOp("Paste", undoableOpList));
		}

		/// <summary>
		/// Clones each copied control's definition under a new unique name in this capsule and adds
		/// a node for it at the paste offset. The add-definition and new-node operations are
		/// returned without being run; the caller folds them into its compound operation.
		/// </summary>
		private List<UndoableOperation> PasteCustomControlNodes(List<CustomNodeCopyData> nodeDataList, SizeF offset)
		{
			var undoableOps = new List<UndoableOperation>();
			// The new definitions are not in the model until the returned operations run, so names
			// chosen in this call are also tracked here. Without this, two pasted controls of the
			// same type could get the same name.
			var newControlNames = new HashSet<string>();
			foreach (var nodeData in nodeDataList)
			{
				var nodeType = nodeData.Node.NodeType;
				if (nodeType == NodeTypes.MultiChart)
				{
					// A MultiChart whose master definition is not found is skipped without
					// creating a node or any operations.
					var masterMultiChart = TheModelDoc.ModelObj.GetModelItem(nodeData.NodeMemberOwnerTag, nodeData.Node.NodeType, nodeData.Node.MemberName) as VMultiChart;
					
					if (masterMultiChart != null)
					{
						var newMultiChartDefinitionList = new List<VChartDefinition>();
						foreach (var oldChartData in masterMultiChart.Chartlist)
						{
							// Each sub-chart gets its own new chart definition, so the pasted
							// MultiChart does not share charts with the original.
							var newChartDefName = "MultiChart_Chart".CreateUniqueName(nn => (TheModelDoc.ModelObj.GetModelItem(MyOwner.MyTag, ModelTreeNodeType.Chart, nn) == null) && !newControlNames.Contains(nn));
							newControlNames.Add(newChartDefName);
							var newChartDef = new VChartDefinition(newChartDefName, oldChartData);
							undoableOps.Add(new AddControlDefinitionToCapsuleOp(TheModelDoc, MyOwner.MyTag, newChartDef));
							newMultiChartDefinitionList.Add(newChartDef);
						}

						var newMultiChartDefName = nodeType.ToString().CreateUniqueName(nn => (TheModelDoc.ModelObj.GetModelItem(MyOwner.MyTag, nodeType, nn) == null) && !newControlNames.Contains(nn));
						newControlNames.Add(newMultiChartDefName);
						// The cloned list is replaced by the new sub-chart definitions, and OwnTag
						// moves the definition to this capsule.
						var newMultiChart = CloneControlDef(masterMultiChart, newMultiChartDefName) as VMultiChart;
						newMultiChart.OwnTag    = MyOwner.MyTag;
						newMultiChart.Chartlist = newMultiChartDefinitionList;
						undoableOps.Add(new AddControlDefinitionToCapsuleOp(TheModelDoc, MyOwner.MyTag, newMultiChart));
						var newNode = CreateNode(nodeData.Node.NodeType, MyOwner.MyTag, newMultiChart.Name, "", OffsetCenter(nodeData.Node, offset),
						                         false, new SizeF(nodeData.Node.Width, nodeData.Node.Height), nodeData.Node.CaptionHidden);
						// The copied label text is carried over, and the caption-hidden flag is
						// passed to CreateNode above.
						newNode.LabelText = nodeData.Node.LabelText;
						Document.Add(newNode as GoObject);
						undoableOps.Add( new NewNodeOp(TheModelDoc, newNode.NodeToStruct(), MyDiagram.Name, MyOwner.MyTag));
					}
				}
				else
				{
					// The name is reserved before the master is looked up, so it stays reserved
					// even when no definition is found.
					var newControlDefName = nodeType.ToString().CreateUniqueName(nn => (TheModelDoc.ModelObj.GetModelItem(MyOwner.MyTag, nodeType, nn) == null) && !newControlNames.Contains(nn));
					newControlNames.Add(newControlDefName);
					var masterControlDef  = TheModelDoc.ModelObj.GetModelItem(nodeData.NodeMemberOwnerTag, nodeData.Node.NodeType, nodeData.Node.MemberName);
					if (masterControlDef != null)
					{
						var newControlDef    = CloneControlDef(masterControlDef, newControlDefName);
						undoableOps.Add(new AddControlDefinitionToCapsuleOp(TheModelDoc, MyOwner.MyTag, newControlDef));
						var newNode = CreateNode(nodeData.Node.NodeType, MyOwner.MyTag, newControlDef.Name, "", OffsetCenter(nodeData.Node, offset),
						                         false, new SizeF(nodeData.Node.Width, nodeData.Node.Height), nodeData.Node.CaptionHidden);
						newNode.LabelText = nodeData.Node.LabelText;
						Document.Add(newNode as GoObject);
						undoableOps.Add(new NewNodeOp(TheModelDoc, newNode.NodeToStruct(), MyDiagram.Name, MyOwner.MyTag));
					}
				}
			}
			return undoableOps;
		}

		/// <summary>
		/// Picks the copy constructor that matches the definition's tree type. Textbox maps to
		/// VRichText.
		/// </summary>
		private IModelTreeNode CloneControlDef(IModelTreeNode controlDef, string newName)
		{
			switch (controlDef.TargetTreeNodeType)
			{
				case ModelTreeNodeType.Button:        return new VButton(newName, controlDef as VButton);
				case ModelTreeNodeType.MultiSlider:   return new VMultiSlider(newName, controlDef as VMultiSlider);
				case ModelTreeNodeType.Image:         return new VImage(newName, controlDef as VImage);
				case ModelTreeNodeType.Chart:         return new VChartDefinition(newName, controlDef as VChartDefinition);
				case ModelTreeNodeType.Textbox:       return new VRichText(newName, controlDef as VRichText);
				case ModelTreeNodeType.Slider:        return new VSlider(newName, controlDef as VSlider);
				case ModelTreeNodeType.MultiChart:
					var multiChart = controlDef as VMultiChart;
				// The chart list is a new list holding the same chart definition objects.
				// PasteCustomControlNodes replaces it with freshly cloned charts.
				return new VMultiChart(newName)
				       {
					       LastIndex           = multiChart.LastIndex,
					       OwnTag              = multiChart.OwnTag,
					       AssociatedEntity    = multiChart.AssociatedEntity,
					       Chartlist           = new List<VChartDefinition>(multiChart.Chartlist)
				       };
				default:
					// Any other tree type throws NotImplementedException, which propagates out of
					// the paste before the compound operation is run.
					throw new NotImplementedException($"Control type \"{controlDef.TargetTreeNodeType}\" not yet supported");
			}
		}
		#endregion Methods (Edit Commands)
	}
}
