/*
 * Runs an Android foreground location service. It registers GPS, network and passive listeners,
 * keeps the latest raw and accepted fixes in static fields, and forwards results as
 * LocationHandlerModel values through NotifyHandler to HandlerNotified on the current instance. A
 * background Java thread wakes every two minutes. When nothing has been recorded for 15 minutes,
 * it calls FakeLooper, which sends either a stored fix or a LocationUtils placeholder chosen from
 * provider state, permissions and GPS freshness. The service instance, listeners and thread share
 * state through static fields, which the constructor clears. GetInstance starts the service when
 * no instance exists. Accepted fixes also feed a reverse-geocoding check that raises
 * CountryChanged when the country code changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Locations;
using Android.OS;
using Android.Telephony;
using AndroidX.Core.Content;
using MobileApi.Comun;
using MobileApi.Comun.Enums;
using MobileApi.Comun.Models;
using MobileApi.SqLite.Repository;
using MobileApi.Traducciones;
using MobileApi.WS.Enums;
using MobileApi.WS.Models;
using Newtonsoft.Json;
using ValvoLor.Pages.Home;
using ValvoLor.Services;
using Xamarin.Essentials;
using Enums = MobileApi.Comun.Enums;

namespace ValvoLor.Droid.Services
{
    [Service(Name = "com.qualanex.TrackingServiceOptimiced",ForegroundServiceType = Android.Content.PM.ForegroundService.Location, Enabled = true)]
    public partial class TrackingServiceOptimiced : Service
    {
        #region Variables&Constructor

        const LogContext _context = LogContext.TrackingService;
        /// <summary>
        /// Listeners currently registered with LocationManager. StartListeners replaces this list
        /// and StopListeners sets it to null, so every reader checks for null before iterating.
        /// </summary>
        private static List<LocationTrackingListener> _Listeners;
        /// <summary>
        /// Set by the constructor. GetInstance returns it, so the static entry points reach the
        /// running service through it.
        /// </summary>
        private static TrackingServiceOptimiced _Instance;

        /// <summary>
        /// Looked up again from the application context on every access rather than cached, so each
        /// caller gets the current system service or null.
        /// </summary>
        private LocationManager _locationManager => (LocationManager)Android.App.Application.Context.GetSystemService(Context.LocationService);
        private Context _androidContext => Android.App.Application.Context;
        /// <summary>
        /// Public static address slot that is not read or written anywhere in this class.
        /// </summary>
        public static CustomAddress _LastCountryForNotification;
        /// <summary>
        /// Minimum distance in metres passed to every RequestLocationUpdates call in
        /// StartListeners.
        /// </summary>
        private static float _MinDistance;

        /// <summary>
        /// Most recent raw fix, whatever its source: listener callbacks, FakeLooper, FirstLocation
        /// or GetLastKnownLocationWithFakes. It can be a placeholder Location whose provider is
        /// "fake1", which LocationConstructor maps back to GetFake1.
        /// </summary>
        private static Android.Locations.Location _LastKnownLocation;
        /// <summary>
        /// Last fix accepted through SetLastLocation. LocationConstructor measures Distancia and
        /// reads VelocidadLastLocation against it, and the GetLastKnown methods prefer it over
        /// _LastKnownLocation.
        /// </summary>
        private static Android.Locations.Location _LastLocation;
        /// <summary>
        /// Country of the last address that CheckCountryChanged stored. A change is reported only
        /// when this and the new code are both non-empty and differ.
        /// </summary>
        private static CustomAddress _LastCountry;
        /// <summary>
        /// The single inactivity thread. EnshureNoMoveLocationsThreadRunning replaces it, and
        /// ClearAllData and OnDestroy cancel it.
        /// </summary>
        private static OptimicedNoMoveLocationsThread _NoMoveLocationsThread;


        /// <summary>
        /// UTC time a location was last accepted or sent. The inactivity thread measures elapsed
        /// minutes from it and treats null as 15 minutes. FakeLooper resets it, which restarts the
        /// 15-minute window.
        /// </summary>
        public static DateTime? _LastLocationTime;
        /// <summary>
        /// Stamped by the listener when a GPS fix arrives. IsFake1 treats null, or an age over 10
        /// minutes, as having no fresh GPS.
        /// </summary>
        public static DateTime? _LastLocationGpsTime;
        /// <summary>
        /// Stamped by the listener for any non-GPS fix. It is passed with the GPS time to
        /// LastLocationDatesHandler.
        /// </summary>
        public static DateTime? _LastLocationGsmTime;

        /// <summary>
        /// Set to Started after OnStartCommand registers listeners, FailAtStart when it cannot, and
        /// Closed by StopListeners. FailAtStart also stops OnStartCommand from resending a
        /// placeholder on repeated failed starts.
        /// </summary>
        public static ServiceState _ServiceStarted;

        /// <summary>
        /// Resolved anew on each access, so every repository here is built against the current
        /// database path.
        /// </summary>
        private static string DbPath => new DBPathService().GetDataBasePath();
        /// <summary>
        /// Constructing any instance wipes all shared static state, including cancelling the
        /// inactivity thread, before registering itself as the current instance.
        /// </summary>
        public TrackingServiceOptimiced()
        {
            ClearAllData();
            _Instance = this;
        }
        /// <summary>
        /// Resets the shared fields to their empty starting values. A running inactivity thread is
        /// cancelled and dropped so that a new one can be started. _LastLocationGpsTime,
        /// _LastLocationGsmTime, _LastCountryForNotification and _ServiceStarted are left as they
        /// were.
        /// </summary>
        private void ClearAllData()
        {
            _LastKnownLocation = null;
            _LastLocation = null;
            _LastCountry = null;
            _LastLocationTime = null;
            _Listeners = new List<LocationTrackingListener>();
            if (_NoMoveLocationsThread != null)
            {
                _NoMoveLocationsThread.Cancel();
                _NoMoveLocationsThread = null;
            }
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Returns the running service. When none exists, it logs, posts a start request and
        /// returns _Instance if the service was created meanwhile. Otherwise it constructs an
        /// instance directly, whose constructor clears the shared state.
        /// </summary>
        public static TrackingServiceOptimiced GetInstance()
        {
            if (_Instance == null)
            {
                var logRepository = new LogRepository(DbPath);
                logRepository.SaveLog(LogContext.TrackingService, LogType.Log, "Creating TrackingService Instance");
                // StartService only posts the start to the main thread, so _Instance is set after
                // this call returns.
                StartService();
                // Off the main thread, waiting 500 ms gives the posted start a chance to run. On
                // the main thread, waiting would block the very thread that must run it, so no
                // wait happens there.
                if (!MainThread.IsMainThread)
                    Task.Delay(500).Wait();
            }
            return _Instance ?? new TrackingServiceOptimiced();
        }
        /// <summary>
        /// Queues Context.StartService on the main thread and returns at once. If starting throws,
        /// the failure is logged and a GetFake2 location is sent through NotifyHandler so the
        /// handler still receives a report.
        /// </summary>
        public static void StartService()
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    var startServiceIntent = new Intent(Android.App.Application.Context, typeof(TrackingServiceOptimiced));
                    Android.App.Application.Context.StartService(startServiceIntent);
                }
                catch (Exception ex)
                {
                    var logRepository = new LogRepository(DbPath);
                    logRepository.SaveLog(LogContext.TrackingService, LogType.Error, "Error in StartService", ex);
                    LocationHandlerModel model = new LocationHandlerModel(Enums.LocationHandlerEnum.FakeLooperSendLocation, LocationUtils.GetFake2());
                    TrackingServiceOptimiced.NotifyHandler(model);
                }
            });
        }
        /// <summary>
        /// Posts StopSelf on the main thread. It does nothing when no instance has been set. A
        /// failure is logged and answered with a GetFake2 report, the same as in StartService.
        /// </summary>
        public static void StopService()
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    if (_Instance != null)
                    {
                        _Instance.StopSelf();
                    }
                }
                catch (Exception ex)
                {
                    var logRepository = new LogRepository(DbPath);
                    logRepository.SaveLog(LogContext.TrackingService, LogType.Error, "Error in StopService", ex);
                    LocationHandlerModel model = new LocationHandlerModel(Enums.LocationHandlerEnum.FakeLooperSendLocation, LocationUtils.GetFake2());
                    NotifyHandler(model);
                }
            });
        }
        /// <summary>
        /// Single route by which listeners, the inactivity thread and the start/stop paths hand
        /// results to HandlerNotified. It goes through GetInstance, so it can itself trigger a
        /// service start. Exceptions are logged and not rethrown.
        /// </summary>
        public static void NotifyHandler(LocationHandlerModel model)
        {
            try
            {
                GetInstance().HandlerNotified(model);
            }
            catch (Exception ex)
            {
                var logRepository = new LogRepository(DbPath);
                logRepository.SaveLog(LogContext.TrackingService, LogType.Error, "Error in NotifyHandler", ex);
            }
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Replaces all location registrations and returns true once registrations have been
        /// queued. Fine or coarse permission is required, otherwise it logs a warning and returns
        /// false. A null LocationManager also returns false. It is called from OnStartCommand's
        /// worker thread.
        /// </summary>
        private bool StartListeners()
        {
            var result = false;
            try
            {
                var permisosConcedidos = ContextCompat.CheckSelfPermission(_androidContext, Android.Manifest.Permission.AccessFineLocation) == Android.Content.PM.Permission.Granted ||
                    ContextCompat.CheckSelfPermission(_androidContext, Android.Manifest.Permission.AccessCoarseLocation) == Android.Content.PM.Permission.Granted;
                if (permisosConcedidos)
                {
                    var lm = _locationManager;
                    if (lm != null)
                    {
                        var logRepository = new LogRepository(DbPath);
                        logRepository.SaveLog(LogContext.TrackingService, LogType.Log, "Executing StartListeners");
                        // AllProviders may be null. Defaulting to an empty list means no provider
                        // matches and no listener is registered, yet the method still returns
                        // true.
                        var allProviders = lm.AllProviders ?? new List<string>();
                        var providers = allProviders.ToList();
                        // Unregistering the old listeners before replacing the list keeps a
                        // repeated start from leaving duplicate registrations that would deliver
                        // each fix twice.
                        if (_Listeners != null)
                        {
                            foreach (LocationTrackingListener oldListener in _Listeners)
                            {
                                lm.RemoveUpdates(oldListener);
                            }
                        }
                        _Listeners = new List<LocationTrackingListener>();

                        // The stored GPS frequency is in seconds and the API wants milliseconds.
                        // For example, 30 seconds becomes 30000 ms. The same interval is used for
                        // all three providers.
                        long GpsFrecuency = (long)TimeSpan.FromSeconds(new DeviceSettingsRepository(DbPath).GetGpsFrecuency()).TotalMilliseconds;

                        // GPS needs fine permission in particular. With only coarse permission,
                        // the network and passive listeners are still registered.
                        if (providers.Contains(LocationManager.GpsProvider) && ContextCompat.CheckSelfPermission(_androidContext, Android.Manifest.Permission.AccessFineLocation) == Android.Content.PM.Permission.Granted)
                        {
                            LocationTrackingListener listener = new LocationTrackingListener(OrigenLocation.GPS);
                            // Registration is posted to the main thread because the calling worker
                            // thread has no Looper for callbacks. The listener is added to the
                            // list before the posted call runs.
                            Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() =>
                            {
                                lm.RequestLocationUpdates(LocationManager.GpsProvider, GpsFrecuency, _MinDistance, listener);
                            });
                            _Listeners.Add(listener);
                        }

                        if (providers.Contains(LocationManager.NetworkProvider))
                        {
                            LocationTrackingListener listener = new LocationTrackingListener(OrigenLocation.GSM);
                            Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() =>
                            {
                                lm.RequestLocationUpdates(LocationManager.NetworkProvider, GpsFrecuency, _MinDistance, listener);
                            });
                            _Listeners.Add(listener);
                        }

                        // Passive registrations are kept in the list so they are removed on stop,
                        // but OnLocationChanged ignores fixes whose provider string is passive.
                        if (providers.Contains(LocationManager.PassiveProvider))
                        {
                            LocationTrackingListener listener = new LocationTrackingListener(OrigenLocation.PasiveProvider);
                            Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() =>
                            {
                                lm.RequestLocationUpdates(LocationManager.PassiveProvider, GpsFrecuency, _MinDistance, listener);
                            });
                            _Listeners.Add(listener);
                        }
                        // True means the registrations were queued on the main thread, not that
                        // they succeeded. A failure inside the posted lambdas is not seen here.
                        result = true;
                    }
                }
                else
                {
                    var logRepository = new LogRepository(DbPath);
                    logRepository.SaveLog(LogContext.TrackingService, LogType.Warning, "StartListeners: Tracking Disabled");
                }

            }
            catch (Exception ex)
            {
                result = false;
                var logRepository = new LogRepository(DbPath);
                logRepository.SaveLog(LogContext.TrackingService, LogType.Error, "Error in StartListeners", ex);
            }
            return result;
        }

        /// <summary>
        /// Unregisters every listener, clears and drops the list, and marks the service Closed.
        /// OnDestroy calls it. A null list is skipped, but the state still becomes Closed.
        /// </summary>
        private void StopListeners()
        {
            try
            {
                var logRepository = new LogRepository(DbPath);
                logRepository.SaveLog(LogContext.TrackingService, LogType.Log, "Executing StopListeners");
                var lm = _locationManager;
                if (_Listeners != null)
                {
                    foreach (LocationTrackingListener listener in _Listeners)
                    {
                        lm.RemoveUpdates(listener);
                    }
                    _Listeners.Clear();
                }
                _Listeners = null;
                _ServiceStarted = ServiceState.Closed;
            }
            catch (Exception ex)
            {
                var logRepository = new LogRepository(DbPath);
                logRepository.SaveLog(LogContext.TrackingService, LogType.Error, "Error in StopListeners", ex);
            }

        }
        /// <summary>
        /// Makes sure one inactivity thread is running. A new one is created when none exists, the
        /// current one is cancelled, or restart is true. Any existing thread is cancelled first.
        /// Cancel only sets a flag, so a thread that is sleeping finishes its current pass before
        /// it exits.
        /// </summary>
        public void EnshureNoMoveLocationsThreadRunning(bool restart = false)
        {
            try
            {
                if (_NoMoveLocationsThread == null || _NoMoveLocationsThread.IsCanceled || restart)
                {
                    if (_NoMoveLocationsThread != null)
                    {
                        _NoMoveLocationsThread.Cancel();
                        _NoMoveLocationsThread = null;
                    }
                    var logRepository = new LogRepository(DbPath);
                    logRepository.SaveLog(LogContext.TrackingService, LogType.Log, "Executing EnshureNoMoveLocationsThreadRunning");
                    // Construction and Start are posted to the main thread, so the field stays
                    // null until that runs. The constructor may call FirstLocation when
                    // _LastLocationTime has no value.
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        _NoMoveLocationsThread = new OptimicedNoMoveLocationsThread();
                        _NoMoveLocationsThread.Start();
                    });
                }
            }
            catch (Exception ex)
            {
                var logRepository = new LogRepository(DbPath);
                logRepository.SaveLog(LogContext.TrackingService, LogType.Error, "Error in EnshureNoMoveLocationsThreadRunning", ex);
            }
        }

        /// <summary>
        /// Called by the inactivity thread after 15 quiet minutes to send one report. Checks run in
        /// order: providers off gives GetFake2, OnlyInUse gives GetFakeOnlyInUse, Denied gives
        /// GetFakeAppNoLocationPermission. Then a stale or missing GPS time gives GetFake1, no
        /// last-known fix gives GetFake1, and a mock fix gives GetFake3. Otherwise the real
        /// last-known fix is sent. With hasToRestart the report goes out as StartWithFakeLocation
        /// instead of FakeLooperSendLocation.
        /// </summary>
        public void FakeLooper(bool hasToRestart)
        {
            try
            {
                CustomLocation locationToSend;
                var locationPermissions = HasLocationPermissions();
                if (!AreProvidersEnabled())
                {
                    locationToSend = LocationUtils.GetFake2();
                }
                else if (locationPermissions == LocationPermissions.OnlyInUse)
                {
                    locationToSend = LocationUtils.GetFakeOnlyInUse();
                }
                else if (locationPermissions == LocationPermissions.Denied)
                {
                    locationToSend = LocationUtils.GetFakeAppNoLocationPermission();
                }
                else
                {
                    // Even with providers on and full permission, a GPS timestamp older than 10
                    // minutes skips the system's last-known fix and sends GetFake1.
                    if (IsFake1())
                    {
                        locationToSend = LocationUtils.GetFake1();
                    }
                    else
                    {
                        var newLocation = GetAndroidLocationWithNull();
                        if (newLocation == null)
                        {
                            locationToSend = LocationUtils.GetFake1();
                        }
                        else if (newLocation.IsFromMockProvider)
                        {
                            locationToSend = LocationUtils.GetFake3();
                        }
                        else
                        {
                            _LastKnownLocation = newLocation;
                            var converted = LocationConstructor(newLocation);
                            // A new fix is accepted when nothing has been accepted yet or
                            // LocationUtils.FilterLocations passes it. Acceptance goes through
                            // SetLastLocation, which also starts the country check. A rejected fix
                            // is replaced by the previously accepted one.
                            if (_LastLocation == null || LocationUtils.FilterLocations(converted))
                            {
                                locationToSend = converted;
                                SetLastLocation(newLocation);
                            }
                            else
                            {
                                locationToSend = LocationConstructor(_LastLocation);
                            }
                        }
                    }
                }
                // The report stands for a stationary device, so speed and distance are zeroed and
                // the time is set to now whatever the fix's own time was.
                locationToSend.Velocidad = 0;
                locationToSend.Distancia = 0;
                locationToSend.Hora = DateTime.UtcNow;
                // Resetting the inactivity clock means the thread's next trigger needs another 15
                // elapsed minutes. With two-minute passes that is about eight passes later.
                _LastLocationTime = DateTime.UtcNow;
                var handler = hasToRestart ? Enums.LocationHandlerEnum.StartWithFakeLocation : Enums.LocationHandlerEnum.FakeLooperSendLocation;
                NotifyHandler(new LocationHandlerModel(handler, locationToSend));
            }
            catch (Exception ex)
            {
                var logRepository = new LogRepository(DbPath);
                logRepository.SaveLog(LogContext.TrackingService, LogType.Error, "Error in FakeLooper", ex);
            }
        }
        /// <summary>
        /// async void, run without awaiting by the inactivity thread's constructor. It chooses a
        /// candidate now from provider state, permissions and the system's last-known fix. After 20
        /// seconds it sends the candidate only if no fix has been accepted into _LastLocation
        /// meanwhile. If no branch picks a candidate, nothing is sent.
        /// </summary>
        public async void FirstLocation()
        {
            try
            {
                CustomLocation locationToSend = null;
                // IsLocationEnabled also requires Granted permissions. So when providers are on
                // inside this branch, permissions read as OnlyInUse or Denied, and the matching
                // placeholder is chosen.
                if (!IsLocationEnabled())
                {
                    if (!AreProvidersEnabled())
                    {
                        locationToSend = LocationUtils.GetFake2();
                    }
                    else
                    {
                        var locationPermissions = HasLocationPermissions();
                        if (locationPermissions == LocationPermissions.OnlyInUse)
                        {
                            locationToSend = LocationUtils.GetFakeOnlyInUse();
                        }
                        else if (locationPermissions == LocationPermissions.Denied)
                        {
                            locationToSend = LocationUtils.GetFakeAppNoLocationPermission();
                        }
                    }
                }
                else
                {
                    var newLocation = GetAndroidLocationWithNull();
                    if (newLocation == null)
                    {
                        locationToSend = LocationUtils.GetFake1();
                    }
                    else if (newLocation.IsFromMockProvider)
                    {
                        locationToSend = LocationUtils.GetFake3();
                    }
                    else
                    {
                        // Unlike FakeLooper, this neither filters the fix nor records it as
                        // accepted. It only refreshes _LastKnownLocation.
                        _LastKnownLocation = newLocation;
                        var converted = LocationConstructor(newLocation);
                        locationToSend = converted;
                    }
                }
                // The wait gives the real listeners time to deliver a fix. The _LastLocation check
                // below then drops this candidate if one was accepted.
                await Task.Delay(20000);
                if (locationToSend != null && _LastLocation == null)
                {
                    locationToSend.Velocidad = 0;
                    locationToSend.Distancia = 0;
                    locationToSend.Hora = DateTime.UtcNow;
                    _LastLocationTime = DateTime.UtcNow;
                    NotifyHandler(new LocationHandlerModel(Enums.LocationHandlerEnum.FakeLooperSendLocation, locationToSend));
                }
            }
            catch (Exception ex)
            {
                var logRepository = new LogRepository(DbPath);
                logRepository.SaveLog(LogContext.TrackingService, LogType.Error, "Error in FakeLooper", ex);
            }
        }
        /// <summary>
        /// Reads the system's cached last fix, not a fresh one. GPS is tried only with fine
        /// permission, and the network provider is the fallback only with coarse permission. It
        /// returns null when neither yields a fix, LocationManager is missing, or the call throws.
        /// </summary>
        public Android.Locations.Location GetAndroidLocationWithNull()
        {
            Android.Locations.Location result = null;
            try
            {
                var lm = _locationManager;
                if (lm != null)
                {
                    var hasRealPermissions = ContextCompat.CheckSelfPermission(_androidContext, Android.Manifest.Permission.AccessFineLocation) == Android.Content.PM.Permission.Granted;
                    var hasLitePermissions = ContextCompat.CheckSelfPermission(_androidContext, Android.Manifest.Permission.AccessCoarseLocation) == Android.Content.PM.Permission.Granted;
                    if (hasRealPermissions)
                        result = lm.GetLastKnownLocation(LocationManager.GpsProvider);
                    if (result == null && hasLitePermissions)
                        result = lm.GetLastKnownLocation(LocationManager.NetworkProvider);
                }
            }
            catch (Exception ex)
            {
                result = null;
                var logRepository = new LogRepository(DbPath);
                logRepository.SaveLog(LogContext.TrackingService, LogType.Error, "Error in GetAndroidLocationWithNull", ex);
            }
            return result;
        }
        /// <summary>
        /// Returns the best stored fix stamped with the current time: accepted first, then latest
        /// raw, then the system cache. It returns null when all three are empty. With location off,
        /// ChangeProviderToLocation rewrites the provider to the matching placeholder origin.
        /// </summary>
        public CustomLocation GetLastKnownLocation()
        {
            CustomLocation location = null;
            if (_LastLocation != null)
            {
                var converted = LocationConstructor(_LastLocation);
                converted.Hora = DateTime.UtcNow;
                location = ChangeProviderToLocation(converted);
            }
            else if (_LastKnownLocation != null)
            {
                var converted = LocationConstructor(_LastKnownLocation);
                converted.Hora = DateTime.UtcNow;
                location = ChangeProviderToLocation(converted);
            }
            else
            {
                var newLocation = GetAndroidLocationWithNull();
                if (newLocation != null)
                {
                    var converted = LocationConstructor(newLocation);
                    converted.Hora = DateTime.UtcNow;
                    location = ChangeProviderToLocation(converted);
                }
            }
            return location;
        }

        /// <summary>
        /// Like GetLastKnownLocation, but each source is used only if its own fix time is under 10
        /// minutes old. The age comes from Location.Time in milliseconds since the Unix epoch. For
        /// example, a fix 7 minutes old is used, while one 12 minutes old falls through to the next
        /// source. If none qualifies, the result is null.
        /// </summary>
        public CustomLocation GetLastKnownRestartLocation()
        {
            CustomLocation location = null;
            if (_LastLocation != null)
            {
                DateTime start = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(_LastLocation.Time);
                var diff = DateTime.UtcNow - start;
                if (diff.TotalMinutes < 10)
                {
                    var converted = LocationConstructor(_LastLocation);
                    converted.Hora = DateTime.UtcNow;
                    location = ChangeProviderToLocation(converted);
                }
            }

            if (location == null)
            {
                if (_LastKnownLocation != null)
                {
                    DateTime start = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(_LastKnownLocation.Time);
                    var diff = DateTime.UtcNow - start;
                    if (diff.TotalMinutes < 10)
                    {
                        var converted = LocationConstructor(_LastKnownLocation);
                        converted.Hora = DateTime.UtcNow;
                        location = ChangeProviderToLocation(converted);
                    }
                }
                if (location == null)
                {
                    var newLocation = GetAndroidLocationWithNull();
                    if (newLocation != null)
                    {
                        DateTime start = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(newLocation.Time);
                        var diff = DateTime.UtcNow - start;
                        if (diff.TotalMinutes < 10)
                        {
                            var converted = LocationConstructor(newLocation);
                            converted.Hora = DateTime.UtcNow;
                            location = ChangeProviderToLocation(converted);
                        }
                    }
                }
            }
            return location;
        }

        /// <summary>
        /// Never returns null. It starts from GetFake1 and replaces it with the accepted or raw fix
        /// when one exists. Otherwise it picks a placeholder from provider state and permissions,
        /// or uses the system's last-known fix. A mock fix yields GetFake3.
        /// </summary>
        public CustomLocation GetLastKnownLocationWithFakes()
        {
            CustomLocation location = LocationUtils.GetFake1();
            if (_LastLocation != null)
            {
                var converted = LocationConstructor(_LastLocation);
                converted.Hora = DateTime.UtcNow;
                location = ChangeProviderToLocation(converted);
            }
            else if (_LastKnownLocation != null)
            {
                var converted = LocationConstructor(_LastKnownLocation);
                converted.Hora = DateTime.UtcNow;
                location = ChangeProviderToLocation(converted);
            }
            else
            {
                // Placeholder choice mirrors FirstLocation. If permissions read as Granted in this
                // branch, the initial GetFake1 stays.
                var lm = _locationManager;
                if (!IsLocationEnabled())
                {
                    if (!AreProvidersEnabled())
                    {
                        location = LocationUtils.GetFake2();
                    }
                    else
                    {
                        var locationPermissions = HasLocationPermissions();
                        if (locationPermissions == LocationPermissions.OnlyInUse)
                        {
                            location = LocationUtils.GetFakeOnlyInUse();
                        }
                        else if (locationPermissions == LocationPermissions.Denied)
                        {
                            location = LocationUtils.GetFakeAppNoLocationPermission();
                        }
                    }
                }
                else
                {
                    var newLocation = GetAndroidLocationWithNull();
                    // A real, non-mock fix is also recorded as the latest raw fix, so later calls
                    // take the earlier _LastKnownLocation branch.
                    if (newLocation != null && !newLocation.IsFromMockProvider)
                    {
                        _LastKnownLocation = newLocation;
                        var converted = LocationConstructor(newLocation);
                        converted.Hora = DateTime.UtcNow;
                        location = ChangeProviderToLocation(converted);
                    }
                    else if (newLocation != null && newLocation.IsFromMockProvider)
                    {
                        location = LocationUtils.GetFake3();
                    }
                    else
                    {
                        location = LocationUtils.GetFake1();
                    }
                }
            }
            return location;
        }

        /// <summary>
        /// Combines the current location with the stored device row into the model the service
        /// sends. It returns null when there is no location, no device row, or an exception.
        /// </summary>
        public OptimicedLocationModel GetLocationWithNullForService()
        {
            OptimicedLocationModel optimicedLocation = null;
            try
            {
                var location = GetLastKnownLocation();
                if (location != null)
                {
                    var device = new LocationsRepository(DbPath).GetLocationInfo();
                    if (device != null)
                    {
                        optimicedLocation = LocationModel(location, device);
                    }
                }
            }
            catch (Exception ex)
            {
                optimicedLocation = null;
                var logRepository = new LogRepository(DbPath);
                logRepository.SaveLog(LogContext.TrackingService, LogType.Error, "Error in GetLocationWithNullForService", ex);
            }
            return optimicedLocation;
        }

        /// <summary>
        /// Copies location fields and device identifiers into one flat model. ProviderName is the
        /// OrigenLocation enum name as text. Both arguments must be non-null, which the only caller
        /// checks.
        /// </summary>
        private static OptimicedLocationModel LocationModel(CustomLocation location, MobileApi.SqLite.Tables.GetLocationModel device)
        {
            return new OptimicedLocationModel
            {
                Accuracy = location.Precision,
                Altitude = location.Altitud,
                AppVersion = device.AppVersion,
                SpeedAccuracy = location.PrecisonVelocidad,
                DistanceSinceLast = location.Distancia,
                IdDevice = device.IdDevice,
                IdDriver = device.IdDriver,
                IdTrailer = device.IdTrailer,
                IdVehicle = device.IdVehicle,
                Latitude = location.Latitud,
                LocationTimeUTC = location.Hora,
                Longitude = location.Longitud,
                ProviderName = location.Provider.ToString(),
                Speed = location.Velocidad,
                State = device.State,
                DriverSlot = device.DriverSlot
            };
        }

        /// <summary>
        /// Changes the object passed in, then returns that same object. When location is not fully
        /// enabled, the provider is replaced by SepareFake2's origin so the report shows why. An
        /// exception returns the location unchanged.
        /// </summary>
        public CustomLocation ChangeProviderToLocation(CustomLocation location)
        {
            CustomLocation result = location;
            try
            {
                if (!IsLocationEnabled())
                {
                    result.Provider = SepareFake2();
                }
            }
            catch (Exception ex)
            {
                result = location;
                var logRepository = new LogRepository(DbPath);
                logRepository.SaveLog(LogContext.TrackingService, LogType.Error, "Error in ChangeProviderToLocation", ex);
            }
            return result;
        }
        /// <summary>
        /// True when location is switched on, checked only from Android P, and at least one of the
        /// GPS or network providers is enabled. Permissions are not considered here, unlike
        /// IsLocationEnabled.
        /// </summary>
        public bool AreProvidersEnabled()
        {
            bool result = false;
            try
            {
                var lm = _locationManager;
                if (lm != null)
                {
                    result = IsEnabledForAllVersions(lm) && (lm.IsProviderEnabled(LocationManager.GpsProvider) || lm.IsProviderEnabled(LocationManager.NetworkProvider));
                }
            }
            catch (Exception ex)
            {
                result = false;
                var logRepository = new LogRepository(DbPath);
                logRepository.SaveLog(LogContext.TrackingService, LogType.Error, "Error in AreProvidersEnabled", ex);
            }
            return result;
        }

        /// <summary>
        /// Maps the current state to a placeholder origin. Providers off or a missing
        /// LocationManager give Fake2. OnlyInUse gives OnlyInUse and Denied gives
        /// AppNoLocationPermission. When providers are on and permission is Granted, the Fake2
        /// default stays. An exception also gives Fake2.
        /// </summary>
        public OrigenLocation SepareFake2()
        {
            OrigenLocation result = OrigenLocation.Fake2;
            try
            {
                var lm = _locationManager;
                if (lm != null)
                {
                    if (!AreProvidersEnabled())
                    {
                        result = OrigenLocation.Fake2;
                    }
                    else
                    {
                        var locationPermissions = HasLocationPermissions();
                        if (locationPermissions == LocationPermissions.OnlyInUse)
                        {
                            result = OrigenLocation.OnlyInUse;
                        }
                        else if (locationPermissions == LocationPermissions.Denied)
                        {
                            result = OrigenLocation.AppNoLocationPermission;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                result = OrigenLocation.Fake2;
                var logRepository = new LogRepository(DbPath);
                logRepository.SaveLog(LogContext.TrackingService, LogType.Error, "Error in SepareFake2", ex);
            }
            return result;
        }

        /// <summary>
        /// True when no GPS fix has arrived since the timestamp was last cleared, or the newest is
        /// over 10 minutes old. For example, a fix 12 minutes ago gives true and one 9 minutes ago
        /// gives false. It returns false on exception, so FakeLooper then tries the real last-known
        /// fix.
        /// </summary>
        private bool IsFake1()
        {
            bool result = false;
            try
            {
                if (_LastLocationGpsTime == null)
                {
                    var logRepository = new LogRepository(DbPath);
                    logRepository.SaveLog(LogContext.TrackingService, LogType.Warning, "Es fake porque no hay ningua posicion");
                    result = true;
                }
                else
                {
                    var currentTime = DateTime.UtcNow;
                    var diffTimes = currentTime - _LastLocationGpsTime.Value; // La última vez que se recibió una señal de ubicación por GPS
                    if (diffTimes > TimeSpan.FromMinutes(10))
                    {
                        var logRepository = new LogRepository(DbPath);
                        logRepository.SaveLog(LogContext.TrackingService, LogType.Warning, $"Es fake porque tiene una diferencia de {(int)diffTimes.TotalMinutes} minutos");
                        result = true;
                    }
                }
            }
            catch (Exception ex)
            {
                result = false;
                var logRepository = new LogRepository(DbPath);
                logRepository.SaveLog(LogContext.TrackingService, LogType.Error, "Error in IsFake1", ex);
            }
            return result;
        }
        /// <summary>
        /// Strictest check in the class: location switched on, a GPS or network provider enabled,
        /// and permission Granted including background. It returns false on any exception.
        /// </summary>
        public bool IsLocationEnabled()
        {
            var result = false;
            try
            {
                var lm = _locationManager;
                if (lm != null)
                {
                    result = IsEnabledForAllVersions(lm) && (lm.IsProviderEnabled(LocationManager.GpsProvider) || lm.IsProviderEnabled(LocationManager.NetworkProvider)) && HasLocationPermissions() == LocationPermissions.Granted;
                }
            }
            catch (Exception ex)
            {
                result = false;
                var logRepository = new LogRepository(DbPath);
                logRepository.SaveLog(LogContext.TrackingService, LogType.Error, "Error in IsLocationEnabled", ex);
            }
            return result;
        }
        /// <summary>
        /// Granted needs fine, coarse and, from Android Q, background permission. Before Q,
        /// background counts as granted. Fine and coarse without background give OnlyInUse.
        /// Everything else, including coarse alone, gives Denied, and so does an exception.
        /// </summary>
        public LocationPermissions HasLocationPermissions()
        {
            LocationPermissions locationState = LocationPermissions.Denied;
            try
            {
                bool realGPSPermision = ContextCompat.CheckSelfPermission(_androidContext, Android.Manifest.Permission.AccessFineLocation) == Android.Content.PM.Permission.Granted;
                bool litePermision = ContextCompat.CheckSelfPermission(_androidContext, Android.Manifest.Permission.AccessCoarseLocation) == Android.Content.PM.Permission.Granted;
                bool backgroundPermision = Build.VERSION.SdkInt >= BuildVersionCodes.Q ? ContextCompat.CheckSelfPermission(_androidContext, Android.Manifest.Permission.AccessBackgroundLocation) == Android.Content.PM.Permission.Granted : true;
                if (realGPSPermision && litePermision && backgroundPermision)
                {
                    locationState = LocationPermissions.Granted;
                }
                else if (realGPSPermision && litePermision && !backgroundPermision)
                {
                    locationState = LocationPermissions.OnlyInUse;
                }
                else
                {
                    locationState = LocationPermissions.Denied;
                }
            }
            catch (Exception ex)
            {
                locationState = LocationPermissions.Denied;
                var logRepository = new LogRepository(DbPath);
                logRepository.SaveLog(LogContext.TrackingService, LogType.Error, "Error in HasLocationPermissions", ex);
            }
            return locationState;
        }
        /// <summary>
        /// Reads the device-wide location switch only on Android P and later, where LocationManager
        /// exposes it. Earlier versions report true, leaving the provider checks to decide. A null
        /// manager gives false.
        /// </summary>
        private bool IsEnabledForAllVersions(LocationManager lm)
        {
            bool result = false;
            try
            {
                if (lm != null)
                {
                    if (Build.VERSION.SdkInt >= BuildVersionCodes.P)
                    {
                        result = lm.IsLocationEnabled;
                    }
                    else
                    {
                        result = true;
                    }
                }
            }
            catch (Exception ex)
            {
                var logRepository = new LogRepository(DbPath);
                logRepository.SaveLog(LogContext.TrackingService, LogType.Error, "Error in IsEnabledForAllVersions", ex);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Stores a model for later sending only while the repository's CanSaveOflineLocation
        /// allows it. When the limit is reached, the location is dropped and a warning is logged.
        /// </summary>
        private void SaveOfflineLocation(OptimicedLocationModel location)
        {
            try
            {
                var repo = new LocationsRepository(DbPath);
                var canSaveLocation = repo.CanSaveOflineLocation();
                if (canSaveLocation)
                {
                    var logRepository = new LogRepository(DbPath);
                    logRepository.SaveLog(LogContext.TrackingService, LogType.Warning, $"Locations saved in Offline locations");
                    repo.SaveOfflineLocation(location);
                }
                else
                {
                    var logRepository = new LogRepository(DbPath);
                    logRepository.SaveLog(LogContext.TrackingService, LogType.Warning, $"Max offline locations are saved");
                }
            }
            catch (Exception ex)
            {
                var logRepository = new LogRepository(DbPath);
                logRepository.SaveLog(LogContext.TrackingService, LogType.Error, "Error in SaveOfflineLocation", ex);
            }
        }
        /// <summary>
        /// Turns an Android fix into a CustomLocation. A "fake1" provider maps to GetFake1 and a
        /// mock fix to GetFake3. Otherwise the fields are copied, and distance and the previous
        /// speed are measured against _LastLocation. It returns null on exception, for example when
        /// location is null.
        /// </summary>
        private CustomLocation LocationConstructor(Android.Locations.Location location)
        {
            CustomLocation result = null;
            try
            {
                if (location.Provider == "fake1")
                {
                    result = LocationUtils.GetFake1();
                }
                else if (location.IsFromMockProvider)
                {
                    result = LocationUtils.GetFake3();
                }
                else
                {
                    // Hora comes from the fix's epoch milliseconds. Distancia is metres to the
                    // last accepted fix, or 0 for the first. Any provider other than GPS, fused
                    // included, is labelled GSM. Speed accuracy is present only when the platform
                    // reports it.
                    result = new CustomLocation()
                    {
                        Hora = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(location.Time),
                        Altitud = location.Altitude,
                        Distancia = _LastLocation != null ? location.DistanceTo(_LastLocation) : 0,
                        Latitud = location.Latitude,
                        Longitud = location.Longitude,
                        Precision = location.Accuracy,
                        PrecisonVelocidad = HasSpeedAccuracy(location) ? (double?)location.SpeedAccuracyMetersPerSecond : null,
                        Velocidad = location.HasSpeed ? location.Speed : 0,
                        Provider = location.Provider == LocationManager.GpsProvider ? OrigenLocation.GPS : OrigenLocation.GSM,
                        VelocidadLastLocation = _LastLocation != null ? _LastLocation.Speed : 0,
                        LastLocationIsNull = _LastLocation == null
                    };
                }
            }
            catch (Exception ex)
            {
                var logRepository = new LogRepository(DbPath);
                logRepository.SaveLog(LogContext.TrackingService, LogType.Error, "Error in LocationConstructor", ex);
                result = null;
            }
            return result;
        }
        /// <summary>
        /// The speed-accuracy flag exists only from Android O. Older versions, or a failure reading
        /// it, report no accuracy so the value stays null.
        /// </summary>
        private bool HasSpeedAccuracy(Android.Locations.Location location)
        {
            try
            {
                if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
                {
                    return location.HasSpeedAccuracy;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Accepts a fix. It stores the fix, stamps the accepted time used by the inactivity
        /// thread, and starts the country check without waiting for it.
        /// </summary>
        private void SetLastLocation(Android.Locations.Location location)
        {
            _LastLocation = location;
            _LastLocationTime = DateTime.UtcNow;
            CheckCountryChanged(location);
        }
        /// <summary>
        /// async void started without awaiting by SetLastLocation, so callers never see its result
        /// or errors. It resolves the fix's country through Geocoder. If Geocoder is missing or
        /// throws, it falls back to the telephony network country. The first resolved address is
        /// stored silently. Later, CountryChanged is sent only when a non-empty code differs from a
        /// non-empty stored code.
        /// </summary>
        private async void CheckCountryChanged(Android.Locations.Location location)
        {
            try
            {
                bool cathError = false;
                var geocoderIsPresent = Geocoder.IsPresent;
                CustomAddress address = null;
                if (geocoderIsPresent)
                {
                    try
                    {
                        Geocoder geocoder = new Geocoder(_androidContext, Java.Util.Locale.Default);
                        var getFromLocationResults = await geocoder.GetFromLocationAsync(location.Latitude, location.Longitude, maxResults: 1);
                        var location_address = getFromLocationResults.ToList();
                        if (location_address != null && location_address.Count() > 0)
                        {
                            // Only the first geocoder result is used. LastCountryCode carries the
                            // previously stored country so receivers can see both.
                            address = location_address.Select(x => new CustomAddress()
                            {
                                City = x.Locality,
                                Country = x.CountryName,
                                CountryCode = x.CountryCode,
                                PostalCode = x.PostalCode,
                                Province = x.AdminArea,
                                IsFromGeocoder = true,
                                LastCountryCode = _LastCountry != null ? _LastCountry.CountryCode : string.Empty
                            }).FirstOrDefault();
                        }
                    }
                    catch (Exception ex)
                    {
                        var logRepository = new LogRepository(DbPath);
                        logRepository.SaveLog(LogContext.TrackingService, LogType.Error, "Error in Geocoder GetAdrress", ex);
                        cathError = true;
                    }
                }
                if (!geocoderIsPresent || cathError)
                {
                    var telephonyManager = (TelephonyManager)_androidContext.GetSystemService(Context.TelephonyService);
                    // The network country is used only on non-CDMA phones and only when it has
                    // exactly two characters. It is upper-cased, so "es" becomes "ES", before its
                    // name is looked up.
                    if (telephonyManager != null && telephonyManager.PhoneType != PhoneType.Cdma)
                    {
                        string country_code = telephonyManager.NetworkCountryIso ?? string.Empty;
                        if (country_code != string.Empty && country_code.Length == 2)
                        {
                            country_code = country_code.ToUpper();
                            address = new CustomAddress()
                            {
                                City = string.Empty,
                                Country = CountryTranslationsUtils.GetCountryNameNotTranslated(country_code),
                                CountryCode = country_code,
                                PostalCode = string.Empty,
                                Province = string.Empty,
                                IsFromGeocoder = false,
                                LastCountryCode = _LastCountry != null ? _LastCountry.CountryCode : string.Empty
                            };
                        }
                    }
                }
                if (address != null)
                {
                    var logRepository = new LogRepository(DbPath);
                    logRepository.SaveLog(LogContext.TrackingService, LogType.Error, $"No funciona porque el codigo que me llega es {address.CountryCode}");
                    // The first address is stored without notifying anyone. A stored entry with an
                    // empty code is never replaced, because the change branch requires a non-empty
                    // stored code.
                    if (_LastCountry == null)
                    {
                        _LastCountry = address;
                    }
                    else if (!string.IsNullOrEmpty(_LastCountry.CountryCode) && _LastCountry.CountryCode != address.CountryCode && !string.IsNullOrEmpty(address.CountryCode))
                    {
                        _LastCountry = address;
                        LocationHandlerModel model = new LocationHandlerModel(LocationHandlerEnum.CountryChanged, address);
                        NotifyHandler(model);
                    }
                }
            }
            catch (Exception ex)
            {
                var logRepository = new LogRepository(DbPath);
                logRepository.SaveLog(LogContext.TrackingService, LogType.Error, "Error in CheckCountryChanged", ex);
            }
        }

        /// <summary>
        /// Binding is not supported; clients start the service and reach it through the static
        /// members instead.
        /// </summary>
        public override IBinder OnBind(Android.Content.Intent intent)
        {
            return null;
        }
        /// <summary>
        /// Returns Sticky at once, so Android recreates the service after killing it. The real work
        /// runs on a new thread: registering listeners, and on success going foreground with a
        /// notification and restarting the inactivity thread. It also updates the Tracking banner
        /// on MainMenuPage and sends a placeholder when permissions are incomplete.
        /// </summary>
        public override StartCommandResult OnStartCommand(Android.Content.Intent intent, StartCommandFlags flags, int startId)
        {
            try
            {
                new Thread(new ThreadStart(() =>
                {
                    var startListeners = StartListeners();
                    if (startListeners)
                    {
                        var notificationIntent = new Android.Content.Intent(Android.App.Application.Context, typeof(MainActivity));
                        // Extras tell MainActivity which view to open when the notification is
                        // tapped. The request code keeps this PendingIntent separate from others
                        // the app creates.
                        notificationIntent.PutExtra(NotificationIntentsIds.ViewID.ToString(), 1001);
                        notificationIntent.PutExtra(NotificationIntentsIds.NotificationAction.ToString(), (int)NotificationActions.View);

                        PendingIntent pendingIntent = PendingIntent.GetActivity(Android.App.Application.Context, (int)NotificationIntentsIds.TrackingServiceIntent, notificationIntent, PendingIntentFlags.UpdateCurrent | PendingIntentFlags.Mutable);

                        Notification.Builder builder = new Notification.Builder(Android.App.Application.Context).SetContentTitle(Translations.app_name).SetContentText(Translations.gps_notification).SetSmallIcon(Resource.Drawable.icono_64_blanco).SetContentIntent(pendingIntent).SetOngoing(true).SetVisibility(NotificationVisibility.Secret).SetCategory(Notification.CategoryService);
                        // From Android O, notifications need a channel. It is created here at low
                        // importance without a badge, and the builder is bound to it.
                        if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
                        {
                            NotificationManager notNotification = (NotificationManager)GetSystemService(NotificationService);
                            NotificationChannel chan = new NotificationChannel(NotificationChannelsIds.TrackingServiceChannel.ToString(), "BelteRia Location Service", NotificationImportance.Low);
                            chan.SetShowBadge(false);
                            notNotification.CreateNotificationChannel(chan);

                            builder.SetChannelId(NotificationChannelsIds.TrackingServiceChannel.ToString());
                        }
                        Notification notif = builder.Build();
                        // OngoingEvent and NoClear keep the notification from being swiped away
                        // while the service runs.
                        notif.Flags = notif.Flags | NotificationFlags.OngoingEvent | NotificationFlags.NoClear;
                        // StartForeground and the inactivity thread restart are posted to the main
                        // thread. The log and the Started state below are set before those posted
                        // calls run.
                        MainThread.BeginInvokeOnMainThread(() =>
                        {
                            EnshureNoMoveLocationsThreadRunning(true);
                            StartForeground((int)NotificationIds.TrackingServiceNotification, notif);
                        });
                        var logRepository = new LogRepository(DbPath);
                        logRepository.SaveLog(LogContext.TrackingService, LogType.Log, "Foreground service started");
                        TrackingServiceOptimiced._ServiceStarted = ServiceState.Started;
                        // With full permission and GPS enabled in device settings, a visible
                        // Tracking banner is hidden. With OnlyInUse permission, a placeholder is
                        // sent and the banner is shown, even though listeners did start.
                        if (HasLocationPermissions() == LocationPermissions.Granted && new DeviceSettingsRepository(DbPath).IsGpsEnabled() && MainMenuPage.pageBinding?.Tracking != null && MainMenuPage.pageBinding.Tracking.Visible)
                        {
                            MainMenuPage.pageBinding.Tracking.Visible = false;
                        }
                        else if (HasLocationPermissions() == LocationPermissions.OnlyInUse)
                        {
                            SendLocation(LocationUtils.GetFakeOnlyInUse());
                            if (MainMenuPage.pageBinding?.Tracking != null && MainMenuPage.pageBinding.Tracking.Visible == false)
                            {
                                MainMenuPage.pageBinding.Tracking.Visible = true;
                            }
                        }
                    }
                    else
                    {
                        // Failure path. The reason is logged, and when permissions are incomplete
                        // a matching placeholder is sent once and the banner shown. With Granted
                        // permissions but no registration, for example when LocationManager is
                        // null, only the FailAtStart state is set.
                        var hasLocationPermissions = HasLocationPermissions();
                        string reason = hasLocationPermissions == LocationPermissions.Denied ?
                            "No location permissions" :
                            hasLocationPermissions == LocationPermissions.OnlyInUse ?
                                "Location permissions only when app is in use" :
                                "Tracking disabled for device";
                        var logRepository = new LogRepository(DbPath);
                        logRepository.SaveLog(LogContext.TrackingService, LogType.Warning, "Error in OnStartCommand", $"Imposible to start readers ex: {reason}");
                        if (hasLocationPermissions != LocationPermissions.Granted)
                        {
                            // Repeated failed starts do not resend the placeholder, because the
                            // first failure leaves the state at FailAtStart until a successful
                            // start changes it.
                            if (_ServiceStarted != ServiceState.FailAtStart)
                            {
                                if (hasLocationPermissions == LocationPermissions.OnlyInUse)
                                {
                                    SendLocation(LocationUtils.GetFakeOnlyInUse());
                                }
                                else if (hasLocationPermissions == LocationPermissions.Denied)
                                {
                                    SendLocation(LocationUtils.GetFakeAppNoLocationPermission());
                                }
                                else
                                {
                                    SendLocation(LocationUtils.GetFake2());
                                }
                            }
                            if (MainMenuPage.pageBinding?.Tracking != null && MainMenuPage.pageBinding.Tracking.Visible == false)
                            {
                                MainMenuPage.pageBinding.Tracking.Visible = true;
                            }
                        }
                        _ServiceStarted = ServiceState.FailAtStart;
                    }
                })).Start();
            }
            catch (Exception ex)
            {
                var logRepository = new LogRepository(DbPath);
                logRepository.SaveLog(LogContext.TrackingService, LogType.Error, "Error en OnStartCommand", ex);
            }
            return StartCommandResult.Sticky;
        }
        /// <summary>
        /// Only logs before delegating to the base stop.
        /// </summary>
        public override bool StopService(Intent name)
        {
            var logRepository = new LogRepository(DbPath);
            logRepository.SaveLog(LogContext.TrackingService, LogType.Warning, "Tracking Service has been stoped");
            return base.StopService(name);
        }

        /// <summary>
        /// Unregisters listeners, which also marks the service Closed, and flags the inactivity
        /// thread to stop. The thread ends after its current two-minute sleep.
        /// </summary>
        public override void OnDestroy()
        {
            base.OnDestroy();
            try
            {
                var logRepository = new LogRepository(DbPath);
                logRepository.SaveLog(LogContext.TrackingService, LogType.Log, "TrackingService OnDestroy");
                StopListeners();

                if (_NoMoveLocationsThread != null)
                {
                    _NoMoveLocationsThread.IsCanceled = true;
                    _NoMoveLocationsThread = null;
                }
            }
            catch (Exception ex)
            {
                var logRepository = new LogRepository(DbPath);
                logRepository.SaveLog(LogContext.TrackingService, LogType.Error, "Error in OnDestroy", ex);
            }
        }
        #endregion

        #region Listeners

        /// <summary>
        /// Listener for one provider. It extends Java.Lang.Object so Android can call it through
        /// ILocationListener. Callbacks arrive on the main thread, where StartListeners registered
        /// it. Every event is forwarded through NotifyHandler.
        /// </summary>
        private class LocationTrackingListener : Java.Lang.Object, ILocationListener
        {
            /// <summary>
            /// Origin given at registration. OnLocationChanged derives GPS or GSM from the fix's
            /// own provider string instead of this field.
            /// </summary>
            public OrigenLocation Provider;

            public LocationTrackingListener(OrigenLocation provider)
            {
                Provider = provider;
            }
            /// <summary>
            /// A null fix is recorded as a "fake1" placeholder and reported as GetFake1. Fixes
            /// whose provider string is passive are dropped. Any other fix updates the per-source
            /// timestamps and the raw fix, then is sent as LocationRecived for the handler to
            /// filter and accept.
            /// </summary>
            public void OnLocationChanged(Android.Locations.Location location)
            {
                try
                {
                    if (location == null)
                    {
                        _LastKnownLocation = new Android.Locations.Location("fake1");
                        TrackingServiceOptimiced.NotifyHandler(new LocationHandlerModel(LocationHandlerEnum.FakeLooperSendLocation, LocationUtils.GetFake1()));
                    }
                    else if (location.Provider != LocationManager.PassiveProvider)
                    {
                        LocationRecived(location.Provider == LocationManager.GpsProvider ? OrigenLocation.GPS : OrigenLocation.GSM);
                        _LastKnownLocation = location;
                        TrackingServiceOptimiced.NotifyHandler(new LocationHandlerModel(LocationHandlerEnum.LocationRecived, location));
                    }
                }
                catch (Exception ex)
                {
                    var logRepository = new LogRepository(DbPath);
                    logRepository.SaveLog(LogContext.TrackingService, LogType.Warning, "Error in OnLocationChanged", ex);
                }
            }
            /// <summary>
            /// Reports the provider name so the handler can react to the switch-off, then logs it.
            /// </summary>
            public void OnProviderDisabled(string provider)
            {
                TrackingServiceOptimiced.NotifyHandler(new LocationHandlerModel(LocationHandlerEnum.ProviderDisabled, provider));
                var logRepository = new LogRepository(DbPath);
                logRepository.SaveLog(LogContext.TrackingService, LogType.Warning, $"{provider} privider disabled");
            }
            public void OnProviderEnabled(string provider)
            {
                TrackingServiceOptimiced.NotifyHandler(new LocationHandlerModel(LocationHandlerEnum.ProviderEnabled, provider));
                var logRepository = new LogRepository(DbPath);
                logRepository.SaveLog(LogContext.TrackingService, LogType.Log, $"{provider} privider enabled");
            }

            public void OnStatusChanged(string provider, Availability status, Bundle extras)
            {
                var logRepository = new LogRepository(DbPath);
                logRepository.SaveLog(LogContext.TrackingService, LogType.Warning, $"{provider} privider estatus changed to {status}");
            }

            /// <summary>
            /// Stamps the per-source arrival time, which IsFake1 reads for GPS. Then it publishes
            /// both times to TrackingService.LastLocationDatesHandler when a subscriber exists.
            /// </summary>
            private void LocationRecived(OrigenLocation provider)
            {
                try
                {
                    if (provider == OrigenLocation.GPS)
                    {
                        _LastLocationGpsTime = DateTime.UtcNow;
                    }
                    else
                    {
                        _LastLocationGsmTime = DateTime.UtcNow;
                    }
                    if (ValvoLor.Services.TrackingService.LastLocationDatesHandler != null)
                    {
                        ValvoLor.Services.TrackingService.LastLocationDatesHandler.Invoke(this, new LastLocationsDates(_LastLocationGsmTime, _LastLocationGpsTime));
                    }
                }
                catch (Exception ex)
                {
                    var logRepository = new LogRepository(DbPath);
                    logRepository.SaveLog(LogContext.TrackingService, LogType.Error, "Error in LocationRecived", ex);
                }
            }
        }
        #endregion


        #region Custom threads
        /// <summary>
        /// Inactivity watchdog on a Java thread. Every two minutes it checks how long ago a
        /// location was last accepted or sent. After 15 quiet minutes it asks FakeLooper for a
        /// report, and on the fifth and tenth passes it also checks the chat connection. The tenth
        /// pass, if it triggers, ends the loop with a restart-flagged report.
        /// </summary>
        private class OptimicedNoMoveLocationsThread : Java.Lang.Thread
        {
            /// <summary>
            /// Own copy of the database path, resolved once in the constructor.
            /// </summary>
            public string DbPath;
            const LogContext _context = LogContext.OptimicedNoMoveLocationsThread;
            /// <summary>
            /// Checked only at the top of each loop pass. Setting it stops the thread after at most
            /// one more sleep and pass.
            /// </summary>
            public bool IsCanceled;
            /// <summary>
            /// If no location time exists yet, it is seeded with now, so the first trigger comes
            /// about 15 minutes later. Meanwhile FirstLocation sends an early report after 20
            /// seconds if no fix has been accepted.
            /// </summary>
            public OptimicedNoMoveLocationsThread()
            {
                DbPath = new DBPathService().GetDataBasePath();
                var logRepository = new LogRepository(DbPath);
                logRepository.SaveLog(LogContext.OptimicedNoMoveLocationsThread, LogType.Log, "Starting NoMoveLocationsThread");
                IsCanceled = false;
                if (!_LastLocationTime.HasValue)
                {
                    _LastLocationTime = DateTime.UtcNow;
                    TrackingServiceOptimiced.GetInstance().FirstLocation();
                }
            }
            /// <summary>
            /// Loops until cancelled, sleeping two minutes per pass. Exceptions end the thread
            /// after being logged, and nothing here restarts it.
            /// </summary>
            public override void Run()
            {
                try
                {
                    int counter = 1;
                    var logRepository = new LogRepository(DbPath);
                    logRepository.SaveLog(LogContext.OptimicedNoMoveLocationsThread, LogType.Warning, $"Thread entra en run");
                    while (!IsCanceled)
                    {
                        var sleepMinutes = TimeSpan.FromMinutes(2);
                        Task.Delay(sleepMinutes).Wait();
                        // A missing time counts as 15 minutes, so it triggers at once. The elapsed
                        // minutes are truncated. For example, 16.5 minutes gives 16, which is over
                        // 14 and sends a report. 14.9 gives 14, which waits for the next pass.
                        var minutesAgo = !_LastLocationTime.HasValue ? TimeSpan.FromMinutes(15) : (DateTime.UtcNow - _LastLocationTime.Value);
                        int minutesPassed = (int)minutesAgo.TotalMinutes;
                        if (minutesPassed > 14)
                        {
                            // The counter equals 10 only on the tenth pass. If that pass finds
                            // under 15 minutes, this restart branch is not reached on later
                            // passes.
                            bool hasToRestart = counter == 10;
                            logRepository.SaveLog(LogContext.OptimicedNoMoveLocationsThread, LogType.Log, $"Inactivity thread started {minutesPassed} minutes elapsed, is going to restart thread: {hasToRestart}");
                            TrackingServiceOptimiced.GetInstance().FakeLooper(hasToRestart);
                            // Passes 5 and 10 also ask the chat service to confirm SignalR is
                            // working, but only when that pass triggers a report.
                            if (counter == 5 || counter == 10)
                            {
                                ChatServiceOptimized.GetInstance().EnshureSignalRIsWorking();
                            }
                            if (hasToRestart)
                            {
                                IsCanceled = true;
                            }
                        }
                        else
                        {
                            logRepository.SaveLog(LogContext.OptimicedNoMoveLocationsThread, LogType.Log, $"Inactivity thread NOT started {minutesPassed} minutes elapsed");
                            logRepository.SaveLog(LogContext.OptimicedNoMoveLocationsThread, LogType.Warning, "Timespan Object : " + JsonConvert.SerializeObject(minutesAgo));
                        }
                        counter++;
                    }
                    logRepository.SaveLog(LogContext.OptimicedNoMoveLocationsThread, LogType.Warning, $"Thread abandona el while");
                }
                catch (Exception ex)
                {
                    var logRepository = new LogRepository(DbPath);
                    logRepository.SaveLog(LogContext.OptimicedNoMoveLocationsThread, LogType.Error, "Error in Run", ex);

                }
            }
            /// <summary>
            /// Logs and sets the flag. It does not interrupt the sleep, so Run exits after its
            /// current pass.
            /// </summary>
            public void Cancel()
            {
                var logRepository = new LogRepository(DbPath);
                logRepository.SaveLog(LogContext.OptimicedNoMoveLocationsThread, LogType.Log, "NoMoveLocationsThread canceled");
                IsCanceled = true;
            }
        }

        #endregion

    }
}
