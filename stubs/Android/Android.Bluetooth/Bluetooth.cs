// Stand-in for Android.Bluetooth (BluetoothAdapter, BluetoothDevice, BluetoothSocket, Bond) of Mono.Android.
// The devices in range come from the plain hook Android.Devices.VirtualBluetooth (AddDevice: a name, an address and
// the far end — a duplex Stream — that an RFCOMM connection opens); discovery and bonding broadcast as Android does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Android.Devices
{
    /// <summary>Bluetooth devices in range of the phone (the vehicle-unit adapter stand-in adds itself here).</summary>
    public static class VirtualBluetooth
    {
        static readonly List<Bluetooth.BluetoothDevice> inRange = new List<Bluetooth.BluetoothDevice>();

        /// <summary>A device in range; connect opens its far end: reads give what it sends, writes reach it.</summary>
        public static Bluetooth.BluetoothDevice AddDevice(string name, string address, Func<Stream> connect)
        {
            var d = new Bluetooth.BluetoothDevice(name, address, connect);
            lock (inRange) { inRange.RemoveAll(x => x.Address == address); inRange.Add(d); }
            return d;
        }

        public static void RemoveDevice(string address)
        {
            lock (inRange) inRange.RemoveAll(x => x.Address == address);
        }

        internal static List<Bluetooth.BluetoothDevice> InRange
        {
            get { lock (inRange) return inRange.ToList(); }
        }
    }
}

namespace Android.Bluetooth
{
    public enum Bond { None = 10, Bonding = 11, Bonded = 12 }

    [Register("android/bluetooth/BluetoothAdapter", DoNotGenerateAcw = true)]
    public sealed class BluetoothAdapter : Java.Lang.Object
    {
        public const string ActionDiscoveryFinished = "android.bluetooth.adapter.action.DISCOVERY_FINISHED";
        public const string ActionDiscoveryStarted = "android.bluetooth.adapter.action.DISCOVERY_STARTED";

        public static BluetoothAdapter DefaultAdapter { get; } = new BluetoothAdapter();

        /// <summary>The phone's Bluetooth switch.</summary>
        public bool IsEnabled { get; set; } = true;
        public bool IsDiscovering { get; private set; }

        public ICollection<BluetoothDevice> BondedDevices =>
            Devices.VirtualBluetooth.InRange.Where(d => d.BondState == Bond.Bonded).ToList();

        /// <summary>Discovery runs in the background: started, one ActionFound per device in range, finished.</summary>
        public bool StartDiscovery()
        {
            if (!IsEnabled || IsDiscovering) return false;
            IsDiscovering = true;
            System.Threading.Tasks.Task.Run(() => {
                AndroidHost.SendBroadcast(new Intent(ActionDiscoveryStarted));
                foreach (var d in Devices.VirtualBluetooth.InRange) {
                    if (!IsDiscovering) break;
                    AndroidHost.SendBroadcast(new Intent(BluetoothDevice.ActionFound).PutExtra(BluetoothDevice.ExtraDevice, d));
                }
                IsDiscovering = false;
                AndroidHost.SendBroadcast(new Intent(ActionDiscoveryFinished));
            });
            return true;
        }

        public bool CancelDiscovery()
        {
            IsDiscovering = false;
            return IsEnabled;
        }
    }

    [Register("android/bluetooth/BluetoothDevice", DoNotGenerateAcw = true)]
    public sealed class BluetoothDevice : Java.Lang.Object, IParcelable
    {
        public const string ActionBondStateChanged = "android.bluetooth.device.action.BOND_STATE_CHANGED";
        public const string ActionFound = "android.bluetooth.device.action.FOUND";
        public const string ExtraBondState = "android.bluetooth.device.extra.BOND_STATE";
        public const string ExtraDevice = "android.bluetooth.device.extra.DEVICE";
        public const string ExtraPreviousBondState = "android.bluetooth.device.extra.PREVIOUS_BOND_STATE";

        internal readonly Func<Stream> Connect;
        internal BluetoothDevice(string name, string address, Func<Stream> connect) { Name = name; Address = address; Connect = connect; }

        public string Name { get; }
        public string Address { get; }
        public Bond BondState { get; private set; } = Bond.None;

        void SetBond(Bond state)
        {
            var prev = BondState;
            BondState = state;
            AndroidHost.SendBroadcast(new Intent(ActionBondStateChanged).PutExtra(ExtraDevice, this)
                .PutExtra(ExtraBondState, (int)state).PutExtra(ExtraPreviousBondState, (int)prev));
        }

        /// <summary>Pairing (the user accepts): bonding, then bonded.</summary>
        [Register("createBond", "()Z", "")]
        public bool CreateBond()
        {
            if (BondState != Bond.None) return false;
            System.Threading.Tasks.Task.Run(() => { SetBond(Bond.Bonding); SetBond(Bond.Bonded); });
            return true;
        }

        [Register("removeBond", "()Z", "")]
        public bool RemoveBond()
        {
            if (BondState == Bond.None) return false;
            SetBond(Bond.None);
            return true;
        }

        public BluetoothSocket CreateInsecureRfcommSocketToServiceRecord(Java.Util.UUID uuid) => new BluetoothSocket(this);

        public override string ToString() => Address;
    }

    [Register("android/bluetooth/BluetoothSocket", DoNotGenerateAcw = true)]
    public sealed class BluetoothSocket : Java.Lang.Object
    {
        readonly BluetoothDevice device;
        Stream link;
        internal BluetoothSocket(BluetoothDevice device) { this.device = device; }

        public bool IsConnected => link != null;
        public Stream InputStream { get; private set; }
        public Stream OutputStream { get; private set; }

        /// <summary>Opens the far end when the device is in range and answers.</summary>
        public void Connect()
        {
            if (!Devices.VirtualBluetooth.InRange.Contains(device))
                throw new Java.IO.IOException("read failed, socket might closed or timeout, read ret: -1");
            link = device.Connect() ?? throw new Java.IO.IOException("Connection refused");
            InputStream = new Half(link, read: true);
            OutputStream = new Half(link, read: false);
        }

        public void Close()
        {
            link?.Dispose();
            link = null;
        }

        /// <summary>The read or the write side of the link.</summary>
        sealed class Half : Stream
        {
            readonly Stream link;
            readonly bool read;
            public Half(Stream link, bool read) { this.link = link; this.read = read; }
            public override bool CanRead => read;
            public override bool CanWrite => !read;
            public override bool CanSeek => false;
            public override long Length => throw new NotSupportedException();
            public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
            public override int Read(byte[] buffer, int offset, int count) =>
                read ? link.Read(buffer, offset, count) : throw new NotSupportedException();
            public override void Write(byte[] buffer, int offset, int count)
            {
                if (read) throw new NotSupportedException();
                link.Write(buffer, offset, count);
            }
            public override void Flush() { if (!read) link.Flush(); }
            public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
            public override void SetLength(long value) => throw new NotSupportedException();
        }
    }
}
