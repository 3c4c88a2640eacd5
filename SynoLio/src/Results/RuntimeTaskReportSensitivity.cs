using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using SynoLio.SensitivityExport;

namespace SynoLio.Results
{
  /// <summary>
  /// The report of a sensitivity run: what was varied and saved, the run's time grid, and one
  /// record per iteration. It is written as it goes to a binary .vsrp file
  /// (RuntimeTaskReportSensitivity.Binary.cs) or to tidy CSV files, and kept in memory when asked.
  /// </summary>
  public partial class RuntimeTaskReportSensitivity : RuntimeTaskReportBase
  {
    /// <summary>
    /// The results of one iteration.
    /// </summary>
    public class Record
    {
      public int Iteration { get; set; }

      /// <summary>
      /// One value per parameter (ParamInfos); NaN where the parameter was not set.
      /// </summary>
      public double[] Parameters { get; set; }

      /// <summary>
      /// One series per saved field (FieldInfos), one value per saved time.
      /// </summary>
      public double[][] Values { get; set; }

      public int NoiseSeed { get; set; }
      public int SensitivitySeed { get; set; }
    }

    /// <summary>
    /// A varied parameter or a saved field, by entity type, entity and variable.
    /// </summary>
    public class FieldInfo
    {
      public string EntityType { get; set; }
      public string EntityName { get; set; }
      public string VariableName { get; set; }
    }

    public string BinaryFilePath { get; set; }

    public FieldInfo[] ParamInfos { get; set; } = new FieldInfo[0];
    public FieldInfo[] FieldInfos { get; set; } = new FieldInfo[0];

    /// <summary>
    /// The records kept in memory, in the order the iterations ran.
    /// </summary>
    public List<Record> Records { get; } = new List<Record>();

    /// <summary>
    /// The entity types of the last iteration written to the tidy CSV files.
    /// </summary>
    public Dictionary<string, SensitivityEntityType> SensitivityEntityTypes { get; set; }

    public bool IsRelativeTime { get; set; }

    // Relative time: the run's and the save grid's start, end and step, and their times.
    public double StartTime { get; set; }
    public double EndTime { get; set; }
    public double Timestep { get; set; }
    public double[] TimeStamp { get; set; }
    public double SaveStartTime { get; set; }
    public double SaveEndTime { get; set; }
    public double SaveTimestep { get; set; }
    public double[] SaveTimeStamps { get; set; }

    // Calendar time: the same as dates.
    public DateTime CalendarStartTime { get; set; }
    public DateTime CalendarEndTime { get; set; }
    public TimeSpan CalendarTimestep { get; set; }
    public DateTime[] TimeSlices { get; set; }
    public DateTime SaveCalendarStartTime { get; set; }
    public DateTime SaveCalendarEndTime { get; set; }
    public TimeSpan SaveCalendarTimestep { get; set; }
    public DateTime[] SaveTimeSlices { get; set; }

    /// <summary>
    /// The text of each saved time, as the tidy CSV files write it.
    /// </summary>
    public string[] TimeSliceStrings { get; set; }

    /// <summary>
    /// One flag per time of the run: 1 where it is a saved time, else 0.
    /// </summary>
    public int[] HasSaveTimes { get; set; }

    /// <summary>
    /// The number of times of the run (TimeStamp or TimeSlices).
    /// </summary>
    public int TimeCount => (IsRelativeTime ? TimeStamp?.Length : TimeSlices?.Length) ?? 0;

    /// <summary>
    /// Takes what the run varies and what it saves.
    /// </summary>
    public void InitParams(SensitivityParameterInfo[] parameters, SensitivitySaveListInfo[] saveList)
    {
      ParamInfos = parameters.Select(ToFieldInfo).ToArray();
      FieldInfos = saveList.Select(ToFieldInfo).ToArray();
    }

    private static FieldInfo ToFieldInfo(SensBaseInfo info)
    {
      return new FieldInfo { EntityType = info.EntityType, EntityName = info.EntityName, VariableName = info.VariableName };
    }

    /// <summary>
    /// Keeps the results of one iteration in Records.
    /// </summary>
    public void CreateNewRecord(int iteration, double[] parameters, double[][] values, int noiseSeed, int sensitivitySeed)
    {
      Records.Add(new Record
      {
        Iteration = iteration,
        Parameters = parameters,
        Values = values,
        NoiseSeed = noiseSeed,
        SensitivitySeed = sensitivitySeed,
      });
    }

    #region Time slices

    private const double DaysPerMonth = 31, DaysPerYear = 366; // as TimeControl counts them

    /// <summary>
    /// Fills what the report lacks of its time grid from the time fields: the times (from start to
    /// end inclusive, by the step), the saved times (the flagged times, else the save grid, else
    /// every time), the flags, and the text of the saved times. A calendar grid steps in whole
    /// months or years when its step is one (CalendarTimestep per Timestep is 31 or 366 days).
    /// Does nothing for a null report.
    /// </summary>
    public static void SetTimeSlices(RuntimeTaskReportSensitivity report)
    {
      if (report == null)
      {
        return;
      }

      if (report.IsRelativeTime)
      {
        report.TimeStamp ??= RelativeGrid(report.StartTime, report.EndTime, report.Timestep);
        report.SaveTimeStamps ??= Flagged(report.TimeStamp, report.HasSaveTimes)
          ?? RelativeGrid(report.SaveStartTime, report.SaveEndTime, report.SaveTimestep) ?? report.TimeStamp;
        report.HasSaveTimes ??= Flags(report.TimeStamp, report.SaveTimeStamps,
          (a, b) => Math.Abs(a - b) < 1e-9 ? 0 : a.CompareTo(b));
        report.TimeSliceStrings ??= report.SaveTimeStamps?.Select(t => t.ToString(CultureInfo.InvariantCulture)).ToArray();
      }
      else
      {
        var daysPerUnit = report.Timestep > 0 ? report.CalendarTimestep.TotalDays / report.Timestep : 0;
        report.TimeSlices ??= CalendarGrid(report.CalendarStartTime, report.CalendarEndTime, report.CalendarTimestep, daysPerUnit);
        report.SaveTimeSlices ??= Flagged(report.TimeSlices, report.HasSaveTimes)
          ?? CalendarGrid(report.SaveCalendarStartTime, report.SaveCalendarEndTime, report.SaveCalendarTimestep, daysPerUnit)
          ?? report.TimeSlices;
        report.HasSaveTimes ??= Flags(report.TimeSlices, report.SaveTimeSlices, (a, b) => a.CompareTo(b));
        report.TimeSliceStrings ??= report.SaveTimeSlices?.Select(FormatTime).ToArray();
      }
    }

    private static string FormatTime(DateTime time) => time.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);

    private static double[] RelativeGrid(double start, double end, double step)
    {
      if (!(step > 0) || end < start)
      {
        return null;
      }
      var count = (int)Math.Floor((end - start) / step + 1e-9) + 1;
      return Enumerable.Range(0, count).Select(i => start + i * step).ToArray();
    }

    private static DateTime[] CalendarGrid(DateTime start, DateTime end, TimeSpan step, double daysPerUnit)
    {
      if (step <= TimeSpan.Zero || end < start)
      {
        return null;
      }
      var period = Math.Abs(daysPerUnit - DaysPerMonth) < 1e-6 ? CustomPeriod.Monthly
        : Math.Abs(daysPerUnit - DaysPerYear) < 1e-6 ? CustomPeriod.Annual : CustomPeriod.None;
      var metronome = period == CustomPeriod.None
        ? new VMetronomeFast(start, end, step)
        : new VMetronomeFast(start, end, period, step.TotalDays / daysPerUnit, step);

      var dates = new List<DateTime>();
      for (var date = start; date <= end; date = metronome.GetTimeOfNextTick(date))
      {
        dates.Add(date);
      }
      return dates.ToArray();
    }

    private static T[] Flagged<T>(T[] times, int[] flags)
    {
      return times == null || flags == null ? null : times.Where((t, i) => i < flags.Length && flags[i] != 0).ToArray();
    }

    /// <summary>
    /// Flags each of the ascending times that is among the ascending saved times.
    /// </summary>
    private static int[] Flags<T>(T[] times, T[] saved, Func<T, T, int> compare)
    {
      if (times == null || saved == null)
      {
        return null;
      }
      var flags = new int[times.Length];
      for (int i = 0, j = 0; i < times.Length; i++)
      {
        while (j < saved.Length && compare(saved[j], times[i]) < 0)
        {
          j++;
        }
        flags[i] = j < saved.Length && compare(saved[j], times[i]) == 0 ? 1 : 0;
      }
      return flags;
    }

    #endregion

    #region Tidy CSV

    private readonly Dictionary<string, StreamWriter> _tidyWriters = new Dictionary<string, StreamWriter>();

    /// <summary>
    /// Writes one iteration's values to the tidy CSV files, one file per entity type beside
    /// filePath ("run.csv" and type "person" give "run_person.csv"), each with the header
    /// Run,Time,Entity ID, the type's parameters and fields, and one row per entity and saved
    /// time. A value the entity lacks, or NaN, is left empty.
    /// </summary>
    public void AddDataToTidyCsvFiles(Dictionary<string, SensitivityEntityType> entityTypes, string filePath, int iteration)
    {
      if (TimeSliceStrings == null)
      {
        SetTimeSlices(this);
      }
      var times = TimeSliceStrings ?? new string[0];

      foreach (var pair in entityTypes)
      {
        var type = pair.Value;
        var writer = GetTidyWriter(filePath, pair.Key, type);
        var line = new StringBuilder();
        foreach (var entity in type.Entities)
        {
          for (var t = 0; t < times.Length; t++)
          {
            line.Clear();
            line.Append(iteration.ToString(CultureInfo.InvariantCulture)).Append(',').Append(CsvText(times[t]))
              .Append(',').Append(CsvText(entity.Key));
            foreach (var name in type.Parameters)
            {
              line.Append(',');
              if (entity.Value.Parameters.TryGetValue(name, out var value))
              {
                line.Append(CsvNumber(value));
              }
            }
            foreach (var name in type.Fields)
            {
              line.Append(',');
              if (entity.Value.Fields.TryGetValue(name, out var series) && series != null && t < series.Length)
              {
                line.Append(CsvNumber(series[t]));
              }
            }
            writer.WriteLine(line.ToString());
          }
        }
        writer.Flush();
      }
    }

    /// <summary>
    /// Closes the tidy CSV files.
    /// </summary>
    public void CloseTidyCsvWriters()
    {
      foreach (var writer in _tidyWriters.Values)
      {
        writer.Dispose();
      }
      _tidyWriters.Clear();
    }

    /// <summary>
    /// The file's path for an entity type: filePath's name with "_" and the type appended.
    /// </summary>
    private static string GetTidyCsvFilePath(string filePath, string entityType)
    {
      var safeType = new string(entityType.Select(c => Path.GetInvalidFileNameChars().Contains(c) ? '_' : c).ToArray());
      var extension = Path.GetExtension(filePath);
      var fileName = Path.GetFileNameWithoutExtension(filePath) + "_" + safeType + (string.IsNullOrEmpty(extension) ? ".csv" : extension);
      return Path.Combine(Path.GetDirectoryName(Path.GetFullPath(filePath)), fileName);
    }

    private StreamWriter GetTidyWriter(string filePath, string entityType, SensitivityEntityType type)
    {
      if (!_tidyWriters.TryGetValue(entityType, out var writer))
      {
        writer = new StreamWriter(GetTidyCsvFilePath(filePath, entityType), false, Encoding.UTF8);
        writer.WriteLine(string.Join(",", new[] { "Run", "Time", "Entity ID" }.Concat(type.Parameters).Concat(type.Fields).Select(CsvText)));
        _tidyWriters.Add(entityType, writer);
      }
      return writer;
    }

    private static string CsvNumber(double value) => double.IsNaN(value) ? "" : value.ToString("R", CultureInfo.InvariantCulture);

    /// <summary>
    /// Quotes a text holding a comma, a quote or a line break, doubling its quotes.
    /// </summary>
    private static string CsvText(string text)
    {
      if (string.IsNullOrEmpty(text) || text.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0)
      {
        return text ?? "";
      }
      return "\"" + text.Replace("\"", "\"\"") + "\"";
    }

    #endregion
  }
}
