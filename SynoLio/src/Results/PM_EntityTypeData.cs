using System;
using System.Collections.Generic;
using System.Linq;
using SynoLio.Entity;
using SynoLio.Naming;
using SynoLio.Variables;

namespace SynoLio.Results
{
  /// <summary>
  /// Post Mortem data of one entity type: its attribute and saved variable names and its entities.
  /// </summary>
  [Serializable]
  public class PM_EntityTypeData
  {
    private readonly List<PM_EntityData> m_entities = new List<PM_EntityData>();

    public PM_EntityTypeData(string entityTypeName, string[] attributeNames, string[] variableNames)
    {
      EntityTypeName = entityTypeName;
      AttributeNames = attributeNames;
      NormalizedAttributeNames = attributeNames.Select(a => a.FromUserInputForm(false)).ToArray();
      VariableNames = variableNames;
      AttributeDistinctValues = attributeNames.Select(a => new List<string>()).ToArray();
    }

    public string EntityTypeName { get; }
    public string[] AttributeNames { get; }
    public int NumberOfAttributes => AttributeNames.Length;

    /// <summary>
    /// The attribute names as runtime names ("Home City" gives "home_city"), in the order of
    /// AttributeNames; GetAttributeIndex looks names up here.
    /// </summary>
    public string[] NormalizedAttributeNames { get; }

    public string[] VariableNames { get; }
    public PM_EntityData[] Entities => m_entities.ToArray();

    public string[] EntityNames => m_entities.Select(e => e.UniqueName).ToArray();

    /// <summary>
    /// The entity of this unique name; null when the run had none.
    /// </summary>
    public PM_EntityData GetEntityData(string entityName) => m_entities.FirstOrDefault(e => e.UniqueName == entityName);

    /// <summary>
    /// The distinct values of each attribute over all entities, in the order first seen.
    /// </summary>
    public List<string>[] AttributeDistinctValues { get; }

    public ValueHistoryType[] HistoryTypes { get; set; }
    public ValueHistoryType[] SavedDataHistoryTypes { get; private set; }

    public ValueHistoryType[] GetSavedDataHistoryTypes()
    {
      SavedDataHistoryTypes = HistoryTypes?.ToArray();
      return SavedDataHistoryTypes;
    }

    public int? GetVariableIndex(string variableName) => IndexOf(VariableNames, variableName);

    public int? GetAttributeIndex(string attributeName) => IndexOf(NormalizedAttributeNames, attributeName);

    private static int? IndexOf(string[] names, string name)
    {
      var idx = Array.IndexOf(names, name);
      return idx < 0 ? (int?)null : idx;
    }

    /// <summary>
    /// Adds the results of one entity of the run.
    /// </summary>
    public PM_EntityData AddEntity(VE_EntityTypeBase entity, UIDManager uidManager)
    {
      var entityData = new PM_EntityData(this, entity, AttributeNames.Length, uidManager);
      m_entities.Add(entityData);
      UpdateDistinctValues(entityData);
      return entityData;
    }

    public void UpdateDistinctValues(PM_EntityData entityData)
    {
      if (entityData.AttrValueLogs == null)
        return;
      for (var i = 0; i < AttributeDistinctValues.Length && i < entityData.AttrValueLogs.Length; i++)
      {
        foreach (var value in entityData.AttributeValues(i))
        {
          if (!AttributeDistinctValues[i].Contains(value))
            AttributeDistinctValues[i].Add(value);
        }
      }
    }
  }

  /// <summary>
  /// The attribute changes of one entity in time order.
  /// </summary>
  [Serializable]
  public class AttributeChangesList
  {
    private readonly List<AttributeChange> m_changes = new List<AttributeChange>();
    private SortedList<int, AttributeChange> m_sorted;

    public int ChangesCount => m_changes.Count;

    /// <summary>
    /// Keyed by position: ordered by time slice, then by the order within the slice, then by
    /// attribute.
    /// </summary>
    public SortedList<int, AttributeChange> ChangesList
    {
      get
      {
        if (m_sorted == null)
        {
          m_sorted = new SortedList<int, AttributeChange>();
          foreach (var change in m_changes.OrderBy(c => c.TimeSlice).ThenBy(c => c.Sequence).ThenBy(c => c.AttributeIndex))
            m_sorted.Add(m_sorted.Count, change);
        }
        return m_sorted;
      }
    }

    public void AddChange(int attributeIndex, int timeSlice, string attributeValue, int valueIndex, int sequence)
    {
      m_changes.Add(new AttributeChange
      {
        AttributeIndex = attributeIndex,
        TimeSlice = timeSlice,
        AttributeValue = attributeValue,
        ValueIndex = valueIndex,
        Sequence = sequence
      });
      m_sorted = null;
    }
  }

  [Serializable]
  public class AttributeChange
  {
    public int AttributeIndex { get; set; }
    public int TimeSlice { get; set; }
    public string AttributeValue { get; set; }
    public int ValueIndex { get; set; }
    public int Sequence { get; set; }
  }
}
