/*
 * Serializable models that capture DevExpress XtraCharts axis settings and series styles so a
 * chart's setup can be stored and applied again. They are laid out for XmlSerializer: scalar
 * settings become attributes, colours are kept as strings through SerialUtils, and nested models
 * become child elements. Most axis models work in a round trip: a constructor reads a DevExpress
 * object, Copy or a copy constructor duplicates the model, and a Set method writes the values back
 * onto a live chart object. The data-style types link a variable, a scenario result and an entity
 * name to a series style, and SetResult and SetVariable replace the stored references with
 * matching objects from a scenario roster or variable list.
 */
using DevExpress.Utils;
using DevExpress.XtraCharts;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GarveRo.Serial;

namespace GarveRo.Charting
{
    /// <summary>
    /// One flat model holds both numeric and date-time scale settings. MeasureUnit,
    /// CustomMeasureUnit, GridAlignment and CustomGridAlignment are used only for numeric scales.
    /// DateTimeMeasureUnit, DateTimeGridAlignment and WorkdaysOnly are used only for date-time
    /// scales. ScaleMode, AggregateFunction, AutoGrid, GridSpacing and GridOffset serve both kinds.
    /// </summary>
    [Serializable]
    public class VChartAxisScaleOptions
    {
        [System.Xml.Serialization.XmlAttribute]
        public ScaleMode ScaleMode { get; set; }
        [System.Xml.Serialization.XmlAttribute]
        public AggregateFunction AggregateFunction { get; set; }
        [System.Xml.Serialization.XmlAttribute]
        public NumericMeasureUnit MeasureUnit { get; set; }
        [System.Xml.Serialization.XmlAttribute]
        public double CustomMeasureUnit { get; set; }
        [System.Xml.Serialization.XmlAttribute]
        public bool AutoGrid { get; set; }
        [System.Xml.Serialization.XmlAttribute]
        public double GridSpacing { get; set; }
        [System.Xml.Serialization.XmlAttribute]
        public double GridOffset { get; set; }
        [System.Xml.Serialization.XmlAttribute]
        public NumericGridAlignment GridAlignment { get; set; }
        [System.Xml.Serialization.XmlAttribute]
        public double CustomGridAlignment { get; set; }
        [System.Xml.Serialization.XmlAttribute]
        public DateTimeMeasureUnit DateTimeMeasureUnit { get; set; }
        [System.Xml.Serialization.XmlAttribute]
        public DateTimeGridAlignment DateTimeGridAlignment { get; set; }
        [System.Xml.Serialization.XmlAttribute]
        public bool WorkdaysOnly { get; set; }

        /// <summary>
        /// Properties not set here keep their CLR defaults, which are zero for the doubles and the
        /// zero-valued member of each enum.
        /// </summary>
        public VChartAxisScaleOptions()
        {
            this.ScaleMode = ScaleMode.Continuous;
            this.AutoGrid = true;
            this.WorkdaysOnly = false;
        }

        /// <summary>
        /// Only the fields that matter for the current mode are read. In Continuous mode only
        /// ScaleMode is copied, so AutoGrid stays false here, unlike in the parameterless
        /// constructor. For example, Automatic with MeasureUnit Custom copies CustomMeasureUnit as
        /// well, while Manual skips the measure unit entirely. The grid values are copied only when
        /// AutoGrid is false.
        /// </summary>
        public VChartAxisScaleOptions(NumericScaleOptions scaleOptions)
        {
            this.ScaleMode = scaleOptions.ScaleMode;
            if (this.ScaleMode == ScaleMode.Manual || this.ScaleMode == ScaleMode.Automatic)
            {
                this.AggregateFunction = scaleOptions.AggregateFunction;
                if (this.ScaleMode == ScaleMode.Automatic)
                {
                    this.MeasureUnit = scaleOptions.MeasureUnit;
                    if (this.MeasureUnit == NumericMeasureUnit.Custom)
                    {
                        this.CustomMeasureUnit = scaleOptions.CustomMeasureUnit;
                    }
                }

                this.AutoGrid = scaleOptions.AutoGrid;
                if (!this.AutoGrid)
                {
                    this.GridSpacing = scaleOptions.GridSpacing;
                    this.GridOffset = scaleOptions.GridOffset;
                    this.GridAlignment = scaleOptions.GridAlignment;
                    this.CustomGridAlignment = scaleOptions.CustomGridAlignment;
                }
            }
        }

        /// <summary>
        /// The gating differs from the numeric version. The grid block runs for Continuous and
        /// Automatic but not for Manual. The measure unit is read only in Automatic. WorkdaysOnly
        /// is copied in every mode.
        /// </summary>
        public VChartAxisScaleOptions(DateTimeScaleOptions scaleOptions)
        {
            this.ScaleMode = scaleOptions.ScaleMode;
            if (this.ScaleMode == ScaleMode.Manual || this.ScaleMode == ScaleMode.Automatic)
            {
                this.AggregateFunction = scaleOptions.AggregateFunction;
            }

            if (this.ScaleMode == ScaleMode.Automatic)
            {
                this.DateTimeMeasureUnit = scaleOptions.MeasureUnit;
            }

            if (this.ScaleMode == ScaleMode.Continuous || this.ScaleMode == ScaleMode.Automatic)
            {
                this.AutoGrid = scaleOptions.AutoGrid;
                if (!this.AutoGrid)
                {
                    this.GridSpacing = scaleOptions.GridSpacing;
                    this.GridOffset = scaleOptions.GridOffset;
                    this.DateTimeGridAlignment = scaleOptions.GridAlignment;
                }
            }

            this.WorkdaysOnly = scaleOptions.WorkdaysOnly;
        }

        /// <summary>
        /// Copies every field whatever the ScaleMode. All fields are enums, doubles or bools, so
        /// the new instance shares no state with the source. Copy gives the same result.
        /// </summary>
        public VChartAxisScaleOptions(VChartAxisScaleOptions scaleOptions)
        {
            this.ScaleMode = scaleOptions.ScaleMode;
            this.AggregateFunction = scaleOptions.AggregateFunction;
            this.MeasureUnit = scaleOptions.MeasureUnit;
            this.CustomMeasureUnit = scaleOptions.CustomMeasureUnit;
            this.AutoGrid = scaleOptions.AutoGrid;
            this.GridSpacing = scaleOptions.GridSpacing;
            this.GridOffset = scaleOptions.GridOffset;
            this.GridAlignment = scaleOptions.GridAlignment;
            this.CustomGridAlignment = scaleOptions.CustomGridAlignment;
            this.DateTimeMeasureUnit = scaleOptions.DateTimeMeasureUnit;
            this.DateTimeGridAlignment = scaleOptions.DateTimeGridAlignment;
            this.WorkdaysOnly = scaleOptions.WorkdaysOnly;
        }

        public VChartAxisScaleOptions Copy()
        {
            return new VChartAxisScaleOptions
            {
                ScaleMode = this.ScaleMode,
                AggregateFunction = this.AggregateFunction,
                MeasureUnit = this.MeasureUnit,
                CustomMeasureUnit = this.CustomMeasureUnit,
                AutoGrid = this.AutoGrid,
                GridSpacing = this.GridSpacing,
                GridOffset = this.GridOffset,
                GridAlignment = this.GridAlignment,
                CustomGridAlignment = this.CustomGridAlignment,
                DateTimeMeasureUnit = this.DateTimeMeasureUnit,
                DateTimeGridAlignment = this.DateTimeGridAlignment,
                WorkdaysOnly = this.WorkdaysOnly
            };
        }

        /// <summary>
        /// Uses the same mode gating as the NumericScaleOptions constructor. Fields that are
        /// skipped keep whatever value the target already had. For example, applying a Continuous
        /// model changes only ScaleMode on the chart.
        /// </summary>
        public void SetNumericScaleOptions(NumericScaleOptions scaleOptions)
        {
            scaleOptions.ScaleMode = this.ScaleMode;
            if (this.ScaleMode == ScaleMode.Manual || this.ScaleMode == ScaleMode.Automatic)
            {
                scaleOptions.AggregateFunction = this.AggregateFunction;
                if (this.ScaleMode == ScaleMode.Automatic)
                {
                    scaleOptions.MeasureUnit = this.MeasureUnit;
                    if (this.MeasureUnit == NumericMeasureUnit.Custom)
                    {
                        scaleOptions.CustomMeasureUnit = this.CustomMeasureUnit;
                    }
                }

                scaleOptions.AutoGrid = this.AutoGrid;
                if (!this.AutoGrid)
                {
                    scaleOptions.GridSpacing = this.GridSpacing;
                    scaleOptions.GridOffset = this.GridOffset;
                    scaleOptions.GridAlignment = this.GridAlignment;
                    scaleOptions.CustomGridAlignment = this.CustomGridAlignment;
                }
            }
        }

        /// <summary>
        /// The date-time counterpart of SetNumericScaleOptions. It mirrors the gating of the
        /// DateTimeScaleOptions constructor, so a captured model written back restores the same
        /// subset of fields. WorkdaysOnly is always written.
        /// </summary>
        public void SetDateTimeScaleOptionss(DateTimeScaleOptions scaleOptions)
        {
            scaleOptions.ScaleMode = this.ScaleMode;
            if (this.ScaleMode == ScaleMode.Manual || this.ScaleMode == ScaleMode.Automatic)
            {
                scaleOptions.AggregateFunction = this.AggregateFunction;
            }

            if (this.ScaleMode == ScaleMode.Automatic)
            {
                scaleOptions.MeasureUnit = this.DateTimeMeasureUnit;
            }

            if (this.ScaleMode == ScaleMode.Continuous || this.ScaleMode == ScaleMode.Automatic)
            {
                scaleOptions.AutoGrid = this.AutoGrid;
                if (!this.AutoGrid)
                {
                    scaleOptions.GridSpacing = this.GridSpacing;
                    scaleOptions.GridOffset = this.GridOffset;
                    scaleOptions.GridAlignment = this.DateTimeGridAlignment;
                }
            }

            scaleOptions.WorkdaysOnly = this.WorkdaysOnly;
        }
    }

    /// <summary>
    /// Holds the major and minor tickmark settings of an axis as plain value fields, so every copy
    /// is independent.
    /// </summary>
    [Serializable]
    public class VChartAxisTickmarks
    {
        [System.Xml.Serialization.XmlAttribute]
        public bool CrossAxis { get; set; }
        [System.Xml.Serialization.XmlAttribute]
        public bool Visible { get; set; }
        [System.Xml.Serialization.XmlAttribute]
        public int Thickness { get; set; }
        [System.Xml.Serialization.XmlAttribute]
        public int Length { get; set; }
        [System.Xml.Serialization.XmlAttribute]
        public bool MinorVisible { get; set; }
        [System.Xml.Serialization.XmlAttribute]
        public int MinorThickness { get; set; }
        [System.Xml.Serialization.XmlAttribute]
        public int MinorLength { get; set; }

        public VChartAxisTickmarks()
        {
            this.CrossAxis = false;
            this.Visible = true;
            this.Thickness = 1;
            this.Length = 5;

            this.MinorVisible = true;
            this.MinorThickness = 2;
            this.MinorLength = 1;
        }

        /// <summary>
        /// Reads all seven tickmark values with no conditions, and SetTickmarks writes the same
        /// seven back.
        /// </summary>
        public VChartAxisTickmarks(Tickmarks tickmarks)
        {
            this.CrossAxis = tickmarks.CrossAxis;
            this.Visible = tickmarks.Visible;
            this.Thickness = tickmarks.Thickness;
            this.Length = tickmarks.Length;
            this.MinorVisible = tickmarks.MinorVisible;
            this.MinorThickness = tickmarks.MinorThickness;
            this.MinorLength = tickmarks.MinorLength;
        }

        public VChartAxisTickmarks(VChartAxisTickmarks tickmarks)
        {
            this.CrossAxis = tickmarks.CrossAxis;
            this.Visible = tickmarks.Visible;
            this.Thickness = tickmarks.Thickness;
            this.Length = tickmarks.Length;
            this.MinorVisible = tickmarks.MinorVisible;
            this.MinorThickness = tickmarks.MinorThickness;
            this.MinorLength = tickmarks.MinorLength;
        }

        public VChartAxisTickmarks Copy()
        {
            return new VChartAxisTickmarks
            {
                CrossAxis = this.CrossAxis,
                Visible = this.Visible,
                Thickness = this.Thickness,
                Length = this.Length,
                MinorVisible = this.MinorVisible,
                MinorThickness = this.MinorThickness,
                MinorLength = this.MinorLength
            };
        }

        public void SetTickmarks(Tickmarks tickmarks)
        {
            tickmarks.CrossAxis = this.CrossAxis;
            tickmarks.Visible = this.Visible;
            tickmarks.Thickness = this.Thickness;
            tickmarks.Length = this.Length;
            tickmarks.MinorVisible = this.MinorVisible;
            tickmarks.MinorThickness = this.MinorThickness;
            tickmarks.MinorLength = this.MinorLength;
        }
    }

    /// <summary>
    /// Font has no XmlAttribute, so XmlSerializer writes it as a child element. TextColor is kept
    /// as text made by SerialUtils.ColorToString and is turned back into a Color in SetAxisTitle.
    /// </summary>
    [Serializable]
    public class VChartAxisTitle
    {
        [System.Xml.Serialization.XmlAttribute]
        public string Text { get; set; }
        [System.Xml.Serialization.XmlAttribute]
        public DefaultBoolean Visibility { get; set; }
        public XmlFont Font { get; set; }
        [System.Xml.Serialization.XmlAttribute]
        public string TextColor { get; set; }
        [System.Xml.Serialization.XmlAttribute]
        public StringAlignment Alignment { get; set; }
        [System.Xml.Serialization.XmlAttribute]
        public DefaultBoolean EnableAntialiasing { get; set; }

        public VChartAxisTitle()
        {
            this.Text = string.Empty;
            this.Visibility = DefaultBoolean.True;
            this.TextColor = SerialUtils.ColorToString(Color.Gray);
            this.Font = new XmlFont(new Font("Tahoma", 10, FontStyle.Regular));
            this.EnableAntialiasing = DefaultBoolean.True;
            this.Alignment = StringAlignment.Center;
        }

        /// <summary>
        /// If the chart's Visibility or EnableAntialiasing is DefaultBoolean.Default, it is stored
        /// as False. A title captured here therefore never holds Default for those two properties.
        /// </summary>
        public VChartAxisTitle(AxisTitle title)
        {
            this.Text = title.Text;
            this.Visibility = title.Visibility == DefaultBoolean.Default ? DefaultBoolean.False : title.Visibility;
            this.Font = new XmlFont(title.Font);
            this.TextColor = SerialUtils.ColorToString(title.TextColor);
            this.EnableAntialiasing = title.EnableAntialiasing == DefaultBoolean.Default ?
                DefaultBoolean.False : title.EnableAntialiasing;
            this.Alignment = title.Alignment;
        }

        /// <summary>
        /// The font goes through the XmlFont constructor rather than being assigned. Copy uses
        /// Font.Copy instead, so Copy throws a NullReferenceException if Font is null.
        /// </summary>
        public VChartAxisTitle(VChartAxisTitle title)
        {
            this.Text = title.Text;
            this.Visibility = title.Visibility;
            this.Font = new XmlFont(title.Font);
            this.TextColor = title.TextColor;
            this.EnableAntialiasing = title.EnableAntialiasing;
            this.Alignment = title.Alignment;
        }

        public VChartAxisTitle Copy()
        {
            return new VChartAxisTitle
            {
                Text = this.Text,
                Visibility = this.Visibility,
                Font = this.Font.Copy(),
                TextColor = this.TextColor,
                EnableAntialiasing = this.EnableAntialiasing,
                Alignment = this.Alignment,
            };
        }

        /// <summary>
        /// Default is mapped to False again when the title is applied, so a Default value that
        /// reaches the model by deserialization still ends up False on the chart.
        /// </summary>
        public void SetAxisTitle(AxisTitle title)
        {
            title.Text = this.Text;
            title.Visibility = this.Visibility == DefaultBoolean.Default ? DefaultBoolean.False : this.Visibility;
            title.Font = this.Font.ToFont();
            title.TextColor = SerialUtils.StringToColor(this.TextColor);
            title.EnableAntialiasing = this.EnableAntialiasing == DefaultBoolean.Default ? DefaultBoolean.False : this.EnableAntialiasing;
            title.Alignment = this.Alignment;
        }
    }

    /// <summary>
    /// Keeps an axis value as a single string attribute, whether the axis is numeric, date-time or
    /// qualitative.
    /// </summary>
    [Serializable]
    public class VChartAxisValue
    {
        [System.Xml.Serialization.XmlAttribute]
        public string Value { get; set; }

        public VChartAxisValue()
        {
            this.Value = "";
        }

        /// <summary>
        /// The value is stored as text from ToString, so a null value throws a
        /// NullReferenceException. Date and number text follows the current culture's formatting.
        /// </summary>
        public VChartAxisValue(Object value)
        {
            this.Value = value.ToString();
        }

        public VChartAxisValue Copy()
        {
            return new VChartAxisValue { Value = this.Value };
        }

        /// <summary>
        /// Passes the stored string itself to the range, not a value of the axis's original type.
        /// The same holds for SetAxisMaxValue and SetCustomLabelAxisValue.
        /// </summary>
        public void SetAxisMinValue(DevExpress.XtraCharts.Range range)
        {
            range.MinValue = this.Value;
        }

        public void SetAxisMaxValue(DevExpress.XtraCharts.Range range)
        {
            range.MaxValue = this.Value;
        }

        public void SetCustomLabelAxisValue(CustomAxisLabel customAxisLabel)
        {
            customAxisLabel.AxisValue = this.Value;
        }
    }

    /// <summary>
    /// Wraps an axis whole range: a VChartAxisRange with Auto, Min, Max and side-margin settings,
    /// plus the zero-level flag.
    /// </summary>
    [Serializable]
    public class VChartAxisWholeRange
    {
        public VChartAxisRange Range { get; set; }
        public bool AlwaysShowZeroLevel { get; set; }

        public VChartAxisWholeRange()
        {
            this.Range = new VChartAxisRange();
            this.AlwaysShowZeroLevel = true;
        }

        /// <summary>
        /// Min and Max are captured even when Auto is true. AlwaysShowZeroLevel is kept only for
        /// automatic ranges. For example, Auto false with AlwaysShowZeroLevel true on the chart
        /// stores false.
        /// </summary>
        public VChartAxisWholeRange(DevExpress.XtraCharts.WholeRange wholeRange)
        {
            this.Range = new VChartAxisRange();
            this.Range.Auto = wholeRange.Auto;
            this.Range.Min = new VChartAxisValue(wholeRange.MinValue);
            this.Range.Max = new VChartAxisValue(wholeRange.MaxValue);
            this.Range.AutoSideMargins = wholeRange.AutoSideMargins;
            this.Range.SideMarginsValue = wholeRange.SideMarginsValue;

            this.AlwaysShowZeroLevel = this.Range.Auto && wholeRange.AlwaysShowZeroLevel;
        }

        /// <summary>
        /// The new Range object gets the same Min and Max VChartAxisValue instances as the source.
        /// A change to Value through one model shows in the other. Copy duplicates the range
        /// through Range.Copy instead.
        /// </summary>
        public VChartAxisWholeRange(VChartAxisWholeRange wholeRange)
        {
            this.Range = new VChartAxisRange();
            this.Range.Auto = wholeRange.Range.Auto;
            this.Range.Min = wholeRange.Range.Min;
            this.Range.Max = wholeRange.Range.Max;
            this.Range.AutoSideMargins = wholeRange.Range.AutoSideMargins;
            this.Range.SideMarginsValue = wholeRange.Range.SideMarginsValue;

            this.AlwaysShowZeroLevel = wholeRange.AlwaysShowZeroLevel;
        }

        public VChartAxisWholeRange Copy()
        {
            return new VChartAxisWholeRange
            {
                Range = this.Range.Copy(),
                AlwaysShowZeroLevel = this.AlwaysShowZeroLevel
            };
        }

        /// <summary>
        /// Does nothing if Range is null. A manual range sets its bounds from the stored strings
        /// and leaves the chart's AlwaysShowZeroLevel unchanged. In that case, Min or Max being
        /// null throws a NullReferenceException. An automatic range ignores the stored bounds and
        /// applies only the zero-level flag. Side margins are handled on their own, whatever Auto
        /// is.
        /// </summary>
        public void SetWholeRange(DevExpress.XtraCharts.WholeRange wholeRange)
        {
            if (this.Range != null)
            {
                wholeRange.Auto = this.Range.Auto;
                if (!this.Range.Auto)
                {
                    wholeRange.SetMinMaxValues(this.Range.Min.Value, this.Range.Max.Value);
                }
                else
                {
                    wholeRange.AlwaysShowZeroLevel = this.AlwaysShowZeroLevel;
                }

                wholeRange.AutoSideMargins = this.Range.AutoSideMargins;
                if (!this.Range.AutoSideMargins)
                {
                    wholeRange.SideMarginsValue = this.Range.SideMarginsValue;
                }
            }
        }
    }

    /// <summary>
    /// Ties one series to the variable, scenario result and entity it plots and to its visual
    /// style. Variable and Result are references that SetVariable and SetResult can swap for
    /// matching objects.
    /// </summary>
    [Serializable]
    public class VChartDataStyle
    {
        public VChartVariable Variable { get; set; }
        public ModelScenario Result { get; set; }
        public string EntityName { get; set; }
        public VChartSeriesStyle Style { get; set; }

        public VChartDataStyle()
        {
            this.Style = new VChartSeriesStyle();
        }
        public VChartDataStyle(VChartVariable chartVariable, ModelScenario result, string entityName)
        {
            this.Variable = chartVariable;
            this.Result = result;
            this.EntityName = entityName;
            this.Style = new VChartSeriesStyle();
        }

        public VChartDataStyle(VChartVariable chartVariable, ModelScenario result, string entityName, VChartSeriesStyle style)
        {
            this.Variable = chartVariable;
            this.Result = result;
            this.EntityName = entityName;
            this.Style = style;
        }

        /// <summary>
        /// Builds the style from a grid row. Line and marker colours are turned into strings
        /// through SerialUtils, so they serialize like the other colour fields.
        /// </summary>
        public VChartDataStyle(VChartDataStyleGridItem dataStyleGridItem)
        {
            this.Variable = dataStyleGridItem.Variable;
            this.Result = dataStyleGridItem.Result;
            this.EntityName = dataStyleGridItem.EntityName;
            this.Style = new VChartSeriesStyle
            {
                Color = SerialUtils.ColorToString(dataStyleGridItem.LineColor),
                DashStyle = dataStyleGridItem.DashStyle,
                Thickness = dataStyleGridItem.Thickness,
                LegendText = dataStyleGridItem.LegendText,
                ShowNumbers = dataStyleGridItem.ShowNumbers,
                MarkerVisibility = dataStyleGridItem.MarkerVisibility,
                MarkerColor = SerialUtils.ColorToString(dataStyleGridItem.MarkerColor),
                MarkerKind = dataStyleGridItem.MarkerKind,
                MarkerSize = dataStyleGridItem.MarkerSize
            };
        }

        /// <summary>
        /// Does nothing if the roster, its ModelScenarios list or the stored Result is null.
        /// </summary>
        public void SetResult(ModelScenarioRoster scenarioRoster)
        {
            if (scenarioRoster?.ModelScenarios != null && this.Result != null)
            {
                // A loaded scenario matches on its unique id first. Only when no id matches does
                // the first scenario with the same name in roster order win. This lets a saved
                // style rebind to a result whose id changed but whose name did not.
                ModelScenario result = scenarioRoster.ModelScenarios.FirstOrDefault(x => x.UniqueId.Equals(this.Result.UniqueId))
                    ?? scenarioRoster.ModelScenarios.FirstOrDefault(x => x.Name.Equals(this.Result.Name));
                if (result != null)
                {
                    this.Result = result;
                }
                else
                {
                    // When no scenario matches, the existing Result object is changed in place
                    // rather than replaced. Its Name is kept, but it is marked hidden and not
                    // loaded, with an empty path and DateTime.MinValue as its run date. Copies
                    // made by Copy share this object, so they see the same reset.
                    this.Result.UniqueId = string.Empty;
                    this.Result.Visibility = false;
                    this.Result.IsLoaded = false;
                    this.Result.DateRun = DateTime.MinValue;
                    this.Result.FilePath = string.Empty;
                }
            }
        }

        /// <summary>
        /// A variable matches only if both ParentName and VariableName are equal, and the first
        /// match in the sequence wins. If nothing matches, the current Variable is left as it is.
        /// Unlike SetResult, nothing is reset.
        /// </summary>
        public void SetVariable(IEnumerable<VChartVariable> chartVariables)
        {
            if (chartVariables != null && this.Variable != null)
            {
                VChartVariable chartVariable = chartVariables.FirstOrDefault(x =>
                    x.ParentName.Equals(this.Variable.ParentName) && x.VariableName.Equals(this.Variable.VariableName));

                if (chartVariable != null)
                {
                    this.Variable = chartVariable;
                }
            }
        }

        /// <summary>
        /// Only Style is duplicated, through its own Copy method. Variable and Result are the same
        /// references as in the source.
        /// </summary>
        public VChartDataStyle Copy()
        {
            return new VChartDataStyle
            {
                Variable = this.Variable,
                EntityName = this.EntityName,
                Result = this.Result,
                Style = this.Style.Copy()
            };
        }
    }

    /// <summary>
    /// XmlElement with this name writes each list item as a repeated VChartDataStyle element
    /// directly inside the collection element, with no extra wrapper element.
    /// </summary>
    [Serializable]
    public class VChartDataStyleCollection
    {
        [System.Xml.Serialization.XmlElement(ElementName = "VChartDataStyle")]
        public List<VChartDataStyle> DataStyles { get; set; }

        public VChartDataStyleCollection()
        {
            this.DataStyles = new List<VChartDataStyle>();
        }

        /// <summary>
        /// Creates a new list, but it holds the same VChartDataStyle instances as the source, so
        /// edits to an item show in both collections. Use Copy for independent items.
        /// </summary>
        public VChartDataStyleCollection(VChartDataStyleCollection dataStyleCollection)
        {
            this.DataStyles = new List<VChartDataStyle>();
            this.DataStyles.AddRange(dataStyleCollection.DataStyles);
        }

        /// <summary>
        /// Turns each grid row into a data style, in list order. The grid items' colours go through
        /// the VChartDataStyle grid-item constructor.
        /// </summary>
        public VChartDataStyleCollection(List<VChartDataStyleGridItem> seriesCollection)
        {
            this.DataStyles = new List<VChartDataStyle>();
            foreach (var gridItem in seriesCollection)
            {
                VChartDataStyle dataStyle = new VChartDataStyle(gridItem);
                this.DataStyles.Add(dataStyle);
            }
        }

        /// <summary>
        /// Each item is duplicated through VChartDataStyle.Copy, so the styles are separate while
        /// the Variable and Result references are still shared.
        /// </summary>
        public VChartDataStyleCollection Copy()
        {
            VChartDataStyleCollection dataStyleCollection = new VChartDataStyleCollection();
            foreach (var item in this.DataStyles)
            {
                dataStyleCollection.DataStyles.Add(item.Copy());
            }

            return dataStyleCollection;
        }

        /// <summary>
        /// The list is new, but its elements are the caller's instances. A null list makes AddRange
        /// throw an ArgumentNullException.
        /// </summary>
        public VChartDataStyleCollection(List<VChartDataStyle> seriesList)
        {
            this.DataStyles = new List<VChartDataStyle>();
            this.DataStyles.AddRange(seriesList);
        }
    }
}
