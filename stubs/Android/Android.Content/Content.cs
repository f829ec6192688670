// Stand-in for Android.Content (Context, ContextWrapper, BroadcastReceiver, Intent, IntentFilter, ComponentName,
// PM, Res) of Mono.Android: a context answers from the in-process host (AndroidHost): system services, receivers,
// broadcasts, services, activities, permissions and the app's files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;

namespace Android.Content
{
    [Register("android/content/Context", DoNotGenerateAcw = true)]
    public abstract class Context : Java.Lang.Object
    {
        public const string BluetoothService = "bluetooth";
        public const string LocationService = "location";
        public const string NotificationService = "notification";
        public const string PowerService = "power";
        public const string TelephonyService = "phone";
        public const string UsbService = "usb";

        static readonly HashSet<string> runtimePermissions = new HashSet<string> {
            Manifest.Permission.AccessFineLocation, Manifest.Permission.AccessCoarseLocation, Manifest.Permission.AccessBackgroundLocation,
            Manifest.Permission.Camera, Manifest.Permission.ReadExternalStorage, Manifest.Permission.WriteExternalStorage,
            Manifest.Permission.PostNotifications, Manifest.Permission.BluetoothConnect, Manifest.Permission.BluetoothScan,
        };

        public virtual string PackageName => AndroidHost.PackageName;
        public virtual Res.Resources Resources => Res.Resources.System;

        public virtual Java.Lang.Object GetSystemService(string name) => SystemServices.Get(name);

        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            AndroidHost.RegisterReceiver(this, receiver, filter);
            return null;
        }

        public virtual void UnregisterReceiver(BroadcastReceiver receiver) => AndroidHost.UnregisterReceiver(receiver);
        public virtual void StartActivity(Intent intent) => AndroidHost.StartActivity(intent);
        public virtual ComponentName StartService(Intent service) => AndroidHost.StartService(service);
        public virtual bool StopService(Intent name) => AndroidHost.StopService(name.ComponentType);

        /// <summary>Install-time permissions are held; runtime ones once the user allowed them.</summary>
        public virtual Permission CheckCallingOrSelfPermission(string permission) =>
            !runtimePermissions.Contains(permission) || AndroidHost.IsGranted(permission) ? Permission.Granted : Permission.Denied;

        public virtual Java.IO.File GetExternalFilesDir(string type)
        {
            var path = Path.Combine(AndroidHost.DataDirectory, "external", type ?? "");
            Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }
    }

    [Register("android/content/ContextWrapper", DoNotGenerateAcw = true)]
    public class ContextWrapper : Context
    {
    }

    [Register("android/content/BroadcastReceiver", DoNotGenerateAcw = true)]
    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public bool Enabled { get; set; } = true;
        public bool Exported { get; set; }
        public string Name { get; set; }
        public string Permission { get; set; }
    }

    [Register("android/content/ComponentName", DoNotGenerateAcw = true)]
    public sealed class ComponentName : Java.Lang.Object
    {
        public ComponentName(string pkg, string cls) { PackageName = pkg; ClassName = cls; }
        public string PackageName { get; }
        public string ClassName { get; }
    }

    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 0x00000001,
        ClearTop = 0x04000000,
        NewTask = 0x10000000,
        SingleTop = 0x20000000,
    }

    [Register("android/content/Intent", DoNotGenerateAcw = true)]
    public class Intent : Java.Lang.Object
    {
        public const string ActionBootCompleted = "android.intent.action.BOOT_COMPLETED";
        public const string ActionView = "android.intent.action.VIEW";
        public const string CategoryDefault = "android.intent.category.DEFAULT";

        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(string action, Net.Uri uri) { Action = action; Data = uri; }
        public Intent(Context packageContext, Type type) { ComponentType = type; }

        /// <summary>The app class (activity, service, receiver) an explicit intent names.</summary>
        public Type ComponentType { get; }
        public string Action { get; set; }
        public Net.Uri Data { get; set; }
        public string Type { get; set; }
        public ActivityFlags Flags { get; set; }
        public Bundle Extras { get; private set; }

        public Intent SetAction(string action) { Action = action; return this; }
        public Intent SetData(Net.Uri data) { Data = data; return this; }
        public Intent SetDataAndType(Net.Uri data, string type) { Data = data; Type = type; return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }

        Intent Put(string name, object value)
        {
            (Extras ??= new Bundle()).Put(name, value);
            return this;
        }
        public Intent PutExtra(string name, int value) => Put(name, value);
        public Intent PutExtra(string name, bool value) => Put(name, value);
        public Intent PutExtra(string name, IParcelable value) => Put(name, value);
        public Intent PutExtras(Bundle extras)
        {
            foreach (var key in extras.KeySet()) Put(key, extras.Get(key));
            return this;
        }

        public int GetIntExtra(string name, int defaultValue) => Extras?.Get(name) is int v ? v : defaultValue;
        public bool GetBooleanExtra(string name, bool defaultValue) => Extras?.Get(name) is bool v ? v : defaultValue;
        public IParcelable GetParcelableExtra(string name) => Extras?.Get(name) as IParcelable;

        public override string ToString() =>
            $"Intent {{ act={Action} dat={Data} typ={Type} cmp={ComponentType?.Name} extras={Extras} }}";
    }

    [Register("android/content/IntentFilter", DoNotGenerateAcw = true)]
    public class IntentFilter : Java.Lang.Object
    {
        readonly List<string> actions = new List<string>();
        public IntentFilter() { }
        public IntentFilter(string action) { AddAction(action); }
        public void AddAction(string action) => actions.Add(action);
        public bool HasAction(string action) => actions.Contains(action);
    }
}

namespace Android.Content.PM
{
    public enum Permission { Denied = -1, Granted = 0 }

    [Flags]
    public enum ConfigChanges { Orientation = 0x0080, ScreenSize = 0x0400 }

    public enum LaunchMode { Multiple = 0, SingleTop = 1, SingleTask = 2, SingleInstance = 3 }

    [Flags]
    public enum ForegroundService { None = 0, Location = 8 }
}

namespace Android.Content.Res
{
    [Register("android/content/res/Resources", DoNotGenerateAcw = true)]
    public sealed class Resources : Java.Lang.Object
    {
        public static Resources System { get; } = new Resources();
        public Util.DisplayMetrics DisplayMetrics { get; } = new Util.DisplayMetrics();
    }
}
