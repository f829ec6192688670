/*
 * Lets a posted driver pick a document category for one country and routes each tap to a form
 * page, a popup or a server lookup. The three async lookup methods follow one pattern: they build
 * a request from the local database's serial number, customer number and language, call the web
 * API, and then either open a result page or show a toast. Each method shows loadingLayout and
 * hides loadedLayout while it runs, then swaps them back. The database path is resolved in the
 * constructor and used by every repository and API instance the page creates.
 */
using MobileApi.Comun;
using MobileApi.Comun.BindingModels;
using MobileApi.SqLite.Repository;
using MobileApi.Traducciones;
using MobileApi.WS;
using MobileApi.WS.Models.FileDownlod;
using System;
using ValvoLor.Helpers;
using ValvoLor.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Services;

namespace ValvoLor.Pages.PostedDriver
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DocumentTypeMenuPage : NorleliaView
    {
        /// <summary>
        /// Static, so every instance of this page shares it, and each new page overwrites it with a
        /// freshly resolved path.
        /// </summary>
        private static string DbPath;
        private const LogContext _context = LogContext.PostedDrivers;
        private PostingDocumentCountry Country;
        private DocumentTypeMenuBinding _binding;
        public DocumentTypeMenuPage(PostingDocumentCountry country)
        {

            // Resolved before anything else because every lookup handler builds its repositories
            // and API clients from this path.
            DbPath = new DBPathService().GetDBPath();
            Country = country;
            _binding = new DocumentTypeMenuBinding(country);
            // Set before InitializeComponent so the XAML bindings find the binding object as they
            // are created.
            BindingContext = _binding;
            InitializeComponent();
            // Named XAML elements are only assigned inside InitializeComponent, so the layouts can
            // be toggled only after that call.
            loadingLayout.IsVisible = false;
            loadedLayout.IsVisible = true;
        }
        public override void OnAppearing()
        {
            // The token is checked each time the page comes into view, before the base appearing
            // logic runs.
            AppHelper.ValidateTokken(_context);
            base.OnAppearing();
        }
        private void btnContracts_Tapped(object sender, EventArgs e)
        {
            GetFileWithInfo(DriverPostingType.Contract);
        }
        private void btnPayslip_Tapped(object sender, EventArgs e)
        {
            GetFileWithInfo(DriverPostingType.Salary);
        }
        private void btnForms_Tapped(object sender, EventArgs e)
        {
            // Austria and Denmark share one manual form page that takes the country, IMI has its
            // own form page, Norway shows a certificate popup, and every other country downloads a
            // manual form file.
            if (Country == PostingDocumentCountry.Austria || Country == PostingDocumentCountry.Denmark)
            {
                CustomNavigation.PushPage(new AustrianManualFormPage(Country));
            }
            else if (Country == PostingDocumentCountry.IMI)
            {
                CustomNavigation.PushPage(new ImiManualFormPage());
            }
            else if (Country == PostingDocumentCountry.Norway)
            {
                GetCovidCertificate();
            }
            else
            {
                GetFileToDownload(DriverPostingType.ManualForm);
            }
        }
        private void btnA1_Tapped(object sender, EventArgs e)
        {
            GetFileToDownload(DriverPostingType.A1);
        }
        /// <summary>
        /// Builds the language code sent only with the COVID request. Belgium and Germany both map
        /// to "DE", and any country not listed falls back to "EN", so Norway gives "NO" and Spain
        /// would give "EN".
        /// </summary>
        private string GetSelectedCountryLang(PostingDocumentCountry country)
        {
            switch (country)
            {
                case PostingDocumentCountry.Austria:
                    return "AT";
                case PostingDocumentCountry.France:
                    return "FR";
                case PostingDocumentCountry.Italy:
                    return "IT";
                case PostingDocumentCountry.Czech_republic:
                    return "CZ";
                case PostingDocumentCountry.Luxemburg:
                    return "LU";
                case PostingDocumentCountry.Netherland:
                    return "NL";
                case PostingDocumentCountry.Denmark:
                    return "DA";
                case PostingDocumentCountry.Norway:
                    return "NO";
                case PostingDocumentCountry.Belgium:
                case PostingDocumentCountry.Germany:
                    return "DE";
                default:
                    return "EN";
            }
        }
        /// <summary>
        /// Declared async void, so callers cannot await it and any failure surfaces only through
        /// its own catch block.
        /// </summary>
        public async void GetFileWithInfo(DriverPostingType type)
        {
            try
            {
                loadingLayout.IsVisible = true;
                loadedLayout.IsVisible = false;

                var repo = new CommonRepository(DbPath);
                var model = new GetDriverPostingFileInfoModel
                {
                    Country = Country,
                    DeviceID = repo.GetSerialNumber(),
                    IsNewVersion = true,
                    Language = CommonRepository.GetLenguaje(),
                    NumCli = repo.GetNumcli(),
                    Type = type
                };
                // Only Contract uses the contract endpoint, and any other type, not just Salary,
                // goes to the salary endpoint.
                var response = type == DriverPostingType.Contract ? await new MobileApi.WS.MobileApi(DbPath).GetContractFileInfo(model) : await new MobileApi.WS.MobileApi(DbPath).GetSalaryFileInfo(model);
                // A null response is treated as a failed connection, while a response whose ID is
                // zero or negative means the server has no file; only a positive ID opens the
                // preview page.
                if (response != default(FileWithInfoDownloadPreviewModel) && response.ID > 0)
                {
                    CustomNavigation.PushPage(new OpenOrSendWithDetailsPage(Country, type, response));
                }
                else
                {
                    var noticationService = new NotificationService();
                    string msg = response == default(FileWithInfoDownloadPreviewModel)
                        ? Translations.no_internet_connection
                        : Translations.no_files_to_download;
                    noticationService.ShowToast(message: msg, duration: ToastDuration.Short, toastType: ToastType.Toast);
                }
            }
            catch (Exception ex)
            {
                // After logging, no toast is shown, so a caught exception leaves the user with
                // just the restored layout.
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, $"Error in GetFilePreview, Type: {type}", ex);
            }
            // Placed after the try/catch, so the layouts are restored both on success and after a
            // caught exception.
            loadingLayout.IsVisible = false;
            loadedLayout.IsVisible = true;
        }
        public async void GetFileToDownload(DriverPostingType type)
        {
            try
            {
                loadingLayout.IsVisible = true;
                loadedLayout.IsVisible = false;

                var repo = new CommonRepository(DbPath);
                var model = new GetDriverPostingFileInfoModel
                {
                    Country = Country,
                    DeviceID = repo.GetSerialNumber(),
                    IsNewVersion = true,
                    Language = CommonRepository.GetLenguaje(),
                    NumCli = repo.GetNumcli(),
                    Type = type
                };
                // ManualForm selects the manual form endpoint, and every other type goes to the A1
                // endpoint.
                var response = type == DriverPostingType.ManualForm ? await new MobileApi.WS.MobileApi(DbPath).GetManualFormFileInfo(model) : await new MobileApi.WS.MobileApi(DbPath).GetA1FileInfo(model);
                // Same rule as the contract lookup: null means no connection, and a non-positive
                // ID means there are no files.
                if (response != default(FileToDownloadPreviewModel) && response.ID > 0)
                {
                    CustomNavigation.PushPage(new OpenOrSendPostedDriverPage(Country, type, response));
                }
                else
                {
                    var noticationService = new NotificationService();
                    string msg = response == default(FileToDownloadPreviewModel)
                        ? Translations.no_internet_connection
                        : Translations.no_files_to_download;
                    noticationService.ShowToast(message: msg, duration: ToastDuration.Short, toastType: ToastType.Toast);
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, $"Error in GetFilePreview, Type: {type}", ex);
            }
            loadingLayout.IsVisible = false;
            loadedLayout.IsVisible = true;
        }

        public async void GetCovidCertificate()
        {
            try
            {
                loadingLayout.IsVisible = true;
                loadedLayout.IsVisible = false;

                var repo = new CommonRepository(DbPath);
                // Unlike the other requests, this one has no document type and takes its language
                // from the selected country rather than the app's language setting.
                var model = new GetDriverPostingCovidFileInfoModel
                {
                    Country = Country,
                    DeviceID = repo.GetSerialNumber(),
                    IsNewVersion = true,
                    Language = GetSelectedCountryLang(Country),
                    NumCli = repo.GetNumcli()
                };

                var result = await new MobileApi.WS.MobileApi(DbPath).GetPostingCovid(model);
                // A response alone is not enough, because its Success flag must also be set before
                // the certificate popup opens.
                if(result != null && result.Success)
                {
                    CustomNavigation.ShowPopUp(new TextCertificatePopUp(result));
                }
                else
                {
                    var noticationService = new NotificationService();
                    // A null result is reported as missing connectivity, and a returned but
                    // unsuccessful result is reported as no files.
                    string msg = result == default(PostingCovidResponseDataModel)
                        ? Translations.no_internet_connection
                        : Translations.no_files_to_download;
                    noticationService.ShowToast(message: msg, duration: ToastDuration.Short, toastType: ToastType.Toast);
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, $"Error in GetCovidCertificate, Country: {Country}", ex);
            }
            finally
            {
                // Here the restore runs in finally, so the layouts return to normal even if an
                // exception escapes the catch.
                loadingLayout.IsVisible = false;
                loadedLayout.IsVisible = true;
            }
        }

    }
}
