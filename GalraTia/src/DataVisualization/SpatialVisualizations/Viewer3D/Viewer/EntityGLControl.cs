using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GLlib;
using GalraTia.DataVisualization.SpatialVisualizations.Viewer3D.Data;
using GalraTia.DataVisualization.SpatialVisualizations.Viewer3D.DataViewers;
using GalraTia.DataVisualization.SpatialVisualizations.Viewer3D.GLLib;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using Shape = GalraTia.DataVisualization.SpatialVisualizations.Viewer3D.Viewer.SceneProperties.Shape;

namespace GalraTia.DataVisualization.SpatialVisualizations.Viewer3D.Viewer
{
	/// <summary>
	/// The 3D scene of a viewer: a grid on the ground and, for each active entity, its type's shape
	/// in its colour at its place at the shown time, sized by its Size. The scene is scaled to fit the
	/// cameras' view. A click on an entity offers its data and plot.
	/// </summary>
	internal partial class EntityGLControl : GLControl
	{
		private const float SceneRadius = 5f;
		private static readonly Vector3 LightPosition = new Vector3(0, 10, 10);
		private readonly List<EntityNode> _nodes = new List<EntityNode>();
		private readonly GLBaseCamera _perspectiveCamera = new GLRotateAroundPointCamera();
		private readonly GLBaseCamera _overviewCamera = new GLOrthoCamera();
		private GLBaseCamera _camera;
		private bool _colorTags;
		private bool _docking;
		// The context the buffers and shaders were made in; a new window handle brings a new one.
		private object _glContext;
		private readonly Dictionary<Shape, (int Buffer, int Count)> _meshes = new Dictionary<Shape, (int, int)>();
		private (int Buffer, int Count) _grid;
		private double _largestCoordinate;
		private double _largestSize;

		public EntityGLControl()
		{
			_perspectiveCamera.Reset();
			_overviewCamera.Reset();
			_camera = _perspectiveCamera;
		}

		public SceneProperties SceneProperties { get; set; }
		public ModelDocument ModelDoc { get; set; }
		public EntityViewer3DPanel EntityViewPanel { get; set; }

		public string CamStr =>
			$"{(_camera == _overviewCamera ? "Overview" : "Perspective")} camera at ({_camera.Position.X:0.#}, {_camera.Position.Y:0.#}, {_camera.Position.Z:0.#})";

		/// <summary>
		/// An entity drawn in the scene, at its point of the time index last given.
		/// </summary>
		internal class EntityNode
		{
			public EntityNode(ICoordinates entity, int index)
			{
				Entity = entity;
				Index = index;
			}

			public ICoordinates Entity { get; }
			/// <summary>
			/// Its colour in the colour-tag drawing that picking reads; 0 is the background.
			/// </summary>
			public int Index { get; }
			public int TimeIndex { get; private set; }
			public EntitySpatialPoint Point { get; private set; }

			/// <summary>
			/// The scene is drawn in 3D by the control's camera, so the panel's 2D projection is not used.
			/// </summary>
			public void UpdateEntity(int ndx, Func<EntitySpatialPoint, PointF> normalizePosition)
			{
				TimeIndex = ndx;
				var location = Entity.Location;
				Point = ndx >= 0 && ndx < location.Length ? location[ndx] as EntitySpatialPoint : null;
			}
		}

		/// <summary>
		/// The entity's node, made when it has none yet.
		/// </summary>
		public EntityNode FindNode(ICoordinates entity)
		{
			var node = _nodes.FirstOrDefault(n => n.Entity == entity);
			if (node == null)
			{
				node = new EntityNode(entity, _nodes.Count + 1);
				_nodes.Add(node);
				var points = entity.Location.OfType<EntitySpatialPoint>().ToList();
				_largestCoordinate = points.Select(p => Math.Max(Math.Abs(p.X), Math.Max(Math.Abs(p.Y), Math.Abs(p.Z)))).Append(_largestCoordinate).Max();
				_largestSize = points.Select(p => Math.Abs(p.Size)).Append(_largestSize).Max();
			}
			return node;
		}

		public void ClearNodes()
		{
			_nodes.Clear();
			_largestCoordinate = _largestSize = 0;
		}

		public void ChangeCamera(EntityGLControlCameraAction action)
		{
			switch (action)
			{
				case EntityGLControlCameraAction.Up: _camera.VerticalMove(1); break;
				case EntityGLControlCameraAction.Down: _camera.VerticalMove(-1); break;
				case EntityGLControlCameraAction.Left: _camera.HorizontalMove(-1); break;
				case EntityGLControlCameraAction.Right: _camera.HorizontalMove(1); break;
				case EntityGLControlCameraAction.RotateLeft: _camera.Rotate(-10); break;
				case EntityGLControlCameraAction.RotateRight: _camera.Rotate(10); break;
				case EntityGLControlCameraAction.IncreaseElevation: _camera.Elevate(0.5f); break;
				case EntityGLControlCameraAction.DecreaseElevation: _camera.Elevate(-0.5f); break;
				case EntityGLControlCameraAction.ResetViewPoint: _camera.Reset(); break;
				case EntityGLControlCameraAction.SwitchColorTags: _colorTags = !_colorTags; break;
				case EntityGLControlCameraAction.SwitchCamera: _camera = _camera == _perspectiveCamera ? _overviewCamera : _perspectiveCamera; break;
				case EntityGLControlCameraAction.SwitchCameraOverview: _camera = _overviewCamera; break;
				case EntityGLControlCameraAction.SwitchCameraPerspective: _camera = _perspectiveCamera; break;
				case EntityGLControlCameraAction.ZoomIn: _camera.Zoom(1); break;
				case EntityGLControlCameraAction.ZoomOut: _camera.Zoom(-1); break;
			}
			Invalidate();
		}

		public void BeginDocking() => _docking = true;

		public void EndDocking()
		{
			_docking = false;
			Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (_docking)
				return;
			RenderScene(false);
			SwapBuffers();
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			Invalidate();
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			var node = PickNode(e.Location);
			var app = EntityViewPanel?.App;
			if (node == null || app == null)
				return;
			var menu = new ContextMenuStrip();
			menu.Items.Add("Data of " + node.Entity.UniqueIdentifier, null, (s, a) => app.RegisterNewDockablePanel(new DataDialog(node.Entity, node.TimeIndex)));
			AddPlotItem(menu, node);
			menu.Show(this, e.Location);
		}

		partial void AddPlotItem(ContextMenuStrip menu, EntityNode node);

		/// <summary>
		/// The entity drawn at a point of the control, or null: the scene is drawn with each entity
		/// in the colour of its index, and the pixel there is read back.
		/// </summary>
		internal EntityNode PickNode(Point location)
		{
			RenderScene(true);
			var index = GLPicking.Pick(location.X, Height - 1 - location.Y);
			Invalidate();
			return _nodes.FirstOrDefault(n => n.Index == index);
		}

		/// <summary>
		/// Draws the scene into the back buffer; with colour tags, only the entities, each in the
		/// colour of its index on black.
		/// </summary>
		private void RenderScene(bool colorTags)
		{
			MakeCurrent();
			if (_glContext != Context)
				InitializeGL();
			GL.Viewport(0, 0, Width, Height);
			GL.ClearColor(colorTags ? Color.Black : SceneProperties?.BackgroundColor ?? BackColor);
			GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);
			GL.Enable(EnableCap.DepthTest);
			var view = _camera.CameraMatrix4;
			var projection = Matrix4.CreatePerspectiveFieldOfView(MathHelper.PiOver4, Math.Max(1, Width) / (float)Math.Max(1, Height), 0.1f, 1000f);
			var shaders = ShaderManager.Instance;
			if (!colorTags)
			{
				shaders.UseStockShader(ShaderManager.StockShader.GLT_SHADER_FLAT, view * projection, SceneProperties?.GridColor ?? Color.DarkMagenta);
				Draw(_grid, PrimitiveType.Lines);
			}
			var toScene = _largestCoordinate > 0 ? SceneRadius / _largestCoordinate : 1;
			foreach (var node in _nodes.Where(n => n.Point != null && n.Point.Active))
			{
				var properties = SceneProperties?.Entities[node.Entity.EntityTypeName];
				var size = (properties?.Scale ?? 1) * (_largestSize > 0 ? Math.Abs(node.Point.Size) / _largestSize : 1);
				var model = Matrix4.CreateScale((float)size) *
				            Matrix4.CreateTranslation((float)(node.Point.X * toScene), (float)(node.Point.Y * toScene), (float)(node.Point.Z * toScene));
				if (colorTags || _colorTags)
					shaders.UseStockShader(ShaderManager.StockShader.GLT_SHADER_COLORTAG_FLAT, model * view, projection, GLPicking.GetColorByIndex(node.Index));
				else
					shaders.UseStockShader(ShaderManager.StockShader.GLT_SHADER_POINT_LIGHT_DIFF, model * view, projection, LightPosition, properties?.Color ?? SceneProperties.DefaultColor);
				Draw(_meshes[properties?.Shape ?? SceneProperties.DefaultShape], PrimitiveType.Triangles);
			}
		}

		private static void Draw((int Buffer, int Count) mesh, PrimitiveType type)
		{
			const int stride = 6 * sizeof(float);
			GL.BindBuffer(BufferTarget.ArrayBuffer, mesh.Buffer);
			GL.EnableVertexAttribArray((int)ShaderManager.ShaderAttribute.AttributeVertex);
			GL.VertexAttribPointer((int)ShaderManager.ShaderAttribute.AttributeVertex, 3, VertexAttribPointerType.Float, false, stride, 0);
			GL.EnableVertexAttribArray((int)ShaderManager.ShaderAttribute.AttributeNormal);
			GL.VertexAttribPointer((int)ShaderManager.ShaderAttribute.AttributeNormal, 3, VertexAttribPointerType.Float, false, stride, 3 * sizeof(float));
			GL.DrawArrays(type, 0, mesh.Count);
		}

		private void InitializeGL()
		{
			_glContext = Context;
			ShaderManager.Instance.InitializeStockShaders();
			// The shapes are one unit across, centred on the origin.
			const float r = 0.5f;
			var sphere = Enumerable.Range(0, 13).Select(i => Math.PI * (i / 12.0 - 0.5))
				.Select(a => ((float)Math.Cos(a) * r, (float)Math.Sin(a) * r, (float)Math.Cos(a), (float)Math.Sin(a))).ToArray();
			var torus = Enumerable.Range(0, 17).Select(i => 2 * Math.PI * i / 16)
				.Select(a => (0.35f + 0.15f * (float)Math.Cos(a), 0.15f * (float)Math.Sin(a), (float)Math.Cos(a), (float)Math.Sin(a))).ToArray();
			var bottom = new[] { (0f, -r, 0f, -1f), (r, -r, 0f, -1f) };
			var top = new[] { (r, r, 0f, 1f), (0f, r, 0f, 1f) };
			var side = new[] { (r, -r, 1f, 0f), (r, r, 1f, 0f) };
			var coneSide = new[] { (r, -r, 0.894f, 0.447f), (0f, r, 0.894f, 0.447f) };
			_meshes[Shape.Sphere] = MakeBuffer(Revolve(sphere));
			_meshes[Shape.Cylinder] = MakeBuffer(Revolve(bottom, side, top));
			_meshes[Shape.Cone] = MakeBuffer(Revolve(bottom, coneSide));
			_meshes[Shape.Torus] = MakeBuffer(Revolve(torus));
			var grid = new List<float>();
			for (var i = -SceneRadius; i <= SceneRadius; i++)
				grid.AddRange(new[] { i, 0, -SceneRadius, 0, 1, 0, i, 0, SceneRadius, 0, 1, 0, -SceneRadius, 0, i, 0, 1, 0, SceneRadius, 0, i, 0, 1, 0 });
			_grid = MakeBuffer(grid.ToArray());
		}

		/// <summary>
		/// Triangles of the surface made by turning profile strips of (radius, height, normal's
		/// radius, normal's height) about the Y axis, as positions each followed by its normal.
		/// </summary>
		private static float[] Revolve(params (float R, float Y, float NR, float NY)[][] strips)
		{
			const int slices = 24;
			var data = new List<float>();
			foreach (var strip in strips)
				for (var i = 0; i + 1 < strip.Length; i++)
					for (var s = 0; s < slices; s++)
					{
						double a0 = 2 * Math.PI * s / slices, a1 = 2 * Math.PI * (s + 1) / slices;
						foreach (var (p, a) in new[] { (strip[i], a0), (strip[i + 1], a0), (strip[i + 1], a1), (strip[i], a0), (strip[i + 1], a1), (strip[i], a1) })
						{
							float cos = (float)Math.Cos(a), sin = (float)Math.Sin(a);
							data.AddRange(new[] { p.R * cos, p.Y, p.R * sin, p.NR * cos, p.NY, p.NR * sin });
						}
					}
			return data.ToArray();
		}

		private static (int, int) MakeBuffer(float[] data)
		{
			var buffer = GL.GenBuffer();
			GL.BindBuffer(BufferTarget.ArrayBuffer, buffer);
			GL.BufferData(BufferTarget.ArrayBuffer, data.Length * sizeof(float), data, BufferUsageHint.StaticDraw);
			return (buffer, data.Length / 6);
		}
	}
}
