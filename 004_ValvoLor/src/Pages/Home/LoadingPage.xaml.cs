/*
 * Decides where the app goes on startup and routes there. When the page appears it may first
 * prompt for overlay permission. It then starts two independent background threads: one walks
 * every LocalResources member through an image cache, and one runs the login decision. The login
 * decision reads local repositories through the shared DbPath and may renew the token through the
 * web service. It ends on the main menu, on a driver or vehicle selection page, or, after wiping
 * local data, on the login page, which is also where any exception in that path ends up.
 */
using MobileApi.Comun;
using MobileApi.Comun.Enums;
using MobileApi.Comun.Models;
using MobileApi.SqLite.Repository;
using MobileApi.WS;
using MobileApi.WS.Models.DeviceConfiguration;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ValvoLor.Helpers;
using ValvoLor.Readers.Card;
using ValvoLor.Services;
using ValvoLor.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValvoLor.Pages.Home
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoadingPage : ContentPage, INorleliaPage
    {
        public double MainHeight => this.Height;
        public double MainWidth => this.Width;
        public double ButtomMenuHeight => 0;

        /// <summary>
        /// Equal width and height give NotAllocated, as happens before layout when both are still
        /// -1; otherwise the larger side picks Horizontal or Vertical.
        /// </summary>
        public ScreenOrientation Orientation
        {
            get
            {
                if (MainHeight == MainWidth)
                {
                    return ScreenOrientation.NotAllocated;
                }
                if (MainWidth > MainHeight)
                {
                    return ScreenOrientation.Horizontal;
                }
                return ScreenOrientation.Vertical;
            }
        }

        /// <summary>
        /// Static and overwritten by every new LoadingPage; every repository created in this class
        /// reads it, so the constructor must run before the background work starts.
        /// </summary>
        static string DbPath;
        private const LogContext _context = LogContext.FromIgniteToLogin;
        private bool ShowPermissions;

        /// <summary>
        /// showPermissions only decides whether OnAppearing checks and requests the overlay
        /// permission.
        /// </summary>
        public LoadingPage(bool showPermissions = false)
        {
            InitializeComponent();
            DbPath = new DBPathService().GetDBPath();
            ShowPermissions = showPermissions;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (ShowPermissions)
            {
                var service = new SharedActionsService();
                if (!service.HasOverlayPermissions())
                {
                    var commonUtils = new CommonUtils();
                    commonUtils.ShowOverlayPermissionPopUp();
                }
            }
            // The two threads run with no ordering between them, so StartApplication never waits
            // for the SVG pass. Each appearance starts both again, which reruns the whole login
            // decision.
            new System.Threading.Thread(new System.Threading.ThreadStart(() =>
            {
                LoadAllCachedSvgs();
            })).Start();
            new System.Threading.Thread(new System.Threading.ThreadStart(() =>
            {
                StartApplication();
            })).Start();
        }


        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Stops the customLoading element once this page leaves the screen.
            customLoading.Cancel();
        }

        /// <summary>
        /// Being async void, nothing outside can observe failures, so errors are caught and logged
        /// here. Each enum member becomes an embedded resource path such as
        /// ValvoLor.Resources.&lt;member name&gt;.svg and is assigned in turn as the Source of one
        /// shared CachedImage.
        /// </summary>
        private async void LoadAllCachedSvgs()
        {
            try
            {
                await Task.Run(() =>
                {
                    var cachedImage = new FFImageLoading.Forms.CachedImage();
                    List<LocalResources> enumList = Enum.GetValues(typeof(LocalResources)).Cast<LocalResources>().ToList();
                    foreach (LocalResources resources in enumList)
                    {
                        var svgImageSource = FFImageLoading.Svg.Forms.SvgImageSource.FromResource($"ValvoLor.Resources.{resources.ToString()}.svg");
                        cachedImage.Source = svgImageSource;
                    }
                });
            }
            catch (Exception ex)
            {
                var logRepo = new LogRepository(DbPath);
                logRepo.SaveLog(LogContext.FromIgniteToLogin, LogType.Error, "Error in LoadAllCachedSvgs", ex);
            }
        }

        private async void StartApplication()
        {
            try
            {
                await Task.Run(async () =>
                {
                    // The Android migration check runs only while the device is not yet logged in.
                    if (!new LogedAccountRepository(DbPath).DeviceIsLoged())
                    {
                        new SharedActionsService().CheckAndroidMigration();
                    }

                    // The login state is read again rather than reused, so any change made by the
                    // migration call is seen before deciding on a device id change.
                    if (new LogedAccountRepository(DbPath).DeviceIsLoged()
                    && new DeviceRepository(DbPath).HasToChangeId())
                    {
                        new CommonUtils().ChangeDeviceId();
                    }

                    new SharedActionsService().QuitRestartNotification();
                    new SharedActionsService().DisableXiaomiBatterySaving();

                    // RenewToken is attempted only when CanTryLogin allows it; otherwise
                    // resRenewToken stays false.
                    bool resRenewToken = new LogedAccountRepository(DbPath).CanTryLogin();
                    if (resRenewToken)
                    {
                        var ws = new MobileApi.WS.MobileApi(DbPath);
                        resRenewToken = await ws.RenewToken();
                    }
                    // A failed or skipped renewal still continues for a device that is already
                    // logged in; only when both checks are false is local data wiped.
                    if (resRenewToken || new LogedAccountRepository(DbPath).DeviceIsLoged())
                    {
                        var pendingTasks = new FenveToRepository(DbPath).GetPendingTasks();
                        // CheckSendLogTask is async void and not awaited, so sending the log runs
                        // alongside the routing below.
                        if(pendingTasks.Any(x => x == FenveToType.SendLog))
                        {
                            CheckSendLogTask();
                        }

                        // With no ChangeDriver or ChangeVehicleAndDriver task pending, the stored
                        // driver is logged in normally.
                        if (pendingTasks.Where(x => new FenveToType[] { FenveToType.ChangeDriver, FenveToType.ChangeVehicleAndDriver }.Contains(x)).Count() == 0)
                        {
                            var driver = new LogedAccountRepository(DbPath).GetDriver();
                            // Without card verification the main menu opens with a null card
                            // result.
                            if (driver.HasCardVerification == false)
                            {
                                CorrectLogin();
                            }
                            else
                            {
                                // The card is read and checked against the stored driver. A valid
                                // card passes its file and holder name into the main menu; an
                                // invalid one is handed to AppHelper with CardNotValid, and no
                                // navigation happens here.
                                CardReaderService cardService = new CardReaderService();
                                cardService.StartService();
                                CardLoginModel readerResult = await cardService.GetCardLoginInfo();

                                bool cardIsValid = cardService.IsLoginValid(readerResult, driver);

                                if (cardIsValid)
                                {
                                    var resultModel = new DriverCardResult(true, driver, readerResult.ReadedFile, readerResult.HolderName);
                                    CorrectLogin(resultModel);
                                }
                                else
                                {
                                    AppHelper.AppHelperHandler(new AppHelperHandlerModel(AppHelperHandlerEnum.CardNotValid));
                                }
                            }
                        }
                        else
                        {
                            // One navigation is issued per matching task, in list order. Other
                            // task types, such as SendLog, are ignored in this loop.
                            foreach (var task in pendingTasks)
                            {
                                switch (task)
                                {
                                    case FenveToType.ChangeVehicleAndDriver:
                                        FailLoginSelectVehicle();
                                        break;
                                    case FenveToType.ChangeDriver:
                                        FailLoginSelectDriver();
                                        break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // The false argument is passed unchanged to DeleteAllTablesData. Location
                        // tracking is switched off before the login page is shown, mirroring
                        // CorrectLogin, which switches it on.
                        var repo = new CommonRepository(DbPath);
                        repo.DeleteAllTablesData(false);
                        new TrackingService().LocationEnabledChanged(false);
                        CustomNavigation.SetMainNoLogedPage(new Login.LoginPage(null, false));
                    }
                });
            }
            catch(Exception ex)
            {
                // Any failure in the decision is logged and then takes the same wipe-and-login
                // route as an unauthenticated device.
                var logRepo = new LogRepository(DbPath);
                logRepo.SaveLog(LogContext.FromIgniteToLogin, LogType.Error, "Error in StartApplication", ex);
                
                var repo = new CommonRepository(DbPath);
                repo.DeleteAllTablesData(false);
                new TrackingService().LocationEnabledChanged(false);
                CustomNavigation.SetMainNoLogedPage(new Login.LoginPage(null, false));
            }
        }

        /// <summary>
        /// Tracking is enabled before the logged-in main menu is set; cardResult is null when the
        /// driver has no card verification.
        /// </summary>
        private void CorrectLogin(DriverCardResult cardResult = null)
        {
            new TrackingService().LocationEnabledChanged(true);
            NorleliaView main = new MainMenuPage(cardResult);
            CustomNavigation.SetMainLogedPage(main);
        }

        private void FailLoginSelectDriver()
        {
            // The flags are negated settings. For example, ChangeVehicleEnabled returning true
            // gives false as the first argument, and ChangeDriverEnabled returning false gives
            // true as the second.
            var loginSteps = new LoginStepsModel(
                !new DeviceSettingsRepository(DbPath).ChangeVehicleEnabled(),
                !new DeviceSettingsRepository(DbPath).ChangeDriverEnabled(),
                new LogedAccountRepository(DbPath).GetLoggedAccount());
            CustomNavigation.SetMainNoLogedPage(new Login.SelectDriverPage(loginSteps));
        }

        private void FailLoginSelectVehicle()
        {
            CustomNavigation.SetMainNoLogedPage(new Login.SelectVehiclePage());
        }

        /// <summary>
        /// These navigation members of INorleliaPage have no effect on this page.
        /// </summary>
        public void HomeAndNavigate(NorleliaView page)
        {

        }

        public void NavigateToMyPage(NorleliaView page)
        {

        }

        public void DeletePagesFromStack(int lastHowMuchPages)
        {

        }

        public void StateChanged()
        {

        }

        public void BackPressed()
        {

        }

        public void DriverDataChanged()
        {

        }

        public void SetTopMenuVisibility(bool visivility)
        {

        }

        public void SetBottomMenuVisibility(bool visivility)
        {
        }

        /// <summary>
        /// Toasts bypass any master page and go straight to NotificationService as a plain toast.
        /// </summary>
        public void ShowToastOnMaster(string text, ToastDuration duration)
        {
            new NotificationService().ShowToast(text, duration, ToastType.Toast);
        }

        /// <summary>
        /// Returns a new, empty NorleliaView on every call rather than any page actually shown.
        /// </summary>
        public NorleliaView GetActualPage()
        {
            return new NorleliaView();
        }

        /// <summary>
        /// Sends the log only when the stored execution date falls on today's date. For example, a
        /// date of today sends it, and a date of yesterday does nothing. The SendLog task is
        /// deleted only after a successful send, so a failed send or a different date leaves it
        /// pending for the next start.
        /// </summary>
        private async void CheckSendLogTask()
        {
            try
            {
                var executionTime = new FenveToRepository(DbPath).GetLogTaskExecutionDate();
                if (executionTime != null && executionTime.HasValue)
                {
                    if (executionTime.Value.Date == DateTime.Now.Date)
                    {
                        new LogRepository(DbPath).SaveLog(LogContext.FromIgniteToLogin, LogType.Info, "Log sent because the device yesterday sent positions with IdDevice = -1");
                        bool resSendLog = await new CommonUtils().SendLog();
                        if (resSendLog)
                        {
                            new FenveToRepository(DbPath).DeleteTask(FenveToType.SendLog);
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                var logRepo = new LogRepository(DbPath);
                logRepo.SaveLog(LogContext.FromIgniteToLogin, LogType.Error, "Error in CheckSendLogTask", ex);
            }
        }
    }
}
