/*
 * Resolves a user-entered entity type name against the model. When it names a data entity type,
 * the class records that type's key attribute names, non-key attribute names and data variable
 * names. It then groups the data variables by input name, which is the variable name with a
 * trailing interpolation-type suffix removed. If the type is missing or not a data entity, every
 * property and the map stay null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SynoLio.Naming;
using SynoLio.Variables;
using GarveRo;

namespace VE_RuntimeManager.DataLoaders.HelperClasses
{
	public class HelperDataEntityType
	{
		#region Public properties

		public EntityType EntityType { get; set; }
		public string EntityTypeName { get; set; }
		public List<string> KeyAttributes { get; set; }
		public List<string> Attributes { get; set; }
		public List<string> DataVariables { get; set; }

		#endregion

		#region Public fields

		public Dictionary<string, List<string>> InputNameDataVariableNamesMap;

		#endregion

		public HelperDataEntityType(Model model, string entityTypeName)
		{
			// Normalizing before the lookup means EntityTypeName holds the normalized form, not
			// the text the user entered.
			var normalizedEntityTypeName = VarNameNormalizer.FromUserInputForm(entityTypeName, false);

			var type = model.EntityTypeByName(normalizedEntityTypeName);
			if (type != null && type.IsDataEntity)
			{
				EntityType = type;
				EntityTypeName = normalizedEntityTypeName;
				KeyAttributes = type.AllAttributes.Where(attribute => attribute.IsKey).Select(attribute => attribute.Name).ToList();
				Attributes = type.AllAttributes.Where(attribute => !attribute.IsKey).Select(attribute => attribute.Name).ToList();
				DataVariables = type.AllVariables.Where(variable => variable.IsDataVariable).Select(variable => variable.Name).ToList();
				FindInputNames();
			}
		}

		/// <summary>
		/// Only the first matching suffix is stripped, because of the break. A name that consists
		/// only of a suffix becomes empty and is skipped. Variables that share a base name collect
		/// into one list; for instance, "Flow" plus two different interpolation-type suffixes both
		/// map under "Flow".
		/// </summary>
		private void FindInputNames()
		{
			InputNameDataVariableNamesMap = new Dictionary<string, List<string>>();
			foreach (var dataVariableName in DataVariables)
			{
				var inputName = dataVariableName.Trim();
				foreach (var interpolationType in Enum.GetValues(typeof(DataInterpolationType)))
				{
					if (inputName.EndsWith(interpolationType.ToString()))
					{
						inputName = inputName.Substring(0, inputName.Length - interpolationType.ToString().Length).TrimEnd();
						break;
					}
				}
				if (!string.IsNullOrWhiteSpace(inputName))
				{	
					if (!InputNameDataVariableNamesMap.ContainsKey(inputName))
					{
						var dataVariableNames = new List<string>();
						dataVariableNames.Add(dataVariableName);
						InputNameDataVariableNamesMap.Add(inputName, dataVariableNames);
					}
					else
						InputNameDataVariableNamesMap[inputName].Add(dataVariableName);
				}
			}
		}
	}
}
