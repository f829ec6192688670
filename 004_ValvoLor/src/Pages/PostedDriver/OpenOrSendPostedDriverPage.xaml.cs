/*
 * A Xamarin.Forms page that lets the user open a posted-driver document or pass it to a mail
 * popup. Each constructor fills either FileToDownload or FileToDownloadImi, a Belgian manual form
 * item. The FileNfax, FileName and IsGenerated properties then choose their source from Country
 * and from which of the two is set. Opening a file checks the network settings, then either
 * generates the file or downloads it by id, saves it and opens it while the loading layout is
 * shown. Sending reuses the same three properties.
 */
using MobileApi;
using MobileApi.Comun;
using MobileApi.Comun.BindingModels;
using MobileApi.SqLite.Repository;
using MobileApi.WS;
using MobileApi.WS.Models.FileDownlod;
using Traducciones = MobileApi.Traducciones;
using System;
using ValvoLor.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValvoLor.Pages.PostedDriver
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OpenOrSendPostedDriverPage : Helpers.NorleliaView
    {
        /// <summary>
        /// Static, so every instance shares it; each constructor reassigns it.
        /// </summary>
        static string DbPath;
        public const LogContext _context = LogContext.PostedDriver;
        private PostingDocumentCountry Country { get; set; }
        private DriverPostingType PostingType { get; set; }
        private DocumentsListViewModel FileToDownload { get; set; }
        private ImiManualFormitems FileToDownloadImi { get; set; }
        private OpenOrSendMenuPageBinding _binding;
        /// <summary>
        /// A Belgian Imi item supplies its FileID. Otherwise FileToDownload is read as a
        /// DocumentToSendByMail and its DocumentId is used.
        /// </summary>
        private long FileNfax
        {
            get
            {
                if (Country == PostingDocumentCountry.Belgium && FileToDownloadImi != null)
                    return FileToDownloadImi.FileID;
                return ((DocumentToSendByMail)FileToDownload).DocumentId;
            
            }
        }
        private string FileName
        {
            get
            {
                if (Country == PostingDocumentCountry.Belgium && FileToDownloadImi != null)
                    return FileToDownloadImi.FileName;
                return FileToDownload.Name;
            }
        }

        /// <summary>
        /// Imi forms always report false, so OpenFile always fetches them through GetFile rather
        /// than GenerateFile.
        /// </summary>
        private bool IsGenerated
        {
            get
            {
                if (Country == PostingDocumentCountry.Belgium && FileToDownloadImi != null)
                    return false;
                return ((DocumentToSendByMail)FileToDownload).Generate;
            }
        }

        public OpenOrSendPostedDriverPage(PostingDocumentCountry country, DriverPostingType postingType, FileToDownloadPreviewModel preview)
        {
            DbPath = new DBPathService().GetDBPath();
            Country = country;
            PostingType = postingType;
            // The preview is wrapped in a new list model, with the posting type passed as its int
            // value.
            FileToDownload = new DocumentsListViewModel(preview.ID, (int)postingType, preview.Generate, preview.FileName, preview.DisplayNameExtra, country);
            _binding = new OpenOrSendMenuPageBinding(country, preview);
            BindingContext = _binding;
            InitializeComponent();
            // The page starts in the loaded state. The loading layout is shown only while OpenFile
            // runs.
            loadedLayout.IsVisible = true;
            loadingLayout.IsVisible = false;

        }
        public OpenOrSendPostedDriverPage(PostingDocumentCountry country, DocumentsListViewModel preview)
        {
            DbPath = new DBPathService().GetDBPath();
            Country = country;
            // The posting type is recovered from the TypeID of the preview, read as a
            // DocumentToSendByMail.
            PostingType = (DriverPostingType)((DocumentToSendByMail)preview).TypeID;
            FileToDownload = preview;
            _binding = new OpenOrSendMenuPageBinding(country, preview);
            BindingContext = _binding;
            InitializeComponent();
            loadedLayout.IsVisible = true;
            loadingLayout.IsVisible = false;

        }
        /// <summary>
        /// Country is fixed to Belgium and FileToDownloadImi is set, so the Belgium-and-Imi branch
        /// of each computed property applies.
        /// </summary>
        public OpenOrSendPostedDriverPage(ImiManualFormitems preview)
        {
            DbPath = new DBPathService().GetDBPath();
            Country = PostingDocumentCountry.Belgium;
            PostingType = DriverPostingType.ManualForm;
            FileToDownloadImi = preview;
            _binding = new OpenOrSendMenuPageBinding(preview);
            BindingContext = _binding;
            InitializeComponent();
            loadedLayout.IsVisible = true;
            loadingLayout.IsVisible = false;

        }
        public override void OnAppearing()
        {
            // The token is validated each time the page appears, before the base handler runs.
            AppHelper.ValidateTokken(LogContext.PostedDriver);
            base.OnAppearing();
        }

        void btnOpenFile_Tapped(object sender, EventArgs e)
        {
            var deviceSettingsRepository = new DeviceSettingsRepository(DbPath);
            // Downloads go ahead on Wi-Fi, or when the device setting allows downloads without
            // Wi-Fi. Otherwise only a toast is shown and nothing is fetched.
            if (deviceSettingsRepository.IsWifiEnabled() || deviceSettingsRepository.DownloadFilesWithoutWiFiEnabled())
                OpenFile();
            else
                new NotificationService().ShowToast(Traducciones.Translations.unable_to_download_file, ToastDuration.Short, ToastType.Toast);
        }
        /// <summary>
        /// Because this is async void, errors are caught here and logged with the type, country and
        /// file id. They are not rethrown.
        /// </summary>
        async void OpenFile()
        {
            try
            {
                loadedLayout.IsVisible = false;
                loadingLayout.IsVisible = true;
                byte[] fileContent = null;

                if (IsGenerated)
                {
                    // The Generate flag and the DocumentId come from FileToDownload, and
                    // IsNewVersion is always true.
                    var generateResponse = await new global::MobileApi.WS.MobileApi(DbPath).GenerateFile(new GenerateFileModel() { Country = Country, Generate = ((DocumentToSendByMail)FileToDownload).Generate, ID = ((DocumentToSendByMail)FileToDownload).DocumentId, IsNewVersion = true });
                    if (generateResponse != null)
                        fileContent = generateResponse;
                }
                else
                {
                    var fileResponse = await new global::MobileApi.WS.MobileApi(DbPath).GetFile(new GetFileModel { ID = FileNfax });
                    if (fileResponse != null)
                        fileContent = fileResponse;
                }

                // A null result from either call ends in the download error toast.
                if (fileContent != null)
                {
                    // The content is saved first, and the name SaveFile returns is what OpenFile
                    // receives along with the bytes.
                    var fileName = new SharedActionsService().SaveFile(MobileApi.Comun.Enums.OfflineDocumentsType.PostedDriver, FileName, fileContent);
                    var fileOpened = new SharedActionsService().OpenFile(fileName, fileContent, MobileApi.Comun.Enums.OfflineDocumentsType.PostedDriver, -1, MobileApi.Comun.Enums.FileReadedStatus.ImposibleRead);
                    // A false result shows the necesita_app_pdf message. The saved file is kept.
                    if (!fileOpened)
                        new NotificationService().ShowToast(Traducciones.Translations.necesita_app_pdf, ToastDuration.Short, ToastType.Toast);
                }

                else
                    new NotificationService().ShowToast(Traducciones.Translations.file_download_error, ToastDuration.Short, ToastType.Toast);
            }

            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.PostedDriver, LogType.Error,
                    string.Format("Error in OpenFile Type: {0}, Country: {1}, FileId: {2}", PostingType, Country, FileNfax), ex);
            }
            // These lines run after success, after a failed download and after a caught exception,
            // so the page always returns to the loaded state.
            loadedLayout.IsVisible = true;
            loadingLayout.IsVisible = false;
        }
        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                int type = (int)PostingType;
                // The popup gets a new DocumentToSendByMail built from the computed id, type, flag
                // and country, so this works for Imi forms as well.
                CustomNavigation.ShowPopUp(new TachoApp.SendMailPopUp(new DocumentToSendByMail(FileNfax, type, IsGenerated, Country)));
            }

            catch (Exception ex)
            {
                // Failures here are only logged, and the user sees no message.
                new LogRepository(DbPath).SaveLog(LogContext.PostedDriver, LogType.Error, "Error in btnSendMail_Tapped", ex);
            }

        }


    }
}
