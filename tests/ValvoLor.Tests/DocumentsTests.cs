// Documents through the phone: the driver's documents (open in the app, read and accept, e-mail), the tachograph
// report (request, polls, notification, its tap) and the documents kept on the phone for offline use.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using FleetServer;
using Phone;
using ValvoLor.Droid;
using Xunit;
using static ValvoLor.Tests.ChatTests;

namespace ValvoLor.Tests;

[Collection("Phone")]
public class DocumentsTests : IClassFixture<FleetServerFixture>, IAsyncLifetime
{
    readonly FleetServerFixture _server;
    readonly StringWriter _output = new StringWriter();
    PhoneHost _phone;

    public DocumentsTests(FleetServerFixture server) => _server = server;

    public async Task InitializeAsync()
    {
        await LogIn("documents-test-");
        _phone = new PhoneHost(_output);
        _phone.Start(typeof(MainActivity));
    }

    public Task DisposeAsync()
    {
        _phone?.Dispose();
        return Task.CompletedTask;
    }

    FleetStore Store => FleetServerHost.StoreOf(_server.App);

    /// <summary>The main menu with the given button, once the app's question about background location is answered.</summary>
    internal static string MainMenu(PhoneHost phone, string button)
    {
        var menu = WaitFor(phone, s => s.Contains("MainMenuPage") && (s.Contains(button) || s.Contains("Segunda localización")));
        if (!menu.Contains("Segunda localización")) return menu;
        phone.Execute("tap " + Element(menu, "tap: OK"));
        return WaitFor(phone, s => s.Contains("MainMenuPage") && s.Contains(button) && !s.Contains("popup"));
    }

    string Tap(string screen, string text, Func<string, bool> next)
    {
        Assert.True(_phone.Execute("tap " + Element(screen, text)));
        return WaitFor(_phone, next);
    }

    /// <summary>Waits for a toast (the phone prints toasts beside the screen, not on it); gives the screen then.</summary>
    string Toast(string text) => WaitFor(_phone, s => _output.ToString().Contains("toast: " + text));

    string DriverDocuments()
    {
        var menu = MainMenu(_phone, "Documentacion");
        var documentation = Tap(menu, "Documentacion", s => s.Contains("DocumentationMenuPage"));
        return Tap(documentation, "Documentación conductores", s => s.Contains("Company driving rules"));
    }

    [Fact]
    public void DriverDocument_OpenedInTheAppAndAccepted_IsMarkedReadOnTheServer()
    {
        var rules = Store.Customers[0].Documents.Single(d => d.ID == 9002);
        rules.ReadedAndAccepted = false;

        var page = Tap(DriverDocuments(), "Company driving rules", s => s.Contains("Abrir documento"));
        var viewer = Tap(page, "Abrir documento", s => s.Contains("PdfViewerPage") && s.Contains("He leído y acepto"));
        var question = Tap(viewer, "He leído y acepto", s => s.Contains("tap: Si"));
        var list = Tap(question, "tap: Si", s => s.Contains("DriverOrVehicleDocumentsPage") && s.Contains("tick_green"));

        Assert.True(rules.ReadedAndAccepted);
        Assert.Contains("Read and accept / (image tick_green)", list);
    }

    [Fact]
    public void SendMail_MalformedAddress_StaysOnThePopupAndSendsNothing()
    {
        var mails = Store.Mails.Count;
        var page = Tap(DriverDocuments(), "Driving licence", s => s.Contains("Mandar por correo"));
        var popup = Tap(page, "Mandar por correo", s => s.Contains("SendMailPopUp"));

        _phone.Execute("type " + Element(popup, "entry:") + " juan.example.com");
        _phone.Execute("tap " + Element(popup, "tap: Mandar por correo"));
        var after = Toast("El formato del correo electrónico no es válido");

        Assert.Contains("toast: El formato del correo electrónico no es válido", _output.ToString());
        Assert.Contains("SendMailPopUp", after);
        Assert.Equal(mails, Store.Mails.Count);
    }

    [Fact]
    public void SendMail_ToAnAddress_TheServerMailsTheDocument()
    {
        var mails = Store.Mails.Count;
        var page = Tap(DriverDocuments(), "Driving licence", s => s.Contains("Mandar por correo"));
        var popup = Tap(page, "Mandar por correo", s => s.Contains("SendMailPopUp"));

        _phone.Execute("type " + Element(popup, "entry:") + " juan@example.test");
        _phone.Execute("tap " + Element(popup, "tap: Mandar por correo"));

        Assert.True(LoginTests.WaitUntil(() => Store.Mails.Count > mails));
        Assert.Equal("juan@example.test", Store.Mails.Last().To);
        Assert.Contains(".pdf", File.ReadAllText(Store.Mails.Last().Path));
    }

    [Fact]
    public void TachoReport_PageLeftWhileWaiting_NotifiesAndTheTapOpensTheReportAmongTheDriversDocuments()
    {
        var menu = MainMenu(_phone, "TachoApp");
        var tachoApp = Tap(menu, "TachoApp", s => s.Contains("Obtener informe"));
        var request = Tap(tachoApp, "Obtener informe", s => s.Contains("SelectLenguajeMenuPage") && s.Contains("(image next)"));
        Tap(request, "(image next)", s => s.Contains("busy"));
        _phone.Execute("back");

        var notified = WaitFor(_phone, s => s.Contains("Informe s3 de exito"), 90);
        var notification = System.Text.RegularExpressions.Regex.Match(notified, @"\((\d+)\) [^\n]*Informe s3 de exito").Groups[1].Value;
        _phone.Execute("notify tap " + notification);
        var list = WaitFor(_phone, s => s.Contains("DriverOrVehicleDocumentsPage") && s.Contains("Activity report"));

        Assert.Contains("Activity report", list);
        Assert.Contains(Store.Reports, r => r.DriverId == 11 && r.DocumentId != -1);
    }

    [Fact]
    public void OfflineDocuments_WithoutNetwork_ListTheDocumentSavedOnThePhoneAndOpenIt()
    {
        var page = Tap(DriverDocuments(), "Driving licence", s => s.Contains("Abrir documento"));
        Tap(page, "Abrir documento", s => s.Contains("PdfViewerPage"));
        _phone.Execute("net off");
        string menu;
        do _phone.Execute("back");
        while (!(menu = _phone.ShowScreen()).Contains("MainMenuPage"));
        var documentation = Tap(menu, "Documentacion", s => s.Contains("DocumentationMenuPage") && s.Contains("file_icon"));
        var offline = Tap(documentation, "file_icon", s => s.Contains("OfflineDocumentsPage") && s.Contains("driving-licence.pdf"));
        var viewer = Tap(offline, "driving-licence.pdf", s => s.Contains("PdfViewerPage"));
        _phone.Execute("net on");

        Assert.Contains("label: driving-licence.pdf", viewer);
    }
}
