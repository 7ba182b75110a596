/*
 * Formats chart data-set values as the float's default current-culture text followed by a percent
 * sign.
 */
using UltimateXF.Widget.Charts.Models.Formatters;

namespace IntranetAlvatec.ViewModels
{
	public class CustomPercentDataSetValueFormatter : IDataSetValueFormatter
	{
		public string GetFormattedValue (float value, int dataSetIndex)
		{
			return value.ToString () + "%";
		}
	}
}
