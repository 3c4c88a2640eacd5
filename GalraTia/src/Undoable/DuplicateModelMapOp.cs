/*
 * Copies a named model map under a generated unique name, and deletes the copy on undo. The name
 * is computed on the first DoOp only and reused on redo, so undo and redo address the same map.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using VenUtils;
using GalraTia.ModelChangeDescriptors;
using GarveRo;

namespace GalraTia.Undoable
{
	public class DuplicateModelMapOp : UndoableOperation
	{
		private readonly string _origName;
		private string _dupeName;

		#region Constructors

		public DuplicateModelMapOp(ModelDocument modelDoc, string name) : base(modelDoc)
		{
			_origName = name;
		}

		#endregion

		public override string Description { get { return "Duplicate " + _origName; } }

		private string MakeDupeName()
		{
			// Splits the name into a prefix ending in a non-digit and its trailing digits. "Map3"
			// gives "Map" and "3", so no separator is used. "Map" gives "Map" and "", so a space
			// separates the suffix.
			Match m = Regex.Match(_origName, @"(.*\D)?(\d*$)");
			string trimmedName = m.Groups.Count > 1 ? m.Groups[1].Value : "";
			string digits = m.Groups.Count > 2 ? m.Groups[2].Value : "";
			string delimiter = digits == "" ? " " : "";
			// The highest existing numeric suffix among map names with this prefix (2 when none is
			// found) is passed as the next suffix. A candidate is accepted only when no map
			// already has that name.
			int higestSuffix = StringUtils.GetHighestNumericSuffix(ModelDoc.ModelObj.ModelMaps.Select(mm=>mm.Name), trimmedName) ?? 2;
			return StringUtils.CreateUniqueName(trimmedName, name => ModelDoc.ModelObj.ModelMapByName(name) == null,
				nextSuffix: higestSuffix, suffixSeparator: delimiter);
		}


		protected override IEnumerable<IModelChangeDescriptor> DoOp()
		{
			if (_dupeName == null)
				_dupeName = MakeDupeName();
			ModelDoc.ModelObj.AddModelMap(new ModelMap(_dupeName, ModelDoc.ModelObj.ModelMapByName(_origName)));

			return new[] {ModelChangeDescriptor.UNKNOWN};
		}


		protected override IEnumerable<IModelChangeDescriptor> UndoOp()
		{
			var dupeMap = ModelDoc.ModelObj.ModelMapByName(_dupeName);
			ModelDoc.ModelObj.DeleteModelMap(dupeMap);
			return new[] {ModelChangeDescriptor.UNKNOWN};
		}
	}
}
