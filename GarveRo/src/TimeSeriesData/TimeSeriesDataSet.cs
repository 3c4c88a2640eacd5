/*
 * Holds the model's time-series data sets, each of which is a named list of data set files.
 * DefaultTimeSeriesDataSet has a fixed name and the ID "0", and lists a single default file.
 * TimeSeriesDataSet gets a new GUID whenever it is built through its named constructor.
 * GlobalTimeSeriesDataSet is a TimeSeriesDataSet that reports itself as global and uses the
 * model's global name.
 */
using System;
using System.Collections.Generic;
using SynoLio;
using SynoLio.Utils;
using System.Linq;
using GarveRo.DataSetFiles;

namespace GarveRo.TimeSeriesData
{
	public class DefaultTimeSeriesDataSet : IModelDataSet
	{
		public string Name => Model.DEFAULT_DATA_SET_NAME;
		public string UniqueID => "0";

		public bool IsActive { get; set; }

		/// <summary>
		/// The clone is a fresh instance, so IsActive is not carried over.
		/// </summary>
		public object Clone() { return new DefaultTimeSeriesDataSet(); }

		/// <summary>
		/// Files builds a new list on every read, so anything added to the returned list is lost.
		/// </summary>
		public UniqueItemsList<IModelDataSetFile> Files => new UniqueItemsList<IModelDataSetFile>() {new DefaultDataSetFile() };

		public bool IsGlobalDataSet => false;

		public bool IsDefaultDataSet => true;
	}

	/// <summary>
	/// This data set is where we populate "included" timeseries data.
	/// </summary>
	public class GlobalTimeSeriesDataSet : TimeSeriesDataSet
	{
		public override bool IsActive { get; set; }

		public override bool IsGlobalDataSet => true;

		public GlobalTimeSeriesDataSet() : base(Model.GLOBAL_DATA_SET_NAME) { }
	}

	public class TimeSeriesDataSet : IModelDataSet
	{
		public string UniqueID { get; set; }
		public string Name { get; set; }

		public virtual bool IsGlobalDataSet  => false;
		public virtual bool IsDefaultDataSet => false;
		
		public UniqueItemsList<IModelDataSetFile> Files { get; internal set; }

		public virtual bool IsActive { get; set; }


		/// <summary>
		/// This constructor leaves UniqueID, Name and Files null.
		/// </summary>
		public TimeSeriesDataSet() { }

		internal TimeSeriesDataSet(string dataSetName)
		{
			this.UniqueID = Guid.NewGuid().ToString();
			Files = new UniqueItemsList<IModelDataSetFile>();
			this.Name = dataSetName;
		}

		/// <summary>
		/// will build a new data set name automatically
		/// </summary>
		public static string NewDataSetName(Model model)
		{
			string name;
			int numSetsCreated = 1;

			// Example: if "Time Series Data Set 1" and "Time Series Data Set 2" already exist, the
			// loop tries 1, then 2, and returns "Time Series Data Set 3".
			do name = "Time Series Data Set " + numSetsCreated++;
			while (model.TimeSeriesDataSets.Any(t => t.Name.Equals(name)));

			return name;
		}


		public static TimeSeriesDataSet MakeEmpty(Model model)
		{
			return new TimeSeriesDataSet(NewDataSetName(model));
		}

		public object Clone()
		{
			// The clone gets a new GUID and a deep copy of each file; every file must implement
			// ICloneable, or the cast throws InvalidCastException. IsActive is not copied.
			TimeSeriesDataSet clone = new TimeSeriesDataSet(Name);
			foreach (IModelDataSetFile extData in Files) clone.Files.Add(((ICloneable)extData).Clone() as IModelDataSetFile);
			return clone;
		}

		public object ShalowClone(string newName = null)
		{
			// Unlike Clone, this shares the same file objects with the original, but it still gets
			// a new GUID.
			TimeSeriesDataSet clone = new TimeSeriesDataSet(string.IsNullOrEmpty(newName) ? this.Name : newName);
			clone.Files.AddRange(Files);
			return clone;
		}
	}
}
