/*
 * Holds the state of a web view page: title, address, icon, token, HTML, and flags for the
 * favourite button and the icon. Other code fills these values through the public setters. The
 * constructor turns both flags on. Appearing logs the page under its icon name when an icon is
 * set. Disappearing clears the address and sets both flags back to true.
 */
using IntranetAlvatec.Classes;
using IntranetAlvatec.Models;
using IntranetAlvatec.Services;
using IntranetAlvatec.Services.Navigation;
using IntranetAlvatec.ViewModels.Base;
using Newtonsoft.Json;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;


namespace IntranetAlvatec.ViewModels
{
    public class WebViewNavigationViewModel : ViewModelBase
    {
        private string _titulo;
        private string _uri;
        private string _icono;
        private string _twtToken;
        private bool _showFavButton;
        private bool _iconVisible;
        private string _html;

        /// <summary>
        /// This public field holds the token service passed to the constructor.
        /// </summary>
        public ITokenService _tokenService;

        public string Titulo
        {
            get
            {
                return _titulo;
            }
            set
            {
                SetProperty(ref _titulo, value);
            }

        }
        public string Uri
        {
            get
            {
                return _uri;
            }
            set
            {
                SetProperty(ref _uri, value);
            }

        }
        public string Icono
        {
            get
            {
                return _icono;
            }
            set
            {
                SetProperty(ref _icono, value);
            }
        }

        public string TwtToken
        {
            get
            {
                return _twtToken;
            }
            set
            {
                SetProperty(ref _twtToken, value);
            }
        }

        public bool ShowFavButton
        {
            get
            {
                return _showFavButton;
            }
            set
            {
                SetProperty(ref _showFavButton, value);
            }
        }

        public bool IconVisible
        {
            get
            {
                return _iconVisible;
            }
            set
            {
                SetProperty(ref _iconVisible, value);
            }
        }


        public string Html
        {
            get
            {
                return _html;
            }
            set
            {
                SetProperty(ref _html, value);
            }
        }

        public WebViewNavigationViewModel(INavigationService _navigationService, ITokenService tokenService) : base(_navigationService)
        {
            // The TAG is left empty and nothing is logged here. Icono has no value at
            // construction, so logging happens in OnAppearing instead.
            TAG = "";
            _tokenService = tokenService;
            IconVisible = true;
            ShowFavButton = true;
        }

        public override void OnAppearing(object navigationContext)
        {
            base.OnAppearing(navigationContext);
            // Pages without an icon are not logged at all.
            if (!String.IsNullOrEmpty(Icono))
            {
                Logger.Current.LogIntranet(Icono);
            }
        }
        public override void OnDisappearing()
        {

            // Cleared on leave, so a reused instance shows neither the previous page's address
            // nor the star and icon hidden for the login's pages.
            Uri = string.Empty;
            ShowFavButton = IconVisible = true;
            base.OnDisappearing();
        }
    }
}
