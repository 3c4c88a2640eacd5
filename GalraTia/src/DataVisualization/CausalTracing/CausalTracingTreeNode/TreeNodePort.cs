/*
 * Tree-node port for the causal-tracing diagram that pushes outgoing link starts 10 units outward
 * when FromSpot matches the owning TreeNode's PortPosition, else uses the default point.
 */
namespace GalraTia.DataVisualization.CausalTracing.CausalTracingTreeNode
{
	public class TreeNodePort : Northwoods.Go.GoPort, ITreeNodePort
	{
		// parent == null => ignore other fields and just do normal thing
		public override System.Drawing.PointF GetFromLinkPoint(Northwoods.Go.IGoLink link)
		{
			System.Drawing.PointF point;
			// Null when ParentNode is null, which makes the comparison below false.
			System.Nullable<int> propType = (System.Nullable<int>)(((TreeNode)ParentNode)?.PortPosition);

			if (ParentNode != null && FromSpot == propType)
			{
				Northwoods.Go.GoObject realRefPortObject = PortObject;
				// Uses this port instead when PortObject is missing, or has no layer and shares no
				// parent with this port.
				if (realRefPortObject == null || (realRefPortObject.Layer == null && FindCommonParent((Northwoods.Go.GoObject)this, realRefPortObject) == null))
					realRefPortObject = this;
				point = realRefPortObject.GetSpotLocation(FromSpot);
				
				// Other matching spots discard the computed point and take the base result.
				if (propType == Northwoods.Go.GoObject.MiddleRight)
					point.X += 10;
				else if (propType == Northwoods.Go.GoObject.MiddleLeft)
					point.X += -10;
				else
					point = base.GetFromLinkPoint(link);
			}

			else
				point = base.GetFromLinkPoint(link);
			
			return point;
		}

		public override float GetLinkDir(int spot)
		{
			System.Nullable<int> parentNodePortPos = (System.Nullable<int>)(((TreeNode)ParentNode)?.PortPosition);
			if (spot == parentNodePortPos)
				return base.GetLinkDir((int)parentNodePortPos);

			return base.GetLinkDir(spot);
		}
	}
}
