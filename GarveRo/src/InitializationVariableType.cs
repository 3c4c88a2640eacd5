/*
 * Classifies an initialization variable: stock or constant, local cause, or referenced cause.
 */
namespace GarveRo
{
    public enum InitializationVariableType
    {
        StockOrConstant,
        LocalCause,
        ReferencedCause
    }
}
