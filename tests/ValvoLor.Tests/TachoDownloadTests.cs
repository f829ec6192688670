// Vehicle unit download over Bluetooth: through the phone (tacho menu, discovery, pairing, range, upload) and through
// 005's ReaderUtils on an RFCOMM socket to the vehicle-unit stand-in (stubs/VehicleUnit, data vehicle-unit.json).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Android.Devices;
using FleetServer;
using Phone;
using ValvoLor.Droid;
using ValvoLor.Droid.Readers.Tacho;
using ValvoLor.Readers.Tacho;
using VehicleUnit;
using Xunit;
using static ValvoLor.Tests.ChatTests;

namespace ValvoLor.Tests;

[Collection("Phone")]
public class TachoDownloadTests : IClassFixture<FleetServerFixture>
{
    readonly FleetServerFixture _server;
    public TachoDownloadTests(FleetServerFixture server) => _server = server;

    static string DataFile
    {
        get
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "stubs", "VehicleUnit", "vehicle-unit.json"))) dir = dir.Parent;
            return Path.Combine(dir.FullName, "stubs", "VehicleUnit", "vehicle-unit.json");
        }
    }

    /// <summary>The data file with a Bluetooth key instead of the Digiblu (the key needs no set-up pauses).</summary>
    static string KeyDataFile()
    {
        var data = JsonNode.Parse(File.ReadAllText(DataFile));
        data["Name"] = "RN42-TACHO";
        data["Address"] = "00:06:66:71:00:42";
        data["Adapter"] = "Key";
        var path = Path.Combine(Path.GetTempPath(), $"vu-key-{Guid.NewGuid():N}.json");
        File.WriteAllText(path, data.ToJsonString());
        return path;
    }

    static int Count(byte[] file, byte trtp, byte[] dayData) =>
        Enumerable.Range(0, file.Length - dayData.Length).Count(i => file[i] == 0x76 && file[i + 1] == trtp && file.Skip(i + 2).Take(dayData.Length).SequenceEqual(dayData));

    /// <summary>Reads through ReaderUtils on a socket to the device (the link given back to break it), collecting what the UI hears.</summary>
    static TachoReadingResult ReadVu(VehicleUnitData data, DownloadRange range, List<TachoHandlerModel> heard, Action<VehicleUnitLink, TachoHandlerModel> onEvent = null)
    {
        VehicleUnitLink link = null;
        var device = VirtualBluetooth.AddDevice(data.Name, data.Address, () => link = new VehicleUnitLink(data));
        var socket = device.CreateInsecureRfcommSocketToServiceRecord(Java.Util.UUID.FromString("00001101-0000-1000-8000-00805F9B34FB"));
        socket.Connect();
        EventHandler<TachoHandlerModel> handler = (s, e) => { lock (heard) heard.Add(e); onEvent?.Invoke(link, e); };
        TachoReaderService.TachoHandler += handler;
        try { return new ReaderUtils(new ConnectedDevice(device, socket), range).Read(); }
        finally {
            TachoReaderService.TachoHandler -= handler;
            VirtualBluetooth.RemoveDevice(data.Address);
        }
    }

    /// <summary>A driver logged in, the phone started with the vehicle unit in Bluetooth range.</summary>
    async Task<PhoneHost> StartPhone()
    {
        await LogIn("tacho-test-");
        PhoneHost.DeviceCommands["bt"] = VehicleUnitStandIn.Command;
        var phone = new PhoneHost(new StringWriter());
        phone.Start(typeof(MainActivity));
        Assert.True(phone.Execute("bt vu " + DataFile));
        return phone;
    }

    string ToRangePage(PhoneHost phone)
    {
        string Tap(string screen, string text, Func<string, bool> next)
        {
            Assert.True(phone.Execute("tap " + Element(screen, text)));
            return WaitFor(phone, next);
        }
        var menu = WaitFor(phone, s => s.Contains("MainMenuPage") && s.Contains("Tacógrafo UE"));
        var eu = Tap(menu, "Tacógrafo UE", s => s.Contains("TachographEUMenuPage"));
        var types = Tap(eu, "Descargar datos desde el tacógrafo", s => s.Contains("SelectTachoTypePage"));
        var devices = Tap(types, "Tacógrafo G1", s => s.Contains("tap: DIGIBLUE 0042"));
        devices = Tap(devices, "DIGIBLUE 0042", s => s.Contains("DIGIBLUE 0042 / emparejado"));
        return Tap(devices, "DIGIBLUE 0042", s => s.Contains("TachoDownloadRangePage"));
    }

    [Fact]
    public async Task CompleteDownload_FromTheTachoMenu_GoesUpUnderTheVehicleName()
    {
        using var phone = await StartPhone();
        var range = ToRangePage(phone);

        phone.Execute("tap " + Element(range, "Descarga completa"));
        var done = WaitFor(phone, s => s.Contains("Los siguientes ficheros"), 90);

        var upload = FleetServerHost.StoreOf(_server.App).Uploads.LastOrDefault(u => u.FileName == "M_BVL4711_2026-12-10_2026-12-17.DDD");
        Assert.NotNull(upload);
        Assert.Equal("vehicle-unit", upload.Kind);
        var file = File.ReadAllBytes(upload.Path);
        var vu = VehicleUnitData.Load(DataFile);
        Assert.Equal(new byte[] { 0x76, 0x01 }.Concat(Convert.FromHexString(vu.Trtp["01"])), file.Take(2 + vu.Trtp["01"].Length / 2));
        Assert.All(vu.Activities["02"].Values, day => Assert.Equal(1, Count(file, 0x02, Convert.FromHexString(day).Take(8).ToArray())));
    }

    [Fact]
    public async Task LastDays_TypedIntoTheRangePopup_DownloadsThoseDays()
    {
        using var phone = await StartPhone();
        var range = ToRangePage(phone);

        phone.Execute("tap " + Element(range, "Seleccione dias atrás"));
        var popup = WaitFor(phone, s => s.Contains("popup"));
        phone.Execute("type " + Element(popup, "entry") + " 3");
        phone.Execute("tap " + Element(popup, "Continuar"));
        WaitFor(phone, s => s.Contains("Los siguientes ficheros"), 90);

        var today = DateTime.Now.Date;
        Assert.Contains(FleetServerHost.StoreOf(_server.App).Uploads, u => u.FileName == $"M_BVL4711_{today.AddDays(-3):yyyy-MM-dd}_{today:yyyy-MM-dd}.DDD");
    }

    [Fact]
    public async Task Download_WithoutNetwork_StaysAmongThePendingFiles()
    {
        using var phone = await StartPhone();
        var range = ToRangePage(phone);
        phone.Execute("net off");

        phone.Execute("tap " + Element(range, "Desde la última descarga"));
        var done = WaitFor(phone, s => s.Contains("No se ha podido enviar el fichero"), 90);
        phone.Execute("net on");

        Assert.Contains("TachoDownloadingPage", done);
        var pending = new MobileApi.SqLite.Repository.SavedFilesRepository(new ValvoLor.Droid.Services.DBPathService().GetDataBasePath());
        Assert.Equal(1, pending.GetSavedFilesCount());
    }

    [Fact]
    public void G2v2SelectedDays_ThroughAKey_SkipsDaysWithoutDataAndTellsProgress()
    {
        PhoneHost.SetHome(Path.Combine(Path.GetTempPath(), "tacho-test-" + Guid.NewGuid().ToString("N")));
        var vu = VehicleUnitData.Load(KeyDataFile());
        var heard = new List<TachoHandlerModel>();
        var range = new DownloadRange(ActivitiesDownloadRangeEnum.SelectedDates, TachoType.G2V2) { From = new DateTime(2026, 12, 12), To = new DateTime(2026, 12, 15) };

        var result = ReadVu(vu, range, heard);

        Assert.True(result.Succes, result.ErrorMessage);
        Assert.True(result.IsTachoFile);
        Assert.Equal("M_BVL4711_2026-12-12_2026-12-15.DDD", result.FileName);
        Assert.Equal(2, Enumerable.Range(0, result.FileContent.Length - 1).Count(i => result.FileContent[i] == 0x76 && result.FileContent[i + 1] == 0x32
            && vu.Activities["32"].Values.Any(d => result.FileContent.Skip(i + 2).Take(d.Length / 2).SequenceEqual(Convert.FromHexString(d)))));
        Assert.Contains(heard, e => e.HandlerType == TachoHandlerType.SendProgress && (string)e.HandlerObject == "Leyendo actividad del día 13/12/2026");
        Assert.DoesNotContain(heard, e => e.HandlerType == TachoHandlerType.ConnectionLost);
    }

    [Fact]
    public void CardThroughTheVu_GivesTheDriverFileOfItsHolder()
    {
        PhoneHost.SetHome(Path.Combine(Path.GetTempPath(), "tacho-test-" + Guid.NewGuid().ToString("N")));
        var vu = VehicleUnitData.Load(KeyDataFile());

        var result = ReadVu(vu, new DownloadRange(ActivitiesDownloadRangeEnum.Card, TachoType.G1), new List<TachoHandlerModel>());

        Assert.True(result.Succes, result.ErrorMessage);
        Assert.False(result.IsTachoFile);
        Assert.Equal("C_SOUSAPEREIRARUI-20261214_0000-20261217_0000.DDD", result.FileName);
        Assert.Equal(new byte[] { 0x76, 0x06 }.Concat(Convert.FromHexString(vu.Trtp["06"])), result.FileContent);
    }

    [Fact]
    public void LinkBrokenWhileReadingDays_TellsConnectionLostAndGivesNoFile()
    {
        PhoneHost.SetHome(Path.Combine(Path.GetTempPath(), "tacho-test-" + Guid.NewGuid().ToString("N")));
        var vu = VehicleUnitData.Load(KeyDataFile());
        var heard = new List<TachoHandlerModel>();

        var result = ReadVu(vu, new DownloadRange(ActivitiesDownloadRangeEnum.All, TachoType.G1), heard, (link, e) => {
            if (e.HandlerType == TachoHandlerType.SendProgress && (string)e.HandlerObject == "Leyendo actividad del día 15/12/2026") link.Dispose();
        });

        Assert.False(result.Succes);
        Assert.Null(result.FileContent);
        Assert.Contains(heard, e => e.HandlerType == TachoHandlerType.ConnectionLost);
    }

    [Fact]
    public void LinkBrokenBetweenTheCardsSubMessages_EndsTheReadingWithConnectionLost()
    {
        PhoneHost.SetHome(Path.Combine(Path.GetTempPath(), "tacho-test-" + Guid.NewGuid().ToString("N")));
        var vu = VehicleUnitData.Load(KeyDataFile());
        var heard = new List<TachoHandlerModel>();

        var reading = Task.Run(() => ReadVu(vu, new DownloadRange(ActivitiesDownloadRangeEnum.Card, TachoType.G1), heard, (link, e) => {
            if (e.HandlerType == TachoHandlerType.SendProgress && ((string)e.HandlerObject).EndsWith(". ")) link.Dispose();
        }));

        Assert.True(reading.Wait(TimeSpan.FromMinutes(2)), "the reading never ends");
        Assert.False(reading.Result.Succes);
        Assert.Contains(heard, e => e.HandlerType == TachoHandlerType.ConnectionLost);
    }
}
