using System;

namespace GarveRo
{
    /// <summary>
    /// One run in the model's run roster (<see cref="ModelScenarioRoster"/>, a "Run" element each):
    /// which run it is, where its results file lies (relative to the model folder; empty while the
    /// run is unsaved), whether its results are loaded and shown, and when it ran. Chart data
    /// styles refer to their run through it (<see cref="Charting.VChartDataStyle.Result"/>).
    /// Written and read by XmlSerializer, so it keeps a public parameterless constructor and
    /// public settable properties.
    /// </summary>
    [Serializable]
    public class ModelScenario
    {
        /// <summary>The run's unique id (the results' UniqueID); empty when not bound to a run.</summary>
        public string UniqueId { get; set; } = string.Empty;

        /// <summary>The scenario name the run was saved under.</summary>
        public string Name { get; set; } = string.Empty;

        /// <summary>Results file path relative to the model folder; empty for an unsaved run.</summary>
        public string FilePath { get; set; } = string.Empty;

        public bool IsLoaded { get; set; }

        /// <summary>The loaded results of the run; null when they are not loaded. Not written with the run.</summary>
        [System.Xml.Serialization.XmlIgnore]
        public SynoLio.Results.ScenarioResult ScenarioResult { get; set; }

        /// <summary>Whether the run's series are shown.</summary>
        public bool Visibility { get; set; }

        /// <summary>When the run completed; <see cref="DateTime.MinValue"/> when unknown.</summary>
        public DateTime DateRun { get; set; }

        /// <summary>The run's name, as a grid shows the run.</summary>
        public override string ToString() => Name;
    }
}
