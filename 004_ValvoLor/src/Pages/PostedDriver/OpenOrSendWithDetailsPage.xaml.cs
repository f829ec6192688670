/*
 * Shows one country's posting-document details and lets the driver e-mail the document or download
 * and open it. The constructor keeps the country, posting type and preview for the tap handlers
 * and binds them to the XAML. Sending passes the preview's ID, the posting type as an int, its
 * Generate value and the country to a mail pop-up. Opening checks the device settings first, then
 * downloads the file through the API, saves it and opens it, showing a spinner in place of the
 * content until it finishes.
 */
using MobileApi.Comun;
using MobileApi.Comun.BindingModels;
using MobileApi.Comun.Enums;
using MobileApi.SqLite.Repository;
using MobileApi.Traducciones;
using MobileApi.WS;
using MobileApi.WS.Models.FileDownlod;
using System;
using System.Net.NetworkInformation;
using ValvoLor.Helpers;
using ValvoLor.Pages.TachoApp;
using ValvoLor.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValvoLor.Pages.PostedDriver
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class OpenOrSendWithDetailsPage : NorleliaView
    {
        /// <summary>
        /// Static, so every new page overwrites it and all instances share the last path.
        /// </summary>
        private static string DbPath;

        public const LogContext _context = LogContext.PostedDrivers;

        private PostingDocumentCountry Country;
        private DriverPostingType PostingType;
        private FileWithInfoDownloadPreviewModel FileToDownload;

        public OpenOrSendWithDetailsPage(PostingDocumentCountry country, DriverPostingType postingType, FileWithInfoDownloadPreviewModel preview)
        {
            // Set before anything else because both tap handlers read the local database through
            // this path.
            DbPath = new DBPathService().GetDBPath();

            Country = country;
            PostingType = postingType;
            FileToDownload = preview;

            InitializeComponent();
            BindingContext = new OpenOrSendWithDetailsBinding(country, preview.Values, preview);
            // The XAML starts with the spinner visible, so the constructor switches to the details
            // at once.
            loadedLayout.IsVisible = true;
            loadingLayout.IsVisible = false;
        }

        public override void OnAppearing()
        {
            AppHelper.ValidateTokken(_context);
            base.OnAppearing();
        }

        private void btnSendMail_Tapped(object sender, EventArgs e)
        {
            CustomNavigation.ShowPopUp(new SendMailPopUp(new DocumentToSendByMail(FileToDownload.ID, (int)PostingType, FileToDownload.Generate, Country)));
        }

        private void btnOpenFile_Tapped(object sender, EventArgs e)
        {

            var _repo = new DeviceSettingsRepository(DbPath);

            // Blocks only when both checks are false; with Wi-Fi off but downloads without Wi-Fi
            // allowed, the download still goes ahead.
            if (!_repo.IsWifiEnabled() && !_repo.DownloadFilesWithoutWiFiEnabled())
            {
                new NotificationService().ShowToast(Translations.unable_to_download_file, ToastDuration.Short, ToastType.Toast);
                return;
            }

            OpenFile();
        }

        /// <summary>
        /// Async void, so the tap handler does not wait for it; every failure is caught and logged
        /// here.
        /// </summary>
        private async void OpenFile()
        {
            try
            {
                loadedLayout.IsVisible = false;
                loadingLayout.IsVisible = true;

                byte[] fileContent = null;

                var _api = new MobileApi.WS.MobileApi(DbPath);

                var downloadResult = await _api.GetFile(new GetFileModel()
                {
                    ID = FileToDownload.ID
                });
                if (downloadResult != null)
                {
                    fileContent = downloadResult;
                }

                // A null result from the API leads to the download-error toast, not an exception.
                if (fileContent != null)
                {
                    var file = new SharedActionsService().SaveFile(OfflineDocumentsType.PostedDriver, FileToDownload.FileName, fileContent);

                    // A false result from opening leads to a toast saying a PDF app is needed.
                    if (!new SharedActionsService().OpenFile(file, fileContent, OfflineDocumentsType.PostedDriver, -1, FileReadedStatus.ImposibleRead, false, false))
                    {
                        new NotificationService().ShowToast(Translations.necesita_app_pdf, ToastDuration.Short, ToastType.Toast);
                    }
                }
                else
                {
                    new NotificationService().ShowToast(Translations.file_download_error, ToastDuration.Short, ToastType.Toast);
                }
            }


            catch (Exception e)
            {
                // Logs the posting type, country and file ID with the exception; the user sees no
                // message.
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, $"Error in OpenFile Type: {PostingType}, Country: {Country}, FileId: {FileToDownload.ID}", e);
            }

            // Placed after the catch so the details come back after success, failure or an
            // exception.
            loadedLayout.IsVisible = true;
            loadingLayout.IsVisible = false;
        }
    }
}
