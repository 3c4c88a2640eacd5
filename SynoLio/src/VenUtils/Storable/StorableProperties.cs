/*
 * Keeps named values of four kinds in memory: strings, StorableMaps, lists of maps and lists of
 * strings. They are loaded from and saved to one XML document in which each value is an Item
 * element whose Type attribute names its kind. Bools are stored as their string text, so they
 * round-trip as String items. Loading always builds a new store, and saving writes the whole
 * current contents to the file.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace VenUtils.Storable
{
    /// <summary>
    /// A store of named values (strings, flags, maps, lists of maps, lists of strings) that is
    /// read from and written to an XML file as a whole. Reading a key that is not there throws
    /// KeyNotFoundException, so callers ask KeyExists first.
    /// </summary>
    public class StorableProperties
    {
        /// <summary>
        /// Holds only the four kinds the Put methods store. The getters cast to the kind they
        /// expect, so reading a key as the wrong kind throws InvalidCastException.
        /// </summary>
        private readonly Dictionary<string, object> _items = new Dictionary<string, object>();

        public static StorableProperties NewFromXmlFile(string filePath)
        {
            var result = new StorableProperties();
            foreach (var item in XElement.Load(filePath).Elements("Item"))
            {
                var key = (string)item.Attribute("Key");
                // An Item whose Type is missing or is not one of these four is skipped. If a Key
                // appears twice, the last Item read wins.
                switch ((string)item.Attribute("Type"))
                {
                    case "String": result._items[key] = item.Value; break;
                    case "Map": result._items[key] = MapFromXml(item.Element("Map")); break;
                    case "MapList": result._items[key] = item.Elements("Map").Select(MapFromXml).ToList(); break;
                    case "StringList": result._items[key] = item.Elements("String").Select(s => s.Value).ToList(); break;
                }
            }
            return result;
        }

        public void WriteToXmlFile(string filePath)
        {
            new XElement("Properties", _items.Select(pair => ItemToXml(pair.Key, pair.Value))).Save(filePath);
        }

        public bool KeyExists(string key) => _items.ContainsKey(key);

        public void RemoveItem(string key) => _items.Remove(key);

        public string GetString(string key) => (string)_items[key];

        public void PutString(string key, string value) => _items[key] = value;

        /// <summary>
        /// bool.Parse accepts the "True" and "False" text that PutBool writes, in any letter case.
        /// </summary>
        public bool GetBool(string key) => bool.Parse(GetString(key));

        public void PutBool(string key, bool value) => PutString(key, value.ToString());

        public StorableMap GetMap(string key) => (StorableMap)_items[key];

        public void PutMap(string key, StorableMap map) => _items[key] = map;

        public List<StorableMap> GetMapList(string key) => (List<StorableMap>)_items[key];

        /// <summary>
        /// Stores a copy of the list, so later adds or removes on the caller's list leave the store
        /// unchanged. The maps inside the list are shared, not copied.
        /// </summary>
        public void PutMapList(string key, List<StorableMap> maps) => _items[key] = maps.ToList();

        /// <summary>
        /// Returns the stored list itself, not a copy.
        /// </summary>
        public IEnumerable<string> GetStringList(string key) => (List<string>)_items[key];

        public void PutStringList(string key, IEnumerable<string> strings) => _items[key] = strings.ToList();

        private static StorableMap MapFromXml(XElement mapElem)
        {
            var map = new StorableMap();
            foreach (var entry in mapElem.Elements("Entry"))
                map.PutString((string)entry.Attribute("Key"), (bool?)entry.Attribute("Null") == true ? null : entry.Value);
            return map;
        }

        /// <summary>
        /// For a null value, writes the Null attribute instead of text, so MapFromXml can read the
        /// null back.
        /// </summary>
        private static XElement MapToXml(StorableMap map) =>
            new XElement("Map", map.Values.Select(pair => new XElement("Entry", new XAttribute("Key", pair.Key),
                pair.Value == null ? (object)new XAttribute("Null", true) : pair.Value)));

        private static XElement ItemToXml(string key, object value)
        {
            var item = new XElement("Item", new XAttribute("Key", key));
            switch (value)
            {
                case string s: item.Add(new XAttribute("Type", "String"), s); break;
                case StorableMap map: item.Add(new XAttribute("Type", "Map"), MapToXml(map)); break;
                case List<StorableMap> maps: item.Add(new XAttribute("Type", "MapList"), maps.Select(MapToXml)); break;
                case List<string> strings: item.Add(new XAttribute("Type", "StringList"), strings.Select(s => new XElement("String", s))); break;
            }
            return item;
        }
    }
}
