// Stand-in for the plain parts of Mono.Android the app calls: Android.Net.Uri, Android.Manifest, Android.Resource,
// Android.Provider.Settings, Android.Webkit.MimeTypeMap, Android.Telephony, Android.Util, Android.Text.Method.
using System;
using System.IO;
using Android.Content;
using Android.Runtime;

namespace Android.Net
{
    [Register("android/net/Uri", DoNotGenerateAcw = true)]
    public sealed class Uri : Java.Lang.Object
    {
        readonly string text;
        Uri(string text) { this.text = text; }
        public static Uri Parse(string uriString) => new Uri(uriString);
        public override string ToString() => text;
    }
}

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string AccessBackgroundLocation = "android.permission.ACCESS_BACKGROUND_LOCATION";
            public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
            public const string AccessNetworkState = "android.permission.ACCESS_NETWORK_STATE";
            public const string Bluetooth = "android.permission.BLUETOOTH";
            public const string BluetoothAdmin = "android.permission.BLUETOOTH_ADMIN";
            public const string BluetoothConnect = "android.permission.BLUETOOTH_CONNECT";
            public const string BluetoothPrivileged = "android.permission.BLUETOOTH_PRIVILEGED";
            public const string BluetoothScan = "android.permission.BLUETOOTH_SCAN";
            public const string Camera = "android.permission.CAMERA";
            public const string ControlLocationUpdates = "android.permission.CONTROL_LOCATION_UPDATES";
            public const string ForegroundService = "android.permission.FOREGROUND_SERVICE";
            public const string Internet = "android.permission.INTERNET";
            public const string PostNotifications = "android.permission.POST_NOTIFICATIONS";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }

    public static class Resource
    {
        public static class Id
        {
            public const int Content = 16908290;
        }
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public const string ActionApplicationDetailsSettings = "android.settings.APPLICATION_DETAILS_SETTINGS";
        public const string ActionIgnoreBatteryOptimizationSettings = "android.settings.IGNORE_BATTERY_OPTIMIZATION_SETTINGS";
        public const string ActionLocationSourceSettings = "android.settings.LOCATION_SOURCE_SETTINGS";
        public const string ActionManageOverlayPermission = "android.settings.action.MANAGE_OVERLAY_PERMISSION";
        public static bool CanDrawOverlays(Context context) => AndroidHost.CanDrawOverlays;
    }
}

namespace Android.Webkit
{
    [Register("android/webkit/MimeTypeMap", DoNotGenerateAcw = true)]
    public sealed class MimeTypeMap : Java.Lang.Object
    {
        public static MimeTypeMap Singleton { get; } = new MimeTypeMap();

        public string GetMimeTypeFromExtension(string extension) => extension?.ToLowerInvariant() switch {
            "pdf" => "application/pdf",
            "jpg" or "jpeg" => "image/jpeg",
            "png" => "image/png",
            "gif" => "image/gif",
            "txt" => "text/plain",
            "csv" => "text/csv",
            "html" or "htm" => "text/html",
            "xml" => "text/xml",
            "zip" => "application/zip",
            "doc" => "application/msword",
            "docx" => "application/vnd.openxmlformats-officedocument.wordprocessingml.document",
            "xls" => "application/vnd.ms-excel",
            "xlsx" => "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet",
            "ddd" => "application/octet-stream",
            _ => null,
        };
    }
}

namespace Android.Telephony
{
    public enum PhoneType { None = 0, Gsm = 1, Cdma = 2, Sip = 3 }

    [Register("android/telephony/TelephonyManager", DoNotGenerateAcw = true)]
    public sealed class TelephonyManager : Java.Lang.Object
    {
        /// <summary>The country of the mobile network the phone is on (settable by the phone stand-in).</summary>
        public static string NetworkCountry { get; set; } = "es";
        public string NetworkCountryIso => NetworkCountry;
        public PhoneType PhoneType => PhoneType.Gsm;
    }
}

namespace Android.Util
{
    public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2 }

    [Register("android/util/DisplayMetrics", DoNotGenerateAcw = true)]
    public sealed class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; set; } = 2f;
    }

    public static class TypedValue
    {
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics) =>
            unit == ComplexUnitType.Px ? value : value * metrics.Density;
    }

    public static class Log
    {
        /// <summary>Where log lines go (the phone stand-in may point it elsewhere).</summary>
        public static TextWriter Output { get; set; } = Console.Error;
        public static int Info(string tag, string msg)
        {
            Output.WriteLine($"I/{tag}: {msg}");
            return 0;
        }
    }
}

namespace Android.Text.Method
{
    public interface IMovementMethod : IJavaObject { }

    [Register("android/text/method/ScrollingMovementMethod", DoNotGenerateAcw = true)]
    public sealed class ScrollingMovementMethod : Java.Lang.Object, IMovementMethod
    {
        public static IMovementMethod Instance { get; } = new ScrollingMovementMethod();
    }
}
