namespace GarveRo.ModelMaps
{
	/// <summary>
	/// The Diagram Node Filter Type determines how diagram nodes are excluded from the diagram.
	/// A single diagram node will be displayed for any single diagram node that is excluded by a filter.
	/// ExcludeSoloNodes excludes diagram nodes for Constants, ChildedAuxiliaries and root level element diagrams without any children.
	/// SingleEntityTypeLinks only displays a link once per (parent -> child) type of connection, including soloNode filter
	/// IncludeSpecificItems will only show diagram nodes matching the filter list
	/// ExcludeSpecificItems will only show diagram nodes not matching those in the filter list
	/// </summary>
	public enum ModelMapNodeFilterType
	{
		/// <summary>
		/// SingleEntityTypeLinks also applies the solo node filter.
		/// </summary>
		ExcludeSoloNodes,
		SingleEntityTypeLinks,
		/// <summary>
		/// Include and Exclude specific items are opposite uses of the same filter list.
		/// </summary>
		IncludeSpecificItems,
		ExcludeSpecificItems
	}
}
