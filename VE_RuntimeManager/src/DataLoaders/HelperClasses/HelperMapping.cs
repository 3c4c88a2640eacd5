/*
 * Ties a source entity type and its source fields to a target data entity type.
 */
namespace VE_RuntimeManager.DataLoaders.HelperClasses
{
	public class HelperMapping
	{
		public HelperSourceType SourceEntityType { get; set; }
		public HelperDataEntityType DataEntityType { get; set; }

		public HelperSourceFields SourceFields { get; set; }
	}
}
