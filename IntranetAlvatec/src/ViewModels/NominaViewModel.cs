/*
 * Shows one payroll item, held in SelectedNomina, and lets the user download its PDF or open it
 * once it is on the device. The file lives in a per-employee folder, "/" plus the MD5 of the
 * employee id plus the configured payroll path, and is named by INominaService from the trimmed
 * date and item ids. OnAppearing checks whether that file exists to choose the button label. The
 * download command first tries VerNomina, which opens an existing file and stops; otherwise it
 * downloads, confirms, and switches the label to view. SelectedNomina must be set before these
 * run, since every path reads it directly.
 */
using IntranetAlvatec.Classes;
using IntranetAlvatec.Models.Api;
using IntranetAlvatec.Services.Navigation;
using IntranetAlvatec.ViewModels.Base;
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using IntranetAlvatec.Services;
using IntranetAlvatec.Resx;

namespace IntranetAlvatec.ViewModels
{
    public class NominaViewModel : ViewModelBase
    {

        NominaApiModel _selectedNomina;
        public NominaApiModel SelectedNomina
        {
            get { return _selectedNomina; }
            set { SetProperty(ref _selectedNomina, value); }
        }

        string _buttonText;
        public string ButtonText
        {
            get { return _buttonText; }
            set { SetProperty(ref _buttonText, value); }
        }

        /// <summary>
        /// The task returned by DownloadCommandExecute is not awaited, so it catches its own
        /// failures.
        /// </summary>
        public ICommand DownloadCommand => new Command(() => DownloadCommandExecute());

        /// <summary>
        /// The IsBusy check makes taps during a running download return at once, and the finally
        /// block clears the flag even when the download or dialog throws.
        /// </summary>
        async Task DownloadCommandExecute()
        {
            if (IsBusy)
                return;

            IsBusy = true;
            try
            {
                // A null SelectedNomina, or a date shorter than ten characters, throws here and
                // ends in the catch block with a logged exception and the error dialog.
                string filename = NominaFilename();

                // When the file is already on disk it is opened and the method returns without
                // changing ButtonText.
                bool exist = await VerNomina(filename);
                if (exist)
                    return;

                // This folder must be built exactly as in VerNomina and OnAppearing, or the
                // existence checks will not find files saved here.
                string NominasPath = "/" + Crypto.MD5(CrossBase<AppCfg>.Current.IdEmpleado) + AppPreferences.Paths.Nominas;
                var nomina = SelectedNomina;
                nomina.FecNomina.Replace(" ", "").Substring(0, 10);
                // Spaces are removed before taking ten characters, so "2017-05-25 00:00:00"
                // becomes "2017-05-2500:00:00" and then "2017-05-25"; OrPagaEmpl is sent with its
                // spaces removed too.
                string hash = Api.Nominas.GetNominaPdf(nomina.FecNomina.Replace(" ", "").Substring(0, 10), nomina.OrEmpleado, nomina.OrPaga, nomina.OrPagaEmpl.Replace(" ", ""));
                await CrossBase<CrossPlatformActions>.Current.Download(hash, filename, NominasPath);

                await DialogService.ShowDialog(string.Empty, AppResources.download_complete, AppResources.ok);

                // With the label set to view, the next tap finds the file in VerNomina and opens
                // it instead of downloading again.
                ButtonText = AppResources.view;
                OnPropertyChanged(nameof(SelectedNomina));
            }
            catch (Exception ex)
            {
                CrossBase<Logger>.Current.WriteException(ex);
                await DialogService.ShowDialog(string.Empty, AppResources.error_occurred, AppResources.ok);
            }
            finally
            {
                IsBusy = false;
            }
        }

        string NominaFilename()
        {
            var nomina = SelectedNomina;
            // The date is trimmed the same way as in the download request, so the name matches the
            // file that was saved.
            string fecha = nomina.FecNomina.Replace(" ", "").Substring(0, 10);
            INominaService nominaService = ViewModelLocator.Resolve<INominaService>();
            return nominaService.CreatePdfFileName(CrossBase<AppCfg>.Current.IdEmpleado, fecha, nomina.OrEmpleado, nomina.OrPaga);
        }

        async Task<bool> VerNomina(string filename)
        {
            string NominasPath = "/" + Crypto.MD5(CrossBase<AppCfg>.Current.IdEmpleado) + AppPreferences.Paths.Nominas;
            bool exist = CrossBase<CrossPlatformActions>.Current.ExistFile(filename, NominasPath);
            if (exist)
            {
                var request = new OpenFileRequest
                {
                    File = new ReadOnlyFile(CrossBase<CrossPlatformActions>.Current.GetFilePath(filename, NominasPath), "application/pdf")
                };

                // iOS opens the file through the platform PDF viewer with a fixed title; other
                // platforms pass the path and PDF MIME type to the system launcher.
                if (Device.RuntimePlatform == Device.iOS)
                    CrossBase<CrossPlatformActions>.Current.OpenPDF(request.File.FullPath, "titulo");
                else
                    await Launcher.OpenAsync(request);

                return true;
            }

            return false;
        }

        public NominaViewModel(INavigationService _navigationService) : base(_navigationService)
        {
            TAG = "Nomina";
            CrossBase<Logger>.Current.LogIntranet(TAG);
        }

        public override void OnAppearing(object navigationContext)
        {
            base.OnAppearing(navigationContext);
            try
            {
                string NominasPath = "/" + Crypto.MD5(CrossBase<AppCfg>.Current.IdEmpleado) + AppPreferences.Paths.Nominas;
                // The label defaults to download and switches to view only when the file exists;
                // if anything throws, the exception is logged and the download label stays.
                ButtonText = AppResources.descargar_nomina;
                bool isDownloaded = CrossBase<CrossPlatformActions>.Current.ExistFile(NominaFilename(), NominasPath);
                if (isDownloaded)
                    ButtonText = AppResources.view;
            }
            catch(Exception ex)
            {
                CrossBase<Logger>.Current.WriteException(ex);
            }
        }
    }
}
