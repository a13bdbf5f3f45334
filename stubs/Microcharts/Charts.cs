// Stands in for Microcharts (not served here): chart and entry types that only hold the values set on them.
using System.Collections.Generic;
using SkiaSharp;

namespace Microcharts
{
    public enum LineMode
    {
        None,
        Spline,
        Straight
    }

    public enum PointMode
    {
        None,
        Circle,
        Square
    }

    public enum Orientation
    {
        Horizontal,
        Vertical
    }

    public class ChartEntry
    {
        public ChartEntry(float value)
        {
            Value = value;
        }

        public float Value { get; }

        public string Label { get; set; }

        public string ValueLabel { get; set; }

        public SKColor Color { get; set; }

        public SKColor ValueLabelColor { get; set; }
    }

    /// <summary>
    /// Unlike the Microcharts Chart, this one has no drawing members, so a chart here only stores
    /// the settings given to it.
    /// </summary>
    public abstract class Chart
    {
        public IEnumerable<ChartEntry> Entries { get; set; }

        public SKColor BackgroundColor { get; set; }

        public SKColor LabelColor { get; set; }

        public float Margin { get; set; }

        public float LabelTextSize { get; set; }
    }

    public class LineChart : Chart
    {
        public LineMode LineMode { get; set; }

        public PointMode PointMode { get; set; }

        public Orientation ValueLabelOrientation { get; set; }
    }
}
