/*
 * Shows the document's run results in a read-only grid, with one row per ScenarioResult wrapped in
 * an adapter whose properties become columns. The grid is rebuilt when the document raises
 * ModelOutputDataChanged and when the control becomes visible. The subscription is dropped when
 * the control is disposed. The dock host attaches once through WinProxy, which also sets the
 * caption and tab text.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using SynoLio.Naming;
using SynoLio.Results;

namespace GalraTia.DataVisualization
{
	public partial class ResultOverviewControl : XtraUserControl, IDockableControl
	{
		private readonly ModelDocument _modelDoc;
		private IWinStyleProxy _winProxy;

		public ResultOverviewControl(ModelDocument modelDoc)
		{
			_modelDoc = modelDoc;
			_modelDoc.ModelOutputDataChanged += ModelDocOnModelOutputDataChanged;
			// Unsubscribing on Disposed stops the document from holding this control and from
			// repopulating a disposed grid.
			Disposed += (s, e) => _modelDoc.ModelOutputDataChanged -= ModelDocOnModelOutputDataChanged;
			InitializeComponent();
		}

		private void ModelDocOnModelOutputDataChanged(object sender, EventArgs eventArgs)
		{
			PopulateGridView();
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			if (Visible && !Disposing)
			{
				PopulateGridView();
			}
		}

		private void PopulateGridView()
		{
			// Each call binds a new list of fresh adapters, so rows show the current
			// ModelRunResults instead of being updated in place.
			var bl = new BindingList<ModelResultAdapter>(_modelDoc.ModelRunResults.Select(t => new ModelResultAdapter(t)).ToList());
			gridControl1.DataSource = bl;
		}

		#region Implementation of IDockableControl

		public IWinStyleProxy WinProxy
		{
			get { return _winProxy; }
			set
			{
				// Only one non-null proxy may be attached and a second assignment throws, though
				// assigning null leaves the slot open.
				if (_winProxy != null)
					throw new InvalidOperationException("Already set!");
				_winProxy = value;
				UpdateWindowDressing();
			}
		}

		public IAppCommandTarget App { get; set; }

		public void UpdateWindowDressing()
		{
			if (WinProxy != null)
			{
				WinProxy.SetCaption("Run Results");
				WinProxy.SetTabText("Run Results");
			}
		}

		public bool Equals(IDockableControl panel)
		{
			// Any two ResultOverviewControl instances count as the same panel, whatever document
			// they show.
			if (!(panel is ResultOverviewControl))
				return false;
			return true;
		}

		#endregion

		private class ModelResultAdapter
		{
			private readonly ScenarioResult _isr;

			public ModelResultAdapter(ScenarioResult isr)
			{
				_isr = isr;
			}

			public string ModelName { get { return _isr.ModelName; } }
			public string ScenarioName { get { return _isr.ScenarioName; } }
			public string Username { get { return _isr.Username; } }
			public string Filepath { get { return _isr.Filepath; } }

			public bool IsRelativeTime { get { return _isr.IsRelativeTime; } }
			/// <summary>
			/// Relative times use the invariant culture and calendar times the current culture's
			/// short date, so the column holds text, not dates.
			/// </summary>
			public string StartTime { get { return _isr.IsRelativeTime ? _isr.RelativeStartTime.ToString(CultureInfo.InvariantCulture) : _isr.CalendarStartTime.ToShortDateString(); } }
			public string EndTime { get { return _isr.IsRelativeTime ? _isr.RelativeEndTime.ToString(CultureInfo.InvariantCulture) : _isr.CalendarEndTime.ToShortDateString(); } }
			public DateTime CompletedAt { get { return _isr.CompletedAt; } }
			public TimeSpan RunDuration { get { return _isr.RunDuration; } }

			public Int32 EntitiesCount { get { return _isr.ModelData.TotalEntities; } }
		}
	}
}
