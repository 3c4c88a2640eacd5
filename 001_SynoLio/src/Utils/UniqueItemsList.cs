using System;
using System.Collections.Generic;

namespace SynoLio.Utils
{
    /// <summary>
    /// A list that holds each item once: adding an item already in it does nothing.
    /// </summary>
    [Serializable]
    public class UniqueItemsList<T> : List<T>
    {
        public new void Add(T item)
        {
            if (!Contains(item))
                base.Add(item);
        }
    }
}
