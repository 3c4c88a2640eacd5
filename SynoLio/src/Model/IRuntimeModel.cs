using System;
using System.Collections.Generic;

namespace SynoLio.Model
{
    /// <summary>
    /// A model while it runs: its clock, which generated code reads as MyRuntimeModel.RTModel_*,
    /// its input, its errors and its control.
    /// </summary>
    public interface IRuntimeModel
    {
        int RTModel_NumberOfTimeSlices { get; }
        int RTModel_CurrentTimeSlice { get; }
        double RTModel_CurrentTimeStamp { get; }
        DateTime RTModel_CurrentSimDateTime { get; }
        double RTModel_InitialTime { get; }
        double RTModel_FinalTime { get; }
        double RTModel_RelativeTimeStep { get; }

        bool Aborted { get; }
        bool CompletedSuccessfully { get; }
        int Iteration { get; set; }
        VentityRandomServer MyVentityRandomServer { get; set; }
        int? RandomSeed { get; set; }
        List<VModelRuntimeError> ModelErrors { get; }
        List<VModelRuntimeError> ModelWarnings { get; }

        List<IModelInputData> RuntimeInputData { get; set; }
        List<IModelTimeSeriesData> TimeSeriesData { get; set; }
        List<int> DataTimeSlices { get; set; }
        List<Dictionary<int, List<DateTime>>> MapDataTimeSlicesToCalendarTimeKeys { get; set; }
        List<Dictionary<int, List<double>>> MapDataTimeSlicesToRelativeTimeKeys { get; set; }
        void FindDataTimeSlices();

        bool IsRelativeTime { get; }
        DateTime StartTime { get; }
        DateTime EndTime { get; }
        DateTime[] TimeSliceDates { get; }

        void RunTheModel();
        void Abort();
        void AddError(VModelRuntimeError error);
        void NotifyTaskAborted();
    }

    /// <summary>
    /// The task a runtime model runs for.
    /// </summary>
    public interface IRuntimeTaskBase
    {
    }

    /// <summary>
    /// Thrown when a run is stopped on request.
    /// </summary>
    public class RuntimeAbortException : VenUtils.RuntimeExceptionBase
    {
        public RuntimeAbortException() : base("The run was aborted.")
        {
        }
    }
}
