/*
 * Lets the user attach one image, from the gallery or the camera, add a comment and send both with
 * the device's last known location. Afterwards the page closes, or it falls back to storing the
 * document in the local SQLite database for later sending. The tap handlers fill _binding.File,
 * and btnSend_Tapped checks the comment and the location age before calling SendFile. SendFile
 * either uploads through MobileApi.SendPicture or passes to SaveDocument and SaveDocummentToDB.
 * The loadedLayout and loadingLayout pair is flipped as a busy indicator around each long step,
 * and every failure is logged through the static DbPath set in the constructor.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Media;
using Plugin.Media.Abstractions;
using MobileApi.Comun;
using MobileApi.Comun.BindingModels;
using MobileApi.Comun.Enums;
using DeviceType = MobileApi.Comun.Enums.DeviceType;
using MobileApi.SqLite.Repository;
using MobileApi.SqLite.Tables;
using MobileApi.Traducciones;
using MobileApi.WS;
using MobileApi.WS.Enums;
using MobileApi.WS.Models;
using MobileApi.WS.Models.FileDownlod;
using ValvoLor.Helpers;
using ValvoLor.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;
using Application = Xamarin.Forms.Application;

namespace ValvoLor.Pages.SendPoi
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SendDocumentPage : NorleliaView
    {
        /// <summary>
        /// Static, so it is shared by every instance, and each constructor reassigns it; every
        /// repository and log write on this page opens the database through it.
        /// </summary>
        private static string DbPath;
        /// <summary>
        /// Tag passed to token validation and to every log entry written from this page.
        /// </summary>
        private const LogContext _context = LogContext.SendDocumentPage;
        /// <summary>
        /// Shared state between the pick methods, which set File, and the send path, which reads
        /// File and FileName.
        /// </summary>
        private SendDocumentBinding _binding;

        public SendDocumentPage()
        {
            // Must be set before any handler runs, because all error logging and both save paths
            // depend on it.
            DbPath = new DBPathService().GetDBPath();
            _binding = new SendDocumentBinding();

            // Setting the context before InitializeComponent lets the XAML bindings attach to
            // _binding as they are created.
            BindingContext = _binding;
            InitializeComponent();

            // Resize makes the Android window shrink when the soft keyboard opens, so the comment
            // field stays reachable; the call goes through Application.Current, so it affects the
            // whole app.
            Application.Current.On<Xamarin.Forms.PlatformConfiguration.Android>().UseWindowSoftInputModeAdjust(Xamarin.Forms.PlatformConfiguration.AndroidSpecific.WindowSoftInputModeAdjust.Resize);
            // Starts in the loaded state; the two layouts are always set as an opposite pair.
            loadedLayout.IsVisible = true;
            loadingLayout.IsVisible = false;
        }

        public override void OnAppearing()
        {
            AppHelper.ValidateTokken(_context);
            base.OnAppearing();
        }

        public override void OnDisappearing()
        {
            loadedLayout.ManualHideKeyboard();
            base.OnDisappearing();
        }

        /// <summary>
        /// Gallery pick, started without awaiting from its tap handler; exceptions are caught and
        /// logged here, and the finally block restores the loaded view after success, cancellation
        /// or failure.
        /// </summary>
        private async void TakePhotoGalery()
        {
            try
            {
                var status = await Permissions.CheckStatusAsync<Permissions.StorageRead>();

                // On Android the request goes through Xamarin.Essentials, elsewhere through the
                // shared service's own storage prompt; either result replaces status.
                if (status != PermissionStatus.Granted)
                    status = new SharedActionsService().GetDeviceType() == DeviceType.Android ? await Permissions.RequestAsync<Permissions.StorageRead>() : new SharedActionsService().AskStoragePermission();

                // Proceeds only when the media plugin reports gallery support and permission ended
                // up granted; otherwise a toast asks for gallery permission.
                if (CrossMedia.Current.IsPickPhotoSupported && status == PermissionStatus.Granted)
                {
                    loadedLayout.IsVisible = false;
                    loadingLayout.IsVisible = true;
                    var image = await MediaPicker.PickPhotoAsync(new MediaPickerOptions());

                    // A null result, such as a cancelled pick, leaves any earlier file in the
                    // binding unchanged.
                    if (image != null)
                    {
                        FileWithName file = null;
                        // The whole image is copied into memory, so its size directly bounds
                        // memory use.
                        using (var steram = await image.OpenReadAsync())
                        using (MemoryStream ms = new MemoryStream())
                        {
                            await steram.CopyToAsync(ms);
                            // Keeps only the text after the last '/', so "dcim/photos/img1.jpg"
                            // gives "img1.jpg"; a name without '/' is kept whole.
                            var name = image.FileName.Split('/')[image.FileName.Split('/').Count() - 1];
                            file = new FileWithName(ms.ToArray(), name);
                        }
                        if (file != null)
                        {
                            _binding.File = file;
                        }
                    }
                }
                else
                {
                    new NotificationService().ShowToast(Translations.permisos_galeria, ToastDuration.Short, ToastType.Toast);
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in TakePhotoGalery", ex);
            }
            finally
            {
                loadedLayout.IsVisible = true;
                loadingLayout.IsVisible = false;

            }
        }

        /// <summary>
        /// Camera counterpart of TakePhotoGalery, with the same permission, busy indicator and
        /// error handling pattern, but storing the photo under a generated name.
        /// </summary>
        private async void TakePhotoCamera()
        {
            try
            {
                var status = await Permissions.CheckStatusAsync<Permissions.Camera>();
                if (status != PermissionStatus.Granted)
                    status = new SharedActionsService().GetDeviceType() == DeviceType.Android ? await Permissions.RequestAsync<Permissions.Camera>() : new SharedActionsService().AskCameraPermission();

                if (CrossMedia.Current.IsCameraAvailable && status == PermissionStatus.Granted)
                {
                    // Built from local day-month-year and hour-minute with no separators, so two
                    // photos taken in the same minute get the same name.
                    var name = string.Format("NewDocument_{0}_{1}.jpg", DateTime.Now.ToString("ddMMyyyy"), DateTime.Now.ToString("HHmm"));
                    loadedLayout.IsVisible = false;
                    loadingLayout.IsVisible = true;
                    var source = new StoreCameraMediaOptions
                    {
                        SaveToAlbum = false,
                        Name = name,
                        DefaultCamera = CameraDevice.Rear,
                        CompressionQuality = 100
                    };
                    var image = await MediaPicker.CapturePhotoAsync(new MediaPickerOptions());
                    // Null when the user cancels the capture, which keeps any earlier file.
                    if (image != null)
                    {
                        FileWithName file = null;
                        using (var steram = await image.OpenReadAsync())
                        using (MemoryStream ms = new MemoryStream())
                        {
                            await steram.CopyToAsync(ms);

                            // The generated name is used instead of the captured file's own name.
                            file = new FileWithName(ms.ToArray(), name);
                        }
                        if (file != null)
                        {
                            _binding.File = file;
                        }
                    }
                }
                else
                {
                    new NotificationService().ShowToast(Translations.permisos_camara, ToastDuration.Short, ToastType.Toast);
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in TakePhotoCamera", ex);

            }
            finally
            {
                loadedLayout.IsVisible = true;
                loadingLayout.IsVisible = false;
            }
        }

        /// <summary>
        /// Builds the upload model and either uploads it or stores it locally; a true
        /// unableToSendFiles skips the network entirely. The busy indicator is set before the try
        /// and restored after the catch, so it is reset even when an exception is logged.
        /// </summary>
        private async void SendFile(string comment, bool unableToSendFiles, CustomLocation location)
        {
            loadedLayout.IsVisible = false;
            loadingLayout.IsVisible = true;
            try
            {
                loadedLayout.ManualHideKeyboard();
                var common = new CommonRepository(DbPath);
                // Coordinates and provider come from the last known location, the device ID from
                // the stored serial number, and the type is fixed to CMR.
                DocumentFileModel model = new DocumentFileModel()
                {
                    AppVersion = CommonRepository.GetAppVersion(),
                    Comment = comment,
                    DeviceID = common.GetSerialNumber(),
                    FileName = _binding.FileName,
                    Latitude = location.Latitud,
                    Longitude = location.Longitud,
                    Origin = location.Provider.ToString(),
                    Type = DevicePictureTypeEnum.CMR
                };

                if (unableToSendFiles)
                {
                    SaveDocument(model, location);
                }
                else
                {
                    var test = new MobileApi.WS.MobileApi(DbPath);
                    // A null result or Success false is treated as a failed upload and falls
                    // through to the local save, so the document is kept for later.
                    var result = await test.SendPicture(model, _binding.File);

                    if (result != null && result.Success)
                    {
                        // On success the page closes and a saved toast is shown.
                        CustomNavigation.PopPage();
                        new NotificationService().ShowToast(Translations.poi_saved_success, ToastDuration.Short, ToastType.Toast);
                    }
                    else
                    {
                        SaveDocument(model, location);
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in SendFile", ex);
            }
            loadedLayout.IsVisible = true;
            loadingLayout.IsVisible = false;
        }


        /// <summary>
        /// Stores the document for later sending. On success it refreshes the pending count, closes
        /// the page and tells the user the file could not be sent; on failure the page stays open
        /// with an error toast.
        /// </summary>
        private void SaveDocument(DocumentFileModel model, CustomLocation location)
        {
            try
            {
                if (SaveDocummentToDB(model, location.Provider))
                {
                    // pageBinding is static and may be null when the main menu has not set it, so
                    // the pending count is updated only when it exists.
                    if (Pages.Home.MainMenuPage.pageBinding != null)
                        Pages.Home.MainMenuPage.pageBinding.PendingFilesCount = new SavedFilesRepository(DbPath).GetSavedFilesCount();
                    CustomNavigation.PopPage();
                    new NotificationService().ShowToast(Translations.unable_to_send_file, ToastDuration.Short, ToastType.Toast);
                }
                else
                {
                    new NotificationService().ShowToast(Translations.error_saving_file, ToastDuration.Short, ToastType.Toast);
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in SaveDocument", ex);
            }
        }

        /// <summary>
        /// Copies the location and comment from the model but takes the bytes and the name from the
        /// binding, tags the record as PoiDocument, and returns the repository's result, or false
        /// after logging any exception.
        /// </summary>
        private bool SaveDocummentToDB(DocumentFileModel model, OrigenLocation origin)
        {
            bool result = false;
            try
            {
                var saved = new SavedFilesModel()
                {
                    Latitude = model.Latitude,
                    Longitude = model.Longitude,
                    Comment = model.Comment,
                    FileContent = _binding.File.File,
                    FileName = _binding.FileName,
                    FileType = SavedFileType.PoiDocument,
                    LocationOrigin = origin.ToString()
                };

                result = new SavedFilesRepository(DbPath).SaveFile(saved);
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in SaveDocummentToDB", ex);
                result = false;
            }
            return result;
        }


        /// <summary>
        /// Starts the gallery pick without waiting for it; TakePhotoGalery handles its own errors.
        /// </summary>
        private void btnLocalDisc_Tapped(object sender, EventArgs e)
        {
            TakePhotoGalery();
        }

        /// <summary>
        /// Starts the camera capture without waiting for it; TakePhotoCamera handles its own
        /// errors.
        /// </summary>
        private void btnCamera_Tapped(object sender, EventArgs e)
        {
            TakePhotoCamera();
        }

        /// <summary>
        /// Send entry point: requires a comment, picks the send mode from device settings, and
        /// requires a last known location before calling SendFile.
        /// </summary>
        private void btnSend_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Null text counts as empty, and trimming makes a whitespace-only comment fail the
                // length check.
                var comment = (txtComment.Text ?? string.Empty).Trim();
                if (comment.Length > 0)
                {
                    var setings = new DeviceSettingsRepository(DbPath);
                    // Uploading is allowed when Wi-Fi is on or the setting permits sending without
                    // Wi-Fi; SendFile receives the negation as unableToSendFiles.
                    var SendFiles = setings.IsWifiEnabled() || setings.SendFilesWithoutWiFiEnabled();
                    var location = new TrackingService().GetLastKnownLocation();

                    if (location != null)
                    {
                        // Compares the date part of the location's Hora with today's UTC date, so
                        // a fix from an earlier day takes the warning branch.
                        if (location.Hora.Date == DateTime.UtcNow.Date)
                        {
                            SendFile(comment, !SendFiles, location);
                        }
                        else
                        {
                            // A yes/no warning shows the location's date and lets the user
                            // confirm; YesTask wraps the same SendFile call used for a fresh
                            // location.
                            CustomNavigation.ShowPopUp(new PopUpView(new PopUpPageBinding()
                            {
                                AutoClose = false,
                                ButtonsType = PopUpButtonsType.YesNo,
                                Description = string.Format(Translations.location_date_warning_f, location.Hora.ToString("dd/MM/yyyy")),
                                Tittle = Translations.location_could_be_obsolete_headear,
                                YesTask = new Task(() =>
                                {
                                    SendFile(comment, !SendFiles, location);
                                }),
                                PopUpType = PopUpType.Warn
                            }));
                        }
                    }
                    else
                    {
                        // With no known location nothing is sent or saved, and only a toast is
                        // shown.
                        new NotificationService().ShowToast(Translations.last_location_not_avaliable, ToastDuration.Short, ToastType.Toast);
                    }
                }
                else
                {
                    new NotificationService().ShowToast(Translations.comment_required, ToastDuration.Short, ToastType.Toast);
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in btnSend_Tapped", ex);
            }
        }
    }
}
