/*
 * Maps enum members to display labels set by a DataAggregationTypeFields attribute, and back.
 * GetEnumDictionary builds an int-to-label table for DataAggregationType, and
 * GetValueFromAggregationTypeLabel turns a label back into a member of any enum, using the
 * member's name where it has no attribute.
 */
using System;
using System.Collections.Generic;
using DevExpress.Spreadsheet;
using DevExpress.XtraSpreadsheet;
using SynoLio.Utils;

namespace VE_RuntimeManager.DataLoaders
{
	public class DataAggregationTypeFields : EnumFieldAttribute
	{
		public string AggregationTypeLabel { get; set; }
	}

	public static class DataAggregationTypeExtensions
	{
		public static Dictionary<int, string> GetEnumDictionary()
		{
			var dataAggregationTypeType = typeof (DataAggregationType);
			var result = new Dictionary<int, string>();
			foreach (var enumValue in Enum.GetValues(typeof (DataAggregationType)))
			{
				var fieldInfo = dataAggregationTypeType.GetMember(enumValue.ToString());
				// Every DataAggregationType member needs this attribute, because attributes[0] is
				// read without a check.
				var attributes = fieldInfo[0].GetCustomAttributes(typeof (DataAggregationTypeFields), false);
				var aggregationTypeFields = (DataAggregationTypeFields) attributes[0];
				var label = aggregationTypeFields.AggregationTypeLabel;
				result.Add((int) enumValue, label);
			}
			return result;
		}

		public static T GetValueFromAggregationTypeLabel<T>(this string aggregationTypeLabel)
		{
			var type = typeof (T);
			if (!type.IsEnum)
				throw new InvalidOperationException();

			foreach (var field in type.GetFields())
			{
				var attribute = Attribute.GetCustomAttribute(field, typeof (DataAggregationTypeFields)) as DataAggregationTypeFields;
				if (attribute != null)
				{
					// Labels and names are compared case-sensitively, and the first matching field
					// in declaration order wins.
					if (attribute.AggregationTypeLabel == aggregationTypeLabel)
						return (T) field.GetValue(null);
				}
				else
				{
					if (field.Name == aggregationTypeLabel)
						return (T)field.GetValue(null);
				}
			}

			throw new ArgumentException("Not found.", "aggregationTypeLabel");
		}
	}
}
