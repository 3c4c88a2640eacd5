/*
 * Keeps the list of scenario names shown on a chart, serialized under a Scenarios root with one
 * Scenario element per name. Every constructor and Copy make a new list that holds the same
 * strings in the same order, duplicates included, so a copy made by them never shares its list
 * with the source.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace GarveRo.Charting
{
    [Serializable]
    [XmlRoot(ElementName = "Scenarios")]
    public class VChartScenarioCollection
    {
        /// <summary>
        /// XmlElement on the list writes each name as a Scenario element directly under the root,
        /// with no wrapping element.
        /// </summary>
        [XmlElement(ElementName = "Scenario")]
        public List<string> ScenarioNameList { get; set; }

        public VChartScenarioCollection()
        {
            ScenarioNameList = new List<string>();
        }

        /// <summary>
        /// Copy constructor for VChartScenarioCollection
        /// </summary>
        /// <param name="scenarioCollection"></param>
        public VChartScenarioCollection(VChartScenarioCollection scenarioCollection)
        {
            ScenarioNameList = new List<string>();
            ScenarioNameList.AddRange(scenarioCollection.ScenarioNameList);
        }

        public VChartScenarioCollection Copy()
        {
            VChartScenarioCollection clone = new VChartScenarioCollection();
            clone.ScenarioNameList.AddRange(ScenarioNameList);
            return clone;
        }

        /// <summary>
        /// A null argument makes AddRange throw ArgumentNullException; later changes to the passed
        /// list do not reach this collection.
        /// </summary>
        public VChartScenarioCollection(List<string> scenarioNameList)
        {
            ScenarioNameList = new List<string>();
            ScenarioNameList.AddRange(scenarioNameList);
        }
    }
}
