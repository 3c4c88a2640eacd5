/*
 * Holds the line appearance for a variable (dash style, thickness and colour); the parameterless
 * constructor gives empty values and zero thickness.
 */
using System.Drawing;
using DevExpress.XtraCharts;
namespace GarveRo
{
	public class VariableStyle
	{

		public DashStyle DashStyle { get; set; }
		public int Thickness { get; set; }
		public Color Color { get; set; }
		public VariableStyle()
		{
			this.Thickness = 0;
			this.DashStyle = DashStyle.Empty;
			this.Color = Color.Empty;
		}

		public VariableStyle(Color color, int thickness, DashStyle dashStyle)
		{
			this.Thickness = thickness;
			this.DashStyle = dashStyle;
			this.Color = color;
		}
	}
}
