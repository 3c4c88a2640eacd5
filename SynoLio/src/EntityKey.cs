/*
 * Identifies an entity by its UId plus an optional simulation time and an optional calendar time.
 * Equality, hashing and the == and != operators all compare these same three parts, so keys behave
 * as values in hashed collections; Name takes no part in any of them.
 */
using System;


namespace SynoLio
{
    [Serializable]
    public class EntityKey : IEquatable<EntityKey>
    {
        private
            double? _time;
        private
            DateTime? _calendarTime;

        public string Name { get; set; }
        public uint UId { get; set; }

        /// <summary>
        /// Reads a null time as 0, but equality and hashing use the raw field, so a key with no
        /// time and a key with time 0 read alike yet are not equal.
        /// </summary>
        public double? Time
        {
            get { return this._time ?? 0; }
            set { _time = value; }
        }

        public DateTime? CalendarTime
        {
            get { return this._calendarTime ?? DateTime.MinValue; }
            set { _calendarTime = value; }
        }

        public bool Equals(EntityKey other)
        {
            if (other == null)
                return false;

            if (ReferenceEquals(this, other))
                return true;
            return _time.Equals(other._time) && _calendarTime.Equals(other._calendarTime) && UId.Equals(other.UId);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            // Requires an exact type match, so a subclass instance never equals a base instance
            // that has the same parts.
            if (obj.GetType() != this.GetType())
                return false;
            return Equals((EntityKey)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                const int prime = 31;
                var hashCode = 1;
                // Unchecked fold with multiplier 31; e.g. UId 5 with both times null gives
                // 31+5=36, then 36*31+0=1116, then 1116*31+0=34596.
                hashCode = prime * hashCode + this.UId.GetHashCode();
                hashCode = prime * hashCode + (_time.HasValue ? _time.GetHashCode() : 0);
                hashCode = prime * hashCode + (_calendarTime.HasValue ? _calendarTime.GetHashCode() : 0);
                return hashCode;
            }
        }

        public static bool operator ==(EntityKey left, EntityKey right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(EntityKey left, EntityKey right)
        {
            return !Equals(left, right);
        }
    }
}
