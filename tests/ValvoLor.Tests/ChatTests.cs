// Chat with the office through the phone: the main menu's unread count, ChatV2Page's history, a text and a picture
// sent through 005's ChatServiceOptimized (SignalR hub and SendChatPicture), the office's message arriving live
// (on the page, or as a notification whose tap opens the chat) and the read marks both ways.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using FleetServer;
using MobileApi.Comun.BindingModels;
using MobileApi.SqLite.Repository;
using MobileApi.SqLite.Tables;
using MobileApi.WS.Models;
using MobileApi.WS.Models.DeviceConfiguration.UserConfiguration;
using Phone;
using ValvoLor.Droid;
using Xamarin.Essentials;
using Xunit;

namespace ValvoLor.Tests;

[Collection("Phone")]
public class ChatTests : IClassFixture<FleetServerFixture>, IAsyncLifetime
{
    readonly FleetServerFixture _server;
    readonly StringWriter _output = new StringWriter();
    PhoneHost _phone;

    public ChatTests(FleetServerFixture server) => _server = server;

    /// <summary>What the login and driver pages leave: a logged device with driver 11 and vehicle 21 (the chat's owner).</summary>
    internal static async Task LogIn(string prefix)
    {
        PhoneHost.SetHome(Path.Combine(Path.GetTempPath(), prefix + Guid.NewGuid().ToString("N")));
        Connectivity.NetworkAccess = NetworkAccess.Internet;
        var db = new ValvoLor.Droid.Services.DBPathService().GetDataBasePath();
        var api = new MobileApi.WS.MobileApi(db);
        var login = await api.Login(new LoginModel
        {
            Client = "B00000001", User = "demo", Password = "demo", DeviceID = prefix + Guid.NewGuid().ToString("N"), Language = "es",
            Manufacturer = "Test", Model = "TestPhone", Platform = "Android", SystemVersion = "13", AppVersion = "1.0"
        });
        new DeviceRepository(db).SetDeviceInfo(new DeviceInformation { DeviceSN = login.SerialNumber, IdDevice = int.Parse(login.SerialNumber) });
        new DeviceSettingsRepository(db).SaveDeviceSettings(login.MainFeaturesSettings);
        new DeviceRepository(db).SaveDeviceState(new SelectedStateModel(MobileApi.WS.Enums.State.Disposition, "#00FF00"));
        new LogedAccountRepository(db).SetLoggedAccount(login, "B00000001", "demo", "demo");
        var config = await api.SaveUserConfiguration(new SaveUserConfigurationModel
        {
            DeviceID = login.SerialNumber, Numcli = login.Numcli, SelectedDriverID = 11, SelectedVehicleID = 21, SelectedTrailerID = -1
        });
        Assert.True(new LogedAccountRepository(db).SaveConfiguration(config.DeviceConfig));
    }

    /// <summary>Logs in as the user does: LoginPage, a vehicle without trailer, then driver 11 (the chat's owner).</summary>
    public Task InitializeAsync()
    {
        // the office frees every device: driver 11 left on one would be missing from the driver list
        foreach (var device in Store.Customers.SelectMany(c => c.Devices)) device.DriverId = device.VehicleId = device.TrailerId = -1;
        PhoneHost.SetHome(Path.Combine(Path.GetTempPath(), "chat-test-" + Guid.NewGuid().ToString("N")));
        Connectivity.NetworkAccess = NetworkAccess.Internet;
        _phone = new PhoneHost(_output);
        _phone.Start(typeof(MainActivity));
        var screen = LoginTests.TryLogin(_phone, _output, LoginTests.LoginPage(_phone), "demo");
        // as with a user who takes a while to choose, the app's chat connection opens before the driver is chosen
        Assert.True(WaitUntil(() => ValvoLor.Droid.Services.ChatServiceOptimized.GetInstance().IsSignalREnabled()));
        screen = LoginTests.Pick(_phone, screen, "unknown_vehicle", "5678-FGH", "SelectDriverPage");
        LoginTests.Pick(_phone, screen, "unknown_driver", "GARCIA LOPEZ, JUAN", "MainMenuPage");
        return Task.CompletedTask;
    }

    public Task DisposeAsync()
    {
        _phone?.Dispose();
        return Task.CompletedTask;
    }

    internal static string WaitFor(PhoneHost phone, Func<string, bool> seen, int seconds = 40)
    {
        var clock = Stopwatch.StartNew();
        string screen;
        do screen = phone.ShowScreen();
        while (!seen(screen) && phone.Crash == null && clock.Elapsed < TimeSpan.FromSeconds(seconds));
        Assert.Null(phone.Crash);
        Assert.True(seen(screen), $"not seen within {seconds} s on:\n{screen}");
        return screen;
    }

    internal static string Element(string screen, string text) =>
        Regex.Match(screen, @"^\[(\d+)\][^\n]*" + Regex.Escape(text), RegexOptions.Multiline).Groups[1].Value;

    FleetStore Store => FleetServerHost.StoreOf(_server.App);

    [Fact]
    public void Chat_FromMainMenu_ShowsHistoryAndSendsText()
    {
        var menu = WaitFor(_phone, s => s.Contains("MainMenuPage") && s.Contains("CHAT"));
        _phone.Execute("tap " + Element(menu, "CHAT"));
        var chat = WaitFor(_phone, s => s.Contains("Please send the CMR"));
        Assert.Contains("ChatV2Page", chat);

        var text = "Unloaded at dock 4 " + Guid.NewGuid().ToString("N").Substring(0, 6);
        _phone.Execute("type " + Element(chat, "editor") + " " + text);
        _phone.Execute("tap " + Element(chat, "(image send)"));

        Assert.True(WaitUntil(() => Sent(text)));
    }

    [Fact]
    public async Task OfficeMessage_OnTheMenu_CountsAndNotifiesAndItsTapOpensTheChat()
    {
        WaitFor(_phone, s => s.Contains("MainMenuPage") && s.Contains("CHAT"));
        Assert.True(WaitUntil(() => ValvoLor.Droid.Services.ChatServiceOptimized.GetInstance().IsSignalREnabled()));
        var text = "Go to dock 7 " + Guid.NewGuid().ToString("N").Substring(0, 6);

        await OfficeWrites(text);
        var menu = WaitFor(_phone, s => s.Contains(text) && Regex.IsMatch(s, @"CHAT \(\d+\)"));
        var notification = Regex.Match(menu, @"\((\d+)\) [^\n]*" + Regex.Escape(text)).Groups[1].Value;
        Assert.NotEmpty(notification);

        _phone.Execute("notify tap " + notification);
        var chat = WaitFor(_phone, s => s.Contains("ChatV2Page") && s.Contains("row: Traffic office") && s.Contains(text));
        Assert.Contains("row: Office / " + text, chat);
        Assert.True(WaitUntil(() => Entry(text).Read)); // the chat page marks the office's messages read
    }

    [Fact]
    public async Task OfficeMessage_AfterTheConfigPopUpLeftTheChatForTheDeviceInfo_IsNotified()
    {
        var menu = WaitFor(_phone, s => s.Contains("MainMenuPage") && s.Contains("CHAT"));
        _phone.Execute("tap " + Element(menu, "CHAT"));
        var chat = WaitFor(_phone, s => s.Contains("ChatV2Page") && s.Contains("Please send the CMR"));
        _phone.Execute("tap " + Element(chat, "(image no_one)"));
        var popup = WaitFor(_phone, s => s.Contains("ConfigPopUp"));
        _phone.Execute("tap " + Element(popup, "(image info)"));
        WaitFor(_phone, s => s.Contains("Alias del dispositivo") && !s.Contains("popup"));
        Assert.True(WaitUntil(() => ValvoLor.Droid.Services.ChatServiceOptimized.GetInstance().IsSignalREnabled()));
        var text = "Call the office " + Guid.NewGuid().ToString("N").Substring(0, 6);

        await OfficeWrites(text);

        WaitFor(_phone, s => Regex.IsMatch(s, @"\(\d+\) [^\n]*" + Regex.Escape(text)));
    }

    [Fact]
    public async Task OfficeMessage_OnTheChatPage_ShowsLiveWithoutNotification()
    {
        var menu = WaitFor(_phone, s => s.Contains("MainMenuPage") && s.Contains("CHAT"));
        _phone.Execute("tap " + Element(menu, "CHAT"));
        WaitFor(_phone, s => s.Contains("ChatV2Page") && s.Contains("Please send the CMR"));
        Assert.True(WaitUntil(() => ValvoLor.Droid.Services.ChatServiceOptimized.GetInstance().IsSignalREnabled()));
        var text = "Wait for the forklift " + Guid.NewGuid().ToString("N").Substring(0, 6);

        await OfficeWrites(text);
        var chat = WaitFor(_phone, s => s.Contains("row: Office / " + text));

        Assert.Contains("row: Office / " + text, chat);
        Assert.DoesNotMatch(@"\(\d+\) [^\n]*" + Regex.Escape(text), chat); // none of its own (the tracking shows one once logged in)
        Assert.True(WaitUntil(() => Entry(text).Read));
    }

    [Fact]
    public void Picture_FromTheClip_IsSentWithItsName()
    {
        var menu = WaitFor(_phone, s => s.Contains("MainMenuPage") && s.Contains("CHAT"));
        _phone.Execute("tap " + Element(menu, "CHAT"));
        var chat = WaitFor(_phone, s => s.Contains("ChatV2Page") && s.Contains("Please send the CMR"));
        var picture = Path.Combine(Android.AndroidHost.DataDirectory, "cmr.png");
        using (var bitmap = new SkiaSharp.SKBitmap(40, 30))
        using (var file = File.Create(picture))
            bitmap.Encode(file, SkiaSharp.SKEncodedImageFormat.Png, 100);
        int before;
        lock (Store.Lock) before = Store.Chat.Count(m => m.DriverId == 11 && m.Picture != null);

        _phone.Execute("photo " + picture);
        _phone.Execute("tap " + Element(chat, "(image clip)"));
        var preview = WaitFor(_phone, s => s.Contains("popup"));
        _phone.Execute("tap " + Element(preview, "tap: S"));

        Assert.True(WaitUntil(() => ValvoLor.Droid.Services.ChatServiceOptimized.GetInstance().IsSignalREnabled()));
        Assert.True(WaitUntil(() => { lock (Store.Lock) return Store.Chat.Count(m => m.DriverId == 11 && m.Picture != null) > before; }));
        _phone.Execute("wait 3"); // the hub's copy of the picture follows
        lock (Store.Lock)
        {
            var sent = Store.Chat.Where(m => m.DriverId == 11 && m.Picture != null).Skip(before).ToList();
            Assert.Single(sent);
            Assert.Matches(@"^IMG_1001_11_-?\d+\.jpg$", sent[0].Message);
        }
    }

    [Fact]
    public void OfficeReadsTheDriversMessage_TheChatShowsItRead()
    {
        var menu = WaitFor(_phone, s => s.Contains("MainMenuPage") && s.Contains("CHAT"));
        _phone.Execute("tap " + Element(menu, "CHAT"));
        var chat = WaitFor(_phone, s => s.Contains("ChatV2Page") && s.Contains("Please send the CMR"));
        var text = "Arrived " + Guid.NewGuid().ToString("N").Substring(0, 6);
        _phone.Execute("type " + Element(chat, "editor") + " " + text);
        _phone.Execute("tap " + Element(chat, "(image send)"));
        WaitFor(_phone, s => Regex.IsMatch(s, Regex.Escape(text) + @" / [^\n]* ✓\n"));

        using (var http = new HttpClient()) http.GetStringAsync(_server.Url + "/office/chat/11").Wait();

        var read = WaitFor(_phone, s => s.Contains(text) && Regex.IsMatch(s, Regex.Escape(text) + @" / [^\n]* ✓✓"));
        Assert.Matches(Regex.Escape(text) + @" / [^\n]* ✓✓", read);
    }

    async Task OfficeWrites(string text)
    {
        using var http = new HttpClient();
        var answer = await http.PostAsync(_server.Url + "/office/chat/11", new FormUrlEncodedContent(new[] { KeyValuePair.Create("text", text), KeyValuePair.Create("user", "Office") }));
        answer.EnsureSuccessStatusCode();
    }

    ChatEntry Entry(string text)
    {
        lock (Store.Lock) return Store.Chat.Single(m => m.DriverId == 11 && m.Message == text);
    }

    bool WaitUntil(Func<bool> done)
    {
        var clock = Stopwatch.StartNew();
        while (!done() && clock.Elapsed < TimeSpan.FromSeconds(60)) _phone.ShowScreen();
        return done();
    }

    bool Sent(string text)
    {
        lock (Store.Lock) return Store.Chat.Any(m => m.DriverId == 11 && !m.FromOffice && m.Message == text);
    }
}
