using System;
using System.Collections.Generic;

namespace SynoLio.Utils
{
    /// <summary>
    /// A list that holds each item once: adding an item already in it does nothing. Add and
    /// AddRange hide the List versions, so the check is skipped when the list is used through a
    /// List&lt;T&gt; or IList&lt;T&gt; reference.
    /// </summary>
    [Serializable]
    public class UniqueItemsList<T> : List<T>
    {
        public new void Add(T item)
        {
            if (!Contains(item))
                base.Add(item);
        }

        /// <summary>
        /// Adds the items in order, skipping each one already in the list, including repeats
        /// within items itself.
        /// </summary>
        public new void AddRange(IEnumerable<T> items)
        {
            if (items == null)
                throw new ArgumentNullException(nameof(items));
            // A snapshot, so adding this list to itself (or a query over it) does not enumerate a
            // list that is being changed.
            foreach (T item in new List<T>(items))
                Add(item);
        }
    }
}
