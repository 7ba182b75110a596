// Stand-in for UltimateXF's chart models: entries, data sets and chart data that hold what they are given.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UltimateXF.Widget.Charts.Models.Formatters;
using Xamarin.Forms;

namespace UltimateXF.Widget.Charts.Models
{
    public class EntryChart
    {
        public EntryChart(float x, float y)
        {
            X = x;
            Y = y;
        }

        public float X { get; }

        public float Y { get; }
    }

    public enum XAXISPosition
    {
        TOP,
        Bottom
    }

    public interface IDataSet
    {
        string Label { get; }

        IEnumerable Entries { get; }

        List<Color> Colors { get; }

        bool DrawValues { get; }

        IDataSetValueFormatter ValueFormatter { get; }
    }

    public abstract class DataSetBase<TEntry> : IDataSet
    {
        protected DataSetBase(List<TEntry> entries, string label)
        {
            Entries = entries;
            Label = label;
        }

        public List<TEntry> Entries { get; }

        IEnumerable IDataSet.Entries => Entries;

        public string Label { get; }

        public List<Color> Colors { get; set; } = new List<Color>();

        public bool DrawValues { get; set; } = true;

        public IDataSetValueFormatter ValueFormatter { get; set; }
    }

    public abstract class ChartDataBase
    {
        protected ChartDataBase(IEnumerable<IDataSet> dataSets) => DataSets = dataSets?.ToList() ?? new List<IDataSet>();

        public List<IDataSet> DataSets { get; }
    }
}

namespace UltimateXF.Widget.Charts.Models.Formatters
{
    public interface IDataSetValueFormatter
    {
        string GetFormattedValue(float value, int dataSetIndex);
    }

    public interface IAxisValueFormatter
    {
        string GetFormattedValue(float value, int axisIndex);
    }

    /// <summary>
    /// Axis labels taken by index from the given list (kept by reference, so later additions count); blank out of range.
    /// </summary>
    public class TextByIndexXAxisFormatter : IAxisValueFormatter
    {
        readonly List<string> labels;

        public TextByIndexXAxisFormatter(List<string> labels) => this.labels = labels;

        public string GetFormattedValue(float value, int axisIndex)
        {
            var index = (int)value;
            return index >= 0 && index < labels.Count ? labels[index] : string.Empty;
        }
    }
}

namespace UltimateXF.Widget.Charts.Models.Component
{
    public abstract class AxisConfigBase
    {
        public bool Enabled { get; set; } = true;

        public bool DrawGridLines { get; set; } = true;

        public bool DrawAxisLine { get; set; } = true;

        public bool DrawLabels { get; set; } = true;

        public float? AxisMinimum { get; set; }

        public Formatters.IAxisValueFormatter AxisValueFormatter { get; set; }
    }

    public class XAxisConfig : AxisConfigBase
    {
        public XAXISPosition XAXISPosition { get; set; }

        public float LabelRotationAngle { get; set; }
    }

    public class YAxisConfig : AxisConfigBase
    {
    }

    public class ChartDescription
    {
        public string Text { get; set; }

        public float TextSize { get; set; }
    }
}

namespace UltimateXF.Widget.Charts.Models.Legend
{
    public enum LegendForm
    {
        CIRCLE,
        EMPTY
    }

    public enum LegendOrientation
    {
        VERTICAL
    }

    public class LegendXF
    {
        public bool Enabled { get; set; } = true;

        public LegendOrientation LegendOrientation { get; set; }

        public LegendForm LegendForm { get; set; }

        public float TextSize { get; set; }

        public bool DrawInsideEnabled { get; set; }
    }
}

namespace UltimateXF.Widget.Charts.Models.BarChart
{
    public interface IBarDataSet : IDataSet
    {
    }

    public class BarDataSet : DataSetBase<EntryChart>, IBarDataSet
    {
        public BarDataSet(List<EntryChart> entries, string label) : base(entries, label)
        {
        }

        public int StackSize { get; set; }

        public float BarBorderWidth { get; set; }
    }

    public class BarChartData : ChartDataBase
    {
        public BarChartData(List<IBarDataSet> dataSets) : base(dataSets)
        {
        }
    }
}

namespace UltimateXF.Widget.Charts.Models.PieChart
{
    public class PieEntry
    {
        public PieEntry(float value, string label)
        {
            Value = value;
            Label = label;
        }

        public float Value { get; }

        public string Label { get; }
    }

    public class PieDataSet : DataSetBase<PieEntry>
    {
        public PieDataSet(List<PieEntry> entries, string label) : base(entries, label)
        {
        }

        public float SliceSpace { get; set; }

        public string ValueFontFamily { get; set; }

        public float ValueTextSize { get; set; }

        public bool DrawIcons { get; set; }
    }

    public class PieChartData : ChartDataBase
    {
        public PieChartData(PieDataSet dataSet) : base(new IDataSet[] { dataSet })
        {
        }
    }
}

namespace UltimateXF.Widget.Charts.Models.BubbleChart
{
    public class BubbleEntry : EntryChart
    {
        public BubbleEntry(float x, float y, float size) : base(x, y) => Size = size;

        public float Size { get; }
    }

    public interface IBubbleDataSet : IDataSet
    {
    }

    public class BubbleDataSet : DataSetBase<BubbleEntry>, IBubbleDataSet
    {
        public BubbleDataSet(List<BubbleEntry> entries, string label) : base(entries, label)
        {
        }
    }

    public class BubbleChartData : ChartDataBase
    {
        public BubbleChartData(List<IBubbleDataSet> dataSets) : base(dataSets)
        {
        }
    }
}

namespace UltimateXF.Widget.Charts.Models.CandleStickChart
{
    public class CandleStickEntry
    {
        public CandleStickEntry(float x, float shadowHigh, float shadowLow, float open, float close)
        {
            X = x;
            ShadowHigh = shadowHigh;
            ShadowLow = shadowLow;
            Open = open;
            Close = close;
        }

        public float X { get; }

        public float ShadowHigh { get; }

        public float ShadowLow { get; }

        public float Open { get; }

        public float Close { get; }
    }

    public interface ICandleStickDataSet : IDataSet
    {
    }

    public class CandleStickDataSet : DataSetBase<CandleStickEntry>, ICandleStickDataSet
    {
        public CandleStickDataSet(List<CandleStickEntry> entries, string label) : base(entries, label)
        {
        }

        public Color DecreasingColor { get; set; }

        public Color IncreasingColor { get; set; }
    }

    public class CandleStickChartData : ChartDataBase
    {
        public CandleStickChartData(List<ICandleStickDataSet> dataSets) : base(dataSets)
        {
        }
    }
}

namespace UltimateXF.Widget.Charts.Models.LineChart
{
    public enum LineDataSetMode
    {
        Cubic_Bezier
    }

    public interface ILineDataSetXF : IDataSet
    {
    }

    public class LineDataSetXF : DataSetBase<EntryChart>, ILineDataSetXF
    {
        public LineDataSetXF(List<EntryChart> entries, string label) : base(entries, label)
        {
        }

        public float CircleRadius { get; set; }

        public float CircleHoleRadius { get; set; }

        public List<Color> CircleColors { get; set; }

        public Color CircleHoleColor { get; set; }

        public LineDataSetMode Mode { get; set; }
    }

    public class LineChartData : ChartDataBase
    {
        public LineChartData(List<ILineDataSetXF> dataSets) : base(dataSets)
        {
        }
    }
}

namespace UltimateXF.Widget.Charts.Models.CombinedChart
{
    public class CombinedChartData : ChartDataBase
    {
        public CombinedChartData(List<IDataSet> dataSets) : base(dataSets)
        {
        }

        public LineChart.LineChartData LineChartData { get; set; }

        public BarChart.BarChartData BarChartData { get; set; }
    }
}
