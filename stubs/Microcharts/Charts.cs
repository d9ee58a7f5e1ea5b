// Stand-in for the Microcharts package, which no registry here serves.
// Only the members the app calls: the chart data, with no drawing (there is no screen to draw on).
using System.Collections.Generic;
using SkiaSharp;

namespace Microcharts
{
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
    }

    public abstract class Chart
    {
        public IEnumerable<ChartEntry> Entries { get; set; }
        public SKColor BackgroundColor { get; set; }
    }

    public class DonutChart : Chart
    {
        public float HoleRadius { get; set; }
    }

    public class RadialGaugeChart : Chart
    {
        public float MaxValue { get; set; }
    }
}
