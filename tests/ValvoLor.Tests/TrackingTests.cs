// Location tracking through 005's TrackingServiceOptimiced on the host stand-in: a new position is filtered, kept in
// the offline table while the network is off, sent to the fleet web service stand-in with the driver, vehicle and
// state (the kept ones going with it once the network is back).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.Locations;
using FleetServer;
using MobileApi.Comun.BindingModels;
using MobileApi.Comun.Enums;
using MobileApi.SqLite.Repository;
using MobileApi.SqLite.Tables;
using MobileApi.WS.Enums;
using MobileApi.WS.Models;
using MobileApi.WS.Models.DeviceConfiguration.UserConfiguration;
using ValvoLor.Droid.Services;
using Xamarin.Essentials;
using Xunit;

namespace ValvoLor.Tests;

[CollectionDefinition("Tracking", DisableParallelization = true)]
public class TrackingCollection { }

// The network switch, the phone's home and the geocoder are the process's own: these tests run alone.
[Collection("Tracking")]
public class TrackingTests : IClassFixture<FleetServerFixture>, IAsyncLifetime
{
    readonly FleetServerFixture _server;
    readonly string _home = Path.Combine(Path.GetTempPath(), "tracking-test-" + Guid.NewGuid().ToString("N"));
    string _serial;
    string _db;
    TrackingServiceOptimiced _tracking;

    static TrackingTests()
    {
        // Forms' DependencyService (the app's database path) finds 005's services through the platform services
        try { _ = Xamarin.Forms.Device.PlatformServices; }
        catch (InvalidOperationException) { Xamarin.Forms.Device.PlatformServices = new Phone.PhonePlatformServices(new Phone.UiLoop()); }
    }

    public TrackingTests(FleetServerFixture server) => _server = server;

    public async Task InitializeAsync()
    {
        Phone.PhoneHost.SetHome(_home);
        Directory.CreateDirectory(Path.Combine(_home, "Documents")); // SpecialFolder.Personal on Linux: $HOME/Documents, when it exists
        Connectivity.NetworkAccess = NetworkAccess.Internet;
        _db = new DBPathService().GetDataBasePath();

        // what the login and driver pages do: log in, then take driver 11 and vehicle 21
        var api = new MobileApi.WS.MobileApi(_db);
        var login = await api.Login(new LoginModel
        {
            Client = "B00000001", User = "demo", Password = "demo", DeviceID = "TRACKING-" + Guid.NewGuid().ToString("N"), Language = "es",
            Manufacturer = "Test", Model = "TestPhone", Platform = "Android", SystemVersion = "13", AppVersion = "1.0"
        });
        _serial = login.SerialNumber;
        new DeviceRepository(_db).SetDeviceInfo(new DeviceInformation { DeviceSN = login.SerialNumber, IdDevice = int.Parse(login.SerialNumber) });
        new LogedAccountRepository(_db).SetLoggedAccount(login, "B00000001", "demo", "demo");
        var config = await api.SaveUserConfiguration(new SaveUserConfigurationModel
        {
            DeviceID = login.SerialNumber, Numcli = login.Numcli, SelectedDriverID = 11, SelectedVehicleID = 21, SelectedTrailerID = -1
        });
        Assert.True(new LogedAccountRepository(_db).SaveConfiguration(config.DeviceConfig));
        new DeviceRepository(_db).SaveDeviceState(new SelectedStateModel { State = State.Loading });

        _tracking = new TrackingServiceOptimiced();
    }

    public Task DisposeAsync()
    {
        Connectivity.NetworkAccess = NetworkAccess.Internet;
        Geocoder.Resolver = null;
        // the service made here is no running service of the host: the next phone's app must find none (as a new process
        // does), or its GetInstance hands it this one and never starts the tracking
        typeof(TrackingServiceOptimiced).GetField("_Instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        return Task.CompletedTask;
    }

    static Location Fix(double latitude, double longitude, float accuracy = 10, float speed = 20) =>
        new Location(LocationManager.GpsProvider) { Latitude = latitude, Longitude = longitude, Accuracy = accuracy, Speed = speed };

    Task Moved(Location fix) => _tracking.HandlerNotified(new LocationHandlerModel(LocationHandlerEnum.LocationRecived, fix));

    List<LocationRecord> ServerPositions()
    {
        var store = FleetServerHost.StoreOf(_server.App);
        lock (store.Lock) return store.Locations.Where(l => l.DeviceSerial == _serial && !l.IsPoi).ToList();
    }

    int Offline() => new LocationsRepository(_db).GetOfflineLocations().Count;

    static async Task<bool> Within(TimeSpan limit, Func<bool> done)
    {
        for (var end = DateTime.UtcNow + limit; !done(); await Task.Delay(50))
            if (DateTime.UtcNow > end) return false;
        return true;
    }

    [Fact]
    public async Task A_position_kept_offline_without_network_goes_to_the_server_with_the_next_one()
    {
        Connectivity.NetworkAccess = NetworkAccess.None;
        await Moved(Fix(40.4168, -3.7038));
        Assert.Equal(1, Offline());
        Assert.Empty(ServerPositions());

        Connectivity.NetworkAccess = NetworkAccess.Internet;
        await Moved(Fix(40.4300, -3.7038));

        Assert.True(await Within(TimeSpan.FromSeconds(10), () => ServerPositions().Count == 2 && Offline() == 0));
        var sent = ServerPositions().Select(p => p.Data).ToList();
        Assert.Equal(new[] { 40.43, 40.4168 }, sent.Select(p => p.Value<double>("Latitude")));
        Assert.All(sent, p => Assert.Equal(11, p.Value<int?>("IdDriver")));
        Assert.All(sent, p => Assert.Equal(21, p.Value<int?>("IdVehicle")));
        Assert.All(sent, p => Assert.Equal((int)State.Loading, p.Value<int>("State")));
    }

    [Fact]
    public async Task A_position_less_than_50_m_from_the_last_sent_is_dropped()
    {
        Connectivity.NetworkAccess = NetworkAccess.None;
        await Moved(Fix(40.4168, -3.7038));
        await Moved(Fix(40.4170, -3.7038));
        Assert.Equal(1, Offline());
    }

    [Fact]
    public async Task An_inaccurate_position_while_standing_still_is_dropped()
    {
        Connectivity.NetworkAccess = NetworkAccess.None;
        await Moved(Fix(40.4168, -3.7038));
        await Moved(Fix(40.4300, -3.7038, accuracy: 100, speed: 0));
        Assert.Equal(1, Offline());
    }
}
