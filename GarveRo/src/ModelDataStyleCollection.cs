using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using GarveRo.Charting;

namespace GarveRo
{
    /// <summary>
    /// The model-wide series styles (colour, dash, markers… per variable, run and entity) used by
    /// charts that have no styles of their own. Written by XmlSerializer as the model file's
    /// "DataStyles" element with one "VChartDataStyle" child per style, the same item form as a
    /// chart's <see cref="VChartDataStyleCollection"/>. After loading, ModelSerializer rebinds each
    /// style's run to the roster (<see cref="VChartDataStyle.SetResult"/>).
    /// </summary>
    [Serializable]
    [XmlRoot(ElementName = "DataStyles")]
    public class ModelDataStyleCollection
    {
        public ModelDataStyleCollection()
        {
            DataStyles = new List<VChartDataStyle>();
        }

        [XmlElement(ElementName = "VChartDataStyle")]
        public List<VChartDataStyle> DataStyles { get; set; }
    }
}
