/*
 * Shows a viewer definition on a DevExpress map. FromMappings reads the viewer's stored XML into
 * _entitySettings and _layerSettings, and CreateModelAdapter turns them into map layers fed by a
 * GeoCitiesModelAdapter built over the chosen scenario result. Edits from the menus or the
 * property grid are written back by ToMappings. A full reload and rebuild then follows, either
 * through the viewer's MappingsChanged event or by calling FromMappings and CreateModelAdapter
 * directly. During playback a timer moves the track bar, and its ValueChanged handler sets
 * _currentRunPosition and redraws every entity layer and the callout for that slice. When the
 * shown result is removed from the document, the layers are rebuilt with no result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using DevExpress.XtraMap;
using GarveRo;
using SynoLio.Results;

namespace GalraTia.DataVisualization.GeoCities
{
	/// <summary>
	/// Map view of a viewer definition: each mapping's entities of the chosen run as bubbles or
	/// areas over shapefile layers, played back slice by slice; a click on an entity shows its
	/// callout. Each mapping keeps its EntitySettings as XML in its "Settings" property, the viewer
	/// its shape layers in "Layers".
	/// </summary>
	internal partial class GeoCitiesViewerPanel : UserControl, IDockableControl
	{
		/// <summary>
		/// Renaming either key leaves XML that was already stored unread, so FromMappings would
		/// fall back to default bubble settings and no shape layers.
		/// </summary>
		private const string SettingsProperty = "Settings";
		private const string LayersProperty = "Layers";
		/// <summary>
		/// Built once per type and shared by all panels. Serializing a derived setting through this
		/// base-type serializer works only when that derived type is declared to it, for example
		/// with XmlInclude.
		/// </summary>
		private static readonly XmlSerializer EntitySettingsSerializer = new XmlSerializer(typeof(EntitySettings));
		private static readonly XmlSerializer LayerSettingsSerializer = new XmlSerializer(typeof(List<LayerSettings>));

		private readonly ModelDocument _modelDoc;
		private readonly VisualizationViewerDefinition _viewer;
		/// <summary>
		/// Holds one entry per viewer mapping, in Mappings order. Each entry finds its mapping
		/// again through MappingGuid, not through its position.
		/// </summary>
		private readonly List<EntitySettings> _entitySettings = new List<EntitySettings>();
		/// <summary>
		/// FromMappings replaces this list with a freshly deserialized one instead of clearing it,
		/// which is why it is not readonly.
		/// </summary>
		private List<LayerSettings> _layerSettings = new List<LayerSettings>();
		/// <summary>
		/// Rebuilt by CreateModelAdapter in the same order as _entitySettings, one layer per
		/// setting.
		/// </summary>
		private readonly List<EntityLayer> _entityLayers = new List<EntityLayer>();
		/// <summary>
		/// The same instance is reused across rebuilds and is always added last. The int.MaxValue
		/// ZIndex keeps it above every shape and entity layer.
		/// </summary>
		private readonly EntityCalloutLayer _calloutLayer = new EntityCalloutLayer { ZIndex = int.MaxValue };
		/// <summary>
		/// Replaced on every rebuild. It supplies the entities, the slice count and the slice dates
		/// for _currentResult.
		/// </summary>
		private GeoCitiesModelAdapter _adapter;
		/// <summary>
		/// Null when no result is chosen or the chosen one has been removed. While it is null, the
		/// track bar and play button are disabled.
		/// </summary>
		private ScenarioResult _currentResult;
		private IWinStyleProxy _winProxy;
		/// <summary>
		/// Index of the slice on screen, from 0 to runTrackBar.Maximum. It survives rebuilds but is
		/// clamped to the new maximum.
		/// </summary>
		private int _currentRunPosition;

		/// <summary>
		/// Builds only the designer controls. _modelDoc and _viewer stay null here, so every other
		/// member needs the three-argument constructor.
		/// </summary>
		public GeoCitiesViewerPanel()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The closing calls must keep their order: FromMappings fills the settings that
		/// CreateModelAdapter turns into layers, and the results menu needs _currentResult to place
		/// its check mark.
		/// </summary>
		public GeoCitiesViewerPanel(ModelDocument modelDoc, VisualizationViewerDefinition viewer, ScenarioResult selectedResult) : this()
		{
			_modelDoc = modelDoc;
			_viewer = viewer;
			_currentResult = selectedResult;
			Text = viewer.Name;
			_viewer.MappingsChanged += ViewerMappingsChanged;
			_modelDoc.ModelOutputDataChanged += ModelOutputDataChanged;
			// The viewer and document outlive the panel. Without these unsubscriptions they would
			// keep a closed panel reachable and keep calling into its disposed controls.
			Disposed += (sender, args) =>
			{
				_viewer.MappingsChanged -= ViewerMappingsChanged;
				_modelDoc.ModelOutputDataChanged -= ModelOutputDataChanged;
			};
			mapControl.MapItemClick += MapItemClick;
			// The entity-type submenus are rebuilt each time the drop-down opens, so types added
			// to the model since the last opening also appear.
			addDropDownButton.DropDownOpening += (sender, args) =>
			{
				FillEntityTypes(addBubblesMenuItem, () => new ItemEntitySettings());
				FillEntityTypes(addAreasMenuItem, () => new AreaEntitySettings());
			};
			_timer.Tick += TimerTick;
			speedComboBox.SelectedIndex = 0;

			FromMappings();
			InitResultsMenu();
			CreateModelAdapter();
		}

		public IAppCommandTarget App { get; set; }

		/// <summary>
		/// Can be set only once; a second assignment throws. UpdateWindowDressing first sets a
		/// caption built from Text, then SetCaption overwrites it with the result-based caption.
		/// </summary>
		public IWinStyleProxy WinProxy
		{
			get => _winProxy;
			set
			{
				if (_winProxy != null)
					throw new InvalidOperationException("Already set!");
				_winProxy = value;
				UpdateWindowDressing();
				SetCaption();
			}
		}

		public void UpdateWindowDressing()
		{
			// The proxy arrives after construction. Until then these calls, and SetCaption's, do
			// nothing.
			WinProxy?.SetCaption($"Map Viewer - {Text}");
			WinProxy?.SetTabText(Text);
		}

		// One panel per viewer.
		public bool Equals(IDockableControl panel) => (panel as GeoCitiesViewerPanel)?._viewer == _viewer;

		/// <summary>
		/// Runs after every render, so the caption follows result changes. For example, a result
		/// named Base gives "Map Viewer [Base]".
		/// </summary>
		private void SetCaption()
		{
			WinProxy?.SetCaption("Map Viewer " + (_currentResult == null ? "(No model results selected)" : "[" + _currentResult.ScenarioName + "]"));
		}

		/// <summary>
		/// Reads the settings from the viewer: a mapping without stored settings shows its entities as bubbles.
		/// </summary>
		private void FromMappings()
		{
			_entitySettings.Clear();
			foreach (var mapping in _viewer.Mappings)
			{
				// Stored XML deserializes to whichever derived settings type was saved. A mapping
				// with no stored XML gets settings whose layer is named after the mapping.
				var setting = mapping.Properties.TryGetValue(SettingsProperty, out var xml)
					? (EntitySettings)EntitySettingsSerializer.Deserialize(new StringReader(xml))
					: new ItemEntitySettings { LayerName = mapping.Name };
				// The GUID and FromMapping are applied after deserializing, so the settings follow
				// the mapping's current identity even when the stored XML is stale.
				setting.MappingGuid = mapping.Guid;
				setting.FromMapping(mapping);
				_entitySettings.Add(setting);
			}
			// A viewer with no Layers property has no shape layers.
			_layerSettings = _viewer.Properties.TryGetValue(LayersProperty, out var layers)
				? (List<LayerSettings>)LayerSettingsSerializer.Deserialize(new StringReader(layers))
				: new List<LayerSettings>();

			// The selection is kept by index across the refill. Shape layers come first and entity
			// settings after them. Example: with 2 shape layers and 3 mappings, index 4 is the
			// third mapping. If the list then shrinks to 3 items, Math.Min selects index 2, and an
			// empty list gives -1, meaning no selection.
			var selected = layersListBox.SelectedIndex;
			layersListBox.Items.Clear();
			layersListBox.Items.AddRange(_layerSettings.Cast<object>().Concat(_entitySettings).ToArray());
			layersListBox.SelectedIndex = Math.Min(selected, layersListBox.Items.Count - 1);
		}

		/// <summary>
		/// Writes each setting to the mapping with its GUID, replacing the previous XML. A setting
		/// whose mapping is gone is skipped, not recreated. The shape-layer list always overwrites
		/// the viewer's Layers property.
		/// </summary>
		private void ToMappings()
		{
			foreach (var setting in _entitySettings)
			{
				var mapping = _viewer.Mappings.FirstOrDefault(m => m.Guid == setting.MappingGuid);
				if (mapping == null)
					continue;
				setting.UpdateMapping(mapping);
				var xml = new StringWriter();
				EntitySettingsSerializer.Serialize(xml, setting);
				mapping.Properties[SettingsProperty] = xml.ToString();
			}
			var layers = new StringWriter();
			LayerSettingsSerializer.Serialize(layers, _layerSettings);
			_viewer.Properties[LayersProperty] = layers.ToString();
		}

		/// <summary>
		/// Also fires for this panel's own edits through RaiseMappingsChanged, so every mapping
		/// change ends in a full reload and rebuild.
		/// </summary>
		private void ViewerMappingsChanged(object sender, EventArgs e)
		{
			FromMappings();
			CreateModelAdapter();
		}

		/// <summary>
		/// Relative shapefile paths resolve against the model's storage folder, or against the
		/// current directory when that folder is null. A rooted ShpFile is used as is, because
		/// Path.Combine returns the second path when it is rooted.
		/// </summary>
		private string FullPath(string file) => Path.GetFullPath(Path.Combine(_modelDoc.StorageDirPath ?? "", file));

		/// <summary>
		/// Builds the layers for the current result: shape layers, then an entity layer per mapping
		/// (in ZIndex order on the map), the callout on top.
		/// </summary>
		private void CreateModelAdapter()
		{
			// The callout selection is cleared because the object it points at belongs to the
			// layers about to be thrown away.
			_adapter = new GeoCitiesModelAdapter(_currentResult, _viewer.Mappings);
			_calloutLayer.SelectedObject = null;
			_entityLayers.Clear();
			mapControl.Layers.Clear();
			mapControl.Legends.Clear();
			// Shape layers go in first. Stacking among all layers follows their ZIndex values, not
			// the order they are added.
			foreach (var layerSetting in _layerSettings)
			{
				var shapes = new VectorItemsLayer { Name = layerSetting.Name, ZIndex = layerSetting.ZIndex };
				shapes.ItemStyle.Fill = layerSetting.FillColor;
				shapes.ItemStyle.Stroke = layerSetting.StrokeColor;
				shapes.ItemStyle.StrokeWidth = layerSetting.StrokeWidth;
				shapes.Data = new ShapefileDataAdapter { FileUri = new Uri(FullPath(layerSetting.ShpFile)) };
				mapControl.Layers.Add(shapes);
			}
			foreach (var setting in _entitySettings)
			{
				// Area settings get an area layer. Every other setting is cast to
				// ItemEntitySettings, so any third settings type would throw InvalidCastException
				// here.
				EntityLayer layer = setting is AreaEntitySettings area
					? new AreaEntityLayer(_adapter.GetEntities(area))
					: new ItemEntityLayer(_adapter.GetEntities((ItemEntitySettings)setting));
				layer.InitSettings(setting, _modelDoc.StorageDirPath);
				_entityLayers.Add(layer);
				mapControl.Layers.Add(layer);
				mapControl.Legends.AddRange(layer.CreateLegends());
			}
			mapControl.Layers.Add(_calloutLayer);
			// Runs after all layers are added, because it reads the bubble entities from
			// _entityLayers and the shape paths from mapControl.Layers.
			ZoomToLayers();

			// Slices run from 0 to the last one, which the entities' active ranges include.
			runTrackBar.Maximum = Math.Max(0, _adapter.Timeslices - 1);
			// Example: a result with 12 slices gives Maximum 11, and a position of 15 kept from a
			// longer result is clamped to 11. Zero slices give Maximum 0.
			_currentRunPosition = Math.Min(_currentRunPosition, runTrackBar.Maximum);
			// Without a result there is nothing to play, so a running timer is stopped as well.
			runTrackBar.Enabled = playButton.Enabled = _currentResult != null;
			if (_currentResult == null)
				StopPlaying();
			// Draws the new layers at the kept position even when the track bar value itself does
			// not change.
			RenderAll();
		}

		/// <summary>
		/// Shows the shapes and every place the bubbles take while active, so they stay in view
		/// during playback.
		/// </summary>
		private void ZoomToLayers()
		{
			// For each bubble entity with both coordinate arrays, the indices run from ActiveStart
			// to ActiveEnd inclusive but stop at the shorter array. Example: ActiveStart 2,
			// ActiveEnd 9, 6 latitudes and 8 longitudes give a count of min(10, 6) − 2 = 4, which
			// is indices 2 to 5. A start beyond the arrays gives a count of 0.
			var places = _entityLayers.OfType<ItemEntityLayer>().SelectMany(l => l.Entities)
				.Where(e => e.LatitudeValues != null && e.LongitudeValues != null)
				.SelectMany(e => Enumerable.Range(e.ActiveStart, Math.Max(0, Math.Min(e.ActiveEnd + 1, Math.Min(e.LatitudeValues.Length, e.LongitudeValues.Length)) - e.ActiveStart))
					.Select(i => new GeoPoint(e.LatitudeValues[i], e.LongitudeValues[i])))
				.Concat(mapControl.Layers.SelectMany(l => l.Data?.Items.OfType<MapPath>() ?? Enumerable.Empty<MapPath>()).SelectMany(p => p.Segments.SelectMany(s => s)))
				.ToList();
			// With no points at all, the current view is left unchanged.
			if (places.Count == 0)
				return;
			double north = places.Max(p => p.Latitude), south = places.Min(p => p.Latitude);
			double west = places.Min(p => p.Longitude), east = places.Max(p => p.Longitude);
			// The margin is 10% of the larger span and at least 0.1 degrees. Example: latitudes 40
			// to 44 and longitudes 10 to 20 give spans of 4 and 10, so the margin is 1 and the
			// region runs from 45N 9E to 39N 21E.
			var margin = Math.Max(0.1, Math.Max(north - south, east - west) * 0.1);
			mapControl.ZoomToRegion(new GeoPoint(north + margin, west - margin), new GeoPoint(south - margin, east + margin));
		}

		private void RenderAll()
		{
			// All entity layers and the callout update to the same slice, so bubbles, areas and
			// callout values agree.
			foreach (var layer in _entityLayers)
				layer.Update(_currentRunPosition);
			_calloutLayer.Update(_currentRunPosition);
			// The step index for relative-time results or without a result, otherwise the step's date.
			timeLabel.Text = (_currentResult == null || _currentResult.IsRelativeTime)
				? _currentRunPosition.ToString()
				: _adapter.GetTimeFromIndex(_currentRunPosition).ToShortDateString();
			mapControl.Invalidate();
			SetCaption();
		}

		private void InitResultsMenu()
		{
			// Rebuilt from scratch, so removed results disappear and the check mark follows
			// _currentResult.
			resultsDropDownButton.DropDownItems.Clear();
			foreach (var result in _modelDoc.ModelRunResults)
			{
				var item = new ToolStripMenuItem(result.ScenarioName) { Checked = result == _currentResult };
				// Choosing a result rebuilds the menu to move the check mark, then rebuilds every
				// layer for that result. The slice position is kept, clamped to the new slice
				// count.
				item.Click += (sender, args) =>
				{
					_currentResult = result;
					InitResultsMenu();
					CreateModelAdapter();
				};
				resultsDropDownButton.DropDownItems.Add(item);
			}
		}

		private void ModelOutputDataChanged(object sender, EventArgs e)
		{
			// The cast requires the document to raise this event with ModelDataChangedEventArgs.
			var changeType = ((ModelDataChangedEventArgs)e).ChangeType;
			// Only a removal that takes away the shown result resets it. The menu is refreshed on
			// every change so that added results appear.
			if (changeType == ModelDataChangeType.RemovedModelRunResults && _currentResult != null && !_modelDoc.ModelRunResults.Contains(_currentResult))
			{
				_currentResult = null;
				CreateModelAdapter();
			}
			InitResultsMenu();
		}

		/// <summary>
		/// newSettings is called once per click, so each added mapping gets its own settings
		/// object.
		/// </summary>
		private void FillEntityTypes(ToolStripMenuItem menu, Func<EntitySettings> newSettings)
		{
			menu.DropDownItems.Clear();
			foreach (var type in _modelDoc.ModelObj.EntityTypes)
				menu.DropDownItems.Add(type.Name, null, (sender, args) => AddMapping(type, newSettings()));
		}

		/// <summary>
		/// ToMappings must store the new settings before RaiseMappingsChanged. The FromMappings
		/// that follows reloads everything from mapping properties and would otherwise give the new
		/// mapping default bubble settings. The new mapping is then the last list item, because
		/// entity settings follow the shape layers.
		/// </summary>
		private void AddMapping(EntityType type, EntitySettings setting)
		{
			var mapping = _viewer.AddNewMapping(type.RuntimeName, type.Name);
			mapping.EntityType = type;
			setting.LayerName = mapping.Name;
			setting.MappingGuid = mapping.Guid;
			setting.FromMapping(mapping);
			_entitySettings.Add(setting);
			ToMappings();
			_viewer.RaiseMappingsChanged();
			layersListBox.SelectedIndex = layersListBox.Items.Count - 1;
		}

		private void addShapeLayerMenuItem_Click(object sender, EventArgs e)
		{
			using var dlg = new OpenFileDialog { Filter = "Shapefiles (*.shp)|*.shp", InitialDirectory = _modelDoc.StorageDirPath };
			if (dlg.ShowDialog() != DialogResult.OK)
				return;
			// A file in the model's folder is kept by its relative path, so it moves with the model.
			var dir = Path.GetFullPath(_modelDoc.StorageDirPath ?? "") + Path.DirectorySeparatorChar;
			// Example: a file maps\a.shp inside the model folder is stored as maps\a.shp, and a
			// file anywhere else keeps its full path.
			var file = dlg.FileName.StartsWith(dir) ? dlg.FileName.Substring(dir.Length) : dlg.FileName;
			_layerSettings.Add(new LayerSettings { Name = Path.GetFileNameWithoutExtension(file), ShpFile = file, FillColor = System.Drawing.Color.WhiteSmoke, StrokeColor = System.Drawing.Color.Gray });
			// Written to the viewer and read back before the rebuild so that the list box shows
			// the new layer. Shape layers live in the viewer's properties, so no MappingsChanged
			// is raised here.
			ToMappings();
			FromMappings();
			CreateModelAdapter();
		}

		private void removeButton_Click(object sender, EventArgs e)
		{
			if (layersListBox.SelectedItem is LayerSettings layer)
			{
				_layerSettings.Remove(layer);
				ToMappings();
				FromMappings();
				CreateModelAdapter();
			}
			else if (layersListBox.SelectedItem is EntitySettings setting)
			{
				// Removing the mapping is enough: the event reloads the settings, and the removed
				// mapping's settings are not among them.
				_viewer.Mappings.RemoveAll(m => m.Guid == setting.MappingGuid);
				_viewer.RaiseMappingsChanged();
			}
		}

		private void layersListBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			propertyGrid.SelectedObject = layersListBox.SelectedItem;
		}

		private void propertyGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
		{
			// The grid edits the selected settings object in place. Storing it and raising the
			// event rebuilds the map, and for a shape layer this also goes through the mappings
			// event.
			ToMappings();
			_viewer.RaiseMappingsChanged();
		}

		/// <summary>
		/// A bubble is looked up in each entity layer's bubble adapter, and the first layer that
		/// knows the item gives the entity.
		/// </summary>
		private void MapItemClick(object sender, MapItemClickEventArgs e)
		{
			// A bubble selects its entity, an area entity's shape itself; anything else clears the callout.
			_calloutLayer.SelectedObject = e.Item is MapBubble
				? _entityLayers.Select(l => (l.Data as BubbleChartDataAdapter)?.GetItemSourceObject(e.Item)).FirstOrDefault(o => o != null)
				: _entityLayers.OfType<AreaEntityLayer>().Any(l => l.Data?.Items.Contains(e.Item) == true) ? e.Item : null;
			// Only the callout changes with the selection, so only it is updated before the
			// repaint.
			_calloutLayer.Update(_currentRunPosition);
			mapControl.Invalidate();
		}

		private void RunTrackBarValueChanged(object sender, EventArgs e)
		{
			// Both dragging and TimerTick set the track bar value, so all slice rendering passes
			// through here.
			_currentRunPosition = runTrackBar.Value;
			RenderAll();
		}

		private void playButton_Click(object sender, EventArgs e)
		{
			playButton.Visible = false;
			stopButton.Visible = true;
			_timer.Start();
		}

		private void stopButton_Click(object sender, EventArgs e) => StopPlaying();

		private void StopPlaying()
		{
			_timer.Stop();
			playButton.Visible = true;
			stopButton.Visible = false;
		}

		/// <summary>
		/// One step on; at the last slice playback stops, or with Loop starts again at the first.
		/// </summary>
		private void TimerTick(object sender, EventArgs e)
		{
			// Setting Value raises ValueChanged, which renders the new slice. With Maximum 0,
			// every tick either stops playback or sets 0 again.
			if (_currentRunPosition < runTrackBar.Maximum)
				runTrackBar.Value = _currentRunPosition + 1;
			else if (loopButton.Checked)
				runTrackBar.Value = 0;
			else
				StopPlaying();
		}

		private void speedComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Each entry is read as steps per second; for example, "4" gives 1000 / 4 = 250 ms.
			// Entries must be whole numbers from 1 to 1000, because 0 divides by zero and anything
			// above 1000 gives an interval of 0.
			_timer.Interval = 1000 / int.Parse((string)speedComboBox.SelectedItem);
		}

		private void settingsButton_Click(object sender, EventArgs e)
		{
			splitContainer.Panel2Collapsed = !splitContainer.Panel2Collapsed;
		}
	}
}
