/*
 * Builds a lookup from each DataFieldType member's integer value to its name. If two members share
 * a value, ToDictionary throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace VE_RuntimeManager.DataLoaders
{
	public static class DataFieldTypeExtensions
	{
		public static Dictionary<int, string> GetEnumDictionary()
		{
			return Enum.GetValues(typeof (DataFieldType)).Cast<DataFieldType>().ToDictionary(x => (int) x, x => x.ToString());
		}
	}
}
