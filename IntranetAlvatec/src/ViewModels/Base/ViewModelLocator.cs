/*
 * Builds an Autofac container by scanning the running assembly, and keeps it in a static field for
 * lookups. Init registers every subclass of ViewModelBase as a single instance under its own type,
 * and every subclass of BaseHttpDataService as a single instance under each interface it
 * implements. It also registers NavigationService as the single INavigationService, then builds
 * the container and stores it through Initialize. The static Resolve methods and all the
 * properties read that field, so Init or Initialize must run first; before that the field is null
 * and any lookup throws. Because registrations are single instance, each property hands back the
 * same view model on every read, and state left on it carries over.
 */
using System;
using System.Linq;
using System.Reflection;
using Autofac;
using Autofac.Core;
using IntranetAlvatec.ViewModels.Cuadrante;
using IntranetAlvatec.Services;
using IntranetAlvatec.Services.Navigation;
using Parameter = Autofac.Core.Parameter;

namespace IntranetAlvatec.ViewModels.Base
{
    /// <summary>
    /// Locator for the view models
    /// </summary>
    public class ViewModelLocator
    {
        #region Members
        /// <summary>
        /// Static, so every locator instance and the static Resolve methods share one container.
        /// Initialize replaces it wholesale.
        /// </summary>
        static IContainer _container;
        #endregion

        #region Methods
        /// <summary>
        /// Does no work. Callers chain Init() on the new instance to build the container.
        /// </summary>
        public ViewModelLocator()
        {
        }
        
        public ViewModelLocator Init()
        {
            var assembly = Assembly.GetExecutingAssembly();
            var builder = new ContainerBuilder();
            // IsSubclassOf matches classes at any depth below ViewModelBase but not ViewModelBase
            // itself.
            foreach (var type in assembly.DefinedTypes.Where(x => x.IsSubclassOf(typeof(ViewModelBase))))
            {
                // Registered under the concrete type only, so a lookup must ask for the view model
                // class itself.
                builder.RegisterType(type.AsType()).SingleInstance();
            }
            foreach (var type in assembly.DefinedTypes.Where(x => x.IsSubclassOf(typeof(BaseHttpDataService))))
            {
                // AsImplementedInterfaces makes each data service resolvable by its interfaces,
                // which is how the view models ask for ICuadranteOnDemandService, rather than by
                // its class.
                builder.RegisterType(type.AsType()).AsImplementedInterfaces().SingleInstance();
            }
            // View model constructors take an INavigationService, so Autofac injects this one
            // shared instance when it creates each view model.
            builder.RegisterType<NavigationService>().As<INavigationService>().SingleInstance();

            EnableAutofac(builder);

            return this;
        }

        void EnableAutofac(ContainerBuilder containerBuilder)
        {
            // Each Init uses a new builder. Calling Init again builds a fresh container, which
            // replaces the stored one along with all its singletons.
            var container = containerBuilder.Build();
            Initialize(container);
        }

        public static void Initialize(IContainer container)
        {
            _container = container;
        }

        /// <summary>
        /// Resolve a service from the container.
        /// </summary>
        public static T Resolve<T>(params Parameter[] parameters)
        {
            // Optional Autofac parameters are passed through. For single-instance registrations
            // they only matter on the first resolve, because later calls return the object already
            // created.
            return _container.Resolve<T>(parameters);
        }

        /// <summary>
        /// Resolve a service from the container.
        /// </summary>
        public static object Resolve(Type type, params Parameter[] parameters)
        {
            // Non-generic form for callers that only have a Type at run time. It reads the same
            // static container.
            return _container.Resolve(type, parameters);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Each property resolves on every read instead of caching in the locator, yet still
        /// returns one object per type because of the single-instance registration.
        /// </summary>
        public RGPDViewModel RGPDViewModel
        {
            get
            {
                return _container.Resolve<RGPDViewModel>();
            }
        }

        public LoginViewModel LoginViewModel
        {
            get
            {
                return _container.Resolve<LoginViewModel>();
            }
        }

        public DashboardViewModel DashboardViewModel
        {
            get
            {
                return _container.Resolve<DashboardViewModel>();
            }
        }

        public KeyRecoveryViewModel KeyRecoveryViewModel
        {
            get
            {
                return _container.Resolve<KeyRecoveryViewModel>();
            }
        }
        public SetPasswordViewModel SetPasswordViewModel
        {
            get
            {
                return _container.Resolve<SetPasswordViewModel>();
            }
        }

        public SearcherViewModel SearcherViewModel
        {
            get
            {
                return _container.Resolve<SearcherViewModel>();
            }
        }

        public NewDetailViewModel NewDetailViewModel
        {
            get
            {
                return _container.Resolve<NewDetailViewModel>();
            }
        }

        public NewHTMLNotificationViewModel NewHTMLNotificationViewModel
        {
            get
            {
                return _container.Resolve<NewHTMLNotificationViewModel>();
            }
        }

        /// <summary>
        /// The property name differs from the resolved type NotificacionesPageViewModel, so code
        /// using the locator must use the property name.
        /// </summary>
        public NotificacionesPageViewModel NotificationsViewModel
        {
            get
            {
                return _container.Resolve<NotificacionesPageViewModel>();
            }
        }

        public MyProfileViewModel MyProfileViewModel
        {
            get
            {
                return _container.Resolve<MyProfileViewModel>();
            }
        }

        public OptionsViewModel OptionsViewModel
        {
            get
            {
                return _container.Resolve<OptionsViewModel>();
            }
        }

        public FavoritosViewModel FavoritosViewModel
        {
            get
            {
                return _container.Resolve<FavoritosViewModel>();
            }
        }

        public NoticiasViewModel NoticiasViewModel
        {
            get
            {
                return _container.Resolve<NoticiasViewModel>();
            }
        }

        public NewFilterViewModel NewFilterViewModel
        {
            get
            {
                return _container.Resolve<NewFilterViewModel>();
            }
        }

        public PhotoDetailViewModel PhotoDetailViewModel
        {
            get
            {
                return _container.Resolve<PhotoDetailViewModel>();
            }
        }

        public NewCommentsViewModel NewCommentsViewModel
        {
            get
            {
                return _container.Resolve<NewCommentsViewModel>();
            }
        }

        public CountryFilterViewModel CountryFilterViewModel
        {
            get
            {
                return _container.Resolve<CountryFilterViewModel>();
            }
        }

        public LoadingViewModel LoadingViewModel
        {
            get
            {
                return _container.Resolve<LoadingViewModel>();
            }
        }

        public TarjetaEmpleadoViewModel TarjetaEmpleadoViewModel
        {
            get
            {
                return _container.Resolve<TarjetaEmpleadoViewModel>();
            }
        }

        /// <summary>
        /// Being a single instance, this view model keeps CurrentItem and Turno from one opened
        /// offer to the next, until OnAppearing reloads Turno.
        /// </summary>
        public CuadranteOnDemandDetailViewModel CuadranteOnDemandDetailViewModel
        {
            get
            {
                return _container.Resolve<CuadranteOnDemandDetailViewModel>();
            }
        }
        #endregion
    }
}
