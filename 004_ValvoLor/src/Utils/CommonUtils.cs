/*
 * Shared UI and session helpers that show pop-ups, call the web API and then update the local
 * SQLite data or move to another page. Most actions are pop-ups: a PopUpPageBinding carries the
 * text, the button layout and the YesTask/NoTask work that runs when the user answers. Logout
 * follows one path: free the device and user on the server, and only after that succeeds notify
 * logout, wipe local tables and documents, stop tracking and return to the login page. Each
 * repository and service is created fresh on every use from the database path, so the class keeps
 * no state except the static event handler. Failures are written to the log table under one log
 * context and do not reach the caller.
 */
using MobileApi;
using MobileApi.Comun;
using MobileApi.Comun.BindingModels;
using MobileApi.Comun.Enums;
using MobileApi.SqLite.Repository;
using MobileApi.SqLite.Tables;
using MobileApi.Traducciones;
using MobileApi.WS.Enums;
using MobileApi.WS.Models;
using MobileApi.WS.Models.DeviceConfiguration;
using MobileApi.WS.Models.FileDownlod;
using System;
using System.Threading.Tasks;
using ValvoLor.Helpers;
using ValvoLor.Pages.Clandestinos;
using ValvoLor.Pages.Login;
using ValvoLor.Pages.TachoApp;
using ValvoLor.Services;
using Xamarin.Essentials;

namespace ValvoLor.Utils
{
    /// <summary>
    /// Holds no instance data, so a new instance can be created wherever one is needed; only
    /// ComonUtilsHandler is shared.
    /// </summary>
    public class CommonUtils
    {
        /// <summary>
        /// Static, so every instance and subscriber shares it. ConfirmAndReadDocument raises it
        /// with true after the server accepts a document as read and with false when that call
        /// fails.
        /// </summary>
        public static EventHandler<object> ComonUtilsHandler;
        /// <summary>
        /// Expression-bodied, so each read creates a new DBPathService and asks it for the path
        /// again. Every repository below is built from this value at the moment it is used.
        /// </summary>
        private static string DbPath => new DBPathService().GetDBPath();
        private const LogContext _context = LogContext.Android_CommonUtils;

        public CommonUtils()
        {
        }

        /// <summary>
        /// Asks the user to confirm logout and, on Yes, logs out through the server before clearing
        /// local state. withOtherUser picks the warning text and whether the login page is filled
        /// with the previous account's details.
        /// </summary>
        public void LogOutWithModal(bool withOtherUser = false)
        {
            // This catch covers only building and showing the pop-up; the Yes work runs later,
            // when the user answers, and has its own try/catch.
            try
            {
                CustomNavigation.ShowPopUp(new PopUpView(new PopUpPageBinding
                {
                    AutoClose = false,
                    ButtonsType = PopUpButtonsType.NoOrAcept,
                    Description = withOtherUser ? Translations.another_user_desc : Translations.another_client_desc,
                    Tittle = Translations.seguro_cerrar_sesion,
                    PopUpType = PopUpType.Warn,
                    YesTask = new Task(async () => {
                        try
                        {
                            // The account and the team-driver flag are read before
                            // DeleteAllTablesData below, so they can still be passed to the login
                            // page after the wipe.
                            var loged = new LogedAccountRepository(DbPath).GetLoggedAccount();
                            var isTeamDriver = new LogedAccountRepository(DbPath).IsDriverInTeam();
                            var apiRes = await new MobileApi.WS.MobileApi(DbPath).LiberateDeviceAndUser();

                            // Local data is cleared only when the server confirms the release. A
                            // null result or Success == false leaves the session as it is.
                            if (apiRes != null && apiRes.Success)
                            {
                                LogedAccountRepository.NotifyLogedOut();
                                new CommonRepository(DbPath).DeleteAllTablesData();
                                new SharedActionsService().DeleteTcDocumentsFolder();
                                new TrackingService().LocationEnabledChanged(false);
                                DeleteNotifications();
                                // With withOtherUser set and a stored account, the login page gets
                                // the previous client, user, password, assigned team driver and
                                // team flag. In every other case it opens empty.
                                CustomNavigation.SetMainNoLogedPage(loged != null && withOtherUser
                                    ? new LoginPage(loged.Client, loged.User, loged.Password, loged.AsignedTeamDriver, isTeamDriver)
                                    : new LoginPage(null));
                            }
                            else
                            {
                                // A null response means no reply came back and shows the
                                // no-connection toast; a reply that reports failure shows the
                                // generic error toast.
                                new NotificationService().ShowToast(apiRes == null ? Translations.no_internet_connection : Translations.error_message, ToastDuration.Short, ToastType.Toast);

                                // The failure is logged only when the server sent a non-empty
                                // message.
                                if (apiRes != null && !string.IsNullOrEmpty(apiRes.ErrorMessage))
                                {
                                    new LogRepository(DbPath).SaveLog(LogContext.Android_CommonUtils, LogType.Error, "Imposible to LogOut", apiRes.ErrorMessage);
                                }
                            }

                            return;
                        }
                        catch (Exception ex)
                        {
                            new LogRepository(DbPath).SaveLog(_context, LogType.Exception, "Error in LogOutWithModal", ex);
                        }
                    })
                }));
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Exception, "Error in LogOutWithModal", ex);
            }
        }

        /// <summary>
        /// Declared async void, so callers cannot await it and get nothing back; its exceptions are
        /// caught and logged here.
        /// </summary>
        public async void DriverSlotPopUpBeforeLogin(TeamDriverModel teamDriver, PopUpView secondPopUp = null)
        {
            try
            {
                // When a second pop-up is given, it shows for 2.1 seconds and is removed before
                // the driver-slot pop-up appears, so the two never stack.
                if (secondPopUp != null)
                {
                    CustomNavigation.ShowPopUp(secondPopUp);
                    await Task.Delay(TimeSpan.FromSeconds(2.1));
                    CustomNavigation.PopPopUp();
                }
                // Tells the user to warn the named team driver and shows the co-driver slot. It
                // has no buttons and closes by itself after 7 seconds. A null teamDriver throws in
                // string.Format's argument, and the catch below logs it.
                CustomNavigation.ShowPopUp(new PopUpView(new PopUpPageBinding
                {
                    AutoClose = true,
                    ButtonsType = PopUpButtonsType.Nothing,
                    Description = string.Format(Translations.avisa_al_conductor, teamDriver.Name),
                    Tittle = string.Empty,
                    PopUpType = PopUpType.DriverSlot,
                    DriverSlot = DrivingType.CoDriver,
                    AutoCloseSeconds = 7
                }));
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Exception, "Error in DriverSlotPopUpBeforeLogin", ex);
            }
        }

        /// <summary>
        /// The two answers take different permission paths: Yes calls OnlyAskPermissions, and No
        /// calls AskPermissions(false).
        /// </summary>
        public void ShowPermissionsPopUp()
        {
            try
            {
                // The description is two translated texts joined by a CRLF line break.
                CustomNavigation.ShowPopUp(new PopUpView(new PopUpPageBinding
                {
                    AutoClose = false,
                    ButtonsType = PopUpButtonsType.NoOrAcept,
                    Description = $"{Translations.localizacion_segundo_desc}\r\n{Translations.background_location_use}",
                    Tittle = Translations.localizacion_segundo,
                    PopUpType = PopUpType.Warn,
                    YesTask = new Task( () => {
                        new SharedActionsService().OnlyAskPermissions();
                        return;
                    }),
                    NoTask = new Task(() => {
                        new SharedActionsService().AskPermissions(false);
                        return;
                    })
                }));
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Exception, "Error in ShowPermissionsPopUp", ex);
            }
        }

        /// <summary>
        /// Lets the caller supply what happens on No. With no task given, an empty task is used, so
        /// the No button always has one.
        /// </summary>
        public void ShowOverlayPermissionPopUp(Task noTask = null)
        {
            try
            {
                CustomNavigation.ShowPopUp(new PopUpView(new PopUpPageBinding
                {
                    AutoClose = false,
                    ButtonsType = PopUpButtonsType.NoOrAcept,
                    Description = Translations.permiso_reinicio_desc,
                    Tittle = Translations.permiso_reinicio,
                    PopUpType = PopUpType.RestartPermissions,
                    YesTask = new Task(() => {
                        new SharedActionsService().AskOverlayPermissions();
                        return;
                    }),
                    NoTask = noTask == null ? new Task( () => { return; }) : noTask
                }));
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Exception, "Error in ShowPermissionsPopUp", ex);
            }
        }

        /// <summary>
        /// Gets a device id from the server by serial number and language, then stores it locally.
        /// It is async void, so nothing is returned and errors only reach the log.
        /// </summary>
        public async void ChangeDeviceId()
        {
            try
            {
                var apiRes = await new MobileApi.WS.MobileApi(DbPath).GetDeviceId(new BaseRequestModel
                {
                    DeviceID = new CommonRepository(DbPath).GetSerialNumber(),
                    Language = CommonRepository.GetLenguaje()
                });

                // A failed or missing response changes nothing and writes no log entry.
                if (apiRes != null && apiRes.Success)
                {
                    // The server uses -1 to mean it has no id to give; that case is only logged
                    // and the stored id stays the same.
                    if (apiRes.DeviceId != -1)
                    {
                        // The local update runs on the main thread, and the info log is written
                        // only when DeviceRepository reports that it changed the id.
                        MainThread.BeginInvokeOnMainThread(() =>
                        {
                            if (new DeviceRepository(DbPath).ChangeDeviceId(apiRes.DeviceId))
                            {
                                new LogRepository(DbPath).SaveLog(_context, LogType.Info, $"Device Id was on bug and now has new value {apiRes.DeviceId}");
                            }
                        });
                    }
                    else
                    {
                        new LogRepository(DbPath).SaveLog(_context, LogType.Info, $"Device Id was on bug and returned from WS with -1");
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Exception, "Error in ChangeDeviceId", ex);
            }
        }

        /// <summary>
        /// Returns true only when the upload response says Success. A null response, a failure or
        /// an exception all give false, and an exception is also logged.
        /// </summary>
        public async Task<bool> SendLog()
        {
            bool succes = false;
            try
            {
				// The device info and system version line is added to the log table first, so the
				// CSV exported on the next line includes it.
				new LogRepository(DbPath).InsertDeviceInfoLogLine(_context, new SharedActionsService().GetLogDeviceInfo(), new SharedActionsService().GetSystemVersion());
				FileWithName file = new FileWithName(new LogRepository(DbPath).GetCsvLogFile(), "log");
                // Despite its name, this is the CommonRepository; it is used only for the serial
                // number in the model below.
                var deviceId = new CommonRepository(DbPath);

                // The log is sent as an "Others" document with zero coordinates and empty origin
                // and comment, so no location is attached.
                DocumentFileModel docFile = new DocumentFileModel()
                {
                    FileName = "log",
                    Type = DevicePictureTypeEnum.Others,
                    Latitude = 0,
                    Longitude = 0,
                    AppVersion = CommonRepository.GetAppVersion(),
                    DeviceID = deviceId.GetSerialNumber(),
                    Origin = "",
                    Comment = ""
                };

                // The upload goes through the API's unauthorized send, so the log can be sent
                // without a logged-in session check in this method.
                var apiRes = await new MobileApi.WS.MobileApi(DbPath).UnautoricedSendLog(docFile, file);

                if (apiRes != null && apiRes.Success)
                {
                    succes = true;
                }
            }
            catch (Exception ex)
            {
                succes = false;
                new LogRepository(DbPath).SaveLog(_context, LogType.Exception, "Error in SendLog", ex);
            }

            return succes;
        }

        /// <summary>
        /// Shows the country-change notes only when the repository reports such a notification and
        /// its description is not empty. The pop-up closes by itself or with its Ok button.
        /// </summary>
        public void CheckCountryChangeNotificationsAndShow()
        {
            try
            {
                if (new FenveToRepository(DbPath).HasCountryChangeNotification())
                {
                    string notes = new FenveToRepository(DbPath).GetCountryChangeTaskNotificationDescription();
                    if (!string.IsNullOrEmpty(notes))
                    {
                        CustomNavigation.ShowPopUp(new PopUpView(new PopUpPageBinding
                        {
                            AutoClose = true,
                            ButtonsType = PopUpButtonsType.Ok,
                            Description = notes,
                            Tittle = Translations.CountryChange,
                            PopUpType = PopUpType.Infor
                        }));

                    }
                }
            }
            catch(Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Exception, "Error in CheckCountryChangeNotificationsAndShow", ex);
            }
        }

        /// <summary>
        /// Asks for confirmation and, on Yes, marks the driver document as read and accepted on the
        /// server. isAndroid decides whether to navigate afterwards, and isClandestine decides
        /// which documents page to open.
        /// </summary>
        public void ConfirmAndReadDocument(int driverDocumnetId, bool isAndroid = false, bool isClandestine = false)
        {
            try
            {
                // The title and description are empty and no NoTask is set, so No just closes the
                // pop-up. The catch below covers only showing it, not the Yes work.
                CustomNavigation.ShowPopUp(new PopUpView(new PopUpPageBinding
                {
                    AutoClose = false,
                    ButtonsType = PopUpButtonsType.YesNo,
                    Description = "",
                    Tittle = "",
                    PopUpType = PopUpType.Warn,
                    YesTask = new Task(async () => {
                        var commonRepo = new CommonRepository(DbPath);

                        // FileReaded is always true here; the request sends the device serial
                        // number and the current language.
                        var input = new SetDocummentReaddedModel
                        {
                            DeviceID = commonRepo.GetSerialNumber(),
                            DriverDocumentId = driverDocumnetId,
                            FileReaded = true,
                            Language = CommonRepository.GetLenguaje(),
                        };

                        var apiRes = await new MobileApi.WS.MobileApi(DbPath).SetFileReadedAndAccepted(input);

                        if (apiRes != null && apiRes.Success)
                        {
                            new NotificationService().ShowToast(Translations.marked_as_readed, ToastDuration.Short, ToastType.Toast);

                            // Subscribers are told about success before any navigation starts.
                            if (ComonUtilsHandler != null)
                            {
                                ComonUtilsHandler(this, true);
                            }

                            // Only when isAndroid is set does it go back to the home page and open
                            // the clandestine documents page or the driver documents page.
                            // Otherwise the current page stays.
                            if (isAndroid)
                            {
                                if (isClandestine)
                                {
                                    CustomNavigation.HomeAndNavigate(new ClandestinosDocumentsPage());
                                }
                                else
                                {
                                    CustomNavigation.HomeAndNavigate(new DriverOrVehicleDocumentsPage(DocumentsPageType.Driver));
                                }
                            }
                        }
                        else
                        {
                            new NotificationService().ShowToast(Translations.error_marking_as_readed, ToastDuration.Short, ToastType.Toast);
                            ComonUtilsHandler?.Invoke(this, false);
                        }
                    })
                }));
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Exception, "Error in LogOutWithModal", ex);
            }
        }

        /// <summary>
        /// Logout in two steps. The first pop-up confirms logout; its Yes opens a second pop-up
        /// about the company change, and that answer is passed on to the server.
        /// </summary>
        public void LogOutPortugalWithModal()
        {
            try
            {
                CustomNavigation.ShowPopUp(new PopUpView(new PopUpPageBinding
                {
                    AutoClose = false,
                    ButtonsType = PopUpButtonsType.NoOrAcept,
                    Description = Translations.another_client_desc,
                    Tittle = Translations.seguro_cerrar_sesion,
                    PopUpType = PopUpType.Warn,
                    YesTask = new Task(async () => {

                        // Both answers in this second pop-up log out. Yes calls
                        // LiberateDeviceAndUser(true) and No calls LiberateDeviceAndUser(false);
                        // on success, each opens an empty login page.
                        CustomNavigation.ShowPopUp(new PopUpView(new PopUpPageBinding
                        {
                            AutoClose = false,
                            ButtonsType = PopUpButtonsType.NoOrAcept,
                            Description = Translations.company_change_desc,
                            Tittle = string.Empty,
                            PopUpType = PopUpType.Warn,
                            YesTask = new Task(async () => {
                                try
                                {
                                    var loged = new LogedAccountRepository(DbPath).GetLoggedAccount();
                                    var isTeamDriver = new LogedAccountRepository(DbPath).IsDriverInTeam();
                                    var apiRes = await new MobileApi.WS.MobileApi(DbPath).LiberateDeviceAndUser(true);

                                    if (apiRes != null && apiRes.Success)
                                    {
                                        LogedAccountRepository.NotifyLogedOut();
                                        new CommonRepository(DbPath).DeleteAllTablesData();
                                        new SharedActionsService().DeleteTcDocumentsFolder();
                                        new TrackingService().LocationEnabledChanged(false);
                                        // Only the Yes branch clears the five location and battery
                                        // notifications; the No branch below skips that step.
                                        DeleteNotifications();

                                        CustomNavigation.SetMainNoLogedPage(new LoginPage(null));
                                    }
                                    else
                                    {
                                        // Unlike LogOutWithModal, a failed reply here shows a
                                        // toast and writes no log entry.
                                        new NotificationService().ShowToast(apiRes == null ? Translations.no_internet_connection : Translations.error_message, ToastDuration.Short, ToastType.Toast);
                                    }

                                    return;
                                }
                                catch (Exception ex)
                                {
                                    new LogRepository(DbPath).SaveLog(_context, LogType.Exception, "Error in LogOutPortugalWithModal", ex);
                                }
                            }),
                            NoTask = new Task(async () => {
                                try
                                {
                                    var loged = new LogedAccountRepository(DbPath).GetLoggedAccount();
                                    var isTeamDriver = new LogedAccountRepository(DbPath).IsDriverInTeam();
                                    var apiRes = await new MobileApi.WS.MobileApi(DbPath).LiberateDeviceAndUser(false);

                                    if (apiRes != null && apiRes.Success)
                                    {
                                        LogedAccountRepository.NotifyLogedOut();
                                        new CommonRepository(DbPath).DeleteAllTablesData();
                                        new SharedActionsService().DeleteTcDocumentsFolder();
                                        new TrackingService().LocationEnabledChanged(false);
                                        CustomNavigation.SetMainNoLogedPage(new LoginPage(null));
                                    }
                                    else
                                    {
                                        new NotificationService().ShowToast(apiRes == null ? Translations.no_internet_connection : Translations.error_message, ToastDuration.Short, ToastType.Toast);
                                    }

                                    return;
                                }
                                catch (Exception ex)
                                {
                                    new LogRepository(DbPath).SaveLog(_context, LogType.Exception, "Error in LogOutPortugalWithModal", ex);
                                }
                            })
                        }));

                        // Returns right after the second pop-up is shown; the logout itself runs
                        // from that pop-up's buttons.
                        return;
                    })
                }));
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Exception, "Error in LogOutWithModal", ex);
            }
        }

        /// <summary>
        /// Removes the five notifications for fake, mock and fake-date locations and for battery
        /// optimization. It is called during logout so they do not remain after local data is
        /// cleared.
        /// </summary>
        private void DeleteNotifications()
        {
            new NotificationService().DeleteNotification(NotificationIds.Fake1LocationsDetectedNotification);
            new NotificationService().DeleteNotification(NotificationIds.Fake2LocationsDetectedNotification);
            new NotificationService().DeleteNotification(NotificationIds.MockLocationsDetectedNotification);
            new NotificationService().DeleteNotification(NotificationIds.FakeDateLocationsDetectedNotification);
            new NotificationService().DeleteNotification(NotificationIds.BatteryOptimizationNotification);
        }
    }
}
