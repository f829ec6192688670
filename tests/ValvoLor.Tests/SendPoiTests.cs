// Positions and POIs through the phone: SendPoiPage sends a POI at the last position (AddPOI); without network it is
// kept and SystemDetailsPage's row sends it; a position in another country notifies the country change.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using FleetServer;
using MobileApi.SqLite.Repository;
using Phone;
using ValvoLor.Droid;
using Xunit;
using static ValvoLor.Tests.ChatTests;

namespace ValvoLor.Tests;

[Collection("Phone")]
public class SendPoiTests : IClassFixture<FleetServerFixture>, IAsyncLifetime
{
    readonly FleetServerFixture _server;
    readonly StringWriter _output = new StringWriter();
    PhoneHost _phone;

    public SendPoiTests(FleetServerFixture server) => _server = server;

    public async Task InitializeAsync()
    {
        await LogIn("poi-test-");
        LoginTests.AllowLocation();
        _phone = new PhoneHost(_output);
        _phone.Start(typeof(MainActivity));
    }

    public Task DisposeAsync()
    {
        _phone?.Dispose();
        Android.Locations.Geocoder.Resolver = null;
        return Task.CompletedTask;
    }

    FleetStore Store => FleetServerHost.StoreOf(_server.App);
    static string Db => new ValvoLor.Droid.Services.DBPathService().GetDataBasePath();
    string Serial => new MobileApi.Comun.CommonRepository(Db).GetSerialNumber();

    string Tap(string screen, string text, Func<string, bool> next)
    {
        Assert.True(_phone.Execute("tap " + Element(screen, text)));
        return WaitFor(_phone, next);
    }

    /// <summary>The phone at a place: the fix is given again until the tracking service, listening once it has started,
    /// has sent it to the server.</summary>
    void At(string place, double latitude) => Assert.True(LoginTests.WaitUntil(() =>
    {
        _phone.Execute("gps " + place);
        return LoginTests.WaitUntil(() => Store.Locations.Any(l => l.DeviceSerial == Serial && !l.IsPoi && l.Data.Value<double>("Latitude") == latitude), 3);
    }, 40));

    /// <summary>The main menu -> SendPoiMenuPage -> SendPoiPage: the comment typed and saved at the last position.</summary>
    void SavePoi(string comment, bool offline = false)
    {
        var menu = DocumentsTests.MainMenu(_phone, "Enviar foto al POI");
        At("41.6488 -0.8891 0", 41.6488);
        if (offline) _phone.Execute("net off");
        var poiMenu = Tap(menu, "Enviar foto al POI", s => s.Contains("SendPoiMenuPage"));
        var page = Tap(poiMenu, "Add POI", s => s.Contains("SendPoiPage") && s.Contains("Guardar POI"));
        _phone.Execute("type " + Element(page, "editor:") + " " + comment);
        _output.GetStringBuilder().Clear();
        Tap(page, "Guardar POI", s => _output.ToString().Contains("toast:"));
    }

    [Fact]
    public void Poi_SavedAtTheLastPosition_GoesToTheServerWithItsComment()
    {
        SavePoi("Loading dock closed");

        Assert.Contains("toast: El POI se ha guardado con éxito", _output.ToString());
        var poi = Store.Locations.Last(l => l.DeviceSerial == Serial && l.IsPoi).Data;
        Assert.Equal("Loading dock closed", poi.Value<string>("Description"));
        Assert.Equal(41.6488, poi.Value<double>("Latitude"), 4);
        Assert.Equal(11, poi.Value<int>("IdDriver"));
    }

    [Fact]
    public void Poi_WithoutNetwork_IsKeptAndSystemDetailsSendsIt()
    {
        SavePoi("Fuel station full", offline: true);
        Assert.Contains("toast: El POI se ha listado entre mis POIs.", _output.ToString());
        Assert.Single(new LocationsRepository(Db).GetOfflinePois());
        _phone.Execute("net on");

        var menu = WaitFor(_phone, s => s.Contains("SendPoiMenuPage") && !s.Contains("popup")); // the header's driver opens the config
        var config = Tap(menu, "(image no_one)", s => s.Contains("ConfigPopUp"));
        var info = Tap(config, "(image info)", s => s.Contains("Número de dispositivo") && !s.Contains("popup"));
        for (int i = 0; i < 10; i++) _phone.Execute("tap " + Element(info, "Número de dispositivo"));
        var details = WaitFor(_phone, s => s.Contains("SystemDetailsPage") && s.Contains("Send pending offline locations"));
        Tap(details, "Send pending offline locations", s => _output.ToString().Contains("toast: Se han guardado localizaciones sin conexión"));

        Assert.Contains(Store.Locations, l => l.DeviceSerial == Serial && l.IsPoi && l.Data.Value<string>("Description") == "Fuel station full");
        Assert.Empty(new LocationsRepository(Db).GetOfflinePois());
    }

    [Fact]
    public void Position_InAnotherCountry_NotifiesTheCountryChange()
    {
        DocumentsTests.MainMenu(_phone, "GARCIA LOPEZ, JUAN");
        At("42.43 1.70 80 ES España", 42.43);

        _phone.Execute("gps 42.47 1.95 80 FR France");
        var screen = WaitFor(_phone, s => s.Contains("Cambiar de conductor / usuario") && s.Contains("(France)"));

        Assert.Contains("(France)", screen);
        Assert.True(new FenveToRepository(Db).HasCountryChangeNotification());
    }
}
