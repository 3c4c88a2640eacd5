/*
 * An auxiliary variable adapter: its equation body, wrapped variable, constant flags, and
 * precedents for sequencing.
 */
using SynoLio;

namespace GarveRo.Adapter
{
    public interface IAuxiliary : IAcceptsModelVisitor, ICanBeSequenced, IModelTreeNode
    {
        string ActionBody { get; }
        AuxiliaryVariable MyAuxiliaryVariable { get; }
        bool IsLiteralConstant { get; }
        bool IsConstant { get; }
    }
}
