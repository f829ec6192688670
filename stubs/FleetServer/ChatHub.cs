// Stand-in for the company's chat hub (ASP.NET SignalR 2, hub "chat") and the office side of the chat.
// The SignalR 2 server packages need .NET Framework, so this speaks the part of the SignalR 2 protocol that
// Microsoft.AspNet.SignalR.Client 2.4.2 uses with the long-polling transport: negotiate, connect, start,
// poll/reconnect, send (hub invocations {"H","M","A","I"} answered {"I"}), abort and ping; server-to-client
// messages go out as {"C","M":[{"H","M","A"}]}. The client's "model" header (ChatUserModel JSON) carries the
// device's token, which names the connection's device: a message or read mark for a driver goes to the connections
// of the device the driver is on when it is pushed. The office writes and reads with plain HTTP under /office/chat.
using System.Collections.Concurrent;
using System.Globalization;
using MobileApi.WS.Models.Chat.HubModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FleetServer;

public static class ChatHub
{
    public const string HubName = "chat";
    static readonly TimeSpan PollHold = TimeSpan.FromSeconds(20);

    class Connection
    {
        public string Id;
        public string Token;
        public int Numcli;
        public Device Device;
        public long Cursor;
        public DateTime LastSeenUtc = DateTime.UtcNow;
        public readonly List<JObject> Pending = new List<JObject>();
        public TaskCompletionSource<bool> Wake = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
    }

    static readonly ConcurrentDictionary<string, Connection> Connections = new ConcurrentDictionary<string, Connection>();

    public static void Map(WebApplication app, FleetStore store, string basePath)
    {
        app.MapMethods(basePath + "/{verb}", new[] { "GET", "POST" }, (HttpContext http, string verb) => Handle(http, store, verb.ToLowerInvariant()));

        app.MapGet("/office/chat/{driverId:int}", (HttpContext http, int driverId) => OfficeRead(http, store, driverId));
        app.MapPost("/office/chat/{driverId:int}", (HttpContext http, int driverId) => OfficeWrite(http, store, driverId));
        app.MapGet("/office/chat/{driverId:int}/picture/{id:long}", (HttpContext http, int driverId, long id) =>
        {
            lock (store.Lock)
            {
                var m = store.Chat.FirstOrDefault(x => x.ID == id && x.DriverId == driverId && x.Picture != null);
                return m == null ? Results.NotFound() : Results.File(m.Picture, "image/jpeg");
            }
        });
    }

    // ------------------------------------------------------------------ SignalR 2 protocol

    static async Task<IResult> Handle(HttpContext http, FleetStore store, string verb)
    {
        var q = http.Request.Query;
        switch (verb)
        {
            case "negotiate":
            {
                var user = UserOf(http, store);
                if (user == null) return Results.Unauthorized();
                if (!HubNamed(q["connectionData"])) return Results.BadRequest("Unknown hub");
                Prune();
                var conn = new Connection { Id = Guid.NewGuid().ToString(), Token = Guid.NewGuid().ToString("N"), Numcli = user.Value.Numcli, Device = user.Value.Device };
                Connections[conn.Token] = conn;
                return Json(new JObject
                {
                    ["Url"] = http.Request.PathBase + http.Request.Path.Value.Substring(0, http.Request.Path.Value.LastIndexOf('/')),
                    ["ConnectionToken"] = conn.Token, ["ConnectionId"] = conn.Id,
                    ["KeepAliveTimeout"] = null, ["DisconnectTimeout"] = 30.0, ["ConnectionTimeout"] = PollHold.TotalSeconds + 10,
                    ["TryWebSockets"] = false, ["ProtocolVersion"] = q["clientProtocol"].ToString() is { Length: > 0 } v ? v : "1.5",
                    ["TransportConnectTimeout"] = 5.0, ["LongPollDelay"] = 0.0
                });
            }
            case "ping":
                return Json(new JObject { ["Response"] = "pong" });
        }

        if (!Connections.TryGetValue(q["connectionToken"].ToString(), out var c)) return Results.StatusCode(403);
        c.LastSeenUtc = DateTime.UtcNow;
        if (q["transport"] != "longPolling") return Results.BadRequest("This stand-in serves the longPolling transport only");

        switch (verb)
        {
            case "connect":
                return Json(new JObject { ["C"] = Cursor(c), ["S"] = 1, ["M"] = new JArray() });
            case "start":
                return Json(new JObject { ["Response"] = "started" });
            case "poll":
            case "reconnect":
                return Json(await Poll(c, http.RequestAborted));
            case "send":
            {
                // the client posts "data=<invocation>" url-encoded, without a Content-Type header
                var body = await new StreamReader(http.Request.Body).ReadToEndAsync();
                var data = Microsoft.AspNetCore.WebUtilities.QueryHelpers.ParseQuery(body.StartsWith('?') ? body : "?" + body)["data"].ToString();
                JObject invocation;
                try { invocation = JObject.Parse(data); }
                catch (JsonException) { return Results.BadRequest("No invocation"); }
                return Json(Invoke(store, c, invocation));
            }
            case "abort":
                Connections.TryRemove(c.Token, out _);
                c.Wake.TrySetResult(true);
                return Results.Ok();
        }
        return Results.NotFound();
    }

    static IResult Json(JToken value) => Results.Content(value.ToString(Formatting.None), "application/json; charset=utf-8");

    static bool HubNamed(string connectionData)
    {
        try { return JArray.Parse(connectionData ?? "[]").Any(h => string.Equals(h["name"]?.ToString() ?? h["Name"]?.ToString(), HubName, StringComparison.OrdinalIgnoreCase)); }
        catch (JsonException) { return false; }
    }

    /// <summary>The logged-in device whose token the client's "model" header carries.</summary>
    static (int Numcli, Device Device)? UserOf(HttpContext http, FleetStore store)
    {
        ChatUserModel user;
        try { user = JsonConvert.DeserializeObject<ChatUserModel>(http.Request.Headers["model"].ToString()); }
        catch (JsonException) { return null; }
        if (user == null || string.IsNullOrEmpty(user.Token)) return null;
        lock (store.Lock)
        {
            var dev = store.Customers.SelectMany(x => x.Devices).FirstOrDefault(d => d.Token == user.Token);
            if (dev == null) return null;
            return (store.CustomerOf(dev).Numcli, dev);
        }
    }

    static string Cursor(Connection c) => c.Cursor.ToString(CultureInfo.InvariantCulture);

    static async Task<JObject> Poll(Connection c, CancellationToken aborted)
    {
        Task wake;
        lock (c.Pending)
        {
            if (c.Pending.Count == 0)
            {
                if (c.Wake.Task.IsCompleted) c.Wake = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                wake = c.Wake.Task;
            }
            else wake = Task.CompletedTask;
        }
        try { await Task.WhenAny(wake, Task.Delay(PollHold, aborted)); } catch (OperationCanceledException) { }
        c.LastSeenUtc = DateTime.UtcNow;
        lock (c.Pending)
        {
            var messages = new JArray(c.Pending);
            if (c.Pending.Count > 0) c.Cursor++;
            c.Pending.Clear();
            return new JObject { ["C"] = Cursor(c), ["M"] = messages };
        }
    }

    static JObject Invoke(FleetStore store, Connection c, JObject inv)
    {
        var id = inv["I"]?.ToString();
        var method = inv["M"]?.ToString() ?? "";
        var args = inv["A"] as JArray ?? new JArray();
        if (!string.Equals(inv["H"]?.ToString(), HubName, StringComparison.OrdinalIgnoreCase))
            return new JObject { ["I"] = id, ["E"] = $"Hub '{inv["H"]}' not found" };
        try
        {
            if (string.Equals(method, "sendFromMobile", StringComparison.OrdinalIgnoreCase))
            {
                var m = args.FirstOrDefault()?.ToObject<ChatMessageFromMobileModel>() ?? throw new ArgumentException("No message");
                if (string.IsNullOrWhiteSpace(m.Message) && (m.Foto == null || m.Foto.Length == 0)) throw new ArgumentException("Empty message");
                int driver;
                lock (store.Lock) driver = store.Customers.First(x => x.Numcli == c.Numcli).Drivers.Any(d => d.ID == m.DriverID) ? m.DriverID : c.Device.DriverId;
                if (driver <= 0) throw new ArgumentException("No driver");
                AddDriverMessage(store, c.Numcli, driver, m.Message ?? "", m.Foto);
                return new JObject { ["I"] = id };
            }
            if (string.Equals(method, "markMessagesAsReadByDriver", StringComparison.OrdinalIgnoreCase))
            {
                var m = args.FirstOrDefault()?.ToObject<ChatMarkMessagesListAsReadByDriverModel>() ?? throw new ArgumentException("No list");
                var ids = (m.Messages ?? new List<ChatMarkMessageAsReadModel>()).Select(x => x.ID).ToHashSet();
                int driver = m.DriverID > 0 ? m.DriverID : c.Device.DriverId;
                lock (store.Lock)
                    foreach (var e in store.Chat.Where(e => e.Numcli == c.Numcli && e.DriverId == driver && e.FromOffice && ids.Contains(e.ID)))
                        e.Read = true;
                return new JObject { ["I"] = id };
            }
            return new JObject { ["I"] = id, ["E"] = $"'{method}' method could not be resolved" };
        }
        catch (Exception ex) when (ex is ArgumentException || ex is JsonException)
        {
            return new JObject { ["I"] = id, ["E"] = ex.Message };
        }
    }

    static void Prune()
    {
        foreach (var kv in Connections)
            if (DateTime.UtcNow - kv.Value.LastSeenUtc > PollHold + TimeSpan.FromSeconds(60))
                Connections.TryRemove(kv.Key, out _);
    }

    /// <summary>Sends a client method call to every connection of the device the driver is on now.</summary>
    static void Push(int numcli, int driverId, string method, params JToken[] args)
    {
        var msg = new JObject { ["H"] = HubName, ["M"] = method, ["A"] = new JArray(args) };
        foreach (var c in Connections.Values.Where(x => x.Numcli == numcli && x.Device.DriverId == driverId))
            lock (c.Pending)
            {
                c.Pending.Add((JObject)msg.DeepClone());
                c.Wake.TrySetResult(true);
            }
    }

    // ------------------------------------------------------------------ chat state

    public static ChatEntry AddDriverMessage(FleetStore store, int numcli, int driverId, string text, byte[] picture)
    {
        lock (store.Lock)
        {
            // the app sends a picture twice, through the hub (Foto) and SendChatPicture, both under its IMG_... name
            var same = picture == null || picture.Length == 0 ? null
                : store.Chat.LastOrDefault(x => x.Numcli == numcli && x.DriverId == driverId && !x.FromOffice && x.Picture != null && x.Message == text);
            if (same != null)
            {
                same.Picture = picture;
                return same;
            }
            var e = new ChatEntry
            {
                ID = store.NextId(), Numcli = numcli, DriverId = driverId, FromOffice = false, Message = text,
                Picture = picture != null && picture.Length > 0 ? picture : null, DateUtc = DateTime.UtcNow, TcUserName = ""
            };
            store.Chat.Add(e);
            return e;
        }
    }

    static Customer CustomerOfDriver(FleetStore store, HttpContext http, int driverId)
    {
        var numcli = http.Request.Query["numcli"].ToString();
        return store.Customers.FirstOrDefault(c => (numcli.Length == 0 || c.Numcli.ToString(CultureInfo.InvariantCulture) == numcli) && c.Drivers.Any(d => d.ID == driverId));
    }

    static IResult OfficeRead(HttpContext http, FleetStore store, int driverId)
    {
        List<ChatEntry> list;
        List<long> newlyRead;
        Customer cust;
        lock (store.Lock)
        {
            cust = CustomerOfDriver(store, http, driverId);
            if (cust == null) return Results.NotFound("Unknown driver");
            list = store.Chat.Where(m => m.Numcli == cust.Numcli && m.DriverId == driverId).OrderBy(m => m.DateUtc).ThenBy(m => m.ID).ToList();
            var unread = list.Where(m => !m.FromOffice && !m.Read).ToList();
            foreach (var m in unread) m.Read = true;
            newlyRead = unread.Select(m => m.ID).ToList();
        }
        if (newlyRead.Count > 0) Push(cust.Numcli, driverId, "markMsgAsRead", new JArray(newlyRead));
        var rows = new JArray(list.Select(m => new JObject
        {
            ["ID"] = m.ID, ["From"] = m.FromOffice ? "Office" : "Driver", ["Message"] = m.Message, ["DateUtc"] = m.DateUtc,
            ["Read"] = m.Read, ["TcUserName"] = m.TcUserName, ["HasPicture"] = m.Picture != null
        }));
        return Json(rows);
    }

    static async Task<IResult> OfficeWrite(HttpContext http, FleetStore store, int driverId)
    {
        string text, user = null;
        if (http.Request.HasFormContentType)
        {
            var form = await http.Request.ReadFormAsync();
            text = form["text"].ToString();
            user = form["user"].ToString();
        }
        else
        {
            var body = await new StreamReader(http.Request.Body).ReadToEndAsync();
            if (http.Request.ContentType?.Contains("json") == true)
            {
                var o = JObject.Parse(body);
                text = (o["text"] ?? o["Text"] ?? o["Message"])?.ToString();
                user = (o["user"] ?? o["User"])?.ToString();
            }
            else text = body;
        }
        if (string.IsNullOrWhiteSpace(text)) return Results.BadRequest("Empty message");
        if (string.IsNullOrWhiteSpace(user)) user = "Office";

        ChatEntry e;
        lock (store.Lock)
        {
            var cust = CustomerOfDriver(store, http, driverId);
            if (cust == null) return Results.NotFound("Unknown driver");
            e = new ChatEntry { ID = store.NextId(), Numcli = cust.Numcli, DriverId = driverId, FromOffice = true, Message = text.Trim(), DateUtc = DateTime.UtcNow, TcUserName = user };
            store.Chat.Add(e);
        }
        Push(e.Numcli, driverId, "send", e.ID, e.Message, e.TcUserName);
        return Json(new JObject { ["ID"] = e.ID });
    }
}
