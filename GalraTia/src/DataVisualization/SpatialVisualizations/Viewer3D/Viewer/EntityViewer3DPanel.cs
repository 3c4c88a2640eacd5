/*
 * Hosts a 3D entity viewer: a render control, a scene-properties grid beside it, and toolbars for
 * camera, settings, results and playback. The constructor binds the viewer definition's mappings,
 * the chosen scenario result and the model document's output events. Every path that changes
 * mappings or the selected result ends in CreateModelAdapter, whose ModelAdapter setter rebuilds
 * the track bar range and logical bounds and then calls RenderAll. RenderAll projects each enabled
 * entity at _currentRunPosition onto the render control. The playback timer, the track bar and the
 * camera buttons all drive the view through that shared position.
 */
using DevExpress.XtraEditors.Controls;
using System.Drawing;
using System.Windows.Forms;
using GarveRo;
using SynoLio.Results;
using GalraTia.DataVisualization.SpatialVisualizations.Viewer3D.Data;
using System.Linq;
using System;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using System.Collections.Generic;

namespace GalraTia.DataVisualization.SpatialVisualizations.Viewer3D.Viewer
{
	internal partial class EntityViewer3DPanel : UserControl, IDockableControl
	{
		/// <summary>
		/// Index of the time step being shown; the timer and the track bar set it, and RenderAll
		/// reads it.
		/// </summary>
		private int _currentRunPosition;
		/// <summary>
		/// True between BeginDocking and EndDocking; RenderAll returns at once while it is set.
		/// </summary>
		private bool _isDocking;
		private readonly VisualizationViewerDefinition _viewer;
		private readonly ModelDocument _modelDoc;
		private readonly SceneProperties _sceneProperties;
		private SpatialViewer3DModelAdapter _adapter;
		private ScenarioResult _currenResult;
		private IWinStyleProxy _winProxy;
		/// <summary>
		/// Result check items made by InitResultsMenu, kept so the next call can remove them from
		/// barManager1 before adding fresh ones.
		/// </summary>
		private readonly List<BarItem> _resultCheckItems = new List<BarItem>();

		public EntityViewer3DPanel()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Scene properties and the current result are set before InitResultsMenu and
		/// CreateModelAdapter, because both read them, and the render control gets its scene
		/// properties before the first adapter is built.
		/// </summary>
		public EntityViewer3DPanel(ModelDocument modelDoc, VisualizationViewerDefinition viewer,
			ScenarioResult selectedResult)
		{
			InitializeComponent();
			_viewer = viewer;
			_viewer.MappingsChanged += ( sender,  args) => {
				SyncMappings(false);
			};
			_sceneProperties = new SceneProperties(viewer);
			_currenResult = selectedResult;

			_modelDoc = modelDoc;
			// When the result behind the current selection is removed, the selection drops to null
			// and the adapter is rebuilt with no result; any add, remove or model initialisation
			// also rebuilds the results menu.
			EventHandler outputDataChanged = (sender, args) => {
				var changeType = ((ModelDataChangedEventArgs) args).ChangeType;
				if (changeType == ModelDataChangeType.RemovedModelRunResults && _currenResult != null &&
				    (_modelDoc.ModelRunResults.All(r => r.UniqueID != _currenResult.UniqueID)))
				{
					_currenResult = null;
					CreateModelAdapter(_currenResult);
				}

				if (changeType == ModelDataChangeType.RemovedModelRunResults ||
				    changeType == ModelDataChangeType.AddedModelRunResults ||
				    changeType == ModelDataChangeType.InitializeModel)
				{
					InitResultsMenu();
				}

				SetCaption("");
			};
			_modelDoc.ModelOutputDataChanged += outputDataChanged;
			// Unhooks from the document on dispose, so the document stops calling into this panel
			// once it is disposed.
			Disposed += (sender, args) => _modelDoc.ModelOutputDataChanged -= outputDataChanged;
			Disposed += (sender, args) => _timer?.Dispose();
			glControl1.SceneProperties = _sceneProperties;
			glControl1.ModelDoc = modelDoc;
			glControl1.EntityViewPanel = this;
			this.glControl1.BackColor = Color.Wheat;
			VisibleChanged += (a, b) =>
			{
				if (Visible)
				{
					glControl1.Refresh();
				}
			};
			// Both start at the first time step.
			runProgressBarEditItem.EditValue = 0;
			_currentRunPosition = 0;
			scenePropertiesControl1.SceneProperties = _sceneProperties;
			scenePropertiesControl1.PropertiesChangedEventHandler += (args) => SyncMappings(true);
			overviewCameraBarButtonItem.Down = false;
			perspectiveCameraBarButtonItem.Down = true;

			InitResultsMenu();
			CreateModelAdapter(_currenResult);

			// Playback controls are usable only when a result was passed in; otherwise they wait
			// until a result is picked from the results menu.
			if (_currenResult == null)
			{
				runProgressBarEditItem.Enabled = false;
				playButtonItem.Enabled = false;
				stopButtonItem.Enabled = false;
				loopBarCheckItem.Enabled = false;
				speedSpinEditItem.Enabled = false;
			}
			else
			{
				runProgressBarEditItem.Enabled = true;
				playButtonItem.Enabled = true;
				stopButtonItem.Enabled = true;
				loopBarCheckItem.Enabled = true;
				speedSpinEditItem.Enabled = true;
			}

			colorTagsBarCheckItem.Visibility = BarItemVisibility.Never;
		}

		private void InitResultsMenu()
		{
			// Items from a previous call are removed first, so repeated calls leave no duplicate
			// result entries.
			_resultCheckItems?.ForEach((item) =>
			{
				barManager1.Items.Remove(item);
			});
			_resultCheckItems?.Clear();

			if (_modelDoc?.ModelRunResults == null || !_modelDoc.ModelRunResults.Any())
			{
				return;
			}

			// Item Ids start at 300 and rise by one per result, so three results get 300, 301 and
			// 302.
			int counter = 300;
			foreach (var result in _modelDoc.ModelRunResults)
			{
				BarCheckItem cbItem = new BarCheckItem(barManager1)
				{
					BindableChecked = true,
					Caption = result.ScenarioName
				};
				cbItem.Checked = result.UniqueID == _currenResult?.UniqueID;
				cbItem.Name = result.ScenarioName;
				cbItem.Tag = result;
				cbItem.Id = counter++;
				// All result items share one GroupIndex, which makes them a single-choice group.
				// The handler runs on every CheckedChanged; only the item that becomes checked
				// picks its result, and playback is enabled once a result is picked.
				cbItem.GroupIndex = 345552;
				var item = cbItem;
				item.CheckedChanged += (sender, args) =>
				{
					if (!item.Checked) return;
					_currenResult = (ScenarioResult)item.Tag;
					CreateModelAdapter(_currenResult);
					playButtonItem.Enabled = stopButtonItem.Enabled = loopBarCheckItem.Enabled = speedSpinEditItem.Enabled = true;
				};
				_resultCheckItems.Add(item);
				resultsBarSubItem.AddItem(item);
			}
		}

		/// <summary>
		/// Shows the panel's Text in the host window caption and tab; does nothing until WinProxy
		/// is set.
		/// </summary>
		public void UpdateWindowDressing()
		{
			if (WinProxy != null)
			{
				WinProxy.SetCaption($"Entity Viewer 3D - {Text}");
				WinProxy.SetTabText($"{Text}");
			}
		}
		/// <summary>
		/// Can be set only once: a second assignment while a proxy is held throws
		/// InvalidOperationException. Setting it refreshes the window dressing and the caption at
		/// once.
		/// </summary>
		public IWinStyleProxy WinProxy
		{
			get => _winProxy;
			set
			{
				if (_winProxy != null)
				{
					throw new InvalidOperationException("Already set!");
				}

				_winProxy = value;
				UpdateWindowDressing();
				SetCaption(string.Empty);
			}
		}

		public IAppCommandTarget App { get; set; }


		/// <summary>
		/// Two panels count as equal when their ModelAdapter values compare equal with ==; a panel
		/// of another type yields null, which matches only a panel whose adapter is null.
		/// </summary>
		public bool Equals(IDockableControl panel)
		{
			return ((panel as EntityViewer3DPanel)?.ModelAdapter == ModelAdapter);
		}

		private RectangleF LogicalBounds { get; set; }


		/// <summary>
		/// Assigning an adapter hands it to the properties grid and clears the render nodes before
		/// recomputing; the setter reads Entities, and CreateModelAdapter always passes a newly
		/// built adapter.
		/// </summary>
		internal SpatialViewer3DModelAdapter ModelAdapter
		{
			get => _adapter;
			set
			{
				_adapter = value;
				scenePropertiesControl1.Adapter = _adapter;
				glControl1.ClearNodes();
				if (_adapter.Entities.Count > 0)
				{
					runProgressBarEditItem.Enabled = true;
					riRunTrackBar.Minimum = 0;
					// The last step index is IndexRange - 1, but never below 1. IndexRange 10
					// gives 9, and IndexRange 2 or less gives 1.
					riRunTrackBar.Maximum = Math.Max(1, _adapter.IndexRange - 1);

					// Half the side of a square that holds every location: the largest absolute X
					// or Z over all entities and steps. X from -4 to 7 and Z from -12 to 3 give
					// 12.
					float maxValueX = (float) new[]
					{
						Math.Abs(_adapter.Entities.Max(n => n.Location.Max(n1 => n1.X))),
						Math.Abs(_adapter.Entities.Min(n => n.Location.Min(n1 => n1.X))),
						Math.Abs(_adapter.Entities.Max(n => n.Location.Max(n1 => n1.Z))),
						Math.Abs(_adapter.Entities.Min(n => n.Location.Min(n1 => n1.Z)))
					}.Max();

					// The square is centred on the origin, so with 12 it spans -12 to 12 on both
					// axes; the rectangle's Y axis carries Z.
					LogicalBounds =
						new RectangleF(new PointF(-maxValueX, -maxValueX), new SizeF(2 * maxValueX, 2 * maxValueX));

					foreach (var entity in GetEnabledEntities())
					{
						var node = glControl1.FindNode(entity);
					}
				}
				else
				{
					runProgressBarEditItem.Enabled = false;
				}

				RenderAll();
			}
		}

		/// <summary>
		/// Every change of result or mappings goes through here, building a fresh adapter from the
		/// current mappings and refreshing the caption.
		/// </summary>
		private void CreateModelAdapter(ScenarioResult result)
		{
			ModelAdapter = new SpatialViewer3DModelAdapter(result, _viewer.Mappings);
			SetCaption("");
		}

		/// <summary>
		/// Builds "Visualizer " plus the run part and an optional " - caption". Result "Base" with
		/// caption "Cam" gives "Visualizer [Base]  - Cam"; no result gives "Visualizer (No model
		/// results selected)".
		/// </summary>
		private void SetCaption(string caption)
		{
			var runname = (_adapter?.Result == null)
				? "(No model results selected)"
				: (string.IsNullOrEmpty(_adapter?.Result?.ScenarioName) ? "" : "[" + _adapter.Result.ScenarioName + "] ");
			WinProxy?.SetCaption("Visualizer " + runname +
			                     (string.IsNullOrEmpty(caption) ? "" : " - " + caption));
		}

		/// <summary>
		/// An entity shows only if its type has an entry in the scene properties and that entry is
		/// Enabled; a null entry hides it.
		/// </summary>
		private IEnumerable<ICoordinates> GetEnabledEntities() =>
			_adapter.Entities.Where(entity =>
			{
				EntityProperties properties = _sceneProperties.Entities[entity.EntityTypeName];
				return properties != null && properties.Enabled;
			});

		/// <summary>
		/// True pushes grid edits into the mappings; false pulls the mappings into the scene
		/// properties and sets the grid's SceneProperties to null and back so it rebinds. Both
		/// paths end by rebuilding the adapter.
		/// </summary>
		private void SyncMappings(bool fromSettings)
		{
			if (fromSettings)
			{
				_sceneProperties.ToMappings();
			}
			else
			{
				_sceneProperties.FromMappings();
				scenePropertiesControl1.SceneProperties = null;
				scenePropertiesControl1.SceneProperties = _sceneProperties;
			}

			CreateModelAdapter(_currenResult);
		}

		private void RenderAll()
		{
			if (_isDocking)
			{
				return;
			}

			// Maps logical X and Z to screen pixels, with both axes reversed. Bounds -12..12 on a
			// 600-pixel-wide control put X = 6 at Left + 600 * (12 - 6) / 24 = Left + 150.
			Func<EntitySpatialPoint, PointF> project = newLogicalLocation =>
			{
				float newScreenX = (float) (glControl1.Bounds.Left +
				                            glControl1.Width *
				                            ((LogicalBounds.Right - newLogicalLocation.X) /
				                             LogicalBounds.Width));
				float newScreenY = (float) (glControl1.Bounds.Top +
				                            glControl1.Height *
				                            ((LogicalBounds.Bottom - newLogicalLocation.Z) /
				                             LogicalBounds.Height));
				// A zero-size square (all locations at 0) gives 0/0, so the raw logical
				// coordinates are used instead.
				if (float.IsNaN(newScreenX) || float.IsNaN(newScreenY))
				{
					return new PointF((float) newLogicalLocation.X, (float) newLogicalLocation.Z);
				}

				return new PointF(newScreenX, newScreenY);
			};

			foreach (var entity in GetEnabledEntities())
			{
				glControl1.FindNode(entity)?.UpdateEntity(_currentRunPosition, project);
			}


			// Relative-time results, or no result, show the step index; otherwise the step's date
			// is shown.
			runProgressBarEditItem.Caption =
				(_adapter.Result == null || _adapter.Result.IsRelativeTime) 
					? _currentRunPosition.ToString()
					: _adapter.GetTimeFromIndex(_currentRunPosition).ToShortDateString();
			glControl1.Invalidate();
			SetCaption(glControl1.CamStr);
		}

		/// <summary>
		/// Routes each toolbar button to its camera action or the settings toggle, then shows the
		/// camera description in the caption.
		/// </summary>
		private void BarButtonItemClick(object sender, ItemClickEventArgs e)
		{
			if (e.Item == settingsBarButtonItem)
			{
				ShowSettings();
			}
			else if (e.Item == resetCameraBarButtonItem)
			{
				glControl1.ChangeCamera(EntityGLControlCameraAction.ResetViewPoint);
			}
			else if (e.Item == colorTagsBarCheckItem)
			{
				glControl1.ChangeCamera(EntityGLControlCameraAction.SwitchColorTags);
			}
			else if (e.Item == upBarButtonItem)
			{
				glControl1.ChangeCamera(EntityGLControlCameraAction.Up);
			}
			else if (e.Item == downBarButtonItem)
			{
				glControl1.ChangeCamera(EntityGLControlCameraAction.Down);
			}
			else if (e.Item == leftBarButtonItem)
			{
				glControl1.ChangeCamera(EntityGLControlCameraAction.Left);
			}
			else if (e.Item == rightBarButtonItem)
			{
				glControl1.ChangeCamera(EntityGLControlCameraAction.Right);
			}
			else if (e.Item == rotateLeftBarButtonItem)
			{
				glControl1.ChangeCamera(EntityGLControlCameraAction.RotateLeft);
			}
			else if (e.Item == rotateRightBarButtonItem)
			{
				glControl1.ChangeCamera(EntityGLControlCameraAction.RotateRight);
			}
			else if (e.Item == incrElevationBarButtonItem)
			{
				glControl1.ChangeCamera(EntityGLControlCameraAction.IncreaseElevation);
			}
			else if (e.Item == decrElevationBarButtonItem)
			{
				glControl1.ChangeCamera(EntityGLControlCameraAction.DecreaseElevation);
			}
			else if (e.Item == overviewCameraBarButtonItem)
			{
				// The overview camera disables the rotation and elevation buttons; the perspective
				// branch below enables them again.
				perspectiveCameraBarButtonItem.Down = false;
				overviewCameraBarButtonItem.Down = true;
				glControl1.ChangeCamera(EntityGLControlCameraAction.SwitchCameraOverview);
				rotateLeftBarButtonItem.Enabled = false;
				rotateRightBarButtonItem.Enabled = false;
				incrElevationBarButtonItem.Enabled = false;
				decrElevationBarButtonItem.Enabled = false;
			}
			else if (e.Item == perspectiveCameraBarButtonItem)
			{
				overviewCameraBarButtonItem.Down = false;
				perspectiveCameraBarButtonItem.Down = true;
				glControl1.ChangeCamera(EntityGLControlCameraAction.SwitchCameraPerspective);
				rotateLeftBarButtonItem.Enabled = true;
				rotateRightBarButtonItem.Enabled = true;
				incrElevationBarButtonItem.Enabled = true;
				decrElevationBarButtonItem.Enabled = true;
			}
			else if (e.Item == zoomInBarButtonItem)
			{
				glControl1.ChangeCamera(EntityGLControlCameraAction.ZoomIn);
			}
			else if (e.Item == zoomOutBarButtonItem)
			{
				glControl1.ChangeCamera(EntityGLControlCameraAction.ZoomOut);
			}

			SetCaption(glControl1.CamStr);
		}

		private void playButtonItem_ItemClick_1(object sender, ItemClickEventArgs e)
		{
			playButtonItem.Visibility = BarItemVisibility.Never;
			stopButtonItem.Visibility = BarItemVisibility.Always;
			// Each press disposes the old _timer and makes a new one, so Stop and speed changes act
			// on the latest timer. Speed 1 gives a 1000 ms interval and speed 4 gives 250 ms.
			_timer?.Dispose();
			_timer = new System.Windows.Forms.Timer() {Interval = (int) (1000 / (decimal) speedSpinEditItem.EditValue)};
			_timer.Tick += ((o, args) =>
			{
				// At the last step the timer either wraps to step 0 when Loop is checked, or
				// disables itself and stays on the last step while Stop remains visible.
				if (_currentRunPosition == riRunTrackBar.Maximum)
				{
					if (loopBarCheckItem.Checked)
					{
						_currentRunPosition = 0;
						runProgressBarEditItem.EditValue = 0;
					}
					else
					{
						_timer.Enabled = false;
						runProgressBarEditItem.EditValue = riRunTrackBar.Maximum;
						_currentRunPosition = riRunTrackBar.Maximum;
					}
				}
				else
				{
					// Otherwise playback moves forward one step before redrawing.
					runProgressBarEditItem.EditValue = _currentRunPosition + 1;
					_currentRunPosition++;
				}

				RenderAll();
			});
			_timer.Start();
		}

		private void stopButtonItem_ItemClick(object sender, ItemClickEventArgs e)
		{
			playButtonItem.Visibility = BarItemVisibility.Always;
			stopButtonItem.Visibility = BarItemVisibility.Never;
			// Only stops the current timer; the next Play builds a new one and continues from the
			// current position.
			_timer.Stop();
		}

		private void ShowSettings()
		{
			// Toggles the properties panel: Both hides Panel2, and any other state shows both
			// panels.
			splitContainerControl1.PanelVisibility =
				splitContainerControl1.PanelVisibility == SplitPanelVisibility.Both
					? SplitPanelVisibility.Panel1
					: SplitPanelVisibility.Both;
		}

		private void RunTrackBarValueChanged(object sender, EventArgs e)
		{
			// Reads the value from the in-place editor that raised the event, then redraws at that
			// step.
			int value = Convert.ToInt32(((TrackBarControl) sender).Value);
			_currentRunPosition = value;
			this.glControl1.Refresh();
			RenderAll();
		}


		/// <summary>
		/// Suppresses RenderAll until EndDocking and passes the state on to the render control.
		/// </summary>
		public void BeginDocking()
		{
			_isDocking = true;
			glControl1.BeginDocking();
		}

		public void EndDocking()
		{
			_isDocking = false;
			glControl1.EndDocking();
		}

		private void addEntityBarButtonItem_ItemClick(object sender, ItemClickEventArgs e)
		{
			using var dlg = new AddEntityTypeDialog(_modelDoc, _viewer);
			dlg.StartPosition = FormStartPosition.CenterParent;
			// On OK, adds a mapping named after the chosen type's runtime name, then pulls
			// mappings into the scene properties and rebuilds the adapter; Cancel changes nothing.
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				EntityType type = dlg.Result;
				VisualizationMappingDefinition newVm =
					_viewer.AddNewMapping(type.RuntimeName, "mapping");
				newVm.EntityType = type;
				SyncMappings(false);
			}
		}

		private void removeEntityBarButtonItem_ItemClick(object sender, ItemClickEventArgs e)
		{
			var rowName = scenePropertiesControl1.GetFocusedRow();
			// Only a focused row whose name starts with "rowEntities_" is an entity row; any other
			// row, or none, leaves everything unchanged.
			if (string.IsNullOrEmpty(rowName) || !rowName.StartsWith("rowEntities_"))
			{
				return;
			}

			if (XtraMessageBox.Show("Do you want to remove this entity type?", "Confirmation", MessageBoxButtons.YesNo) ==
			    DialogResult.No)
			{
				return;
			}

			// Row names are "rowEntities_<name>", optionally followed by "_<suffix>": "rowEntities_Truck_Color"
			// and "rowEntities_Truck" both give "Truck". Names may hold "_", so the longest name that fits wins.
			var entity = _sceneProperties.Entities.GetEnumerable()
				.Where(p => rowName == "rowEntities_" + p.Name || rowName.StartsWith("rowEntities_" + p.Name + "_"))
				.OrderByDescending(p => p.Name.Length).FirstOrDefault();
			// The mapping is found through the matched entity's MappingGuid; if none matches,
			// nothing is removed and no resync happens.
			VisualizationMappingDefinition toRemove =
				_viewer.Mappings.FirstOrDefault(t => t.Guid == entity?.MappingGuid);
			if (toRemove == null)
			{
				return;
			}

			_viewer.Mappings.Remove(toRemove);
			SyncMappings(false);
		}

		private void speedSpinEditItem_EditValueChanged(object sender, EventArgs e)
		{
			// Applies a new speed to an existing timer at once; before the first Play there is no
			// timer, and Play reads the value when it builds one. Speed 2 gives 500 ms.
			if (_timer != null)
			{
				_timer.Interval = (int) (1000 / (decimal) speedSpinEditItem.EditValue);
			}
		}
	}
}
