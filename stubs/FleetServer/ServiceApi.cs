// Stand-in for the company's fleet web service API (POST /Service2/api/{controller}/{action}), as 003's
// MobileApi calls it: Newtonsoft JSON bodies, the "token" header (TokenModel JSON), multipart uploads with the
// parts "file" and "fileInfoModel". Every answer is computed from the seeded data and what was posted.
using System.Globalization;
using System.Text;
using MobileApi.WS.Models;
using MobileApi.WS.Models.Bases;
using MobileApi.WS.Models.CardsExpensesInvoices;
using MobileApi.WS.Models.Chat;
using MobileApi.WS.Models.DeviceConfiguration;
using MobileApi.WS.Models.DeviceConfiguration.ServerConfiguration;
using MobileApi.WS.Models.DeviceConfiguration.UserConfiguration;
using MobileApi.WS.Models.DeviceConfiguration.UserConfiguration.DriverModels;
using MobileApi.WS.Models.FileDownlod;
using MobileApi.WS.Models.FleetManagement;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FleetServer;

public class ApiCall
{
    public FleetStore Store;
    public Device Device;
    public Customer Customer;
    public JObject Json = new JObject();
    public List<(string Name, byte[] Data)> Files = new List<(string, byte[])>();
    public string RawToken;
    public T Read<T>() => Json.ToObject<T>(JsonSerializer.CreateDefault());
    public Driver Driver => Customer?.Drivers.FirstOrDefault(d => d.ID == Device?.DriverId);
    public VehicleModel Vehicle => Customer?.Vehicles.FirstOrDefault(v => v.ID == Device?.VehicleId);
}

/// <summary>A raw file answer (GetFile, GenerateFile).</summary>
public record FileAnswer(byte[] Data, string ContentType);

public static partial class ServiceApi
{
    delegate object Handler(ApiCall call);

    static readonly Dictionary<string, (bool Auth, Handler Run)> Handlers = new(StringComparer.OrdinalIgnoreCase)
    {
        ["Account/Login"] = (false, Login),
        ["Account/RenewToken"] = (false, Login),
        ["Account/GetServiceVersion"] = (false, c => new GetServiceVersionModel { Version = c.Store.Settings.ServiceVersion }),
        ["Account/GetUsersGpsByDevice"] = (true, UsersGps),
        ["DeviceConfiguration/GetAvailableDrivers"] = (true, AvailableDrivers),
        ["DeviceConfiguration/GetAvailableVehicles"] = (true, c => new VehicleListModel { Vehicles = c.Customer.Vehicles.Select(CopyVehicle).ToList() }),
        ["DeviceConfiguration/GetAvailableTrailers"] = (true, c => new TrailerListModel { Trailers = c.Customer.Trailers.Select(CopyTrailer).ToList() }),
        ["DeviceConfiguration/SaveConfiguration"] = (true, SaveConfiguration),
        ["DeviceConfiguration/SaveDeviceAlias"] = (true, SaveDeviceAlias),
        ["DeviceConfiguration/GetDeviceId"] = (true, GetDeviceId),
        ["LocationServices/SaveLocationById"] = (true, c => SaveLocations(c, new[] { c.Json }, false)),
        ["LocationServices/SaveLocationsListById"] = (true, c => SaveLocations(c, ListOf(c.Json["Locations"]), false)),
        ["LocationServices/SavePOIById"] = (true, c => SaveLocations(c, new[] { c.Json }, true)),
        ["LocationServices/SavePoisListById"] = (true, c => SaveLocations(c, ListOf(c.Json["Locations"]), true)),
        ["FilesUploader/UploadPicture"] = (true, c => Upload(c, "picture-" + EnumName<MobileApi.WS.Enums.DevicePictureTypeEnum>(c.Json["Type"]))),
        ["FilesUploader/UploadDigitalFile"] = (true, c => Upload(c, TachoKind(c.Json["DeviceType"]))),
        ["FilesUploader/UploadLog"] = (false, c => Upload(c, "log")),
        ["FilesUploader/UploadBaseModelState"] = (true, DatabaseState),
        ["FleetManagement/GetAvaliableTrips"] = (true, AvailableTrips),
        ["FleetManagement/GetAvaliableCargos"] = (true, AvailableCargos),
        ["FleetManagement/GetAvaliableTripsWithIncidences"] = (true, TripsWithIncidences),
        ["FleetManagement/GetCargoDetails"] = (true, CargoDetails),
        ["FleetManagement/SetCargoLoaded"] = (true, c => SetCargoState(c, CargoState.Loaded)),
        ["FleetManagement/SetCargoUnloaded"] = (true, c => SetCargoState(c, CargoState.Unloaded)),
        ["FleetManagement/UploadFleetFiles"] = (true, UploadFleetFiles),
        ["CardsMovementsInvoices/GetAvaliableExpenses"] = (true, Expenses),
        ["CardsMovementsInvoices/GetAvaliableExpensesOffLine"] = (true, Expenses),
        ["CardsMovementsInvoices/UploadExpenseTicket"] = (true, ExpenseTicket),
        ["Chat/GetChatHistory"] = (true, ChatHistory),
        ["Chat/GetChatNotReadMsgsCount"] = (true, ChatUnreadCount),
        ["Chat/SendChatPicture"] = (true, ChatPicture),
        ["ClandestinesCheck/GetClandestinesList"] = (true, ClandestinesList),
        ["ClandestinesCheck/SaveClandestine"] = (true, SaveClandestine),
        ["ClandestinesCheck/SandClandestines"] = (true, SendClandestines),
        ["DriverScheduleData/GetDriverSchedulerData"] = (true, SchedulerData),
        ["DriverScheduleData/GetDriverSchedulerDataBlock1AndBlock2"] = (true, SchedulerBlocks),
        ["FileDownload/GetHasToReadDriverCard"] = (true, HasToReadDriverCard),
        ["FileDownload/GetRequestS3GpsReport"] = (true, RequestReport),
        ["FileDownload/ChecktS3GpsReport"] = (true, CheckReport),
        ["FileDownload/GetDocumentationFilesList"] = (true, DocumentationList),
        ["FileDownload/GetClandestinesDocumentationDriverFilesList"] = (true, ClandestineDocuments),
        ["FileDownload/GetFile"] = (true, GetFile),
        ["FileDownload/GenerateFile"] = (true, GenerateFile),
        ["FileDownload/SendFileViaEmail"] = (true, SendFileViaEmail),
        ["FileDownload/SetFileReadedAndAccepted"] = (true, SetReadAndAccepted),
        ["FileDownload/GetA1FileInfo"] = (true, c => PostingInfo(c, "A1")),
        ["FileDownload/GetManualFormFileInfo"] = (true, c => PostingInfo(c, "ManualForm")),
        ["FileDownload/GetContractFileInfo"] = (true, c => PostingInfoWithValues(c, "Contract")),
        ["FileDownload/GetSalaryFileInfo"] = (true, c => PostingInfoWithValues(c, "Salary")),
        ["FileDownload/GetManulaFormFilesList"] = (true, ManualFormFiles),
        ["FileDownload/GetImiManualFormMultiplesByCountryCertificates"] = (true, ImiCertificates),
        ["FileDownload/GetPostingCovid"] = (true, PostingCovid),
    };

    public static IEnumerable<string> Endpoints => Handlers.Keys;

    public static async Task Handle(HttpContext http, FleetStore store, string controller, string action)
    {
        if (!Handlers.TryGetValue(controller + "/" + action, out var handler))
        {
            http.Response.StatusCode = 404;
            return;
        }

        var call = new ApiCall { Store = store, RawToken = http.Request.Headers["token"].ToString() };
        if (http.Request.HasFormContentType)
        {
            var form = await http.Request.ReadFormAsync();
            foreach (var f in form.Files)
            {
                using var ms = new MemoryStream();
                await f.CopyToAsync(ms);
                call.Files.Add((f.FileName, ms.ToArray()));
            }
            var info = form["fileInfoModel"].ToString();
            if (!string.IsNullOrWhiteSpace(info)) call.Json = JObject.Parse(info);
        }
        else
        {
            using var reader = new StreamReader(http.Request.Body, Encoding.UTF8);
            var body = await reader.ReadToEndAsync();
            if (!string.IsNullOrWhiteSpace(body))
            {
                var token = JToken.Parse(body);
                call.Json = token as JObject ?? new JObject { ["Items"] = token };
            }
        }

        object result;
        lock (store.Lock)
        {
            var token = ParseToken(call.RawToken);
            if (token != null && !string.IsNullOrEmpty(token.Token))
            {
                var device = store.FindDevice(token.DeviceID);
                if (device != null && device.Token == token.Token)
                {
                    call.Device = device;
                    call.Customer = store.CustomerOf(device);
                }
            }
            if (handler.Auth && call.Device == null)
            {
                http.Response.StatusCode = 401;
                return;
            }
            result = handler.Run(call);
        }

        if (result == null)
        {
            http.Response.StatusCode = 404;
            return;
        }
        if (result is FileAnswer file)
        {
            http.Response.ContentType = file.ContentType;
            await http.Response.Body.WriteAsync(file.Data);
            return;
        }
        http.Response.ContentType = "application/json; charset=utf-8";
        await http.Response.WriteAsync(JsonConvert.SerializeObject(result));
    }

    static TokenModel ParseToken(string raw)
    {
        try { return string.IsNullOrWhiteSpace(raw) ? null : JsonConvert.DeserializeObject<TokenModel>(raw); }
        catch (JsonException) { return null; }
    }

    // ---------------------------------------------------------------- helpers

    static IEnumerable<JObject> ListOf(JToken token) => token is JArray a ? a.OfType<JObject>() : Enumerable.Empty<JObject>();

    internal static string EnumName<T>(JToken value) where T : struct, Enum
    {
        if (value == null || value.Type == JTokenType.Null) return "";
        if (value.Type == JTokenType.String) return value.ToString();
        int v = value.Value<int>();
        return Enum.GetName(typeof(T), Enum.ToObject(typeof(T), v)) ?? v.ToString(CultureInfo.InvariantCulture);
    }

    internal static string EnumName<T>(int value) where T : struct, Enum => EnumName<T>(new JValue(value));

    static bool Same(string a, string b) => string.Equals(a?.Trim(), b?.Trim(), StringComparison.OrdinalIgnoreCase);

    static string TachoKind(JToken type)
    {
        // DeviceTachoFileType: its first member is the driver card, the others are vehicle unit downloads.
        int v = type != null && type.Type == JTokenType.Integer ? type.Value<int>() : 0;
        return v == 0 ? "driver-card" : "vehicle-unit";
    }

    static DriverModel CopyDriver(Driver d) => new DriverModel
    {
        ID = d.ID, Name = d.Name, Identifier = d.Identifier, IdentifierFormatted = d.IdentifierFormatted ?? d.Identifier,
        IsUnknown = false, Card = new DriverCardModel { CardID = d.CardID, CardNumber = d.CardNumber ?? "" },
        HasPassword = !string.IsNullOrEmpty(d.Password), HasCardVerification = d.HasCardVerification, Password = d.Password ?? ""
    };

    static VehicleModel CopyVehicle(VehicleModel v) => new VehicleModel
    { ID = v.ID, Label = v.Label, CanHaveTrailer = v.CanHaveTrailer, IsUnknown = false, VehicleType = v.VehicleType };

    static TrailerModel CopyTrailer(TrailerModel t) => new TrailerModel { ID = t.ID, Label = t.Label };

    internal static DeviceConfigModel Config(Customer cust, Device dev)
    {
        var cfg = new DeviceConfigModel();
        var driver = cust.Drivers.FirstOrDefault(d => d.ID == dev.DriverId);
        if (driver != null)
        {
            var b = CopyDriver(driver);
            cfg.Driver = new SelectedDriverModel
            {
                ID = b.ID, Name = b.Name, Identifier = b.Identifier, IdentifierFormatted = b.IdentifierFormatted, IsUnknown = false,
                Card = b.Card, HasPassword = b.HasPassword, HasCardVerification = b.HasCardVerification, Password = b.Password,
                Slot = (DrivingType)dev.DriverSlot, PortugalInfo = driver.PortugalInfo,
                ClandestinosUnregisterDate = driver.ClandestinosUnregisterDate
            };
        }
        var vehicle = cust.Vehicles.FirstOrDefault(v => v.ID == dev.VehicleId);
        if (vehicle != null) cfg.Vehicle = CopyVehicle(vehicle);
        var trailer = cust.Trailers.FirstOrDefault(t => t.ID == dev.TrailerId);
        if (trailer != null) cfg.Trailer = CopyTrailer(trailer);
        var team = TeamMate(cust, dev);
        if (team != null)
        {
            var td = cust.Drivers.First(d => d.ID == team.DriverId);
            cfg.TeamDriver = new TeamDriverModel { ID = td.ID, Name = td.Name, Identifier = td.Identifier, Slot = (DrivingType)team.DriverSlot };
        }
        return cfg;
    }

    /// <summary>Another device of the customer driving the same vehicle with another driver.</summary>
    static Device TeamMate(Customer cust, Device dev) => dev.VehicleId == -1 ? null : cust.Devices.FirstOrDefault(o =>
        o != dev && o.VehicleId == dev.VehicleId && o.DriverId != -1 && o.DriverId != dev.DriverId && cust.Drivers.Any(d => d.ID == o.DriverId));

    internal static FeaturesVisibilitySettingsModel Features(Customer cust)
    {
        var f = JObject.FromObject(cust?.Features ?? new FeaturesVisibilitySettingsModel()).ToObject<FeaturesVisibilitySettingsModel>();
        f.Success = true;
        f.ErrorMessage = null;
        f.AvaliableStates ??= new List<AvaliableStateModel>();
        return f;
    }

    static BaseResultModel Ok() => new BaseResultModel();
    static BaseResultModel Fail(string message) => new BaseResultModel(message);

    // ---------------------------------------------------------------- Account

    static object Login(ApiCall c)
    {
        var m = c.Read<LoginModel>();
        var store = c.Store;
        var r = new LoginResultModel { Success = true, DeviceConfig = new DeviceConfigModel(), HasContract = true, HasAnyDriverOrVehicleInForce = true };
        var deviceUtc = c.Json["DeviceUtcTime"]?.Type == JTokenType.Date ? c.Json["DeviceUtcTime"].Value<DateTime>().ToUniversalTime() : DateTime.UtcNow;
        r.IsValidDeviceDate = Math.Abs((deviceUtc - DateTime.UtcNow).TotalMinutes) <= store.Settings.DeviceDateToleranceMinutes;

        var cust = store.Customers.FirstOrDefault(x => Same(x.Cif, m.Client) || Same(x.Numcli.ToString(CultureInfo.InvariantCulture), m.Client));
        var user = cust?.Users.FirstOrDefault(u => Same(u.Name, m.User) && u.Password == (m.Password ?? ""));
        r.MainFeaturesSettings = Features(cust);
        if (cust == null || user == null)
        {
            r.IsValid = false;
            r.SerialNumber = "";
            r.ErrorMessage = "Unknown customer, user or password";
            return r;
        }
        r.IsValid = true;
        r.Numcli = cust.Numcli;
        r.UserId = user.UserId;
        r.CompanyName = cust.Name;
        r.CompanyCountry = cust.Country;
        r.PtCompanyInfo = cust.PtCompanyInfo;
        r.PtNorleliaInfo = cust.PtNorleliaInfo;
        r.HasAnyDriverOrVehicleInForce = cust.Drivers.Count > 0 || cust.Vehicles.Count > 0;

        var dev = store.FindDevice(m.DeviceID);
        var owner = dev == null ? null : store.CustomerOf(dev);
        if (dev != null && owner != cust)
        {
            r.AlreadyUsedInAnotherCustommer = true;
            r.AssignedCustomerName = owner.Name;
            r.SerialNumber = dev.Serial;
            return r;
        }
        bool existed = dev != null;
        if (dev == null)
        {
            var id = (int)store.NextId();
            dev = new Device
            {
                Id = id, Serial = id.ToString(CultureInfo.InvariantCulture), HardwareSerial = m.DeviceID,
                Alias = m.Model ?? "", HasContract = cust.AutoRegisterDevices
            };
            cust.Devices.Add(dev);
        }
        dev.LastLoginUtc = DateTime.UtcNow;
        dev.AppVersion = c.Json["AppVersion"]?.ToString();
        dev.Model = m.Model;

        r.SerialNumber = dev.Serial;
        r.Alias = dev.Alias ?? "";
        r.IsOnBlackList = dev.Blacklisted;
        r.HasContract = dev.HasContract;
        r.AlreadyUsed = existed && !dev.Blacklisted && dev.HasContract && (dev.DriverId != -1 || dev.VehicleId != -1);
        r.DeviceConfig = Config(cust, dev);
        if (r.AlreadyUsed || (!r.IsOnBlackList && r.HasContract && r.HasAnyDriverOrVehicleInForce))
        {
            dev.Token = Guid.NewGuid().ToString("N");
            r.Token = dev.Token;
        }
        return r;
    }

    static object UsersGps(ApiCall c)
    {
        var serials = c.Customer.Devices.Select(d => d.Serial).ToHashSet();
        return new BaseResultUsersMobileModel
        {
            Success = true,
            UsersMobile = c.Store.Locations.Where(l => serials.Contains(l.DeviceSerial)).Select(l => l.DeviceSerial).Distinct().Count()
        };
    }

    // ---------------------------------------------------------------- DeviceConfiguration

    static object AvailableDrivers(ApiCall c)
    {
        var busy = c.Customer.Devices.Where(d => d != c.Device).Select(d => d.DriverId).ToHashSet();
        return new DriversListModel { Drivers = c.Customer.Drivers.Where(d => !busy.Contains(d.ID)).Select(CopyDriver).ToList() };
    }

    static object SaveConfiguration(ApiCall c)
    {
        var cust = c.Customer;
        var dev = c.Device;
        int driverId = c.Json.Value<int?>("SelectedDriverID") ?? -1;
        int vehicleId = c.Json.Value<int?>("SelectedVehicleID") ?? -1;
        int trailerId = c.Json.Value<int?>("SelectedTrailerID") ?? -1;
        byte? slot = c.Json.Value<byte?>("DriverSlot");

        if (driverId != -1 && !cust.Drivers.Any(d => d.ID == driverId)) return new SaveUserConfigResultModel($"Unknown driver {driverId}");
        var vehicle = cust.Vehicles.FirstOrDefault(v => v.ID == vehicleId);
        if (vehicleId != -1 && vehicle == null) return new SaveUserConfigResultModel($"Unknown vehicle {vehicleId}");
        if (trailerId != -1 && !cust.Trailers.Any(t => t.ID == trailerId)) return new SaveUserConfigResultModel($"Unknown trailer {trailerId}");
        if (vehicle == null || !vehicle.CanHaveTrailer) trailerId = -1;

        // a driver is on one device at a time: taking it here frees it elsewhere
        if (driverId != -1)
            foreach (var other in cust.Devices.Where(o => o != dev && o.DriverId == driverId)) other.DriverId = -1;

        dev.DriverId = driverId;
        dev.VehicleId = vehicleId;
        dev.TrailerId = trailerId;
        var mate = TeamMate(cust, dev);
        if (slot.HasValue && Enum.IsDefined(typeof(DrivingType), slot.Value)) dev.DriverSlot = slot.Value;
        else if (mate != null) dev.DriverSlot = (byte)(mate.DriverSlot == (byte)DrivingType.CoDriver ? DrivingType.Driver : DrivingType.CoDriver);
        else dev.DriverSlot = (byte)DrivingType.SoloDriving;

        var r = new SaveUserConfigResultModel(Config(cust, dev)) { Success = true };
        return r;
    }

    static object SaveDeviceAlias(ApiCall c)
    {
        if (c.Customer.Features?.LockAliasSelection == true) return Fail("The alias of this device is locked by the company");
        var alias = (c.Json.Value<string>("DeviceAlias") ?? "").Trim();
        if (alias.Length == 0) return Fail("Empty alias");
        c.Device.Alias = alias;
        return Ok();
    }

    static object GetDeviceId(ApiCall c)
    {
        var serial = c.Json.Value<string>("DeviceID");
        var dev = c.Store.FindDevice(serial);
        if (dev == null || c.Store.CustomerOf(dev) != c.Customer) return new DeviceResultModel { Success = true, DeviceId = -1, DeviceSerialNumber = serial };
        return new DeviceResultModel { Success = true, DeviceId = dev.Id, DeviceSerialNumber = dev.Serial };
    }

    // ---------------------------------------------------------------- LocationServices

    static object SaveLocations(ApiCall c, IEnumerable<JObject> items, bool poi)
    {
        var list = items.ToList();
        if (list.Count == 0) return Fail("No positions");
        foreach (var l in list)
        {
            double lat = l.Value<double?>("Latitude") ?? 999, lon = l.Value<double?>("Longitude") ?? 999;
            if (Math.Abs(lat) > 90 || Math.Abs(lon) > 180) return Fail($"Invalid position {lat},{lon}");
        }
        foreach (var l in list)
            c.Store.Locations.Add(new LocationRecord { DeviceSerial = c.Device.Serial, IsPoi = poi, ReceivedUtc = DateTime.UtcNow, Data = l });
        return Ok();
    }

    // ---------------------------------------------------------------- uploads

    static string SafeName(string name)
    {
        var n = Path.GetFileName(string.IsNullOrWhiteSpace(name) ? "file" : name);
        foreach (var ch in Path.GetInvalidFileNameChars()) n = n.Replace(ch, '_');
        return n;
    }

    internal static UploadRecord SaveFile(FleetStore store, Customer cust, Device dev, string kind, string name, byte[] data, JToken info)
    {
        var id = store.NextId();
        var folder = Path.Combine(store.UploadDirectory, cust?.Numcli.ToString(CultureInfo.InvariantCulture) ?? "unregistered",
            dev?.Serial ?? "unknown-device", kind);
        Directory.CreateDirectory(folder);
        var path = Path.Combine(folder, $"{id}_{SafeName(name)}");
        File.WriteAllBytes(path, data ?? Array.Empty<byte>());
        if (info != null) File.WriteAllText(path + ".json", info.ToString(Formatting.Indented));
        var rec = new UploadRecord
        {
            Id = id, Numcli = cust?.Numcli ?? -1, DeviceSerial = dev?.Serial, DriverId = dev?.DriverId ?? -1, VehicleId = dev?.VehicleId ?? -1,
            Kind = kind, FileName = name, Path = path, Size = data?.Length ?? 0, TimeUtc = DateTime.UtcNow, Info = info
        };
        store.Uploads.Add(rec);
        return rec;
    }

    static object Upload(ApiCall c, string kind)
    {
        if (c.Files.Count == 0) return Fail("No file part");
        if (c.Files.Any(f => f.Data.Length == 0)) return Fail("Empty file");
        foreach (var f in c.Files)
            SaveFile(c.Store, c.Customer, c.Device ?? new Device { Serial = "unregistered-" + SafeName(ParseToken(c.RawToken)?.DeviceID ?? "none") },
                kind, c.Json.Value<string>("FileName") ?? f.Name, f.Data, c.Json);
        return Ok();
    }

    static object DatabaseState(ApiCall c)
    {
        var content = c.Json.Value<string>("Content") ?? "";
        c.Device.DatabaseState = content;
        SaveFile(c.Store, c.Customer, c.Device, "database-state", "state.txt", Encoding.UTF8.GetBytes(content), null);
        return Ok();
    }
}
