using System;
using System.Collections;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Xml.Serialization;
using MathNet.Numerics;

using SynoLio.Naming;
using SynoLio.Variables;

namespace VE_RuntimeManager.ModelInput {
	// simple class for serialization of data sets to new data files for use in data embedding
	public class EntityInputData : SynoLio.IEntityInputData {
		/// <summary>
		/// Null when the record has no relative time.
		/// </summary>
		public double? Time { get; set; }
		public DateTime? CalendarTime { get; set; }

		public String Name { get; set; }

		/// <summary>
		/// Field values keyed by integer position.
		/// </summary>
		public Dictionary<int, String> Fields { get; set; }

		public String TypeName { get; set; }
		public UInt32 UId { get; set; }

		public EntityInputData() {
			Fields = new Dictionary<int, String>();
		}
	}
}

namespace SynoLio {
	public class BuiltInVariableNames {
		public const string BI_COUNT_NAME = "Count";
		public const string BI_TIME_NAME = "Time";
		public const string BI_TIMESTEP_NAME = "Time Step";
		public const string BI_INITIALTIME_NAME = "Initial Time";
		public const string BI_FINALTIME_NAME = "Final Time";
		public const string BI_NOISESEED_NAME = "Noise Seed";
	}
	/// <summary>
	/// This class is used to create and look up string indexes.
	/// If a string already exists, it will not be added again.
	/// The strings are added in list and can be looked up with O(1) time
	/// </summary>
	public class LiteralStringManager {
		private int nextIndexValue;

		private Dictionary<int, String> normalizedNamesDictionary = new Dictionary<int, string>();
		private Dictionary<int, string> userNamesDictionary = new Dictionary<int, string>();

		private Dictionary<string, int> NamesToIndexDictionary = new Dictionary<string, int>();

		public LiteralStringManager() {
			// Indexes start at 1; GetUserName returns null for 0 and any index not yet issued.
			nextIndexValue = 1; // start at one because zero is reserved as an invalid index
		}

		public int GetStringIndex(String value) {
			int index;
			// test the perfect word first
			if (NamesToIndexDictionary.TryGetValue(value, out index)) {
				return index;
			}

			// test the normalized value
			string runtimeValue = AttributeLiteralNormalizer.Normalize(value);
			if (NamesToIndexDictionary.TryGetValue(runtimeValue, out index)) {
				// we did not find the user value even though we have the exact runtime value
				// associate this user value with the same index for reuse
				NamesToIndexDictionary.Add(value, index);
				return index;
			}

			normalizedNamesDictionary.Add(nextIndexValue, runtimeValue);
			userNamesDictionary.Add(nextIndexValue, value);
			NamesToIndexDictionary.Add(value, nextIndexValue);
			if (value != runtimeValue) {
				NamesToIndexDictionary.Add(runtimeValue, nextIndexValue);
			}

			index = nextIndexValue;
			// increment for the next string
			nextIndexValue++;
			return index;
		}
		public string GetUserName(int index) {
			if (index > 0 && index < nextIndexValue) {
				return userNamesDictionary[index];
			}
			return null;
		}
		public string GetUserName(string runtimestring) {
			// Looking up an unknown string adds it as a new entry, so this call is never
			// read-only.
			int index=GetStringIndex(runtimestring);
			var result = GetUserName(index);
			return GetUserName(index);
		}

		public IEnumerable<string> LiteralUserStrings => userNamesDictionary.Values;
		public IEnumerable<string> LiteralRuntimeStrings => normalizedNamesDictionary.Values;

		public static string GCVariableName(string normalizedstring) {

			// Dots are replaced because the result is used as a generated identifier name.
			// Example: "a.b" becomes "Literal_aDOTb".
			string withnousedots = normalizedstring.Replace(".", "DOT");
			return "Literal_" + withnousedots;
		}
	}

	/// <summary>
	/// This class is used to hold the string constants present in an LPS
	/// It has all of the strings that a model uses.
	/// </summary>
	public class RuntimeContext {
		public IModelTimeSeriesDataManager MyModelTimeSeriesDataManager;
		public SynoLio.Variables.ProcessedDataVariableMaster MyDataVariableMaster;

		public string UserName;
		public UIDManager RuntimeUIDManager { get; set; }
		public StringManager RuntimeStringManager { get; set; }
		public TimeControl ActiveTimeControl { get; set; }
		public IModelInputDataManager MyModelInputDataManager { get; set; }
		public IModelDataSetFile MostRecentGuiDataSet { get; set; }


		public Dictionary<string, int> EntityTypeIndexes { get; set; }
		public Dictionary<string, Dictionary<string, int>> AttributeIndexesByEntityType { get; set; }
		public Dictionary<string, Dictionary<string, int>> VariableIndexesByEntityType { get; set; }

		public Dictionary<string, Dictionary<string, int>> TableFunctionsByEntityType { get; set; }

		public Dictionary<string, List<string>> KeyAttributesByEntityType { get; set; }

		public HashSet<string> SingularEntityHashSet { get; set; }

		public string StorageDirPath { get; set; }

		public bool IsOverWriteResults { get; set; }

		public RuntimeContext() {
			RuntimeStringManager = new StringManager();
			RuntimeUIDManager = new UIDManager(this);
			UserName = System.Environment.UserName;
		}

		public TimeControl GetActiveTimeControl(IModelRunConfig runConfig) {
			TimeControl testTimeControl = ActiveTimeControl;
			// The cached control is reused only when the run and save settings compared here all
			// match. IsRelativeTime is the inverse of UsingCalendarTime, so equality here means the
			// two disagree.
			if(testTimeControl == null || testTimeControl.CalendarStartTime != runConfig.InitialCalendarTime || testTimeControl.CalendarEndTime != runConfig.FinalCalendarTime
				|| testTimeControl.UnitOfTime != runConfig.UnitOfTime || testTimeControl.IsRelativeTime == runConfig.UsingCalendarTime || testTimeControl.RelativeTimeStep != runConfig.Timestep
				|| testTimeControl.CalendarSaveStartTime != runConfig.InitialSaveCalendarTime || testTimeControl.CalendarSaveEndTime != runConfig.FinalSaveCalendarTime || testTimeControl.RelativeSaveTimeStep != runConfig.SaveTimeStep) {
				// create a new one--caching would need to account for different saveper
				TimeControl newTimeControl = new TimeControl(runConfig);


				//  Determine the times at which to call InitializeSave() on each object.
				//  These times coincide with the saving interval.
				//  Object with rate input will be updated immediately before any save on that object

				int[] hasSaveTimes = new int[newTimeControl.NumberOfTimeSlices+1];
				// One entry per save slice, in contrast to the time slice arrays, which have N+1
				// entries.
				DateTime[] saveDates = new DateTime[newTimeControl.NumberOfSaveTimeSlices];
				double[] saveTimes = new double[newTimeControl.NumberOfSaveTimeSlices];

				double tempSaveRunningTime = newTimeControl.RelativeSaveStartTime;
				VMetronomeFast saveMetronomeFast = VMetronomeFast.GetSavePerMetronomeFromTimeControl(newTimeControl);
				DateTime tempSaveCurrentDateTime = newTimeControl.CalendarSaveStartTime;

				for (int saveIndex = 0; saveIndex < newTimeControl.NumberOfSaveTimeSlices; saveIndex++) {
					saveTimes[saveIndex] = tempSaveRunningTime;
					saveDates[saveIndex] = tempSaveCurrentDateTime;
					tempSaveCurrentDateTime = saveMetronomeFast.GetTimeOfNextTick(tempSaveCurrentDateTime);
					tempSaveRunningTime += newTimeControl.RelativeSaveTimeStep;
				}

				newTimeControl.SaveTimeSliceDates = saveDates;
				newTimeControl.SaveTimeStamps = saveTimes;

				DateTime[] slicedates = new DateTime[newTimeControl.NumberOfTimeSlices+1];
				double[] timestamps = new double[newTimeControl.NumberOfTimeSlices+1];



				double tempRunningTime = newTimeControl.RelativeStartTime;
				VMetronomeFast metronomeFast = VMetronomeFast.GetMetronomeFromTimeControl(newTimeControl);
				DateTime tempCurrentDateTime = newTimeControl.CalendarStartTime;
				// The "<=" is intentional, because we are looping through the time slices.  Normally time slices are numbered [0, N] inclusive,
				// so there are N+1 total time slices.
				for (int i = 0; i <= newTimeControl.NumberOfTimeSlices; i++) {
					timestamps[i] = tempRunningTime;
					slicedates[i] = tempCurrentDateTime;

					if (newTimeControl.IsRelativeTime) {
						// The save times and slice times are built by adding steps one at a time,
						// so they are matched within a millionth of a step, as rounding errors
						// differ, for example with a step of 0.1.
						if(newTimeControl.SaveTimeStamps.Any(saveTime => Math.Abs(saveTime - tempRunningTime) <= newTimeControl.RelativeTimeStep * 1e-6)) {
							hasSaveTimes[i] = 1;
						}
						else {
							hasSaveTimes[i] = 0;
						}
					}
					else {
						// Calendar runs match save points by exact DateTime, so the save start
						// must fall on a slice date for any save to be flagged.
						if(newTimeControl.SaveTimeSliceDates.Contains(tempCurrentDateTime)) {
							hasSaveTimes[i] = 1;
						} else {
							hasSaveTimes[i] = 0;
						}
					}

					// add time slice (starting with the second time)
					tempCurrentDateTime = metronomeFast.GetTimeOfNextTick(tempCurrentDateTime);
					tempRunningTime += newTimeControl.RelativeTimeStep;
				}

				newTimeControl.TimeSliceDates = slicedates;
				newTimeControl.TimeStamps = timestamps;
				newTimeControl.HasSaveTimes = hasSaveTimes;
				// Replaces the cache only after every array is filled, so callers never see a
				// partly built control.
				ActiveTimeControl = newTimeControl;


			}
			return ActiveTimeControl;
		}

		public void InitializeFromEntityTypeInformation(IVentityRuntimeGlobals vrg) {
			EntityTypeIndexes = vrg.EntityTypeIndices;
			AttributeIndexesByEntityType = new Dictionary<string, Dictionary<string, int>>();
			VariableIndexesByEntityType = new Dictionary<string, Dictionary<string, int>>();
			TableFunctionsByEntityType = new Dictionary<string, Dictionary<string, int>>();
			KeyAttributesByEntityType = new Dictionary<string, List<string>>();
			SingularEntityHashSet = new HashSet<string>();
			foreach (var entityTypeInfo in vrg.EntityTypeInfoDictionary.Values) {
				// skip the collection types
				if (entityTypeInfo.IsCollection == false) {
					// Keys use the form FromUserInputForm returns with its false flag, so lookups
					// must normalize the same way. A type whose name normalizes to one already
					// seen makes Add throw.
					string entityTypeNormalizedName = VarNameNormalizer.FromUserInputForm(entityTypeInfo.EntityTypeName, false);

					// variables
					Dictionary<string, int> varIndexesByType = new();
					foreach (var entry in entityTypeInfo.AllVariableIndexDictionary) {
						string retainedCaseName=VarNameNormalizer.FromUserInputForm(entry.Key, false);
						// If two names normalize to the same key, the first one wins and later
						// duplicates are dropped.
						if(varIndexesByType.ContainsKey(retainedCaseName) == false)
							varIndexesByType.Add(retainedCaseName, entry.Value);
					}
					// Types with no variables get no entry, so callers must use TryGetValue and
					// not the indexer.
					if (varIndexesByType.Any())
						VariableIndexesByEntityType.Add(entityTypeNormalizedName, varIndexesByType);

					// attributes
					Dictionary<string, int> attribIndexesByType = new();
					foreach (var entry in entityTypeInfo.AttributeIndex) {
						string retainedCaseName = VarNameNormalizer.FromUserInputForm(entry.Key, false);
						if (attribIndexesByType.ContainsKey(retainedCaseName) == false)
							attribIndexesByType.Add(retainedCaseName, entry.Value);
					}
					if (attribIndexesByType.Any())
						AttributeIndexesByEntityType.Add(entityTypeNormalizedName, attribIndexesByType);

					// keys
					if (entityTypeInfo.KeyAttributeNames != null && entityTypeInfo.KeyAttributeNames.Any( )) {
						var keyAttrib = new List<string>();
						foreach (var name in entityTypeInfo.KeyAttributeNames) {
							string retainedCaseName = VarNameNormalizer.FromUserInputForm(name, false);
							keyAttrib.Add(retainedCaseName);
						}
						KeyAttributesByEntityType.Add(entityTypeNormalizedName, keyAttrib);
					}

					// table functions
					if(entityTypeInfo.TableLookupIndexDictionary != null && entityTypeInfo.TableLookupIndexDictionary.Any())
						TableFunctionsByEntityType.Add(entityTypeNormalizedName, entityTypeInfo.TableLookupIndexDictionary);

					if (entityTypeInfo.IsSingular) {
						// This set keys on the raw type name, unlike the dictionaries above, which
						// key on the normalized name.
						SingularEntityHashSet.Add(entityTypeInfo.EntityTypeName);
					}


				}
			}
		}
	}

	[Serializable]
	public class StringManager {
		private int nextIndexValue;
		public int arraySize;
		private Dictionary<int, String> normalizedNamesDictionary = new Dictionary<int, string>();
		private Dictionary<string, int> NamesToIndexDictionary = new Dictionary<string, int>();
		public string[] UserVisibleText = new string[1000];

		public StringManager() {
			UserVisibleText[0] = "";
			int entryIndex;
			// The empty string is pinned to index 0, so GetStringIndex("") returns 0 while
			// GetUserName(0) still returns null.
			if (!NamesToIndexDictionary.TryGetValue("", out entryIndex))
				NamesToIndexDictionary.Add("", 0);
			nextIndexValue = 1; // start at one because zero is reserved as an invalid index
			arraySize = 1000;
		}

		public int GetStringIndex(String value) {
			int index;
			// test the perfect word first
			if (NamesToIndexDictionary.TryGetValue(value, out index)) {
				return index;
			}

			// test the normalized value
			string runtimeValue = value.ToLower();
			if (NamesToIndexDictionary.TryGetValue(runtimeValue, out index)) {
				// we did not find the user value even though we have the exact runtime value
				// associate this user value with the same index for reuse
				NamesToIndexDictionary.Add(value, index);
				return index;
			}

			// we did not find the value, add a new position in the array
			normalizedNamesDictionary.Add(nextIndexValue, runtimeValue);
			try {
				// The array doubles when full, for example from 1000 to 2000, so every index stays
				// addressable. The dictionary entry is added before this, so a failed resize
				// leaves the two out of step.
				if (nextIndexValue >= arraySize) {
					var oldArr = UserVisibleText;
					string[] biggerArr = new String[arraySize * 2];
					oldArr.CopyTo(biggerArr, 0);
					arraySize *= 2;
					UserVisibleText = biggerArr;
				}
			} catch (Exception) {
			}
			UserVisibleText[nextIndexValue] = value;
			NamesToIndexDictionary.Add(value, nextIndexValue);
			if (value != runtimeValue) {
				NamesToIndexDictionary.Add(runtimeValue, nextIndexValue);
			}
			index = nextIndexValue;
			// increment for the next string
			nextIndexValue++;
			return index;
		}
		public string GetUserName(int index) {
			if (index > 0 && index < nextIndexValue) {
				return UserVisibleText[index];
			}
			return null;
		}
	}

	public class TimeControl {

		private readonly DateTime _calendarStartTime; // time associated with beginning of simulation
		private DateTime _calendarEndTime; // time associated with end of simulation
		private TimeSpan _calendarTimeStep; // VE's version of TimeSpan
		private TimeSpan _intrinsicDeltaT; // Integrator's version of TimeSpan

		private TimeSpan _saveIntrinsicDeltaT; // save time slice deltaT

		private readonly DateTime _calendarSaveStartTime; // time associated with beginning of saving time
		private DateTime _calendarSaveEndTime; // time associated with the end of saving time
		private TimeSpan _calendarSaveTimeStep; //save time step as timespan


		public DateTime CalendarStartTime { get { return _calendarStartTime; } }
		public DateTime CalendarEndTime { get { return _calendarEndTime; } }
		public TimeSpan CalendarTimeStep { get { return _calendarTimeStep; } }
		public CustomPeriod CustomPeriod { get; }

		public double RelativeTimeStep { get; }
		public double RelativeStartTime { get; set; }
		public double RelativeEndTime { get; set; }

		public int NumberOfTimeSlices { get; set; }
		public bool IsRelativeTime { get; set; }
		public string UnitOfTime { get; set;  }

		public DateTime[] TimeSliceDates { get; set; }
		public double[] TimeStamps { get; set; }
		public TimeSpan IntrinsicDeltaT { get { return _intrinsicDeltaT; } }
		public TimeSpan TimeSlice { get { return _calendarTimeStep; } } // CalendarDeltaT

		public int NumberOfSaveTimeSlices { get; set; }
		public DateTime CalendarSaveStartTime { get { return _calendarSaveStartTime; } }
		public DateTime CalendarSaveEndTime { get { return _calendarSaveEndTime; } }
		public TimeSpan CalendarSaveTimeStep { get { return _calendarSaveTimeStep; } }

		public DateTime[] SaveTimeSliceDates { get; set; }

		public double RelativeSaveStartTime { get; set; }
		public double RelativeSaveEndTime { get; set; }
		public double RelativeSaveTimeStep { get; }

		public double[] SaveTimeStamps { get; set; }

		public int[] HasSaveTimes { get; set; }

		private const int CanonicalYearInDays = 366;
		private const int CanonicalMonthInDays = 31; // Used when no UnitOfTime associated with data set


		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="mrc">The model run configuration</param>
		public TimeControl(IModelRunConfig mrc) {

			IsRelativeTime = !mrc.UsingCalendarTime;
			UnitOfTime = mrc.UnitOfTime; //  "month", "day", "hour", or "minute"
			CustomPeriod = GetCustomPeriod(mrc.UnitOfTime);

			// The floor is 1e-7, a positive step, because a step of zero never advances the loops
			// over time slices.
			RelativeTimeStep = Math.Max(mrc.Timestep, 1e-7); // a zero time step would give an endless loop

			GetCalendarAndIntrinsicTimeStep(mrc.UnitOfTime, RelativeTimeStep, out _calendarTimeStep, out _intrinsicDeltaT);

			RelativeSaveTimeStep = Math.Max(mrc.SaveTimeStep, 1e-7);
			GetCalendarAndIntrinsicTimeStep(mrc.UnitOfTime, RelativeSaveTimeStep, out _calendarSaveTimeStep, out _saveIntrinsicDeltaT);

			// Set defaults
			if (IsRelativeTime) {
				RelativeStartTime = mrc.InitialTime;
				RelativeEndTime = mrc.FinalTime;
				GetCalendarDatesFromRelatives(mrc.InitialTime, mrc.FinalTime, mrc.UnitOfTime, out _calendarStartTime, out _calendarEndTime);

				RelativeSaveStartTime = mrc.InitialSaveTime;
				RelativeSaveEndTime = mrc.FinalSaveTime;
				GetCalendarDatesFromRelatives(mrc.InitialSaveTime, mrc.FinalSaveTime, mrc.UnitOfTime, out _calendarSaveStartTime, out _calendarSaveEndTime);
			}
			else {
				_calendarStartTime = mrc.InitialCalendarTime;
				_calendarEndTime = mrc.FinalCalendarTime;
				RelativeStartTime = 0;
				// 120 is a placeholder; PrepareNumberOfTimeSlices overwrites RelativeEndTime with
				// the slice count for calendar runs.
				RelativeEndTime = 120;

				_calendarSaveStartTime = mrc.InitialSaveCalendarTime;
				_calendarSaveEndTime = mrc.FinalSaveCalendarTime;
			}

			// Slice counts need the start, end and step set above, and they also extend the end
			// times past the last slice.
			PrepareNumberOfTimeSlices();
			PrepareNumberOfSaveTimeSlices();
		}

		public TimeControl(string unitOfTime, double relativeStartTime, double relativeEndTime, double relativeTimeStep) {

			IsRelativeTime = true;
			UnitOfTime = unitOfTime;
			CustomPeriod = GetCustomPeriod(unitOfTime);

			// Unlike the config constructor, this step is not clamped, so a zero step gives a zero
			// TimeSpan and later divides by zero or loops without end.
			RelativeTimeStep = relativeTimeStep;
			GetCalendarAndIntrinsicTimeStep(UnitOfTime, RelativeTimeStep, out _calendarTimeStep, out _intrinsicDeltaT);

			RelativeStartTime = relativeStartTime;
			RelativeEndTime = relativeEndTime;
			RelativeSaveTimeStep = relativeTimeStep;
			GetCalendarAndIntrinsicTimeStep(UnitOfTime, RelativeSaveTimeStep, out _calendarSaveTimeStep, out _saveIntrinsicDeltaT);


			GetCalendarDatesFromRelatives(relativeStartTime, relativeEndTime, UnitOfTime, out _calendarStartTime, out _calendarEndTime);

			RelativeSaveStartTime = relativeStartTime;
			RelativeSaveEndTime = relativeEndTime;
			GetCalendarDatesFromRelatives(relativeStartTime, relativeEndTime, UnitOfTime, out _calendarSaveStartTime, out _calendarSaveEndTime);

			PrepareNumberOfTimeSlices();
			PrepareNumberOfSaveTimeSlices();
			// The config constructor does not call this; RuntimeContext.GetActiveTimeControl fills
			// the same arrays itself.
			GenerateSavePeriods();
		}

		public TimeControl(string unitOfTime, DateTime calendarStartTime, DateTime calendarEndTime, double timestep) {

			IsRelativeTime = false;
			UnitOfTime = unitOfTime;
			CustomPeriod = GetCustomPeriod(unitOfTime);

			// Set defaults
			_calendarStartTime = calendarStartTime;
			_calendarEndTime = calendarEndTime;
			_calendarSaveStartTime = calendarStartTime;
			_calendarSaveEndTime = calendarEndTime;
			RelativeStartTime = 0;
			RelativeEndTime = 120;

			RelativeTimeStep = timestep;
			GetCalendarAndIntrinsicTimeStep(UnitOfTime, timestep, out _calendarTimeStep, out _intrinsicDeltaT);
			GetCalendarAndIntrinsicTimeStep(UnitOfTime, timestep, out _calendarSaveTimeStep, out _saveIntrinsicDeltaT);

			PrepareNumberOfTimeSlices();
			PrepareNumberOfSaveTimeSlices();
			GenerateSavePeriods();
		}

		public void GenerateSavePeriods() {
			int[] hasSaveTimes = new int[NumberOfTimeSlices + 1];
			DateTime[] saveDates = new DateTime[NumberOfSaveTimeSlices];
			double[] saveTimes = new double[NumberOfSaveTimeSlices];

			double tempSaveRunningTime = RelativeSaveStartTime;
			VMetronomeFast saveMetronomeFast = VMetronomeFast.GetSavePerMetronomeFromTimeControl(this);
			DateTime tempSaveCurrentDateTime = CalendarSaveStartTime;

			for (int saveIndex = 0; saveIndex < NumberOfSaveTimeSlices; saveIndex++) {
				saveTimes[saveIndex] = tempSaveRunningTime;
				saveDates[saveIndex] = tempSaveCurrentDateTime;
				tempSaveCurrentDateTime = saveMetronomeFast.GetTimeOfNextTick(tempSaveCurrentDateTime);
				tempSaveRunningTime += RelativeSaveTimeStep;
			}

			SaveTimeSliceDates = saveDates;
			SaveTimeStamps = saveTimes;

			DateTime[] slicedates = new DateTime[NumberOfTimeSlices + 1];
			double[] timestamps = new double[NumberOfTimeSlices + 1];

			double tempRunningTime = RelativeStartTime;
			VMetronomeFast metronomeFast = VMetronomeFast.GetMetronomeFromTimeControl(this);
			DateTime tempCurrentDateTime = CalendarStartTime;

			// The "<=" is intentional, because we are looping through the time slices.  Normally time slices are numbered [0, N] inclusive, so there are N+1 total time slices.
			for (int i = 0; i <= NumberOfTimeSlices; i++) {
				timestamps[i] = tempRunningTime;
				slicedates[i] = tempCurrentDateTime;

				if (IsRelativeTime) {
					// Matched within a millionth of a step, as the accumulated sums drift, as in
					// GetActiveTimeControl.
					if (SaveTimeStamps.Any(saveTime => Math.Abs(saveTime - tempRunningTime) <= RelativeTimeStep * 1e-6)) {
						hasSaveTimes[i] = 1;
					} else {
						hasSaveTimes[i] = 0;
					}
				} else if (SaveTimeSliceDates.Contains(tempCurrentDateTime)) {
					hasSaveTimes[i] = 1;
				} else {
					hasSaveTimes[i] = 0;
				}

				// add time slice (starting with the second time)
				tempCurrentDateTime = metronomeFast.GetTimeOfNextTick(tempCurrentDateTime);
				tempRunningTime += RelativeTimeStep;
			}

			TimeSliceDates = slicedates;
			TimeStamps = timestamps;
			HasSaveTimes = hasSaveTimes;
		}

		private void PrepareNumberOfTimeSlices() {
			// If RelativeTimeStep is not one
			if (RelativeTimeStep < 0.9999 || RelativeTimeStep > 1.0001) {
				// A non-unit step counts slices by walking dates with TickCounter instead of by
				// calendar arithmetic.
				NumberOfTimeSlices = TickCounter(CalendarStartTime, CalendarEndTime, CalendarTimeStep, RelativeTimeStep);
				// End is pushed one step past the last slice so loops that compare the running
				// date against it include the final slice.
				_calendarEndTime = _calendarEndTime.AddTicks(CalendarTimeStep.Ticks); // for equal comparison in loops
			} else {
				switch (CustomPeriod) {
					case CustomPeriod.Monthly:
						// A unit step in months counts whole calendar months inclusive of both
						// ends. Example: March 2020 to February 2021 gives (1*12) + (2-3) + 1 =
						// 12.
						NumberOfTimeSlices = ((CalendarEndTime.Year - CalendarStartTime.Year) * 12) + (CalendarEndTime.Month - CalendarStartTime.Month) + 1;
						_calendarEndTime = CalendarEndTime.AddMonths(1); // For equal comparison in loop
						break;
					case CustomPeriod.Annual:
						// Inclusive year count. Example: 2000 to 2004 gives 5 slices.
						NumberOfTimeSlices = (CalendarEndTime.Year - CalendarStartTime.Year) + 1;
						_calendarEndTime = CalendarEndTime.AddYears(1); // For equal comparison in loop
						break;
					default:
						// A partial last step is rounded up. Example: 10 days at a 3-day step gives
						// 10/3 = 3.33, plus 1, rounded up to 5 slices.
						double numTimeSlicesDouble = (double)(CalendarEndTime.Ticks - CalendarStartTime.Ticks) / CalendarTimeStep.Ticks + 1;
						if (Math.Abs(numTimeSlicesDouble % 1) > 1e-8) {
							numTimeSlicesDouble += 1;
						}

						NumberOfTimeSlices = (int)numTimeSlicesDouble;
						break;
				}
			}

			// Calendar runs have no relative range of their own, so the relative end becomes the
			// slice count and replaces the placeholder set in the constructor.
			if (!IsRelativeTime) {
				RelativeEndTime = NumberOfTimeSlices;
			}
		}
		private void PrepareNumberOfSaveTimeSlices() {
			// If RelativeSaveTimeStep is not one
			if (RelativeSaveTimeStep < 0.9999 || RelativeSaveTimeStep > 1.0001) {
				NumberOfSaveTimeSlices = TickCounter(CalendarSaveStartTime, CalendarSaveEndTime, CalendarSaveTimeStep, RelativeSaveTimeStep);
				_calendarSaveEndTime = _calendarSaveEndTime.AddTicks(CalendarSaveTimeStep.Ticks); // for equal comparison in loops
			} else {
				switch (CustomPeriod) {
					case CustomPeriod.Monthly:
						NumberOfSaveTimeSlices = ((CalendarSaveEndTime.Year - CalendarSaveStartTime.Year) * 12) + (CalendarSaveEndTime.Month - CalendarSaveStartTime.Month) + 1;
						_calendarSaveEndTime = CalendarSaveEndTime.AddMonths(1); // For equal comparison in loop
						break;
					case CustomPeriod.Annual:
						NumberOfSaveTimeSlices = (CalendarSaveEndTime.Year - CalendarSaveStartTime.Year) + 1;
						_calendarSaveEndTime = CalendarSaveEndTime.AddYears(1); // For equal comparison in loop
						break;
					default:
						double numTimeSlicesDouble = (double)(CalendarSaveEndTime.Ticks - CalendarSaveStartTime.Ticks) / CalendarSaveTimeStep.Ticks + 1;
						if (Math.Abs(numTimeSlicesDouble % 1) > 1e-8) {
							numTimeSlicesDouble += 1;
						}

						NumberOfSaveTimeSlices = (int)numTimeSlicesDouble;
						break;
				}
			}

			if (!IsRelativeTime) {
				RelativeSaveEndTime = NumberOfSaveTimeSlices;
			}
		}

		public static void GetCalendarDatesFromRelatives(double initialTime, double finalTime, string unitOfTime, out DateTime calendarStartTime, out DateTime calendarEndTime) {
			if ("hour".Equals(unitOfTime, StringComparison.InvariantCultureIgnoreCase)) {
				calendarStartTime = DateTime.MinValue + TimeSpan.FromHours(initialTime);
				calendarEndTime = DateTime.MinValue + TimeSpan.FromHours(finalTime);
			} else if ("week".Equals(unitOfTime, StringComparison.InvariantCultureIgnoreCase)) {
				calendarStartTime = DateTime.MinValue + TimeSpan.FromDays(7.0 * initialTime);
				calendarEndTime = DateTime.MinValue + TimeSpan.FromDays(7.0 * finalTime);
			} else if ("month".Equals(unitOfTime, StringComparison.InvariantCultureIgnoreCase)) {
				// This gets the range done to the nearest month; a more precise calculation seems unnecessary.
				calendarStartTime = DateTime.MinValue.AddMonths((int)initialTime);
				calendarEndTime = DateTime.MinValue.AddMonths((int)finalTime);
			} else if ("year".Equals(unitOfTime, StringComparison.InvariantCultureIgnoreCase)) {
				int year = (int)initialTime;
				double fraction = initialTime - year;
				calendarStartTime = DateTime.MinValue.AddYears(year);
				if (fraction > 1e-6) {
					// Fractions of a year use 366 days. Example: 0.5 adds 183 days.
					calendarStartTime = calendarStartTime + TimeSpan.FromDays(CanonicalYearInDays * fraction);
				}

				year = (int)finalTime;
				fraction = finalTime - year;
				calendarEndTime = DateTime.MinValue.AddYears(year);
				if (fraction > 1e-6) {
					calendarEndTime = calendarEndTime + TimeSpan.FromDays(CanonicalYearInDays * fraction);
				}
			} else // just days
			  {
				calendarStartTime = DateTime.MinValue + TimeSpan.FromDays(initialTime);
				calendarEndTime = DateTime.MinValue + TimeSpan.FromDays(finalTime);
			}
		}

		/// <summary>
		/// Get two time periods:
		///          CalendarTimeStep: preferred calendar time span to use for increments in calendar dates
		///          IntrinsicDeltaT:  number of hours the model should use from one time update to the next (for delta_t parameter in odeint routine)
		/// </summary>
		/// <param name="unitOfTime"></param>
		/// <param name="relativeTimeStep"></param>
		public static void GetCalendarAndIntrinsicTimeStep(string unitOfTime, double relativeTimeStep, out TimeSpan calendarTimeStep, out TimeSpan intrinsicDeltaT) {
			if ("hour".Equals(unitOfTime, StringComparison.InvariantCultureIgnoreCase)) {
				calendarTimeStep = TimeSpan.FromHours(relativeTimeStep);
				intrinsicDeltaT = TimeSpan.FromHours(1);
			} else if ("week".Equals(unitOfTime, StringComparison.InvariantCultureIgnoreCase)) {
				calendarTimeStep = TimeSpan.FromDays(7 * relativeTimeStep);
				intrinsicDeltaT = TimeSpan.FromDays(7);
			} else if ("month".Equals(unitOfTime, StringComparison.InvariantCultureIgnoreCase)) {
				// Months are treated as a fixed 31 days here, so calendar steps do not follow real
				// month lengths.
				calendarTimeStep = TimeSpan.FromDays(CanonicalMonthInDays * relativeTimeStep);
				intrinsicDeltaT = TimeSpan.FromDays(CanonicalMonthInDays);
			} else if ("year".Equals(unitOfTime, StringComparison.InvariantCultureIgnoreCase)) {
				calendarTimeStep = TimeSpan.FromDays(CanonicalYearInDays * relativeTimeStep);
				intrinsicDeltaT = TimeSpan.FromDays(CanonicalYearInDays);
			} else // just days
			  {
				calendarTimeStep = TimeSpan.FromDays(relativeTimeStep);
				intrinsicDeltaT = TimeSpan.FromDays(1);
			}
		}

		private CustomPeriod GetCustomPeriod(string unitOfTime) {
			if (unitOfTime.Equals("month", StringComparison.OrdinalIgnoreCase)) {
				return CustomPeriod.Monthly;
			}
			if (unitOfTime.Equals("year", StringComparison.OrdinalIgnoreCase)) {
				return CustomPeriod.Annual;
			}

			return CustomPeriod.None;
		}

		/// <summary>
		/// Count the time ticks from start date time to end date time for each time step
		/// </summary>
		/// <param name="stDateTime">Start date time</param>
		/// <param name="enDateTime">End date time</param>
		/// <param name="interval">TimeStep by time span</param>
		/// <param name="relativeStep">The same step in units of time</param>
		/// <returns></returns>
		public int TickCounter(DateTime stDateTime, DateTime enDateTime, TimeSpan interval, double relativeStep) {
			// Counter time is the number of time slices per calendar unit; it is used when generating monthly time series over any number of years.
			int counterTime = (int)(1.0 / relativeStep);
			DateTime curTime = stDateTime;
			int result = 0;
			int counterCounter = 0;
			int periods = 0;
			// Inclusive of the end date, so a range that is an exact multiple of the interval
			// counts both endpoints.
			while (curTime <= enDateTime) {
				result++;
				counterCounter++;
				curTime += interval;
				// Added to reset start day for each month so that the month does not extend into the next month
				if (counterCounter == counterTime) {
					counterCounter = 0;
					if (CustomPeriod != CustomPeriod.None) {
						// Snaps to the start day of the next calendar period so a 31-day canonical
						// month does not drift; a start day past the end of a month gives its last day.
						periods++;
						curTime = CustomPeriod == CustomPeriod.Annual ? stDateTime.AddYears(periods) : stDateTime.AddMonths(periods);
					}
				}
			}
			return result;
		}
	}
}
