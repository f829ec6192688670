// Stand-in for the company's fleet web service: documents (lists, PDF download and generation, e-mail,
// read-and-accept), posted-driver documents, tachograph report requests that complete after polling, the
// driver card check and the driver's schedule figures.
using System.Globalization;
using MobileApi.WS.Models.FileDownlod;
using Newtonsoft.Json.Linq;

namespace FleetServer;

public static partial class ServiceApi
{
    /// <summary>The document category a list request names: the app sends a DocumentsPageType value.</summary>
    static string CategoryName(JToken type)
    {
        var name = EnumName<MobileApi.Comun.Enums.DocumentsPageType>(type);
        if (int.TryParse(name, out _)) name = EnumName<DocumentationSource>(type);
        return name;
    }

    /// <summary>Whose documents a category lists for this device: its vehicle's, trailer's or driver's.</summary>
    static int OwnerFor(ApiCall c, string category) =>
        Same(category, "Vehicle") ? c.Device.VehicleId : Same(category, "Trailer") ? c.Device.TrailerId : c.Device.DriverId;

    static IEnumerable<Document> DocumentsOf(ApiCall c, Func<string, bool> category) =>
        c.Customer.Documents.Where(d => category(d.Category ?? "") && (d.OwnerId == -1 || d.OwnerId == OwnerFor(c, d.Category)));

    internal static byte[] DocumentBytes(FleetStore store, Customer cust, Document d, Driver driver, string country = null)
    {
        if (!string.IsNullOrEmpty(d.File) && !d.Generate)
        {
            var path = store.ResolveDataFile(d.File);
            if (File.Exists(path)) return File.ReadAllBytes(path);
        }
        var lines = new List<string>
        {
            $"Company: {cust.Name} ({cust.Cif}), {cust.Country}",
            $"Document {d.ID}: {d.FileName}  Date: {d.FileDate:yyyy-MM-dd}",
        };
        if (driver != null) lines.Add($"Driver: {driver.Name}  Id: {driver.Identifier}  Card: {driver.CardNumber}");
        if (!string.IsNullOrEmpty(country ?? d.Country)) lines.Add($"Country: {country ?? d.Country}");
        if (!string.IsNullOrEmpty(d.DisplayNameExtra)) lines.Add(d.DisplayNameExtra);
        foreach (var v in d.Values ?? new List<BaseListItem>()) lines.Add($"{v.Text}: {v.Value} {v.SubHeader}".Trim());
        if (d.ReadedAndAccepted) lines.Add($"Read and accepted by the driver on {d.ReadedAndAcceptedUtc:yyyy-MM-dd HH:mm} UTC");
        return Pdf.FromLines(d.DisplayNameMain ?? d.FileName, lines);
    }

    static double SizeMb(FleetStore store, Customer cust, Document d, Driver driver) =>
        Math.Round(DocumentBytes(store, cust, d, driver).Length / (1024.0 * 1024.0), 3);

    static DocumentationFileToDownloadPreviewModel Preview(ApiCall c, Document d, List<ExistingDocumentationFileModel> existing)
    {
        var state = Enum.TryParse<DocState>(d.DocumentState, true, out var s) ? s : DocState.New;
        var same = existing?.Where(e => e.DocTypeID == d.TypeID).ToList() ?? new List<ExistingDocumentationFileModel>();
        if (same.Any(e => e.Date == d.FileDate)) state = DocState.UpToDate;
        else if (same.Any(e => e.Date > d.FileDate)) state = DocState.Obsolete;
        else if (same.Count > 0) state = DocState.New;
        return new DocumentationFileToDownloadPreviewModel
        {
            ID = d.ID, DriverFileId = (int)d.ID, TypeID = d.TypeID, FileName = d.FileName, DisplayNameMain = d.DisplayNameMain,
            DisplayNameExtra = d.DisplayNameExtra, FileDate = d.FileDate, Generate = d.Generate, DocumentState = state,
            ReadedAndAccepted = d.ReadedAndAccepted, Size = SizeMb(c.Store, c.Customer, d, c.Driver)
        };
    }

    static object DocumentationList(ApiCall c)
    {
        var category = CategoryName(c.Json["Type"]);
        var existing = c.Json["ExistingFiles"]?.ToObject<List<ExistingDocumentationFileModel>>();
        return new DocumentationFilesToDownloadModel
        {
            Files = DocumentsOf(c, x => Same(x, category)).OrderByDescending(d => d.FileDate).Select(d => Preview(c, d, existing)).ToList()
        };
    }

    static object ClandestineDocuments(ApiCall c) => new DocumentationFilesToDownloadModel
    {
        Files = DocumentsOf(c, x => x.StartsWith("Clandestin", StringComparison.OrdinalIgnoreCase)).OrderByDescending(d => d.FileDate)
            .Select(d => Preview(c, d, null)).ToList()
    };

    static Document FindDocument(ApiCall c, long id) => c.Customer.Documents.FirstOrDefault(d => d.ID == id &&
        (d.OwnerId == -1 || d.OwnerId == OwnerFor(c, d.Category) || (Same(d.Category, "Posting") && d.OwnerId == c.Device.DriverId)));

    static object GetFile(ApiCall c)
    {
        var d = FindDocument(c, c.Json.Value<long?>("ID") ?? -1);
        return d == null ? null : new FileAnswer(DocumentBytes(c.Store, c.Customer, d, c.Driver), "application/pdf");
    }

    static object GenerateFile(ApiCall c)
    {
        var d = FindDocument(c, c.Json.Value<long?>("ID") ?? -1);
        if (d == null) return null;
        var country = EnumName<PostingDocumentCountry>(c.Json["Country"]);
        if (c.Json.Value<bool?>("Generate") == true || d.Generate)
        {
            var copy = JObject.FromObject(d).ToObject<Document>();
            copy.Generate = true;
            return new FileAnswer(DocumentBytes(c.Store, c.Customer, copy, c.Driver, country), "application/pdf");
        }
        return new FileAnswer(DocumentBytes(c.Store, c.Customer, d, c.Driver, country), "application/pdf");
    }

    static object SendFileViaEmail(ApiCall c)
    {
        var email = c.Json.Value<string>("Email");
        if (!Mail.IsAddress(email)) return Fail("Invalid e-mail address");
        var d = FindDocument(c, c.Json.Value<long?>("FileID") ?? -1)
            ?? PostingDocument(c, EnumName<DriverPostingType>(c.Json["Type"]), EnumName<PostingDocumentCountry>(c.Json["Country"]));
        if (d == null) return Fail("Document not found");
        var country = c.Json["Country"] == null ? null : EnumName<PostingDocumentCountry>(c.Json["Country"]);
        Mail.Send(c.Store, email, d.DisplayNameMain ?? d.FileName, $"{c.Customer.Name} sends you the document {d.FileName}.",
            new List<(string, byte[])> { (Path.ChangeExtension(d.FileName ?? "document", ".pdf"), DocumentBytes(c.Store, c.Customer, d, c.Driver, d.Country ?? country)) });
        return Ok();
    }

    static object SetReadAndAccepted(ApiCall c)
    {
        var d = FindDocument(c, c.Json.Value<long?>("DriverDocumentId") ?? -1);
        if (d == null) return Fail("Document not found");
        d.ReadedAndAccepted = c.Json.Value<bool?>("FileReaded") ?? true;
        d.ReadedAndAcceptedUtc = d.ReadedAndAccepted ? DateTime.UtcNow : null;
        return Ok();
    }

    // ---------------------------------------------------------------- posted drivers

    static Document PostingDocument(ApiCall c, string kind, string country) => c.Customer.Documents.FirstOrDefault(d =>
        Same(d.Category, "Posting") && Same(d.PostingKind, kind) && Same(d.Country, country) && (d.OwnerId == -1 || d.OwnerId == c.Device.DriverId));

    static FileToDownloadPreviewModel PostingPreview(ApiCall c, Document d, FileToDownloadPreviewModel into)
    {
        into.ID = d.ID; into.FileName = d.FileName; into.DisplayNameMain = d.DisplayNameMain; into.DisplayNameExtra = d.DisplayNameExtra;
        into.Generate = d.Generate; into.Size = SizeMb(c.Store, c.Customer, d, c.Driver);
        return into;
    }

    static object PostingInfo(ApiCall c, string kind)
    {
        var d = PostingDocument(c, kind, EnumName<PostingDocumentCountry>(c.Json["Country"]));
        return d == null ? new FileToDownloadPreviewModel() : PostingPreview(c, d, new FileToDownloadPreviewModel());
    }

    static object PostingInfoWithValues(ApiCall c, string kind)
    {
        var d = PostingDocument(c, kind, EnumName<PostingDocumentCountry>(c.Json["Country"]));
        if (d == null) return new FileWithInfoDownloadPreviewModel { Values = new List<BaseListItem>() };
        var r = (FileWithInfoDownloadPreviewModel)PostingPreview(c, d, new FileWithInfoDownloadPreviewModel());
        r.Values = d.Values ?? new List<BaseListItem>();
        return r;
    }

    static object ManualFormFiles(ApiCall c)
    {
        var country = EnumName<PostingDocumentCountry>(c.Json["Country"]);
        return new ManualFormFilesToDownloadModel
        {
            Success = true,
            Files = c.Customer.Documents.Where(d => Same(d.Category, "Posting") && Same(d.PostingKind, "ManualForm") && Same(d.Country, country)
                    && (d.OwnerId == -1 || d.OwnerId == c.Device.DriverId))
                .OrderByDescending(d => d.FileDate)
                .Select(d => new FilePreviewViewModel { FileID = d.ID, FileName = d.FileName, FileDescription = d.DisplayNameMain, FileDate = d.FileDate }).ToList()
        };
    }

    static object ImiCertificates(ApiCall c) => new ImiCertificatesFilesToDownloadModel
    {
        Success = true,
        Files = c.Customer.ImiCertificates.Where(x => x.DriverId == -1 || x.DriverId == c.Device.DriverId).OrderByDescending(x => x.StartDate)
            .Select(x =>
            {
                var d = c.Customer.Documents.FirstOrDefault(doc => doc.ID == x.DocumentId);
                return new ImiCertificatePreviewViewModel
                {
                    FileID = x.DocumentId, FileName = d?.FileName, FileDescription = d?.DisplayNameMain, FileDate = d?.FileDate ?? x.StartDate,
                    CertificateId = x.CertificateId, CountryNation = x.CountryNation, CountryName = x.CountryName,
                    StartDate = x.StartDate, EndDate = x.EndDate, CertificateState = x.CertificateState
                };
            }).ToList()
    };

    static object PostingCovid(ApiCall c)
    {
        var country = EnumName<PostingDocumentCountry>(c.Json["Country"]);
        var decl = c.Customer.CovidDeclarations.Where(x => Same(x.Country, country) && (x.DriverId == -1 || x.DriverId == c.Device.DriverId))
            .OrderByDescending(x => x.CertificateDate).FirstOrDefault();
        if (decl == null) return new PostingCovidResponseDataModel { Success = false, ErrorMessage = $"No declaration for {country}" };
        return new PostingCovidResponseDataModel
        {
            Success = true, Title = decl.Title, Result = decl.Result, Description = decl.Description,
            CreationDate = decl.CreationDate, CertificateDate = decl.CertificateDate
        };
    }

    // ---------------------------------------------------------------- driver card, reports

    static object HasToReadDriverCard(ApiCall c)
    {
        int driverId = c.Json.Value<int?>("IdDriver") ?? -1;
        if (driverId == -1) driverId = c.Device.DriverId;
        if (!c.Customer.Drivers.Any(d => d.ID == driverId)) return new CardLoginResultModel { Success = false, ErrorMessage = $"Unknown driver {driverId}" };
        var last = c.Store.Uploads.Where(u => u.Numcli == c.Customer.Numcli && u.Kind == "driver-card" && u.DriverId == driverId)
            .Select(u => (DateTime?)u.TimeUtc).Max();
        return new CardLoginResultModel
        {
            Success = true,
            HasToRead = last == null || DateTime.UtcNow - last.Value > TimeSpan.FromDays(c.Store.Settings.CardReadIntervalDays)
        };
    }

    static object RequestReport(ApiCall c)
    {
        if (c.Device.DriverId == -1 && c.Device.VehicleId == -1) return new S3ResultModel { Success = false, ErrorMessage = "No driver or vehicle selected" };
        int graphics = c.Json.Value<int?>("GraphicsDays") ?? 0, report = c.Json.Value<int?>("ReportDays") ?? 0;
        if (graphics < 0 || report < 0 || graphics + report == 0) return new S3ResultModel { Success = false, ErrorMessage = "No days asked for" };
        var r = new ReportRequest
        {
            ReportId = c.Store.NextId(), Numcli = c.Customer.Numcli, DriverId = c.Device.DriverId, VehicleId = c.Device.VehicleId,
            Language = c.Json.Value<string>("Language"), GraphicsDays = graphics, ReportDays = report
        };
        c.Store.Reports.Add(r);
        return new S3ResultModel { Success = true, ReportId = r.ReportId };
    }

    static object CheckReport(ApiCall c)
    {
        long id = c.Json.Value<long?>("ReportId") ?? -1;
        var r = c.Store.Reports.FirstOrDefault(x => x.ReportId == id && x.Numcli == c.Customer.Numcli);
        if (r == null) return new S3ResponseModel { Success = false, ErrorMessage = "Unknown report", ReportId = id, Response = -1 };
        r.Polls++;
        if (r.Polls < c.Store.Settings.ReportPollsToComplete) return new S3ResponseModel { Success = true, ReportId = id, Response = 1 };
        if (r.DocumentId == -1) r.DocumentId = MakeReport(c, r).ID;
        return new S3ResponseModel { Success = true, ReportId = id, Response = 0 };
    }

    /// <summary>The report, kept as a driver's document: the app shows reports on the driver's documents page.</summary>
    static Document MakeReport(ApiCall c, ReportRequest r)
    {
        var driver = c.Customer.Drivers.FirstOrDefault(d => d.ID == r.DriverId);
        var vehicle = c.Customer.Vehicles.FirstOrDefault(v => v.ID == r.VehicleId);
        var days = Math.Max(r.ReportDays, r.GraphicsDays);
        var since = DateTime.UtcNow.AddDays(-days);
        var files = c.Store.Uploads.Where(u => u.Numcli == r.Numcli && u.TimeUtc >= since && (u.Kind == "driver-card" && u.DriverId == r.DriverId || u.Kind == "vehicle-unit" && u.VehicleId == r.VehicleId)).ToList();
        var serials = c.Customer.Devices.Where(d => d.DriverId == r.DriverId || d.VehicleId == r.VehicleId).Select(d => d.Serial).ToHashSet();
        var positions = c.Store.Locations.Count(l => serials.Contains(l.DeviceSerial) && l.ReceivedUtc >= since);
        var lines = new List<string>
        {
            $"Company: {c.Customer.Name}", $"Driver: {driver?.Name ?? "-"}  Card: {driver?.CardNumber ?? "-"}", $"Vehicle: {vehicle?.Label ?? "-"}",
            $"Period: {since:yyyy-MM-dd} - {DateTime.UtcNow:yyyy-MM-dd} (report {r.ReportDays} days, graphics {r.GraphicsDays} days), language {r.Language}",
            $"Tachograph files received in the period: {files.Count}", $"Positions received in the period: {positions}"
        };
        lines.AddRange(files.Select(f => $"  {f.TimeUtc:yyyy-MM-dd HH:mm} {f.Kind} {f.FileName} ({f.Size} bytes)"));
        var doc = new Document
        {
            ID = c.Store.NextId(), Category = "Driver", OwnerId = r.DriverId, TypeID = 0,
            FileName = $"report-{r.ReportId}.pdf", DisplayNameMain = $"Activity report {since:dd/MM} - {DateTime.UtcNow:dd/MM}",
            DisplayNameExtra = $"{r.ReportDays} days", FileDate = DateTime.UtcNow, DocumentState = "New", Generate = false
        };
        var folder = Path.Combine(c.Store.UploadDirectory, "reports");
        Directory.CreateDirectory(folder);
        doc.File = Path.Combine(folder, doc.FileName);
        File.WriteAllBytes(doc.File, Pdf.FromLines(doc.DisplayNameMain, lines));
        c.Customer.Documents.Add(doc);
        return doc;
    }
}
