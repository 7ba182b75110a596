/*
 * Builds the endpoint URLs the app calls, grouped into nested classes by feature. Every property
 * and method reads the AppCfg singleton at the moment it is called, and nothing is cached. Changes
 * to DEBUG_MODE, the INTRANET_SERVER_URL override or the stored language therefore show up on the
 * next read. BASE_URL ends in a slash, so most paths are appended straight after it. Arguments are
 * interpolated verbatim with no URL escaping, so callers must pass values that are already valid
 * inside a path or query string.
 */
namespace IntranetAlvatec.Classes
{
    public class Api
    {
        /// <summary>
        /// Sign-in endpoints on the LOGIN_BASE_URL host, following the OAuth2 authorization-code
        /// flow.
        /// </summary>
        public class Login
        {
            public static string Authorizate
            {
                get
                {
                    return $"{CrossBase<AppCfg>.Current.LOGIN_BASE_URL}adfs/oauth2/authorize?response_type=code&client_id=YOUR_ADFS_CLIENT_ID&resource={CrossBase<AppCfg>.Current.BASE_URL}&redirect_uri={CrossBase<AppCfg>.Current.BASE_URL}getToken?redirect=/";
                }
            }
            /// <summary>
            /// GetToken and RefreshToken return the identical token endpoint string and differ only
            /// in name.
            /// </summary>
            public static string GetToken
            {
                get
                {
                    return $"{CrossBase<AppCfg>.Current.LOGIN_BASE_URL}adfs/oauth2/token";
                }
            }
            public static string RefreshToken
            {
                get
                {
                    return $"{CrossBase<AppCfg>.Current.LOGIN_BASE_URL}adfs/oauth2/token";
                }
            }
        }

        /// <summary>
        /// News, likes and comments endpoints. Of these, only GetNewDetail and GetNewUrl embed the
        /// current Idioma.
        /// </summary>
        public class News
        {
            public static string GetNews
            {
                get
                {
                    return $"{CrossBase<AppCfg>.Current.BASE_URL}.rest/news";
                }
            }

            public static string GetNewLikes
            {
                get
                {
                    return $"{CrossBase<AppCfg>.Current.BASE_URL}commonservices/likes";
                }
            }

            public static string GetNewComments
            {
                get
                {
                    return $"{CrossBase<AppCfg>.Current.BASE_URL}.rest/comments/";
                }
            }

            public static string GetNewCommentsNumber
            {
                get
                {
                    return $"{CrossBase<AppCfg>.Current.BASE_URL}/.rest/commenting/v1/comments/today/";
                }
            }

            public static string GetNewDetail(string path)
            {
                return $"{CrossBase<AppCfg>.Current.BASE_URL}.rest/news/{path}?lang={CrossBase<AppCfg>.Current.Idioma}";
            }
            /// <summary>
            /// Returns a page URL under the language path segment rather than a .rest endpoint,
            /// with path passed unescaped as todayRef.
            /// </summary>
            public static string GetNewUrl(string path)
            {
                return $"{CrossBase<AppCfg>.Current.BASE_URL}{CrossBase<AppCfg>.Current.Idioma}/noticias/todaydetails.html?todayRef={path}";
            }
            /// <summary>
            /// Targets the same page as GetNewUrl but with a fixed segment in place of Idioma, so
            /// the result does not change with the stored language.
            /// </summary>
            public static string AddNewComment(string path)
            {
                return $"{CrossBase<AppCfg>.Current.BASE_URL}/intranetalvatec/noticias/todaydetails.html?todayRef={path}";
            }
        }

        public class Menu
        {
            /// <summary>
            /// Differs from GetMenu only in the type=desktop query parameter. Both put Idioma as
            /// the first path segment.
            /// </summary>
            public static string GetMenuInferior
            {
                get
                {
                    return $"{CrossBase<AppCfg>.Current.BASE_URL}{CrossBase<AppCfg>.Current.Idioma}/intranetalvatec/mobile/jsonmenu?type=desktop";
                }
            }
            /// <summary>
            /// Funcionalidades.GetFuncs builds exactly the same URL as this property.
            /// </summary>
            public static string GetMenu
            {
                get
                {
                    return $"{CrossBase<AppCfg>.Current.BASE_URL}{CrossBase<AppCfg>.Current.Idioma}/intranetalvatec/mobile/jsonmenu";
                }
            }
        }

        /// <summary>
        /// Profile-related endpoints. All are fixed paths under BASE_URL except MisApps, which adds
        /// a query string.
        /// </summary>
        public class Profile
        {
            public static string GetUserProfile
            {
                get
                {
                    return $"{CrossBase<AppCfg>.Current.BASE_URL}v2/mobile/jsonprofile";
                }
            }

            public static string GetAvisoLegal
            {
                get
                {
                    return $"{CrossBase<AppCfg>.Current.BASE_URL}.rest/avisoLegal/v1/getAvisoLegal";
                }
            }

            public static string SetAvisoLegal
            {
                get
                {
                    return $"{CrossBase<AppCfg>.Current.BASE_URL}.rest/avisoLegal/v1/setAvisoLegal";
                }
            }

            public static string RecoverKey
            {
                get
                {
                    return $"{CrossBase<AppCfg>.Current.BASE_URL}commonservices/password";
                }
            }
            /// <summary>
            /// Takes the language as an argument instead of reading AppCfg.Idioma. The ancestor
            /// path and the order clause are fixed, and the space in the order clause is already
            /// written as %20 in the literal.
            /// </summary>
            public static string MisApps(string idioma)
            {
                return $"{CrossBase<AppCfg>.Current.BASE_URL}.rest/apps?@ancestor=/intranetalvatec/Mis-Apps/content/0&lang={idioma}&orderBy=sortValue%20asc";
            }

            public static string UpdateProfilePhoto
            {
                get
                {
                    return $"{CrossBase<AppCfg>.Current.BASE_URL}.rest/photo/v1/upload";
                }
            }
        }

        public class Funcionalidades
        {
            public static string GetFuncs
            {
                get
                {
                    return $"{CrossBase<AppCfg>.Current.BASE_URL}{CrossBase<AppCfg>.Current.Idioma}/intranetalvatec/mobile/jsonmenu";
                }
            }
        }

        public class Countries
        {
            public static string GetCountries
            {
                get
                {
                    return $"{CrossBase<AppCfg>.Current.BASE_URL}.rest/info/v1/paises";
                }
            }
        }

        /// <summary>
        /// Unread and read announcements come from two separate .rest endpoints, while marking one
        /// as read uses a commonservices path instead.
        /// </summary>
        public class Notifications
        {
            public static string GetPendingNotifications
            {
                get
                {
                    return $"{CrossBase<AppCfg>.Current.BASE_URL}.rest/announces/v1/announces_not_read";
                }
            }

            public static string GetReadNotifications
            {
                get
                {
                    return $"{CrossBase<AppCfg>.Current.BASE_URL}.rest/announces/v1/announces_read";
                }
            }

            public static string MarkReadedNotification
            {
                get
                {
                    return $"{CrossBase<AppCfg>.Current.BASE_URL}commonservices/notifications";
                }
            }
        }

        public class Nominas
        {
            /// <summary>
            /// GetNominaPdf and Detalle take the same four identifiers and place them under the
            /// same query keys; the two differ only in the final path segment.
            /// </summary>
            public static string GetNominaPdf(string fecNomina, string orEmpleado, string orPaga, string orPagaEmpl)
            {
                return $"{CrossBase<AppCfg>.Current.BASE_URL}.rest/nominas/v1/pdf_nomina?fec_Nomina={fecNomina}&or_Empleado={orEmpleado}&or_Paga={orPaga}&or_Paga_Empl={orPagaEmpl}";
            }

            public static string Detalle(string fecNomina, string orEmpleado, string orPaga, string orPagaEmpl)
            {
                return $"{CrossBase<AppCfg>.Current.BASE_URL}.rest/nominas/v1/detalle_nomina?fec_Nomina={fecNomina}&or_Empleado={orEmpleado}&or_Paga={orPaga}&or_Paga_Empl={orPagaEmpl}";
            }

            /// <summary>
            /// Listing endpoint with no query parameters, unlike the two payroll methods above.
            /// </summary>
            public static string Filtro
            {
                get
                {
                    return $"{CrossBase<AppCfg>.Current.BASE_URL}.rest/nominas/v1/lista_nominas";
                }
            }
        }

        public class Areas
        {
            public static string GetAreas
            {
                get
                {
                    return $"{CrossBase<AppCfg>.Current.BASE_URL}.rest/info/v1/areas";
                }
            }
        }

        public class Cuadrante
        {
            /// <summary>
            /// Both dates are inserted exactly as the caller's strings. No formatting or range
            /// check happens here.
            /// </summary>
            public static string GetCuadrante(string fec_ini, string fec_fin)
            {
                return $"{CrossBase<AppCfg>.Current.BASE_URL}.rest/cuadrante/v2/consultar?fec_ini={fec_ini}&fec_fin={fec_fin}";
            }

            public static string PostDisponibilidad
            {
                get
                {
                    return $"{CrossBase<AppCfg>.Current.BASE_URL}.rest/cuadrante/v2/disponibilidad";
                }
            }
        }
        public class Token
        {
            public static string SSOToken
            {
                get
                {
                    return $"{CrossBase<AppCfg>.Current.BASE_URL}/ssotoken";
                }
            }
        }

        /// <summary>
        /// Employee endpoints under .rest/empleado/v2, each a fixed path with no query parameters.
        /// </summary>
        public class OnDemand
        {
            public static string UserAccept
            {
                get
                {
                    return $"{CrossBase<AppCfg>.Current.BASE_URL}.rest/empleado/v2/setUserAccept";
                }
            }
            public static string GeoPosition
            {
                get
                {
                    return $"{CrossBase<AppCfg>.Current.BASE_URL}.rest/empleado/v2/setGeoposition";
                }
            }
            public static string OfferDetail
            {
                get
                {
                    return $"{CrossBase<AppCfg>.Current.BASE_URL}.rest/empleado/v2/getOfferDetail";
                }
            }
        }
    }
}
