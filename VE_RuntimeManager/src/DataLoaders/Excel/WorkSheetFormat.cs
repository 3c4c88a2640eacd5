/*
 * Layouts a worksheet can be classified as, including Unknown and Empty.
 */
namespace VE_RuntimeManager.DataLoaders.Excel;
public enum WorkSheetFormat
{
    Tidy,
    Relational,
    TimeAcross,
    TimeDown,
    Unknown,
    EntityFormat,
    Empty
}
