/*
 * Wraps a model-input data entity with two keyed field collections, one for variables and one for
 * attributes, each mapping a field key to its field data. The constructor creates both collections
 * empty; Mapping stays null until assigned.
 */
using System.Collections.Generic;

namespace VE_RuntimeManager.DataLoaders.HelperClasses
{
	public class HelperDataEntity
	{
		public SynoLio.ModelInput.DataEntity Entity { get; set; }
		public HelperDataEntityFields Variables { get; set; }
		public HelperDataEntityFields Attributes { get; set; }
		public HelperMapping Mapping { get; set; }

		public HelperDataEntity(SynoLio.ModelInput.DataEntity dataEntity)
		{
			Entity = dataEntity;
			Variables = new HelperDataEntityFields();
			Attributes = new HelperDataEntityFields();
		}
	}

	public class HelperDataEntityFields
	{
		public Dictionary<HelperFieldKey, HelperFieldData> DataEntityFields { get; set; }

		public HelperDataEntityFields()
		{
			DataEntityFields = new Dictionary<HelperFieldKey, HelperFieldData>();
		}
	}
}
