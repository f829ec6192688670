// Stand-in for Android.OS (Bundle, IParcelable, IBinder, Build, PowerManager, Environment) of Mono.Android.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Runtime;

namespace Android.OS
{
    public interface IParcelable : IJavaObject { }
    public interface IBinder : IJavaObject { }

    [Register("android/os/Bundle", DoNotGenerateAcw = true)]
    public sealed class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        internal void Put(string key, object value) => values[key] = value;
        public object Get(string key) => values.TryGetValue(key, out var v) ? v : null;
        public bool ContainsKey(string key) => values.ContainsKey(key);
        public ICollection<string> KeySet() => values.Keys.ToList();
        public bool GetBoolean(string key, bool defaultValue) => Get(key) is bool b ? b : defaultValue;
        public override string ToString() => "{" + string.Join(", ", values.Select(kv => kv.Key + "=" + kv.Value)) + "}";
    }

    public enum BuildVersionCodes { O = 26, P = 28, Q = 29, R = 30, S = 31, Tiramisu = 33 }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>The Android level the phone stand-in plays (settable).</summary>
            public static BuildVersionCodes SdkInt { get; set; } = BuildVersionCodes.Tiramisu;
        }
    }

    [Register("android/os/PowerManager", DoNotGenerateAcw = true)]
    public sealed class PowerManager : Java.Lang.Object
    {
        public bool IsIgnoringBatteryOptimizations(string packageName) => AndroidHost.IgnoringBatteryOptimizations;
        public bool IsPowerSaveMode => AndroidHost.PowerSaveMode;
    }

    public static class Environment
    {
        public const string DirectoryDownloads = "Download";
        public static Java.IO.File ExternalStorageDirectory => Folder("sdcard");
        public static Java.IO.File GetExternalStoragePublicDirectory(string type) => Folder(Path.Combine("sdcard", type));

        static Java.IO.File Folder(string sub)
        {
            var path = Path.Combine(AndroidHost.DataDirectory, sub);
            Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }
    }
}
