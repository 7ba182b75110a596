/*
 * Drives the payroll list page: it loads the employee's payrolls from INominaService once per
 * session and caches the list and any error message in AppData, so later appearances reuse the
 * cache. Each item can be opened in a detail or chart page, viewed, downloaded or shared. A
 * multi-selection supports batch download and delete. Every file action locates the PDF the same
 * way: folder "/" plus the MD5 of the employee id plus the configured payroll path, and a name
 * from CreatePdfFileName using the trimmed date. After a download or delete, UpdateLstItem
 * reinserts the item so its row is redrawn. The downloading flag lets only one DownloadNomina run
 * at a time.
 */
using IntranetAlvatec.Classes;
using IntranetAlvatec.Models.Api;
using IntranetAlvatec.Resx;
using IntranetAlvatec.Services;
using IntranetAlvatec.Services.Navigation;
using IntranetAlvatec.ViewModels.Base;
using IntranetAlvatec.Views;
using IntranetAlvatec.Views.Nominas;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace IntranetAlvatec.ViewModels
{
    public class NominasViewModel : ViewModelBase
    {
        /// <summary>
        /// True from construction until the first fetch in OnAppearing completes; while true, load
        /// errors are shown in a dialog. The setter raises no change notification.
        /// </summary>
        bool _isFirstLoading;
        public bool IsFirstLoading
        {
            get { return _isFirstLoading; }
            set { _isFirstLoading = value; }
        }

        ObservableCollection<NominaApiModel> _misNominas;
        public ObservableCollection<NominaApiModel> MisNominas
        {
            get { return _misNominas; }
            set { ForceSetProperty(ref _misNominas, value); }
        }

        /// <summary>
        /// Rebuilt on every selection change and read by DownloadSelected and DeleteSelected.
        /// </summary>
        List<NominaApiModel> _selected;
        public List<NominaApiModel> Selected
        {
            get { return _selected; }
            set { SetProperty(ref _selected, value); }
        }

        public ICommand NominaTappedCommand => new Command<NominaApiModel>((item) => NominaTappedCommandExecuted(item));

        public ICommand ShareNominaTappedCommand => new Command(item => ShareNominaTappedCommandExecuted((NominaApiModel)item));

        public ICommand ChartTappedCommand => new Command(item => ChartTappedCommandExecuted((NominaApiModel)item));

        /// <summary>
        /// Viewing downloads the file if missing, with a completion alert, or opens it if it
        /// already exists.
        /// </summary>
        public ICommand ViewNominaTappedCommand => new Command(async item => await ViewNominaTappedCommandExecuted((NominaApiModel)item));

        public ICommand SelectionChangedCommand => new Command<IList<object>>(items => SelectionChangedCommandExecuted(items));

        public ICommand ShowHistoryCommand => new Command(() => ShowHistoryCommandExecuted());

        /// <summary>
        /// A null token result gives a null ticket, which string concatenation turns into an empty
        /// query value. Toolbar and control colours come from app resources, with white and black
        /// as fallbacks.
        /// </summary>
        async void ShowHistoryCommandExecuted()
        {
            string tkt = (await _tokenService.GetSSOToken())?.Twt;
            string endpoint = CrossBase<AppCfg>.Current.BASE_URL + "commonservices/access/sso/meta4/consultanomina?tkt=" + tkt;
            try
            {
                await Browser.OpenAsync(endpoint, new BrowserLaunchOptions
                {
                    LaunchMode = BrowserLaunchMode.External,
                    TitleMode = BrowserTitleMode.Show,
                    PreferredToolbarColor = Application.Current.Resources.TryGetValue("app_title", out var app_title) ? (Color)app_title : Color.White,
                    PreferredControlColor = Application.Current.Resources.TryGetValue("black", out var black) ? (Color)black : Color.Black
                });
            }
            catch (Exception ex)
            {
                CrossBase<Logger>.Current.WriteException(ex);
            }
        }

        void SelectionChangedCommandExecuted(IList<object> items)
        {
            // A fresh list replaces the old one each time, so it holds exactly the current
            // selection; any item that is not a NominaApiModel makes the foreach cast throw.
            _selected = new List<NominaApiModel>();
            foreach (NominaApiModel item in items)
            {
                _selected.Add(item);
            }
        }

        void NominaTappedCommandExecuted(NominaApiModel nomina)
        {
            // The item is stored in AppData and also passed as the navigation context of the
            // detail page.
            CrossBase<AppData>.Current.SelectedNomina = nomina;
            navigationService.NavigateToPage<NominaPage>(nomina);
        }

        async Task ViewNominaTappedCommandExecuted(NominaApiModel nomina)
        {
            await DownloadNomina(nomina, showAlert: true);
        }

        internal async Task DownloadSelected()
        {
            if (_selected == null || !_selected.Any())
                return;

            // A single selected item shows the completion alert at once. Otherwise count is
            // incremented before the comparison: with 3 selected items, count reaches 3 after the
            // second download, so only the third download shows the completion alert.
            bool showAlert = _selected.Count == 1;
            int count = 1;
            foreach (var nomina in _selected)
            {
                // openIfDownloaded is false, so items already on disk are skipped without opening
                // them; each download is awaited, so the downloading flag never blocks the next
                // item.
                await DownloadNomina(nomina, showAlert, false);
                count++;
                if (count == _selected.Count)
                    showAlert = true;
            }
        }

        /// <summary>
        /// Guards DownloadNomina against overlapping runs: a call made while another is in progress
        /// returns without doing anything.
        /// </summary>
        bool downloading = false;

        async Task DownloadNomina(NominaApiModel nomina, bool showAlert, bool openIfDownloaded = true)
        {
            if (downloading)
                return;
            downloading = true;
            var nominaService = ViewModelLocator.Resolve<INominaService>();
            // Spaces are stripped before taking ten characters, so "2017-05-25 00:00:00" gives
            // "2017-05-25"; a shorter value throws before the flag is cleared.
            string date = nomina.FecNomina.Replace(" ", "").Substring(0, 10);
            string url = Api.Nominas.Detalle(date, nomina.OrEmpleado, nomina.OrPaga, nomina.OrPagaEmpl.Replace(" ", ""));
            string nombrePDF = nominaService.CreatePdfFileName(CrossBase<AppCfg>.Current.IdEmpleado, date, nomina.OrEmpleado, nomina.OrPaga);
            string carpeta = "/" + Crypto.MD5(CrossBase<AppCfg>.Current.IdEmpleado) + AppPreferences.Paths.Nominas;

            bool exist = CrossBase<CrossPlatformActions>.Current.ExistFile(nombrePDF, carpeta);
            if (exist)
            {
                // The flag is cleared before opening because this branch returns early and never
                // reaches the reset at the end.
                downloading = false;
                var request = new OpenFileRequest
                {
                    File = new ReadOnlyFile(CrossBase<CrossPlatformActions>.Current.GetFilePath(nombrePDF, carpeta), "application/pdf")
                };
                if (request != null && openIfDownloaded)
                {
                    // Android hands the file to the system launcher. Elsewhere a viewer title is
                    // built from the pay type and the month name: type "01" and date "2017-05-25"
                    // give the normal-type label, then a space, the month name from the current
                    // culture, a space and "2017". Any type other than "01" or "02" leaves the
                    // label empty, so the title starts with a space.
                    if (Device.RuntimePlatform == Device.Android)
                        await Launcher.OpenAsync(request);
                    else
                    {
                        DateTime payDate = DateTime.Parse(date);
                        string tpNomina = string.Empty;
                        switch (nomina.TpNomina)
                        {
                            case "01":
                                tpNomina = AppResources.normalType;
                                break;
                            case "02":
                                tpNomina = AppResources.extraType;
                                break;
                            default:
                                tpNomina = "";
                                break;
                        }
                        string titulo = tpNomina + " " + payDate.ToString("MMMM") + " " + payDate.Year;
                        CrossBase<CrossPlatformActions>.Current.OpenPDF(request.File.FullPath, titulo);
                    }
                }
                return;
            }

            try
            {
                string hash = Api.Nominas.GetNominaPdf(nomina.FecNomina.Replace(" ", "").Substring(0, 10), nomina.OrEmpleado, nomina.OrPaga, nomina.OrPagaEmpl.Replace(" ", ""));
                await CrossBase<CrossPlatformActions>.Current.Download(hash, nombrePDF, carpeta);

                if (showAlert)
                    await DialogService.ShowDialog(string.Empty, AppResources.download_complete, AppResources.ok);

                // The item is reinserted so its row reflects the newly downloaded file.
                UpdateLstItem(nomina);
            }
            catch (Exception ex)
            {
                CrossBase<Logger>.Current.WriteException(ex);
                await DialogService.ShowDialog(string.Empty, AppResources.error_occurred, AppResources.ok);
            }
            // A failed download is logged and shown, and the flag is cleared so the user can try
            // again.
            downloading = false;
        }

        internal bool ShareMultipleFiles()
        {
            return true;
        }

        /// <summary>
        /// Every selected item is attempted even after a failure, and the result is false if any
        /// deletion failed. Selected must already have been set, because it is read without a null
        /// check.
        /// </summary>
        internal bool DeleteSelected()
        {
            bool deleted = true;
            foreach (var nomina in _selected)
            {
                if (!DeleteFile(nomina))
                    deleted = false;
            }
            return deleted;
        }

        internal bool DeleteFile(NominaApiModel nomina)
        {
            try
            {
                string fecInicio = nomina.FecNomina.Replace(" ", "").Substring(0, 10);
                var nominaService = ViewModelLocator.Resolve<INominaService>();
                string filepath = "/" + Crypto.MD5(CrossBase<AppCfg>.Current.IdEmpleado) + AppPreferences.Paths.Nominas;
                string filename = nominaService.CreatePdfFileName(CrossBase<AppCfg>.Current.IdEmpleado, fecInicio, nomina.OrEmpleado, nomina.OrPaga);
                // Delete receives one combined path, while ExistFile and GetFilePath take the name
                // and folder separately.
                filename = Path.Combine(filepath, filename);
                bool deleted = CrossBase<CrossPlatformActions>.Current.Delete(filename);
                if (deleted)
                    UpdateLstItem(nomina);
                return deleted;
            }
            catch (Exception ex)
            {
                CrossBase<Logger>.Current.WriteException(ex);
                return false;
            }
        }

        /// <summary>
        /// Removing and reinserting at the same index makes the ObservableCollection raise remove
        /// and add notifications, so the bound row is rebuilt. If the item is not in the list,
        /// IndexOf returns -1 and Insert throws; the exception is logged.
        /// </summary>
        void UpdateLstItem(NominaApiModel nomina)
        {
            try
            {
                int currentIndex = MisNominas.IndexOf(nomina);
                MisNominas.Remove(nomina);
                MisNominas.Insert(currentIndex, nomina);
            }
            catch (Exception ex)
            {
                CrossBase<Logger>.Current.WriteException(ex);
            }
        }

        void ChartTappedCommandExecuted(NominaApiModel nomina)
        {
            // The chart page gets no navigation context and reads the item from AppData.
            CrossBase<AppData>.Current.SelectedNomina = nomina;
            navigationService.NavigateToPage<NominaChartPage>();
        }

        /// <summary>
        /// Downloads the PDF first if it is missing, then opens the system share sheet. Any failure
        /// shows an alert and is then logged.
        /// </summary>
        async void ShareNominaTappedCommandExecuted(NominaApiModel nomina)
        {
            try
            {
                string nominasPath = "/" + Crypto.MD5(CrossBase<AppCfg>.Current.IdEmpleado) + AppPreferences.Paths.Nominas;
                var nominaService = ViewModelLocator.Resolve<INominaService>();
                string fecha = nomina.FecNomina.Replace(" ", "").Substring(0, 10);
                string filename = nominaService.CreatePdfFileName(CrossBase<AppCfg>.Current.IdEmpleado, fecha, nomina.OrEmpleado, nomina.OrPaga);
                string hash = string.Empty;
                if (!CrossBase<CrossPlatformActions>.Current.ExistFile(filename, nominasPath))
                {
                    hash = Api.Nominas.GetNominaPdf(nomina.FecNomina.Replace(" ", "").Substring(0, 10), nomina.OrEmpleado, nomina.OrPaga, nomina.OrPagaEmpl.Replace(" ", ""));
                    // A loading page is pushed while the PDF downloads and is popped on the main
                    // thread before sharing, or before the error is shown if the download throws.
                    var loading = new LoadingContentPage(AppResources.preparing_payroll);
                    navigationService.Push(loading, false);

                    try
                    {
                        await CrossBase<CrossPlatformActions>.Current.Download(hash, filename, nominasPath);
                    }
                    finally
                    {
                        await MainThread.InvokeOnMainThreadAsync(async () =>
                        {
                            await Application.Current.MainPage.Navigation.PopModalAsync(false);
                        });
                    }

                    // Only reached after a successful download, so the row updates before sharing.
                    UpdateLstItem(nomina);
                }


                var request = new ShareFileRequest
                {
                    Title = "Share pdf",
                    File = new ShareFile(CrossBase<CrossPlatformActions>.Current.GetFilePath(filename, nominasPath))
                };
                await Share.RequestAsync(request);
            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert(AppResources.error, AppResources.share_error, AppResources.ok);
                CrossBase<Logger>.Current.WriteException(ex);
            }
        }

        ITokenService _tokenService;
        public NominasViewModel(INavigationService _navigationService, ITokenService tokenService) : base(_navigationService)
        {
            TAG = "Nominas";
            CrossBase<Logger>.Current.LogIntranet(TAG);
            _tokenService = tokenService;
            // Clearing the session cache makes the first OnAppearing fetch fresh data from the
            // service.
            CrossBase<AppData>.Current.MisNominas = null;
            _isFirstLoading = true;
        }

        /// <summary>
        /// IsBusy stays true for the whole load and is cleared on both the cached path and the
        /// fetch path.
        /// </summary>
        public async override void OnAppearing(object navigationContext)
        {
            IsBusy = true;
            base.OnAppearing(navigationContext);
            if (CrossBase<AppData>.Current.MisNominas != null)  // It is not the first time
            {
                MisNominas = new ObservableCollection<NominaApiModel>(CrossBase<AppData>.Current.MisNominas);

                // A stored error is shown again only while _isFirstLoading is still true; once the
                // first fetch has completed, later appearances reuse the cache without a dialog.
                if (_isFirstLoading && !string.IsNullOrEmpty(CrossBase<AppData>.Current.MisNominasError))
                    await ShowError(CrossBase<AppData>.Current.MisNominasError);

                IsBusy = false;
                return;
            }
            // It is the first time for this session
            await GetNominas();
            _isFirstLoading = false;
            IsBusy = false;
        }

        async Task GetNominas()
        {
            try
            {
                var nominaService = ViewModelLocator.Resolve<INominaService>();
                var nominasResult = await nominaService.MisNominas();
                // An error does not stop loading: the message is stored for later appearances, and
                // the returned list is still shown.
                if (!string.IsNullOrEmpty(nominasResult.Error))
                {
                    CrossBase<AppData>.Current.MisNominasError = nominasResult.Error;
                    if (_isFirstLoading)
                    {
                        await ShowError(nominasResult.Error);
                    }
                }
                else
                {
                    CrossBase<AppData>.Current.MisNominasError = string.Empty;
                }
                // A null result list makes the collection constructor throw, which sends control
                // to the catch block.
                MisNominas = new ObservableCollection<NominaApiModel>(nominasResult?.ListadoNominas);
                // Only a non-empty list is cached, so an empty result leaves the cache null and
                // the next appearance fetches again.
                if (MisNominas?.Count > 0)
                    CrossBase<AppData>.Current.MisNominas = MisNominas.ToList();
            }
            catch (Exception ex)
            {
                // If the fetch fails, the list currently on screen is written back to the cache,
                // provided it is non-empty.
                CrossBase<Logger>.Current.WriteException(ex);
                //Si hubo algún error...traemos el backup
                if (MisNominas?.Count > 0)
                    CrossBase<AppData>.Current.MisNominas = MisNominas.ToList();
            }
        }

        /// <summary>
        /// Builds a fixed result with two sample items and an error message and code, in the same
        /// shape the service returns.
        /// </summary>
        private GetNominasApiModel CreateFakeData()
        {

            return new GetNominasApiModel
            {
                ListadoNominas = new List<NominaApiModel>
                        {
                            new NominaApiModel{Liquido="136498",OrPagaEmpl="1",FecNomina="2017-05-25 00:00:00",TpNomina="01",OrEmpleado="1",OrPaga="4",Moneda="EUR"},
                            new NominaApiModel{Liquido="136498",OrPagaEmpl="1",FecNomina="2017-05-25 00:00:00",TpNomina="01",OrEmpleado="1",OrPaga="4",Moneda="EUR",Devengo="0,00",Retenido="0,00"}},
                IdEmpleado = "ESX0001926",
                IdOrganization = "0001",
                Error = "No puedes visualizar tus nóminas desde la app.Tienes activo el servicio de nómina en papel.",
                ErrorCode = "123"
            };
        }

        async Task ShowError(string error)
        {
            await DialogService.ShowDialog(string.Empty, error, AppResources.accept);
        }

        /// <summary>
        /// When the popup disappears, the list is rebuilt from whatever AppData.MisNominas holds at
        /// that moment, or from an empty list if it is null.
        /// </summary>
        public async Task OpenFilter()
        {
            var nominaFilterPage = new NominaFilterPage();
            nominaFilterPage.Disappearing += (sender, args) =>
            {
                MisNominas = new ObservableCollection<NominaApiModel>(
                    CrossBase<AppData>.Current.MisNominas ?? new List<NominaApiModel>());
                base.OnPropertyChanged(nameof(MisNominas));
            };
            await PopupNavigation.Instance.PushAsync(nominaFilterPage, false);
        }

        /// <summary>
        /// Clearing the filter refetches from the service, replacing both the shown list and the
        /// cache. The IsBusy guard ignores repeated calls while a fetch is running.
        /// </summary>
        public async Task DeleteFilter()
        {
            if (IsBusy)
                return;

            IsBusy = true;
            try
            {
                await GetNominas();
                OnPropertyChanged(nameof(MisNominas));
            }
            catch (Exception ex)
            {
                CrossBase<Logger>.Current.WriteException(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
