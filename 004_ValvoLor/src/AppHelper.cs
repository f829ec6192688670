/*
 * Routes app-wide events and notification taps to the right screen or background action.
 * AppHelperHandler switches on a handler type: it refreshes the UI through CustomNavigation,
 * re-applies tracking settings, or ends the session and returns to the login page.
 * NotificationTapped picks the page to open for a tapped notification. Both catch every exception
 * and write it to the local log through LogRepository instead of throwing. Repositories are
 * created fresh from DbPath on each use, so shared state lives in the database plus a few static
 * properties.
 */
using MobileApi.Comun;
using MobileApi.Comun.Enums;
using MobileApi.Comun.Models;
using MobileApi.SqLite;
using MobileApi.SqLite.Repository;
using MobileApi.Traducciones;
using MobileApi.WS.Models.DeviceConfiguration;
using ValvoLor.Helpers;
using ValvoLor.Pages.Chat;
using ValvoLor.Pages.Home;
using ValvoLor.Pages.Login;
using ValvoLor.Pages.TachoApp;
using ValvoLor.Services;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ValvoLor
{
    #region AppHelper

    public static class AppHelper
    {
        private const LogContext _context = LogContext.AppHelper;

        /// <summary>
        /// A new DBPathService is created on every read, so each repository built below asks for
        /// the path again; nothing is cached.
        /// </summary>
        public static string DbPath { get { return new DBPathService().GetDBPath(); } }

        private static LogContext? _LastContext { get; set; }
        /// <summary>
        /// Falls back to TachoApp until a value is assigned; ValidateTokken is the setter shown
        /// here.
        /// </summary>
        public static LogContext LastContext
        {
            get
            {
                if (_LastContext.HasValue)
                    return _LastContext.Value;
                else
                    return LogContext.TachoApp;
            }
            set { _LastContext = value; }
        }

        public static bool AppOpened { get; set; }

        /// <summary>
        /// True when the popup stack has at least one entry. Any exception while reading the stack
        /// counts as no popup, so CustomNavigation.ShowPopUp and PopPopUp then skip their pop.
        /// </summary>
        public static bool IsShowingPopUp
        {
            get
            {
                bool ret = false;
                try
                {
                    ret = PopupNavigation.Instance.PopupStack != null && PopupNavigation.Instance.PopupStack.Count > 0;
                }
                catch (Exception ex)
                {
                    ret = false;
                }
                return ret;
            }
        }

        /// <summary>
        /// Reads CloseWhenBackgroundIsClicked from the topmost popup, which is the last entry of
        /// the stack. It gives false when no popup is shown or reading fails.
        /// </summary>
        public static bool ShowedPopUpIsCloseable
        {
            get
            {
                bool ret = false;
                try
                {
                    if (PopupNavigation.Instance.PopupStack != null && PopupNavigation.Instance.PopupStack.Count > 0)
                        ret = PopupNavigation.Instance.PopupStack[PopupNavigation.Instance.PopupStack.Count - 1].CloseWhenBackgroundIsClicked;
                }
                catch (Exception ex)
                {
                    ret = false;
                }
                return ret;
            }
        }

        /// <summary>
        /// Cleared when the driver card is disconnected.
        /// </summary>
        public static bool IsCardDetachedEnabled { get; set; } = false;

        /// <summary>
        /// Handler types not listed fall to default and do nothing. A null model throws at the
        /// switch and is logged without a type suffix.
        /// </summary>
        public static void AppHelperHandler(AppHelperHandlerModel model)
        {
            try
            {
                switch (model.HandlerType)
                {
                    case AppHelperHandlerEnum.StateChanged:
                        CustomNavigation.StateChanged();
                        break;
                    case AppHelperHandlerEnum.DriverInfoChanged:
                    // Only refreshes the shown driver data, unlike DriverSlotChanged below, which
                    // stops tracking and forces vehicle selection again.
                    case AppHelperHandlerEnum.DriverSlotChangedOnlyNotify:
                        CustomNavigation.DriverChanged();
                        break;
                    case AppHelperHandlerEnum.TokenInvalidated:
                        TokenLosed();
                        break;
                    case AppHelperHandlerEnum.GpsSettingsChanged:
                        new TrackingService().SettingsChanged();
                        // After the new settings are applied, any live-speed listener is told. The
                        // first flag is true only when the stored GPS frequency is exactly 10; for
                        // example, a stored 5 gives false.
                        if(TrackingService.LiveSpeedHandler != null)
                        {
                            LiveSpeedModel backmodel = new LiveSpeedModel(new DeviceSettingsRepository(DbPath).GetGpsFrecuency() == 10, true);
                            TrackingService.LiveSpeedHandler(new object(), backmodel);
                        }
                        break;
                    case AppHelperHandlerEnum.GpsEnabledChanged:
                        // HandlerObject must be a boxed bool here; anything else makes the cast
                        // throw, and the catch logs it.
                        bool isLocationEnabled = (bool)model.HandlerObject;
                        new TrackingService().LocationEnabledChanged(isLocationEnabled);

                        break;
                    case AppHelperHandlerEnum.DriverSlotChanged:
                        // Order matters: tracking stops and the task is queued before the vehicle
                        // selection page replaces the current root.
                        new LogRepository(DbPath).SaveLog(LogContext.AppHelper, LogType.Info, "Slot changed");
                        new TrackingService().LocationEnabledChanged(false);
                        new FenveToRepository(DbPath).SaveTask(FenveToType.ChangeVehicleAndDriver);
                        CustomNavigation.SetMainNoLogedPage(new SelectVehiclePage());
                        break;
                    case AppHelperHandlerEnum.DriverCardDisconnected:
                        new LogRepository(DbPath).SaveLog(LogContext.AppHelper, LogType.Info, "Driver card disconnected");
                        IsCardDetachedEnabled = false;
                        // The account and the team flag are read before DeleteAllTablesData wipes
                        // the tables; moving these reads later would leave the login page with
                        // nothing to prefill.
                        var acc = new LogedAccountRepository(DbPath).GetLoggedAccount();
                        bool asignedTeamDriver = new LogedAccountRepository(DbPath).IsDriverInTeam();
                        LogedAccountRepository.NotifyLogedOut();
                        new CommonRepository(DbPath).DeleteAllTablesData(false);
                        new SharedActionsService().DeleteTcDocumentsFolder();

                        new TrackingService().LocationEnabledChanged(false);

                        new NotificationService().ShowToast(Translations.tarjeta_desconectada, ToastDuration.Short, ToastType.Toast);

                        // With a stored account the login page is prefilled with its client, user
                        // and password; without one it opens empty and with no team driver.
                        CustomNavigation.SetMainNoLogedPage(acc != null ? new LoginPage(acc.Client, acc.User, acc.Password, acc.AsignedTeamDriver, asignedTeamDriver) : new LoginPage((TeamDriverModel)null, false));
                        break;
                    case AppHelperHandlerEnum.MainMenuButtonsChanged:
                        // Skipped when the main menu has no live binding, so nothing happens if
                        // the menu was never built.
                        if (MainMenuPage.pageBinding != null)
                            MainMenuPage.pageBinding.SetSettings(new TrackingService().IsLocationEnabled(), new DeviceSettingsRepository(DbPath).GetDeviceSettings(), (DriverModel)new LogedAccountRepository(DbPath).GetDriver());
                        break;
                    case AppHelperHandlerEnum.ShowNotificationOnMaster:
                        // HandlerObject must be a string, and the root page must implement
                        // INorleliaPage; otherwise the cast throws and the error is logged.
                        string msg = (string)model.HandlerObject;
                        var mp = Application.Current.MainPage;
                        ((INorleliaPage)mp).ShowToastOnMaster(msg, ToastDuration.Long);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                string logDetail = "Error in AppHelperHandler";
                // Guards the log text so a null model does not throw again inside the catch.
                if (model != null)
                    logDetail += string.Format(" ({0})", model.HandlerType.ToString());

                new LogRepository(DbPath).SaveLog(LogContext.AppHelper, LogType.Error, logDetail, ex);
            }
        }

        /// <summary>
        /// For report and chat notifications, a logged-in device gets the target page opened on top
        /// of a fresh main menu; otherwise the loading page is shown. Every other id goes to the
        /// loading page.
        /// </summary>
        public static void NotificationTapped(NotificationIds notificationId)
        {
            try
            {
                switch (notificationId)
                {
                    case NotificationIds.ReportS3FailNotification:

                        if (new LogedAccountRepository(DbPath).DeviceIsLoged())
                        {
                            CustomNavigation.HomeAndNavigate(new SelectLenguajeMenuPage());
                        }
                        else
                        {
                            CustomNavigation.SetLoadingPage();
                        }

                        break;
                    case NotificationIds.ReportS3SuccesNotification:

                        if (new LogedAccountRepository(DbPath).DeviceIsLoged())
                        {
                            CustomNavigation.HomeAndNavigate(new DriverOrVehicleDocumentsPage(DocumentsPageType.Driver));
                        }
                        else
                        {
                            CustomNavigation.SetLoadingPage();
                        }
                        break;
                    case NotificationIds.ChatNotification:
                        if (new LogedAccountRepository(DbPath).DeviceIsLoged())
                        {
                            CustomNavigation.HomeAndNavigate(new ChatV2Page());
                        }
                        else
                        {
                            CustomNavigation.SetLoadingPage();
                        }
                        break;
                    case NotificationIds.AppRestartedNotification:
                        CustomNavigation.SetLoadingPage();

                        // SetLoadingPage only queues the page change, so this restart location is
                        // sent without waiting for the loading page to appear.
                        new TrackingService().SendRestartLocation();
                        break;

                    case NotificationIds.TrackingServiceNotification:
                        CustomNavigation.SetLoadingPage();
                        break;

                    default:
                        CustomNavigation.SetLoadingPage();
                        break;
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.AppHelper, LogType.Error, "Error in NotificationTapped", ex);
            }
        }

        /// <summary>
        /// Acts only when the stored token is invalid; a valid token leaves the session untouched.
        /// </summary>
        public static void TokenLosed()
        {
            try
            {
                if (!new CommonRepository(DbPath).IsValidToken())
                {
                    LogedAccountRepository.NotifyLogedOut();
                    // The team-driver data is read before DeleteAllTablesData below, so the login
                    // page can still be built from it.
                    bool asignedTeamDriver = new LogedAccountRepository(DbPath).IsDriverInTeam();
                    var teamDriver = new LogedAccountRepository(DbPath).GetTeamDriver();
                    new TrackingService().LocationEnabledChanged(false);
                    new CommonRepository(DbPath).DeleteAllTablesData(false);

                    CustomNavigation.SetMainNoLogedPage(new LoginPage(teamDriver, asignedTeamDriver));
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.AppHelper, LogType.Error, "Error in TokenLosed", ex);
            }
        }
        /// <summary>
        /// Unlike TokenLosed, an invalid token here only sends the app to the loading page and
        /// keeps stored data. The context is recorded first, whatever the token state.
        /// </summary>
        public static void ValidateTokken(LogContext context)
        {
            LastContext = context;

            if (!new CommonRepository(DbPath).IsValidToken())
                CustomNavigation.SetLoadingPage();
        }

        public static void SetAppOpened(bool opened)
        {
            AppOpened = opened;
        }
    }

    #endregion AppHelper
}
