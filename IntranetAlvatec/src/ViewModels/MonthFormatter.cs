/*
 * Turns a chart value into the current culture's short month name, shifting values above 12 back
 * by twelve, so 14 gives February's name. The class is also bar chart data, passing its data sets
 * to the base.
 */
using System;
using System.Collections.Generic;
using UltimateXF.Widget.Charts.Models.BarChart;
using UltimateXF.Widget.Charts.Models.Formatters;

namespace IntranetAlvatec.ViewModels
{
    public class MonthFormatter : BarChartData, IDataSetValueFormatter
    {
        public MonthFormatter(List<IBarDataSet> dataSets) : base(dataSets)
        {
        }

        public string GetFormattedValue(float value)
        {
            if (value > 12)
            {
                value = value - 12;
            }

            // The cast truncates, so 3.7 gives March; a value that ends up below 1 or above 12,
            // such as 0 or 25, makes the DateTime constructor throw.
            return new DateTime(2021, (int)value, 1).ToString("MMM");
        }

        public string GetFormattedValue(float value, int dataSetIndex)
        {
            if (value > 12)
            {
                value = value - 12;
            }

            return new DateTime(2021, (int)value, 1).ToString("MMM");
        }
    }
}
