/*
 * Lets a field name paired with an aggregation type serve as a key in hashed collections. Equals
 * ignores case when comparing names but needs the aggregation to match exactly. GetHashCode is
 * built from the same two parts so that keys that compare equal also hash alike.
 */
using System;

namespace VE_RuntimeManager.DataLoaders.HelperClasses
{
    public class HelperFieldKey : IEquatable<HelperFieldKey>
    {
        public string FieldName { get; set; }

        public DataAggregationType AggregationType { get; set; }


        public HelperFieldKey(string fieldName)
        {
            FieldName = fieldName;
            // With no aggregation given, the key defaults to Last, so new HelperFieldKey("Flow")
            // equals new HelperFieldKey("FLOW", DataAggregationType.Last).
            AggregationType = DataAggregationType.Last;
        }

        public HelperFieldKey(string fieldName, DataAggregationType aggregationType)
        {
            FieldName = fieldName;
            AggregationType = aggregationType;
        }

        public bool Equals(HelperFieldKey other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;

            return FieldName.Equals(other.FieldName, StringComparison.OrdinalIgnoreCase) &&
                   AggregationType.Equals(other.AggregationType);
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Requires the exact same runtime type, so a derived-type instance never equals a
            // base-type instance.
            if (obj.GetType() != GetType()) return false;
            return Equals((HelperFieldKey)obj);
        }


        public override int GetHashCode()
        {
            const int seed = 31;
            var hashCode = 1;
            // A null or whitespace name hashes as 0; the name is hashed ignoring case, as Equals
            // compares it.
            hashCode = (hashCode * seed) + (string.IsNullOrWhiteSpace(FieldName) ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(FieldName));
            hashCode = (hashCode * seed) + AggregationType.GetHashCode();

            return hashCode;
        }

        /// <summary>
        /// Static object.Equals returns true for two nulls and false when only one side is null;
        /// otherwise it calls the Equals override above.
        /// </summary>
        public static bool operator ==(HelperFieldKey left, HelperFieldKey right) => Equals(left, right);
        public static bool operator !=(HelperFieldKey left, HelperFieldKey right) => !Equals(left, right);
    }
}
