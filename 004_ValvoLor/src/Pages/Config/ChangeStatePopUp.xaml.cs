/*
 * Lets the user pick a new device state from a list read from the local database, then reports
 * that state together with the last known location. Tapping an item swaps the list for a loading
 * layout of the same size and starts the report. If the server call fails, the location is queued
 * offline; if it succeeds, queued locations are sent. The state is then saved locally, the popup
 * closes and a notification shows the outcome. Exceptions are written to the local log rather than
 * rethrown.
 */
using MobileApi.Comun;
using MobileApi.Comun.BindingModels;
using MobileApi.Comun.Models;
using MobileApi.SqLite.Repository;
using System;
using ValvoLor.Helpers;
using ValvoLor.Services;
using MobileApi.WS;
using MobileApi.Traducciones;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ValvoLor.Pages.Config
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangeStatePopUp
    {
        private const LogContext _context = LogContext.ChangeStatePopUp;

        /// <summary>
        /// Resolved once in the constructor and shared by every repository this class creates.
        /// </summary>
        private string DbPath;

        public ChangeStatePopUp()
        {
            // Must be set before LoadStates runs, because the repositories open the database at
            // this path.
            DbPath = new DBPathService().GetDBPath();
            InitializeComponent();
            frmColor.Background = ColorUtils.EnabledBackground();
            // If loading fails, the exception is logged and the repeater stays empty, but the list
            // layout is still shown below.
            LoadStates();
            loadedLayout.IsVisible = true;
            loadingLayout.IsVisible = false;
        }

        private void LoadStates()
        {
            try
            {
                var states = new DeviceSettingsRepository(DbPath).GetAvailableStatesModel();

                statesRepeater.ItemsSource = states;
            }
            catch (Exception ex)
            {
                var logRepository = new LogRepository(DbPath);
                logRepository.SaveLog(LogContext.ChangeStatePopUp, LogType.Exception, "Error in LoadStates", ex);
            }
        }

        private void newState_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Only taps on a view bound to a SelectedStateModel go on; any other tap is
                // ignored without a message.
                var newState = (sender as Xamarin.Forms.View)?.BindingContext as SelectedStateModel;
                if (newState != null)
                {
                    loadedLayout.IsVisible = false;
                    // Copies the list's measured size so the loading layout fills the same space
                    // and the popup does not resize during the swap.
                    loadingLayout.HeightRequest = loadedLayout.Height;
                    loadingLayout.WidthRequest = loadedLayout.Width;
                    loadingLayout.ForceLayout();
                    loadingLayout.IsVisible = true;
                    // ChangingState is async void and is not awaited, so this handler returns at
                    // once; failures inside it are caught and logged there, not by this catch.
                    ChangingState(newState);
                }
            }
            catch (Exception ex)
            {
                var logRepository = new LogRepository(DbPath);
                logRepository.SaveLog(LogContext.ChangeStatePopUp, LogType.Exception, "Error in newState_Tapped", ex);
            }
        }

        private async void ChangingState(SelectedStateModel newState)
        {
            // Default message, kept if an exception is thrown before a branch assigns another one.
            string toast = Translations.saving_state_error;
            try
            {
                var location = new TrackingService().GetLastKnownLocation();
                // Without a last known location nothing is sent or saved, and the user gets the
                // location-unavailable message.
                if (location != null)
                {
                    var operationsData = new LocationsRepository(DbPath).GetLocationInfo();
                    if (operationsData != null)
                    {
                        var locModel = new MobileApi.WS.Models.OptimicedLocationModel
                        {
                            Accuracy = location.Precision,
                            Altitude = location.Altitud,
                            AppVersion = operationsData.AppVersion,
                            SpeedAccuracy = location.PrecisonVelocidad,
                            DistanceSinceLast = location.Distancia,
                            IdDevice = operationsData.IdDevice,
                            IdDriver = operationsData.IdDriver,
                            IdTrailer = operationsData.IdTrailer,
                            IdVehicle = operationsData.IdVehicle,
                            Latitude = location.Latitud,
                            LocationTimeUTC = DateTime.UtcNow,
                            Longitude = location.Longitud,
                            ProviderName = location.Provider.ToString(),
                            Speed = location.Velocidad,
                            State = newState.State,
                            DriverSlot = operationsData.DriverSlot
                        };

                        var response = await new MobileApi.WS.MobileApi(DbPath).SaveLocation(locModel);
                        // A null response and an unsuccessful one are both treated as failure, and
                        // the same model is stored for later upload.
                        if (response == null || !response.Success)
                        {
                            new LocationsRepository(DbPath).SaveOfflineLocation(locModel);
                        }
                        else
                        {
                            // A successful send means the server is reachable, so locations queued
                            // earlier are sent now.
                            new TrackingService().SendOfflineLocations();
                        }
                        // The state is saved locally whether or not the server call succeeded.
                        var save = new DeviceRepository(DbPath).SaveDeviceState(newState);
                        if (save)
                        {
                            toast = Translations.state_saved;
                            CustomMenuView.StateChangedOnModal();

                        }
                        else
                        {
                            toast = Translations.saving_state_error;
                        }
                    }
                    else
                    {
                        toast = Translations.saving_state_error;
                    }
                }
                else
                {
                    toast = Translations.last_location_not_avaliable;
                }
            }
            catch (Exception ex)
            {
                var logRepository = new LogRepository(DbPath);
                logRepository.SaveLog(LogContext.ChangeStatePopUp, LogType.Exception, "Error in ChangingState", ex);
            }
            // Runs after the try/catch, so on every path, including an exception, the popup closes
            // and the message is shown.
            CustomNavigation.PopPopUp();
            AppHelper.AppHelperHandler(new AppHelperHandlerModel(MobileApi.Comun.Enums.AppHelperHandlerEnum.ShowNotificationOnMaster, toast));
        }
    }
}
