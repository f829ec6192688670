// The driver's schedule and weekly rest analysis through the phone: the report language page, the tables worked out
// from the server's schedule data, and the message when the server holds none for the driver.
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using FleetServer;
using Phone;
using ValvoLor.Droid;
using Xunit;
using static ValvoLor.Tests.ChatTests;

namespace ValvoLor.Tests;

[Collection("Phone")]
public class SchedulerTests : IClassFixture<FleetServerFixture>, IAsyncLifetime
{
    readonly FleetServerFixture _server;
    readonly StringWriter _output = new StringWriter();
    PhoneHost _phone;

    public SchedulerTests(FleetServerFixture server) => _server = server;

    public async Task InitializeAsync()
    {
        await LogIn("scheduler-test-");
        _phone = new PhoneHost(_output);
        _phone.Start(typeof(MainActivity));
    }

    public Task DisposeAsync()
    {
        _phone?.Dispose();
        return Task.CompletedTask;
    }

    string Tap(string screen, string text, Func<string, bool> next)
    {
        Assert.True(_phone.Execute("tap " + Element(screen, text)));
        return WaitFor(_phone, next);
    }

    /// <summary>Waits for a toast (the phone prints toasts beside the screen, not on it); gives the screen then.</summary>
    string Toast(string text) => WaitFor(_phone, s => _output.ToString().Contains("toast: " + text));

    string LanguagePage(string button)
    {
        var menu = DocumentsTests.MainMenu(_phone, "Tacógrafo UE");
        var tacho = Tap(menu, "Tacógrafo UE", s => s.Contains("TachographEUMenuPage"));
        return Tap(tacho, button, s => s.Contains("SelectLenguajeRestSchedulePage") && s.Contains("Continuar"));
    }

    [Fact]
    public void WeeklyRestAnalysis_ShowsTheRestsFortnightsAndCompensations_AndGivesTheCultureBack()
    {
        var culture = Thread.CurrentThread.CurrentUICulture;
        var rest = Tap(LanguagePage("Análisis Descanso Semanal"), "Continuar", s => s.Contains("DriverRestPage") && s.Contains("66:00h"));

        Assert.Contains("label: GARCIA LOPEZ, JUAN", rest);
        Assert.Contains("label: 08/06/2024 12:00 - 11/06/2024 06:00", rest);
        Assert.Contains("label: Calais (FR)", rest);                                 // G2 card: the rest's place
        Assert.Contains("label: <font color=\"#FF0000\">26:00h</font>", rest);       // weeks 4-5: two reduced rests
        Assert.Contains("label: 3 (08/06/2024)", rest);                              // rest 2 made up by rest 3
        Assert.Equal(2, rest.Split('\n').Count(l => l.EndsWith("sin_cobertura</font>")));
        Assert.Equal(culture.Name, Thread.CurrentThread.CurrentUICulture.Name);
    }

    [Fact]
    public void WeeklyRestAnalysis_NoScheduleForTheDriver_StaysWithTheMessage()
    {
        var schedule = FleetServerHost.StoreOf(_server.App).Customers[0].Schedules.Single(s => s.DriverId == 11);
        schedule.DriverId = -11;
        try
        {
            var page = LanguagePage("Análisis Descanso Semanal");
            _phone.Execute("tap " + Element(page, "Continuar"));
            var after = Toast(MobileApi.Traducciones.Translations.driver_data_analysis_not_available);

            Assert.Contains("toast: " + MobileApi.Traducciones.Translations.driver_data_analysis_not_available, _output.ToString());
            Assert.Contains("SelectLenguajeRestSchedulePage", after);
            Assert.DoesNotContain("DriverRestPage", after);
        }
        finally { schedule.DriverId = 11; }
    }
}
