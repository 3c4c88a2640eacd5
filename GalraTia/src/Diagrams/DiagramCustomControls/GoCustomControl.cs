/*
 * Hosts WinForms controls inside diagram nodes. GoCustomControlNode places a GoCustomControl below
 * its caption inside a resizable rectangle, and that GoCustomControl creates a new T for each view
 * and passes it the containing node. SurrogateIconicNode stands in for such a node in a palette
 * and builds the real node on drop. ButtonControl, ImageSelector and MultiChartControl look up
 * their definition in the owner capsule by member name whenever the node is updated. The node
 * forwards results and app-mode changes to whatever hosted control accepts them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GalraTia.Plotting;
using GarveRo;
using Northwoods.Go;
using SynoLio;
using SynoLio.Results;

namespace GalraTia.Diagrams.DiagramCustomControls
{
    /// <summary>A WinForms control of type T shown as a diagram object, one control per view.</summary>
    [Serializable]
    public class GoCustomControl<T> : GoControl, ICustomControl where T : Control, new()
    {
        public string ControlTypeDescription => typeof(T).Name;
        public Type ControlType => typeof(T);
        public Control CustomControl { get; private set; }
        /// <summary>
        /// Null when T does not implement ICustomControlInternal. Callers use ?. on it, so plain
        /// controls such as SliderControl get no container callbacks.
        /// </summary>
        public ICustomControlInternal CustomControlInternal => CustomControl as ICustomControlInternal;
        public Action PostCreateCustomControlAction { get; set; }
        public IDiagramNode ContainerNode { get; set; }
        public bool CaptionHidden { get; set; }

        /// <summary>
        /// Runs once per view, so every view gets its own T. The post-create action runs before the
        /// container callback, and the callback runs only inside a DiagramGoView when ContainerNode
        /// is known.
        /// </summary>
        public override Control CreateControl(GoView view)
        {
            CustomControl = new T();
            PostCreateCustomControlAction?.Invoke();
            if (view is DiagramGoView dview && ContainerNode != null)
                CustomControlInternal?.OnContainerControlCreated(dview, ContainerNode);
            return CustomControl;
        }
    }

    /// <summary>
    /// A diagram node holding a custom control (T) below its caption; the caption can be hidden.
    /// </summary>
    [Serializable]
    public class GoCustomControlNode<T> : BasicNode, ICustomControlNode, INotifyResultsChanged where T : GoObject, ICustomControl, new()
    {
        private T _control;

        public ICustomControl ContainedControl => _control;

        /// <summary>
        /// Must run before the node is used, because LayoutChildren, UpdateHeader and the notify
        /// methods all dereference _control.
        /// </summary>
        public void Initialize(CapsuleTag capsuleTag, NodeTypes nodeType, string initialLabel)
        {
            OwnerTag = capsuleTag;
            NodeType = nodeType;
            Shape = new GoRectangle { BrushColor = Color.White, PenColor = Color.Gray };
            Text = LabelText = initialLabel;
            LabelSpot = TopLeft;
            Resizable = true;
            // The default shape is 200 by 150. Resizing is bounded between 60 by 40 and 2000 by
            // 2000.
            Shape.Size = new SizeF(200, 150);
            MinWidth = 60;
            MinHeight = 40;
            MaxWidth = 2000;
            MaxHeight = 2000;
            // The control learns its node here, so that CreateControl can later pass that node to
            // the hosted control.
            _control = new T { ContainerNode = this };
            Add(_control);
            // Lays the children out once so the control has bounds before anything resizes the
            // node.
            LayoutChildren(null);
        }

        public override void LayoutChildren(GoObject childchanged)
        {
            base.LayoutChildren(childchanged);
            // Layout is skipped until Initialize has set the shape and the control.
            if (_control == null || Shape == null) return;
            // The caption sits inside the shape, at its top left, so the node is its shape.
            if (Label != null) Label.Position = new PointF(Shape.Left + 2, Shape.Top + 2);
            var top = CaptionHidden || Label == null ? Shape.Top : Label.Bottom;
            // The control fills the shape below the caption with a 2-unit inset, never smaller
            // than 1 by 1. Example: a 200 by 150 shape at 0,0 with a caption ending at y 16 gives
            // bounds at 2,18 of 196 by 130.
            _control.Bounds = new RectangleF(Shape.Left + 2, top + 2, Math.Max(1, Shape.Width - 4), Math.Max(1, Shape.Bottom - top - 4));
        }

        /// <summary>
        /// The flag is set on both the node and the control. The layout then reruns so the control
        /// takes the caption's space when the caption is hidden.
        /// </summary>
        public void UpdateHeader(bool isHidden, bool isLoaded)
        {
            CaptionHidden = isHidden;
            _control.CaptionHidden = isHidden;
            if (Label != null) Label.Visible = !isHidden;
            LayoutChildren(null);
        }

        /// <summary>
        /// Passes the update to the hosted control so it can reread its definition; controls
        /// without ICustomControlInternal ignore it.
        /// </summary>
        public void Update(DiagramGoView view)
        {
            _control.CustomControlInternal?.OnUpdateContainerNode(view, this);
        }

        public void NotifyAppModeChanged(bool appMode)
        {
            (_control.CustomControl as IAppModeElement)?.AppModeChanged(appMode);
        }

        public void NotifyResultsChanged(IEnumerable<ScenarioResult> results)
        {
            (_control.CustomControl as INotifyResultsChanged)?.NotifyResultsChanged(results);
        }
    }

    /// <summary>
    /// Palette stand-in for a node holding a custom control: drawn as a plain shape with a caption,
    /// it makes the real node (T) when dropped on a diagram.
    /// </summary>
    [Serializable]
    public class SurrogateIconicNode<T> : GoBasicNode, ISurrogateIconicNode where T : GoObject, ICustomControlNode, new()
    {
        private readonly string _label;

        /// <summary>
        /// The palette icon is 56 by 56, showing the given shape and label.
        /// </summary>
        public SurrogateIconicNode(NodeTypes nodeType, string label, GoShape shape)
        {
            ReplacementNodeType = nodeType;
            _label = label;
            Shape = shape;
            Text = label;
            Size = new SizeF(56, 56);
        }

        public NodeTypes ReplacementNodeType { get; }

        public GoObject CreateReplacementNode(CapsuleTag capsuleTag)
        {
            var node = new T();
            node.Initialize(capsuleTag, ReplacementNodeType, _label);
            return node;
        }
    }

    /// <summary>A button on a diagram: a click does its VButton's action (run the model, show a diagram, open the run configuration).</summary>
    public class ButtonControl : UserControl, ICustomControlInternal
    {
        private readonly Button _button = new Button { Dock = DockStyle.Fill, Text = "Button" };
        private DiagramGoView _view;
        private VButton _def;

        public ButtonControl()
        {
            Controls.Add(_button);
            _button.Click += (s, e) => DoAction();
        }

        public void OnContainerControlCreated(DiagramGoView view, IDiagramNode containerNode) => OnUpdateContainerNode(view, containerNode);

        /// <summary>
        /// The definition is looked up again on every update, so changes to the VButton show on the
        /// next update. A missing capsule or button leaves the last text and colours in place.
        /// </summary>
        public void OnUpdateContainerNode(DiagramGoView view, IDiagramNode containerNode)
        {
            _view = view;
            _def = view.TheModelDoc.ModelObj.CapsuleByTag(containerNode.OwnerTag)?.GetButton(containerNode.MemberName);
            if (_def == null) return;
            _button.Text = _def.Name;
            _button.BackColor = _def.BackClr;
            _button.ForeColor = _def.ForeClr;
        }

        private void DoAction()
        {
            // Does nothing until an update has found a definition and the view has an app target.
            // Navigation without a target capsule and any other action are ignored.
            if (_def == null || _view?.App == null) return;
            if (_def.Action == VButton.ACT_RUN_MODEL) _view.App.DoRunModelCmd();
            else if (_def.Action == VButton.ACT_NAVIGATE && _def.NaviCapsuleTag != null) _view.App.DoOpenDiagram(_def.NaviCapsuleTag, _def.NaviDiagName);
            else if (_def.Action == VButton.ACT_EDIT_RUN_CONTROL) _view.App.ShowModelConfigControl();
        }
    }

    /// <summary>A slider on a diagram.</summary>
    public class SliderControl : UserControl
    {
        public SliderControl() { Controls.Add(new TrackBar { Dock = DockStyle.Fill }); }
    }

    /// <summary>An image on a diagram, showing the picture of its VImage's source file.</summary>
    public class ImageSelector : UserControl, ICustomControlInternal
    {
        private readonly PictureBox _picture = new PictureBox { Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.Zoom };
        private string _source;

        public ImageSelector() { Controls.Add(_picture); }

        public void OnContainerControlCreated(DiagramGoView view, IDiagramNode containerNode) => OnUpdateContainerNode(view, containerNode);

        public void OnUpdateContainerNode(DiagramGoView view, IDiagramNode containerNode)
        {
            // Skips reloading when the path has not changed. An empty or missing path clears the
            // picture.
            var source = view.TheModelDoc.ModelObj.CapsuleByTag(containerNode.OwnerTag)?.GetImage(containerNode.MemberName)?.ImageSource;
            if (source == _source) return;
            _source = source;
            // The old bitmap is disposed before it is dropped so that its resources are released.
            _picture.Image?.Dispose();
            _picture.Image = null;
            if (string.IsNullOrEmpty(source) || !System.IO.File.Exists(source)) return;
            // A copy, so the file is not held open.
            using (var image = Image.FromFile(source)) _picture.Image = new Bitmap(image);
        }
    }

    /// <summary>
    /// The charts of a multi-chart on a diagram, one under the other; when the multi-chart names an entity, each
    /// chart shows that entity only.
    /// </summary>
    public class MultiChartControl : UserControl, ICustomControlInternal, INotifyResultsChanged
    {
        private readonly TableLayoutPanel _charts = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 1 };

        public MultiChartControl() { Controls.Add(_charts); }

        public IEnumerable<VLineChartView> Charts => _charts.Controls.OfType<VLineChartView>();

        public void OnContainerControlCreated(DiagramGoView view, IDiagramNode containerNode) => OnUpdateContainerNode(view, containerNode);

        /// <summary>
        /// Every update throws away the old charts and builds one VLineChartView per chart
        /// definition, each in an equal percent row. Example: three charts get rows of 33.3% each.
        /// </summary>
        public void OnUpdateContainerNode(DiagramGoView view, IDiagramNode containerNode)
        {
            var capsule = view.TheModelDoc.ModelObj.CapsuleByTag(containerNode.OwnerTag);
            var multiChart = capsule?.GetMultiChart(containerNode.MemberName);
            if (multiChart == null) return;
            // Uses ToList first because disposing a chart removes it from _charts.Controls, which
            // is being enumerated.
            foreach (var chart in Charts.ToList()) chart.Dispose();
            _charts.RowStyles.Clear();
            _charts.RowCount = multiChart.Chartlist.Count;
            foreach (var chartDef in multiChart.Chartlist)
            {
                // Each chart starts with no tree nodes and the document's run results as they are
                // at this update.
                var chart = new VLineChartView(view.TheModelDoc, new List<IModelTreeNode>(), view.TheModelDoc.ModelRunResults, capsule) { Dock = DockStyle.Fill, UniqueEntityName = multiChart.AssociatedEntity };
                chart.SetPropertiesToView(chartDef);
                chart.App = view.App;
                _charts.RowStyles.Add(new RowStyle(SizeType.Percent, 100f / multiChart.Chartlist.Count));
                _charts.Controls.Add(chart);
            }
        }

        /// <summary>
        /// Results reach the charts only through this call, so the node must forward it after each
        /// run.
        /// </summary>
        public void NotifyResultsChanged(IEnumerable<ScenarioResult> results)
        {
            foreach (var chart in Charts) chart.NotifyResultsChanged(results);
        }
    }
}
