/*
 * A diagram link joining a port on one node to a port on another. Being a struct, it is copied on
 * assignment, so setting properties on a copy leaves the original unchanged.
 */
namespace GarveRo
{
	public struct Link : IDiagramItem
	{
		#region IDiagramItem implementation
		public int PartID { get; set; }
		#endregion

		public LinkTypes LinkType { get; set; }
		public int FromNode { get; set; }
		public int FromPort { get; set; }
		public int ToNode { get; set; }
		public int ToPort { get; set; }
		public string Points { get; set; }
		public int LabelNodeID { get; set; }
		public int PointCount { get; set; }
		public bool ManualStroke { get; set; }
	}
}
