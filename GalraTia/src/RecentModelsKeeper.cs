using System;
using System.Collections.Generic;
using System.Linq;
using VenUtils.Storable;

namespace GalraTia
{
    /// <summary>
    /// The model files opened lately, the latest first, at most MAX_RECENT_MODELS of them. The
    /// list is kept in the preferences as one map per model file.
    /// </summary>
    public class RecentModelsKeeper
    {
        public const int MAX_RECENT_MODELS = 10;
        private const string MODEL_PATH_KEY = "Path";

        private readonly List<string> _modelPaths = new List<string>();

        public IEnumerable<string> RecentModelPaths => _modelPaths;

        /// <summary> Raised after the list changed. </summary>
        public event EventHandler Changed;

        /// <summary>
        /// Puts the model file first; an entry of the same file moves up, and the oldest falls off
        /// past the limit.
        /// </summary>
        public void AddRecentModel(string modelPath)
        {
            _modelPaths.Remove(modelPath);
            _modelPaths.Insert(0, modelPath);
            if (_modelPaths.Count > MAX_RECENT_MODELS)
                _modelPaths.RemoveRange(MAX_RECENT_MODELS, _modelPaths.Count - MAX_RECENT_MODELS);
            Changed?.Invoke(this, EventArgs.Empty);
        }

        public void RemoveRecentModel(string modelPath)
        {
            _modelPaths.Remove(modelPath);
            Changed?.Invoke(this, EventArgs.Empty);
        }

        public void PopulateFromSettingsList(IEnumerable<StorableMap> settingsList)
        {
            _modelPaths.Clear();
            Changed?.Invoke(this, EventArgs.Empty);
            foreach (var path in settingsList.Select(map => map.GetString(MODEL_PATH_KEY)).Where(p => p != null).Reverse())
                AddRecentModel(path);
        }

        public List<StorableMap> ToSettingsList() => _modelPaths.Select(path =>
        {
            var map = new StorableMap();
            map.PutString(MODEL_PATH_KEY, path);
            return map;
        }).ToList();
    }
}
