/*
 * Implements `ITrackingService` for Android by handing calls to `TrackingServiceOptimiced`, either
 * through its static fields or its singleton, and by posting `LocationHandlerModel` messages to
 * its `NotifyHandler`. The only work done here is turning the last known location into city and
 * country text with the Android `Geocoder`.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ValvoLor.Services;

[assembly: Xamarin.Forms.Dependency(typeof(ValvoLor.Droid.Services.TrackingService))]
namespace ValvoLor.Droid.Services
{
    public class TrackingService : ITrackingService
    {
        /// <summary>
        /// Reads the static field directly, so no `TrackingServiceOptimiced` instance is created
        /// for this call.
        /// </summary>
        public CustomAddress GetCountryChangeForNotification()
        {
            return TrackingServiceOptimiced._LastCountryForNotification;
        }
        public CustomLocation GetLastKnownLocation()
        {
            return TrackingServiceOptimiced.GetInstance().GetLastKnownLocation();
        }
        /// <summary>
        /// Geocodes only GPS and GSM locations. Any other provider, a null location, no match or an
        /// exception gives an empty string. The lookup is blocked on with `Result`, so the calling
        /// thread waits for the `Geocoder`.
        /// </summary>
        public string GetLastKnownLocationAdress()
        {
            string ret = string.Empty;
            try
            {
                var location = GetLastKnownLocation();
                if(location != null)
                {
                    var addressProviders = new List<MobileApi.WS.Enums.OrigenLocation>
                    {
                        MobileApi.WS.Enums.OrigenLocation.GPS,
                        MobileApi.WS.Enums.OrigenLocation.GSM
                    };
                    if(addressProviders.Contains(location.Provider))
                    {
                        var geocoder = new Android.Locations.Geocoder(Android.App.Application.Context);
                        var addresses = Task.Run(async () =>
                        {
                            return (await geocoder.GetFromLocationAsync(location.Latitud, location.Longitud, 1));
                        }).Result;
                        if(addresses != null && addresses.Count > 0)
                        {
                            // Uses the first of at most one result. For locality Lyon in France
                            // the text is "Lyon", a CR-LF line break, then "(France)".
                            ret = $"{addresses[0].Locality}\r\n({addresses[0].CountryName})";
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                new MobileApi.SqLite.Repository.LogRepository(new DBPathService().GetDataBasePath()).SaveLog(MobileApi.Comun.LogContext.LocationService, MobileApi.Comun.LogType.Error, "Error in GetLastKnownLocationAdress", ex);
                ret = string.Empty;
            }
            return ret;
        }
        /// <summary>
        /// Runs the blocking lookup on the thread pool, so the caller's thread is not held while
        /// the `Geocoder` answers.
        /// </summary>
        public async Task<string> GetLastKnownLocationAdressAsync()
        {
            return await Task.Run(() =>
            {
                return GetLastKnownLocationAdress();
            });
        }
        public CustomLocation GetLastKnownLocationWithFakes()
        {
            return TrackingServiceOptimiced.GetInstance().GetLastKnownLocationWithFakes();
        }
        public CustomLocation GetLastKnownRestartLocation()
        {
            return TrackingServiceOptimiced.GetInstance().GetLastKnownRestartLocation();
        }
        public LastLocationsDates GetLastLocationDates()
        {
            // `LastLocationsDates` receives the GSM time first and the GPS time second.
            return new LastLocationsDates(TrackingServiceOptimiced._LastLocationGsmTime, TrackingServiceOptimiced._LastLocationGpsTime);
        }
        public MobileApi.WS.Models.OptimicedLocationModel GetLocationWithNullForService()
        {
            return TrackingServiceOptimiced.GetInstance().GetLocationWithNullForService();
        }
        public bool IsLocationEnabled()
        {
            return TrackingServiceOptimiced.GetInstance().IsLocationEnabled();
        }
        public void LocationEnabledChanged(bool enabled)
        {
            TrackingServiceOptimiced.NotifyHandler(new LocationHandlerModel(MobileApi.Comun.Enums.LocationHandlerEnum.LocationEnabledChanged, enabled));
        }
        public void SendForceCloseLocation()
        {
            // Both SMS-related methods post `GotLocationFromSms`. This one sends the force-close
            // location, and `SendRestartLocation` sends a restart location built from its
            // argument.
            TrackingServiceOptimiced.NotifyHandler(new LocationHandlerModel(MobileApi.Comun.Enums.LocationHandlerEnum.GotLocationFromSms, LocationUtils.GetForceCloseLocation()));
        }
        public void SendRestartLocation(CustomLocation location)
        {
            TrackingServiceOptimiced.NotifyHandler(new LocationHandlerModel(MobileApi.Comun.Enums.LocationHandlerEnum.GotLocationFromSms, LocationUtils.GetRestartLocation(location)));
        }
        public void SettingsChanged()
        {
            // Posts a message that carries no payload, only the type that asks for the
            // initial-configuration country to be refreshed.
            TrackingServiceOptimiced.NotifyHandler(new LocationHandlerModel(MobileApi.Comun.Enums.LocationHandlerEnum.ActualizarPaisConfiguracionInicial));
        }
    }
}
