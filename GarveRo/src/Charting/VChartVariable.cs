/*
 * Names one chart variable by its owner's target name and its own name.
 */
using System;
using SynoLio;
using System.Xml.Serialization;

namespace GarveRo.Charting {
    [Serializable]
    public class VChartVariable {

        #region Properties

        [XmlAttribute]
        public string ParentName { get; set; }

        /// <summary>
        /// Not written to XML; after loading, only ParentName and VariableName are set and OwnerTag
        /// is null.
        /// </summary>
        [XmlIgnore]
        public CapsuleTag OwnerTag { get; set; }

        [XmlAttribute]
        public string VariableName { get; set; }

        #endregion

        #region Constructors

        public VChartVariable(CapsuleTag ownerTag, string variableName) {
            OwnerTag = ownerTag;
            VariableName = variableName;
            ParentName = OwnerTag.TargetName;
        }

        /// <summary>
        /// If the variable's parent is not a Capsule, OwnerTag and ParentName are both null.
        /// </summary>
        public VChartVariable(Variable variable) {
            OwnerTag = (variable.Parent as Capsule)?.MyTag;
            VariableName = variable.Name;
            ParentName = (OwnerTag == null) ? null : OwnerTag.TargetName;
        }

        public VChartVariable() { }

        #endregion

        #region Methods

        /// <summary>
        /// For example, ParentName A and VariableName B give "A.B"; a null ParentName gives ".B".
        /// </summary>
        public override string ToString() {
            return ParentName + "." + VariableName;
        }

        #endregion
    }
}
