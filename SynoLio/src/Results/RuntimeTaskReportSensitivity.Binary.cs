using System;
using System.IO;
using System.Linq;
using System.Text;

namespace SynoLio.Results
{
  /// <summary>
  /// The binary .vsrp file: the header ("VSRP" and the format version), then blocks, each a kind
  /// byte and its content: one metadata block, then one record block per iteration. Strings and
  /// arrays may be null (a string is a present flag and its text; an array its length, -1 for
  /// null, and its items; a date its ToBinary value; a time span its ticks).
  /// </summary>
  public partial class RuntimeTaskReportSensitivity
  {
    private static readonly byte[] FileMagic = Encoding.ASCII.GetBytes("VSRP");
    private const int FormatVersion = 2;
    private const byte MetaDataBlock = 1, RecordBlock = 2;

    private BinaryWriter _binaryWriter;
    private bool _metaDataWritten;

    /// <summary>
    /// Starts the .vsrp file at path, replacing any file there, with the header.
    /// </summary>
    public void CreateOutputFile(string path)
    {
      CloseOutputFile();
      _binaryWriter = new BinaryWriter(new FileStream(path, FileMode.Create, FileAccess.Write), Encoding.UTF8);
      _binaryWriter.Write(FileMagic);
      _binaryWriter.Write(FormatVersion);
      _metaDataWritten = false;
    }

    /// <summary>
    /// Writes the metadata block, once, before any record.
    /// </summary>
    public void AddReportMetaDataToBinaryFile(string name, string filepath, string uniqueId,
      FieldInfo[] fieldInfos, FieldInfo[] paramInfos,
      double startTime, double endTime, double timestep, bool isRelativeTime,
      double[] timeStamp, DateTime[] timeSlices, string[] timeSliceStrings,
      DateTime calendarStartTime, DateTime calendarEndTime, TimeSpan calendarTimestep,
      double saveStartTime, double saveEndTime, double saveTimestep, double[] saveTimeStamps,
      DateTime saveCalendarStartTime, DateTime saveCalendarEndTime, TimeSpan saveCalendarTimestep,
      DateTime[] saveTimeSlices, int[] hasSaveTimes)
    {
      var w = OpenWriter();
      if (_metaDataWritten)
      {
        throw new InvalidOperationException("The report's metadata is already written.");
      }
      w.Write(MetaDataBlock);
      WriteString(w, name);
      WriteString(w, filepath);
      WriteString(w, uniqueId);
      WriteInfos(w, fieldInfos);
      WriteInfos(w, paramInfos);
      w.Write(startTime);
      w.Write(endTime);
      w.Write(timestep);
      w.Write(isRelativeTime);
      WriteArray(w, timeStamp, w.Write);
      WriteArray(w, timeSlices, d => w.Write(d.ToBinary()));
      WriteArray(w, timeSliceStrings, s => WriteString(w, s));
      w.Write(calendarStartTime.ToBinary());
      w.Write(calendarEndTime.ToBinary());
      w.Write(calendarTimestep.Ticks);
      w.Write(saveStartTime);
      w.Write(saveEndTime);
      w.Write(saveTimestep);
      WriteArray(w, saveTimeStamps, w.Write);
      w.Write(saveCalendarStartTime.ToBinary());
      w.Write(saveCalendarEndTime.ToBinary());
      w.Write(saveCalendarTimestep.Ticks);
      WriteArray(w, saveTimeSlices, d => w.Write(d.ToBinary()));
      WriteArray(w, hasSaveTimes, w.Write);
      _metaDataWritten = true;
    }

    /// <summary>
    /// Writes one iteration's record, after the metadata block: its parameters, values and the seeds it ran with.
    /// </summary>
    public void AddRecordToBinaryFile(int iteration, double[] parameters, double[][] values, int noiseSeed, int sensitivitySeed)
    {
      var w = OpenWriter();
      w.Write(RecordBlock);
      w.Write(iteration);
      WriteArray(w, parameters, w.Write);
      WriteArray(w, values, series => WriteArray(w, series, w.Write));
      w.Write(noiseSeed);
      w.Write(sensitivitySeed);
    }

    /// <summary>
    /// Ends the .vsrp file and closes it. Does nothing when no file is open.
    /// </summary>
    public void CloseOutputFile()
    {
      if (_binaryWriter == null)
      {
        return;
      }
      _binaryWriter.Dispose();
      _binaryWriter = null;
    }

    /// <summary>
    /// Reads a report back from its .vsrp file: its metadata and every record (into Records).
    /// Filepath and BinaryFilePath become path. A block cut short at the end of the file (a run
    /// that stopped while writing) is left out.
    /// </summary>
    /// <exception cref="InvalidDataException">not a .vsrp file of this version, or no metadata</exception>
    public static RuntimeTaskReportSensitivity Load(string path)
    {
      var report = new RuntimeTaskReportSensitivity();
      var metaDataRead = false;
      using (var r = new BinaryReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read), Encoding.UTF8))
      {
        var magic = r.ReadBytes(FileMagic.Length);
        if (magic.Length != FileMagic.Length || !magic.SequenceEqual(FileMagic) || r.ReadInt32() != FormatVersion)
        {
          throw new InvalidDataException(path + " is not a sensitivity report of this version.");
        }
        try
        {
          while (r.BaseStream.Position < r.BaseStream.Length)
          {
            var kind = r.ReadByte();
            if (kind == MetaDataBlock && !metaDataRead)
            {
              report.ReadMetaData(r);
              metaDataRead = true;
            }
            else if (kind == RecordBlock && metaDataRead)
            {
              report.Records.Add(ReadRecord(r));
            }
            else
            {
              throw new InvalidDataException(path + " has a block out of place.");
            }
          }
        }
        catch (EndOfStreamException)
        {
          // The last block was cut short; the blocks before it stand.
        }
      }
      if (!metaDataRead)
      {
        throw new InvalidDataException(path + " holds no report metadata.");
      }
      report.Filepath = path;
      report.BinaryFilePath = path;
      return report;
    }

    private BinaryWriter OpenWriter()
    {
      if (_binaryWriter == null)
      {
        throw new InvalidOperationException("No .vsrp file is open; call CreateOutputFile first.");
      }
      return _binaryWriter;
    }

    private void ReadMetaData(BinaryReader r)
    {
      Name = ReadString(r);
      Filepath = ReadString(r);
      UniqueID = ReadString(r);
      FieldInfos = ReadInfos(r);
      ParamInfos = ReadInfos(r);
      StartTime = r.ReadDouble();
      EndTime = r.ReadDouble();
      Timestep = r.ReadDouble();
      IsRelativeTime = r.ReadBoolean();
      TimeStamp = ReadArray(r, r.ReadDouble);
      TimeSlices = ReadArray(r, () => DateTime.FromBinary(r.ReadInt64()));
      TimeSliceStrings = ReadArray(r, () => ReadString(r));
      CalendarStartTime = DateTime.FromBinary(r.ReadInt64());
      CalendarEndTime = DateTime.FromBinary(r.ReadInt64());
      CalendarTimestep = new TimeSpan(r.ReadInt64());
      SaveStartTime = r.ReadDouble();
      SaveEndTime = r.ReadDouble();
      SaveTimestep = r.ReadDouble();
      SaveTimeStamps = ReadArray(r, r.ReadDouble);
      SaveCalendarStartTime = DateTime.FromBinary(r.ReadInt64());
      SaveCalendarEndTime = DateTime.FromBinary(r.ReadInt64());
      SaveCalendarTimestep = new TimeSpan(r.ReadInt64());
      SaveTimeSlices = ReadArray(r, () => DateTime.FromBinary(r.ReadInt64()));
      HasSaveTimes = ReadArray(r, r.ReadInt32);
    }

    private static Record ReadRecord(BinaryReader r)
    {
      return new Record
      {
        Iteration = r.ReadInt32(),
        Parameters = ReadArray(r, r.ReadDouble),
        Values = ReadArray(r, () => ReadArray(r, r.ReadDouble)),
        NoiseSeed = r.ReadInt32(),
        SensitivitySeed = r.ReadInt32(),
      };
    }

    private static void WriteInfos(BinaryWriter w, FieldInfo[] infos)
    {
      WriteArray(w, infos, info =>
      {
        WriteString(w, info.EntityType);
        WriteString(w, info.EntityName);
        WriteString(w, info.VariableName);
      });
    }

    private static FieldInfo[] ReadInfos(BinaryReader r)
    {
      return ReadArray(r, () => new FieldInfo { EntityType = ReadString(r), EntityName = ReadString(r), VariableName = ReadString(r) });
    }

    private static void WriteString(BinaryWriter w, string text)
    {
      w.Write(text != null);
      if (text != null)
      {
        w.Write(text);
      }
    }

    private static string ReadString(BinaryReader r) => r.ReadBoolean() ? r.ReadString() : null;

    private static void WriteArray<T>(BinaryWriter w, T[] items, Action<T> writeItem)
    {
      w.Write(items?.Length ?? -1);
      if (items != null)
      {
        foreach (var item in items)
        {
          writeItem(item);
        }
      }
    }

    private static T[] ReadArray<T>(BinaryReader r, Func<T> readItem)
    {
      var length = r.ReadInt32();
      if (length < -1)
      {
        throw new InvalidDataException("A report array has length " + length + ".");
      }
      if (length == -1)
      {
        return null;
      }
      var items = new T[length];
      for (var i = 0; i < length; i++)
      {
        items[i] = readItem();
      }
      return items;
    }
  }
}
