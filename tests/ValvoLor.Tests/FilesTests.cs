// Pictures and files through the phone: a document photo that could not go up waits among the pending files and
// goes up from there; a fuel-card ticket photo, cropped (whole, or to a rectangle a corner was dragged in); a new
// clandestine-entrant check.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using FleetServer;
using Phone;
using SkiaSharp;
using ValvoLor.Droid;
using Xunit;
using static ValvoLor.Tests.ChatTests;

namespace ValvoLor.Tests;

[Collection("Phone")]
public class FilesTests : IClassFixture<FleetServerFixture>, IAsyncLifetime
{
    readonly FleetServerFixture _server;
    readonly StringWriter _output = new StringWriter();
    PhoneHost _phone;
    readonly string _picture = Path.Combine(Path.GetTempPath(), "files-test-" + Guid.NewGuid().ToString("N") + ".png");

    public FilesTests(FleetServerFixture server) => _server = server;

    public async Task InitializeAsync()
    {
        using (var bitmap = new SKBitmap(64, 48))
        {
            bitmap.Erase(SKColors.Orange);
            File.WriteAllBytes(_picture, bitmap.Encode(SKEncodedImageFormat.Png, 100).ToArray());
        }
        await LogIn("files-test-");
        _phone = new PhoneHost(_output);
        _phone.Start(typeof(MainActivity));
    }

    public Task DisposeAsync()
    {
        _phone?.Dispose();
        File.Delete(_picture);
        return Task.CompletedTask;
    }

    FleetStore Store => FleetServerHost.StoreOf(_server.App);

    string Tap(string screen, string text, Func<string, bool> next)
    {
        Assert.True(_phone.Execute("tap " + Element(screen, text)));
        return WaitFor(_phone, next);
    }

    /// <summary>Waits for a toast (the phone prints toasts beside the screen, not on it); gives the screen then.</summary>
    string Toast(string text) => WaitFor(_phone, s => _output.ToString().Contains("toast: " + text));

    string MainMenu(string button) => DocumentsTests.MainMenu(_phone, button);

    [Fact]
    public async Task DocumentPhoto_SentWithoutNetwork_WaitsAndGoesUpFromThePendingFiles()
    {
        var comment = "Delivery note " + Guid.NewGuid().ToString("N").Substring(0, 6);
        var poi = Tap(MainMenu("Enviar foto al POI"), "Enviar foto al POI", s => s.Contains("SendPoiMenuPage"));
        var page = Tap(poi, "Enviar documento", s => s.Contains("SendDocumentPage"));
        _phone.Execute("photo " + _picture);
        page = Tap(page, "tap: Camara", s => s.Contains(".jpg"));
        _phone.Execute("type " + Element(page, "editor:") + " " + comment);
        // where the phone is (the test login gives the app no location permission, so the fix is handed to the service)
        await ValvoLor.Droid.Services.TrackingServiceOptimiced.GetInstance().HandlerNotified(new ValvoLor.Droid.Services.LocationHandlerModel(
            MobileApi.Comun.Enums.LocationHandlerEnum.LocationRecived,
            new Android.Locations.Location(Android.Locations.LocationManager.GpsProvider) { Latitude = 41.65, Longitude = -0.88, Accuracy = 10, Speed = 16 }));
        _phone.Execute("net off");
        _phone.Execute("tap " + Element(page, "Enviar documento"));
        Toast("No se ha podido enviar el fichero");
        Assert.Contains("toast: No se ha podido enviar el fichero", _output.ToString());
        _phone.Execute("net on");
        WaitFor(_phone, s => s.Contains("SendPoiMenuPage"));
        _phone.Execute("back");

        var pending = Tap(MainMenu("(image send)"), "(image send)", s => s.Contains("PendingFilesPage") && s.Contains("Enviar"));
        Tap(pending, "Enviar", s => s.Contains("Enviando ficheros 1/1"));

        Assert.Contains(Store.Uploads, u => u.Kind == "picture-CMR" && u.Info?.Value<string>("Comment") == comment);
        Assert.Equal(0, new MobileApi.SqLite.Repository.SavedFilesRepository(new ValvoLor.Droid.Services.DBPathService().GetDataBasePath()).GetSavedFilesCount());
    }

    [Fact]
    public void FuelCardTicket_PhotoCroppedAndSaved_GoesUpForThatMovement()
    {
        var movements = Tap(MainMenu("Tarjeta"), "Tarjeta", s => s.Contains("ZalsalorMovementsPage") && s.Contains("Peage A62"));
        _phone.Execute("photo " + _picture);
        var crop = Tap(movements, "Peage A62", s => s.Contains("CropImagePage") && s.Contains("slider"));
        crop = Tap(crop, "Guardar", s => !s.Contains("slider"));
        var after = Tap(crop, "Guardar", s => s.Contains("ZalsalorMovementsPage"));

        Assert.DoesNotContain("Peage A62", after);
        Assert.Contains(Store.Uploads, u => u.Kind == "fuel-ticket" && u.FileName.Contains("Invoice_60003"));
    }

    [Fact]
    public void FuelCardTicket_TurnedAndCornerDraggedInward_OnlyTheTurnedRectangleLeftGoesUp()
    {
        var movements = Tap(MainMenu("Tarjeta"), "Tarjeta", s => s.Contains("ZalsalorMovementsPage") && s.Contains("Aire de Toulouse"));
        _phone.Execute("photo " + _picture);
        var crop = Tap(movements, "Aire de Toulouse", s => s.Contains("touch: PhotoCropperCanvasView"));
        // the slider (-180 to 180) is dragged from its middle to three quarters of its width: the photo turns 90 degrees
        var bar = double.Parse(System.Text.RegularExpressions.Regex.Match(crop, @"slider: 0 \(-180-180, ([\d.]+) dp wide\)").Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
        _phone.Execute(FormattableString.Invariant($"drag {Element(crop, "slider:")} {bar / 2:0.##} 10 {bar * 3 / 4:0.##} 10"));
        crop = WaitFor(_phone, s => s.Contains("slider: 90 "));
        // the turned 48 x 64 photo is drawn whole and centred on the canvas; its upper left corner goes 12 x 16 photo pixels in
        var canvas = System.Text.RegularExpressions.Regex.Match(crop, @"touch: PhotoCropperCanvasView \((\d+) x (\d+) dp\)");
        double width = double.Parse(canvas.Groups[1].Value), height = double.Parse(canvas.Groups[2].Value);
        double scale = Math.Min(width / 48, height / 64), left = (width - 48 * scale) / 2, top = (height - 64 * scale) / 2;
        _phone.Execute(FormattableString.Invariant($"drag {Element(crop, "touch:")} {left:0.##} {top:0.##} {left + 12 * scale:0.##} {top + 16 * scale:0.##}"));
        crop = Tap(_phone.ShowScreen(), "Guardar", s => !s.Contains("slider"));
        Tap(crop, "Guardar", s => s.Contains("ZalsalorMovementsPage") && !s.Contains("Aire de Toulouse"));

        using var sent = SKBitmap.Decode(Store.Uploads.Last(u => u.Kind == "fuel-ticket" && u.FileName.Contains("Invoice_60002")).Path);
        Assert.Equal((36, 48), (sent.Width, sent.Height));
    }

    [Fact]
    public void ClandestineCheck_NewCheckSaved_IsKeptForTheDriverAndVehicle()
    {
        var checks = Store.Customers[0].Clandestines;
        var count = checks.Count;
        var menu = Tap(MainMenu("Clandestinos"), "Clandestinos", s => s.Contains("ClandestinosMenuPage"));
        var form = Tap(menu, "Enviar informe de verificación", s => s.Contains("ClandestinosCheckPage") && s.Contains("tap: Guardar"));
        _phone.Execute("type " + Element(form, "entry:") + " Coquelles");

        _phone.Execute("tap " + Element(form, "tap: Guardar"));
        var after = WaitFor(_phone, s => s.Contains("ClandestinosMenuPage"));

        Assert.Contains("ClandestinosMenuPage", after);
        Assert.Equal(count + 1, checks.Count);
        Assert.Equal(("Coquelles", 11, 21), (checks.Last().PlaceOfControl, checks.Last().IdDriver, checks.Last().IdVehicle));
    }

    [Fact]
    public void ClandestineChecks_TheChosenOneMailed_GoesOutWithItsDocument()
    {
        var mails = Store.Mails.Count;
        var menu = Tap(MainMenu("Clandestinos"), "Clandestinos", s => s.Contains("ClandestinosMenuPage"));
        var list = Tap(menu, "Checklist", s => s.Contains("ClandestinosCheckListPage") && s.Contains("check: [ ]"));
        _phone.Execute("tap " + Element(list, "check: [ ]"));
        var popup = Tap(list, "Mandar por correo", s => s.Contains("SendMailPopUp"));

        _phone.Execute("type " + Element(popup, "entry:") + " police@example.test");
        _phone.Execute("tap " + Element(popup, "tap: Mandar por correo"));

        Assert.True(LoginTests.WaitUntil(() => Store.Mails.Count > mails));
        var mail = Store.Mails.Last();
        Assert.Equal("police@example.test", mail.To);
        Assert.StartsWith("Clandestine entrant checks", mail.Subject);
    }
}
