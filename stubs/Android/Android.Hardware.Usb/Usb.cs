// Stand-in for Android.Hardware.Usb (UsbManager, UsbDevice) of Mono.Android: the devices on the virtual USB bus
// (Android.Devices.VirtualUsbBus) and the system's per-device access permission.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Devices;
using Android.OS;
using Android.Runtime;

namespace Android.Hardware.Usb
{
    [Register("android/hardware/usb/UsbDevice", DoNotGenerateAcw = true)]
    public sealed class UsbDevice : Java.Lang.Object, IParcelable
    {
        internal UsbDevice(string deviceName, int vendorId, int productId, int interfaceClass, string productName)
        {
            DeviceName = deviceName; VendorId = vendorId; ProductId = productId; InterfaceClass = interfaceClass; ProductName = productName;
        }
        public string DeviceName { get; }
        public int VendorId { get; }
        public int ProductId { get; }
        public string ProductName { get; }
        /// <summary>USB class of the device's interface (0x0B: smart card / CCID).</summary>
        internal int InterfaceClass { get; }
        public override string ToString() => $"UsbDevice[{DeviceName} {VendorId:X4}:{ProductId:X4} {ProductName}]";
    }

    [Register("android/hardware/usb/UsbManager", DoNotGenerateAcw = true)]
    public sealed class UsbManager : Java.Lang.Object
    {
        public const string ActionUsbAccessoryDetached = "android.hardware.usb.action.USB_ACCESSORY_DETACHED";
        public const string ActionUsbDeviceAttached = "android.hardware.usb.action.USB_DEVICE_ATTACHED";
        public const string ActionUsbDeviceDetached = "android.hardware.usb.action.USB_DEVICE_DETACHED";
        public const string ExtraDevice = "device";
        public const string ExtraPermissionGranted = "permission";

        static readonly HashSet<UsbDevice> permitted = new HashSet<UsbDevice>();

        public IDictionary<string, UsbDevice> DeviceList => VirtualUsbBus.Devices.ToDictionary(d => d.DeviceName);

        public bool HasPermission(UsbDevice device)
        {
            lock (permitted) return permitted.Contains(device);
        }

        /// <summary>The system's permission dialog for an attached device (VirtualUsbBus.PermissionAnswer); a yes is kept until unplugged.</summary>
        internal static bool Ask(UsbDevice device)
        {
            lock (permitted) if (permitted.Contains(device)) return true;
            if (!VirtualUsbBus.Attached(device) || !VirtualUsbBus.PermissionAnswer(device)) return false;
            lock (permitted) permitted.Add(device);
            return true;
        }

        /// <summary>The system asks the user (VirtualUsbBus.PermissionAnswer), then sends the PendingIntent with
        /// ExtraDevice and ExtraPermissionGranted filled in.</summary>
        public void RequestPermission(UsbDevice device, PendingIntent pi)
        {
            bool granted = Ask(device);
            var fillIn = new Intent().PutExtra(ExtraDevice, device).PutExtra(ExtraPermissionGranted, granted);
            AndroidHost.Post(() => pi.Send(fillIn));
        }

        /// <summary>Unplugging a device takes its permission away.</summary>
        internal static void Revoke(UsbDevice device)
        {
            lock (permitted) permitted.Remove(device);
        }
    }
}
