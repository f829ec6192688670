// Stand-in for the company's fleet web service: trips and cargos with their load state and incidences,
// fuel-card movements and tickets, chat history/pictures/unread counts, clandestine checks.
using System.Globalization;
using System.Text;
using MobileApi.WS.Models;
using MobileApi.WS.Models.CardsExpensesInvoices;
using MobileApi.WS.Models.Chat;
using MobileApi.WS.Models.FleetManagement;
using Newtonsoft.Json.Linq;

namespace FleetServer;

public static partial class ServiceApi
{
    // ---------------------------------------------------------------- FleetManagement

    /// <summary>The trips of the device's driver or vehicle.</summary>
    static IEnumerable<Trip> MyTrips(ApiCall c) => c.Customer.Trips.Where(t =>
        (c.Device.DriverId != -1 && t.DriverId == c.Device.DriverId) || (c.Device.VehicleId != -1 && t.VehicleId == c.Device.VehicleId));

    /// <summary>Which cargos a list mode asks for, by the mode's name: to load, to unload, or all of them.</summary>
    static Func<CargoModel, bool> CargoFilter(string modeName)
    {
        var n = (modeName ?? "").ToLowerInvariant();
        if (n.Contains("unload") || n.Contains("deliver")) return x => x.State == CargoState.Loaded;
        if (n.Contains("load") && !n.Contains("incidence")) return x => x.State == CargoState.None;
        return x => true;
    }

    static TripModel TripOf(Customer customer, Trip t, IEnumerable<CargoModel> cargos) => new TripModel
    {
        ID_DB = t.ID_DB, ID_Client = t.ID_Client, Begin = t.Begin, End = t.End, PublicObservation = t.PublicObservation,
        TravelCircuitId = t.TravelCircuitId, Distance = t.Cargos.Sum(x => x.Distance),
        Cargos = cargos.Select(ListItem).ToList(),
        Trayectos = new List<TrayectoListItemModel> { LegOf(customer, t) },
        RouteUrlForGoogleMaps = RouteUrl(t.Cargos)
    };

    /// <summary>The trip as one leg: its driver, vehicle and last destination, with all its cargos.</summary>
    static TrayectoListItemModel LegOf(Customer customer, Trip t) => new TrayectoListItemModel
    {
        IdTrayecto = t.ID_DB, CustomerIdTrayecto = t.ID_Client, FechaInicio = t.Begin, FechaFin = t.End,
        Destination = t.Cargos.LastOrDefault()?.Destination?.Name ?? "",
        IdDriver = t.DriverId == -1 ? null : t.DriverId, DriverSunameName = customer.Drivers.FirstOrDefault(d => d.ID == t.DriverId)?.Name,
        IdVehicle = t.VehicleId == -1 ? null : t.VehicleId, VehicleLabel = customer.Vehicles.FirstOrDefault(v => v.ID == t.VehicleId)?.Label,
        Cargos = t.Cargos.Select(x => new CalgoShortModel { Id = x.ID_DB, CustomerId = x.ID_Client, isCollected = x.State != CargoState.None, isDeliverd = x.State == CargoState.Unloaded }).ToList()
    };

    /// <summary>A cargo as the lists show it, with its own route (the cargo page's maps button).</summary>
    static CargoListItemModel ListItem(CargoModel x)
    {
        var item = JObject.FromObject(x).ToObject<CargoListItemModel>();
        item.RouteUrlForGoogleMaps = RouteUrl(new[] { x });
        return item;
    }

    static string RouteUrl(IEnumerable<CargoModel> cargos)
    {
        var stops = cargos.SelectMany(x => new[] { x.Origin, x.Destination }).Where(o => o != null)
            .Select(o => Uri.EscapeDataString($"{o.FullAddress ?? o.AddressShort}, {o.Country}")).ToList();
        return stops.Count == 0 ? "" : "https://maps.example/dir/" + string.Join("/", stops);
    }

    static object AvailableTrips(ApiCall c)
    {
        var filter = CargoFilter(EnumName<TripSelectionMode>(c.Json["Mode"]));
        var trips = MyTrips(c).Select(t => (t, cargos: t.Cargos.Where(filter).ToList()))
            .Where(x => x.cargos.Count > 0 || x.t.Cargos.Count == 0)
            .OrderBy(x => x.t.Begin).Select(x => TripOf(c.Customer, x.t, x.cargos)).ToList();
        return new AvaliableTripsListModel { Success = true, Trips = trips };
    }

    static object AvailableCargos(ApiCall c)
    {
        var filter = CargoFilter(EnumName<CargoLoadingDestination>(c.Json["Mode"]));
        var cargos = MyTrips(c).SelectMany(t => t.Cargos).Where(filter)
            .Select(ListItem).ToList();
        return new AvailableCargosListModel { Success = true, Cargos = cargos };
    }

    static object TripsWithIncidences(ApiCall c)
    {
        var trips = MyTrips(c).OrderBy(t => t.Begin).Select(t => new TripWithIncidencesModel
        {
            ID_DB = t.ID_DB, ID_Client = t.ID_Client, Begin = t.Begin, End = t.End,
            BeginConfirmed = t.Cargos.Select(x => x.Origin?.ConfirmedDate ?? DateTime.MinValue).Where(d => d != DateTime.MinValue).DefaultIfEmpty().Min(),
            EndConfirmed = t.Cargos.All(x => x.State == CargoState.Unloaded) && t.Cargos.Count > 0
                ? t.Cargos.Max(x => x.Destination?.ConfirmedDate ?? DateTime.MinValue) : DateTime.MinValue,
            FirstLoad = t.Cargos.FirstOrDefault()?.Origin, LastDelivery = t.Cargos.LastOrDefault()?.Destination,
            Incidences = t.Incidences.ToList(), PublicObservation = t.PublicObservation, TravelCircuitId = t.TravelCircuitId
        }).ToList();
        return new AvaliableTripsWithIncidencesListModel { Success = true, Trips = trips };
    }

    static (Trip trip, CargoModel cargo) FindCargo(ApiCall c, int id)
    {
        foreach (var t in MyTrips(c))
            foreach (var x in t.Cargos)
                if (x.ID_DB == id) return (t, x);
        return (null, null);
    }

    static object CargoDetails(ApiCall c)
    {
        var (trip, cargo) = FindCargo(c, c.Json.Value<int?>("CargoID") ?? -1);
        if (cargo == null) return new CargoDetailsModel("Cargo not found for this driver or vehicle");
        var copy = JObject.FromObject(cargo).ToObject<CargoModel>();
        copy.Incidences ??= new List<TripIncidencePreviewViewModel>();
        copy.Products ??= new List<ProductModel>();
        copy.TravelCircuitId = trip.TravelCircuitId;
        return new CargoDetailsModel { Success = true, Cargo = copy };
    }

    static object SetCargoState(ApiCall c, CargoState state)
    {
        var (trip, cargo) = FindCargo(c, c.Json.Value<int?>("CargoID") ?? -1);
        if (cargo == null) return Fail("Cargo not found for this driver or vehicle");
        if (state == CargoState.Loaded && cargo.State != CargoState.None) return Fail($"Cargo {cargo.ID_Client} is already loaded");
        if (state == CargoState.Unloaded && cargo.State != CargoState.Loaded) return Fail($"Cargo {cargo.ID_Client} is not loaded");
        var tz = c.Json["TimezoneInfo"]?.ToObject<TimezoneModel>();
        var when = tz?.DateTime ?? DateTime.Now;
        cargo.State = state;
        cargo.IsPalets = c.Json.Value<bool?>("IsPalets") ?? cargo.IsPalets;
        if (cargo.IsPalets)
        {
            cargo.SendedPalets = c.Json.Value<int?>("SendedPalets") ?? cargo.SendedPalets;
            cargo.RecivedPalets = c.Json.Value<int?>("RecivedPalets") ?? cargo.RecivedPalets;
            cargo.DamagedPalets = c.Json.Value<int?>("DamagedPalets") ?? cargo.DamagedPalets;
        }
        var point = state == CargoState.Loaded ? (cargo.Origin ??= new OriginModel()) : (cargo.Destination ??= new OriginModel());
        point.ConfirmedDate = when;
        point.ConfirmedDateTimeZone = tz;
        return Ok();
    }

    static object UploadFleetFiles(ApiCall c)
    {
        if (c.Files.Count == 0) return Fail("No file part");
        int owner = c.Json.Value<int?>("OwnerEntityID") ?? -1;
        int source = c.Json.Value<int?>("Source") ?? 0;
        var sourceName = EnumName<FleetFilesUploadSource>(c.Json["Source"]);
        var comment = c.Json.Value<string>("Comment") ?? "";
        var incidence = new TripIncidencePreviewViewModel { ID = (int)c.Store.NextId(), NFX = c.Store.NextId(), Description = comment, CreationDate = DateTime.UtcNow };

        if (source == 2) // FleetFilesUploadSource: 1 cargo incidence, 2 trip incidence, 3 signed transport documents
        {
            var trip = MyTrips(c).FirstOrDefault(t => t.ID_DB == owner);
            if (trip == null) return Fail($"Trip {owner} not found for this driver or vehicle");
            trip.Incidences.Add(incidence);
        }
        else
        {
            var (_, cargo) = FindCargo(c, owner);
            if (cargo == null) return Fail($"Cargo {owner} not found for this driver or vehicle");
            cargo.HasPicturesAssigned = true;
            if (source == 1) (cargo.Incidences ??= new List<TripIncidencePreviewViewModel>()).Add(incidence);
        }
        foreach (var f in c.Files)
            SaveFile(c.Store, c.Customer, c.Device, "fleet-" + sourceName + "-" + owner.ToString(CultureInfo.InvariantCulture), f.Name, f.Data, c.Json);
        return Ok();
    }

    // ---------------------------------------------------------------- CardsMovementsInvoices

    static FuelCard CardOf(ApiCall c)
    {
        int cardId = c.Json.Value<int?>("CardID") ?? -1;
        // the card must be the selected driver's
        var driver = c.Driver;
        if (driver == null || driver.CardID != cardId) return null;
        return c.Customer.FuelCards.FirstOrDefault(x => x.CardID == cardId);
    }

    static object Expenses(ApiCall c)
    {
        var card = CardOf(c);
        if (card == null) return new AvaliableExpensesModel("No fuel card for the selected driver");
        var spent = card.Movements.Sum(m => decimal.TryParse(m.Amount, NumberStyles.Number, CultureInfo.InvariantCulture, out var a) ? a : 0m);
        return new AvaliableExpensesModel
        {
            Success = true,
            CardSaldo = (card.Limit - spent).ToString("0.00", CultureInfo.InvariantCulture),
            AvaliableExpenses = card.Movements.Where(m => m.TicketFile == null).OrderByDescending(m => m.Time)
                .Select(m => new AvaliableExpenseModel { ID = m.ID, Time = m.Time, Country = m.Country, City = m.City, Commerce = m.Commerce, Amount = m.Amount, Type = m.Type })
                .ToList()
        };
    }

    static object ExpenseTicket(ApiCall c)
    {
        if (c.Files.Count == 0 || c.Files[0].Data.Length == 0) return Fail("No ticket picture");
        int id = c.Json.Value<int?>("ExpenseID") ?? -1;
        var driver = c.Driver;
        var movement = c.Customer.FuelCards.Where(x => driver != null && x.CardID == driver.CardID)
            .SelectMany(x => x.Movements).FirstOrDefault(m => m.ID == id);
        if (movement == null) return Fail($"Movement {id} not found on the driver's card");
        var rec = SaveFile(c.Store, c.Customer, c.Device, "fuel-ticket", c.Json.Value<string>("FileName") ?? c.Files[0].Name, c.Files[0].Data, c.Json);
        movement.TicketFile = rec.Path;
        return Ok();
    }

    // ---------------------------------------------------------------- Chat

    internal static ChatMessageModel ToMessage(ChatEntry e) => new ChatMessageModel
    {
        ID = e.ID, Message = e.Message, MessageDate = e.DateUtc, TcUserName = e.TcUserName, MsgReaded = e.Read, Picture = e.Picture,
        Source = e.FromOffice ? ChatSources.Office : ChatSources.Driver
    };

    static object ChatHistory(ApiCall c)
    {
        int driverId = c.Json.Value<int?>("DriverID") ?? c.Device.DriverId;
        int skip = Math.Max(0, c.Json.Value<int?>("Skip") ?? 0);
        int take = c.Json.Value<int?>("Take") ?? 30;
        if (take <= 0) take = 30;
        var all = c.Store.Chat.Where(m => m.Numcli == c.Customer.Numcli && m.DriverId == driverId).OrderByDescending(m => m.DateUtc).ThenByDescending(m => m.ID).ToList();
        var page = all.Skip(skip).Take(take).OrderBy(m => m.DateUtc).ThenBy(m => m.ID).ToList();
        var lastPicture = all.FirstOrDefault(m => m.Picture != null);
        return new ChatHistoryModel
        {
            Success = true,
            Messages = page.Select(ToMessage).ToList(),
            ThereAreMoreMsgsToLoad = skip + take < all.Count,
            LastPictureId = lastPicture == null ? -1 : (int)lastPicture.ID
        };
    }

    static object ChatUnreadCount(ApiCall c)
    {
        int driverId = c.Json.Value<int?>("DriverID") ?? c.Device.DriverId;
        var count = c.Store.Chat.Count(m => m.Numcli == c.Customer.Numcli && m.DriverId == driverId && m.FromOffice && !m.Read);
        return new ChatNotReadMsgsModel { Success = true, Count = count };
    }

    static object ChatPicture(ApiCall c)
    {
        var m = c.Read<SendChatPictureModel>();
        if (m.Picture == null || m.Picture.Length == 0) return Fail("No picture");
        int driverId = m.DriverID > 0 ? m.DriverID : c.Device.DriverId;
        if (!c.Customer.Drivers.Any(d => d.ID == driverId)) return Fail($"Unknown driver {driverId}");
        SaveFile(c.Store, c.Customer, c.Device, "chat-picture", string.IsNullOrWhiteSpace(m.PictureMessageName) ? "picture.jpg" : m.PictureMessageName, m.Picture, null);
        ChatHub.AddDriverMessage(c.Store, c.Customer.Numcli, driverId, m.PictureMessageName ?? "", m.Picture);
        return Ok();
    }

    // ---------------------------------------------------------------- ClandestinesCheck

    static object ClandestinesList(ApiCall c)
    {
        int driver = c.Json.Value<int?>("IdDriver") ?? -1, vehicle = c.Json.Value<int?>("IdVehicle") ?? -1;
        var list = c.Customer.Clandestines.Where(k => (driver != -1 && k.IdDriver == driver) || (driver == -1 && vehicle != -1 && k.IdVehicle == vehicle))
            .OrderByDescending(k => k.Date).ToList();
        return new ClandestinesCheckResultModelWS { Success = true, ClandestinesChecks = list };
    }

    static object SaveClandestine(ApiCall c)
    {
        var m = c.Read<SaveClandestinesCheckRequestModelWS>();
        var check = m.ClandestineCheck;
        if (check == null) return Fail("No check");
        var driver = c.Customer.Drivers.FirstOrDefault(d => d.ID == (m.IdDriver > 0 ? m.IdDriver : c.Device.DriverId));
        if (driver == null) return Fail("A driver is needed for a clandestine check");
        var vehicle = c.Customer.Vehicles.FirstOrDefault(v => v.ID == (m.IdVehicle > 0 ? m.IdVehicle : c.Device.VehicleId));
        var trailer = c.Customer.Trailers.FirstOrDefault(t => t.ID == c.Device.TrailerId);

        var old = m.IdClandestine > 0 ? c.Customer.Clandestines.FirstOrDefault(k => k.IdClandestine == m.IdClandestine) : null;
        check.IdClandestine = old?.IdClandestine ?? (int)c.Store.NextId();
        check.NFAX = old?.NFAX ?? c.Store.NextId();
        check.Numcli = c.Customer.Numcli;
        check.IdDriver = driver.ID;
        check.IdVehicle = vehicle?.ID ?? -1;
        check.VehicleLabel = vehicle?.Label ?? check.VehicleLabel;
        check.IdTrailer = trailer?.ID ?? -1;
        check.TrailerLabel = trailer?.Label ?? check.TrailerLabel;
        check.CreationDate = old?.CreationDate ?? DateTime.UtcNow;
        if (check.Date == DateTime.MinValue) check.Date = DateTime.UtcNow;
        if (check.CheckDocumentContent == null || check.CheckDocumentContent.Length == 0)
            check.CheckDocumentContent = Pdf.FromLines($"Clandestine entrant check {check.NFAX}", new[]
            {
                $"Company: {c.Customer.Name} ({c.Customer.Cif})", $"Driver: {driver.Name}", $"Vehicle: {check.VehicleLabel}  Trailer: {check.TrailerLabel}",
                $"Date: {check.Date:yyyy-MM-dd HH:mm}  Place of control: {check.PlaceOfControl}  Place of load: {check.PlaceOfLoad}",
                $"Lock: {check.LockNumber}  Load space secured: {check.IsLoadSpaceSecured}  Locks and seals checked: {check.AreLocksAndSealsChecked}",
                $"Roof: {check.IsRoofChecked}  Under vehicle: {check.IsUnderVehicleChecked}  Inside: {check.IsInsideVehicleChecked}",
                $"Unauthorized access detected: {check.IsUnauthorizedAccessDetected}", $"Comment: {check.Comment}"
            });
        if (old != null) c.Customer.Clandestines.Remove(old);
        c.Customer.Clandestines.Add(check);
        SaveFile(c.Store, c.Customer, c.Device, "clandestine-check", $"check-{check.NFAX}.pdf", check.CheckDocumentContent, null);
        return Ok();
    }

    static object SendClandestines(ApiCall c)
    {
        var m = c.Read<SendClandestinosToPoliceWS>();
        if (!Mail.IsAddress(m.Email)) return Fail("Invalid e-mail address");
        var checks = (m.Nfaxes ?? new List<long>()).Select(n => c.Customer.Clandestines.FirstOrDefault(k => k.NFAX == n)).ToList();
        if (checks.Count == 0 || checks.Any(k => k == null)) return Fail("Unknown check");
        Mail.Send(c.Store, m.Email, $"Clandestine entrant checks {m.DatesRanges}",
            $"{c.Customer.Name} sends {checks.Count} clandestine entrant check(s) ({m.DatesRanges}).",
            checks.Select(k => ($"check-{k.NFAX}.pdf", k.CheckDocumentContent)).ToList());
        return Ok();
    }
}

/// <summary>The chat's message sources as 003's MessageSource names them.</summary>
static class ChatSources
{
    public static readonly MessageSource Driver = Pick("MobileDevice", "FromMobile", "Driver");
    public static readonly MessageSource Office = Pick("Web", "Company");

    static MessageSource Pick(params string[] names)
    {
        foreach (var n in names)
            if (Enum.TryParse<MessageSource>(n, out var v) && Enum.IsDefined(typeof(MessageSource), v)) return v;
        throw new InvalidOperationException("MessageSource has none of " + string.Join(", ", names));
    }
}

/// <summary>Stand-in for the service's mail sender: writes each mail as an .eml file in the upload folder's outbox.</summary>
static class Mail
{
    public static bool IsAddress(string a) => !string.IsNullOrWhiteSpace(a) && a.Contains('@') && a.IndexOf('@') > 0 && a.LastIndexOf('.') > a.IndexOf('@');

    public static void Send(FleetStore store, string to, string subject, string text, List<(string Name, byte[] Data)> attachments)
    {
        var folder = Path.Combine(store.UploadDirectory, "outbox");
        Directory.CreateDirectory(folder);
        var boundary = "b" + Guid.NewGuid().ToString("N");
        var sb = new StringBuilder();
        sb.Append("From: fleet-service@localhost\r\nTo: ").Append(to).Append("\r\nSubject: ").Append(subject)
          .Append("\r\nDate: ").Append(DateTime.UtcNow.ToString("R")).Append("\r\nMIME-Version: 1.0\r\n")
          .Append("Content-Type: multipart/mixed; boundary=\"").Append(boundary).Append("\"\r\n\r\n")
          .Append("--").Append(boundary).Append("\r\nContent-Type: text/plain; charset=utf-8\r\n\r\n").Append(text).Append("\r\n");
        foreach (var (name, data) in attachments)
            sb.Append("--").Append(boundary).Append("\r\nContent-Type: application/pdf; name=\"").Append(name)
              .Append("\"\r\nContent-Disposition: attachment; filename=\"").Append(name).Append("\"\r\nContent-Transfer-Encoding: base64\r\n\r\n")
              .Append(Convert.ToBase64String(data ?? Array.Empty<byte>(), Base64FormattingOptions.InsertLineBreaks)).Append("\r\n");
        sb.Append("--").Append(boundary).Append("--\r\n");
        var path = Path.Combine(folder, $"{store.NextId()}_{to.Replace('@', '_')}.eml");
        File.WriteAllText(path, sb.ToString());
        store.Mails.Add(new SentMail { To = to, Subject = subject, Path = path, TimeUtc = DateTime.UtcNow });
    }
}
