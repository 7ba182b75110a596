/*
 * Formats chart data-set values as currency with two decimals, using the current culture's
 * currency format.
 */
using UltimateXF.Widget.Charts.Models.Formatters;

namespace IntranetAlvatec.ViewModels
{
	public class CustomValueDataSetValueFormatter : IDataSetValueFormatter
	{
		public string GetFormattedValue (float value, int dataSetIndex)
		{
			return value.ToString ("C2");
		}
	}
}
