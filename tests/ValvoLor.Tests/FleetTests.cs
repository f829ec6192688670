// Fleet trips and cargos through the phone: the fleet menu's declare load / declare unload (TravelsPage ->
// CargoDetailsPage -> SetCargoLoaded / SetCargoUnloaded, with the chat message to the office) and the trip incidence
// (TripIncidencePage -> FleetUploaderPage with the camera's photo, cropped on CropImagePage, sent with SendFleetFiles;
// kept pending when it can't be sent).
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using FleetServer;
using MobileApi.SqLite.Repository;
using MobileApi.WS.Models.FleetManagement;
using Phone;
using ValvoLor.Droid;
using Xunit;
using static ValvoLor.Tests.ChatTests;

namespace ValvoLor.Tests;

[Collection("Phone")]
public class FleetTests : IClassFixture<FleetServerFixture>, IAsyncLifetime
{
    readonly FleetServerFixture _server;
    readonly StringWriter _output = new StringWriter();
    PhoneHost _phone;

    public FleetTests(FleetServerFixture server) => _server = server;

    public async Task InitializeAsync()
    {
        await LogIn("fleet-test-");
        _phone = new PhoneHost(_output);
        _phone.Start(typeof(MainActivity));
    }

    public Task DisposeAsync()
    {
        _phone?.Dispose();
        Xamarin.Essentials.Connectivity.NetworkAccess = Xamarin.Essentials.NetworkAccess.Internet;
        return Task.CompletedTask;
    }

    FleetStore Store => FleetServerHost.StoreOf(_server.App);

    /// <summary>Cargo 8802 of trip 501 (driver 11), put in the given state.</summary>
    CargoModel Cargo8802(CargoState state)
    {
        lock (Store.Lock)
        {
            var cargo = Store.Customers.SelectMany(c => c.Trips).SelectMany(t => t.Cargos).Single(x => x.ID_Client == 8802);
            cargo.State = state;
            return cargo;
        }
    }

    string Tap(string screen, string text)
    {
        var n = Element(screen, text);
        Assert.NotEmpty(n);
        _phone.Execute("tap " + n);
        return _phone.ShowScreen();
    }

    string OpenFleetMenu(string button)
    {
        var menu = WaitFor(_phone, s => s.Contains("MainMenuPage") && s.Contains("trip_management"));
        Tap(menu, "trip_management");
        return Tap(WaitFor(_phone, s => s.Contains("FleetMenuPage")), button);
    }

    bool WaitUntil(Func<bool> done, int seconds = 60)
    {
        var clock = Stopwatch.StartNew();
        while (!done() && clock.Elapsed < TimeSpan.FromSeconds(seconds)) _phone.ShowScreen();
        return done();
    }

    [Fact]
    public void DeclareLoad_FromTheFleetMenu_MarksTheCargoLoadedAndTellsTheOffice()
    {
        var cargo = Cargo8802(CargoState.None);
        OpenFleetMenu("(image load)");
        var travels = WaitFor(_phone, s => s.Contains("TravelsPage") && s.Contains("/ 8802 /"));
        var details = Tap(travels, "/ 8802 /");
        details = WaitFor(_phone, s => s.Contains("CargoDetailsPage") && s.Contains("Chilled yoghurt"));
        Assert.Contains("label: 9,000.00", details); // the product's weight in its column

        Tap(details, "(image load)");
        Tap(WaitFor(_phone, s => s.Contains("popup PopUpView")), "tap: Si");

        Assert.True(WaitUntil(() => { lock (Store.Lock) return cargo.State == CargoState.Loaded; }));
        Assert.True(WaitUntil(() => { lock (Store.Lock) return Store.Chat.Any(m => m.DriverId == 11 && !m.FromOffice && m.Message.Contains(": 8802,")); }));
        WaitFor(_phone, s => s.Contains("TravelsPage"));
    }

    [Fact]
    public void DeclareUnload_ListsTheLoadedCargoAndMarksItUnloaded()
    {
        var cargo = Cargo8802(CargoState.Loaded);
        OpenFleetMenu("(image unload)");
        var travels = WaitFor(_phone, s => s.Contains("TravelsPage") && s.Contains("/ 8802 /"));
        var details = Tap(travels, "/ 8802 /");
        details = WaitFor(_phone, s => s.Contains("CargoDetailsPage") && s.Contains("Marcar como descargado"));

        Tap(details, "Marcar como descargado");
        Tap(WaitFor(_phone, s => s.Contains("popup PopUpView")), "tap: Si");

        Assert.True(WaitUntil(() => { lock (Store.Lock) return cargo.State == CargoState.Unloaded; }));
    }

    [Fact]
    public void DeclareUnload_CargoNotLoaded_IsNotListed()
    {
        Cargo8802(CargoState.None);
        OpenFleetMenu("(image unload)");

        WaitFor(_phone, s => s.Contains("TravelsPage"));
        _phone.Execute("wait 3");
        var travels = _phone.ShowScreen();

        Assert.DoesNotContain("/ 8802 /", travels);
    }

    string UploaderWithPhoto()
    {
        OpenFleetMenu("Nueva incidencia viaje");
        var incidences = WaitFor(_phone, s => s.Contains("TripIncidencePage") && s.Contains("Añadir incidencia"));
        var uploader = Tap(incidences, "Añadir incidencia");
        uploader = WaitFor(_phone, s => s.Contains("FleetUploaderPage"));
        var picture = Path.Combine(Android.AndroidHost.DataDirectory, "seal.png");
        using (var bitmap = new SkiaSharp.SKBitmap(60, 40))
        using (var file = File.Create(picture))
            bitmap.Encode(file, SkiaSharp.SKEncodedImageFormat.Png, 100);
        _phone.Execute("photo " + picture);
        Tap(uploader, "tap: Camara");
        return WaitFor(_phone, s => s.Contains("label: Trip_Incidence_Trip501_0.jpg"));
    }

    [Fact]
    public void TripIncidence_WithACroppedPhoto_IsUploadedAndListed()
    {
        var uploader = UploaderWithPhoto();
        var crop = Tap(uploader, "(image find)");
        crop = WaitFor(_phone, s => s.Contains("CropImagePage") && s.Contains("Guardar"));
        Tap(crop, "Guardar");
        Tap(WaitFor(_phone, s => s.Contains("CropImagePage") && s.Contains("Guardar")), "Guardar");
        uploader = WaitFor(_phone, s => s.Contains("FleetUploaderPage") && s.Contains("Trip_Incidence_Trip501_0.jpg"));
        var comment = "Broken seal " + Guid.NewGuid().ToString("N").Substring(0, 6);

        _phone.Execute("type " + Element(uploader, "editor") + " " + comment);
        Tap(_phone.ShowScreen(), "tap: Enviar");

        var listed = WaitFor(_phone, s => s.Contains("TripIncidencePage") && s.Contains(comment));
        Assert.Contains("label: " + comment, listed);
        lock (Store.Lock)
        {
            Assert.Contains(Store.Customers.SelectMany(c => c.Trips).Single(t => t.ID_Client == 501).Incidences, i => i.Description == comment);
            var upload = Store.Uploads.Last(u => u.Kind == "fleet-TravelIncidence-3001");
            Assert.Equal("Trip_Incidence_Trip501_0.jpg", upload.FileName);
            using var cropped = SkiaSharp.SKBitmap.Decode(upload.Path);
            Assert.NotNull(cropped); // CropImagePage's encoded picture
        }
    }

    [Fact]
    public void TripIncidence_WithoutNetwork_KeepsThePhotoPendingAndThePendingFilesSendItWithItsComment()
    {
        var uploader = UploaderWithPhoto();
        var db = new ValvoLor.Droid.Services.DBPathService().GetDataBasePath();
        int pending = new SavedFilesRepository(db).GetSavedFilesCount();
        var comment = "No signal here " + Guid.NewGuid().ToString("N").Substring(0, 6);
        _phone.Execute("type " + Element(uploader, "editor") + " " + comment);

        _phone.Execute("net off");
        Tap(_phone.ShowScreen(), "tap: Enviar");

        Assert.True(WaitUntil(() => new SavedFilesRepository(db).GetSavedFilesCount() == pending + 1, 20));
        WaitFor(_phone, s => s.Contains("TripIncidencePage"));
        _phone.Execute("net on");
        _phone.Execute("back");
        _phone.Execute("back");
        Tap(DocumentsTests.MainMenu(_phone, "(image send)"), "(image send)");
        Tap(WaitFor(_phone, s => s.Contains("PendingFilesPage") && s.Contains("Enviar")), "Enviar");

        Assert.True(WaitUntil(() => { lock (Store.Lock) return Store.Customers.SelectMany(c => c.Trips).Single(t => t.ID_Client == 501).Incidences.Any(i => i.Description == comment); }));
    }
}
