/*
 * Location types and helpers for tracking, plus a thin facade over the platform ITrackingService.
 * CustomLocation carries one fix; LocationUtils decides whether a fix is worth keeping and builds
 * synthetic records marking events such as a restart, a forced close, a time change or missing
 * permission, using placeholder coordinates of longitude -54 and latitude -82 with the event in
 * Provider. TrackingService resolves ITrackingService through DependencyService on each call and
 * forwards to it, except SendOfflineLocations, which uploads stored offline locations and points
 * of interest and deletes them after a successful upload.
 */
using System;
using System.Threading.Tasks;
using MobileApi.Comun;
using MobileApi.SqLite;
using MobileApi.SqLite.Repository;
using MobileApi.SqLite.Tables;
using MobileApi.WS;
using MobileApi.WS.Enums;
using MobileApi.WS.Models;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ValvoLor.Services
{
    public class CustomLocation
    {
        public DateTime Hora { get; set; }
        public double Longitud { get; set; }
        public double Latitud { get; set; }
        public double Altitud { get; set; }
        public double Velocidad { get; set; }
        public double VelocidadLastLocation { get; set; }
        public double Distancia { get; set; }

        /// <summary>
        /// FilterLocations compares Distancia directly against Precision, so both must be in the
        /// same unit.
        /// </summary>
        public double Precision { get; set; }

        public OrigenLocation Provider { get; set; }

        public double? PrecisonVelocidad { get; set; }
        public bool LastLocationIsNull { get; set; }
    }

    /// <summary>
    /// Latest fix time per source, GSM and GPS; null means no date is known for that source.
    /// </summary>
    public class LastLocationsDates
    {
        public LastLocationsDates()
        {
            GsmLastLocation = null;
            GpsLastLocation = null;
        }

        public LastLocationsDates(DateTime? gsmLastLocation, DateTime? gpsLastLocation)
        {
            GsmLastLocation = gsmLastLocation;
            GpsLastLocation = gpsLastLocation;
        }

        public DateTime? GsmLastLocation { get; set; }
        public DateTime? GpsLastLocation { get; set; }
    }

    public static class LocationUtils
    {
        /// <summary>
        /// Thresholds for FilterLocations: an accuracy above 75 counts as poor, and a move under 50
        /// is too short to keep.
        /// </summary>
        public const int _MinGPSAccuracy = 75;
        public const int _MinDistance = 50;

        /// <summary>
        /// Returns true to keep the fix. Checks run in order: poor accuracy at under 10 km/h, then
        /// distance under 50, then distance under Precision. Speed 2 (7 km/h after multiplying by
        /// 3.6 and casting to int) with precision 80 is dropped; precision 100, speed 5 (18 km/h),
        /// distance 80 passes the first two tests but fails the third. Precision 75.9 casts to 75,
        /// which is not poor.
        /// </summary>
        public static bool FilterLocations(CustomLocation e)
        {
            var apply = true;
            var accuracy = (int)e.Precision;
            var km = (int)(e.Velocidad * 3.6);
            if (accuracy > _MinGPSAccuracy && km < 10) apply = false;
            else if (e.Distancia < _MinDistance)
                apply = false;
            else if (e.Distancia < e.Precision)
                apply = false;
            return apply;
        }

        /// <summary>
        /// Placeholder record whose only distinguishing field is Provider, stamped with the current
        /// UTC time; the other factories below follow the same pattern.
        /// </summary>
        public static CustomLocation GetFake2()
        {
            return new CustomLocation
            {
                Longitud = -54,
                Latitud = -82,
                Altitud = 0,
                Precision = 0,
                Velocidad = 0,
                Distancia = 0,
                Provider = OrigenLocation.Fake2,
                Hora = DateTime.UtcNow,
                PrecisonVelocidad = null,
                VelocidadLastLocation = 0
            };
        }

        public static CustomLocation GetFake1()
        {
            return new CustomLocation
            {
                Longitud = -54,
                Latitud = -82,
                Altitud = 0,
                Precision = 0,
                Velocidad = 0,
                Distancia = 0,
                Provider = OrigenLocation.Fake1,
                Hora = DateTime.UtcNow,
                PrecisonVelocidad = null,
                VelocidadLastLocation = 0
            };
        }

        public static CustomLocation GetFake3()
        {
            return new CustomLocation
            {
                Longitud = -54,
                Latitud = -82,
                Altitud = 0,
                Precision = 0,
                Velocidad = 0,
                Distancia = 0,
                Provider = OrigenLocation.Mock,
                Hora = DateTime.UtcNow,
                PrecisonVelocidad = null,
                VelocidadLastLocation = 0
            };
        }

        /// <summary>
        /// Copies position, speed and accuracy from the given fix, or uses the placeholders when it
        /// is null; Provider is always RestartLocation and Hora is reset to now, so the fix's own
        /// time is not carried over.
        /// </summary>
        public static CustomLocation GetRestartLocation(CustomLocation location)
        {
            var customLocation = new CustomLocation
            {
                Longitud = location == null ? -54 : location.Longitud,
                Latitud = location == null ? -82 : location.Latitud,
                Altitud = location == null ? 0 : location.Altitud,
                Precision = location == null ? 0 : location.Precision,
                Velocidad = location == null ? 0 : location.Velocidad,
                Distancia = location == null ? 0 : location.Distancia,
                Provider = OrigenLocation.RestartLocation,
                Hora = DateTime.UtcNow,
                PrecisonVelocidad = location == null ? null : location.PrecisonVelocidad,
                VelocidadLastLocation = location == null ? 0 : location.VelocidadLastLocation
            };
            return customLocation;
        }

        public static CustomLocation GetForceCloseLocation()
        {
            return new CustomLocation
            {
                Longitud = -54,
                Latitud = -82,
                Altitud = 0,
                Precision = 0,
                Velocidad = 0,
                Distancia = 0,
                Provider = OrigenLocation.ForceClose,
                Hora = DateTime.UtcNow,
                PrecisonVelocidad = null,
                VelocidadLastLocation = 0
            };
        }

        public static CustomLocation GetTimeChangedLocation()
        {
            return new CustomLocation
            {
                Longitud = -54,
                Latitud = -82,
                Altitud = 0,
                Precision = 0,
                Velocidad = 0,
                Distancia = 0,
                Provider = OrigenLocation.CheckDateManipulation,
                Hora = DateTime.UtcNow,
                PrecisonVelocidad = null,
                VelocidadLastLocation = 0
            };
        }

        public static CustomLocation GetFakeOnlyInUse()
        {
            return new CustomLocation
            {
                Longitud = -54,
                Latitud = -82,
                Altitud = 0,
                Precision = 0,
                Velocidad = 0,
                Distancia = 0,
                Provider = OrigenLocation.OnlyInUse,
                Hora = DateTime.UtcNow,
                PrecisonVelocidad = null,
                VelocidadLastLocation = 0
            };
        }

        public static CustomLocation GetFakeAppNoLocationPermission()
        {
            return new CustomLocation
            {
                Longitud = -54,
                Latitud = -82,
                Altitud = 0,
                Precision = 0,
                Velocidad = 0,
                Distancia = 0,
                Provider = OrigenLocation.AppNoLocationPermission,
                Hora = DateTime.UtcNow,
                PrecisonVelocidad = null,
                VelocidadLastLocation = 0
            };
        }
    }

    /// <summary>
    /// Speed for a live display. The speed constructor makes it visible; the other constructor sets
    /// Speed to -1 instead of a measured value and only sets visibility and the frequency-change
    /// flag.
    /// </summary>
    public class LiveSpeedModel
    {
        public bool IsVisible { get; set; }
        public double Speed { get; set; }
        public bool FrecuencyChanged { get; set; }

        public LiveSpeedModel(double speed)
        {
            IsVisible = true;
            Speed = speed;
            FrecuencyChanged = false;
        }

        public LiveSpeedModel(bool isVisible, bool frecuencyChanged)
        {
            IsVisible = isVisible;
            Speed = -1;
            FrecuencyChanged = frecuencyChanged;
        }
    }

    public class TrackingService
    {
        public const LogContext _context = LogContext.GPS;
        /// <summary>
        /// Static, so one delegate is shared by the whole app.
        /// </summary>
        public static EventHandler<LastLocationsDates> LastLocationDatesHandler;
        public static EventHandler<LiveSpeedModel> LiveSpeedHandler;

        /// <summary>
        /// DependencyService.Get resolves the platform ITrackingService on each call; by default it
        /// returns one shared global instance.
        /// </summary>
        public CustomLocation GetLastKnownLocation()
        {
            return DependencyService.Get<ITrackingService>().GetLastKnownLocation();
        }

        public string GetLastKnownLocationAdress()
        {
            return DependencyService.Get<ITrackingService>().GetLastKnownLocationAdress();
        }

        public async Task<string> GetLastKnownLocationAdressAsync()
        {
            return await DependencyService.Get<ITrackingService>().GetLastKnownLocationAdressAsync();
        }

        public CustomLocation GetLastKnownLocationWithFakes()
        {
            return DependencyService.Get<ITrackingService>().GetLastKnownLocationWithFakes();
        }

        public OptimicedLocationModel GetLocationWithNullForService()
        {
            return DependencyService.Get<ITrackingService>().GetLocationWithNullForService();
        }

        public LastLocationsDates GetLastLocationDates()
        {
            return DependencyService.Get<ITrackingService>().GetLastLocationDates();
        }

        public bool IsLocationEnabled()
        {
            return DependencyService.Get<ITrackingService>().IsLocationEnabled();
        }

        public void LocationEnabledChanged(bool enabled)
        {
            DependencyService.Get<ITrackingService>().LocationEnabledChanged(enabled);
        }

        public void SendForceCloseLocation()
        {
            DependencyService.Get<ITrackingService>().SendForceCloseLocation();
        }

        /// <summary>
        /// Fetching the restart record and sending it share one try, so a failure in either step is
        /// logged as Info in the GPS context and not rethrown.
        /// </summary>
        public void SendRestartLocation()
        {
            try
            {
                var dep = DependencyService.Get<ITrackingService>();
                var location = dep.GetLastKnownRestartLocation();
                dep.SendRestartLocation(location);
            }
            catch (Exception ex)
            {
                var rep = new LogRepository(AppHelper.DbPath);
                rep.SaveLog(LogContext.GPS, LogType.Info, "Error in SendRestartLocation", ex);
            }
        }

        public void SettingsChanged()
        {
            DependencyService.Get<ITrackingService>().SettingsChanged();
        }

        /// <summary>
        /// async void, so callers cannot await it or see its errors; every exception is caught and
        /// logged. Locations are uploaded first, then points of interest, each only when the
        /// repository holds some.
        /// </summary>
        public async void SendOfflineLocations()
        {
            try
            {
                var repo = new LocationsRepository(AppHelper.DbPath);

                //Send Offline Locations
                var locations = repo.GetOfflineLocations();
                if (locations.Count > 0)
                {
                    var ws = new MobileApi.WS.MobileApi(AppHelper.DbPath);
                    var saveRes = await ws.SaveLocationList(locations);

                    // The else belongs to the inner if: after a successful upload it logs whether
                    // the sent count of rows was deleted, while a failed or null upload logs
                    // nothing and deletes nothing, leaving the rows for the next call.
                    if (saveRes != null && saveRes.Success)
                        if (repo.DeleteOfflineLocations(locations.Count))
                            new LogRepository(AppHelper.DbPath).SaveLog(LogContext.GPS, LogType.Debug,
                                $"{locations.Count} ofline locations send succsesfully");
                        else
                            new LogRepository(AppHelper.DbPath).SaveLog(LogContext.GPS, LogType.Info,
                                $"{locations.Count} ofline locations send but not deleted");
                }

                //Send Offline Pois
                var pois = repo.GetOfflinePois();
                if (pois.Count > 0)
                {
                    var ws = new MobileApi.WS.MobileApi(AppHelper.DbPath);
                    var saveRes = await ws.SavePoiList(pois);

                    // Same pattern as the locations: delete by the count just sent, log only when
                    // the upload succeeded.
                    if (saveRes != null && saveRes.Success)
                        if (repo.DeleteOfflinePois(pois.Count))
                            new LogRepository(AppHelper.DbPath).SaveLog(LogContext.GPS, LogType.Debug,
                                $"{pois.Count} ofline pois send succsesfully");
                        else
                            new LogRepository(AppHelper.DbPath).SaveLog(LogContext.GPS, LogType.Info,
                                $"{pois.Count} ofline pois send but not deleted");
                }
            }
            catch (Exception ex)
            {
                // A failure in the locations batch also skips the points of interest batch, since
                // both run inside this one try.
                var rep = new LogRepository(AppHelper.DbPath);
                rep.SaveLog(LogContext.GPS, LogType.Info, "Error in SendOfflineLocations", ex);
            }
        }

        public CustomAddress GetCountryChangeForNotification()
        {
            return DependencyService.Get<ITrackingService>().GetCountryChangeForNotification();
        }
    }

    public class CustomAddress
    {
        public string Country { get; set; }
        public string LastCountryCode { get; set; }

        public string CountryCode { get; set; }
        public string Province { get; set; }
        public string City { get; set; }
        public string PostalCode { get; set; }

        public bool IsFromGeocoder { get; set; }
    }
}
