// Stand-ins for the Java classes of the two USB card-reader libraries that 001 and 002 bind
// (com/ralnono/smartcard/Reader; com/veldevex/libs/SCard; com/qualanex/gurelorribexlib/SCardWraper), written from
// how the bindings and the app call them. Both drive the reader on the virtual USB bus (VirtualUsbBus.Slot).
using System;
using System.Linq;
using System.Text.Json;
using Android.Hardware.Usb;
using Java.Interop;

namespace Android.Devices
{
    static class JavaClasses
    {
        internal static void RegisterAll()
        {
            JavaHeap.RegisterClass(ReaderClass.Name, () => new ReaderClass());
            JavaHeap.RegisterClass(SCardClass.Name, () => new SCardClass());
            JavaHeap.RegisterClass(SCardWraperClass.Name, () => new SCardWraperClass());
            JavaStatics.Declare(SCardClass.Name, "difference.Ljava/lang/Long;", null);
        }

        internal static bool IsCardReader(UsbDevice device) => device != null && device.InterfaceClass == 0x0B;
    }

    /// <summary>com/ralnono/smartcard/Reader: opens a CCID reader over a UsbManager, powers the card, sets the protocol,
    /// exchanges APDUs, and tells its OnStateChangeListener each card state change (slot, previous, current).</summary>
    sealed class ReaderClass : JavaInstance
    {
        public const string Name = "com/ralnono/smartcard/Reader";
        const string Pkg = "com/ralnono/smartcard/";
        public override string JavaClass => Name;

        UsbManager manager;
        UsbDevice device;
        IntPtr listener;

        public override void Init(string sig, object[] args)
        {
            if (sig != "(Landroid/hardware/usb/UsbManager;)V") base.Init(sig, args);
            manager = (UsbManager)args[0] ?? throw new JavaThrow("java/lang/NullPointerException", "manager is null");
        }

        void OnSlotChanged(int prev, int cur)
        {
            var l = listener;
            if (l != IntPtr.Zero) JavaHeap.Call(JavaHeap.Target(l), "onStateChange", "(III)V", 0, prev, cur);
        }

        void CheckOpened(object slot)
        {
            if (device == null) throw new JavaThrow("java/lang/IllegalStateException", "The reader is not opened.");
            if ((int)slot != 0) throw new JavaThrow("java/lang/IllegalArgumentException", "The slot number is invalid.");
        }

        void CheckCard()
        {
            if (VirtualUsbBus.Slot.State == CardSlot.Absent) throw new JavaThrow(Pkg + "RemovedCardException", "The card is not present.");
        }

        public override object Invoke(string name, string sig, object[] args)
        {
            var slot = VirtualUsbBus.Slot;
            switch (name) {
                case "isSupported":
                    return JavaClasses.IsCardReader((UsbDevice)args[0]);
                case "open": {
                    var d = (UsbDevice)args[0];
                    if (!JavaClasses.IsCardReader(d) || !VirtualUsbBus.Attached(d))
                        throw new JavaThrow("java/lang/IllegalArgumentException", "The device is not supported.");
                    if (!manager.HasPermission(d))
                        throw new JavaThrow("java/lang/SecurityException", "User has not given permission to device " + d);
                    Close();
                    device = d;
                    slot.StateChanged += OnSlotChanged;
                    return null;
                }
                case "close":
                    Close();
                    return null;
                case "isOpened": return device != null && VirtualUsbBus.Attached(device);
                case "getDevice": return device;
                case "getReaderName": return device?.ProductName;
                case "getNumSlots": return device == null ? 0 : 1;
                case "getState": CheckOpened(args[0]); return slot.State;
                case "getAtr": CheckOpened(args[0]); return slot.Atr?.Clone();
                case "getProtocol": CheckOpened(args[0]); return slot.Protocol;
                case "power": {
                    CheckOpened(args[0]);
                    switch ((int)args[1]) {
                        case 0: slot.PowerDown(); return null;
                        case 1: case 2:
                            CheckCard();
                            return slot.PowerUp().Clone();
                    }
                    throw new JavaThrow("java/lang/IllegalArgumentException", "The action is invalid.");
                }
                case "setProtocol": {
                    CheckOpened(args[0]);
                    CheckCard();
                    if (slot.Atr == null) throw new JavaThrow("java/lang/IllegalStateException", "The card is not powered.");
                    int chosen = slot.SelectProtocol((int)args[1]);
                    if (chosen == 0) throw new JavaThrow("java/lang/IllegalArgumentException", "The protocol is not supported by the card.");
                    return chosen;
                }
                case "transmit": {
                    CheckOpened(args[0]);
                    CheckCard();
                    var send = (byte[])args[1];
                    var recv = (byte[])args[3];
                    int sendLen = (int)args[2], recvLen = (int)args[4];
                    if (slot.Protocol == 0) throw new JavaThrow("java/lang/IllegalStateException", "The protocol is not set.");
                    var resp = slot.Transmit(send.Take(sendLen).ToArray())
                        ?? throw new JavaThrow(Pkg + "RemovedCardException", "The card is not present.");
                    if (resp.Length > recvLen || resp.Length > recv.Length)
                        throw new JavaThrow(Pkg + "BufferOverflowException", "The receive buffer is too small.");
                    Array.Copy(resp, recv, resp.Length);
                    return resp.Length;
                }
                case "setOnStateChangeListener": {
                    var old = listener;
                    listener = JavaHeap.NewRef(args[0]);
                    JavaHeap.Release(old);
                    return null;
                }
            }
            throw NoSuchMethod(name, sig);
        }

        void Close()
        {
            if (device == null) return;
            VirtualUsbBus.Slot.StateChanged -= OnSlotChanged;
            device = null;
        }
    }

    /// <summary>com/veldevex/libs/SCard: a PC/SC-style API (return codes SCARD_*) over the reader on the USB bus.</summary>
    sealed class SCardClass : JavaInstance
    {
        public const string Name = "com/veldevex/libs/SCard";
        public override string JavaClass => Name;

        public const long Success = 0, InvalidHandle = 0x80100003, UnknownReader = 0x80100009, NoSmartcard = 0x8010000C,
            ProtoMismatch = 0x8010000F, ReaderUnavailable = 0x80100017, NoService = 0x8010001D, NoAccess = 0x80100027,
            NoReadersAvailable = 0x8010002E, ResetCard = 0x80100068, RemovedCard = 0x80100069;

        bool context, connected;

        static UsbDevice Reader() => VirtualUsbBus.Devices.FirstOrDefault(JavaClasses.IsCardReader);
        internal static string ReaderName(UsbDevice d) => d.ProductName + " 00 00";

        long Connect(string reader, int preferred, bool reset)
        {
            var d = Reader();
            if (!context) return InvalidHandle;
            if (d == null) return ReaderUnavailable;
            if (reader != ReaderName(d)) return UnknownReader;
            var slot = VirtualUsbBus.Slot;
            if (slot.State == CardSlot.Absent) return NoSmartcard;
            if (reset || slot.Atr == null) slot.PowerUp();
            if (slot.Protocol == 0 && slot.SelectProtocol(preferred) == 0) return ProtoMismatch;
            connected = true;
            return Success;
        }

        /// <summary>One APDU over the connection: (return code, response APDU).</summary>
        internal (long, byte[]) Transmit(byte[] apdu)
        {
            if (!connected) return (InvalidHandle, null);
            var slot = VirtualUsbBus.Slot;
            if (slot.State == CardSlot.Absent) return (RemovedCard, null);
            var resp = slot.Transmit(apdu);
            return resp == null ? (ResetCard, null) : (Success, resp);
        }

        internal long ListReaders(System.Collections.Generic.List<object> into)
        {
            var d = Reader();
            if (d == null) return NoReadersAvailable;
            into.Add(ReaderName(d));
            return Success;
        }

        public override object Invoke(string name, string sig, object[] args)
        {
            switch (name) {
                case "USBRequestPermission": {
                    var d = Reader();
                    if (d == null) return NoReadersAvailable;
                    return UsbManager.Ask(d) ? Success : NoAccess;
                }
                case "SCardEstablishContext": {
                    var d = Reader();
                    context = d != null && new UsbManager().HasPermission(d);
                    return context ? Success : NoService;
                }
                case "SCardReleaseContext":
                    context = connected = false;
                    return Success;
                case "SCardListReaders":
                    return context ? ListReaders((JavaArrayList)args[1]) : InvalidHandle;
                case "SCardConnect":
                    return Connect((string)args[0], (int)args[2], false);
                case "SCardReconnect": {
                    if (!connected) return InvalidHandle;
                    var d = Reader();
                    return d == null ? ReaderUnavailable : Connect(ReaderName(d), (int)args[1], (int)args[2] != 0);
                }
                case "SCardDisconnect":
                    if (!connected) return InvalidHandle;
                    if ((int)args[0] == 2) VirtualUsbBus.Slot.PowerDown();
                    else if ((int)args[0] == 1) VirtualUsbBus.Slot.PowerUp();
                    connected = false;
                    return Success;
            }
            throw NoSuchMethod(name, sig);
        }
    }

    /// <summary>com/qualanex/gurelorribexlib/SCardWraper: helpers over an SCard (reader list, card state, transmit as JSON).</summary>
    sealed class SCardWraperClass : JavaInstance
    {
        public const string Name = "com/qualanex/gurelorribexlib/SCardWraper";
        public override string JavaClass => Name;

        public override object Invoke(string name, string sig, object[] args)
        {
            switch (name) {
                case "ListReaders": {
                    var list = new JavaArrayList();
                    ((SCardClass)args[1]).ListReaders(list);
                    return list;
                }
                case "IsConectedCard": {
                    // the slot's card state (2 present .. 6 specific) while the card is in; -1 no card; -2 no such reader
                    var d = VirtualUsbBus.Devices.FirstOrDefault(JavaClasses.IsCardReader);
                    if (args[0] == null || d == null || (string)args[1] != SCardClass.ReaderName(d)) return -2L;
                    var state = VirtualUsbBus.Slot.State;
                    return state == CardSlot.Absent ? -1L : (long)state;
                }
                case "TransmitJson": {
                    var apdu = ((byte[])args[1]).Take((int)args[2]).ToArray();
                    var (code, resp) = ((SCardClass)args[0]).Transmit(apdu);
                    resp ??= Array.Empty<byte>();
                    return JsonSerializer.Serialize(new {
                        Log = $"> {Convert.ToHexString(apdu)} < {Convert.ToHexString(resp)} (0x{code:X8})",
                        ResponseCode = code,
                        BytesReturned = resp.Length,
                        Response = Convert.ToBase64String(resp),
                        Header = Convert.ToBase64String(apdu.Take(4).ToArray()),
                    });
                }
            }
            throw NoSuchMethod(name, sig);
        }
    }
}
