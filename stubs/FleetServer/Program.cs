// Stand-in for the company's fleet web service, which cannot be had here: the Service2 API that 003's
// MobileApi posts to, the chat hub that 005's SignalR 2 client talks to, and plain office endpoints.
// Settings: --urls / ASPNETCORE_URLS / FLEET_SERVICE_URL (default http://127.0.0.1:5080),
// --data / FLEET_DATA (default seed.json beside the project), --uploads / FLEET_UPLOADS (default a temp folder).
using Newtonsoft.Json.Linq;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;

namespace FleetServer;

public static class Program
{
    public const string DefaultUrl = "http://127.0.0.1:5080";

    public static void Main(string[] args)
    {
        var app = FleetServerHost.Build(args);
        app.Lifetime.ApplicationStarted.Register(() =>
            Console.WriteLine($"Fleet service stand-in on {string.Join(", ", FleetServerHost.Addresses(app))}; data {FleetServerHost.StoreOf(app).DataDirectory}; uploads {FleetServerHost.StoreOf(app).UploadDirectory}"));
        app.Run();
    }
}

public static class FleetServerHost
{
    /// <summary>Builds the server. Options: urls, data (seed file), uploads (folder), as arguments or settings.</summary>
    public static WebApplication Build(string[] args, string url = null, string dataFile = null, string uploadDirectory = null)
    {
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
        var cfg = builder.Configuration;
        builder.Logging.SetMinimumLevel(LogLevel.Warning);

        url ??= cfg["urls"] ?? Environment.GetEnvironmentVariable("FLEET_SERVICE_URL") ?? Program.DefaultUrl;
        builder.WebHost.UseUrls(url);

        dataFile ??= cfg["data"] ?? Environment.GetEnvironmentVariable("FLEET_DATA") ?? DefaultDataFile();
        uploadDirectory ??= cfg["uploads"] ?? Environment.GetEnvironmentVariable("FLEET_UPLOADS")
            ?? Path.Combine(Path.GetTempPath(), "fleetserver-uploads");

        var store = new FleetStore(dataFile, uploadDirectory);
        builder.Services.AddSingleton(store);
        var app = builder.Build();

        app.MapPost("/Service2/api/{controller}/{action}", (HttpContext http, string controller, string action) =>
            ServiceApi.Handle(http, store, controller, action));
        ChatHub.Map(app, store, "/Service/signalR/hubs");

        app.MapGet("/", () => Results.Text(
            "Fleet web service stand-in.\nAPI: POST /Service2/api/{controller}/{action}\nChat hub (SignalR 2, long polling): /Service/signalR/hubs\n" +
            "Office: GET|POST /office/chat/{driverId}, GET /office/devices, /office/locations/{serial}, /office/uploads\nEndpoints:\n  " + string.Join("\n  ", ServiceApi.Endpoints)));
        app.MapGet("/office/devices", () =>
        {
            lock (store.Lock)
                return Results.Content(new JArray(store.Customers.SelectMany(c => c.Devices.Select(d => new JObject
                {
                    ["Numcli"] = c.Numcli, ["Id"] = d.Id, ["Serial"] = d.Serial, ["HardwareSerial"] = d.HardwareSerial, ["Alias"] = d.Alias,
                    ["HasContract"] = d.HasContract, ["Blacklisted"] = d.Blacklisted, ["DriverId"] = d.DriverId, ["VehicleId"] = d.VehicleId,
                    ["TrailerId"] = d.TrailerId, ["DriverSlot"] = d.DriverSlot, ["LoggedIn"] = d.Token != null, ["LastLoginUtc"] = d.LastLoginUtc,
                    ["Positions"] = store.Locations.Count(l => l.DeviceSerial == d.Serial && !l.IsPoi),
                    ["Pois"] = store.Locations.Count(l => l.DeviceSerial == d.Serial && l.IsPoi),
                    ["Uploads"] = store.Uploads.Count(u => u.DeviceSerial == d.Serial)
                }))).ToString(), "application/json");
        });
        app.MapGet("/office/locations/{serial}", (string serial) =>
        {
            lock (store.Lock)
                return Results.Content(new JArray(store.Locations.Where(l => l.DeviceSerial == serial).Select(l =>
                    new JObject { ["IsPoi"] = l.IsPoi, ["ReceivedUtc"] = l.ReceivedUtc, ["Data"] = l.Data })).ToString(), "application/json");
        });
        app.MapGet("/office/uploads", () =>
        {
            lock (store.Lock)
                return Results.Content(new JArray(store.Uploads.Select(u => new JObject
                {
                    ["Id"] = u.Id, ["Numcli"] = u.Numcli, ["Device"] = u.DeviceSerial, ["DriverId"] = u.DriverId, ["VehicleId"] = u.VehicleId,
                    ["Kind"] = u.Kind, ["FileName"] = u.FileName, ["Size"] = u.Size, ["TimeUtc"] = u.TimeUtc, ["Path"] = u.Path
                })).ToString(), "application/json");
        });
        return app;
    }

    static string DefaultDataFile()
    {
        // the project folder's seed.json when started with `dotnet run --project stubs/FleetServer`, else the copy beside the binary
        var project = Path.Combine(Directory.GetCurrentDirectory(), "seed.json");
        if (File.Exists(project)) return project;
        var fromRepo = Path.Combine(Directory.GetCurrentDirectory(), "stubs", "FleetServer", "seed.json");
        if (File.Exists(fromRepo)) return fromRepo;
        return Path.Combine(AppContext.BaseDirectory, "seed.json");
    }

    public static FleetStore StoreOf(WebApplication app) => app.Services.GetRequiredService<FleetStore>();

    public static IEnumerable<string> Addresses(WebApplication app) =>
        app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()?.Addresses ?? Array.Empty<string>();
}
