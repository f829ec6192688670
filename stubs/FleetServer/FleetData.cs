// Stand-in for the company's fleet web service: the data it keeps (customers, devices, drivers, vehicles,
// trailers, documents, trips, fuel cards, checks, schedules, chat), seeded from seed.json and changed by what
// the app posts. Everything is held in memory; uploaded files go to the upload folder on disk.
using MobileApi.WS.Models;
using MobileApi.WS.Models.Chat;
using MobileApi.WS.Models.DeviceConfiguration;
using MobileApi.WS.Models.DeviceConfiguration.ServerConfiguration;
using MobileApi.WS.Models.FileDownlod;
using MobileApi.WS.Models.FleetManagement;
using MobileApi.WS.Models.CardsExpensesInvoices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FleetServer;

public class SeedFile
{
    public ServerSettings Settings { get; set; } = new ServerSettings();
    public List<Customer> Customers { get; set; } = new List<Customer>();
}

public class ServerSettings
{
    public string ServiceVersion { get; set; } = "2.0.0-standin";
    /// <summary>Polls of ChecktS3GpsReport a tachograph report request needs before it is ready.</summary>
    public int ReportPollsToComplete { get; set; } = 2;
    /// <summary>Largest difference between the phone's UTC clock and the server's before IsValidDeviceDate is false.</summary>
    public int DeviceDateToleranceMinutes { get; set; } = 30;
    /// <summary>A driver card has to be read again when its last upload is older than this.</summary>
    public int CardReadIntervalDays { get; set; } = 7;
}

public class Customer
{
    public int Numcli { get; set; }
    public string Cif { get; set; }
    public string Name { get; set; }
    public string Country { get; set; }
    public string PtCompanyInfo { get; set; }
    public string PtNorleliaInfo { get; set; }
    /// <summary>An unknown phone that logs in is registered to this customer (with a contract) when true.</summary>
    public bool AutoRegisterDevices { get; set; } = true;
    public List<User> Users { get; set; } = new List<User>();
    public List<Device> Devices { get; set; } = new List<Device>();
    public List<Driver> Drivers { get; set; } = new List<Driver>();
    public List<VehicleModel> Vehicles { get; set; } = new List<VehicleModel>();
    public List<TrailerModel> Trailers { get; set; } = new List<TrailerModel>();
    public FeaturesVisibilitySettingsModel Features { get; set; } = new FeaturesVisibilitySettingsModel();
    public List<Document> Documents { get; set; } = new List<Document>();
    public List<Trip> Trips { get; set; } = new List<Trip>();
    public List<FuelCard> FuelCards { get; set; } = new List<FuelCard>();
    public List<ClandestinesCheckModel> Clandestines { get; set; } = new List<ClandestinesCheckModel>();
    public List<DriverSchedule> Schedules { get; set; } = new List<DriverSchedule>();
    public List<CovidDeclaration> CovidDeclarations { get; set; } = new List<CovidDeclaration>();
    public List<ImiCertificate> ImiCertificates { get; set; } = new List<ImiCertificate>();
    public List<SeedChatMessage> Chat { get; set; } = new List<SeedChatMessage>();
}

public class User
{
    public int UserId { get; set; }
    public string Name { get; set; }
    public string Password { get; set; }
}

public class Device
{
    public int Id { get; set; }
    /// <summary>The serial the service gives the phone (numeric: the app parses it as its device id).</summary>
    public string Serial { get; set; }
    /// <summary>The phone's own serial, sent on its first login.</summary>
    public string HardwareSerial { get; set; }
    public string Alias { get; set; } = "";
    public bool HasContract { get; set; } = true;
    public bool Blacklisted { get; set; }
    public int DriverId { get; set; } = -1;
    public int VehicleId { get; set; } = -1;
    public int TrailerId { get; set; } = -1;
    public byte DriverSlot { get; set; } = (byte)DrivingType.SoloDriving;
    // run-time state
    public string Token { get; set; }
    public DateTime? LastLoginUtc { get; set; }
    public string AppVersion { get; set; }
    public string Model { get; set; }
    public string DatabaseState { get; set; }
}

public class Driver
{
    public int ID { get; set; }
    public string Name { get; set; }
    public string Identifier { get; set; }
    public string IdentifierFormatted { get; set; }
    /// <summary>Empty: the driver needs no password to be selected.</summary>
    public string Password { get; set; } = "";
    public int CardID { get; set; } = -1;
    public string CardNumber { get; set; } = "";
    public bool HasCardVerification { get; set; }
    public string Email { get; set; }
    public DriverPortugalInfo PortugalInfo { get; set; }
    public DateTime ClandestinosUnregisterDate { get; set; }
}

public class Document
{
    public long ID { get; set; }
    /// <summary>Driver, Vehicle, Trailer, Tachograph, Clandestine... (a DocumentsPageType name) or Posting.</summary>
    public string Category { get; set; }
    /// <summary>Driver, vehicle or trailer id the document belongs to; -1 = all of the customer's.</summary>
    public int OwnerId { get; set; } = -1;
    public int TypeID { get; set; }
    public string FileName { get; set; }
    public string DisplayNameMain { get; set; }
    public string DisplayNameExtra { get; set; } = "";
    public DateTime FileDate { get; set; }
    public string DocumentState { get; set; } = "New";
    public bool ReadedAndAccepted { get; set; }
    public DateTime? ReadedAndAcceptedUtc { get; set; }
    /// <summary>A PDF beside the data file; when empty the service makes the PDF from the document's data.</summary>
    public string File { get; set; }
    /// <summary>Posted-driver documents: Contract, Salary, ManualForm, A1 (DriverPostingType names).</summary>
    public string PostingKind { get; set; }
    public string Country { get; set; }
    public bool Generate { get; set; }
    public List<BaseListItem> Values { get; set; } = new List<BaseListItem>();
}

public class Trip
{
    public int ID_DB { get; set; }
    public int ID_Client { get; set; }
    public int DriverId { get; set; } = -1;
    public int VehicleId { get; set; } = -1;
    public DateTime Begin { get; set; }
    public DateTime End { get; set; }
    public string PublicObservation { get; set; }
    public int TravelCircuitId { get; set; }
    public List<CargoModel> Cargos { get; set; } = new List<CargoModel>();
    public List<TripIncidencePreviewViewModel> Incidences { get; set; } = new List<TripIncidencePreviewViewModel>();
}

public class FuelCard
{
    public int CardID { get; set; }
    public decimal Limit { get; set; }
    public List<FuelMovement> Movements { get; set; } = new List<FuelMovement>();
}

public class FuelMovement : AvaliableExpenseModel
{
    public string TicketFile { get; set; }
}

public class DriverSchedule
{
    public int DriverId { get; set; }
    // figures as they stand at the moment the app asks (times are counted back from then)
    public int DrivenTodayMinutes { get; set; }
    public int ContinuousDrivingMinutes { get; set; }
    public int DrivenThisWeekMinutes { get; set; }
    public int DrivenLastWeekMinutes { get; set; }
    public int DailyDrivesMoreThan9 { get; set; }
    public int ReducedDailyRests { get; set; }
    public int LastDailyRestEndedMinutesAgo { get; set; }
    public int LastDailyRestMinutes { get; set; } = 660;
    public int LastWeeklyRestEndedHoursAgo { get; set; }
    public int LastWeeklyRestMinutes { get; set; } = 2700;
    // the weekly rest analysis: the card generation, the last activity read from the card and the weekly rests taken
    public bool IsG2 { get; set; }
    public int LastActivityMinutesAgo { get; set; }
    public List<WeeklyRest> WeeklyRests { get; set; } = new List<WeeklyRest>();
}

public class WeeklyRest
{
    public DateTime Begin { get; set; }
    public DateTime End { get; set; }
    public string City { get; set; }
}

public class CovidDeclaration
{
    public int DriverId { get; set; } = -1;
    public string Country { get; set; }
    public string Title { get; set; }
    public string Result { get; set; }
    public string Description { get; set; }
    public DateTime CreationDate { get; set; }
    public DateTime CertificateDate { get; set; }
}

public class ImiCertificate
{
    public int CertificateId { get; set; }
    public int DriverId { get; set; } = -1;
    public long DocumentId { get; set; }
    public int CountryNation { get; set; }
    public string CountryName { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public int CertificateState { get; set; }
}

public class SeedChatMessage
{
    public int DriverId { get; set; }
    public string Message { get; set; }
    /// <summary>"Office" or "Driver".</summary>
    public string From { get; set; } = "Office";
    public string TcUserName { get; set; }
    public int MinutesAgo { get; set; }
    public bool Read { get; set; }
}

// ---- run-time records ----

public class ChatEntry
{
    public long ID { get; set; }
    public int Numcli { get; set; }
    public int DriverId { get; set; }
    public bool FromOffice { get; set; }
    public string Message { get; set; }
    public DateTime DateUtc { get; set; }
    public string TcUserName { get; set; }
    public bool Read { get; set; }
    public byte[] Picture { get; set; }
}

public class UploadRecord
{
    public long Id { get; set; }
    public int Numcli { get; set; }
    public string DeviceSerial { get; set; }
    public int DriverId { get; set; }
    public int VehicleId { get; set; }
    public string Kind { get; set; }
    public string FileName { get; set; }
    public string Path { get; set; }
    public long Size { get; set; }
    public DateTime TimeUtc { get; set; }
    public JToken Info { get; set; }
}

public class LocationRecord
{
    public string DeviceSerial { get; set; }
    public bool IsPoi { get; set; }
    public DateTime ReceivedUtc { get; set; }
    public JObject Data { get; set; }
}

public class ReportRequest
{
    public long ReportId { get; set; }
    public int Numcli { get; set; }
    public int DriverId { get; set; }
    public int VehicleId { get; set; }
    public string Language { get; set; }
    public int GraphicsDays { get; set; }
    public int ReportDays { get; set; }
    public int Polls { get; set; }
    public long DocumentId { get; set; } = -1;
}

public class SentMail
{
    public string To { get; set; }
    public string Subject { get; set; }
    public string Path { get; set; }
    public DateTime TimeUtc { get; set; }
}

/// <summary>All the service's state. Every member is used under the store's lock.</summary>
public class FleetStore
{
    public object Lock { get; } = new object();
    public ServerSettings Settings { get; private set; }
    public List<Customer> Customers { get; private set; }
    public string DataDirectory { get; private set; }
    public string UploadDirectory { get; private set; }
    public List<ChatEntry> Chat { get; } = new List<ChatEntry>();
    public List<UploadRecord> Uploads { get; } = new List<UploadRecord>();
    public List<LocationRecord> Locations { get; } = new List<LocationRecord>();
    public List<ReportRequest> Reports { get; } = new List<ReportRequest>();
    public List<SentMail> Mails { get; } = new List<SentMail>();
    long _nextId;

    public FleetStore(string dataFile, string uploadDirectory)
    {
        var seed = JsonConvert.DeserializeObject<SeedFile>(File.ReadAllText(dataFile)) ?? new SeedFile();
        Settings = seed.Settings ?? new ServerSettings();
        Customers = seed.Customers ?? new List<Customer>();
        DataDirectory = Path.GetDirectoryName(Path.GetFullPath(dataFile));
        UploadDirectory = Path.GetFullPath(uploadDirectory);
        Directory.CreateDirectory(UploadDirectory);

        long max = 1000;
        foreach (var c in Customers)
        {
            foreach (var d in c.Documents) max = Math.Max(max, d.ID);
            foreach (var k in c.Clandestines) max = Math.Max(max, Math.Max(k.NFAX, k.IdClandestine));
            foreach (var d in c.Devices) max = Math.Max(max, d.Id);
            foreach (var t in c.Trips) foreach (var i in t.Incidences) max = Math.Max(max, Math.Max(i.ID, i.NFX));
            foreach (var t in c.Trips) foreach (var cg in t.Cargos) foreach (var i in cg.Incidences ?? new List<TripIncidencePreviewViewModel>()) max = Math.Max(max, Math.Max(i.ID, i.NFX));
        }
        _nextId = max + 1;

        var now = DateTime.UtcNow;
        foreach (var c in Customers)
            foreach (var m in c.Chat.OrderByDescending(x => x.MinutesAgo))
                Chat.Add(new ChatEntry
                {
                    ID = NextId(), Numcli = c.Numcli, DriverId = m.DriverId, Message = m.Message,
                    FromOffice = !string.Equals(m.From, "Driver", StringComparison.OrdinalIgnoreCase),
                    TcUserName = m.TcUserName ?? "", DateUtc = now.AddMinutes(-m.MinutesAgo), Read = m.Read
                });
    }

    public long NextId() => _nextId++;

    public Customer CustomerOf(Device device) => Customers.FirstOrDefault(c => c.Devices.Contains(device));

    public Device FindDevice(string serial)
    {
        if (string.IsNullOrEmpty(serial)) return null;
        return Customers.SelectMany(c => c.Devices).FirstOrDefault(d => d.Serial == serial)
            ?? Customers.SelectMany(c => c.Devices).FirstOrDefault(d => d.HardwareSerial == serial);
    }

    public string ResolveDataFile(string relative) => Path.IsPathRooted(relative) ? relative : Path.Combine(DataDirectory, relative);
}
