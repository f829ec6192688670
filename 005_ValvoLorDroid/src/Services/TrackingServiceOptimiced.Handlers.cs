using System;
using System.Threading.Tasks;
using MobileApi.Comun;
using MobileApi.Comun.Enums;
using MobileApi.SqLite.Repository;
using MobileApi.Traducciones;
using MobileApi.WS.Models;
using ValvoLor.Pages.Home;
using ValvoLor.Services;

namespace ValvoLor.Droid.Services
{
    public partial class TrackingServiceOptimiced
    {
        #region Handlers

        public async Task HandlerNotified(LocationHandlerModel model)
        {
            try
            {
                switch (model.HandlerEnum)
                {
                    case LocationHandlerEnum.LocationRecived:
                        var location = (Android.Locations.Location)model.HandlerObject;
                        if (ValvoLor.Services.TrackingService.LiveSpeedHandler != null && new DeviceSettingsRepository(DbPath).GetGpsFrecuency() == Convert.ToInt32(TrackingFrecuency.Live))
                        {
                            ValvoLor.Services.TrackingService.LiveSpeedHandler.Invoke(this, new LiveSpeedModel(location.Speed));
                        }
                        var converted = LocationConstructor(location);
                        if (converted != null && (_LastLocation == null || LocationUtils.FilterLocations(converted)))
                        {
                            SetLastLocation(location);
                            await SendLocation(converted);
                        }
                        break;
                    case LocationHandlerEnum.FakeLooperSendLocation:
                    case LocationHandlerEnum.GotLocationFromSms:
                        await SendLocation((CustomLocation)model.HandlerObject);
                        break;
                    case LocationHandlerEnum.StartWithFakeLocation:
                        await SendLocation((CustomLocation)model.HandlerObject);
                        RestartListeners();
                        break;
                    case LocationHandlerEnum.ActualizarPaisConfiguracionInicial:
                        _LastCountry = null;
                        if (_LastLocation != null)
                        {
                            CheckCountryChanged(_LastLocation);
                        }
                        RestartListeners();
                        break;
                    case LocationHandlerEnum.LocationEnabledChanged:
                        if ((bool)model.HandlerObject)
                        {
                            if (_ServiceStarted != ServiceState.Started)
                            {
                                StartService();
                            }
                        }
                        else
                        {
                            StopService();
                        }
                        break;
                    case LocationHandlerEnum.ProviderEnabled:
                    case LocationHandlerEnum.ProviderDisabled:
                        if (MainMenuPage.pageBinding?.Tracking != null)
                        {
                            MainMenuPage.pageBinding.Tracking.Visible = !IsLocationEnabled();
                        }
                        break;
                    case LocationHandlerEnum.CountryChanged:
                        var address = (CustomAddress)model.HandlerObject;
                        _LastCountryForNotification = address;
                        var description = $"{Translations.CountryChangeDesc} ({address.Country})";
                        new FenveToRepository(DbPath).SaveCountryChangeTask(description);
                        new NotificationService().SendNotification(new NotificationModel(NotificationIds.CountryChangedNotification, Translations.CountryChange, description));
                        break;
                    default:
                        var logRepository = new LogRepository(DbPath);
                        logRepository.SaveLog(LogContext.TrackingService, LogType.Warning, $"HandlerNotified: {model.HandlerEnum} not handled");
                        break;
                }
            }
            catch (Exception ex)
            {
                var logRepository = new LogRepository(DbPath);
                logRepository.SaveLog(LogContext.TrackingService, LogType.Error, $"Error in HandlerNotified ({model?.HandlerEnum})", ex);
            }
        }

        public async Task SendLocation(CustomLocation location)
        {
            try
            {
                var device = new LocationsRepository(DbPath).GetLocationInfo();
                if (device != null)
                {
                    var optimicedLocation = LocationModel(location, device);
                    var response = await new MobileApi.WS.MobileApi(DbPath).SaveLocation(optimicedLocation);
                    if (response != null && response.Success)
                    {
                        new ValvoLor.Services.TrackingService().SendOfflineLocations();
                    }
                    else
                    {
                        SaveOfflineLocation(optimicedLocation);
                    }
                }
                else
                {
                    var logRepository = new LogRepository(DbPath);
                    logRepository.SaveLog(LogContext.TrackingService, LogType.Warning, "SendLocation: no logged account, location not sent");
                }
            }
            catch (Exception ex)
            {
                var logRepository = new LogRepository(DbPath);
                logRepository.SaveLog(LogContext.TrackingService, LogType.Error, "Error in SendLocation", ex);
            }
        }

        private void RestartListeners()
        {
            var logRepository = new LogRepository(DbPath);
            logRepository.SaveLog(LogContext.TrackingService, LogType.Log, "Restarting listeners");
            StopListeners();
            StartService();
        }
        #endregion
    }
}
