// Stand-in for the phone's USB port with a smart-card reader (CCID) that can be plugged in, and a driver card
// that can be put into it. The phone stand-in (and tests) drive it with:
//   VirtualUsbBus.InsertCard(path)   plugs the reader in if it is not, then puts the card image (see VirtualCard) in
//   VirtualUsbBus.RemoveCard()       takes the card out (readers' listeners see the slot go CARD_ABSENT)
//   VirtualUsbBus.AttachReader() / DetachReader()   plugs / unplugs the reader (broadcasts USB_DEVICE_ATTACHED / DETACHED)
//   VirtualUsbBus.PermissionAnswer   the user's answer to "allow the app to access the USB device?" (default: yes)
// Both reader libraries (com/ralnono/smartcard/Reader, com/veldevex/libs/SCard) work the one slot of this reader.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Hardware.Usb;

namespace Android.Devices
{
    public static class VirtualUsbBus
    {
        static readonly List<UsbDevice> attached = new List<UsbDevice>();

        /// <summary>The card reader (a CCID device: USB interface class 0x0B).</summary>
        public static UsbDevice ReaderDevice { get; } = new UsbDevice("/dev/bus/usb/001/002", 0xF055, 0x0B01, 0x0B, "Virtual CCID card reader");
        public static CardSlot Slot { get; } = new CardSlot();
        public static Func<UsbDevice, bool> PermissionAnswer { get; set; } = device => true;

        public static IReadOnlyList<UsbDevice> Devices
        {
            get { lock (attached) return attached.ToList(); }
        }

        public static bool Attached(UsbDevice device)
        {
            lock (attached) return attached.Contains(device);
        }

        public static void AttachReader()
        {
            lock (attached) {
                if (attached.Contains(ReaderDevice)) return;
                attached.Add(ReaderDevice);
            }
            AndroidHost.SendBroadcast(new Intent(UsbManager.ActionUsbDeviceAttached).PutExtra(UsbManager.ExtraDevice, ReaderDevice));
        }

        public static void DetachReader()
        {
            lock (attached)
                if (!attached.Remove(ReaderDevice)) return;
            UsbManager.Revoke(ReaderDevice);
            Slot.Unplugged();
            AndroidHost.SendBroadcast(new Intent(UsbManager.ActionUsbDeviceDetached).PutExtra(UsbManager.ExtraDevice, ReaderDevice));
        }

        public static void InsertCard(string cardImagePath)
        {
            var card = VirtualCard.Load(cardImagePath);
            AttachReader();
            Slot.Insert(card);
        }

        public static void RemoveCard() => Slot.Remove();
    }

    /// <summary>The reader's one card slot: card state (the PC/SC and reader-library numbers: 1 absent, 2 present,
    /// 4 powered, 5 negotiable, 6 specific), ATR, active protocol (1 T=0, 2 T=1) and the APDU exchange.</summary>
    public sealed class CardSlot
    {
        public const int Unknown = 0, Absent = 1, Present = 2, Powered = 4, Negotiable = 5, Specific = 6;
        readonly object gate = new object();
        VirtualCard card;

        public int State { get; private set; } = Absent;
        public byte[] Atr { get; private set; }
        public int Protocol { get; private set; }

        /// <summary>(previous state, new state) on every change.</summary>
        public event Action<int, int> StateChanged;

        void Set(int state)
        {
            int prev;
            lock (gate) { prev = State; State = state; }
            if (prev != state) StateChanged?.Invoke(prev, state);
        }

        internal void Insert(VirtualCard newCard)
        {
            lock (gate) { card = newCard; Atr = null; Protocol = 0; }
            Set(Present);
        }

        internal void Remove()
        {
            lock (gate) { card = null; Atr = null; Protocol = 0; }
            Set(Absent);
        }

        /// <summary>The reader lost power: the card stays in but is no longer powered.</summary>
        internal void Unplugged()
        {
            lock (gate) { Atr = null; Protocol = 0; }
            Set(card == null ? Absent : Present);
        }

        /// <summary>Cold or warm reset: the card answers with its ATR and waits for a protocol (negotiable mode).</summary>
        public byte[] PowerUp()
        {
            lock (gate) {
                if (card == null) return null;
                card.Reset();
                Atr = card.Atr;
                Protocol = 0;
            }
            Set(Negotiable);
            return Atr;
        }

        public void PowerDown()
        {
            lock (gate) { Atr = null; Protocol = 0; }
            Set(card == null ? Absent : Present);
        }

        /// <summary>Picks T=1 when both sides offer it, else T=0; 0 when the card offers none of the preferred ones.</summary>
        public int SelectProtocol(int preferred)
        {
            lock (gate) {
                if (card == null || Atr == null) return 0;
                int common = card.Protocols & preferred;
                Protocol = (common & 2) != 0 ? 2 : (common & 1) != 0 ? 1 : 0;
                if (Protocol == 0) return 0;
            }
            Set(Specific);
            return Protocol;
        }

        /// <summary>One command APDU to the powered card; null when there is no card or no protocol yet.</summary>
        public byte[] Transmit(byte[] apdu)
        {
            lock (gate) return card == null || Protocol == 0 ? null : card.Process(apdu, Protocol);
        }
    }
}
