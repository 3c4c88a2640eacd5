using System.Collections.Generic;

namespace VenUtils.Storable
{
    /// <summary>
    /// Named string values kept together as one entry of a StorableProperties store. A missing
    /// key reads as null (GetString) or false (GetBool).
    /// </summary>
    public class StorableMap
    {
        internal Dictionary<string, string> Values { get; } = new Dictionary<string, string>();

        public void PutString(string key, string value) => Values[key] = value;

        public string GetString(string key) => Values.TryGetValue(key, out var value) ? value : null;

        public void PutBool(string key, bool value) => PutString(key, value.ToString());

        public bool GetBool(string key) => bool.TryParse(GetString(key), out var value) && value;
    }
}
