// Stand-in for Android.App (Application, Activity, Service, PendingIntent, manifest attributes) of Mono.Android:
// lifecycles run inside the process through AndroidHost; a PendingIntent holds its Intent and sends it.
using System;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;

namespace Android.App
{
    [Register("android/app/Application", DoNotGenerateAcw = true)]
    public class Application : ContextWrapper
    {
        /// <summary>The application context of the process.</summary>
        public static Context Context { get; set; } = new Application();
    }

    [Register("android/app/Activity", DoNotGenerateAcw = true)]
    public class Activity : ContextWrapper
    {
        public Intent Intent { get; set; }
        public bool IsFinishing { get; private set; }
        public Views.Window Window { get; } = new Views.Window();

        internal void PerformCreate(Bundle savedInstanceState) => OnCreate(savedInstanceState);
        internal void PerformStart() => OnStart();
        internal void PerformResume() => OnResume();
        internal void PerformNewIntent(Intent intent) { Intent = intent; OnNewIntent(intent); }

        /// <summary>The phone's side of the lifecycle after the start (back to it, pause, stop, destroy).</summary>
        public void PerformRestart() { OnRestart(); OnStart(); OnResume(); }
        public void PerformPause() => OnPause();
        public void PerformStop() => OnStop();
        public void PerformDestroy()
        {
            OnDestroy();
            if (AndroidHost.CurrentActivity == this) AndroidHost.CurrentActivity = null;
        }

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnRestart() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnNewIntent(Intent intent) { }
        public virtual void OnLowMemory() { }

        /// <summary>Back with nothing else to go back to: the activity finishes.</summary>
        public virtual void OnBackPressed() => Finish();

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }

        public Views.View FindViewById(int id) => new Views.View(this) { Id = id };

        public virtual void Finish()
        {
            IsFinishing = true;
            AndroidHost.Post(() => { OnPause(); OnStop(); PerformDestroy(); });
        }

        /// <summary>The system asks the user (AndroidHost.AnswerPermission) and answers through OnRequestPermissionsResult.</summary>
        public void RequestPermissions(string[] permissions, int requestCode)
        {
            var answers = AndroidHost.RequestPermissions(permissions);
            var results = Array.ConvertAll(answers, ok => ok ? Permission.Granted : Permission.Denied);
            AndroidHost.Post(() => OnRequestPermissionsResult(requestCode, permissions, results));
        }

        /// <summary>The rationale is due once the user has said no to a permission that may still be asked.</summary>
        public bool ShouldShowRequestPermissionRationale(string permission) => AndroidHost.WasRefused(permission);

        /// <summary>Starts the activity; no result comes back (the app handles none).</summary>
        public void StartActivityForResult(Intent intent, int requestCode) => AndroidHost.StartActivity(intent);
    }

    [Register("android/app/Service", DoNotGenerateAcw = true)]
    public abstract class Service : ContextWrapper
    {
        public virtual void OnCreate() { }
        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId) => StartCommandResult.Sticky;
        public abstract IBinder OnBind(Intent intent);
        public virtual void OnDestroy() { }

        /// <summary>The notification the service shows while it runs in the foreground.</summary>
        public void StartForeground(int id, Notification notification) => NotificationManager.Shared.Notify(id, notification);
        public void StopSelf() => AndroidHost.StopService(GetType());
    }

    [Flags]
    public enum StartCommandFlags { Redelivery = 1, Retry = 2 }
    public enum StartCommandResult { StickyCompatibility = 0, Sticky = 1, NotSticky = 2, RedeliverIntent = 3 }

    [Flags]
    public enum PendingIntentFlags { UpdateCurrent = 0x08000000, Immutable = 0x04000000, Mutable = 0x02000000 }

    [Register("android/app/PendingIntent", DoNotGenerateAcw = true)]
    public sealed class PendingIntent : Java.Lang.Object
    {
        enum Kind { Activity, Broadcast }
        readonly Kind kind;
        PendingIntent(Kind kind, int requestCode, Intent intent) { this.kind = kind; RequestCode = requestCode; Intent = intent; }

        public int RequestCode { get; }
        public Intent Intent { get; }

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) =>
            new PendingIntent(Kind.Activity, requestCode, intent);
        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags) =>
            new PendingIntent(Kind.Broadcast, requestCode, intent);

        /// <summary>Sends the held intent, with the extras the sender fills in (the system does this for a permission answer, a tapped notification).</summary>
        public void Send(Intent fillIn = null)
        {
            if (fillIn?.Extras != null) Intent.PutExtras(fillIn.Extras);
            if (kind == Kind.Broadcast) AndroidHost.SendBroadcast(Intent);
            else AndroidHost.StartActivity(Intent);
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public ConfigChanges ConfigurationChanges { get; set; }
        public string Icon { get; set; }
        public string Label { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public string RoundIcon { get; set; }
        public string Theme { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public bool Enabled { get; set; }
        public ForegroundService ForegroundServiceType { get; set; }
        public string Name { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Actions { get; }
        public string[] Categories { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class MetaDataAttribute : Attribute
    {
        public MetaDataAttribute(string name) { Name = name; }
        public string Name { get; }
        public string Resource { get; set; }
    }
}
