/*
 * Holds the settings of one model run: the time span and step, optional calendar dates, the random
 * seed, the save window, data sets, the analysis and the sensitivity output options. Each settable
 * property except Guid stores into a backing field and raises PropertyChanged only when the new
 * value differs. The constructor fills working defaults and then copies the run window into the
 * save window, so the save settings start equal to the run settings. Clone copies the two data
 * lists into new lists but shares the save list, the analysis and the data nodes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using SynoLio.Results;

namespace SynoLio
{
    public class ModelRunConfig : IModelRunConfig, ICloneable, INotifyPropertyChanged
    {
        /// <summary>
        /// Raised by each setter under the property's name, except Data and TimeSeriesData, which
        /// report DataSets and TimeSeriesDataSets. Nothing is raised while the constructor runs,
        /// because no handler can be attached yet.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        private string _Name = null;
        private IModelSaveList _saveList = null;
        /// <summary>
        /// InitialTime is never assigned by the constructor, so a new run starts at time 0.
        /// </summary>
        private double _InitialTime = 0;
        private double _FinalTime = 0;
        private int? _RandomSeed = null;
        private bool _UsingCalendarTime = false;
        private DateTime _InitialCalendarTime;
        private DateTime _FinalCalendarTime;
        private double _Timestep;
        private string _UnitOfTime;
        private bool _Enabled;
        private IModelAnalysisConfig _analysis = null;
        private List<IModelDataNode> _DataSets = null;
        private List<IModelDataNode> _timeSerieDataSets = null;
        /// <summary>
        /// The save window fields are filled from the run window in the constructor and change
        /// independently afterwards.
        /// </summary>
        private double _initialSaveTime;
        private double _finalSaveTime;
        private double _saveTimeStep;

        private string _sensitivityFilePath;
        private string _sensitivityFileFormat;
        private string _sensitivityResultsInMemory;
        private DateTime _initialSaveCalendarTime;
        private DateTime _finalSaveCalendarTime;


        /// <summary>
        /// Every default goes through the property setters. A new Guid string is made here, which
        /// Clone then overwrites.
        /// </summary>
        public ModelRunConfig()
        {
            Guid = System.Guid.NewGuid().ToString();
            Name = string.Empty;
            SaveList = null;
            Analysis = null;
            Data = new List<IModelDataNode>();
            TimeSeriesData = new List<IModelDataNode>();
            UnitOfTime = "Day";
            Timestep = 1;
            // The calendar span runs from today at midnight to the same day four months later,
            // independent of FinalTime 120. AddMonths clamps to the month end, so the 31st can
            // move to a 28th, 29th or 30th.
            FinalCalendarTime = DateTime.Today.AddMonths(4);
            InitialCalendarTime = DateTime.Today;
            FinalTime = 120;
            Enabled = true;
            // These lines read the values set just above, so they must stay after them. Moved
            // earlier, they would copy 0 for the step and DateTime.MinValue for the dates.
            InitialSaveTime = InitialTime;
            FinalSaveTime = FinalTime;
            SaveTimeStep = Timestep;
            FinalSaveCalendarTime = FinalCalendarTime;
            InitialSaveCalendarTime = InitialCalendarTime;
            SensitivityFilePath = ".\\Results";
            SensitivityFileFormat = "Binary (.vsrp)";
            SensitivityResultsInMemory = "Yes";
        }


        /// <summary>
        /// The object initializer runs the constructor first, so the copy briefly holds fresh
        /// defaults and a new Guid before each value is overwritten. The copy therefore keeps the
        /// same Guid as the original. PropertyChanged subscribers are not carried over.
        /// </summary>
        public object Clone()
        {
            // Data and TimeSeriesData must be non-null here, or ToList throws. The new lists hold
            // the same node objects, and SaveList and Analysis are shared references.
            return new ModelRunConfig
            {
                Enabled = Enabled,
                Name = Name,
                Guid = Guid,
                SaveList = SaveList,
                Analysis = Analysis,
                Data = Data.ToList(),
                TimeSeriesData = TimeSeriesData.ToList(),
                InitialTime = InitialTime,
                FinalTime = FinalTime,
                UsingCalendarTime = UsingCalendarTime,
                InitialCalendarTime = InitialCalendarTime,
                FinalCalendarTime = FinalCalendarTime,
                Timestep = Timestep,
                UnitOfTime = UnitOfTime,
                RandomSeed = RandomSeed,
                InitialSaveTime = InitialSaveTime,
                FinalSaveTime = FinalSaveTime,
                SaveTimeStep = SaveTimeStep,
                FinalSaveCalendarTime = FinalSaveCalendarTime,
                InitialSaveCalendarTime = InitialSaveCalendarTime,
                SensitivityFilePath = SensitivityFilePath,
                SensitivityFileFormat = SensitivityFileFormat,
                SensitivityResultsInMemory = SensitivityResultsInMemory
            };
        }

        /// <summary>
        /// Guid is a plain auto-property, so setting it raises no PropertyChanged.
        /// </summary>
        public string Guid { get; set; }

        /// <summary>
        /// Compared by reference, so assigning an equal but different object still raises the
        /// event.
        /// </summary>
        public IModelSaveList SaveList
        {
            get => _saveList;
            set
            {
                if (_saveList != value)
                {
                    _saveList = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SaveList"));
                }
            }
        }

        /// <summary>
        /// String != compares text, so assigning an equal string raises nothing. Null and empty
        /// count as different values.
        /// </summary>
        public string Name
        {
            get => _Name;
            set
            {
                if (_Name != value)
                {
                    _Name = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Name"));
                }
            }
        }

        /// <summary>
        /// Because NaN never equals itself, assigning NaN always raises the event; this holds for
        /// every double property here.
        /// </summary>
        public double InitialTime
        {
            get => _InitialTime;
            set
            {
                if (_InitialTime != value)
                {
                    _InitialTime = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("InitialTime"));
                }
            }
        }

        public double FinalTime
        {
            get => _FinalTime;
            set
            {
                if (_FinalTime != value)
                {
                    _FinalTime = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("FinalTime"));
                }
            }
        }

        /// <summary>
        /// No setter checks the save window against the run window, or a start against its end.
        /// </summary>
        public double InitialSaveTime
        {
            get => _initialSaveTime;
            set
            {
                if (_initialSaveTime != value)
                {
                    _initialSaveTime = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("InitialSaveTime"));
                }
            }
        }

        public double FinalSaveTime
        {
            get => _finalSaveTime;
            set
            {
                if (_finalSaveTime != value)
                {
                    _finalSaveTime = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("FinalSaveTime"));
                }
            }
        }

        /// <summary>
        /// Defaults to Timestep at construction. Zero or negative steps are accepted, as they are
        /// for Timestep.
        /// </summary>
        public double SaveTimeStep
        {
            get => _saveTimeStep;
            set
            {
                if (_saveTimeStep != value)
                {
                    _saveTimeStep = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SaveTimeStep"));
                }
            }
        }

        /// <summary>
        /// Nullable comparison: null to null raises nothing, while null to a value or back raises.
        /// </summary>
        public int? RandomSeed
        {
            get => _RandomSeed;
            set
            {
                if (_RandomSeed != value)
                {
                    _RandomSeed = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("RandomSeed"));
                }
            }
        }

        /// <summary>
        /// Only a flag; switching it neither updates nor derives any of the time values.
        /// </summary>
        public bool UsingCalendarTime
        {
            get => _UsingCalendarTime;
            set
            {
                if (_UsingCalendarTime != value)
                {
                    _UsingCalendarTime = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("UsingCalendarTime"));
                }
            }
        }

        /// <summary>
        /// DateTime != compares ticks only, so a value that differs just in Kind raises nothing.
        /// </summary>
        public DateTime InitialSaveCalendarTime
        {
            get => _initialSaveCalendarTime;
            set
            {
                if (_initialSaveCalendarTime != value)
                {
                    _initialSaveCalendarTime = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("InitialSaveCalendarTime"));
                }
            }
        }

        public DateTime FinalSaveCalendarTime
        {
            get => _finalSaveCalendarTime;
            set
            {
                if (_finalSaveCalendarTime != value)
                {
                    _finalSaveCalendarTime = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("FinalSaveCalendarTime"));
                }
            }
        }

        /// <summary>
        /// No ordering against FinalCalendarTime is enforced.
        /// </summary>
        public DateTime InitialCalendarTime
        {
            get => _InitialCalendarTime;
            set
            {
                if (_InitialCalendarTime != value)
                {
                    _InitialCalendarTime = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("InitialCalendarTime"));
                }
            }
        }

        public DateTime FinalCalendarTime
        {
            get => _FinalCalendarTime;
            set
            {
                if (_FinalCalendarTime != value)
                {
                    _FinalCalendarTime = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("FinalCalendarTime"));
                }
            }
        }

        public double Timestep
        {
            get => _Timestep;
            set
            {
                if (_Timestep != value)
                {
                    _Timestep = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Timestep"));
                }
            }
        }

        /// <summary>
        /// Free text that defaults to "Day" and is not checked against any list.
        /// </summary>
        public string UnitOfTime
        {
            get => _UnitOfTime;
            set
            {
                if (_UnitOfTime != value)
                {
                    _UnitOfTime = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("UnitOfTime"));
                }
            }
        }

        public bool Enabled
        {
            get => _Enabled;
            set
            {
                if (_Enabled != value)
                {
                    _Enabled = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Enabled"));
                }
            }
        }

        /// <summary>
        /// Compared by reference: adding items to the current list raises nothing; only assigning a
        /// different list does, and the event is named DataSets.
        /// </summary>
        [Browsable(false)]
        public List<IModelDataNode> Data
        {
            get => _DataSets;
            set
            {
                if (_DataSets != value)
                {
                    _DataSets = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("DataSets"));
                }
            }
        }

        /// <summary>
        /// The event is named TimeSeriesDataSets, not TimeSeriesData.
        /// </summary>
        [Browsable(false)]
        public List<IModelDataNode> TimeSeriesData
        {
            get => _timeSerieDataSets;
            set
            {
                if (_timeSerieDataSets != value)
                {
                    _timeSerieDataSets = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("TimeSeriesDataSets"));
                }
            }
        }

        /// <summary>
        /// Null by default; Clone shares it rather than copying it.
        /// </summary>
        public IModelAnalysisConfig Analysis
        {
            get => _analysis;
            set
            {
                if (_analysis != value)
                {
                    _analysis = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Analysis"));
                }
            }
        }

        /// <summary>
        /// Defaults to a Results folder relative to the working directory, written with a backslash
        /// separator.
        /// </summary>
        public string SensitivityFilePath
        {
            get => _sensitivityFilePath;
            set
            {
                if (_sensitivityFilePath != value)
                {
                    _sensitivityFilePath = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SensitivityFilePath"));
                }
            }
        }

        public string SensitivityFileFormat
        {
            get => _sensitivityFileFormat;
            set
            {
                if (_sensitivityFileFormat != value)
                {
                    _sensitivityFileFormat = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SensitivityFileFormat"));
                }
            }
        }

        /// <summary>
        /// Held as text, "Yes" by default, rather than as a bool.
        /// </summary>
        public string SensitivityResultsInMemory
        {
            get => _sensitivityResultsInMemory;
            set
            {
                if (_sensitivityResultsInMemory != value)
                {
                    _sensitivityResultsInMemory = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SensitivityResultsInMemory"));
                }
            }
        }
    }
}
