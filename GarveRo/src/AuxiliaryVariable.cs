/*
 * Auxiliary variable that counts as built-in when it is a collection's Count or one of the Model
 * entity's five time or seed variables.
 */
using SynoLio;

namespace GarveRo;

public class AuxiliaryVariable : Variable
{
    public override bool IsBuiltIn
    {
        get
        {
            if((Parent is not null) && (Parent is VCollection) && (Name == "Count")) return true;
            var IsModelTimeNode = (Parent is not null) && (Parent is EntityType) && (((IHasName)Parent).Name == "Model");
            var VarName = Name;

            // Names are compared exactly, including case and spacing.
            return IsModelTimeNode &&
            (VarName == "Time" || VarName == "Time Step" || VarName == "Initial Time" || VarName == "Final Time" || VarName == "Noise Seed");
        }
    }

    public AuxiliaryVariable(string name) : base(name, ModelTreeNodeType.Aux) {}
}
