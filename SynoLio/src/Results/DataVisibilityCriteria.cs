using System;
using System.Collections.Generic;

namespace SynoLio.Results
{
    public delegate void VisibilityCriteriaChangedEventHandler(DataVisibilityCriteria criteria, VisibilityCriteriaChangedEventArgs args);

    /// <summary>
    /// Which scenarios and attribute values of a model's results are shown (the Entity Picker's
    /// choices). Everything is tracked until it is ignored, so values a later run brings are
    /// shown. Each change raises CriteriaChanged.
    /// </summary>
    public partial class DataVisibilityCriteria
    {
        private readonly HashSet<string> _untrackedScenarios = new HashSet<string>();
        private readonly Dictionary<(string, string), HashSet<string>> _ignoredValues = new Dictionary<(string, string), HashSet<string>>();

        public event VisibilityCriteriaChangedEventHandler CriteriaChanged;

        public void SetScenarioTracked(string scenarioName, bool tracked)
        {
            if (tracked)
                _untrackedScenarios.Remove(scenarioName);
            else
                _untrackedScenarios.Add(scenarioName);
            CriteriaChanged?.Invoke(this, new Scenario_VisibilityCriteriaChangedEventArgs(scenarioName));
        }

        public bool IsScenarioTracked(string scenarioName) => !_untrackedScenarios.Contains(scenarioName);

        public void TrackAttributeValue(string entityTypeName, string attributeName, string value)
        {
            IgnoredValues(entityTypeName, attributeName).Remove(value);
            CriteriaChanged?.Invoke(this, new VisibilityCriteriaChangedEventArgs());
        }

        public void IgnoreAttributeValue(string entityTypeName, string attributeName, string value)
        {
            IgnoredValues(entityTypeName, attributeName).Add(value);
            CriteriaChanged?.Invoke(this, new VisibilityCriteriaChangedEventArgs());
        }

        /// <summary>
        /// The values become tracked. The picker replaces the ignore list right after, which
        /// raises the change for both.
        /// </summary>
        public void ReplaceAttributeSelectList(string entityTypeName, string attributeName, HashSet<string> selectedValues)
        {
            IgnoredValues(entityTypeName, attributeName).ExceptWith(selectedValues);
        }

        /// <summary>
        /// The attribute's ignored values become these. The scenarios are the results the picker
        /// shows; the lists hold values whatever run they come from, so they are not needed here.
        /// </summary>
        public void ReplaceAttributeIgnoreList(string entityTypeName, string attributeName, HashSet<string> ignoredValues, IEnumerable<ScenarioResult> scenarios)
        {
            _ignoredValues[(entityTypeName, attributeName)] = new HashSet<string>(ignoredValues);
            CriteriaChanged?.Invoke(this, new VisibilityCriteriaChangedEventArgs());
        }

        /// <summary>
        /// Whether data with this attribute value are shown; an empty attribute name or value asks
        /// for an entity type or attribute without values.
        /// </summary>
        public bool AreDataTracked(string entityTypeName, string attributeName, string value) =>
            !(_ignoredValues.TryGetValue((entityTypeName, attributeName), out var ignored) && ignored.Contains(value));

        private HashSet<string> IgnoredValues(string entityTypeName, string attributeName)
        {
            if (!_ignoredValues.TryGetValue((entityTypeName, attributeName), out var ignored))
                _ignoredValues[(entityTypeName, attributeName)] = ignored = new HashSet<string>();
            return ignored;
        }
    }

    /// <summary>
    /// A change of the criteria that concerns every run.
    /// </summary>
    public class VisibilityCriteriaChangedEventArgs : EventArgs
    {
    }

    /// <summary>
    /// A change of whether one scenario is tracked.
    /// </summary>
    public class Scenario_VisibilityCriteriaChangedEventArgs : VisibilityCriteriaChangedEventArgs
    {
        public Scenario_VisibilityCriteriaChangedEventArgs(string scenarioName)
        {
            ScenarioName = scenarioName;
        }

        public string ScenarioName { get; }
    }
}
