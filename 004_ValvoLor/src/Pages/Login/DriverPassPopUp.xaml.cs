/*
 * Shows a popup that asks for a driver's password and reports the outcome through the
 * CorrectPassWord event. On confirm, the typed text is checked against the model's password, and
 * the event is raised with a result that carries the driver on a match and one without it
 * otherwise. Cancel raises the result without the driver. Errors in either handler are logged to
 * the local database path resolved in the constructor.
 */
using MobileApi.Comun;
using MobileApi.Comun.BindingModels;
using MobileApi.Comun.Models;
using MobileApi.SqLite.Repository;
using MobileApi.WS.Models.DeviceConfiguration;
using Rg.Plugins.Popup.Pages;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValvoLor.Pages.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DriverPassPopUp : PopupPage
    {
        private string DbPath;
        private DriverModel _driver;
        private static LogContext _context => LogContext.DriverPassPopUp;
        public EventHandler<DriverPassResult> CorrectPassWord;

        public DriverPassPopUp(DriverModel model )
        {
            // Tapping outside does not dismiss the popup, so an answer must come through the
            // buttons.
            this.CloseWhenBackgroundIsClicked = false;
            // Resolved once so both handlers log to the same database.
            DbPath = new Services.DBPathService().GetDBPath();
            InitializeComponent();
            this.frmColor.Background= ColorUtils.EnabledBackground();

            _driver = model;
            BindingContext = new DriverPassPopUpBinding(_driver);

        }
        protected override void OnAppearing()
        {
            txtPass.Focus();
            base.OnAppearing();
        }
        private void btnYes_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Ordinal, case-sensitive comparison; an entry with no text only matches a null
                // password.
                if(txtPass.Text==_driver.Password)
                {
                    CorrectPassWord?.Invoke(this, new DriverPassResult(_driver) );
                    // Returning here stops the result without the driver from also being raised
                    // after a match.
                    return;
                }
                CorrectPassWord?.Invoke(this, new DriverPassResult());
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in btnYes_Tapped", ex);
            }

        }

        private void btnNo_Tapped(object sender, EventArgs e)
        {
            try
            {
                CorrectPassWord?.Invoke(this, new DriverPassResult());
            }
            catch (Exception ex)
            {
                new LogRepository(DbPath).SaveLog(_context, LogType.Error, "Error in btnNo_Tapped", ex);
            }
        }
    }
}
