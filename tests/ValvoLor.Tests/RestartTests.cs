// The phone restarted, the app crashing and the old app's database, through the phone: after the boot broadcast
// RestartReciver relaunches the app (or, without the overlay permission, posts its notification, whose tap starts the
// app: App(NotificationIds)); an uncaught exception is logged and the CSV log uploaded; on a start with nobody logged
// in AndroidMigration carries the old app's tables (stubs/OldDatabase) into the new ones; the permissions allowed on
// the app's settings screen hold at the next start.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Android;
using FleetServer;
using MobileApi.Comun;
using MobileApi.SqLite.Repository;
using Phone;
using ValvoLor.Droid;
using ValvoLor.Droid.Migration;
using Xunit;
using static ValvoLor.Tests.ChatTests;
using static ValvoLor.Tests.LoginTests;

namespace ValvoLor.Tests;

[Collection("Phone")]
public class RestartTests : IClassFixture<FleetServerFixture>, IAsyncLifetime
{
    readonly FleetServerFixture _server;
    readonly StringWriter _output = new StringWriter();
    PhoneHost _phone;

    public RestartTests(FleetServerFixture server) => _server = server;

    public async Task InitializeAsync()
    {
        await LogIn("restart-test-");
        _phone = new PhoneHost(_output);
        _phone.Start(typeof(MainActivity));
    }

    public Task DisposeAsync()
    {
        _phone?.Dispose();
        AndroidHost.CanDrawOverlays = true;
        return Task.CompletedTask;
    }

    FleetStore Store => FleetServerHost.StoreOf(_server.App);
    static string Db => new ValvoLor.Droid.Services.DBPathService().GetDataBasePath();
    string Serial => new CommonRepository(Db).GetSerialNumber();

    bool RestartLocationSent() =>
        Store.Locations.Any(l => l.DeviceSerial == Serial && l.Data.Value<string>("ProviderName") == "RestartLocation");

    [Fact]
    public void Boot_WithOverlayPermission_RelaunchesTheAppWhichSendsTheRestartLocation()
    {
        DocumentsTests.MainMenu(_phone, "GARCIA LOPEZ, JUAN");
        _phone.Execute("gps 41.6488 -0.8891 0");

        _phone.Execute("boot");

        Assert.Contains("== the app is closed ==", _output.ToString());
        WaitFor(_phone, s => s.Contains("CustomLogedPage > MainMenuPage") && s.Contains("GARCIA LOPEZ, JUAN"));
        Assert.True(WaitUntil(RestartLocationSent));
    }

    [Fact]
    public void Boot_WithoutOverlayPermission_NotifiesAndTheTapStartsTheApp()
    {
        DocumentsTests.MainMenu(_phone, "GARCIA LOPEZ, JUAN");
        AndroidHost.CanDrawOverlays = false;

        _phone.Execute("boot");
        var shade = WaitFor(_phone, s => s.Contains("El telefono se ha reiniciado"));
        Assert.Null(_phone.Activity);
        _phone.Execute("notify tap " + Regex.Match(shade, @"\((\d+)\) [^\n]*El telefono se ha reiniciado").Groups[1].Value);

        WaitFor(_phone, s => s.Contains("CustomLogedPage > MainMenuPage") && s.Contains("GARCIA LOPEZ, JUAN"));
        Assert.True(WaitUntil(RestartLocationSent));
    }

    [Fact]
    public void Permissions_AllowedOnTheAppsSettingsScreen_HoldAtTheNextStart()
    {
        var menu = DocumentsTests.MainMenu(_phone, "GARCIA LOPEZ, JUAN");
        _phone.Execute("tap " + Element(menu, "(image gps)"));
        foreach (var permission in new[] { "FINE", "COARSE", "BACKGROUND" })
            _phone.Execute("tap " + Element(WaitFor(_phone, s => s.Contains("app details settings")), $"allow android.permission.ACCESS_{permission}_LOCATION"));
        _phone.Execute("back");
        _phone.Dispose();

        // a new phone process: it knows no more of the app's permissions than its home folder kept
        var home = AndroidHost.DataDirectory;
        PhoneHost.SetHome(Path.Combine(home, "another-phone"));
        PhoneHost.SetHome(home);
        _phone = new PhoneHost(_output);
        _phone.Start(typeof(MainActivity));
        DocumentsTests.MainMenu(_phone, "GARCIA LOPEZ, JUAN");

        Assert.True(WaitUntil(() => {
            _phone.Execute("gps 41.6488 -0.8891 60");
            return WaitUntil(() => Store.Locations.Any(l => l.DeviceSerial == Serial && l.Data.Value<string>("ProviderName") == "GPS"), 3);
        }, 40));
    }

    [Fact]
    public void UncaughtException_IsLoggedAndTheCsvLogUploaded()
    {
        DocumentsTests.MainMenu(_phone, "GARCIA LOPEZ, JUAN");
        int logs = Store.Uploads.Count(u => u.Kind == "log");

        Xamarin.Forms.Device.BeginInvokeOnMainThread(() => throw new InvalidOperationException("The brakes failed"));

        Assert.True(WaitUntil(() => _phone.Crash != null));
        Assert.Contains(new LogRepository(Db).GetLogList(), l => l.Type == LogType.Fatal && l.Exception.Contains("The brakes failed"));
        Assert.True(WaitUntil(() => Store.Uploads.Count(u => u.Kind == "log") > logs));
        Assert.Contains("The brakes failed", File.ReadAllText(Store.Uploads.Last(u => u.Kind == "log").Path));
    }

    [Fact]
    public void OldAppsDatabase_OnAStartWithNobodyLoggedIn_IsCarriedOverAndTheDriverGoesOn()
    {
        _phone.Dispose();
        PhoneHost.SetHome(Path.Combine(Path.GetTempPath(), "migration-test-" + Guid.NewGuid().ToString("N")));
        var old = new AndroidMigration().GetOldDbPath();
        Directory.CreateDirectory(Path.GetDirectoryName(old));
        File.Copy(Path.Combine(Path.GetDirectoryName(CardImage), "..", "OldDatabase", "qualanexMobile.db"), old, true);

        var device = Store.FindDevice("5001"); // as the server keeps it from the old app
        (device.DriverId, device.VehicleId) = (11, 21);
        _phone = new PhoneHost(_output);
        _phone.Start(typeof(MainActivity));

        WaitFor(_phone, s => s.Contains("CustomLogedPage > MainMenuPage") && s.Contains("GARCIA LOPEZ, JUAN"));
        Assert.False(File.Exists(old));
        Assert.Equal("Old cab phone", new CommonRepository(Db).GetDeviceAlias());
        // the old app's pending locations go out as offline ones with the app's next location
        Assert.True(WaitUntil(() => Store.Locations.Where(l => l.DeviceSerial == "5001" && l.Data.Value<double>("Altitude") == 210)
            .Select(l => l.Data.Value<double>("Latitude")).Distinct().Count() == 2));
        Assert.NotEqual("token-of-the-old-app", new LogedAccountRepository(Db).GetLoggedAccount().Token);
    }
}
