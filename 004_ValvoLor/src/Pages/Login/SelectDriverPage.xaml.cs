/*
 * Login step that lets the user pick a driver for the logged-in account, then sends the chosen
 * driver, vehicle and trailer to the server and stores the returned configuration locally. Each
 * time the page appears, GetDrivers loads the drivers from the web service and adds the account's
 * assigned driver. It fills a picker whose first entry is always the unknown-driver option, and
 * may send the user back when no valid selection is possible. Picker index i above zero maps to
 * _driverList[i - 1], an offset shared by the selection handler and the next button. The next
 * button goes through a card popup, a password popup or straight to UpdateDriver, which saves via
 * SaveConfiguration and then opens the main menu.
 */
using MobileApi.Comun;
using MobileApi.Comun.BindingModels;
using MobileApi.Comun.Models;
using MobileApi.SqLite.Repository;
using MobileApi.SqLite.Tables;
using MobileApi.Traducciones;
using MobileApi.WS;
using MobileApi.WS.Models.DeviceConfiguration;
using MobileApi.WS.Models.DeviceConfiguration.UserConfiguration;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ValvoLor.Helpers;
using ValvoLor.Pages.Home;
using ValvoLor.Services;
using ValvoLor.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValvoLor.Pages.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectDriverPage : NorleliaView
    {
        /// <summary>
        /// Drivers sorted by name that back the picker from index 1 onward; GetDrivers rebuilds
        /// this list on every appearance.
        /// </summary>
        private List<DriverModel> _driverList;
        public const LogContext _context = LogContext.Pages;
        /// <summary>
        /// Builds a new DBPathService on every access, so each repository call resolves the
        /// database path again.
        /// </summary>
        private static string DbPath => new DBPathService().GetDBPath();
        private LoginStepsModel _loginSteps;
        /// <summary>
        /// Driver stored locally when the page was built. UpdateDriver compares it with the new
        /// choice to decide whether to delete the documents folder and whether to show the
        /// driver-slot popup.
        /// </summary>
        private SelectedDriverModel actualDriver;

        public SelectDriverPage(LoginStepsModel loginSteps)
        {
            InitializeComponent();
            BindingContext = new SelectDriverBinding();
            // The loading layout stays visible until GetDrivers reaches its finally block.
            loadingLayout.IsVisible = true;
            loadedLayout.IsVisible = false;
            _loginSteps = loginSteps;
            // Read once here and not refreshed in OnAppearing, so it reflects the driver stored
            // when the page was created.
            actualDriver = new LogedAccountRepository(DbPath).GetDriver();
            frmColor.Background = ColorUtils.EnabledBackground();
        }
        public override void OnAppearing()
        {

            AppHelper.ValidateTokken(_context);
            loadingLayout.IsVisible = true;
            loadedLayout.IsVisible = false;

            // GetDrivers is async void, so base.OnAppearing runs before the driver list arrives.
            GetDrivers();
            base.OnAppearing();
        }
        /// <summary>
        /// Being async void, the method catches every exception itself, because a fault could not
        /// reach a caller.
        /// </summary>
        private async void GetDrivers()
        {
            try
            {
                _driverList = new List<DriverModel>();
                // Clearing the source first keeps stale names from showing while the request is
                // pending.
                SelectDriverCombo.ItemsSource = null;
                // Index 0 is the unknown-driver entry, which stays selected when no assigned
                // driver is found.
                var comboIndex = 0;

                // Without a stored account the list stays empty, and the picker holds only the
                // unknown entry.
                var account = new LogedAccountRepository(DbPath).GetLoggedAccount();
                if (account != null)
                {
                    var getDriversModel = new GetDriversModel()
                    {
                        UserId = account.UserId,
                        Numcli = account.Numcli,
                    };
                    var driversListResult = await new MobileApi.WS.MobileApi(DbPath).GetDrivers(getDriversModel);

                    if (driversListResult != null && driversListResult.Drivers != null)
                        _driverList.AddRange(driversListResult.Drivers.OrderBy(x => x.Name));
                    // An ID of -1 or an unknown flag means the account has no real assigned
                    // driver.
                    if (account.AsignedDriver.ID != -1 && !account.AsignedDriver.IsUnknown)
                    {
                        // The assigned driver is added if the server list lacks it, so it can
                        // still be preselected. The list is then sorted again to keep the picker
                        // alphabetical.
                        if (!_driverList.Any(x => x.ID == account.AsignedDriver.ID))
                        {
                            _driverList.Add(account.AsignedDriver);
                            _driverList = _driverList.OrderBy(x => x.Name).ToList();
                        }
                        // The +1 skips the unknown entry. For example, with drivers [Ana(5),
                        // Luis(9)] and assigned ID 9, IndexOf gives 1, so comboIndex is 2 and the
                        // picker shows Luis.
                        comboIndex = _driverList.Select(x => x.ID).ToList().IndexOf(account.AsignedDriver.ID) + 1;
                    }
                    else if (_loginSteps.SelectedVehicleIsUnknown)
                    {
                        // With no assigned driver and an unknown vehicle, the picker sits on the
                        // unknown driver, a pairing the selection handler also refuses.
                        btnNext.IsVisible = false;
                    }
                }

                var pickerContent = new List<string>() { Translations.unknown_driver };
                pickerContent.AddRange(_driverList.Select(x => x.Name));
                SelectDriverCombo.ItemsSource = pickerContent;
                // The handler is detached while SelectedIndex is set in code, so the programmatic
                // change does not run the visibility logic before this method finishes.
                SelectDriverCombo.SelectedIndexChanged -= SelectDriverCombo_SelectedIndexChanged;
                SelectDriverCombo.SelectedIndex = comboIndex;
                SelectDriverCombo.SelectedIndexChanged += SelectDriverCombo_SelectedIndexChanged;
                // A fresh DriverModel stands for the unknown entry when comboIndex is 0.
                var selectedDriver = new DriverModel();
                if (comboIndex > 0)
                {
                    selectedDriver = _driverList[comboIndex - 1];
                }
                // The card-login area is shown only for a known driver that needs card
                // verification.
                cardLoginGrid.IsVisible = !selectedDriver.IsUnknown && selectedDriver.HasCardVerification;

                if (_loginSteps.DriverSelectionLocked)
                {
                    SelectDriverCombo.IsEnabled = false;
                }
                else
                {
                    SelectDriverCombo.IsEnabled = true;
                }

                // With no vehicles in this login, a driver is the only possible selection.
                if (_loginSteps.VehiclesListCount == 0)
                {
                    // Because && binds tighter than ||, this means an empty list, or a locked
                    // picker stuck on the unknown entry. In either case the account is cleared and
                    // the login page is shown.
                    if (_driverList.Count == 0 || _loginSteps.DriverSelectionLocked && comboIndex == 0)
                    {
                        new LogedAccountRepository(DbPath).ClearLoggedAccount();
                        CustomNavigation.SetMainNoLogedPage(new LoginPage());
                        new NotificationService().ShowToast(Translations.seleccion_minima);
                        return;
                    }
                }

                // With an unknown vehicle, the same impossible case returns to vehicle selection
                // instead, and the stored account is kept.
                if (_loginSteps.SelectedVehicleIsUnknown)
                {
                    if (_driverList.Count == 0 || _loginSteps.DriverSelectionLocked && comboIndex == 0)
                    {
                        CustomNavigation.SetMainNoLogedPage(new SelectVehiclePage());
                        new NotificationService().ShowToast(Translations.seleccion_minima);
                        return;
                    }
                }
                if (!_loginSteps.SelectedVehicleIsUnknown)
                {
                    // Undoes the hiding done above whenever the vehicle is known.
                    btnNext.IsVisible = true;
                }
            }
            catch (Exception ex)
            {
                // On failure the picker falls back to the unknown entry alone, and the next button
                // is shown so the user is not stuck.
                var pickerContent = new List<string>() { Translations.unknown_driver };
                SelectDriverCombo.ItemsSource = pickerContent;
                SelectDriverCombo.SelectedIndexChanged -= SelectDriverCombo_SelectedIndexChanged;
                SelectDriverCombo.SelectedIndex = 0;
                SelectDriverCombo.SelectedIndexChanged += SelectDriverCombo_SelectedIndexChanged;
                btnNext.IsVisible = true;
                new LogRepository(DbPath).SaveLog(_context, LogType.Warning, "Error in GetDrivers", ex);
            }
            finally
            {
                // Runs on the early returns as well, so the loading layout never stays up.
                loadingLayout.IsVisible = false;
                loadedLayout.IsVisible = true;
            }
        }
        void SelectDriverCombo_SelectedIndexChanged(object sender, EventArgs e)
        {

            // An unknown vehicle paired with an unknown driver is not allowed, so the next button
            // is hidden.
            if (_loginSteps.SelectedVehicleIsUnknown && SelectDriverCombo.SelectedIndex == 0)
            {
                btnNext.IsVisible = false;
                return;
            }
            btnNext.IsVisible = true;
            var selectedDriver = new DriverModel();
            if (SelectDriverCombo.SelectedIndex > 0)
            {
                // Same index-minus-one mapping as GetDrivers.
                selectedDriver = _driverList[SelectDriverCombo.SelectedIndex - 1];
            }
            cardLoginGrid.IsVisible = !selectedDriver.IsUnknown && selectedDriver.HasCardVerification;
        }
        void btnRight_Clicked(object sender, EventArgs e)
        {
            try
            {

                var selectedDriver = new DriverModel();
                // Checks run in order, so card verification takes priority over a password for a
                // driver that has both.
                if (SelectDriverCombo.SelectedIndex != 0)
                {
                    selectedDriver = _driverList[SelectDriverCombo.SelectedIndex - 1];
                }
                if (!selectedDriver.IsUnknown && selectedDriver.HasCardVerification)
                {
                    // The page height is passed to the card popup, and its result arrives in
                    // DriverCardLoginResult.
                    var popUp = new DriverLoginCardPopUp(selectedDriver, Height);
                    popUp.ResultHandler += DriverCardLoginResult;
                    CustomNavigation.ShowPopUp(popUp);
                }
                else if (!selectedDriver.IsUnknown && selectedDriver.HasPassword)
                {
                    // The card path leaves IsCardDetachedEnabled untouched; the password and
                    // direct paths set it to false.
                    AppHelper.IsCardDetachedEnabled = false;
                    var popUp = new DriverPassPopUp(selectedDriver);
                    popUp.CorrectPassWord+= DriverPassWordResult;
                    CustomNavigation.ShowPopUp(popUp);

                }
                else if ((selectedDriver.IsUnknown && !_loginSteps.SelectedVehicleIsUnknown) || !selectedDriver.IsUnknown)
                {
                    AppHelper.IsCardDetachedEnabled = false;
                    UpdateDriver(selectedDriver);
                }
                else
                {
                    new NotificationService().ShowToast(Translations.seleccion_minima);
                }

            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Warning, "Error in btnSelect_Clicked", ex);
            }

        }
        void DriverPassWordResult(object sender, DriverPassResult driverPassResult)
        {
            try
            {
                // The popup is closed before the result is handled in both outcomes.
                CustomNavigation.PopPopUp();
                if (driverPassResult != null && driverPassResult.Result)
                {
                    UpdateDriver(driverPassResult.Driver);
                }
                else 
                {
                    // Because the handler is attached, resetting to index 0 fires
                    // SelectedIndexChanged, which recomputes the button and card area.
                    SelectDriverCombo.SelectedIndex = 0;
                    new NotificationService().ShowToast(Translations.invalid_pass);
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Warning, "Error in DriverPassWordResult", ex);
            }

        }
        void DriverCardLoginResult(object sender, DriverCardResult driverCardResult)
        {
            try
            {
                CustomNavigation.PopPopUp();
                if (driverCardResult != null && driverCardResult.Result)
                {
                    UpdateDriver(driverCardResult.Driver, driverCardResult);
                }
                else
                {
                    SelectDriverCombo.SelectedIndex = 0;
                    // A non-empty HolderName means a card was read but belongs to someone else.
                    // Otherwise the card was not detected at all.
                    var noMatchDriver = driverCardResult != null && !string.IsNullOrEmpty(driverCardResult.HolderName);
                    var message = noMatchDriver? Translations.conductor_no_coincide: Translations.tarjeta_no_detectada;
                    new NotificationService().ShowToast(message);
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Warning, "Error in DriverCardLoginResult", ex);
            }

        }
        /// <summary>
        /// async void: exceptions are logged here. The cardResult is forwarded to MainMenuPage only
        /// on the card path.
        /// </summary>
        async void UpdateDriver(DriverModel driverModel, DriverCardResult cardResult = null)
        {
            try
            {
                loadingLayout.IsVisible = true;
                loadedLayout.IsVisible = false;
                // Vehicle and team driver are read before SaveConfiguration stores the new device
                // configuration, so they hold the earlier values.
                var vehicle = new LogedAccountRepository(DbPath).GetVehicle();
                var teamDriver = new LogedAccountRepository(DbPath).GetTeamDriver();
                if (await SaveConfiguration(driverModel))
                {
                    // A change of driver, or no earlier driver, deletes the documents folder.
                    if (actualDriver == null || actualDriver.ID != driverModel.ID)
                    {
                        new SharedActionsService().DeleteTcDocumentsFolder();
                    }

                    new TrackingService().LocationEnabledChanged(true);
                    // The main menu becomes the root before any popup, so the popups appear over
                    // it.
                    CustomNavigation.SetMainLogedPage(new MainMenuPage(cardResult));

                    var account = new LogedAccountRepository(DbPath).GetLoggedAccount();
                    // The account is read again after saving so the popup reflects the newly
                    // stored slot. Solo or Driver slots get the first-driver text; any other slot
                    // gets the second-driver text.
                    PopUpView popUpView = new PopUpView(new PopUpPageBinding()
                    {
                        AutoClose = true,
                        ButtonsType = MobileApi.Comun.Enums.PopUpButtonsType.Ok,
                        Description = account.AsignedDriver.Slot == DrivingType.SoloDriving || account.AsignedDriver.Slot == DrivingType.Driver ?
                                      Translations.primer_conductor : Translations.segundo_conductor,
                        Tittle = string.Empty,
                        PopUpType = MobileApi.Comun.Enums.PopUpType.Infor,
                        DriverSlot = account.AsignedDriver.Slot,
                        AutoCloseSeconds = 2
                    });
                    
                    // When the earlier driver held the Driver slot and the stored vehicle differs
                    // from the one now selected, CommonUtils handles the slot popup with the team
                    // driver. The direct popup below is then skipped.
                    if (actualDriver != null && !actualDriver.IsUnknown && actualDriver.Slot == DrivingType.Driver && vehicle != null && !vehicle.IsUnknown && vehicle.ID != _loginSteps.SelectedVehicleId)
                    {
                        new CommonUtils().DriverSlotPopUpBeforeLogin(teamDriver,popUpView);
                        return;
                    }

                    // The slot popup appears only when both the driver and the vehicle are known.
                    if (!account.AsignedDriver.IsUnknown && !account.AsignedVehicle.IsUnknown)
                        CustomNavigation.ShowPopUp(popUpView);
                }
                else
                {
                    // If saving failed and a ChangeDriver task is pending, the user stays on this
                    // page; otherwise vehicle selection is shown again.
                    if (!new FenveToRepository(DbPath).HasPendingTask(MobileApi.Comun.Enums.FenveToType.ChangeDriver))
                        CustomNavigation.SetMainNoLogedPage(new SelectVehiclePage());
                }
            }
            catch (Exception ex)
            {

                new LogRepository(DbPath).SaveLog(_context, LogType.Warning, "Error in UpdateDriver", ex);
            }
            finally
            {
                loadingLayout.IsVisible = false;
                loadedLayout.IsVisible = true;
            }
        }
        /// <summary>
        /// Returns true only when a server call succeeds and the local repository reports that the
        /// configuration was saved.
        /// </summary>
        private async Task<bool> SaveConfiguration(DriverModel driverModel)
        {
            var ret = false;
            try
            {
                // The unknown driver is recorded as -1. This update to _loginSteps stays even if
                // the save later fails.
                _loginSteps.DriverSelected(driverModel.IsUnknown ? -1 : driverModel.ID);
                var commonRepo = new MobileApi.Comun.CommonRepository(DbPath);
                var saveUserConfigurationModel = new SaveUserConfigurationModel()
                {
                    DeviceID = commonRepo.GetSerialNumber(),
                    Numcli = commonRepo.GetNumcli(),
                    SelectedDriverID = _loginSteps.SelectedDriverId,
                    SelectedTrailerID = _loginSteps.SelectedTrailerId,
                    SelectedVehicleID = _loginSteps.SelectedVehicleId
                };

                var resultModel = await new MobileApi.WS.MobileApi(DbPath).SaveUserConfiguration(saveUserConfigurationModel);
                if (resultModel != null && resultModel.Success)
                {
                    ret = new LogedAccountRepository(DbPath).SaveConfiguration(resultModel.DeviceConfig);
                    // After success, pending driver-change tasks are removed. Tracking is
                    // re-enabled only if the deletion reports true.
                    if (new FenveToRepository(DbPath).DeleteTask(new MobileApi.Comun.Enums.FenveToType[] { MobileApi.Comun.Enums.FenveToType.ChangeDriver, MobileApi.Comun.Enums.FenveToType.ChangeVehicleAndDriver }))
                        new TrackingService().LocationEnabledChanged(true);
                }
                else
                {
                    // On a null or failed result, the overload without a model is tried, and its
                    // configuration is stored if it succeeds.
                    resultModel = await new MobileApi.WS.MobileApi(DbPath).SaveUserConfiguration();
                    if (resultModel != null && resultModel.Success)
                    {
                        ret = new LogedAccountRepository(DbPath).SaveConfiguration(resultModel.DeviceConfig);
                    }
                    else
                    {

                        // A null result shows the no-connection message, and an unsuccessful
                        // result shows the assignment error.
                        new NotificationService().ShowToast(resultModel == null ? Translations.no_internet_connection :  Translations.error_assigning_driver);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception yields false, which sends UpdateDriver down its failure branch.
                ret = false;
                new LogRepository(DbPath).SaveLog(_context, LogType.Warning, "Error in SaveConfiguration", ex);
            }
            return ret;
        }

        void btnLeft_Clicked(object sender, EventArgs e)
        {
            // The back button pops this page.
            CustomNavigation.PopPage();
        }
    }
}
