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
    /// The variables a run saves.
    /// </summary>
    public interface IModelSaveList : ICloneable
    {
    }

    /// <summary>
    /// An analysis attached to a run: optimization or sensitivity.
    /// </summary>
    public interface IModelAnalysisConfig
    {
    }

    /// <summary>
    /// A data set a run reads.
    /// </summary>
    public interface IModelDataNode
    {
    }

    /// <summary>
    /// One data file of a data set.
    /// </summary>
    public interface IModelDataSetFile
    {
    }

    public interface IModelInputDataManager
    {
    }

    public interface IModelTimeSeriesDataManager
    {
    }
}
