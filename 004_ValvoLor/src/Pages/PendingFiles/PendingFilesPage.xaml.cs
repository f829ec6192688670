/*
 * Uploads files saved on the device (fleet incidence and transport document attachments, POI
 * documents, driver and vehicle tachograph files) to the web service and tracks progress on a
 * PendingFilesUploader binding. A tap on the send button checks the device settings, marks the
 * binding as started and launches SendingThread, which reads every saved file, sends each one
 * through the sender that matches its FileType, deletes each file that uploaded and updates the
 * success and failure counts. Each sender builds a request model from the saved row, calls
 * MobileApi and reports false on a null response or any exception. The static InScreen flag, kept
 * by OnAppearing and OnDisappearing, decides whether a system notification is raised when the loop
 * ends, and the main menu's pending count is then refreshed from the database.
 */
using MobileApi.Comun;
using MobileApi.Comun.BindingModels;
using MobileApi.Comun.Enums;
using MobileApi.SqLite.Repository;
using MobileApi.SqLite.Tables;
using MobileApi.Traducciones;
using MobileApi.WS;
using MobileApi.WS.Enums;
using MobileApi.WS.Models;
using MobileApi.WS.Models.FileDownlod;
using MobileApi.WS.Models.FleetManagement;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ValvoLor.Helpers;
using ValvoLor.Services;
using Xamarin.Forms.Xaml;
using ValvoLor.Pages.Home;
using Xamarin.Forms;
using ValvoLor.Views;

namespace ValvoLor.Pages.PendingFiles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PendingFilesPage : NorleliaView
    {
        #region Private vars
        private const LogContext _context = LogContext.PendingFiles;
        private PendingFilesUploader pageBinding;
        /// <summary>
        /// Static, so it is shared by every instance of this page; SendingThread reads it after the
        /// upload loop to decide whether the user still sees the page.
        /// </summary>
        private static bool InScreen = false;
        #endregion

        #region Constructor
        public PendingFilesPage()
        {
            InitializeComponent();
            // The binding starts with the number of saved files in the database at construction
            // time; files saved later are not counted here.
            pageBinding = new PendingFilesUploader(new SavedFilesRepository(DbPath).GetSavedFilesCount());
            BindingContext = pageBinding;
        }
        #endregion

        #region Override functions
        public override void OnAppearing()
        {
            AppHelper.ValidateTokken(LogContext.PendingFiles);
            // Set before the base call so an upload that finishes while the page is visible skips
            // the system notification.
            InScreen = true;
            base.OnAppearing();
        }

        public override void OnDisappearing()
        {
            // Cleared when the page is left, so an upload still running raises a notification when
            // it ends.
            InScreen = false;
            base.OnDisappearing();
        }
        #endregion

        #region Control events
        private void btnSendPendingFiles_Tapped(object sender, EventArgs e)
        {
            try
            {
                DeviceSettingsRepository deviceSettings = new DeviceSettingsRepository(DbPath);
                // Sending goes ahead when either setting returns true; otherwise only a short
                // toast is shown and no file is touched.
                if (deviceSettings.IsWifiEnabled() || deviceSettings.SendFilesWithoutWiFiEnabled())
                {
                    pageBinding.Started = true;
                    // SendingThread is async void and not awaited, so this handler returns at
                    // once; SendingThread catches its own exceptions, so this catch covers the
                    // settings lookup and the toast.
                    SendingThread();
                }
                else
                {
                    new NotificationService().ShowToast(Translations.unable_to_upload_files, ToastDuration.Short, ToastType.Toast);
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.PendingFiles, LogType.Error, "Error in btnSendPendingFiles_Tapped", ex);
                // Counts every file not yet sent as failed, e.g. TotalIndex 5 and Succes 2 give
                // Fail 3.
                pageBinding.Fail = pageBinding.TotalIndex - pageBinding.Succes;
            }
        }
        #endregion

        #region Privates

        private async void SendingThread()
        {
            try
            {
                SavedFilesRepository savedFilesRepo = new SavedFilesRepository(DbPath);
                // The list is read once, so files saved while the loop runs wait for the next tap.
                var pendingFiles = savedFilesRepo.GetSavedFiles();
                // Files are sent one after another, each awaited before the next starts.
                for (var index = 0; index < pendingFiles.Count(); index++)
                {
                    var fileToSend = pendingFiles[index];
                    // A FileType not listed below is skipped and counted neither as success nor as
                    // failure.
                    switch (fileToSend.FileType)
                    {
                        // These three types share one sender, which maps the saved type onto a
                        // fleet upload source.
                        case SavedFileType.CargoIncidence:
                        case SavedFileType.TripIncidence:
                        case SavedFileType.TransportDoc:
                            if (await SendFleetFile(fileToSend))
                            {
                                pageBinding.Succes++;
                                // A file is deleted only after its upload reports success, so
                                // failed files stay in the database and are retried on a later
                                // tap.
                                savedFilesRepo.DeleteFile(fileToSend);
                            }
                            else
                            {
                                pageBinding.Fail++;
                            }
                            break;
                        case SavedFileType.PoiDocument:
                            if (await SendPoiFile(fileToSend))
                            {
                                pageBinding.Succes++;
                                savedFilesRepo.DeleteFile(fileToSend);
                            }
                            else
                            {
                                pageBinding.Fail++;
                            }
                            break;
                        case SavedFileType.TachoDriver:
                            if (await SendCardTachoFile(fileToSend))
                            {
                                pageBinding.Succes++;
                                savedFilesRepo.DeleteFile(fileToSend);
                            }
                            else
                            {
                                pageBinding.Fail++;
                            }

                            break;
                        case SavedFileType.TachoVehicle:
                            if (await SendTachoFile(fileToSend))
                            {
                                pageBinding.Succes++;
                                savedFilesRepo.DeleteFile(fileToSend);
                            }
                            else
                            {
                                pageBinding.Fail++;
                            }

                            break;
                    }
                }

                // The notification is raised when the user has left this page or the app is not
                // open, showing the binding's final message.
                if (!InScreen || !AppHelper.AppOpened)
                {
                    new NotificationService().SendNotification(new NotificationModel(NotificationIds.PendingFilesNotification, Translations.app_name, pageBinding.FinalMessage));
                }

                // Updates the main menu's static binding with a fresh count from the database,
                // which by now no longer holds the files that uploaded.
                MainMenuPage.pageBinding.PendingFilesCount = new SavedFilesRepository(DbPath).GetSavedFilesCount();
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.PendingFiles, LogType.Error, "Error in SendingThread", ex);
                // Same recovery as in the tap handler: every file not counted as a success is
                // counted as failed.
                pageBinding.Fail = pageBinding.TotalIndex - pageBinding.Succes;

            }
        }

        private async Task<bool> SendFleetFile(SavedFilesModel fileToSend)
        {         
            try
            {
                List<FileWithName> filesContent = new List<FileWithName>();
                CommonRepository common = new CommonRepository(DbPath);
                // ParameterId.Value throws when ParameterId is null; the catch below turns that
                // into false.
                FleetManagementFilesInfoModel file = new FleetManagementFilesInfoModel
                {
                    Comment = fileToSend.Comment ?? string.Empty,
                    DeviceID = common.GetSerialNumber(),
                    Language = CommonRepository.GetLenguaje(),
                    OwnerEntityID = fileToSend.ParameterId.Value,
                    Source = (FleetFilesUploadSource)fileToSend.FileType
            };
                // The request carries exactly one attachment, the saved file's content under its
                // saved name.
                filesContent.Add(new FileWithName(fileToSend.FileContent, fileToSend.FileName));
                var ret = await new MobileApi.WS.MobileApi(DbPath).SendFleetFiles(file, filesContent);
                if (ret != null)
                {
                    if (ret.Success)
                    {
                        int id;
                        // The chat message uses ParameterClientId when it has a value and falls
                        // back to ParameterId otherwise.
                        if (!fileToSend.ParameterClientId.HasValue)
                        {
                            id = fileToSend.ParameterId.Value;
                        }
                        else
                        {
                            id = fileToSend.ParameterClientId.Value;
                        }
                        // A chat message is sent only for these three sources; any other source
                        // uploads without one.
                        switch (file.Source)
                        {
                            case FleetFilesUploadSource.CargoIncidence:
                                new ChatServiceOptimized().FleetIncidencesToLoadMessage(id);
                                break;
                            case FleetFilesUploadSource.TravelIncidence:
                                new ChatServiceOptimized().FleetIncidencesToJourneyMessage(id);
                                break;
                            case FleetFilesUploadSource.SignedTransportDocs:
                                new ChatServiceOptimized().FleetSignedTransportDocummentMessage(id);
                                break;
                        }
                    }
                }

                // A null response counts as failure, just like a response whose Success is false.
                return ret != null && ret.Success;
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.PendingFiles, LogType.Error, "Error in SendFleetFile", ex);
                return false;
            }
        }

        private async Task<bool> SendPoiFile(SavedFilesModel fileToSend)
        {
            var ret = false;
            try
            {
                CommonRepository common = new CommonRepository(DbPath);
                // Latitude.Value and Longitude.Value throw when the saved row has no location,
                // which the catch reports as false.
                DocumentFileModel file = new DocumentFileModel
                {
                    AppVersion = CommonRepository.GetAppVersion(),
                    Comment = fileToSend.Comment,
                    DeviceID = common.GetSerialNumber(),
                    FileName = fileToSend.FileName,
                    Latitude = fileToSend.Latitude.Value,
                    Longitude = fileToSend.Longitude.Value,
                    Origin = fileToSend.LocationOrigin,
                    Type = DevicePictureTypeEnum.CMR
                };
                var retFile = await new MobileApi.WS.MobileApi(DbPath).SendPicture(file, new FileWithName(fileToSend.FileContent, fileToSend.FileName));
                if (retFile != null)
                {
                    // ret stays false when the service returns null.
                    ret = retFile.Success;
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.PendingFiles, LogType.Error, "Error in SendPoiFile", ex);
                ret = false;
            }
            return ret;
        }

        private async Task<bool> SendCardTachoFile(SavedFilesModel fileToSend)
        {
            var ret = false;
            try
            {
                CommonRepository common = new CommonRepository(DbPath);
                // Driver card files always use the Driver device type and an empty comment;
                // LocationTime.Value also throws when no time was saved.
                DigitalFileInfoModel fileInfo = new DigitalFileInfoModel
                {
                    AppVersion = CommonRepository.GetAppVersion(),
                    Comment = "",
                    DeviceID = common.GetSerialNumber(),
                    DeviceType = MobileApi.WS.Enums.DeviceTachoFileType.Driver,
                    FileName = fileToSend.FileName,
                    Latitude = fileToSend.Latitude.Value,
                    LocationTime = fileToSend.LocationTime.Value,
                    Longitude = fileToSend.Longitude.Value,
                    Origin = fileToSend.LocationOrigin
                };

                // Goes through SendFile like the vehicle tachograph upload; the two differ only in
                // how DeviceType is set.
                var retFile = await new MobileApi.WS.MobileApi(DbPath).SendFile(fileInfo, new FileWithName(fileToSend.FileContent, fileToSend.FileName));

                if (retFile != null)
                {
                    ret = retFile.Success;
                }

            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.PendingFiles, LogType.Error, "Error in SendCardTachoFile", ex);
                ret = false;
            }
            return ret;
        }

        private async Task<bool> SendTachoFile(SavedFilesModel fileToSend)
        {
            var ret = false;
            try
            {
                CommonRepository common = new CommonRepository(DbPath);
                DigitalFileInfoModel fileInfo = new DigitalFileInfoModel
                {
                    AppVersion = CommonRepository.GetAppVersion(),
                    Comment = "",
                    DeviceID = common.GetSerialNumber(),
                    DeviceType = (MobileApi.WS.Enums.DeviceTachoFileType)fileToSend.ParameterId.Value,
                    FileName = fileToSend.FileName,
                    Latitude = fileToSend.Latitude.Value,
                    LocationTime = fileToSend.LocationTime.Value,
                    Longitude = fileToSend.Longitude.Value,
                    Origin = fileToSend.LocationOrigin
                };

                var retFile = await new MobileApi.WS.MobileApi(DbPath).SendFile(fileInfo, new FileWithName(fileToSend.FileContent, fileToSend.FileName));

                if (retFile != null)
                {
                    // Only a successful response sets ret; a failed or null response leaves it
                    // false.
                    if (retFile.Success)
                    {
                        ret = retFile.Success;
                    }

                }

            }
            catch (Exception ex)
            {
                // The log text names SendCardTachoFile, so log entries from both tachograph
                // senders share one message.
                new LogRepository(DbPath).SaveLog(LogContext.PendingFiles, LogType.Error, "Error in SendCardTachoFile", ex);
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Creates a new DBPathService on each access, so every repository and MobileApi in this
        /// page gets its path from a fresh call.
        /// </summary>
        static string DbPath => new Services.DBPathService().GetDBPath();


        #endregion
    }
}
