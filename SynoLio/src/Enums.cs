namespace SynoLio
{
    /// <summary>
    /// Calendar period of a run whose unit of time is a month or a year (see TimeControl).
    /// </summary>
    public enum CustomPeriod
    {
        None,
        Monthly,
        Annual,
    }

    /// <summary>
    /// State of one entry of a process list; Ready and Passed entries may still be drawn.
    /// </summary>
    public enum ProcessListStatus
    {
        Ready,
        Passed,
        Failed,
        Used,
    }

    /// <summary>
    /// When a triggered action runs; the default, NoSchedule, means it is not scheduled.
    /// </summary>
    public enum ActionScheduleTypes
    {
        NoSchedule = 0,
        StartOfPeriod,
        EndOfPeriod,
        Occurs,
        ATTIME,
    }
}
