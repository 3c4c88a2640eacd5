/*
 * Kinds of content layout a data file can hold.
 */
namespace VE_RuntimeManager.DataLoaders.HelperClasses;

public enum FileContentType
{
    Tidy,
    TabularAcross,
    TabularDown,
    Relational,
    FirstExcelFormat,
    Other
}
