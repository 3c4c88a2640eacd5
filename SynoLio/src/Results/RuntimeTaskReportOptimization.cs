using System;
using System.Collections;
using System.Collections.Generic;

namespace SynoLio.Results
{
  /// <summary>
  /// The report of an optimization run: the parameters varied and the payoff elements, and one
  /// record per trial run, kept in memory while the search goes on.
  /// </summary>
  public class RuntimeTaskReportOptimization : RuntimeTaskReportBase
  {
    /// <summary>
    /// One trial run: its payoff, one value per field (FieldInfos) and the seed it ran with.
    /// IsImprovement is set when the payoff beats every earlier trial's.
    /// </summary>
    public class Record
    {
      public int Iteration { get; set; }
      public double Payoff { get; set; }
      public IEnumerable FieldValues { get; set; }
      public int Seed { get; set; }
      public bool IsImprovement { get; set; }
    }

    /// <summary>
    /// A parameter or a payoff element, by entity type, entity and variable.
    /// </summary>
    public class FieldInfo
    {
      public string DisplayName { get; set; }
      public string EntityType { get; set; }
      public string EntityName { get; set; }
      public string VariableName { get; set; }
    }

    /// <summary>
    /// The parameters first, then the payoff elements from PayoffNameStartIndex on; Times and
    /// CalendarTimes hold each field's time.
    /// </summary>
    public FieldInfo[] FieldInfos { get; set; } = new FieldInfo[0];
    public int PayoffNameStartIndex { get; set; }
    public bool UsingCalendarTime { get; set; }
    public double[] Times { get; set; } = new double[0];
    public DateTime[] CalendarTimes { get; set; } = new DateTime[0];

    /// <summary>
    /// Every trial in the order run, and the improvements among them.
    /// </summary>
    public List<Record> Records { get; } = new List<Record>();
    public List<Record> ImprRecords { get; } = new List<Record>();
  }
}
