/*
 * Holds a list of sensitivity parameters, each pairing an entity type, an entity and a variable
 * with the distribution to sample for it. Clone copies the list deeply, cloning every parameter
 * and its distribution. Equality compares parameters position by position, so the same items in a
 * different order are unequal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SynoLio.Naming;

namespace SynoLio.Results
{
  /// <summary>
  /// Collection of Optimization parameters. Used for model optimization and replications.
  /// </summary>
  public class SensitivityParameters : ISensitivityParameters, ICloneable
  {
    /// <summary>
    /// The list is created once and has no setter, so Clone adds to the new instance's list instead
    /// of assigning one.
    /// </summary>
    public IList<ISensitivityParameter> Items { get; } = new List<ISensitivityParameter>();

    public object Clone()
    {
      {
        var result = new SensitivityParameters();
        foreach (var item in Items)
        {
          result.Items.Add((ISensitivityParameter)item.Clone());
        }
        return result;
      }
    }
    /// <seealso cref="object.ToString()"/>
    public override string ToString() { return "<Params>"; }
    /// <inheritdoc />
    public override bool Equals(object obj) { return obj is SensitivityParameters other && Equals(other); }

    protected bool Equals(SensitivityParameters other)
    {
      {
        if (Items == null)
        {
          return other.Items == null;
        }

        if (Items.Count() != other.Items.Count())
        {
          return false;
        }
        for (int i = 0; i < Items.Count; i++)
        {
          if (!Items.ElementAt(i).Equals(other.Items.ElementAt(i)))
          {
            return false;
          }
        }
        return true;
      }
    }

    /// <inheritdoc />
    public override int GetHashCode() { return Items?.ToArray()?.Aggregate(0, (sum, item) => unchecked(sum + item.GetHashCode())) ?? 0; }
  }
  public class SensitivityParameter : ISensitivityParameter, ICloneable
  {
    /// <inheritdoc />
    public ISensitivityDistribution Distribution { get; set; }
      = SensitivityDistributionBase.GetDistribution(SensitivityDistributionType.Uniform);

    /// <summary>
    /// Set only through EntityType, which recomputes it with the naming service on every
    /// assignment. It stays null until EntityType is first assigned.
    /// </summary>
    public string NormalizedEntityType { get; private set;  }
    private string _entityType;
    public string EntityType {
      get  => _entityType;
      set
      {
        _entityType = value;
        NormalizedEntityType = NamingService.GetCollectionRuntimeNameFromCollectionName(_entityType);
      }
    }

    public string Variable { get; set; }
    public string EntityID { get; set; }

    /// <inheritdoc />
    public object Clone()
    {
      // Assigning EntityType through its setter recomputes NormalizedEntityType on the copy. A
      // null Distribution stays null.
      return new SensitivityParameter
      {
        EntityType = EntityType,
        Variable = Variable,
        EntityID = EntityID,
        Distribution = Distribution?.Clone() as ISensitivityDistribution,
      };
    }

    protected bool Equals(SensitivityParameter other)
    {
      if (other == null)
      { return false; }

      // string.Equals here is ordinal and case-sensitive. The distribution comparison uses the
      // distribution's own Equals, which compares type and parameter slots.
      return string.Equals(Variable, other.Variable)
             && string.Equals(EntityType, other.EntityType)
             && string.Equals(EntityID, other.EntityID)
             && Distribution.Equals(other.Distribution);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
      unchecked
      {
        var hashCode = 0;
        // Each non-null field is folded in by multiplying by 397 and then applying XOR, and null
        // fields are skipped. For example, with only Variable set, the result is (0 * 397) ^
        // Variable.GetHashCode(), which is just the variable's hash.
        if (Distribution != null) hashCode = (hashCode * 397) ^ Distribution.GetHashCode();
        if (Variable != null) hashCode = (hashCode * 397) ^ Variable.GetHashCode();
        if (EntityType != null) hashCode = (hashCode * 397) ^ EntityType.GetHashCode();
        if (EntityID != null) hashCode = (hashCode * 397) ^ EntityID.GetHashCode();
        return hashCode;
      }
    }
  }
}
