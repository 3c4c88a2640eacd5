using System;
using System.Collections.Generic;

namespace SynoLio
{
    /// <summary>
    /// The settings of one model run (implemented by ModelRunConfig).
    /// </summary>
    public interface IModelRunConfig : ICloneable
    {
        string Guid { get; set; }
        string Name { get; set; }
        bool Enabled { get; set; }
        IModelSaveList SaveList { get; set; }
        IModelAnalysisConfig Analysis { get; set; }
        List<IModelDataNode> Data { get; set; }
        List<IModelDataNode> TimeSeriesData { get; set; }
        double InitialTime { get; set; }
        double FinalTime { get; set; }
        double Timestep { get; set; }
        string UnitOfTime { get; set; }
        int? RandomSeed { get; set; }
        bool UsingCalendarTime { get; set; }
        DateTime InitialCalendarTime { get; set; }
        DateTime FinalCalendarTime { get; set; }
        double InitialSaveTime { get; set; }
        double FinalSaveTime { get; set; }
        double SaveTimeStep { get; set; }
        DateTime InitialSaveCalendarTime { get; set; }
        DateTime FinalSaveCalendarTime { get; set; }
        string SensitivityFilePath { get; set; }
        string SensitivityFileFormat { get; set; }
        string SensitivityResultsInMemory { get; set; }
    }

    /// <summary>
    /// The variables a run saves (implemented by GarveRo.ModelSaveList). Its items tell the list
    /// through NotifyItemChanged when one of their values changes.
    /// </summary>
    public interface IModelSaveList : ICloneable
    {
        string Name { get; set; }
        string Guid { get; }
        List<IModelSaveListItem> Items { get; }
        bool SaveMacroVariables { get; }
        double SaveStep { get; }
        void NotifyItemChanged();
    }

    /// <summary>
    /// One value a save list keeps over time (implemented by GarveRo.ModelSaveListItem).
    /// FullFieldName is "Entity.Field".
    /// </summary>
    public interface IModelSaveListItem : ICloneable
    {
        string FieldName { get; }
        string EntityName { get; }
        string FullFieldName { get; }
        bool Enabled { get; }
        bool FinalTime { get; }
        int? StartTime { get; }
        int? EndTime { get; }
        int? Interval { get; }
    }

    /// <summary>
    /// An analysis attached to a run: optimization or sensitivity. Run configs refer to it by Guid.
    /// </summary>
    public interface IModelAnalysisConfig
    {
        string Guid { get; }
    }

    /// <summary>
    /// A data set, or a data file, that a run reads. Runs refer to it by UniqueID.
    /// </summary>
    public interface IModelDataNode
    {
        string Name { get; }
        string UniqueID { get; }
        bool IsActive { get; set; }
    }

    /// <summary>
    /// One data file of a data set (implemented by GarveRo's DefaultDataSetFile, ExternalDataSetFile
    /// and BuiltinDataSetFile). Mapping is null unless the file carries time-series column
    /// mappings.
    /// </summary>
    public interface IModelDataSetFile : IModelDataNode, ICloneable
    {
        string DisplayName { get; }
        IModelDataFileMapping Mapping { get; set; }
    }

    /// <summary>
    /// The column mappings of one time-series data file (implemented by
    /// GarveRo.DataEntityTypes.ModelDataFileMapping). WriteData saves it to the given file.
    /// </summary>
    public interface IModelDataFileMapping
    {
        string Name { get; set; }
        string Guid { get; }
        string TimeSeriesDataDescription { get; }
        ListOfMappings Mappings { get; }
        IModelDataSetFile File { get; set; }
        void WriteData(string filePath);
    }

    public interface IModelInputDataManager
    {
    }

    public interface IModelTimeSeriesDataManager
    {
    }
}
