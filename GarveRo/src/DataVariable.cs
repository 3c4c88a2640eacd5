/*
 * Creates a variable of tree node type DataVariable that is flagged as a data variable, carries
 * the name of its input variable, and starts with Locked interpolation.
 */
using GarveRo.Validation;
using SynoLio;
using SynoLio.Variables;


namespace GarveRo
{
    public class DataVariable : Variable
    {
        public string InputVarName { get; set; }
        public DataInterpolationType InterpolationMethod { get; set; }

        public DataVariable(string name) : base(name, ModelTreeNodeType.DataVariable)
        {
            InterpolationMethod       = DataInterpolationType.Locked;
            IsDataVariable            = true;
        }
    }
}
