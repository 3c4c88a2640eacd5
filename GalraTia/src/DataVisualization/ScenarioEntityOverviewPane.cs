/*
 * Fills the entity selector tree from the document's run results. It builds a Results folder with
 * one checkable node per scenario, then entity type, attribute and distinct value nodes merged
 * across all scenarios. The inherited AttributesInTree map is rebuilt on each call and records
 * which types, attributes and values already have nodes, so each appears once. Initial check
 * states come from DataVisibilityCriteria, and value nodes are made lockable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraVerticalGrid;
using SynoLio.Naming;
using SynoLio.Results;

namespace GalraTia.DataVisualization
{
	public class ScenarioEntityOverviewPane : EntitySelectorPaneBase
	{

		public ScenarioEntityOverviewPane(IAppCommandTarget app) : base(app)
		{
		}

		protected override IEnumerable<ScenarioResult> Scenarios
		{
			get
			{
				return ModelDocument.ModelRunResults;
			}
		}

		protected override void PopulateNodes()
		{
			// Any of these guards leaves the tree untouched.
			if (ModelDocument == null)
				return;
			if (ModelDocument.ModelRunResults == null)
				return;
			if (!ModelDocument.ModelRunResults.Any())
				return;

			// Reuses an existing Results folder found by its tag's node type; the cast assumes
			// every node's Tag implements IEntitySelectionTreeNodeTag.
			var resultsFolder = mTreeList.FindNode(m => (((IEntitySelectionTreeNodeTag)m.Tag).NodeType == TreeNodeDataType.ResultsFolder));
			if (resultsFolder == null)
			{
				resultsFolder = mTreeList.AppendNode("Results", null);
				resultsFolder.Tag = new ResultsFolderTreeNodeTag();
				resultsFolder.SetValue(EntityTypeColumn, "Results");
			}
			foreach (ScenarioResult sr in ModelDocument.ModelRunResults)
			{
				// Scenario nodes are appended on every call, under whichever folder was found or
				// created.
				var scenarioNode = mTreeList.AppendNode(sr.ScenarioName, resultsFolder,
					ModelDocument.DataVisibilityCriteria.IsScenarioTracked(sr.ScenarioName)
							? CheckState.Checked
							: CheckState.Unchecked);
				scenarioNode.Tag = new ScenarioResultTreeNodeTag(sr);
				scenarioNode.SetValue(EntityTypeColumn, sr.ScenarioName);
			}
			resultsFolder.Expanded = true;


			ScenarioResult[] sr2 = ModelDocument.ModelRunResults.ToArray();
			var visState = ModelDocument.DataVisibilityCriteria;

			AttributesInTree = new Dictionary<string, Dictionary<string, HashSet<string>>>();

			foreach (ScenarioResult t in sr2)
			{
				foreach (PM_EntityTypeData etd in t.ModelData.EntityTypes.Values)
				{
					string entityTypeName = VarNameNormalizer.DenormalizeEntityTypeName(etd.EntityTypeName);
					if (entityTypeName == "model")
						continue; //hide this; it's redundant with entity types immediately beneath Results folder
					if (etd.NumberOfAttributes == 0)
						continue;

					var entityNodeTag = new EntityTypeTreeNodeTag(etd.EntityTypeName);

					TreeListNode entityNode;
					// The dictionary key is the denormalized name while the tag keeps the raw one.
					// The first scenario containing the type creates its top-level node, and later
					// ones find it by tag equality.
					if (!AttributesInTree.TryGetValue(entityTypeName, out AttributeValuesInTree))
					{
						AttributeValuesInTree = new Dictionary<string, HashSet<string>>();
						AttributesInTree.Add(entityTypeName, AttributeValuesInTree);

						entityNode = mTreeList.AppendNode(entityTypeName, null);
						entityNode.Tag = entityNodeTag;
						entityNode.SetValue(EntityTypeColumn, entityTypeName);
					}
					else
					{
						entityNode =
							mTreeList.FindNode(m => entityNodeTag.Equals(m.Tag));
					}

					for (int j = 0; j < etd.NumberOfAttributes; j++)
					{
						HashSet<string> distinctValues;
						string attName = etd.AttributeNames[j];
						//Create Node
						var attTag = new AttributeTreeNodeTag(etd.EntityTypeName, attName);
						// Looked up before the dictionary check because the else branch needs the
						// node an earlier scenario created.
						TreeListNode attributeNode = mTreeList.FindNode(m => attTag.Equals(m.Tag));

						// Create Evaluation Criteria
						if (!AttributeValuesInTree.TryGetValue(etd.AttributeNames[j], out distinctValues))
						{
							// Haven't seen this attribute for this Entity Type
							distinctValues = new HashSet<string>();
							AttributeValuesInTree.Add(etd.AttributeNames[j], distinctValues);

							attributeNode = mTreeList.AppendNode(attName, entityNode);
							attributeNode.Tag = attTag;
							attributeNode.SetValue(EntityTypeColumn, attName);
						}
						else
						{
							attributeNode.Tag = attTag;
						}
						// Example: one scenario lists color values red and blue, a later one blue
						// and green; red, blue and green each get exactly one node under color.
						foreach (string v in etd.AttributeDistinctValues[j])
						{
							if (distinctValues.Add(v)) //this is a new unique value (within the current scenario and all others so far)
							{
								var newTag = new AttributeValueTreeNodeTag(etd.EntityTypeName, attName, v);
								// Without visibility criteria every value starts checked.
								bool visCheck = (visState == null) || (visState.AreDataTracked(etd.EntityTypeName, attName, v));
								// The node is cast to LockableListTreeNode next, which requires
								// mTreeList to create that node type.
								var newNode = mTreeList.AppendNode(v, attributeNode);
								newNode.Tag = newTag;
								((LockableListTreeNode)newNode).IsLockable = true;
								newNode.SetValue(EntityTypeColumn, v);
								mTreeList.SetNodeCheckState(newNode, visCheck
										? CheckState.Checked
										: CheckState.Unchecked);
							}
						}
						// An attribute with no value nodes takes its own check state, queried with
						// an empty value, and pushes it to children.
						if (!(attributeNode.HasChildren))
						{
							//no further nodes - this is as far down it goes
							bool visCheck = (visState == null) || (visState.AreDataTracked(etd.EntityTypeName, attName, String.Empty));
							mTreeList.SetNodeCheckState(attributeNode, visCheck
									? CheckState.Checked
									: CheckState.Unchecked, checkChildren: true);
						}
					}
					// Same for the entity type node, queried with empty attribute and value.
					if (!(entityNode.HasChildren))
					{
						//no further nodes - this is as far down it goes
						bool visCheck = (visState == null) || (visState.AreDataTracked(etd.EntityTypeName, String.Empty, String.Empty));
						mTreeList.SetNodeCheckState(entityNode, visCheck
								? CheckState.Checked
								: CheckState.Unchecked, checkChildren: true);
					}
				}
			}
		}
	}
}
