/*
 * Stores a signed-in employee's profile: the employee code in the shared AppCfg and the other
 * fields in Xamarin.Essentials preferences, which persist across launches.
 */
using IntranetAlvatec.Classes;
using IntranetAlvatec.Models.Api;
using Xamarin.Essentials;

namespace IntranetAlvatec.Helpers
{
    public class LoginHelper
    {
        /// <summary>
        /// Keeps the signed-in employee's profile in the Perfil preferences and AppCfg.
        /// </summary>
        public void SetEmployeeData(EmployeeProfileApiModel profile)
        {
            // The payslip icon converter reads this id both to build the PDF name and to hash the
            // payslips folder.
            CrossBase<AppCfg>.Current.IdEmpleado = profile.Employecode;
            Preferences.Set(AppPreferences.Perfil.Nombre, profile.Name);
            // Usuario is given the same Name value as Nombre.
            Preferences.Set(AppPreferences.Perfil.Usuario, profile.Name);
            Preferences.Set(AppPreferences.Perfil.Puesto, profile.Puesto);
            Preferences.Set(AppPreferences.Perfil.Foto, profile.Foto);
            Preferences.Set(AppPreferences.Perfil.Pais, profile.Country);
            Preferences.Set(AppPreferences.Perfil.Area, profile.Area);
            Preferences.Set(AppPreferences.Perfil.AreaCode, profile.AreaCode);
            Preferences.Set(AppPreferences.Perfil.AreaDesc, profile.AreaDesc);
            Preferences.Set(AppPreferences.Perfil.BusinessCode, profile.BusinessCode);
            Preferences.Set(AppPreferences.Perfil.Rol, profile.Employerank);
            Preferences.Set(AppPreferences.Perfil.Lang, profile.Lang);
        }
    }
}
