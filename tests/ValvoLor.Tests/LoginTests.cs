// Log in through the phone (LoginPage, vehicle, trailer and driver pages, the driver's password popup), the failed
// attempts, the next start with the account kept, the work state, change of driver and log out, and the token lost.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.Devices;
using FleetServer;
using MobileApi.Comun;
using MobileApi.SqLite.Repository;
using Newtonsoft.Json.Linq;
using Phone;
using Rg.Plugins.Popup.Services;
using ValvoLor.Droid;
using Xamarin.Essentials;
using Xunit;
using static ValvoLor.Tests.ChatTests;

namespace ValvoLor.Tests;

[Collection("Phone")]
public class LoginTests : IClassFixture<FleetServerFixture>, IDisposable
{
    readonly FleetServerFixture _server;
    readonly StringWriter _output = new StringWriter();
    PhoneHost _phone;

    public LoginTests(FleetServerFixture server) => _server = server;

    public void Dispose()
    {
        _phone?.Dispose();
        VirtualUsbBus.RemoveCard();
        VirtualUsbBus.DetachReader(); // the next test plugs the reader in afresh
        // the office frees every device: a driver left on one would be missing from the next test's driver list
        foreach (var device in Store.Customers.SelectMany(c => c.Devices)) device.DriverId = device.VehicleId = device.TrailerId = -1;
        // the popup stack is one per process: a popup left open would stand over the next test's pages
        while (PopupNavigation.Instance.PopupStack.Count > 0) PopupNavigation.Instance.PopAsync().Wait();
    }

    FleetStore Store => FleetServerHost.StoreOf(_server.App);
    static string Db => new ValvoLor.Droid.Services.DBPathService().GetDataBasePath();
    Device ThisDevice => Store.FindDevice(new CommonRepository(Db).GetSerialNumber());

    void Start()
    {
        _phone = new PhoneHost(_output);
        _phone.Start(typeof(MainActivity));
    }

    void NewPhone()
    {
        PhoneHost.SetHome(Path.Combine(Path.GetTempPath(), "login-test-" + Guid.NewGuid().ToString("N")));
        Connectivity.NetworkAccess = NetworkAccess.Internet;
        Start();
    }

    string Tap(string screen, string text, Func<string, bool> then) => Tap(_phone, screen, text, then);
    string LoginPage() => LoginPage(_phone);
    string TryLogin(string screen, string password) => TryLogin(_phone, _output, screen, password);
    string Pick(string screen, string picker, string row, string nextPage) => Pick(_phone, screen, picker, row, nextPage);

    static string Tap(PhoneHost phone, string screen, string text, Func<string, bool> then)
    {
        phone.Execute("tap " + Element(screen, text));
        return WaitFor(phone, then);
    }

    internal static string LoginPage(PhoneHost phone)
    {
        var screen = WaitFor(phone, s => s.Contains("LoginPage") && (s.Contains("(CIF)") || s.Contains("tap: OK")));
        if (screen.Contains("popup PopUpView")) screen = Tap(phone, screen, "tap: OK", s => !s.Contains("popup"));
        return screen;
    }

    internal static string TryLogin(PhoneHost phone, StringWriter output, string screen, string password)
    {
        phone.Execute("type " + Element(screen, "(CIF)") + " B00000001");
        phone.Execute("type " + Element(screen, "(Usuario)") + " demo");
        phone.Execute("type " + Element(screen, "(Contraseña)") + " " + password);
        output.GetStringBuilder().Clear();
        return Tap(phone, screen, "Continuar", s => !s.Contains("LoginPage") || output.ToString().Contains("toast:"));
    }

    internal static string Pick(PhoneHost phone, string screen, string picker, string row, string nextPage)
    {
        screen = Tap(phone, screen, "tap: " + picker, s => s.Contains("row: " + row));
        screen = Tap(phone, screen, "row: " + row, s => s.Contains("tap: " + row) && !s.Contains("popup"));
        return Tap(phone, screen, "(image right_line)", s => s.Contains(nextPage));
    }

    [Fact]
    public void Login_VehicleTrailerAndDriverWithPassword_OpensMainMenuAndSavesTheChoice()
    {
        NewPhone();
        var screen = TryLogin(LoginPage(), "demo");
        screen = Pick(screen, "unknown_vehicle", "1234-BCD", "SelectTrailerPage");
        screen = Pick(screen, "unknown_trailer", "R-1111-BBB", "SelectDriverPage");
        screen = Pick(screen, "unknown_driver", "MARTIN RUIZ, ANA", "DriverPassPopUp");

        _phone.Execute("type " + Element(screen, "(Contraseña)") + " 1234");
        screen = Tap(screen, "Continuar", s => s.Contains("MainMenuPage") && s.Contains("MARTIN RUIZ, ANA"));

        Assert.Contains("CustomLogedPage > MainMenuPage", screen);
        Assert.Contains("CHAT", screen);
        Assert.Equal((12, 21, 31), (ThisDevice.DriverId, ThisDevice.VehicleId, ThisDevice.TrailerId));
        Assert.NotNull(new LogedAccountRepository(Db).GetLoggedAccount().Token);
        Assert.Equal(ThisDevice.Alias, new CommonRepository(Db).GetDeviceAlias());
    }

    [Fact]
    public void DriverPassword_Wrong_ShowsItsMessageAndClearsTheDriver()
    {
        NewPhone();
        var screen = TryLogin(LoginPage(), "demo");
        screen = Pick(screen, "unknown_vehicle", "1234-BCD", "SelectTrailerPage");
        screen = Pick(screen, "unknown_trailer", "R-1111-BBB", "SelectDriverPage");
        screen = Pick(screen, "unknown_driver", "MARTIN RUIZ, ANA", "DriverPassPopUp");

        _phone.Execute("type " + Element(screen, "(Contraseña)") + " 9999");
        screen = Tap(screen, "Continuar", s => !s.Contains("popup"));

        Assert.Contains("SelectDriverPage", screen);
        Assert.Contains("tap: unknown_driver", screen);
        Assert.Contains("toast: Usuario o contraseña incorrectas", _output.ToString());
    }

    internal static string CardImage
    {
        get
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "stubs", "DriverCard", "driver-card-g1.json"))) dir = dir.Parent;
            return Path.Combine(dir.FullName, "stubs", "DriverCard", "driver-card-g1.json");
        }
    }

    /// <summary>Logs in with the card in the reader up to driver RUI, whose card the app checks; gives the screen once done.</summary>
    string CardCheck(Func<string, bool> done)
    {
        NewPhone();
        _phone.Execute("card insert " + CardImage);
        var screen = TryLogin(LoginPage(), "demo");
        screen = Pick(screen, "unknown_vehicle", "1234-BCD", "SelectTrailerPage");
        screen = Pick(screen, "unknown_trailer", "R-1111-BBB", "SelectDriverPage");
        screen = Tap(screen, "tap: unknown_driver", s => s.Contains("row: SOUSA PEREIRA, RUI"));
        screen = Tap(screen, "row: SOUSA PEREIRA, RUI", s => s.Contains("necesita una tarjeta del conductor") && !s.Contains("popup"));
        _output.GetStringBuilder().Clear();
        return Tap(screen, "(image right_line)", done);
    }

    [Fact]
    public void CardLogin_TheDriversOwnCard_OpensMainMenuAndTakingItOutLogsOut()
    {
        CardCheck(s => s.Contains("MainMenuPage") && s.Contains("SOUSA PEREIRA, RUI") && !s.Contains("popup"));
        Assert.Equal(13, ThisDevice.DriverId);
        Assert.True(WaitUntil(() => new LogRepository(Db).GetLogList().Any(l => l.Description.StartsWith("Driver card P000000011223303 read"))));

        _phone.Execute("card remove");
        var screen = WaitFor(_phone, s => s.Contains("LoginPage"));

        Assert.Contains("CustomNoLogedPage > LoginPage", screen);
        Assert.Null(new LogedAccountRepository(Db).GetLoggedAccount());
    }

    [Fact]
    public void CardLogin_AnotherDriversCard_ShowsItsMessageAndClearsTheDriver()
    {
        var rui = Store.Customers[0].Drivers.Single(d => d.ID == 13);
        var identifier = rui.Identifier;
        rui.Identifier = "1-39-P000000099999-9";
        try
        {
            var screen = CardCheck(s => _output.ToString().Contains("toast: El conductor no coinside") && !s.Contains("popup"));

            Assert.Contains("toast: El conductor no coinside", _output.ToString());
            Assert.Contains("SelectDriverPage", screen);
            Assert.Contains("tap: unknown_driver", screen);
        }
        finally { rui.Identifier = identifier; }
    }

    [Fact]
    public void Login_WrongPasswordFiveTimes_ShowsItsMessageEachTimeAndWipesTheData()
    {
        NewPhone();
        var screen = LoginPage();
        for (int attempt = 1; attempt <= 5; attempt++)
        {
            Assert.DoesNotContain(new LogRepository(Db).GetLogList(), l => l.Description.StartsWith("Max (5) fail login"));
            TryLogin(screen, "wrong"); // the output is emptied before each attempt's tap: the toast seen is this attempt's
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(_output.ToString(), "toast: Usuario o contraseña incorrectas"));
        }

        Assert.True(WaitUntil(() => new LogRepository(Db).GetLogList().Any(l => l.Description.StartsWith("Max (5) fail login"))));
        Assert.Contains("LoginPage", _phone.ShowScreen());
        Assert.Null(new LogedAccountRepository(Db).GetLoggedAccount());
    }

    [Fact]
    public async Task NextStart_WithAccountKept_RenewsTheTokenAndOpensMainMenu()
    {
        await LogIn("login-kept-");
        var before = ThisDevice.Token;

        Start();
        var screen = WaitFor(_phone, s => s.Contains("MainMenuPage") && s.Contains("GARCIA LOPEZ, JUAN"));

        Assert.Contains("CustomLogedPage > MainMenuPage", screen);
        Assert.NotEqual(before, ThisDevice.Token);
        Assert.True(WaitUntil(() => new LogedAccountRepository(Db).GetLoggedAccount().Token == ThisDevice.Token));
    }

    [Fact]
    public async Task NextStart_DeviceFreedByTheOffice_TokenLostGoesToLoginPage()
    {
        await LogIn("login-freed-");
        ThisDevice.DriverId = ThisDevice.VehicleId = -1;

        Start();
        var screen = WaitFor(_phone, s => s.Contains("LoginPage"));

        Assert.Contains("CustomNoLogedPage > LoginPage", screen);
        Assert.Null(new LogedAccountRepository(Db).GetLoggedAccount());
    }

    [Fact]
    public async Task ChangeState_FromTheHeader_SavesItAndSendsItWithThePosition()
    {
        await LogIn("login-state-");
        AllowLocation();
        Start();
        var screen = WaitFor(_phone, s => s.Contains("MainMenuPage") && s.Contains("tap: Disposición"));
        screen = Tap(screen, "tap: Disposición", s => s.Contains("ChangeStatePopUp"));
        int sent = Store.Locations.Count(l => l.DeviceSerial == ThisDevice.Serial);
        _phone.Execute("gps 40.4168 -3.7038 0");

        screen = Tap(screen, "Inicio jornada laboral", s => !s.Contains("popup") && s.Contains("tap: Inicio jornada laboral"));

        Assert.True(WaitUntil(() => _output.ToString().Contains("toast: Estado guardado")));
        Assert.Equal(MobileApi.WS.Enums.State.JourneyStart, (MobileApi.WS.Enums.State)new CommonRepository(Db).GetSelectedState().State);
        Assert.True(WaitUntil(() => Store.Locations.Where(l => l.DeviceSerial == ThisDevice.Serial).Skip(sent)
            .Any(l => l.Data.Value<int>("State") == (int)MobileApi.WS.Enums.State.JourneyStart)));
    }

    [Fact]
    public async Task OfficeSwitchesTheChatOff_TheRenewedTokenBringsItAndTheMainMenuDropsItsButton()
    {
        await LogIn("login-settings-");
        AllowLocation();
        Start();
        var screen = DocumentsTests.MainMenu(_phone, "CHAT");
        _phone.Execute("gps 40.4168 -3.7038 0");
        var features = Store.Customers[0].Features;

        features.ChatEnabled = false;
        ThisDevice.Token = "expired"; // the app's next call, the new state's position, is refused and it renews its token
        try
        {
            screen = Tap(screen, "tap: Disposición", s => s.Contains("ChangeStatePopUp"));
            _phone.Execute("tap " + Element(screen, "Inicio jornada laboral"));
            screen = WaitFor(_phone, s => s.Contains("MainMenuPage") && !s.Contains("popup") && !s.Contains("CHAT"));

            Assert.DoesNotContain("CHAT", screen);
            Assert.False(new DeviceSettingsRepository(Db).GetDeviceSettings().ChatEnabled);
        }
        finally { features.ChatEnabled = true; }
    }

    string LogOutOrSelectDriverPage()
    {
        var screen = DocumentsTests.MainMenu(_phone, "GARCIA LOPEZ, JUAN");
        screen = Tap(screen, "(image no_one)", s => s.Contains("ConfigPopUp"));
        return Tap(screen, "(image change_driver)", s => s.Contains("LogOutOrSelectDriverPage") && !s.Contains("popup"));
    }

    [Fact]
    public async Task ChangeDriver_FromConfigPopUp_SavesTheNewDriverOnTheServer()
    {
        await LogIn("login-change-");
        Start();
        var screen = LogOutOrSelectDriverPage();

        screen = Tap(screen, "(image change_driver)", s => s.Contains("SelectVehiclePage") && s.Contains("1234-BCD"));
        screen = Tap(screen, "(image right_line)", s => s.Contains("SelectTrailerPage"));
        screen = Tap(screen, "(image right_line)", s => s.Contains("SelectDriverPage") && s.Contains("GARCIA LOPEZ, JUAN"));
        screen = Pick(screen, "GARCIA LOPEZ, JUAN", "MARTIN RUIZ, ANA", "DriverPassPopUp");
        _phone.Execute("type " + Element(screen, "(Contraseña)") + " 1234");
        Tap(screen, "Continuar", s => s.Contains("MainMenuPage") && s.Contains("MARTIN RUIZ, ANA"));

        Assert.Equal(12, ThisDevice.DriverId);
        Assert.True(WaitUntil(() => new LogedAccountRepository(Db).GetLoggedAccount().AsignedDriver.ID == 12));
    }

    [Fact]
    public async Task LogOut_FromConfigPopUp_FreesTheDeviceAndShowsLoginPage()
    {
        await LogIn("login-out-");
        Start();
        var screen = LogOutOrSelectDriverPage();

        screen = Tap(screen, "Salir", s => s.Contains("popup PopUpView"));
        screen = Tap(screen, "tap: OK", s => s.Contains("LoginPage"));

        Assert.Contains("CustomNoLogedPage > LoginPage", screen);
        Assert.True(WaitUntil(() => ThisDevice.DriverId == -1 && ThisDevice.VehicleId == -1));
        Assert.Null(new LogedAccountRepository(Db).GetLoggedAccount());
    }

    /// <summary>A first start whose permissions popup gets OK: the location permissions it grants go to the phone's
    /// home (permissions.txt), where the test has logged in.</summary>
    internal static void AllowLocation()
    {
        var home = Android.AndroidHost.DataDirectory;
        PhoneHost.SetHome(Path.Combine(Path.GetTempPath(), "permissions-" + Guid.NewGuid().ToString("N")));
        using (var phone = new PhoneHost(new StringWriter())) {
            phone.Start(typeof(MainActivity));
            var screen = WaitFor(phone, s => s.Contains("LoginPage") && s.Contains("tap: OK"));
            phone.Execute("tap " + Element(screen, "tap: OK"));
            WaitFor(phone, s => !s.Contains("popup"));
        }
        File.Copy(Path.Combine(Android.AndroidHost.DataDirectory, "permissions.txt"), Path.Combine(home, "permissions.txt"), true);
        PhoneHost.SetHome(home);
    }

    internal static bool WaitUntil(Func<bool> done, int seconds = 20)
    {
        var until = DateTime.UtcNow.AddSeconds(seconds);
        while (!done() && DateTime.UtcNow < until) System.Threading.Thread.Sleep(100);
        return done();
    }
}
