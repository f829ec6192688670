/*
 * Shows a popup where the user enters a new device alias. Tapping save swaps the form for a
 * loading view and checks the text. It then sends the alias, the device serial number and the
 * language to the web API. Only when the server reports success is the alias stored locally and
 * NameChangedHandler raised. After the save attempt a toast reports the outcome and the popup
 * closes, and errors are written to the local log at DbPath.
 */
using MobileApi.Comun;
using MobileApi.Comun.BindingModels;
using MobileApi.Comun.Enums;
using MobileApi.Comun.Models;
using MobileApi.SqLite.Repository;
using MobileApi.Traducciones;
using Rg.Plugins.Popup.Pages;
using System;
using ValvoLor.Helpers;
using ValvoLor.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static MobileApi.Comun.Models.ColorUtils;

namespace ValvoLor.Pages.Config
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangeAliasPopUp : PopupPage
    {
        /// <summary>
        /// Resolved once in the constructor and reused by every repository and API call in this
        /// page.
        /// </summary>
        private string DbPath;

        const LogContext _context = LogContext.ChangeAliasPopUp;

        /// <summary>
        /// Public field that callers subscribe to; it receives the new alias only after both the
        /// server and local saves succeed.
        /// </summary>
        public EventHandler<string> NameChangedHandler;

        public ChangeAliasPopUp()
        {
            DbPath = new DBPathService().GetDBPath();
            InitializeComponent();

            frmColor.Background = ColorUtils.EnabledBackground();
            BindingContext = new EditNameBinding();

            loadingLayout.IsVisible = false;
            loadedLayout.IsVisible = true;
        }

        private void btnSave_Tapped(object sender, EventArgs e)
        {
            try
            {

                loadedLayout.IsVisible = false;
                // Copying the form's current size makes the loading view fill the same space as
                // the form it replaces.
                loadingLayout.HeightRequest = loadedLayout.Height;
                loadingLayout.WidthRequest = loadedLayout.Width;
                loadingLayout.ForceLayout();
                loadingLayout.IsVisible = true;

                var newAlias = txtName.Text;
                // Rejects null, empty and whitespace-only text, so "  " trims to "" and takes the
                // else branch; a valid alias is sent untrimmed.
                if (newAlias != null && newAlias != string.Empty && newAlias.Trim() != "")
                {
                    // The call is async void and is not awaited, so this handler returns at once;
                    // SaveDeviceAlias catches and logs its own errors.
                    SaveDeviceAlias(newAlias);
                }
                else
                {
                    // Restores the form so the user can correct the alias and retry without the
                    // popup closing.
                    loadingLayout.IsVisible = false;
                    loadedLayout.IsVisible = true;


                    NotificationService notificationService = new NotificationService();
                    notificationService.ShowToast(MobileApi.Traducciones.Translations.saving_alias_error, ToastDuration.Short, ToastType.Toast);

                }
            }
            catch (Exception ex)
            {
                var logRepository = new LogRepository(DbPath);
                logRepository.SaveLog(LogContext.ChangeAliasPopUp, LogType.Error, "Error in btnSave_Tapped", ex);

                loadingLayout.IsVisible = false;
                loadedLayout.IsVisible = true;

            }
        }

        private async void SaveDeviceAlias(string newAlias)
        {
            // Stays false when the API result is null or not successful, which selects the error
            // toast below.
            var succes = false;

            try
            {
                var cRepository = new CommonRepository(DbPath);

                var saveDeviceAliasModel = new MobileApi.WS.Models.DeviceConfiguration.SaveDeviceAliasModel()
                {
                    DeviceAlias = newAlias,
                    DeviceID = cRepository.GetSerialNumber(),
                    Language = CommonRepository.GetLenguaje()
                };

                var result = await new MobileApi.WS.MobileApi(DbPath).SaveDeviceAlias(saveDeviceAliasModel);
                // The alias is saved to the local device table only after the server confirms it.
                if (result != null && result.Success)
                {
                    var deviceRepository = new DeviceRepository(DbPath);
                    deviceRepository.SaveDeviceAlias(newAlias);
                    succes = true;

                    NotifyChangeName(newAlias);
                }
            }
            catch (Exception ex)
            { 
                var logRepository = new LogRepository(DbPath);
                logRepository.SaveLog(LogContext.ChangeAliasPopUp, LogType.Error, "Error in SaveDeviceAlias", ex);
                succes = false;
            }

            NotificationService notificationService = new NotificationService();
            notificationService.ShowToast(succes ? Translations.alias_saved_successfully : Translations.saving_alias_error, ToastDuration.Short, ToastType.Toast);

            // Runs on both the success and failure paths, so the popup always closes once a save
            // has been attempted.
            CustomNavigation.PopPopUp();
        }

        private void NotifyChangeName(string newName)
        {
            try
            {
                if (NameChangedHandler != null)
                {
                    NameChangedHandler.Invoke(this, newName);                    
                }
            }
            catch (Exception ex)
            {                
                // The handler's exception is logged here and not rethrown, so the success toast
                // still shows and the popup still closes.
                var logRepository = new LogRepository(DbPath);
                logRepository.SaveLog(LogContext.ChangeAliasPopUp, LogType.Error, "Error in ChangeName", ex);
            }

        }

    }
}
