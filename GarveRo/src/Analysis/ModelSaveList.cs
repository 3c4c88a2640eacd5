using System;
using System.Collections.Generic;
using System.Linq;
using SynoLio;

namespace GarveRo
{
    /// <summary>
    /// A named list of the model variables a run saves.
    /// </summary>
    public class ModelSaveList : IModelSaveList
    {
        public string Name { get; set; }
        public string Guid { get; set; } = System.Guid.NewGuid().ToString();
        public List<IModelSaveListItem> Items { get; set; } = new List<IModelSaveListItem>();
        public bool SaveMacroVariables { get; set; }
        public double SaveStep { get; set; }

        /// <summary>
        /// Raised when an item of the list changes.
        /// </summary>
        public event EventHandler ItemChanged;

        public void NotifyItemChanged()
        {
            ItemChanged?.Invoke(this, EventArgs.Empty);
        }

        public object Clone()
        {
            var clone = new ModelSaveList { Name = Name, Guid = Guid, SaveMacroVariables = SaveMacroVariables, SaveStep = SaveStep };
            clone.Items = Items.Select(i => (IModelSaveListItem)i.Clone()).ToList();
            return clone;
        }
    }
}
