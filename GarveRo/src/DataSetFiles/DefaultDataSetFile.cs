using SynoLio;

namespace GarveRo.DataSetFiles;

/// <summary>
/// This is the DataSetFile added by default to new VitalNet models.  It's needed in order to provide a placeholder for
/// data added by the user prior to importing an Excel spreadsheet.  
/// </summary>
public class DefaultDataSetFile : IModelDataSetFile, ICloneable 
{
    /// <summary>
    /// All names are fixed, so every instance is interchangeable; clones carry none of IsActive or
    /// Mapping.
    /// </summary>
    public string DisplayName { get { return "Default"; } }
    public string Name { get { return "Default"; } }
    public string UniqueID { get { return "0"; } }

    public object Clone() => new DefaultDataSetFile();


    public bool IsActive { get; set; }

    public IModelDataFileMapping Mapping { get; set; }

}
