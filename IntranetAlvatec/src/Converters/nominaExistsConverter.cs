/*
 * Picks the payslip button's icon by checking whether the payslip's PDF already exists on the
 * device. Downloaded rebuilds the PDF's file name through the payslip service and looks for it in
 * the payslips folder, which sits under a hash of the employee id.
 */
using System;
using System.Globalization;
using IntranetAlvatec.Classes;
using IntranetAlvatec.Extensions;
using IntranetAlvatec.Models.Api;
using IntranetAlvatec.Services;
using IntranetAlvatec.ViewModels.Base;
using Xamarin.Forms;

namespace IntranetAlvatec.Converters
{
    /// <summary>
    /// A payslip to the icon of its view button: "ver.svg" when its PDF is already on the device,
    /// "descargar.svg" otherwise; the parameter ("_blanco") goes before the extension.
    /// </summary>
    public class nominaExistsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var icon = Downloaded(value as NominaApiModel) ? "ver" : "descargar";
            // The parameter is joined as it is, so a null parameter adds nothing. For example
            // "ver" + "_blanco" gives "ver_blanco.svg", which loads as a file because it has a
            // dot.
            return (icon + parameter + ".svg").ToImageSource();
        }

        static bool Downloaded(NominaApiModel nomina)
        {
            try
            {
                string idEmpleado = CrossBase<AppCfg>.Current.IdEmpleado;
                // Removes every space and keeps the first ten characters. A null payslip or a
                // shorter value throws, and the catch below turns that into false.
                string fecha = nomina.FecNomina.Replace(" ", "").Substring(0, 10);
                string filename = ViewModelLocator.Resolve<INominaService>().CreatePdfFileName(idEmpleado, fecha, nomina.OrEmpleado, nomina.OrPaga);
                return CrossBase<CrossPlatformActions>.Current.ExistFile(filename, "/" + Crypto.MD5(idEmpleado) + AppPreferences.Paths.Nominas);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
