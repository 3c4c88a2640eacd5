using System.Collections.Generic;

namespace GalraTia
{
    /// <summary>
    /// Back and forward history of the items a user went to, at most maxItems of them. Going
    /// to a new item drops the forward part; GoBack and GoForward move through the rest.
    /// </summary>
    public class NavigationHistory<T>
    {
        private readonly int _maxItems;
        private readonly List<T> _items = new List<T>();
        private int _current = -1;

        public NavigationHistory(int maxItems)
        {
            _maxItems = maxItems;
        }

        public bool HasPastItems => _current > 0;

        public bool HasFutureItems => _current < _items.Count - 1;

        public T PreviousItem => _items[_current - 1];

        public T NextItem => _items[_current + 1];

        /// <summary>
        /// Going to the item already current changes nothing.
        /// </summary>
        public void HandleNavToItem(T item)
        {
            if (_current >= 0 && Equals(_items[_current], item))
                return;
            _items.RemoveRange(_current + 1, _items.Count - _current - 1);
            _items.Add(item);
            if (_items.Count > _maxItems)
                _items.RemoveAt(0);
            _current = _items.Count - 1;
        }

        public T GoBack() => _items[--_current];

        public T GoForward() => _items[++_current];

        /// <summary>
        /// Takes every entry of the item out of the history.
        /// </summary>
        public void Remove(T item)
        {
            for (int i = _items.Count - 1; i >= 0; i--)
            {
                if (!Equals(_items[i], item))
                    continue;
                _items.RemoveAt(i);
                if (i <= _current)
                    _current--;
            }
            if (_current < 0 && _items.Count > 0)
                _current = 0;
        }

        public void RemoveAll()
        {
            _items.Clear();
            _current = -1;
        }
    }
}
