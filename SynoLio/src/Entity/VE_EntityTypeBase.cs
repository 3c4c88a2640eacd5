using System;
using System.Collections.Generic;
using System.Linq;
using SynoLio.Attributes;
using SynoLio.Model;
using SynoLio.Variables;

namespace SynoLio.Entity
{
    /// <summary>
    /// One entity of a running model with the results it has saved. The generated class of each
    /// entity type derives from it and holds the type's variables as fields.
    /// </summary>
    public class VE_EntityTypeBase
    {
        private List<double>[] m_history;

        public uint EntityUID { get; set; }
        public IRuntimeModel MyRuntimeModel { get; set; }
        public EntityTypeInformation TypeInformation { get; set; }
        public bool IsDeleted { get; set; }
        public int ActiveStartIndex { get; set; }
        public int ActiveEndIndex { get; set; }
        public int[] ResultOffsets { get; set; }
        public double[] ResultsValues { get; set; }
        public RawData[] RawDataValues { get; set; }
        public ValueLog[] AttributeValueLogs { get; set; }

        /// <summary>
        /// Euler's step: the flows of a slice times this give the change of a stock.
        /// </summary>
        public double IntegrationFactor => MyRuntimeModel.RTModel_RelativeTimeStep;
        public double RTModel_RelativeTimeStep => MyRuntimeModel.RTModel_RelativeTimeStep;
        public VentityRandomServer MyVentityRandomServer => MyRuntimeModel.MyVentityRandomServer;

        /// <summary>
        /// Input data by the indices of the runtime context's maps (the order of the type's
        /// variables, attributes and table functions in the model).
        /// </summary>
        public virtual void SetVariable(int index, double value)
        {
        }

        public virtual void SetAttribute(int index, string value)
        {
        }

        public virtual void SetTableFunction(int index, double[] xValues, double[] yValues)
        {
        }

        /// <summary>
        /// A table function's value at x: linear between its points, the end values beyond them.
        /// </summary>
        /// <summary>
        /// A collection's aggregate of its members' values: Sum, Average, Max, Min, Median, Prod,
        /// StdDev, SumSq or SumAbs; ifEmpty when it has no members.
        /// </summary>
        protected static double Aggregate(string function, IList<double> values, double ifEmpty)
        {
            if (values.Count == 0)
                return ifEmpty;
            switch (function)
            {
                case "Average": return values.Average();
                case "Max": return values.Max();
                case "Min": return values.Min();
                case "Median":
                    var sorted = values.OrderBy(v => v).ToList();
                    return sorted.Count % 2 == 1 ? sorted[sorted.Count / 2] : (sorted[sorted.Count / 2 - 1] + sorted[sorted.Count / 2]) / 2;
                case "Prod": return values.Aggregate(1.0, (p, v) => p * v);
                case "StdDev":
                    var mean = values.Average();
                    return Math.Sqrt(values.Sum(v => (v - mean) * (v - mean)) / values.Count);
                case "SumSq": return values.Sum(v => v * v);
                case "SumAbs": return values.Sum(v => Math.Abs(v));
                default: return values.Sum();
            }
        }

        protected static double Lookup(double[] xValues, double[] yValues, double x)
        {
            if (xValues.Length == 0)
                return 0;
            if (x <= xValues[0])
                return yValues[0];
            for (var i = 1; i < xValues.Length; i++)
            {
                if (x <= xValues[i])
                    return yValues[i - 1] + (yValues[i] - yValues[i - 1]) * (x - xValues[i - 1]) / (xValues[i] - xValues[i - 1]);
            }
            return yValues[yValues.Length - 1];
        }

        /// <summary>
        /// The series of a data variable (index in the type's variables) over the time slices.
        /// </summary>
        public virtual void SetDataValues(int index, double[] interpolatedValues)
        {
        }

        protected double[] NaNSeries() => Enumerable.Repeat(double.NaN, MyRuntimeModel.RTModel_NumberOfTimeSlices + 1).ToArray();

        /// <summary>
        /// Data variables take their value of the time slice.
        /// </summary>
        public virtual void ReadDataValues(int timeSlice)
        {
        }

        /// <summary>
        /// The current value of the saved variable at index, in TypeInformation.SavedVariableNames.
        /// </summary>
        protected virtual double GetSavedValue(int index) => 0;

        public virtual void InitLocal()
        {
        }

        public virtual void Integrate()
        {
        }

        public int? GetSavedVariableIndex(string variableName)
        {
            var names = TypeInformation.SavedVariableNames;
            for (var i = 0; i < names.Length; i++)
            {
                if (string.Equals(names[i], variableName, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(TypeInformation.SavedVariableRuntimeNames[i], variableName, StringComparison.OrdinalIgnoreCase))
                    return i;
            }
            return null;
        }

        /// <summary>
        /// Logs a new value of the attribute at index from the current time slice on.
        /// </summary>
        public void LogAttribute(int index, string value, int valueIndex)
        {
            if (AttributeValueLogs == null)
                AttributeValueLogs = TypeInformation.AttributeNames.Select(n => new ValueLog()).ToArray();
            var log = AttributeValueLogs[index].RLLValues;
            if (log.Count > 0 && log[log.Count - 1].valueIndex == valueIndex)
                return;
            log.Add(new ValueLog.RLLValue { startingTimeSlice = MyRuntimeModel.RTModel_CurrentTimeSlice, attributeValue = value, valueIndex = valueIndex });
        }

        /// <summary>
        /// Runs the entity's triggers of a phase of the time slice (RuntimeModel.RunTriggers).
        /// </summary>
        public virtual void RunTriggers(int phase)
        {
        }

        /// <summary>
        /// Finds the entities its references point to, for the current time slice.
        /// </summary>
        public virtual void ResolveReferences()
        {
        }

        /// <summary>
        /// Stores the current values of the saved variables for this time slice.
        /// </summary>
        public void SaveValues()
        {
            if (m_history == null)
                m_history = TypeInformation.SavedVariableNames.Select(n => new List<double>()).ToArray();
            for (var i = 0; i < m_history.Length; i++)
                m_history[i].Add(GetSavedValue(i));
        }

        /// <summary>
        /// The value a saved variable had when the entity started, for INITIAL().
        /// </summary>
        public double INITIAL(int savedIndex)
        {
            return m_history != null && m_history[savedIndex].Count > 0 ? m_history[savedIndex][0] : GetSavedValue(savedIndex);
        }

        /// <summary>
        /// The value a saved variable had delayTime ago, for DelayInformation(); before the
        /// entity started, the value it started with.
        /// </summary>
        public double DelayInformation(double delayTime, int savedIndex)
        {
            var steps = (int)Math.Round(delayTime / MyRuntimeModel.RTModel_RelativeTimeStep);
            var history = m_history?[savedIndex];
            if (steps <= 0 || history == null || history.Count == 0)
                return GetSavedValue(savedIndex);
            return history[Math.Max(0, history.Count - steps)];
        }

        /// <summary>
        /// Packs the stored values into ResultsValues, one block per saved variable: every active
        /// slice for Range, the first value for Constant; attributes never set get empty logs.
        /// </summary>
        public void CloseResults()
        {
            var histories = m_history ?? new List<double>[0];
            var types = TypeInformation.HistoryTypes;
            ResultOffsets = new int[histories.Length];
            var values = new List<double>();
            for (var i = 0; i < histories.Length; i++)
            {
                ResultOffsets[i] = values.Count;
                if (types[i] == ValueHistoryType.Constant)
                    values.Add(histories[i].FirstOrDefault());
                else
                    values.AddRange(histories[i]);
            }
            ResultsValues = values.ToArray();
            if (AttributeValueLogs == null)
                AttributeValueLogs = TypeInformation.AttributeNames.Select(n => new ValueLog()).ToArray();
        }
    }
}
