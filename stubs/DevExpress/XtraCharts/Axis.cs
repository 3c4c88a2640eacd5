// Stand-in for DevExpress.XtraCharts Axis, AxisXBase, AxisYBase, AxisX, AxisY, SecondaryAxisX, SecondaryAxisY, the secondary
// axis collections, ConstantLine and ConstantLineCollection,
// written from this program's callers.
using System.Collections.Generic;
using System.Drawing;
using DevExpress.Utils;

namespace DevExpress.XtraCharts
{
    /// <summary>
    /// One axis of an XY diagram with its scale, range, title, labels, tickmarks, grid lines and interlacing.
    /// </summary>
    public abstract class Axis
    {
        protected Axis(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
        public DefaultBoolean Visibility { get; set; } = DefaultBoolean.Default;
        public AxisAlignment Alignment { get; set; } = AxisAlignment.Near;
        public Color Color { get; set; } = Color.Empty;
        public int Thickness { get; set; } = 1;
        public bool Reverse { get; set; }

        public bool Logarithmic { get; set; }
        public double LogarithmicBase { get; set; } = 10;
        /// <summary>Number of minor tickmarks (and minor grid lines) between two major ones.</summary>
        public int MinorCount { get; set; }

        public bool Interlaced { get; set; }
        public Color InterlacedColor { get; set; } = Color.Empty;
        public RectangleFillStyle InterlacedFillStyle { get; } = new RectangleFillStyle();

        public NumericScaleOptions NumericScaleOptions { get; } = new NumericScaleOptions();
        public DateTimeScaleOptions DateTimeScaleOptions { get; } = new DateTimeScaleOptions();
        public VisualRange VisualRange { get; } = new VisualRange();
        public WholeRange WholeRange { get; } = new WholeRange();

        public AxisTitle Title { get; } = new AxisTitle();
        public AxisLabel Label { get; } = new AxisLabel();
        public Tickmarks Tickmarks { get; } = new Tickmarks();
        public GridLines GridLines { get; } = new GridLines();
        public CustomAxisLabelCollection CustomLabels { get; } = new CustomAxisLabelCollection();
        public ConstantLineCollection ConstantLines { get; } = new ConstantLineCollection();
        /// <summary>The panes the axis is shown in, as the designer writes them ("-1": all); kept, not used.</summary>
        public string VisibleInPanesSerializable { get; set; }
    }

    /// <summary>An X axis (primary or secondary).</summary>
    public abstract class AxisXBase : Axis
    {
        protected AxisXBase(string name) : base(name)
        {
        }
    }

    /// <summary>A Y axis (primary or secondary); its grid lines show unless turned off.</summary>
    public abstract class AxisYBase : Axis
    {
        protected AxisYBase(string name) : base(name)
        {
            GridLines.Visible = true;
        }
    }

    /// <summary>The primary X axis of an XY diagram.</summary>
    public class AxisX : AxisXBase
    {
        public AxisX() : base("Axis X")
        {
        }
    }

    /// <summary>The primary Y axis of an XY diagram.</summary>
    public class AxisY : AxisYBase
    {
        public AxisY() : base("Axis Y")
        {
        }
    }

    /// <summary>An additional X axis of an XY diagram.</summary>
    public class SecondaryAxisX : AxisXBase
    {
        public SecondaryAxisX(string name) : base(name)
        {
        }
    }

    /// <summary>An additional Y axis of an XY diagram.</summary>
    public class SecondaryAxisY : AxisYBase
    {
        public SecondaryAxisY() : base("Secondary AxisY 1")
        {
        }

        public SecondaryAxisY(string name) : base(name)
        {
        }
    }

    /// <summary>The secondary axes of one direction, in order.</summary>
    public abstract class SecondaryAxisCollection : List<Axis>
    {
    }

    /// <summary>The secondary X axes of a diagram.</summary>
    public class SecondaryAxisXCollection : SecondaryAxisCollection
    {
        public void Add(SecondaryAxisX axis)
        {
            base.Add(axis);
        }
    }

    /// <summary>The secondary Y axes of a diagram.</summary>
    public class SecondaryAxisYCollection : SecondaryAxisCollection
    {
        public void Add(SecondaryAxisY axis)
        {
            base.Add(axis);
        }
    }

    /// <summary>A line drawn across the diagram at one value of an axis (a number or a date), with its name beside it.</summary>
    public class ConstantLine
    {
        public ConstantLine(string name, object axisValue)
        {
            Name = name;
            AxisValue = axisValue;
        }

        public string Name { get; set; }
        public object AxisValue { get; set; }
    }

    /// <summary>The constant lines of an axis, in order.</summary>
    public class ConstantLineCollection : List<ConstantLine>
    {
    }
}
