/*
 * Stores axis custom labels as a name plus a VChartAxisValue and turns them back into DevExpress
 * CustomAxisLabel objects. VCustomLabelCollection captures, copies and rebuilds a whole label
 * list. SetCustomLabelsToAxis replaces an axis's labels with the stored ones in list order.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using SynoLio;
using DevExpress.XtraCharts;
using DevExpress.Utils;

namespace GarveRo.Charting {
    public class VCustomLabel {

        #region Properties

        [XmlAttribute]
        public string Name { get; set; }

        /// <summary>
        /// Kept as a child element, since it has no XmlAttribute.
        /// </summary>
        public VChartAxisValue AxisValue { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// The default name is fixed, so several new labels share "Custom Label 1" until renamed.
        /// </summary>
        public VCustomLabel() {
            Name = "Custom Label 1";
            AxisValue = new VChartAxisValue();
        }

        public VCustomLabel(CustomAxisLabel customAxisLabel) {
            Name = customAxisLabel.Name;
            AxisValue = new VChartAxisValue(customAxisLabel.AxisValue);
        }

        public VCustomLabel(VCustomLabel customLabel) {
            Name = customLabel.Name;
            AxisValue = new VChartAxisValue(customLabel.AxisValue);
        }

        #endregion

        #region Methods

        public VCustomLabel Copy() {
            var customLabel = new VCustomLabel() {
                Name = this.Name,
                AxisValue = this.AxisValue.Copy()
            };

            return customLabel;
        }

        /// <summary>
        /// Only Name is set here; the label's axis value is filled by handing the new label to
        /// AxisValue.SetCustomLabelAxisValue. A null AxisValue throws.
        /// </summary>
        public CustomAxisLabel ToCustomLabel() {
            var customAxisLabel = new CustomAxisLabel();

            customAxisLabel.Name = this.Name;
            this.AxisValue.SetCustomLabelAxisValue(customAxisLabel);

            return customAxisLabel;
        }

        #endregion
    }

    [Serializable]
    public class VCustomLabelCollection {

        #region Properties

        /// <summary>
        /// Each label is written as a repeated Label element directly inside the collection
        /// element.
        /// </summary>
        [XmlElement(ElementName = "Label")]
        public List<VCustomLabel> CustomLabels { get; set; }

        #endregion

        #region Constructors

        public VCustomLabelCollection() {
            CustomLabels = new List<VCustomLabel>();
        }

        public VCustomLabelCollection(CustomAxisLabelCollection customAxisLabelCollection) {
            CustomLabels = new List<VCustomLabel>();

            foreach (CustomAxisLabel label in customAxisLabelCollection) {
                var vLabel = new VCustomLabel(label);

                CustomLabels.Add(vLabel);
            }
        }

        /// <summary>
        /// Copies entries through the VCustomLabel copy constructor, which builds a new
        /// VChartAxisValue for each.
        /// </summary>
        public VCustomLabelCollection(VCustomLabelCollection customLabelCollection) {
            CustomLabels = new List<VCustomLabel>();

            foreach (VCustomLabel vLabel in customLabelCollection.CustomLabels) {
                var vLabelCopy = new VCustomLabel(vLabel);

                CustomLabels.Add(vLabelCopy);
            }
        }

        #endregion

        #region Methods

        public VCustomLabelCollection Copy() {
            var copy = new VCustomLabelCollection();

            foreach (VCustomLabel vLabel in CustomLabels) {
                copy.CustomLabels.Add(vLabel.Copy());
            }

            return copy;
        }

        /// <summary>
        /// Clearing first means the axis ends up with exactly these labels; an empty CustomLabels
        /// list removes all of its custom labels.
        /// </summary>
        public void SetCustomLabelsToAxis(CustomAxisLabelCollection customAxisLabelCollection) {
            customAxisLabelCollection.Clear();

            foreach (VCustomLabel vLabel in CustomLabels) {
                customAxisLabelCollection.Add(vLabel.ToCustomLabel());
            }
        }

        #endregion
    }
}
