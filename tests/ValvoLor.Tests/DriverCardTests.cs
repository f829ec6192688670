// Driver card download through the phone: the tacho menu, ConnectDevicePage, ConnectCardPage and CardReadingPage read
// the card in the USB reader (stubs/DriverCard) and send it; without network the file waits among the pending files.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.Devices;
using FleetServer;
using MobileApi.SqLite.Repository;
using Phone;
using ValvoLor.Droid;
using Xunit;
using static ValvoLor.Tests.ChatTests;

namespace ValvoLor.Tests;

[Collection("Phone")]
public class DriverCardTests : IClassFixture<FleetServerFixture>, IAsyncLifetime
{
    readonly FleetServerFixture _server;
    readonly StringWriter _output = new StringWriter();
    PhoneHost _phone;

    public DriverCardTests(FleetServerFixture server) => _server = server;

    public async Task InitializeAsync()
    {
        await LogIn("card-test-");
        _phone = new PhoneHost(_output);
        _phone.Start(typeof(MainActivity));
        _phone.Execute("card insert " + LoginTests.CardImage);
    }

    public Task DisposeAsync()
    {
        _phone?.Dispose();
        VirtualUsbBus.RemoveCard();
        VirtualUsbBus.DetachReader(); // the next test plugs the reader in afresh
        return Task.CompletedTask;
    }

    /// <summary>From the main menu to the end of the card reading: the page's closing text.</summary>
    string ReadTheCard()
    {
        var menu = DocumentsTests.MainMenu(_phone, "Tacógrafo UE");
        _phone.Execute("tap " + Element(menu, "Tacógrafo UE"));
        var eu = WaitFor(_phone, s => s.Contains("Leyendo tarjeta conductor"));
        _phone.Execute("tap " + Element(eu, "Leyendo tarjeta conductor"));
        return ContinueToTheReading();
    }

    /// <summary>From the reader's and the card's pages (Continuar) to the end of the card reading: the page's closing text.</summary>
    string ContinueToTheReading()
    {
        string screen;
        do
        {
            screen = WaitFor(_phone, s => s.Contains("tap: Continuar") || s.Contains("CardReadingPage") && !s.Contains("busy"), 60);
            if (screen.Contains("tap: Continuar")) _phone.Execute("tap " + Element(screen, "tap: Continuar"));
        }
        while (!screen.Contains("CardReadingPage"));
        return screen;
    }

    [Fact]
    public void CardRead_FromTheTachoMenu_GoesUpUnderTheCardsName()
    {
        var screen = ReadTheCard();

        var upload = FleetServerHost.StoreOf(_server.App).Uploads.Last(u => u.Kind == "driver-card");
        Assert.Matches(@"^C_P000000011223303_P_\d{8}_\d{4}\.DDD$", upload.FileName);
        Assert.Equal(11, upload.DriverId);
        Assert.Contains("Los siguientes ficheros han sido añadido", screen);
    }

    [Fact]
    public void CardRead_AgainAfterLeavingTheReadingPage_GoesUpToo()
    {
        ReadTheCard();
        _phone.Execute("back");
        _phone.Execute("wait 30");
        var uploads = FleetServerHost.StoreOf(_server.App).Uploads.Count(u => u.Kind == "driver-card");

        var screen = ContinueToTheReading();

        Assert.Contains("Los siguientes ficheros han sido añadido", screen);
        Assert.Equal(uploads + 1, FleetServerHost.StoreOf(_server.App).Uploads.Count(u => u.Kind == "driver-card"));
    }

    [Fact]
    public void CardRead_WithoutNetwork_WaitsAmongThePendingFiles()
    {
        var uploads = FleetServerHost.StoreOf(_server.App).Uploads.Count;
        _phone.Execute("net off");
        try
        {
            var screen = ReadTheCard();

            Assert.Contains("No se ha podido enviar el fichero", screen);
            var pending = new SavedFilesRepository(new ValvoLor.Droid.Services.DBPathService().GetDataBasePath()).GetSavedFiles();
            Assert.Contains(pending, f => f.FileName.StartsWith("C_P000000011223303_P_") && f.FileContent.Length > 10000);
            Assert.Equal(uploads, FleetServerHost.StoreOf(_server.App).Uploads.Count);
        }
        finally { _phone.Execute("net on"); }
    }
}
