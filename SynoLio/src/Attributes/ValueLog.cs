using System;
using System.Collections.Generic;
using System.Linq;

namespace SynoLio.Attributes
{
    /// <summary>
    /// Run-length log of one attribute of one entity: each entry is a value and the time slice
    /// from which it holds.
    /// </summary>
    [Serializable]
    public class ValueLog
    {
        [Serializable]
        public struct RLLValue
        {
            public int startingTimeSlice;
            public string attributeValue;
            public int valueIndex;
        }

        private List<string> _distinctValues;

        public List<RLLValue> RLLValues { get; } = new List<RLLValue>();

        /// <summary>
        /// The distinct values of the log in the order first seen, kept until ResetDistinct.
        /// </summary>
        public IEnumerable<string> Values => _distinctValues ??= RLLValues.Select(v => v.attributeValue).Distinct().ToList();

        public void ResetDistinct()
        {
            _distinctValues = null;
        }
    }
}
