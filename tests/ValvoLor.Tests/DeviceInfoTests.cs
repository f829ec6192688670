// Device information through the phone: the header's ConfigPopUp -> ShowDeviceInfo, the alias (ChangeAliasPopUp ->
// SaveDeviceAlias), the hidden taps that send the log and the database state, SystemDetailsPage (service version)
// and LogPage.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using FleetServer;
using MobileApi.Comun;
using Phone;
using Rg.Plugins.Popup.Services;
using ValvoLor.Droid;
using Xunit;
using static ValvoLor.Tests.ChatTests;

namespace ValvoLor.Tests;

[Collection("Phone")]
public class DeviceInfoTests : IClassFixture<FleetServerFixture>, IAsyncLifetime
{
    readonly FleetServerFixture _server;
    readonly StringWriter _output = new StringWriter();
    PhoneHost _phone;

    public DeviceInfoTests(FleetServerFixture server) => _server = server;

    FleetStore Store => FleetServerHost.StoreOf(_server.App);
    static string Db => new ValvoLor.Droid.Services.DBPathService().GetDataBasePath();
    Device ThisDevice => Store.FindDevice(new CommonRepository(Db).GetSerialNumber());

    public async Task InitializeAsync()
    {
        await LogIn("device-info-test-");
        _phone = new PhoneHost(_output);
        _phone.Start(typeof(MainActivity));
    }

    public Task DisposeAsync()
    {
        _phone?.Dispose();
        // the popup stack is one per process: a popup left open would stand over the next test's pages
        while (PopupNavigation.Instance.PopupStack.Count > 0) PopupNavigation.Instance.PopAsync().Wait();
        return Task.CompletedTask;
    }

    string Tap(string screen, string text, Func<string, bool> then)
    {
        _phone.Execute("tap " + Element(screen, text));
        return WaitFor(_phone, then);
    }

    string DeviceInfoPage()
    {
        var screen = WaitFor(_phone, s => s.Contains("MainMenuPage") && s.Contains("GARCIA LOPEZ, JUAN"));
        screen = Tap(screen, "(image no_one)", s => s.Contains("ConfigPopUp"));
        return Tap(screen, "(image info)", s => s.Contains("Alias del dispositivo") && !s.Contains("popup"));
    }

    void TapTimes(string screen, string text, int times)
    {
        var item = Element(screen, text);
        for (int n = 0; n < times; n++) _phone.Execute("tap " + item);
    }

    bool Toast(string text) => LoginTests.WaitUntil(() => _output.ToString().Contains("toast: " + text));

    [Fact]
    public void ChangeAlias_SavesItOnTheServerAndShowsIt()
    {
        var alias = "Cab " + Guid.NewGuid().ToString("N").Substring(0, 6);
        var screen = Tap(DeviceInfoPage(), "(image edit)", s => s.Contains("ChangeAliasPopUp"));

        _phone.Execute("type " + Element(screen, "entry:") + " " + alias);
        screen = Tap(screen, "Guardar", s => !s.Contains("popup") && s.Contains(alias));

        Assert.True(Toast("Alias guardado correctamente"));
        Assert.Equal(alias, ThisDevice.Alias);
        Assert.Equal(alias, new CommonRepository(Db).GetDeviceAlias());
    }

    [Fact]
    public void ChangeAlias_Empty_ShowsItsMessageAndKeepsTheAlias()
    {
        var before = ThisDevice.Alias;
        var screen = Tap(DeviceInfoPage(), "(image edit)", s => s.Contains("ChangeAliasPopUp"));

        _phone.Execute("tap " + Element(screen, "Guardar"));

        Assert.True(Toast("No has sido capaz de guardar el alias"));
        Assert.Contains("popup ChangeAliasPopUp", _phone.ShowScreen());
        Assert.Equal(before, ThisDevice.Alias);
    }

    [Fact]
    public void Version_TappedTenTimes_SendsTheLog()
    {
        var screen = DeviceInfoPage();
        int before = Store.Uploads.Count(u => u.Kind == "log");

        TapTimes(screen, "Versión", 10);

        Assert.True(Toast("LOG enviado correctamente"));
        Assert.Equal(before + 1, Store.Uploads.Count(u => u.Kind == "log"));
    }

    [Fact]
    public void Driver_TappedTenTimes_SendsTheDatabaseState()
    {
        var screen = DeviceInfoPage();

        TapTimes(screen, "tap: driver /", 10);

        Assert.True(Toast("LOG enviado correctamente"));
        Assert.Contains(Store.Uploads, u => u.Kind == "database-state" && u.DeviceSerial == ThisDevice.Serial);
    }

    [Fact]
    public void DeviceNumber_TappedTenTimes_OpensSystemDetailsWithServiceVersionAndItsLog()
    {
        var screen = DeviceInfoPage();

        TapTimes(screen, "Número de dispositivo", 10);
        screen = WaitFor(_phone, s => s.Contains("SystemDetailsPage") && s.Contains("API version / " + Store.Settings.ServiceVersion));
        screen = Tap(screen, "row: Show Log", s => s.Contains("LogPage") && s.Contains("row: "));

        Assert.Contains("Calling WS. Method: Account\\GetServiceVersion", screen);
    }
}
