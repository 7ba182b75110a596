// Stand-in for UltimateXF's chart views: Forms views that hold their chart data and axis, description and legend settings.
using UltimateXF.Widget.Charts.Models;
using UltimateXF.Widget.Charts.Models.Component;
using UltimateXF.Widget.Charts.Models.Legend;
using Xamarin.Forms;

namespace UltimateXF.Widget.Charts
{
    public abstract class SupportChartView : View
    {
        public static readonly BindableProperty ChartDataProperty =
            BindableProperty.Create(nameof(ChartData), typeof(ChartDataBase), typeof(SupportChartView));

        public ChartDataBase ChartData
        {
            get => (ChartDataBase)GetValue(ChartDataProperty);
            set => SetValue(ChartDataProperty, value);
        }

        public ChartDescription DescriptionChart { get; set; } = new ChartDescription();

        public LegendXF Legend { get; set; } = new LegendXF();
    }

    public abstract class SupportAxisChartView : SupportChartView
    {
        public XAxisConfig XAxis { get; } = new XAxisConfig();

        public YAxisConfig AxisLeft { get; } = new YAxisConfig();

        public YAxisConfig AxisRight { get; } = new YAxisConfig();

        public bool DrawGridBackground { get; set; }
    }

    /// <summary>
    /// This only holds settings and nothing draws a chart, unlike the library's native renderers.
    /// </summary>
    public class SupportBarChartExtended : SupportAxisChartView
    {
    }

    public class SupportCombinedChartExtended : SupportAxisChartView
    {
    }

    public class SupportPieChartExtended : SupportChartView
    {
        public bool DrawCenterText { get; set; } = true;

        public bool DrawRoundedSlices { get; set; }

        public bool DrawEntryLabels { get; set; } = true;
    }
}
