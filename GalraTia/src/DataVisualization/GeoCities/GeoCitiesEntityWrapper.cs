/*
 * Holds one simulation entity's per-slice series (position, color, size and named info values),
 * and Update copies the values for one slice into scalar properties that the layers and the
 * callout read. Numeric series give 0 when absent and their last element past the end. Info values
 * are stored both by key in CurrentInfoValues and by enumeration position in an array that Info0
 * to Info9 expose. InfoValueIndexes records each key's position, which matches its InfoN property
 * for the first ten keys. Until the first Update, the scalars are 0 and the Info properties are
 * null.
 */
using System.Collections.Generic;
using System.Linq;

namespace GalraTia.DataVisualization.GeoCities
{
    /// <summary>
    /// One simulation entity with per-time-slice value series; Update copies the values for one
    /// slice into the scalar properties.
    /// </summary>
    public class GeoCitiesEntityWrapper
    {
        public string UniqueName
        {
            get;
            set;
        }

        /// <summary>
        /// Only Update writes Latitude, Longitude, Size and Color, so each one reflects the last
        /// slice passed to Update.
        /// </summary>
        public double Latitude
        {
            get;
            private set;
        }

        public double Longitude
        {
            get;
            private set;
        }

        public double Size
        {
            get;
            private set;
        }

        public double Color
        {
            get;
            private set;
        }

        /// <summary>
        /// Info values for the current slice, in dictionary enumeration order; Info0 to Info9
        /// expose the first ten and return null past the end.
        /// </summary>
        private object[] _values;
        public object Info0
        {
            get
            {
                if (_values == null || _values.Length == 0) return null;
                return _values[0];
            }
        }

        public object Info1
        {
            get
            {
                if (_values == null || _values.Length <= 1) return null;
                return _values[1];
            }
        }

        public object Info2
        {
            get
            {
                // Each getter guards its own index: with two info values, Info1 returns the second
                // and Info2 returns null.
                if (_values == null || _values.Length <= 2) return null;
                return _values[2];
            }
        }

        public object Info3
        {
            get
            {
                if (_values == null || _values.Length <= 3) return null;
                return _values[3];
            }
        }

        public object Info4
        {
            get
            {
                if (_values == null || _values.Length <= 4) return null;
                return _values[4];
            }
        }

        public object Info5
        {
            get
            {
                if (_values == null || _values.Length <= 5) return null;
                return _values[5];
            }
        }

        public object Info6
        {
            get
            {
                if (_values == null || _values.Length <= 6) return null;
                return _values[6];
            }
        }

        public object Info7
        {
            get
            {
                if (_values == null || _values.Length <= 7) return null;
                return _values[7];
            }
        }

        public object Info8
        {
            get
            {
                if (_values == null || _values.Length <= 8) return null;
                return _values[8];
            }
        }

        public object Info9
        {
            get
            {
                if (_values == null || _values.Length <= 9) return null;
                return _values[9];
            }
        }

        /// <summary>
        /// The model adapter fills this from the UniqueIdName attribute; for areas it is empty when
        /// that attribute or its value is missing.
        /// </summary>
        public string UniqueAreaID
        {
            get;
            set;
        }

        public string ShapeFilePath { get; set; }

        /// <summary>
        /// A null series gives 0 and a one-element series gives a constant; otherwise element i
        /// belongs to slice i.
        /// </summary>
        public double[] ColorValues
        {
            get;
            set;
        }

        public double[] LatitudeValues
        {
            get;
            set;
        }

        public double[] LongitudeValues
        {
            get;
            set;
        }

        public double[] SizeValues
        {
            get;
            set;
        }

        public Dictionary<string, object[]> InfoValues
        {
            get;
            set;
        }

        public string MappingName { get; set; }
        public string EntityTypeName { get; set; }

        /// <summary>
        /// Update does not read this; only the lengths of the series decide which value a slice
        /// gets.
        /// </summary>
        public int NumberOfTimeSlices { get; set; }

        public int ActiveStart { get; set; }

        public int ActiveEnd { get; set; }

        public string TextPattern { get; set; }

        public string ColorVar { get; set; }
        public string SizeVar { get; set; }
        public string LatVar { get; set; }

        public string LonVar { get; set; }


        /// <summary>
        /// Only Update writes this.
        /// </summary>
        private int _currentTimeSlice;

        public void Update(int timeslice)
        {
            // A missing series gives 0; a slice past the end gives the last value, so a
            // one-element series acts as a constant.
            double getArrVal(double[] arr, int idx)
            {
                if (arr == null) return 0;
                // An empty non-null array makes Last throw.
                if (arr.Length <= idx)
                    return arr.Last();
                // For example, with arr {2, 4, 6}, idx 1 gives 4 and idx 5 gives 6.
                return arr[idx];
            }

            _currentTimeSlice = timeslice;

            Latitude = getArrVal(LatitudeValues, _currentTimeSlice);
            Longitude = getArrVal(LongitudeValues, _currentTimeSlice);
            Color = getArrVal(ColorValues, _currentTimeSlice);
            Size = getArrVal(SizeValues, _currentTimeSlice);


            if (InfoValues != null)
            {
                // The position counter restarts on every Update, so the indexes stay aligned with
                // the rebuilt _values array.
                int i = 0;
                List<object> vals = new List<object>();
                foreach (var kvp in InfoValues)
                {
                    // As for the numeric series, a slice past the end gives the last value; an
                    // attribute's array holds its distinct values, mostly one.
                    var value = kvp.Value[Math.Min(_currentTimeSlice, kvp.Value.Length - 1)];
                    // Entries are overwritten by key and never cleared here.
                    CurrentInfoValues[kvp.Key] = value;
                    InfoValueIndexes[kvp.Key] = i++;
                    vals.Add(value);
                }
                // Only refreshed when InfoValues is set; otherwise the earlier snapshot stays.
                _values = vals.ToArray();
            }
        }

        /// <summary>
        /// Both dictionaries start empty so that Update can write into them without first creating
        /// them.
        /// </summary>
        public Dictionary<string, object> CurrentInfoValues { get; set; } = new Dictionary<string, object>();
        public Dictionary<string, int> InfoValueIndexes { get; set; } = new Dictionary<string, int>();
    }
}
