/*
 * Abstract inspector control for one capsule: a header with the capsule's name, an optional
 * subscript and an icon, above a tab control with one list pane per member kind. The constructor
 * points each list pane at the model document, the capsule and the command target, removes tabs
 * the capsule cannot have, and then calls Repopulate. Repopulate is the one refresh path, used
 * both at construction and for model change notifications. It refreshes the labels, the panes
 * whose tabs the capsule allows, the components tab's presence, the subclass's properties pane and
 * the host window's caption. Subclasses supply the palette title and properties pane, and may
 * override the label texts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using SynoLio;
using GarveRo;
using GalraTia.ItemEditor;

namespace GalraTia.Inspector
{
	public abstract partial class CapsuleInspectorPane : UserControl, IModelItemEditor, IUpdatableFromModel
	{
		/// <summary>
		/// These strings must equal the Name each TabPage gets in InitializeComponent, because
		/// TabPages[string] looks pages up by that key.
		/// </summary>
		public static readonly string ACTIONS_TAB = "actionsTabPage";
		public static readonly string ATTRIBUTES_TAB = "attributesTabPage";
		public static readonly string COLLECTIONS_TAB = "collectionsTabPage";
		public static readonly string COMPONENTS_TAB = "componentsTabPage";
		public static readonly string DIAGRAMS_TAB = "diagramsTabPage";
		public static readonly string PROPERTIES_TAB = "propertiesTabPage";
		public static readonly string REFERENCES_TAB = "referencesTabPage";
		public static readonly string VARIABLES_TAB = "variablesTabPage";

		/// <summary>
		/// Keys into headerIconImages, matching the names the designer gives its images.
		/// </summary>
		protected static readonly string ENTITYTYPE_ICONNAME = "EntityType";
		protected static readonly string DATAENTITYTYPE_ICONNAME = "DataEntityType";
		protected static readonly string COLLECTION_ICONNAME = "Collection";
		protected static readonly string ACTION_ICONNAME = "Action";
		protected static readonly string COMPONENT_ICONNAME = "Component";
		protected static readonly string MACRO_ICONNAME = "Macro";

		private IAppCommandTarget _app;
		private ModelDocument _modelDoc;
		private IWinStyleProxy _winProxy;

		protected abstract string PaletteTitle { get; }
		protected abstract IModelItemEditor PropertiesPane { get; }

		public Capsule TargetCapsule { get; private set; }

		public CapsuleInspectorPane(ModelDocument modelDoc, Capsule capsule, IAppCommandTarget app)
		{
			InitializeComponent();

			TargetCapsule = capsule;
			_app = app;
			_modelDoc = modelDoc;

			nameLabel.Text = capsule.Name;
			subscriptLabel.Text = "";

			attributeListPane.ModelDoc = modelDoc;
			attributeListPane.TargetCapsule = TargetCapsule;
			attributeListPane.App = _app;

			variableListPane.ModelDoc = modelDoc;
			variableListPane.TargetCapsule = TargetCapsule;
			variableListPane.App = _app;

			diagramListPane.ModelDoc = modelDoc;
			diagramListPane.TargetCapsule = TargetCapsule;
			diagramListPane.App = _app;

			if (!capsule.CanHaveCollections)
			{
				RemoveTab(COLLECTIONS_TAB);
			}
			collectionListPane.ModelDoc = modelDoc;
			collectionListPane.TargetCapsule = TargetCapsule;
			collectionListPane.App = _app;

			if (!capsule.CanHaveTriggers && !capsule.CanHaveActions)
			{
				RemoveTab(ACTIONS_TAB);
			}
			actionListPane.ModelDoc = modelDoc;
			actionListPane.TargetCapsule = TargetCapsule;
			actionListPane.App = _app;

			if (!capsule.CanHaveReferences)
			{
				RemoveTab(REFERENCES_TAB);
			}
			referenceListPane.ModelDoc = modelDoc;
			referenceListPane.TargetCapsule = TargetCapsule;
			referenceListPane.App = _app;

			// The components tab is not removed here; Repopulate adds or removes it through
			// SetComponentsTabPresence.
			if (capsule.CanIncludeComponents)
			{
				componentInclusionListPane.ModelDoc = modelDoc;
				componentInclusionListPane.TargetCapsule = TargetCapsule;
				componentInclusionListPane.App = _app;
			}

			Repopulate();
		}

		public IWinStyleProxy WinProxy
		{
			private get { return _winProxy; }
			// The proxy can be assigned only while it is still null; assigning again after a
			// non-null value throws. Each accepted assignment pushes the caption and tab text at
			// once.
			set { if (_winProxy != null) { throw new InvalidOperationException("Already set!"); } _winProxy = value; UpdateWindowDressing(); }
		}

		private void UpdateWindowDressing()
		{
			if (WinProxy != null)
			{
				WinProxy.SetCaption(PaletteTitle);
				WinProxy.SetTabText(TargetCapsule.Name);
			}
		}
		
		protected void RemoveTab(string tabName)
		{
			// The key indexer returns null for a page already removed, so removing the same tab
			// twice does nothing.
			var page = itemsTabControl.TabPages[tabName];
			if (page != null)
			{
				itemsTabControl.TabPages.Remove(page);
			}
		}

		public void SwitchToTab(string tabName)
		{
			var page = itemsTabControl.TabPages[tabName];
			if (page != null)
			{
				itemsTabControl.SelectedTab = page;
			}
		}

		public void SwitchToTabForType(ModelTreeNodeType type)
		{
			// Variable types are tested before the switch so every variable kind maps to one tab;
			// types not listed leave the selection unchanged, as does a tab that was removed.
			if(type.IsAVariableType())
			{
				SwitchToTab(VARIABLES_TAB);
				return;
			}
			switch (type)
			{
				case ModelTreeNodeType.ATTRIBUTE:
				{
					SwitchToTab(ATTRIBUTES_TAB);
					break;
				}
				case ModelTreeNodeType.REFERENCE:
				{
					SwitchToTab(REFERENCES_TAB);
					break;
				}
				case ModelTreeNodeType.ACTION:
				case ModelTreeNodeType.TRIGGER:
				{
					SwitchToTab(ACTIONS_TAB);
					break;
				}
				case ModelTreeNodeType.COLLECTION:
				{
					SwitchToTab(COLLECTIONS_TAB);
					break;
				}
				case ModelTreeNodeType.DIAGRAM:
				{
					SwitchToTab(DIAGRAMS_TAB);
					break;
				}
			}
		}

		protected void SetComponentsTabPresence(bool shouldExist)
		{
			bool tabExists = itemsTabControl.TabPages[COMPONENTS_TAB] != null;
			
			if(shouldExist == tabExists) { return; }

			if(shouldExist)
			{
				// Inserts before whatever tab is currently last, which in the designer order is
				// the properties tab. For example, with seven pages and properties last, insertAt
				// is 6 and components lands just before properties.
				int insertAt = itemsTabControl.TabPages.Count - 1;
				itemsTabControl.TabPages.Insert(insertAt, componentsTabPage);
			}
			else
			{
				RemoveTab(COMPONENTS_TAB);
			}
		}

		protected virtual string GetNameLabelText()
		{
			return TargetCapsule.Name;
		}

		protected virtual string GetSubscriptLabelText()
		{
			return "";
		}

		public void UpdateForModelChanges(IEnumerable<ModelChangeDescriptors.IModelChangeDescriptor> changes)
		{
			Repopulate();
		}

		public void Repopulate()
		{
			nameLabel.Text = GetNameLabelText();
			subscriptLabel.Text = GetSubscriptLabelText();
			// The subscript row is hidden whenever the subclass returns null or an empty string.
			subscriptLabel.Visible = !string.IsNullOrEmpty(subscriptLabel.Text);
			attributeListPane.Repopulate();
			diagramListPane.Repopulate();
			variableListPane.Repopulate();
			if (TargetCapsule.CanHaveTriggers || TargetCapsule.CanHaveActions)
			{
				actionListPane.Repopulate();
			}
			if (TargetCapsule.CanHaveReferences)
			{
				referenceListPane.Repopulate();
			}
			if (TargetCapsule.CanHaveCollections)
			{
				collectionListPane.Repopulate();
			}
			// The components tab shows only when the capsule can include components and the model
			// holds at least one component.
			SetComponentsTabPresence(TargetCapsule.CanIncludeComponents && _modelDoc.ModelObj.Components.Any());
			if (TargetCapsule.CanIncludeComponents)
			{
				componentInclusionListPane.Repopulate();
			}
			// A subclass may return null when it has no properties pane.
			PropertiesPane?.Repopulate();
            UpdateWindowDressing();
		}

		public bool IsEditorFor(IModelTreeNode item)
		{
			return item == TargetCapsule;
		}
		
		public bool TargetExistsInModel()
		{
			// False when the tag no longer resolves to this same capsule instance, for example
			// after the capsule was removed or replaced.
			return _modelDoc.ModelObj.CapsuleByTag(TargetCapsule.MyTag) == TargetCapsule;
		}

		public void CommitChanges()
		{
			// Only the properties pane is asked to commit; nothing happens when it is null.
			PropertiesPane?.CommitChanges();
		}
	}
}
