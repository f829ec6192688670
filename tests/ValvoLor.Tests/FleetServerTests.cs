// Runs 003's MobileApi against the fleet web service stand-in (stubs/FleetServer), started in this process on
// a free loopback port; FLEET_SERVICE_URL points the app's ServiceConstants at it.
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using FleetServer;
using Microsoft.AspNetCore.Builder;
using MobileApi.SqLite.Repository;
using MobileApi.SqLite.Tables;
using MobileApi.WS.Models;
using MobileApi.WS.Models.DeviceConfiguration;
using MobileApi.WS.Models.FileDownlod;
using Xunit;

namespace ValvoLor.Tests;

static class FleetServiceUrl
{
    /// <summary>ServiceConstants reads FLEET_SERVICE_URL once: give it a free loopback port before any test runs.</summary>
    [ModuleInitializer]
    internal static void Init()
    {
        if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("FLEET_SERVICE_URL"))) return;
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Environment.SetEnvironmentVariable("FLEET_SERVICE_URL", $"http://127.0.0.1:{port}");
    }
}

/// <summary>One fleet server per test process on FLEET_SERVICE_URL, shared by every class that takes this fixture.</summary>
public sealed class FleetServerFixture : IAsyncLifetime
{
    static readonly System.Threading.SemaphoreSlim Gate = new System.Threading.SemaphoreSlim(1, 1);
    static WebApplication _shared;
    static int _users;
    static readonly string SharedUploads = Path.Combine(Path.GetTempPath(), "fleet-test-uploads-" + Guid.NewGuid().ToString("N"));

    public WebApplication App => _shared;
    public string Url => Environment.GetEnvironmentVariable("FLEET_SERVICE_URL");
    public string Uploads => SharedUploads;

    public async Task InitializeAsync()
    {
        await Gate.WaitAsync();
        try
        {
            if (_users++ == 0)
            {
                _shared = FleetServerHost.Build(Array.Empty<string>(), Url, Path.Combine(AppContext.BaseDirectory, "seed.json"), SharedUploads);
                await _shared.StartAsync();
            }
        }
        finally { Gate.Release(); }
    }

    public async Task DisposeAsync()
    {
        await Gate.WaitAsync();
        try
        {
            if (--_users == 0)
            {
                await _shared.StopAsync();
                await _shared.DisposeAsync();
                _shared = null;
            }
        }
        finally { Gate.Release(); }
    }
}

// MobileApi keeps its database path in a static field: these tests run alone.
[CollectionDefinition("FleetServer", DisableParallelization = true)]
public class FleetServerCollection { }

[Collection("FleetServer")]
public class FleetServerTests : IClassFixture<FleetServerFixture>
{
    readonly FleetServerFixture _server;
    public FleetServerTests(FleetServerFixture server) => _server = server;

    static string NewDb()
    {
        // 003's dbController creates the tables only for the first database file of a process (sqlite-net's table
        // mappings are process-wide), so a test's own file gets them here
        var path = Path.Combine(Path.GetTempPath(), "fleet-test-" + Guid.NewGuid().ToString("N") + ".db");
        using var conn = new SQLite.SQLiteConnection(path, true);
        conn.CreateTable<DeviceInformation>(); conn.CreateTable<LogedAccount>(); conn.CreateTable<LogModel>(); conn.CreateTable<SavedLocations>();
        conn.CreateTable<SettingsEstates>(); conn.CreateTable<DeviceSettings>(); conn.CreateTable<SavedFilesModel>(); conn.CreateTable<FenveTos>();
        return path;
    }

    static LoginModel LoginAs(string user, string password, string phone) => new LoginModel
    {
        Client = "B00000001", User = user, Password = password, DeviceID = phone, Language = "es",
        Manufacturer = "Test", Model = "TestPhone", Platform = "Android", SystemVersion = "13", AppVersion = "1.0"
    };

    [Fact]
    public async Task Login_lists_vehicles_and_uploads_a_file_the_server_keeps()
    {
        var db = NewDb();
        var api = new MobileApi.WS.MobileApi(db);

        var login = await api.Login(LoginAs("demo", "demo", "TEST-PHONE-" + Guid.NewGuid().ToString("N")));
        Assert.NotNull(login);
        Assert.True(login.Success && login.IsValid && login.HasContract && !login.IsOnBlackList);
        Assert.False(string.IsNullOrEmpty(login.Token));
        Assert.Equal(1001, login.Numcli);

        // what the login page does with the answer
        new DeviceRepository(db).SetDeviceInfo(new DeviceInformation { DeviceSN = login.SerialNumber, IdDevice = int.Parse(login.SerialNumber) });
        new LogedAccountRepository(db).SetLoggedAccount(login, "B00000001", "demo", "demo");

        var vehicles = await api.GetVehicles(new GetVehiclesModel { Numcli = login.Numcli, UserId = login.UserId });
        Assert.NotNull(vehicles);
        Assert.Contains(vehicles.Vehicles, v => v.ID == 21 && v.Label == "1234-BCD");

        var content = new byte[] { 0x76, 0x01, 0x02, 0x03, 0x04, 0x05 };
        var sent = await api.SendFile(new DigitalFileInfoModel { DeviceID = login.SerialNumber, FileName = "C_test.ddd", AppVersion = "1.0" },
            new FileWithName(content, "C_test.ddd"));
        Assert.NotNull(sent);
        Assert.True(sent.Success);

        var kept = Directory.GetFiles(_server.Uploads, "*C_test.ddd", SearchOption.AllDirectories);
        Assert.Single(kept);
        Assert.Equal(content, File.ReadAllBytes(kept[0]));
        Assert.Contains(login.SerialNumber, kept[0]);
    }

    [Fact]
    public async Task Wrong_password_gets_no_token_and_calls_without_one_are_refused()
    {
        var db = NewDb();
        var api = new MobileApi.WS.MobileApi(db);

        var login = await api.Login(LoginAs("demo", "wrong", "TEST-PHONE-X"));
        Assert.NotNull(login);
        Assert.False(login.IsValid);
        Assert.True(string.IsNullOrEmpty(login.Token));

        Assert.Null(await api.GetVehicles(new GetVehiclesModel { Numcli = 1001, UserId = 1 }));
    }
}
