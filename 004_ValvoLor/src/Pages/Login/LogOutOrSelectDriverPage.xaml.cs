/*
 * Shows a page with log out, change user and change driver actions, and enables or disables them
 * from the device settings stored in the local SQLite database. The constructor sets the shared
 * database path and the binding. OnAppearing then validates the token and refreshes the buttons.
 * Each enable state is written both to the button and to its binding entry. Tap handlers route to
 * the log out helpers or to vehicle selection.
 */
using MobileApi.Comun;
using MobileApi.Comun.BindingModels;
using MobileApi.SqLite.Repository;
using MobileApi.Traducciones;
using System;
using ValvoLor.Helpers;
using ValvoLor.Services;
using ValvoLor.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValvoLor.Pages.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LogOutOrSelectDriverPage : NorleliaView
    {
        /// <summary>
        /// Static, so each constructor call overwrites it for all instances; every repository on
        /// this page reads it.
        /// </summary>
        private static string DbPath;
        private const LogContext _context = LogContext.LogInGoHome;

        LogOutOrSelectDriverPageBinding _binding;
        public LogOutOrSelectDriverPage()
        {
            DbPath = new DBPathService().GetDBPath();
     
            InitializeComponent();

            _binding = new LogOutOrSelectDriverPageBinding();

            BindingContext = _binding;
        }

        public override void OnAppearing()
        {
            // Token validation runs before the settings read, so the buttons are refreshed only
            // after the token check.
            AppHelper.ValidateTokken(_context);
            CheckIfLogOutCanBeEnabled();
            base.OnAppearing();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            
            // Guards size allocations that arrive before the constructor assigns _binding.
            if(_binding != null)
            {
                _binding.MenuOrientation = CustomNavigation.Orientation;
            }
        }

        private async void CheckIfLogOutCanBeEnabled()
        {
            try
            {
                // The loading layout hides the buttons while settings load; the finally block
                // always swaps back, even when the read throws.
                this.loadingLayout.IsVisible = true;
                this.loadedLayout.IsVisible = false;

                CommonRepository commonBBDD = new CommonRepository(DbPath);

                MobileApi.SqLite.Tables.DeviceSettings deviceSettings = new DeviceSettingsRepository(DbPath).GetDeviceSettings();

                // LogOutEnabled controls log out and change user together.
                if (!deviceSettings.LogOutEnabled)
                {
                    btnLogOut.IsEnabled = false;
                    _binding.LogOut.Enabled = false;
                    btnChangeUser.IsEnabled = false;
                    _binding.ChangeUser.Enabled = false;
                }
                else
                {
                    btnLogOut.IsEnabled = true;
                    _binding.LogOut.Enabled = true;
                    btnChangeUser.IsEnabled = true;
                    _binding.ChangeUser.Enabled = true;
                }

                // Change driver is disabled only when both locks are set; for example, a locked
                // driver with an unlocked vehicle keeps it enabled.
                if (deviceSettings.LockDriverSelection && deviceSettings.LockVehicleSelection)
                {
                    btnChangeDriver.IsEnabled = false;
                    _binding.ChangeDriver.Enabled = false;
                }
                else
                {
                    btnChangeDriver.IsEnabled = true;
                    _binding.ChangeDriver.Enabled = true;
                }
            }
            catch (Exception ex)
            {
                // On failure the error is logged and the buttons keep whatever state they had
                // before.
                new LogRepository(DbPath).SaveLog(LogContext.LogInGoHome, LogType.Error, "Error in CheckIfLogOutCanBeEnabled", ex);
            }
            finally
            {
                this.loadingLayout.IsVisible = false;
                this.loadedLayout.IsVisible = true;
            }
        }

        private void btnChangeUser_Tapped(object sender, EventArgs e)
        {
            // Change user and the non-Portugal log out both call LogOutWithModal, differing only
            // in the flag passed.
            new CommonUtils().LogOutWithModal(true);
        }

        private void btnLogOut_Tapped(object sender, EventArgs e)
        {
            try
            {
                var loggedAccount = new LogedAccountRepository(DbPath).GetLoggedAccount();
                // ToLower makes the match case-insensitive, so "PT" also takes the Portugal flow.
                // A missing account falls through to the general flow.
                if(loggedAccount != null && loggedAccount.ClientCountry.ToLower() == "pt")
                {
                    new CommonUtils().LogOutPortugalWithModal();
                }
                else
                {
                    new CommonUtils().LogOutWithModal(false);
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(LogContext.LogInGoHome, LogType.Error, "Error in btnLogOut_Tapped", ex);
            }
        }

        private void btnChangeDriver_Tapped(object sender, EventArgs e)
        {
            var deviceSettingsRepository = new DeviceSettingsRepository(DbPath);

            // Settings are read again at tap time rather than trusting the button state. When both
            // selections are locked, a short toast is shown and navigation is skipped.
            if(deviceSettingsRepository.ChangeDriverEnabled() == false && deviceSettingsRepository.ChangeVehicleEnabled() == false)
            {
                new NotificationService().ShowToast(Translations.driver_vehicle_selection_locked, ToastDuration.Short, ToastType.Toast);
                return;
            }
            CustomNavigation.SetMainNoLogedPage(new SelectVehiclePage());
        }
    }
}
