/*
 * Runs a login screen that collects client, user and password in one of two matching layouts,
 * vertical and horizontal, sends them with device details to the mobile API, and acts on the
 * server's verdict. OnSizeAllocated chooses the visible layout and copies the typed text across
 * when the orientation flips. A button tap reads the visible layout, builds a LoginModel from
 * stored or newly generated device info, and hands it to LoginThread. LoginThread awaits the API,
 * may store the device info, and passes the result to CheckIfIsValidLogin. That method saves the
 * account and navigates onward, or counts a failure, shows a toast and may wipe the database
 * tables.
 */
using System;
using Xamarin.Forms;
using ValvoLor.Services;
using ValvoLor.Helpers;
using Xamarin.Forms.Xaml;
using SQLite;
using MobileApi;
using MobileApi.WS;
using MobileApi.WS.Models;
using MobileApi.SqLite.Tables;
using MobileApi.SqLite.Repository;
using MobileApi.Comun.BindingModels;
using MobileApi.WS.Models.DeviceConfiguration;
using MobileApi.Comun;
using ValvoLor.Utils;
using MobileApi.WS.Models.DeviceConfiguration.ServerConfiguration;
using System.Linq;
using MobileApi.Comun.Enums;
using Xamarin.Essentials;
using Traducciones = MobileApi.Traducciones;

namespace ValvoLor.Pages.Login
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class LoginPage : NorleliaView
    {
        /// <summary>
        /// Static, so every instance shares the path last set by a constructor; each repository
        /// created in this page opens this database.
        /// </summary>
        static string DbPath;
        /// <summary>
        /// When true, a successful login whose driver and vehicle are both unknown returns early
        /// without saving the account, and the flag is cleared.
        /// </summary>
        bool mUserHasBeenChecked;
        /// <summary>
        /// Starts as NotAllocated, which matches neither layout, so both stay hidden until the
        /// first size allocation.
        /// </summary>
        ScreenOrientation _screenOrientation;
        /// <summary>
        /// Counts rejected login results in CheckIfIsValidLogin; it is reset by the constructors,
        /// by OnAppearing and after the tenth-failure wipe.
        /// </summary>
        int failCounter;
        public const LogContext _context = LogContext.LoginActivity;

        public LoginPage(TeamDriverModel teamDriver = null, bool notifyDriver = false)
        {
            DbPath = new DBPathService().GetDBPath();
            failCounter = 0;
            BindingContext = new LoginPageBinding(new SharedActionsService().GetFullDeviceType());
            InitializeComponent();

            // The entry form is shown and the loading indicator hidden; btnLog_Clicked and
            // LoginThread swap these two around each request.
            loadingLayout.IsVisible = false;

            _screenOrientation = ScreenOrientation.NotAllocated;

            // Both evaluate to false here because the orientation is still NotAllocated.
            verticalLayout.IsVisible = _screenOrientation == ScreenOrientation.Vertical;
            horizontalLayout.IsVisible = _screenOrientation == ScreenOrientation.Horizontal;

            // Shows the driver slot popup before any login is attempted.
            if (notifyDriver)
            {
                new CommonUtils().DriverSlotPopUpBeforeLogin(teamDriver, null);
            }
        }

        /// <summary>
        /// Prefills both layouts; the client is uppercased and made read-only in each, so only the
        /// user and password can be edited.
        /// </summary>
        public LoginPage(string clientCif, string user, string pass, TeamDriverModel teamDriver = null, bool notifyDriver = false)
        {
            DbPath = new DBPathService().GetDBPath();
            failCounter = 0;
            BindingContext = new LoginPageBinding(new SharedActionsService().GetFullDeviceType());
            InitializeComponent();

            loadingLayout.IsVisible = false;

            _screenOrientation = ScreenOrientation.NotAllocated;

            verticalLayout.IsVisible = _screenOrientation == ScreenOrientation.Vertical;
            horizontalLayout.IsVisible = _screenOrientation == ScreenOrientation.Horizontal;

            txtCliente.Text = clientCif.ToUpper();
            txtClienteHori.Text = clientCif.ToUpper();

            txtCliente.IsReadOnly = true;
            txtClienteHori.IsReadOnly = true;

            // Writes the same values into both layouts so either orientation starts with identical
            // input.
            txtpass.Text = pass;
            txtUser.Text = user;

            txtpassHori.Text = pass;
            txtUserHori.Text = user;

            if (notifyDriver)
            {
                new CommonUtils().DriverSlotPopUpBeforeLogin(teamDriver, null);
            }
        }

        public override void OnAppearing()
        {
            // Each time the page appears, the failure count starts again from zero.
            failCounter = 0;
            base.OnAppearing();
            new TrackingService().LocationEnabledChanged(false);
            // Asks for missing permissions before the user tries to log in.
            if (!new SharedActionsService().HasPermissions())
            {
                new CommonUtils().ShowPermissionsPopUp();
            }
            new NotificationService().DeleteAllNotifications();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // Uses CustomNavigation's main dimensions, not the width and height passed in; equal
            // sides count as vertical, and 800 by 600 gives Horizontal.
            ScreenOrientation newOrientation = CustomNavigation.MainWidth > CustomNavigation.MainHeight ? ScreenOrientation.Horizontal : ScreenOrientation.Vertical;

            if (_screenOrientation != newOrientation)
            {
                // On the first allocation the hidden layout holds nothing typed yet, so no text is
                // copied; after that, text follows the user into the new layout.
                if (_screenOrientation != ScreenOrientation.NotAllocated)
                {
                    ChangeDataFromOrientation(newOrientation);
                }

                _screenOrientation = newOrientation;

                verticalLayout.IsVisible = _screenOrientation == ScreenOrientation.Vertical;
                horizontalLayout.IsVisible = _screenOrientation == ScreenOrientation.Horizontal;
            }
        }

        /// <summary>
        /// Copies from the layout being left into the one about to be shown: a switch to Vertical
        /// takes the Hori entries, and a switch to Horizontal takes the vertical ones.
        /// </summary>
        void ChangeDataFromOrientation(ScreenOrientation newOrientation)
        {
            if (newOrientation == ScreenOrientation.Vertical)
            {
                txtCliente.Text = txtClienteHori.Text;
                txtpass.Text = txtpassHori.Text;
                txtUser.Text = txtUserHori.Text;
            }
            else
            {
                txtClienteHori.Text = txtCliente.Text;
                txtpassHori.Text = txtpass.Text;
                txtUserHori.Text = txtUser.Text;
            }
        }

        /// <summary>
        /// Unfocuses all six entries so the keyboard closes whichever layout is active; an error is
        /// logged rather than thrown, so the login keeps going.
        /// </summary>
        void HideKeyBoard()
        {
            try
            {
                txtCliente.Unfocus();
                txtpass.Unfocus();
                txtUser.Unfocus();
                txtClienteHori.Unfocus();
                txtpassHori.Unfocus();
                txtUserHori.Unfocus();
            }
            catch (Exception e)
            {
                new LogRepository(DbPath).SaveLog(LogContext.LoginActivity, LogType.Exception, "Error in HideKeyBoard", e);
            }
        }

        void btnLog_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Only the visible layout is read, and null text becomes an empty string before
                // trimming; any orientation other than Vertical reads the Hori entries.
                string user = _screenOrientation == ScreenOrientation.Vertical ? (txtUser.Text ?? string.Empty).Trim() : (txtUserHori.Text ?? string.Empty).Trim();
                string pass = _screenOrientation == ScreenOrientation.Vertical ? (txtpass.Text ?? string.Empty).Trim() : (txtpassHori.Text ?? string.Empty).Trim();
                string client = _screenOrientation == ScreenOrientation.Vertical ? (txtCliente.Text ?? string.Empty).Trim() : (txtClienteHori.Text ?? string.Empty).Trim();

                HideKeyBoard();

                // If no device info is stored, one is built from CommonRepository and the
                // platform, and saveData marks it to be saved once the server returns a serial
                // number.
                DeviceInformation deviceInfo = new DeviceRepository(DbPath).GetDeviceInfo();
                bool saveData = false;

                if (deviceInfo == null)
                {
                    saveData = true;
                    CommonRepository common = new CommonRepository(DbPath);
                    deviceInfo = new DeviceInformation
                    {
                        DeviceSN = common.GetSerialNumber(),
                        IdDevice = common.GetDeviceId(),
                        ManuFacturer = DeviceInfo.Manufacturer,
                        Model = CommonRepository.GetDeviceModel(),
                        DeviceAlias = common.GetDeviceAlias()
                    };
                }

                // DeviceID is filled from the device serial number, not from IdDevice.
                var loginModel = new LoginModel
                {
                    User = user,
                    Model = deviceInfo.Model,
                    Client = client,
                    Language = CommonRepository.GetLenguaje(),
                    DeviceID = deviceInfo.DeviceSN,
                    Manufacturer = deviceInfo.ManuFacturer,
                    Password = pass,
                    Platform = CommonRepository.GetDeviceType().ToString(),
                    SystemVersion = new SharedActionsService().GetSystemVersion(false),
                    AppVersion = CommonRepository.GetAppVersion()
                };

                // The form is hidden and the loading layout shown before the call; LoginThread
                // restores both when it finishes.
                loadedLayout.IsVisible = false;
                loadingLayout.IsVisible = true;

                // LoginThread is async void, so this method returns at its first await, and errors
                // after that point are handled inside LoginThread, not by the catch below.
                LoginThread(loginModel, saveData, deviceInfo, user, pass, client);
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.LoginActivity, LogType.Exception, "Error in btnLog_Clicked", ex);
            }
        }

        /// <summary>
        /// Awaits the API login and routes a successful result to CheckIfIsValidLogin; a null
        /// result is shown as no connection, and any other failure as a generic error with the
        /// server message logged.
        /// </summary>
        public async void LoginThread(LoginModel model, bool saveData, DeviceInformation deviceInfo, string user, string pass, string client)
        {
            try
            {
                var api = new MobileApi.WS.MobileApi(DbPath);
                var result = await api.Login(model);

                if (result != null && result.Success)
                {
                    // Runs only for newly built device info with a non-empty serial; for serial
                    // "12345", DeviceSN becomes "12345" and IdDevice becomes 12345, and alias and
                    // system version are stored too.
                    if (saveData && result.SerialNumber != "")
                    {
                        deviceInfo.DeviceSN = result.SerialNumber;
                        deviceInfo.IdDevice = int.Parse(result.SerialNumber);
                        deviceInfo.DeviceAlias = result.Alias;
                        deviceInfo.DeviceVersion = new SharedActionsService().GetSystemVersion(false);

                        new DeviceRepository(DbPath).SetDeviceInfo(deviceInfo);
                    }

                    CheckIfIsValidLogin(result, client, user, pass);
                }
                else
                {
                    new NotificationService().ShowToast(result == null ? Traducciones.Translations.no_internet_connection : Traducciones.Translations.error_message, ToastDuration.Short);

                    if (result != null)
                    {
                        new LogRepository(DbPath).SaveLog(LogContext.LoginActivity, LogType.Error, string.Format("No se puede hacer login: {0}", result.ErrorMessage));
                    }
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.LoginActivity, LogType.Exception, "Error in LoginThread", ex);
            }

            // Runs after success, failure or a caught exception, so the form always comes back
            // after a request.
            loadedLayout.IsVisible = true;
            loadingLayout.IsVisible = false;
        }

        /// <summary>
        /// Sorts the result into two independent steps: first accept or count a failure, then show
        /// and log the first matching reason or complete the login and navigate.
        /// </summary>
        void CheckIfIsValidLogin(MobileApi.WS.Models.LoginResultModel model, string client, string user, string pass)
        {
            // Login tasks are deleted first, whatever the outcome.
            new FenveToRepository(DbPath).DeleteLoginTasks();
            LogedAccountRepository accountRepo = new LogedAccountRepository(DbPath);

            // Accepted when Success holds and either AlreadyUsed is set or all five checks pass:
            // not blacklisted, valid, not used by another customer, has a contract, and has a
            // driver or vehicle in force.
            if (model.Success && (model.AlreadyUsed || (!model.IsOnBlackList && model.IsValid && !model.AlreadyUsedInAnotherCustommer && model.HasContract && model.HasAnyDriverOrVehicleInForce)))
            {
                new DeviceSettingsRepository(DbPath).SaveDeviceSettings(model.MainFeaturesSettings);

                // Chooses the Disposition state if it is offered, else the first available state,
                // else a default model; states [Driving, Disposition] give Disposition, [Driving]
                // gives Driving, and an empty list gives new SelectedStateModel().
                SelectedStateModel state = (model.MainFeaturesSettings.AvaliableStates.FirstOrDefault(x => x.State == (int)MobileApi.WS.Enums.State.Disposition) != null
                                    ? model.MainFeaturesSettings.AvaliableStates.Select(x => new SelectedStateModel((MobileApi.WS.Enums.State)x.State, x.ColorHex)).FirstOrDefault(x => x.State == MobileApi.WS.Enums.State.Disposition)
                                    : null)
                                    ??
                                    model.MainFeaturesSettings.AvaliableStates.Select(x => new SelectedStateModel((MobileApi.WS.Enums.State)x.State, x.ColorHex)).FirstOrDefault()
                                    ??
                                    new SelectedStateModel();
                new DeviceRepository(DbPath).SaveDeviceState(state);
                new LogRepository(AppHelper.DbPath).SaveLog(LogContext.Login, LogType.Login, string.Format("Device loged in numcli: {0}, user: {1}", model.Numcli, model.UserId));
            }
            else
            {
                // Failures 1 to 4 are only counted; each failure from 5 to 9 deletes all table
                // data without the exit popup; the 10th deletes with the exit popup and resets the
                // count to 0.
                failCounter++;

                if (failCounter >= 10)
                {
                    new LogRepository(DbPath).SaveLog(LogContext.LoginActivity, LogType.Error, "Max (10) fail login limit reached deleting all db");
                    new LogRepository(DbPath).SaveLog(LogContext.LoginActivity, LogType.Error, string.Format("Login counter failed (10 login attemps). Client: {0}, user: {1}", client, user));
                    new CommonRepository(DbPath).DeleteAllTablesData(showExitPopUp:true);
                    failCounter = 0;
                }
                else if (failCounter >= 5)
                {
                    new LogRepository(DbPath).SaveLog(LogContext.LoginActivity, LogType.Error, "Max (5) fail login limit reached deleting all db");
                    new LogRepository(DbPath).SaveLog(LogContext.LoginActivity, LogType.Error, string.Format("Login counter failed (5 login attemps). Client: {0}, user: {1}", client, user));
                    new CommonRepository(DbPath).DeleteAllTablesData(showExitPopUp:false);
                }
            }

            // Reasons are checked in a fixed order, and only the first match is shown: blacklist,
            // another customer, no contract, no driver or vehicle in force, invalid credentials.
            // Each clears the logged account.
            if (model.IsOnBlackList)
            {
                string debugMessage = "Login failed: Current user is on blacklist.";
                new NotificationService().ShowToast(Traducciones.Translations.device_on_blacklist, ToastDuration.Short);
                new LogRepository(DbPath).SaveLog(LogContext.LoginActivity, LogType.Error, debugMessage);
                accountRepo.ClearLoggedAccount();
            }
            else if (model.AlreadyUsedInAnotherCustommer)
            {
                string debugMessage = "Login failed: Current user is already used in another custommer.";
                new NotificationService().ShowToast(string.Format(Traducciones.Translations.device_already_in_use_f, model.SerialNumber, model.CompanyName), ToastDuration.Short);
                new LogRepository(DbPath).SaveLog(LogContext.LoginActivity, LogType.Error, debugMessage);
                accountRepo.ClearLoggedAccount();
            }
            else if (!model.HasContract)
            {
                string debugMessage = "Login failed: Current user dont have any active contracts.";
                new NotificationService().ShowToast(Traducciones.Translations.no_contract, ToastDuration.Short);
                new LogRepository(DbPath).SaveLog(LogContext.LoginActivity, LogType.Error, debugMessage);
                accountRepo.ClearLoggedAccount();
            }
            else if (!model.HasAnyDriverOrVehicleInForce)
            {
                string debugMessage = "Login failed: User dont have any drivers or vehicles in force.";
                new NotificationService().ShowToast(string.Format(Traducciones.Translations.no_driver_or_vehicles_in_force_f, model.CompanyName), ToastDuration.Short);
                new LogRepository(DbPath).SaveLog(LogContext.LoginActivity, LogType.Error, debugMessage);
                accountRepo.ClearLoggedAccount();
            }
            else if (!model.IsValid)
            {
                string debugMessage = "Login failed: User or password invalid.";
                new NotificationService().ShowToast(Traducciones.Translations.user_or_passs_invalid, ToastDuration.Short);
                new LogRepository(DbPath).SaveLog(LogContext.LoginActivity, LogType.Error, debugMessage);
                accountRepo.ClearLoggedAccount();
            }
            else if (model.AlreadyUsed)
            {
                // An already configured device has its saved files deleted before the account is
                // stored again.
                new SavedFilesRepository(DbPath).DeleteFiles();
                string debugMessage = "Login successful: the device is already configured.";
                new LogRepository(DbPath).SaveLog(LogContext.LoginActivity, LogType.Login, debugMessage);

                // With the flag set and both driver and vehicle unknown or with ID -1, the method
                // returns before saving the account or navigating, and clears the flag.
                if (mUserHasBeenChecked)
                {
                    if (model.DeviceConfig.Driver.IsUnknown || model.DeviceConfig.Driver.ID == -1)
                    {
                        if (model.DeviceConfig.Vehicle.IsUnknown || model.DeviceConfig.Vehicle.ID == -1)
                        {
                            mUserHasBeenChecked = false;
                            return;
                        }
                    }
                }

                // The account and configuration are saved before the navigation below so that
                // SelectVehiclePage finds them.
                accountRepo.SetLoggedAccount(model, client, user, pass);
                accountRepo.SaveConfiguration(model.DeviceConfig);

                // Replaces the main page with vehicle selection, leaving the login screen.
                CustomNavigation.SetMainNoLogedPage(new SelectVehiclePage());

                // An invalid device date shows a popup that does not close by itself and logs an
                // error, but the login still goes ahead.
                if (!model.IsValidDeviceDate)
                {
                    CustomNavigation.ShowPopUp(new PopUpView(new PopUpPageBinding { AutoClose = false, ButtonsType = PopUpButtonsType.Ok, Description = Traducciones.Translations.date_changed_desc, Tittle = string.Empty, PopUpType = PopUpType.Infor }));
                    new LogRepository(DbPath).SaveLog(LogContext.LoginActivity, LogType.Error, "Device date is not valid");
                }
            }
            else if (model.Success)
            {
                // Reached when Success holds but AlreadyUsed does not, so every earlier check has
                // passed; the steps match the branch above except that saved files are kept.
                string debugMessage = "Login successful.";
                new LogRepository(DbPath).SaveLog(LogContext.LoginActivity, LogType.Login, debugMessage);

                // Same early return as the AlreadyUsed branch when driver and vehicle are both
                // unknown or -1.
                if (mUserHasBeenChecked)
                {
                    if (model.DeviceConfig.Driver.IsUnknown || model.DeviceConfig.Driver.ID == -1)
                    {
                        if (model.DeviceConfig.Vehicle.IsUnknown || model.DeviceConfig.Vehicle.ID == -1)
                        {
                            mUserHasBeenChecked = false;
                            return;
                        }
                    }
                }

                accountRepo.SetLoggedAccount(model, client, user, pass);
                accountRepo.SaveConfiguration(model.DeviceConfig);

                CustomNavigation.SetMainNoLogedPage(new SelectVehiclePage());

                if (!model.IsValidDeviceDate)
                {
                    CustomNavigation.ShowPopUp(new PopUpView(new PopUpPageBinding { AutoClose = false, ButtonsType = PopUpButtonsType.Ok, Description = Traducciones.Translations.date_changed_desc, Tittle = string.Empty, PopUpType = PopUpType.Infor }));
                    new LogRepository(DbPath).SaveLog(LogContext.LoginActivity, LogType.Error, "Device date is not valid");
                }
            }
        }
    }
}
