// Posted-driver declarations through the phone: the IMI certificates by country, and a country's documents, each
// button answering with what the server holds for the driver and country.
using System;
using System.IO;
using System.Threading.Tasks;
using Phone;
using ValvoLor.Droid;
using Xunit;
using static ValvoLor.Tests.ChatTests;

namespace ValvoLor.Tests;

[Collection("Phone")]
public class PostedDriverTests : IClassFixture<FleetServerFixture>, IAsyncLifetime
{
    readonly StringWriter _output = new StringWriter();
    PhoneHost _phone;

    public PostedDriverTests(FleetServerFixture server) { }

    public async Task InitializeAsync()
    {
        await LogIn("posted-test-");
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

    string PostedDriverMenu()
    {
        var menu = DocumentsTests.MainMenu(_phone, "Registro Desplazamiento");
        return Tap(menu, "Registro Desplazamiento", s => s.Contains("PostedDriverMenuPage"));
    }

    [Fact]
    public void ImiManualForm_ListsTheDriversCertificateWithItsCountryAndOpensItsDeclaration()
    {
        var imi = Tap(PostedDriverMenu(), "/ IMI", s => s.Contains("DocumentTypeMenuPage"));
        var form = Tap(imi, "Formulario Manual", s => s.Contains("ImiManualFormPage") && s.Contains("France"));

        Assert.Contains("(image flag_fr) / France / 01/01/2024 / 31/12/2024", form);
        var declaration = Tap(form, "France", s => s.Contains("OpenOrSendPostedDriverPage"));
        Assert.Contains("imi-declaration-fr.pdf", declaration);
    }

    [Fact]
    public void CountryDocuments_ContractWithItsDetails_AndNoManualFormWhereTheServerHasNone()
    {
        var others = Tap(PostedDriverMenu(), "Otros", s => s.Contains("OtherCountriesMenuPage"));
        var france = Tap(others, "Documentación Francesa", s => s.Contains("DocumentTypeMenuPage"));

        var contract = Tap(france, "Contrato", s => s.Contains("OpenOrSendWithDetailsPage"));
        Assert.Contains("label: Permanent", contract);
        _phone.Execute("back");
        var menu = WaitFor(_phone, s => s.Contains("DocumentTypeMenuPage") && s.Contains("Formulario Manual"));
        _phone.Execute("tap " + Element(menu, "Formulario Manual"));
        var noForm = Toast("No hay ficheros nuevos que descargar");

        Assert.Contains("toast: No hay ficheros nuevos que descargar", _output.ToString());
        Assert.DoesNotContain("OpenOrSendPostedDriverPage", noForm);
    }
}
