// Stand-in for Context.GetSystemService of Mono.Android: one instance of each system service of the process.
using System;
using System.Collections.Generic;
using Android.Content;

namespace Android
{
    static class SystemServices
    {
        static readonly Dictionary<string, Func<Java.Lang.Object>> make = new Dictionary<string, Func<Java.Lang.Object>> {
            [Context.UsbService] = () => new Hardware.Usb.UsbManager(),
            [Context.NotificationService] = () => App.NotificationManager.Shared,
            [Context.LocationService] = () => Locations.LocationManager.Shared,
            [Context.PowerService] = () => new OS.PowerManager(),
            [Context.TelephonyService] = () => new Telephony.TelephonyManager(),
        };
        static readonly Dictionary<string, Java.Lang.Object> made = new Dictionary<string, Java.Lang.Object>();

        public static Java.Lang.Object Get(string name)
        {
            lock (made) {
                if (!made.TryGetValue(name, out var s) && make.TryGetValue(name, out var f))
                    made[name] = s = f();
                return s;
            }
        }
    }
}
