// Stand-in for a vehicle unit (digital tachograph) and the Bluetooth adapter plugged into its front connector (a
// Digiblu or a Bluetooth key), at the far end of the phone's RFCOMM socket. Data file: vehicle-unit.json (make-vu.py):
//   { "Name": "DIGIBLUE 0042", "Address": "00:80:25:4A:00:42", "Adapter": "Digiblu" | "Key",
//     "DownloadablePeriod": ["yyyy-MM-dd", "yyyy-MM-dd"],
//     "Trtp": { "01": "hex", ... },                      data sent after "76 TRTP" for each TRTP (06: the card in the slot)
//     "Activities": { "02": { "yyyy-MM-dd": "hex" }, "22": {...}, "32": {...} } }   activities of each day per TRTP
// Adapter: Digiblu: "+++" enters command mode; frames 55 CMD LEN(2) DATA CS (CS = byte sum) are answered 55 A0 00 00 F5:
// TEST (AA), SET_VU (C9: K-line to the VU), EXIT (DE: back to transparent mode); the VU hears nothing until set.
// Key: "$$$" answers "CMD\r\n", "---" answers "END\r\n"; otherwise transparent.
// VU (KWP2000 over K-line, EU download protocol): frames FMT TGT SRC [LEN] SID DATA CS; StartCommunication 81 ->
// C1 EA 8F; StartDiagnosticSession 10 81 -> 50 81; RequestUpload 35 -> 75 00 FF; TransferData 36 TRTP [TimeReal] ->
// 76 TRTP data, or sub-messages 76 TRTP C1 C0 (counter from 1, 255 bytes, the last shorter) each next one asked with
// 83 76 C1 C0; RequestTransferExit 37 -> 77. Negative answers 7F SID code: 31 out of range (a day outside the
// downloadable period, an unknown TRTP), FA data not available (a day without activities, no card in the slot),
// 22 conditions not correct (no StartDiagnosticSession or RequestUpload before), 12 malformed request.
// The phone gets one answer per read, as a whole frame.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Threading;
using Android.Devices;

namespace VehicleUnit
{
    /// <summary>The vehicle unit and adapter read from a data file.</summary>
    public sealed class VehicleUnitData
    {
        public string Name { get; set; }
        public string Address { get; set; }
        public string Adapter { get; set; }
        public string[] DownloadablePeriod { get; set; }
        public Dictionary<string, string> Trtp { get; set; } = new Dictionary<string, string>();
        public Dictionary<string, Dictionary<string, string>> Activities { get; set; } = new Dictionary<string, Dictionary<string, string>>();

        public static VehicleUnitData Load(string path) => JsonSerializer.Deserialize<VehicleUnitData>(File.ReadAllText(path));
    }

    /// <summary>The phone's hook: puts the vehicle unit in Bluetooth range ("bt" commands of the phone).</summary>
    public static class VehicleUnitStandIn
    {
        /// <summary>Puts the adapter and vehicle unit of the data file in range of the phone.</summary>
        public static VehicleUnitData Register(string dataFilePath)
        {
            var data = VehicleUnitData.Load(dataFilePath);
            VirtualBluetooth.AddDevice(data.Name, data.Address, () => new VehicleUnitLink(data));
            return data;
        }

        /// <summary>The phone's "bt" command: vu PATH (in range) | away ADDRESS (out of range) | on | off (the phone's switch).</summary>
        public static string Command(string[] args)
        {
            switch (args.Length > 0 ? args[0] : "")
            {
                case "vu" when args.Length == 2:
                    var data = Register(args[1]);
                    return $"{data.Name} ({data.Address}) in range";
                case "away" when args.Length == 2:
                    VirtualBluetooth.RemoveDevice(args[1]);
                    return null;
                case "on":
                case "off":
                    Android.Bluetooth.BluetoothAdapter.DefaultAdapter.IsEnabled = args[0] == "on";
                    return null;
            }
            return "bt vu PATH | bt away ADDRESS | bt on | bt off";
        }
    }

    /// <summary>One RFCOMM connection to the adapter: writes reach the adapter, reads give its answers frame by frame.</summary>
    public sealed class VehicleUnitLink : Stream
    {
        readonly VehicleUnitData data;
        readonly BlockingCollection<byte[]> answers = new BlockingCollection<byte[]>();
        readonly CancellationTokenSource closed = new CancellationTokenSource();
        readonly List<byte> input = new List<byte>();
        byte[] pending;
        int pendingOffset;

        // adapter
        bool commandMode, vuSet;
        // vehicle unit
        bool communication, diagnostic, upload;
        List<byte[]> subMessages;

        public VehicleUnitLink(VehicleUnitData data)
        {
            this.data = data;
            vuSet = data.Adapter != "Digiblu";
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            if (pending == null) {
                try { pending = answers.Take(closed.Token); }
                catch (OperationCanceledException) { throw new IOException("bt socket closed, read return: -1"); }
                pendingOffset = 0;
            }
            int n = Math.Min(count, pending.Length - pendingOffset);
            Array.Copy(pending, pendingOffset, buffer, offset, n);
            pendingOffset += n;
            if (pendingOffset == pending.Length) pending = null;
            return n;
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            if (closed.IsCancellationRequested) throw new IOException("Broken pipe");
            lock (input) {
                input.AddRange(new ArraySegment<byte>(buffer, offset, count));
                Consume();
            }
        }

        protected override void Dispose(bool disposing)
        {
            closed.Cancel();
            base.Dispose(disposing);
        }

        void Answer(params byte[] frame) => answers.Add(frame);

        /// <summary>Takes whole messages from the input: the adapter's own ones, then the VU's frames.</summary>
        void Consume()
        {
            while (input.Count > 0) {
                if (data.Adapter == "Digiblu" ? DigibluMessage() : KeyMessage()) continue;
                if (commandMode || !vuSet) { input.Clear(); return; }
                if (!VuFrame()) return;
            }
        }

        bool StartsWith(string text) => input.Count >= text.Length && input.Take(text.Length).SequenceEqual(Encoding.ASCII.GetBytes(text));

        bool KeyMessage()
        {
            if (StartsWith("$$$")) { input.RemoveRange(0, 3); commandMode = true; Answer(Encoding.ASCII.GetBytes("CMD\r\n")); return true; }
            if (commandMode && StartsWith("---")) { input.RemoveRange(0, 3); commandMode = false; Answer(Encoding.ASCII.GetBytes("END\r\n")); return true; }
            return false;
        }

        bool DigibluMessage()
        {
            if (StartsWith("+++")) { input.RemoveRange(0, 3); commandMode = true; return true; }
            if (!commandMode || input[0] != 0x55) return false;
            if (input.Count < 4) return true;
            int length = 5 + (input[2] << 8 | input[3]);
            if (input.Count < length) return true;
            var frame = input.Take(length).ToArray();
            input.RemoveRange(0, length);
            if (Sum(frame, length - 1) != frame[length - 1]) return true;
            switch (frame[1]) {
                case 0xAA: break;
                case 0xC9: vuSet = true; break;
                case 0xDE: commandMode = false; break;
                default: return true;
            }
            Answer(0x55, 0xA0, 0x00, 0x00, 0xF5);
            return true;
        }

        static byte Sum(IList<byte> bytes, int count)
        {
            int sum = 0;
            for (int i = 0; i < count; i++) sum += bytes[i];
            return (byte)sum;
        }

        /// <summary>One KWP2000 request to the VU (false: not all of it has come yet).</summary>
        bool VuFrame()
        {
            if (input.Count < 4) return false;
            int header = (input[0] & 0x3F) == 0 ? 4 : 3;
            int length = header == 4 ? input[3] : input[0] & 0x3F;
            if (input.Count < header + length + 1) return false;
            var frame = input.Take(header + length + 1).ToArray();
            input.RemoveRange(0, frame.Length);
            if ((frame[0] & 0xC0) != 0x80 || frame[1] != 0xEE || frame[2] != 0xF0 || Sum(frame, frame.Length - 1) != frame[^1])
                return true;
            Request(frame.Skip(header).Take(length).ToArray());
            return true;
        }

        void Request(byte[] request)
        {
            byte sid = request[0];
            if (sid == 0x81) { communication = true; Respond(0xC1, 0xEA, 0x8F); return; }
            if (!communication) return;
            switch (sid) {
                case 0x10:
                    if (request.Length != 2 || request[1] != 0x81) { Negative(sid, 0x12); return; }
                    diagnostic = true;
                    Respond(0x50, 0x81);
                    return;
                case 0x35:
                    if (!diagnostic) { Negative(sid, 0x22); return; }
                    upload = true;
                    Respond(0x75, 0x00, 0xFF);
                    return;
                case 0x36:
                    if (!upload) { Negative(sid, 0x22); return; }
                    if (request.Length < 2) { Negative(sid, 0x12); return; }
                    TransferData(request);
                    return;
                case 0x83:
                    int counter = request.Length == 4 && request[1] == 0x76 ? request[2] << 8 | request[3] : 0;
                    if (subMessages == null || counter < 1 || counter > subMessages.Count) { Negative(sid, 0x12); return; }
                    Respond(subMessages[counter - 1]);
                    if (counter == subMessages.Count) subMessages = null;
                    return;
                case 0x37:
                    if (!upload) { Negative(sid, 0x22); return; }
                    upload = false;
                    subMessages = null;
                    Respond(0x77);
                    return;
                default:
                    Negative(sid, 0x11);
                    return;
            }
        }

        void TransferData(byte[] request)
        {
            byte trtp = request[1];
            string key = trtp.ToString("X2");
            string hex;
            if (data.Activities.TryGetValue(key, out var days)) {
                if (request.Length != 6) { Negative(0x36, 0x12); return; }
                var day = DateTimeOffset.FromUnixTimeSeconds((uint)(request[2] << 24 | request[3] << 16 | request[4] << 8 | request[5])).UtcDateTime.Date;
                string date = day.ToString("yyyy-MM-dd");
                if (string.CompareOrdinal(date, data.DownloadablePeriod[0]) < 0 || string.CompareOrdinal(date, data.DownloadablePeriod[1]) > 0) {
                    Negative(0x36, 0x31);
                    return;
                }
                if (!days.TryGetValue(date, out hex)) { Negative(0x36, 0xFA); return; }
            }
            else if (!data.Trtp.TryGetValue(key, out hex)) {
                Negative(0x36, trtp == 0x06 ? (byte)0xFA : (byte)0x31);
                return;
            }

            var payload = Convert.FromHexString(hex);
            if (payload.Length + 2 < 255) {
                Respond(new byte[] { 0x76, trtp }.Concat(payload).ToArray());
                return;
            }
            // sub-messages of 251 bytes; a last one of 4 bytes when the data fills the others exactly
            subMessages = new List<byte[]>();
            for (int at = 0, counter = 1; at <= payload.Length; at += 251, counter++) {
                var chunk = payload.Skip(at).Take(251);
                subMessages.Add(new byte[] { 0x76, trtp, (byte)(counter >> 8), (byte)counter }.Concat(chunk).ToArray());
                if (at + 251 > payload.Length) break;
            }
            Respond(subMessages[0]);
            if (subMessages.Count == 1) subMessages = null;
        }

        void Negative(byte sid, byte code) => Respond(0x7F, sid, code);

        /// <summary>A response frame from the VU (EE) to the tester (F0), its length in the format byte when it fits.</summary>
        void Respond(params byte[] message)
        {
            var frame = message.Length < 64
                ? new List<byte> { (byte)(0x80 | message.Length), 0xF0, 0xEE }
                : new List<byte> { 0x80, 0xF0, 0xEE, (byte)message.Length };
            frame.AddRange(message);
            frame.Add(Sum(frame, frame.Count));
            Answer(frame.ToArray());
        }

        public override bool CanRead => true;
        public override bool CanWrite => true;
        public override bool CanSeek => false;
        public override long Length => throw new NotSupportedException();
        public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public override void Flush() { }
        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();
    }
}
