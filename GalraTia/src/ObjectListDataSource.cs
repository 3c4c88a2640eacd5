using System.Collections.Generic;
using System.Windows.Forms;

namespace GalraTia
{
    /// <summary>
    /// Values with their display labels (a null label shows the value's text) for a list
    /// control, whose SelectedValue is then the value.
    /// </summary>
    public class ObjectListDataSource<T>
    {
        public class Entry
        {
            public T Value { get; set; }
            public string Label { get; set; }
        }

        private readonly List<Entry> _entries = new List<Entry>();

        public void Add(T value, string label) => _entries.Add(new Entry { Value = value, Label = label ?? value?.ToString() });

        public void AttachToControl(ListControl control)
        {
            control.DisplayMember = nameof(Entry.Label);
            control.ValueMember = nameof(Entry.Value);
            control.DataSource = _entries;
        }
    }
}
