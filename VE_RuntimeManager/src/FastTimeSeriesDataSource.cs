/*
 * Describes one time-series data source: a file and its data, a run time range given either as
 * numbers or as calendar dates, a timestep, and string and UID managers. Equality and hashing use
 * only the two hash strings, the calendar flag, both sets of start and end times and the timestep,
 * so the file, data and manager objects never affect whether two instances match. The == and !=
 * operators route through object.Equals, which reaches the typed comparison by way of
 * Equals(object).
 */
using System;
using SynoLio;

namespace VE_RuntimeManager
{
    [Serializable]
    public class FastTimeSeriesDataSource
    {
        public IModelDataSetFile TimeSeriesFile { get; set; }
        public string TimeSeriesFileHash { get; set; }
        public string MappingFileHash { get; set; }
        public IModelTimeSeriesData TimeSeriesData { get; set; }
        public bool UsingCalendarTime { get; set; }
        public double InitialTime { get; set; }
        public double FinalTime { get; set; }
        public DateTime InitialCalendarTime { get; set; }
        public DateTime FinalCalendarTime { get; set; }
        public double Timestep { get; set; }
        public StringManager RuntimeStringManager { get; set; }
        public UIDManager RuntimeUidManager { get; set; }
        public FastTimeSeriesDataSource()
        {
        }

        /// <summary>
        /// Folds the same eight values that Equals compares, so equal instances hash alike; for two
        /// values a and b, hash = 31*(31*1 + a) + b = 961 + 31a + b, so field order changes the
        /// result.
        /// </summary>
        public override int GetHashCode()
        {
            const int HashingBase = 1;
            const int HashingMultiplier = 31;

            var hash = HashingBase;
            hash = (HashingMultiplier * hash) + TimeSeriesFileHash.GetHashCode();
            hash = (HashingMultiplier * hash) + MappingFileHash.GetHashCode();
            hash = (HashingMultiplier * hash) + UsingCalendarTime.GetHashCode();
            hash = (HashingMultiplier * hash) + InitialTime.GetHashCode();
            hash = (HashingMultiplier * hash) + FinalTime.GetHashCode();
            hash = (HashingMultiplier * hash) + InitialCalendarTime.GetHashCode();
            hash = (HashingMultiplier * hash) + FinalCalendarTime.GetHashCode();
            hash = (HashingMultiplier * hash) + Timestep.GetHashCode();
            return hash;
        }

        /// <summary>
        /// The exact GetType match means an instance of a derived type never equals a base
        /// instance, even with identical fields.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((FastTimeSeriesDataSource)obj);
        }

        /// <summary>
        /// Each field is checked in turn and the first mismatch falls through to false;
        /// double.Equals treats NaN as equal to NaN, unlike ==.
        /// </summary>
        public bool Equals(FastTimeSeriesDataSource other)
        {
            if (other is null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            //Now, what about equating the actual times?
            //Let's have this comparison function simply do an exact comparison, and
            //we can do fancy stuff elsewhere.
            if (TimeSeriesFileHash.Equals(other.TimeSeriesFileHash) && MappingFileHash.Equals(other.MappingFileHash))
            {
                if (UsingCalendarTime.Equals(other.UsingCalendarTime))
                {
                    if (InitialTime.Equals(other.InitialTime))
                    {
                        if (FinalTime.Equals(other.FinalTime))
                        {
                            if (InitialCalendarTime.Equals(other.InitialCalendarTime))
                            {
                                if (FinalCalendarTime.Equals(other.FinalCalendarTime))
                                {
                                    return Timestep.Equals(other.Timestep);
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Matches on TimeSeriesFileHash alone, ignoring times, timestep and the mapping hash.
        /// </summary>
        public bool Equals(string other)
        {
            return TimeSeriesFileHash.Equals(other);
        }

        /// <summary>
        /// object.Equals returns true for two nulls, false when only one is null, otherwise calls
        /// the virtual Equals(object).
        /// </summary>
        public static bool operator ==(FastTimeSeriesDataSource left, FastTimeSeriesDataSource right)
        {
            return object.Equals(left, right);
        }

        public static bool operator !=(FastTimeSeriesDataSource left, FastTimeSeriesDataSource right)
        {
            return !object.Equals(left, right);
        }
    }
}
