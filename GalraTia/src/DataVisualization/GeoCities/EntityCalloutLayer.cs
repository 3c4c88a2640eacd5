/*
 * Keeps at most one HTML callout on the map for the selected item, which is either an entity
 * wrapper or a map area path. Setting SelectedObject rebuilds the layer's item storage and builds
 * the callout text from the time slice stored by the last Update call. Update then rewrites the
 * text and moves the callout for a new slice. EvaluateText fills the braces in the text pattern
 * with the selected object's values, and ReplaceName does each single substitution.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using DevExpress.XtraMap;

namespace GalraTia.DataVisualization.GeoCities
{
    internal class EntityCalloutLayer : VectorItemsLayer
    {
        private MapCallout _mapItem;
        private string _textPattern;
        /// <summary>
        /// Time slice from the most recent Update; it starts at 0, so a selection made before any
        /// Update shows slice 0 values.
        /// </summary>
        private int _timeslice;

        private object _selectedObject;
        public object SelectedObject
        {
            get { return _selectedObject; }
            set
            {
                // Assigning the same reference again does nothing. Any other value clears the old
                // callout first, so an unsupported object or an area without attributes leaves the
                // layer empty.
                if (_selectedObject != value)
                {
                    Data.Items.Clear();
                    _mapItem = null;
                    _selectedObject = value;
                    if (_selectedObject is GeoCitiesEntityWrapper entity)
                    {
                        _textPattern = entity.TextPattern;
                        _mapItem = new MapCallout
                        {
                            Text = EvaluateText(),
                            Location = new GeoPoint(entity.Latitude, entity.Longitude),
                            AllowHtmlText = true
                        };
                    }
                    else
                    {
                        // Areas get a callout only when they carry attributes, since both their
                        // text pattern and their values come from those attributes.
                        if(_selectedObject is MapPath area && area.Attributes != null && area.Attributes.Any())
                        {
                            _mapItem = new MapCallout
                            {
                                Text = EvaluateText(),
                                Location = area.GetCenter(),
                                AllowHtmlText = true
                            };
                        }
                    }

                    if (_mapItem != null)
                        Data.Items.Add(_mapItem);
                }
            }
        }

        public EntityCalloutLayer()
        {
            Data = new MapItemStorage();
        }

        public void Update(int timeslice)
        {
            _timeslice = timeslice;
            // Only a callout built by the setter is updated; with nothing selected, or an
            // unsupported selection, this only stores the slice.
            if (_selectedObject is GeoCitiesEntityWrapper entity && _mapItem!= null)
            {
                _mapItem.Text = EvaluateText();
                _mapItem.TextPadding = 5;
                _mapItem.Location = new GeoPoint(entity.Latitude, entity.Longitude);
            }
            else
            {
                if(_selectedObject is MapPath area && _mapItem != null)
                {
                    _mapItem.Text = EvaluateText();
                    _mapItem.TextPadding = 5;
                    _mapItem.Location = area.GetCenter();
                }
            }
        }

        private string EvaluateText()
        {
            var text = string.Empty;
            if (_selectedObject is GeoCitiesEntityWrapper e && e?.InfoValues != null && e.InfoValues.Any())
            {
                text = e.TextPattern;

                // For example, with {Pop} in the pattern, values [10, 20, 30] and slice 5, the
                // index is Min(5, 2) = 2 and the text shows 30.
                foreach (var kvp in e.InfoValues)
                {
                    // Each info value array is indexed by the current time slice; a shorter one
                    // (an attribute's values) gives its last value, as in the entity's Update.
                    text = ReplaceName(text, kvp.Key, kvp.Value[Math.Min(_timeslice, kvp.Value.Length - 1)]);
                }

                // Fixed placeholders are replaced after the info values by plain case-sensitive
                // matches, so unlike info keys they allow no spaces inside the braces.
                text = text.Replace("{EntityColor}", e.Color.ToString());
                text = text.Replace("{EntitySize}", e.Size.ToString());
                text = text.Replace("{EntityLat}", e.Latitude.ToString());
                text = text.Replace("{EntityLon}", e.Longitude.ToString());
                text = text.Replace("{EntityID}", e.UniqueName);
            }
            else
            {
                if (_selectedObject is MapPath area && area.Attributes != null)
                {
                    // For an area the pattern is its TextPattern attribute, or empty when that is
                    // absent, and every attribute, TextPattern included, is substituted by name.
                    text = area.Attributes.FirstOrDefault(a => a.Name.Equals("TextPattern"))?.Value as string ?? string.Empty;
                    foreach (var kvp in area.Attributes)
                    {
                        text = ReplaceName(text, kvp.Name, kvp.Value);
                    }
                }
            }
            return text;
        }

        // Keys are trimmed when the tooltip is parsed, so "{ Name }" stands for Name too.
        private static string ReplaceName(string text, string name, object value) =>
            Regex.Replace(text, @"\{\s*" + Regex.Escape(name) + @"\s*\}", _ => value.ToString());
    }
}
