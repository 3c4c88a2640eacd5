/*
 * Serializes as a RunRoster XML element with one Run element per scenario, and RemoveUnsavedRuns
 * drops every scenario whose FilePath is null or empty.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace GarveRo
{
    [Serializable]
    [XmlRoot(ElementName = "RunRoster")]
    public class ModelScenarioRoster
    {
        public ModelScenarioRoster()
        {
            ModelScenarios = new List<ModelScenario>();
        }

        [XmlElement(ElementName = "Run")]
        public List<ModelScenario> ModelScenarios { get; }

        public void RemoveUnsavedRuns()
        {
            // Walks backwards so RemoveAt does not shift entries that are still to be checked.
            for (var i = ModelScenarios.Count - 1; i >= 0; i--)
            {
                if (string.IsNullOrEmpty(ModelScenarios[i].FilePath))
                    ModelScenarios.RemoveAt(i);
            }
        }
    }
}
