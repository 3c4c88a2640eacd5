/*
 * Table (lookup) function holding X and Y axis ranges and a list of points. EquationText packs
 * ranges and points into one comma-separated string and parses it back. StringToPoints and
 * PointsToString handle a separate "(x, y), ..." text form.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using SynoLio;
using VenUtils;

namespace GarveRo;

public class TableFunction : Variable
{
    private readonly List<PointD> _dataPoints = new List<PointD>();

    /// <summary>
    /// Both axes start at the range 0 to 1 with no points.
    /// </summary>
    public TableFunction(string name)
        : base(name, ModelTreeNodeType.TableFunction)
    {
        XAxisMin = 0.0;
        XAxisMax = 1.0;
        YAxisMin = 0.0;
        YAxisMax = 1.0;
    }

    public double XAxisMin { get; set; }
    public double XAxisMax { get; set; }
    public double YAxisMin { get; set; }
    public double YAxisMax { get; set; }

    public IEnumerable<PointD> DataPoints
    {
        get => _dataPoints;
        // The setter copies the given points into the owned list. The getter hands out that same
        // list, so later changes show through.
        set
        {
            _dataPoints.Clear();
            _dataPoints.AddRange(value);
        }
    }

    public string UnitsIn
    {
        get { return Units; }
        set { Units = value; }
    }

    public string UnitsOut { get; set; }

    public double[] XValues
    {
        // Builds a new array on every read.
        get { return (from pt in _dataPoints select pt.X).ToArray(); }
    }

    public double[] YValues
    {
        get { return (from pt in _dataPoints select pt.Y).ToArray(); }
    }

    /// <summary>
    /// The layout is XAxisMin, XAxisMax, YAxisMin, YAxisMax, then x,y for each point. Writing with
    /// "R" in the invariant culture keeps full precision and lets the setter parse the text back.
    /// </summary>
    public override string EquationText
    {
        get
        {
            var vals = new List<double>(2 * (_dataPoints.Count + 2));
            vals.Add(XAxisMin);
            vals.Add(XAxisMax);
            vals.Add(YAxisMin);
            vals.Add(YAxisMax);
            foreach (var pt in _dataPoints)
            {
                vals.Add(pt.X);
                vals.Add(pt.Y);
            }

            return string.Join(",", vals.Select(v => v.ToString("R", CultureInfo.InvariantCulture)));
        }
        set
        {
            // A null or empty value leaves the ranges and points unchanged.
            if (!string.IsNullOrEmpty(value))
            {
                string[] dataStrs = value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                _dataPoints.Clear();
                // Entries are read in pairs. "0,10,0,1,2,0.5" sets the X range to 0–10, the Y
                // range to 0–1, and adds the point (2, 0.5). double.Parse throws on a non-numeric
                // entry.
                for (var idx = 0; idx < dataStrs.Length; idx += 2)
                {
                    if (idx == 0)
                    {
                        XAxisMin = double.Parse(dataStrs[idx], CultureInfo.InvariantCulture);
                        XAxisMax = double.Parse(dataStrs[idx + 1], CultureInfo.InvariantCulture);
                    }
                    else if (idx == 2)
                    {
                        YAxisMin = double.Parse(dataStrs[idx], CultureInfo.InvariantCulture);
                        YAxisMax = double.Parse(dataStrs[idx + 1], CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        _dataPoints.Add(new PointD(double.Parse(dataStrs[idx], CultureInfo.InvariantCulture), double.Parse(dataStrs[idx + 1], CultureInfo.InvariantCulture)));

                    }
                }
            }
        }
    }

    public static List<PointD> StringToPoints(string dataStr)
    {
        // Parentheses are removed and the entries are trimmed, so "(1, 2), (3, 4)" becomes
        // "1","2","3","4".
        var dataArray = dataStr.Replace("(", "").Replace(")", "").Split(',').Select(s => s.Trim()).ToArray();
        var pts = new List<PointD>();
        // Integer division drops a lone trailing entry, and a pair that fails TryParse is skipped.
        // "(1, 2), (3, x)" yields only (1, 2).
        for (int cntr = 0; cntr < dataArray.Length / 2; cntr++)
        {
            if (double.TryParse(dataArray[cntr * 2], out double xpt) &&
                double.TryParse(dataArray[cntr * 2 + 1], out double ypt))
            {
                pts.Add(new PointD(xpt, ypt));
            }
        }

        return pts;
    }

    public static string PointsToString(IEnumerable<PointD> points)
    {
        // The output is "(x, y)" pairs joined by ", ", which StringToPoints reads back.
        return string.Join(", ", points.Select(pt => $"({pt.X}, {pt.Y})"));
    }
}
