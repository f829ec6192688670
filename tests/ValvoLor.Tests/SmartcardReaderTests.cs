using System;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Devices;
using Android.Hardware.Usb;
using Com.Ralnono.Smartcard;
using Xunit;

namespace ValvoLor.Tests
{
    // The driver-card jobs through the reader libraries' own bindings (001, 002) on the host stand-in's virtual reader.
    public class SmartcardReaderTests
    {
        const string Permission = "com.android.example.USB_PERMISSION";
        static readonly byte[] SelectTacho = Convert.FromHexString("00A4040C06FF544143484F");
        static readonly byte[] SelectIdentification = Convert.FromHexString("00A4020C020520");
        static readonly byte[] ReadFrom2Len3 = Convert.FromHexString("00B0000203");

        class PermissionReceiver : BroadcastReceiver
        {
            public Intent Got;
            public override void OnReceive(Context context, Intent intent) => Got = intent;
        }

        static void InsertCard()
        {
            var path = Path.Combine(Path.GetTempPath(), $"card-{Guid.NewGuid():N}.json");
            File.WriteAllText(path, "{ \"MF\": { \"0002\": \"01020304\" }, \"FF544143484F\": { \"0520\": \"A0A1A2A3A4A5\" } }");
            VirtualUsbBus.InsertCard(path);
        }

        static (Reader, UsbManager, UsbDevice) OpenReader()
        {
            InsertCard();
            var manager = (UsbManager)Application.Context.GetSystemService(Context.UsbService);
            var reader = new Reader(manager);
            var device = manager.DeviceList.Values.First(reader.IsSupported);
            var receiver = new PermissionReceiver();
            Application.Context.RegisterReceiver(receiver, new IntentFilter(Permission));
            manager.RequestPermission(device, PendingIntent.GetBroadcast(Application.Context, 0, new Intent(Permission), PendingIntentFlags.Mutable));
            Application.Context.UnregisterReceiver(receiver);
            Assert.True(receiver.Got.GetBooleanExtra(UsbManager.ExtraPermissionGranted, false));
            Assert.Same(device, receiver.Got.GetParcelableExtra(UsbManager.ExtraDevice));
            reader.Open(device);
            return (reader, manager, device);
        }

        static byte[] Transmit(Reader reader, byte[] apdu)
        {
            var resp = new byte[300];
            int n = reader.Transmit(0, apdu, apdu.Length, resp, resp.Length);
            return resp.Take(n).ToArray();
        }

        [Fact]
        public void ClassicReaderPowersCardAndReturnsFileBytes()
        {
            var (reader, _, _) = OpenReader();
            Assert.NotEmpty(reader.Power(0, Reader.CardWarmReset));
            Assert.Equal(Reader.ProtocolT1, reader.SetProtocol(0, Reader.ProtocolT0 | Reader.ProtocolT1));
            Assert.Equal(new byte[] { 0x90, 0x00 }, Transmit(reader, SelectTacho));
            Assert.Equal(new byte[] { 0x90, 0x00 }, Transmit(reader, SelectIdentification));
            Assert.Equal(Convert.FromHexString("A2A3A49000"), Transmit(reader, ReadFrom2Len3));
            reader.Close();
        }

        [Fact]
        public void RemovedCardReachesStateListenerAndTransmitFails()
        {
            var (reader, _, _) = OpenReader();
            reader.Power(0, Reader.CardColdReset);
            reader.SetProtocol(0, Reader.ProtocolT0);
            int? current = null;
            reader.StateChange += (s, e) => current = e.P2;
            VirtualUsbBus.RemoveCard();
            Assert.Equal(Reader.CardAbsent, current);
            Assert.Throws<RemovedCardException>(() => Transmit(reader, SelectTacho));
            reader.Close();
        }

        [Fact]
        public void SecondReaderLibraryTransmitsThroughJson()
        {
            InsertCard();
            var card = new Com.Veldevex.Libs.SCard();
            Assert.Equal(0L, card.USBRequestPermission(Application.Context));
            Assert.Equal(0L, card.SCardEstablishContext(Application.Context));
            var wrapper = new Com.Qualanex.Gurelorribexlib.SCardWraper();
            var name = wrapper.ListReaders(Application.Context, card).Single();
            Assert.Equal(0L, card.SCardConnect(name, 1, 3));
            Assert.True(wrapper.IsConectedCard(card, name) > 0);
            wrapper.TransmitJson(card, SelectTacho, SelectTacho.Length);
            wrapper.TransmitJson(card, SelectIdentification, SelectIdentification.Length);
            var json = System.Text.Json.JsonDocument.Parse(wrapper.TransmitJson(card, ReadFrom2Len3, ReadFrom2Len3.Length)).RootElement;
            Assert.Equal("A2A3A49000", Convert.ToHexString(Convert.FromBase64String(json.GetProperty("Response").GetString())));
        }
    }
}
