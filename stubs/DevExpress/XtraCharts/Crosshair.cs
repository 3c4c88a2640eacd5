// Stand-in for DevExpress.XtraCharts CrosshairElement, CrosshairLabelElement, CustomDrawCrosshairEventArgs, Annotation,
// TextAnnotation and AnnotationCollection, written from this program's callers.
using System;
using System.Collections.Generic;

namespace DevExpress.XtraCharts
{
    /// <summary>One series' line in the crosshair label: the series, its point nearest the mouse and the label's text.</summary>
    public class CrosshairElement
    {
        internal CrosshairElement(Series series, SeriesPoint point, string text)
        {
            Series = series;
            SeriesPoint = point;
            LabelElement = new CrosshairLabelElement { Text = text };
        }

        public Series Series { get; }
        public SeriesPoint SeriesPoint { get; }
        public CrosshairLabelElement LabelElement { get; }
    }

    /// <summary>The text a crosshair element shows; CustomDrawCrosshair may change it.</summary>
    public class CrosshairLabelElement
    {
        public string Text { get; set; }
    }

    public class CustomDrawCrosshairEventArgs : EventArgs
    {
        internal CustomDrawCrosshairEventArgs(IList<CrosshairElement> elements)
        {
            CrosshairElements = elements;
        }

        public IList<CrosshairElement> CrosshairElements { get; }
    }

    public delegate void CustomDrawCrosshairEventHandler(object sender, CustomDrawCrosshairEventArgs e);

    /// <summary>A note drawn over the chart.</summary>
    public abstract class Annotation
    {
        public bool Visible { get; set; } = true;
    }

    /// <summary>A text note drawn at the top left of the diagram.</summary>
    public class TextAnnotation : Annotation
    {
        public TextAnnotation(string name, string text)
        {
            Name = name;
            Text = text;
        }

        public string Name { get; set; }
        public string Text { get; set; }
    }

    /// <summary>The annotations of a chart, in order.</summary>
    public class AnnotationCollection : List<Annotation>
    {
    }
}
