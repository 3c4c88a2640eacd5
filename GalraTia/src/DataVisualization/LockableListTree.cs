/*
 * Extends the DevExpress tree list so nodes can be locked. Each node's state image index encodes
 * its lock state, and clicking the state image toggles it. Unchecking a subtree skips every locked
 * node and everything below it.
 */
using System.Diagnostics;
using System.Linq;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;

namespace GalraTia.DataVisualization
{
	public class LockableListTree : TreeList
	{
		/// <summary>
		/// The three state image indexes double as lock state: -1 cannot lock, 0 unlocked, 1
		/// locked.
		/// </summary>
		public const int NoLockImageStateindex = -1;
		public const int UnLockedImageStateindex = 0;
		public const int LockedImageStateindex = 1;

		public LockableListTree()
		{
		}
		protected override void InitLayout()
		{
			base.InitLayout();
			StateImageClick += LockingTreeList_StateImageClick;
		}

		protected override TreeListNode CreateNode(int nodeID, TreeListNodes owner, object tag)
		{
			// Ignores tag and always builds the lockable type, so casting this tree's nodes to
			// LockableListTreeNode succeeds.
			return new LockableListTreeNode(nodeID, owner);
		}

		void LockingTreeList_StateImageClick(object sender, NodeClickEventArgs e)
		{
			LockableListTreeNode lockingNode = e.Node as LockableListTreeNode;
			if (lockingNode == null || !lockingNode.IsLockable)
				return;

			// A lockable node flips between 0 and 1; nodes at -1 returned above.
			lockingNode.StateImageIndex = lockingNode.IsLocked
					? LockableListTree.UnLockedImageStateindex
					: LockableListTree.LockedImageStateindex;
		}
	}

	internal class LockableListTreeNode : TreeListNode
	{
		public LockableListTreeNode(int id, TreeListNodes owner) : base(id, owner)
		{
		}

		public bool IsLockable
		{
			get { return StateImageIndex != LockableListTree.NoLockImageStateindex; }
			set { StateImageIndex = value ? LockableListTree.UnLockedImageStateindex : LockableListTree.NoLockImageStateindex; }
		}

		public bool IsLocked
		{
			get { return StateImageIndex == LockableListTree.LockedImageStateindex; }
		}

		public void UncheckAllUnlocked()
		{
			// A locked node keeps its check state and shields its subtree, because the recursion
			// below is never reached.
			if (IsLocked)
				return;
			Checked = false;

			foreach (LockableListTreeNode node in Nodes.OfType<LockableListTreeNode>())
			{
				node.UncheckAllUnlocked();
			}
		}

		public override string ToString()
		{
			Debug.Assert(Tag is IEntitySelectionTreeNodeTag);
			var thisNodeTag = (Tag as IEntitySelectionTreeNodeTag);
			return $"{GetType().Name} : {thisNodeTag.NodeType} \"{GetDisplayText(0)}\"";
		}
	}
}
