/// <summary>
/// Role of a spreadsheet column, assigned to each header cell by TidyColumns.
/// </summary>
public enum ExcelColumnMappingType
{
    Attribute,
    Variable,
    LookupTable,
    Other
}
