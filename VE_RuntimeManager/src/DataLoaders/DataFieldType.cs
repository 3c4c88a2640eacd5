/*
 * Role of a data field: key, variable, attribute, or skipped.
 */
namespace VE_RuntimeManager.DataLoaders
{
    public enum DataFieldType
    {
        Key,
        Variable,
        Attribute,
        Skip
    }
}
