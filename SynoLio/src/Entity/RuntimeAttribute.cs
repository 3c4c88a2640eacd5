using System;
using SynoLio.Model;

namespace SynoLio.Entity
{
    /// <summary>
    /// An attribute of a running entity: its text, the index of that text in the run's string
    /// table (ValueIndex, the same table as literals and entity ids), and its initial value.
    /// Each change goes to the entity's value log.
    /// </summary>
    public class RuntimeAttribute
    {
        private readonly VE_EntityTypeBase m_owner;
        private readonly int m_index;
        private string m_value;

        public RuntimeAttribute(VE_EntityTypeBase owner, int index)
        {
            m_owner = owner;
            m_index = index;
        }

        public Func<string> InitialValue { get; set; }
        public int ValueIndex { get; private set; }

        public string CurrentValue
        {
            get => m_value;
            set
            {
                m_value = value;
                ValueIndex = value == null ? 0 : ((RuntimeModel)m_owner.MyRuntimeModel).MyRuntimeContext.RuntimeStringManager.GetStringIndex(value);
                m_owner.LogAttribute(m_index, value, ValueIndex);
            }
        }

        public AttributeText AttributeValue => new AttributeText(m_value, ValueIndex);
    }

    /// <summary>
    /// An attribute's value in an expression: compared by its string index, read as text or as
    /// that index. A missing entity's attribute falls back to an index (-1).
    /// </summary>
    public class AttributeText
    {
        public AttributeText(string text, int valueIndex)
        {
            Text = text;
            ValueIndex = valueIndex;
        }

        public string Text { get; }
        public int ValueIndex { get; }

        public static implicit operator string(AttributeText value) => value?.Text;
        public static implicit operator int(AttributeText value) => value?.ValueIndex ?? -1;
        public static implicit operator AttributeText(int valueIndex) => new AttributeText(null, valueIndex);
        public static implicit operator AttributeText(string text) => new AttributeText(text, 0);

        public static bool operator ==(AttributeText a, AttributeText b) => (a?.ValueIndex ?? -1) == (b?.ValueIndex ?? -1);
        public static bool operator !=(AttributeText a, AttributeText b) => !(a == b);
        public override bool Equals(object obj) => obj is AttributeText other && this == other;
        public override int GetHashCode() => ValueIndex;
        public override string ToString() => Text;
    }

    /// <summary>
    /// A string literal of the model's equations, as the runtime model holds it.
    /// </summary>
    public class LiteralValue
    {
        public LiteralValue(RuntimeContext runtimeContext, string text)
        {
            ValueIndex = runtimeContext.RuntimeStringManager.GetStringIndex(text);
            AttributeValue = new AttributeText(text, ValueIndex);
        }

        public int ValueIndex { get; }
        public AttributeText AttributeValue { get; }
    }

    /// <summary>
    /// A data variable of a running entity: its time series on the run's time slices, NaN
    /// without data.
    /// </summary>
    public class DataValue
    {
        public double[] InterpolatedValues;
        public double CurrentDataValue;
    }

    /// <summary>
    /// A reference of a running entity to another entity (or to a singleton), found anew each
    /// time slice.
    /// </summary>
    public class RuntimeReference<T> where T : VE_EntityTypeBase
    {
        public T referredtoentity;
    }
}
