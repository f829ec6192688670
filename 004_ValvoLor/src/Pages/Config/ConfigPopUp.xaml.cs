/*
 * A popup page offering two menu actions: changing user data and showing device information. The
 * constructor reads the database path and device type, fills translated labels, colours the grid,
 * and shows the change-user option based on device settings. OnSizeAllocated sets bottom padding
 * on notched phones when the orientation changes. Each tap handler closes the popup before
 * navigating from home, and logs any exception to the local database.
 */
using System;
using MobileApi.Comun;
using MobileApi.Comun.Enums;
using MobileApi.Comun.Models;
using MobileApi.SqLite.Repository;
using MobileApi.Traducciones;
using Rg.Plugins.Popup.Pages;
using ValvoLor.Helpers;
using ValvoLor.Pages.Login;
using ValvoLor.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValvoLor.Pages.Config
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfigPopUp : PopupPage
    {
        private string DbPath;
        private LogContext _context = LogContext.ConfigPopUp;
        private FullDeviceType _deviceType;
        private ScreenOrientation _orientation;

        public ConfigPopUp()
        {
            _deviceType = new SharedActionsService().GetFullDeviceType();
            // Starting from the default value lets the first OnSizeAllocated call apply padding
            // whenever the computed orientation differs from it.
            _orientation = default(ScreenOrientation);
            // DbPath is resolved once and reused by every repository created in the constructor
            // and both tap handlers.
            DbPath = new DBPathService().GetDBPath();
            InitializeComponent();
            BackgroundInputTransparent = false;
            lblChangeUser.Text = MobileApi.Traducciones.Translations.change_user_data;
            lblInfo.Text = Translations.info;
            grdPopUp.BackgroundColor = ColorUtils.NorleliaColor;
            // The option is shown if either changing the driver or changing the vehicle is
            // enabled.
            grdChangeUser.IsVisible = new DeviceSettingsRepository(DbPath).ChangeDriverEnabled() ||
                                      new DeviceSettingsRepository(DbPath).ChangeVehicleEnabled();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            // Orientation comes from CustomNavigation's main dimensions, not the width and height
            // passed in; equal sides count as vertical.
            var newOrientation = CustomNavigation.MainWidth > CustomNavigation.MainHeight
                ? ScreenOrientation.Horizontal
                : ScreenOrientation.Vertical;
            // Tablets keep their XAML padding, and padding is only reassigned when the orientation
            // actually flips.
            if (newOrientation != _orientation && !_deviceType.IsTablet)
            {
                _orientation = newOrientation;
                // Notched phones get a 35 bottom inset upright and 20 sideways; phones without a
                // notch keep their current padding.
                if (_orientation == ScreenOrientation.Vertical && _deviceType.HasNotch)
                {
                    grdPopUp.Padding = new Thickness(15, 15, 15, 35);
                }
                else if (_orientation == ScreenOrientation.Horizontal && _deviceType.HasNotch)
                {
                    grdPopUp.Padding = new Thickness(15, 15, 15, 20);
                }
            }

            base.OnSizeAllocated(width, height);
        }

        private void btnChangeUser_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Without a connection only a short toast is shown and the popup stays open.
                if (CommonRepository.HasInternet())
                {
                    CustomNavigation.PopPopUp();
                    CustomNavigation.HomeAndNavigate(new LogOutOrSelectDriverPage());
                }
                else
                {
                    new NotificationService().ShowToast(Translations.no_internet_connection,
                        ToastDuration.Short, ToastType.Toast);
                }
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in btnChangeUser_Tapped", ex);
            }
        }

        private void btnInfo_Tapped(object sender, EventArgs e)
        {
            try
            {
                CustomNavigation.PopPopUp();
                CustomNavigation.HomeAndNavigate(new ShowDeviceInfo());
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in btnInfo_Tapped", ex);
            }
        }
    }
}
