/*
 * Central string constants: keys for stored settings grouped by area, message names, a path and a
 * few top-level keys. Grouped keys are built from the group name, a dot and the constant name
 * through nameof, so Login.Username is "Login.Username". Because the value comes from the
 * identifiers, renaming a constant or its group changes the key string, and anything saved under
 * the old string would no longer match.
 */
namespace IntranetAlvatec.Classes
{
    public static class AppPreferences
    {
        public static class Login
        {
            public const string Username = nameof(Login) + "." + nameof(Username);
            public const string Password = nameof(Login) + "." + nameof(Password);
            public const string RememberCredentials = nameof(Login) + "." + nameof(RememberCredentials);
            public const string BiometricEnabled = nameof(Login) + "." + nameof(BiometricEnabled);
            public const string Domain = nameof(Login) + "." + nameof(Domain);
            public const string Cookies = nameof(Login) + "." + nameof(Cookies);
            public const string AccessToken = nameof(Login) + "." + nameof(AccessToken);
        }

        public static class Perfil
        {
            public const string Nombre = nameof(Perfil) + "." + nameof(Nombre);
            public const string Foto = nameof(Perfil) + "." + nameof(Foto);
            public const string Pais = nameof(Perfil) + "." + nameof(Pais);
            public const string Area = nameof(Perfil) + "." + nameof(Area);
            public const string Rol = nameof(Perfil) + "." + nameof(Rol);
            public const string Usuario = nameof(Perfil) + "." + nameof(Usuario);
            public const string Puesto = nameof(Perfil) + "." + nameof(Puesto);
            public const string AreaCode = nameof(Perfil) + "." + nameof(AreaCode);
            public const string AreaDesc = nameof(Perfil) + "." + nameof(AreaDesc);
            public const string BusinessCode = nameof(Perfil) + "." + nameof(BusinessCode);
            public const string Lang = nameof(Perfil) + "." + nameof(Lang);
        }

        public static class Covid
        {
            public const string ContactTracingEnabled = nameof(Covid) + "." + nameof(ContactTracingEnabled);
            public const string GeolocationEnabled = nameof(Covid) + "." + nameof(GeolocationEnabled);
            public const string SocialDistancingEnabled = nameof(Covid) + "." + nameof(SocialDistancingEnabled);
            /// <summary>
            /// The Key suffix is part of the identifier, so the value is
            /// "Covid.NextNotificationTimestampKey".
            /// </summary>
            public const string NextNotificationTimestampKey = nameof(Covid) + "." + nameof(NextNotificationTimestampKey);
            public const string BuildingIdKey = nameof(Covid) + "." + nameof(BuildingIdKey);
        }


        /// <summary>
        /// Includes the leading slash, so it can follow a base URL without adding a separator.
        /// </summary>
        public static class Paths
        {
            public const string Nominas = "/nominas";
        }

        /// <summary>
        /// Message names are plain uppercase literals, so unlike the nameof keys they keep their
        /// value when the constant is renamed.
        /// </summary>
        public static class MessagingCenter
        {
            public const string CargaNoticias = "CARGANOTICIAS";
            public const string FotoPerfilCambiada = "FOTOPERFILCAMBIADA";
        }

        public static class Favoritos
        {
            /// <summary>
            /// Uses nameof(Favoritos) twice, so the key is "Favoritos.Favoritos", not
            /// "Favoritos.Fav".
            /// </summary>
            public const string Fav = nameof(Favoritos) + "." + nameof(Favoritos);
        }

        public static class PushNotifications
        {

            public const string GoToNotifications = "GOTONOTIFICATIONS";
            public const string LastestPushNotificationOpened = "LASTESTPUSHNOTIFICATIONOPENED";
        }

        /// <summary>
        /// Top-level keys are plain literals with no group prefix.
        /// </summary>
        public const string TokenInfo = "TokenInfo";
        public const string Idioma = "Idioma";

        public const string RgpdTermsAccepted = "RgpdTermsAccepted";
    }
}
