/*
 * Holds one chart series' line and marker styling as an editable, change-notifying row, either
 * filled with defaults or copied from a VChartDataStyle. Every property setter goes through
 * SetPropertyValue, which assigns the value and raises PropertyChanged only when the value
 * actually differs. Equality and hashing look only at the variable's string form, the scenario
 * result and the entity name. Two rows that target the same series but are styled differently
 * therefore compare equal.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;

using DevExpress.XtraCharts;
using GarveRo.Serial;

namespace GarveRo.Charting
{
	public class VChartDataStyleGridItem : INotifyPropertyChanged, IEquatable<VChartDataStyleGridItem>
	{
		/// <summary>
		/// Starts as an empty string, so EntityName is non-null on a default-built row while
		/// Variable and Result stay null.
		/// </summary>
		private string _entityName = String.Empty;
		/// <summary>
		/// Defaults are empty colors, a solid line of thickness 1, and hidden circle markers of
		/// size 1. No PropertyChanged subscriber can exist yet, so these assignments raise nothing.
		/// </summary>
		public VChartDataStyleGridItem()
		{
			this.LineColor = System.Drawing.Color.Empty;
			this.DashStyle = DashStyle.Solid;
			this.Thickness = 1;
			this.MarkerVisibility = false;
			this.MarkerColor = System.Drawing.Color.Empty;
			this.MarkerSize = 1;
			this.MarkerKind = MarkerKind.Circle;
			this.ShowNumbers = false;
			this.LegendText = String.Empty;
		}

		/// <summary>
		/// Reads dataStyle.Style throughout, so both dataStyle and its Style must be non-null. The
		/// stored color strings are turned into Color values through StringToColor.
		/// </summary>
		public VChartDataStyleGridItem(VChartDataStyle dataStyle)
		{
			this.Variable = dataStyle.Variable;
			this.Result = dataStyle.Result;
			this.EntityName = dataStyle.EntityName;
			this.LineColor = dataStyle.Style.Color.StringToColor();
			this.DashStyle = dataStyle.Style.DashStyle;
			this.Thickness = dataStyle.Style.Thickness;
			this.MarkerVisibility = dataStyle.Style.MarkerVisibility;
			this.MarkerSize = dataStyle.Style.MarkerSize;
			this.MarkerColor = dataStyle.Style.MarkerColor.StringToColor();
			this.MarkerKind = dataStyle.Style.MarkerKind;
			this.LegendText = dataStyle.Style.LegendText;
			this.ShowNumbers = dataStyle.Style.ShowNumbers;
		}

		private VChartVariable _variable;
		public VChartVariable Variable
		{
			get { return _variable; }
			set { this.SetPropertyValue(nameof(Variable), ref _variable, value); ; }
		}

		private ModelScenario _result;
		public ModelScenario Result
		{
			get { return _result; }
			set { this.SetPropertyValue(nameof(Result), ref _result, value); ; }
		}

		public string EntityName
		{
			get { return _entityName; }
			set { this.SetPropertyValue(nameof(EntityName), ref _entityName, value); }
		}

		private System.Drawing.Color _lineLineColor;
		public System.Drawing.Color LineColor
		{
			get { return _lineLineColor; }
			set { this.SetPropertyValue(nameof(LineColor), ref _lineLineColor, value); }
		}

		private DashStyle _dashStyle;
		public DashStyle DashStyle
		{
			get { return _dashStyle; }
			set { this.SetPropertyValue(nameof(DashStyle), ref _dashStyle, value); }
		}

		private int _thickness;
		public int Thickness
		{
			get { return _thickness; }
			set { this.SetPropertyValue(nameof(Thickness), ref _thickness, value); }
		}

		private bool _markerVisibility;
		public bool MarkerVisibility
		{
			get { return _markerVisibility; }
			set { this.SetPropertyValue(nameof(MarkerVisibility), ref _markerVisibility, value); }
		}

		private MarkerKind _markerKind;
		public MarkerKind MarkerKind
		{
			get { return _markerKind; }
			set { this.SetPropertyValue(nameof(MarkerKind), ref _markerKind, value); }
		}

		private int _markerSize;
		public int MarkerSize
		{
			get { return _markerSize; }
			set { this.SetPropertyValue(nameof(MarkerSize), ref _markerSize, value); }
		}

		private System.Drawing.Color _markerColor;
		public System.Drawing.Color MarkerColor
		{
			get { return _markerColor; }
			set { this.SetPropertyValue(nameof(MarkerColor), ref _markerColor, value); }
		}

		private string _legendText;
		public string LegendText
		{
			get { return _legendText; }
			set { this.SetPropertyValue(nameof(LegendText), ref _legendText, value); }
		}

		private bool _showNumbers;
		public bool ShowNumbers
		{
			get { return _showNumbers; }
			set { this.SetPropertyValue(nameof(ShowNumbers), ref _showNumbers, value); }
		}

		public SynchronizationContext SynchronizationContext { get; set; }

		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// The null check skips raising when nothing is subscribed; otherwise handlers run on the
		/// calling thread.
		/// </summary>
		private void OnPropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// Returns false and raises nothing when EqualityComparer&lt;T&gt;.Default finds the values
		/// equal, e.g. setting Thickness to 1 when it is already 1. An empty name stores the value
		/// without notifying.
		/// </summary>
		private bool SetPropertyValue<T>(string propertyName, ref T field, T value)
		{
			if (EqualityComparer<T>.Default.Equals(field, value))
				return false;
			field = value;
			if (!string.IsNullOrEmpty(propertyName))
				OnPropertyChanged(propertyName);
			return true;
		}

		/// <summary>
		/// Variables are compared by ToString text, so distinct instances with the same text match,
		/// and two null variables also match. Styling fields are ignored.
		/// </summary>
		public bool Equals(VChartDataStyleGridItem? other)
		{
			if (other == null)
				return false;
			if (ReferenceEquals(this, other))
				return true;

			return String.Equals(_variable?.ToString(), other._variable?.ToString())
				&& Equals(_result, other._result)
				&& String.Equals(_entityName, other._entityName);
		}

		/// <summary>
		/// The exact type check means an instance of a derived type never equals a base instance.
		/// </summary>
		public override bool Equals(object? obj)
		{
			if (obj == null)
				return false;
			if (ReferenceEquals(this, obj))
				return true;
			if (obj.GetType() != this.GetType())
				return false;
			return Equals((VChartDataStyleGridItem)obj);
		}

		/// <summary>
		/// Mixes the same three fields as Equals so that equal rows hash equally; unchecked lets
		/// the multiply by 31 wrap instead of throwing. With all three fields null: 1 becomes 31,
		/// then 961, then 29791.
		/// </summary>
		public override int GetHashCode()
		{
			unchecked
			{
				var hashCode = 1;
				hashCode = (hashCode * 31) + (_variable?.ToString()?.GetHashCode() ?? 0);
				hashCode = (hashCode * 31) + (_result == null ? 0 : _result.GetHashCode());
				hashCode = (hashCode * 31) + (_entityName == null ? 0 : _entityName.GetHashCode());
				return hashCode;
			}
		}

		/// <summary>
		/// Resolves to the static object.Equals, which treats two nulls as equal and one null as
		/// unequal before calling the overridden Equals.
		/// </summary>
		public static bool operator ==(VChartDataStyleGridItem left, VChartDataStyleGridItem right)
		{
			return Equals(left, right);
		}

		public static bool operator !=(VChartDataStyleGridItem left, VChartDataStyleGridItem right)
		{
			return !Equals(left, right);
		}
	}
}
