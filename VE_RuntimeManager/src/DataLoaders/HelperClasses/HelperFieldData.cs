/*
 * Holds one field's key and a map from each time string to its list of value strings, which starts
 * empty.
 */
using System.Collections.Generic;

namespace VE_RuntimeManager.DataLoaders.HelperClasses
{
	public class HelperFieldData
	{
		public HelperFieldKey FieldKey { get; set; }
		public Dictionary<string, List<string>> TimeValuesMap { get; set; }

		public HelperFieldData(HelperFieldKey fieldKey)
		{
			FieldKey = fieldKey;
			TimeValuesMap = new Dictionary<string, List<string>>();
		}
	}
}
