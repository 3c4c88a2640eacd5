/*
 * Represents a button as a leaf model-tree node that carries an action string, a navigation target
 * (capsule tag and diagram name) and its colours. It has no children: the child lookups return
 * null or an empty sequence. Root is taken from Parent, so it needs Parent set. The copy
 * constructor copies the action, navigation and colours, but not Parent or ErrorStatus.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using SynoLio;

namespace GarveRo
{
	public class VButton : IModelTreeNode
	{
		#region Constants
		/// <summary>
		/// Named values for Action. The property itself accepts any string.
		/// </summary>
		public const string ACT_NAVIGATE = "Navigate";
		public const string ACT_RUN_MODEL = "Run Model";
		public const string ACT_EDIT_RUN_CONTROL = "Edit Run Control";
		#endregion

		#region Public properties
		public string Action { get; set; }
		public CapsuleTag NaviCapsuleTag { get; set; }
		public string NaviDiagName { get; set; }

		#region Interface Properties
		public Color BackClr { get; set; }
		public Color ForeClr { get; set; }
		public IModelTreeNode Parent { get; set; }
		public string RuntimeName { get; private set; }
		public VErrorStatus ErrorStatus { get; set; }
		public string Name { get; set; }
		#endregion
		#endregion

		#region Constructors
		/// <summary>
		/// Defaults to the active-caption background with white text and an empty action and
		/// diagram name. NaviCapsuleTag is left unset.
		/// </summary>
		public VButton(string bName)
		{
			Name = bName;
			BackClr = Color.FromKnownColor(KnownColor.ActiveCaption);
			ForeClr = Color.White;
			Action = "";
			NaviDiagName = "";

			return;
		}
		/// <summary>
		/// Copies the fields from sourceDef but takes a new name; a null sourceDef throws.
		/// </summary>
		public VButton(String name, VButton sourceDef)
		{
			Name = name;
			Action = sourceDef.Action;
			NaviCapsuleTag = sourceDef.NaviCapsuleTag;
			NaviDiagName = sourceDef.NaviDiagName;
			BackClr = sourceDef.BackClr;
			ForeClr = sourceDef.ForeClr;
			return;
		}
        #endregion
        #region Interface Methods
        /// <summary>
        /// Throws if Parent is null, since the call is forwarded to the parent.
        /// </summary>
        public IModelTreeNode Root { get { return this.Parent.Root; } }
		public IEnumerable<IModelTreeNode> Children { get { return Enumerable.Empty<IModelTreeNode>(); } }
		public IModelTreeNode GetChildNodeByName(string name, NodeUsageType usedIn)
		{
			// definitely not!
			return null;
		}

        public IEnumerable<IModelTreeNode> GetChildNodesByName(string name, NodeUsageType nodeUsage)
        {
            return Enumerable.Empty<IModelTreeNode>();
        }

        #endregion
        public ModelTreeNodeType TargetTreeNodeType => ModelTreeNodeType.ModelButton;

        public IModelTreeNode SecondaryTreeNode => null;

        public string Lineage => this.MyLineage();

        public bool IsBuiltIn => false;
    }
}
