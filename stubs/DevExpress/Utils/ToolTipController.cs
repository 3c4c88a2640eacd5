// Stand-in for DevExpress.Utils.ToolTipController and its GetActiveObjectInfo event, written from
// this program's callers: tool tips of controls, shown by a WinForms ToolTip.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public class ToolTipController : Component
    {
        readonly ToolTip _tip = new ToolTip();

        public ToolTipController() { }
        public ToolTipController(IContainer container) { container?.Add(this); }
        public int AutoPopDelay { get => _tip.AutoPopDelay; set => _tip.AutoPopDelay = value; }
        public int InitialDelay { get => _tip.InitialDelay; set => _tip.InitialDelay = value; }
        public int ReshowDelay { get => _tip.ReshowDelay; set => _tip.ReshowDelay = value; }
        /// <summary>
        /// ShowBeak is only stored here and nothing draws a beak, unlike DevExpress, whose hint
        /// gets a pointer toward the control when this is true.
        /// </summary>
        public bool ShowBeak { get; set; }
        public bool Active { get => _tip.Active; set => _tip.Active = value; }

        /// <summary>Asked, as the mouse moves over a control added by AddClientControl, what tip to show there.</summary>
        public event ToolTipControllerGetActiveObjectInfoEventHandler GetActiveObjectInfo;

        public void SetToolTip(Control control, string text) => _tip.SetToolTip(control, text);
        public string GetToolTip(Control control) => _tip.GetToolTip(control);
        /// <summary>
        /// In this stub HideHint removes every tip text set through SetToolTip, while DevExpress
        /// only hides the hint now on screen and keeps those texts.
        /// </summary>
        public void HideHint() => _tip.RemoveAll();

        public void AddClientControl(Control control)
        {
            object shownFor = null;
            control.MouseMove += (s, e) =>
            {
                var args = new ToolTipControllerGetActiveObjectInfoEventArgs(control, e.Location);
                GetActiveObjectInfo?.Invoke(this, args);
                if (args.Info == null) { if (shownFor != null) _tip.Hide(control); shownFor = null; return; }
                if (Equals(args.Info.Object, shownFor)) return;
                shownFor = args.Info.Object;
                _tip.Show(args.Info.Text, control, e.Location.X + 12, e.Location.Y + 16, AutoPopDelay > 0 ? AutoPopDelay : 5000);
            };
        }
    }

    public class ToolTipControlInfo
    {
        public ToolTipControlInfo() { }
        public ToolTipControlInfo(object @object, string text) { Object = @object; Text = text; }
        public object Object { get; set; }
        public string Text { get; set; }
    }

    public delegate void ToolTipControllerGetActiveObjectInfoEventHandler(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e);

    public class ToolTipControllerGetActiveObjectInfoEventArgs : EventArgs
    {
        public ToolTipControllerGetActiveObjectInfoEventArgs(Control control, Point position) { SelectedControl = control; ControlMousePosition = position; }
        public Control SelectedControl { get; }
        public Point ControlMousePosition { get; }
        public ToolTipControlInfo Info { get; set; }
    }
}
