using System;
using System.Linq;
using System.Collections.Generic;
using SynoLio.Attributes;
using SynoLio.Entity;
using SynoLio.Variables;

namespace SynoLio.Results
{
  /// <summary>
  /// Post Mortem Entity Data.
  /// </summary>
  [Serializable]
  public class PM_EntityData
  {
    private AttributeChangesList m_attributeChangesList;

    internal PM_EntityData(PM_EntityTypeData entityType)
    {
      EntityTypeData = entityType;
      IsSelected = true;
    }

    internal PM_EntityData(PM_EntityTypeData entityTypeData, VE_EntityTypeBase veetb, int nAttributes, UIDManager myUIDManager)
    {
      EntityTypeData = entityTypeData;
      IsSelected = true;
      UniqueName = myUIDManager.UIDName(veetb.EntityUID);
      ActiveStart = veetb.ActiveStartIndex;
      ActiveEnd = veetb.ActiveEndIndex;
      NumberOfTimeSlices = veetb.MyRuntimeModel.RTModel_NumberOfTimeSlices;
      ResultOffsets = veetb.ResultOffsets;
      ResultValues = veetb.ResultsValues;
      RawDataValues = veetb.RawDataValues;
      AttrValueLogs = veetb.AttributeValueLogs;
    }

    /// <summary>
    /// Gets the PM_EntityTypeData that this particular instance is a part of.
    /// </summary>
    public PM_EntityTypeData EntityTypeData { get; private set; }

    /// <summary>
    /// Gets or sets the Active Start time slice index. Used for time slice optimization.
    /// </summary>
    public int ActiveStart { get; set; }
    /// <summary>
    /// Gets or sets the Active End time slice index. Used for time slice optimization.
    /// </summary>
    public int ActiveEnd { get; set; }
    /// <summary>
    /// Gets or sets the Entities Result Data.
    /// </summary>
    public double[] ResultValues { get; set; }

    /// <summary>
    /// Gets or sets the offsets into the `ResultsValues` array of the specific variables.
    /// To get the actual value of the variable at a certain time slice, you perform `ResultsValues[ResultOffsets + time]`
    /// </summary>
    public int[] ResultOffsets { get; set; }

    /// <summary>
    /// Gets or sets the number of time slices in the Entity.
    /// </summary>
    public int NumberOfTimeSlices { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the entity is checked in the Entity Type Results Tree.
    /// </summary>
    public bool IsSelected { get; set; }

    /// <summary>
    /// Gets or sets the unique name for the entity composed of the Entity Type and the Entity Key.
    /// This is important when asking for individual entity in the PM Results.
    /// </summary>
    public string UniqueName { get; set; }
    public RawData[] RawDataValues;
    /// <summary>
    /// Gets or sets the attribute value logs.
    /// </summary>
    public ValueLog[] AttrValueLogs { get; set; }

    /// <summary>
    /// Gets or sets the initial attribute values.
    /// </summary>
    public int[] InitialAttributeValues { get; set; }

    /// <summary>
    /// Returns a full-length series of NumberOfTimeSlices + 1 values that is zero outside
    /// ActiveStart to ActiveEnd; returns null when there are no results or the history type is
    /// neither Range nor Constant.
    /// </summary>
    public double[] VariableValues(int idx)
    {
      {
        if (ResultValues != null)
        {
          var history = EntityTypeData.SavedDataHistoryTypes[ idx ];
          switch (history)
          {
            case ValueHistoryType.Range:
            {
              var res = new double[ NumberOfTimeSlices + 1 ];
              var offset = ResultOffsets[ idx ];
              // Range storage holds only the active slices, so they are copied back into position
              // starting at ActiveStart.
              Array.Copy( ResultValues, offset, res, ActiveStart, ( ActiveEnd - ActiveStart ) + 1 );
              return res;
            }
            case ValueHistoryType.Constant:
            {
              // Constant storage keeps one value, which is repeated over the active span.
              var value = ResultValues[ ResultOffsets[ idx ] ];
              var val = new double[ NumberOfTimeSlices + 1 ];
              for ( var i = ActiveStart; i <= ActiveEnd; i++ )
              {
                val[ i ] = value;
              }
              return val;
            }
          }
        }
        return null;
      }
    }

    /// <summary>
    /// Returns -1 for an index past the end, but a negative index still throws.
    /// </summary>
    public int VariableOffset(int idx)
    {
      {
        var off = -1;
        if (idx < ResultOffsets.Length)
        {
          off = ResultOffsets[idx];
        }
        return off;
      }
    }

    public IEnumerable<string> AttributeValues(int idx) => AttrValueLogs[ idx ].Values;

    public void ResetDistinctValues()
    {
      {
        foreach (var log in AttrValueLogs)
        {
          log.ResetDistinct();
        }

        EntityTypeData.UpdateDistinctValues(this);
      }
    }

    /// <summary>
    /// The getter expands the stored values into full series. The setter packs them, and the first
    /// entity to be set defines the type's history types.
    /// </summary>
    public double[][] VarValues
    {
      get
      {
        if (ResultOffsets == null)
        {
          return null;
        }
        var res = new double[ ResultOffsets.Length ][];
        for ( var i = 0; i < res.Length; i++ )
        {
          res[ i ] = VariableValues( i );
        }
        return res;
      }
      set
      {
        // ResultOffsets is assigned only after ResultValues and the type data have been updated.
        ResultValues = GetEntityResults( value, out var resultOffsets, out var history );
        if ( EntityTypeData.HistoryTypes == null )
        {
          EntityTypeData.HistoryTypes = history;
          EntityTypeData.GetSavedDataHistoryTypes();
        }
        ResultOffsets = resultOffsets;
      }
    }

    /// <summary>
    /// Keeps only the slices from ActiveStart to ActiveEnd of each variable, one after another, and
    /// marks every variable as Range.
    /// </summary>
    public double[] GetEntityResults(double[][] varValues, out int[] resultOffets, out ValueHistoryType[] historyTypes)
    {
      {
        var numberOfVars = varValues.Length;
        if ( numberOfVars == 0 )
        {
          resultOffets = null;
          historyTypes = null;
          return null;
        }

        // Every variable's series is assumed to be as long as the first one and to cover
        // ActiveEnd.
        // A series holds NumberOfTimeSlices + 1 values, as VariableValues builds them.
        var numberOfTimeSlices = varValues[ 0 ].Length;
        resultOffets = new int[ numberOfVars ];
        historyTypes = new ValueHistoryType[ numberOfVars ];
        NumberOfTimeSlices = numberOfTimeSlices - 1;
        // For example, with ActiveStart 2, ActiveEnd 5 and 3 variables, 4 slices are kept per
        // variable, at offsets 0, 4 and 8.
        var numOfSlices = ( ActiveEnd - ActiveStart ) + 1;
        var totalSlices = 0;
        var result = new double[ numberOfVars * numOfSlices ];
        for ( var i = 0; i < numberOfVars; i++ )
        {
          resultOffets[ i ] = totalSlices;
          Array.Copy( varValues[ i ], ActiveStart, result, totalSlices, numOfSlices );
          totalSlices += numOfSlices;
        }

        for ( var i = 0; i < numberOfVars; i++ )
        {
          historyTypes[ i ] = ValueHistoryType.Range;
        }

        return result;
      }
    }

    public override string ToString()
    {
      return $"PM_EntityData for {UniqueName}";
    }

    public IReadOnlyCollection<double> GetVariableValues(string variableName)
    {
      {
        var idx = EntityTypeData.GetVariableIndex( variableName );
        if ( !idx.HasValue )
        { return null;}
        return VariableValues( idx.Value );
      }
    }

    /// <summary>
    /// Built on first use from the run-length logs and then cached; after repeated failures it
    /// gives up and returns null.
    /// </summary>
    public AttributeChangesList ChangesList
    {
      get
      {
        var tryCount = 0;
        while (m_attributeChangesList == null)
        {
          try
          {
            var theList = new AttributeChangesList();
            var num = AttrValueLogs.Count();
            for (var i = 0; i < num; i++)
            {
              var num2 = 0;
              var num3 = 0;
              foreach (var rllValue in AttrValueLogs[ i ].RLLValues)
              {
                // num2 counts the changes within one time slice and starts again at 0 whenever the
                // slice moves forward.
                if ( rllValue.startingTimeSlice > num3 )
                {
                  num2 = 0;
                }
                theList.AddChange( i, rllValue.startingTimeSlice, rllValue.attributeValue, rllValue.valueIndex, num2++ );
                num3 = rllValue.startingTimeSlice;
              }
            }
            //If somebody set this already, don't worry about it.
            if (m_attributeChangesList == null)
            {
              m_attributeChangesList = theList;
            }
          }
          catch
          {
            // The loop stops after the fourth exception, which leaves the list null.
            if (tryCount++>2)
            {
              break;
            }
          }
        }
        return m_attributeChangesList;
      }
    }
  }
}
