// Stand-in for the Android system around the app (Mono.Android's host side): the process state that the
// system keeps — application context, registered and declared broadcast receivers, running services, started
// activities, runtime permissions, toasts — and the plain hooks the phone stand-in sets:
//   AndroidHost.Post                 runs an action on the main thread (default: at once, on the caller's thread)
//   AndroidHost.ActivityStarted      every Intent given to StartActivity (documents to open, settings screens...)
//   AndroidHost.AnswerPermission     the user's answer to a runtime permission dialog (default: allow)
//   AndroidHost.ToastShown           every toast / snackbar text
//   AndroidHost.DataDirectory        where the app's files live (and its permissions, kept as Android keeps an
//                                    installed app's: read back when it is set)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;

namespace Android
{
    public static class AndroidHost
    {
        static readonly object gate = new object();
        static readonly List<(Context Owner, BroadcastReceiver Receiver, IntentFilter Filter)> receivers = new List<(Context, BroadcastReceiver, IntentFilter)>();
        static readonly Dictionary<Type, App.Service> services = new Dictionary<Type, App.Service>();
        static readonly HashSet<string> granted = new HashSet<string>();
        static readonly HashSet<string> refused = new HashSet<string>();
        static readonly HashSet<string> neverAsk = new HashSet<string>();
        static string dataDirectory;
        static int startId;

        static AndroidHost() => DataDirectory = Path.Combine(Path.GetTempPath(), "valvolor-phone");

        public static string PackageName { get; set; } = "com.valvolor.droid";
        public static string DataDirectory
        {
            get => dataDirectory;
            set { dataDirectory = value; LoadPermissions(); }
        }
        public static Action<Action> Post { get; set; } = a => a();
        public static event Action<Intent> ActivityStarted;
        public static Func<string, bool> AnswerPermission { get; set; } = permission => true;
        public static event Action<string> ToastShown;
        public static bool CanDrawOverlays { get; set; } = true;
        public static bool IgnoringBatteryOptimizations { get; set; } = true;
        public static bool PowerSaveMode { get; set; }

        /// <summary>The activity in front (set when one is launched).</summary>
        public static Activity CurrentActivity { get; internal set; }

        public static bool IsGranted(string permission)
        {
            lock (gate) return granted.Contains(permission);
        }

        /// <summary>Shows the permission dialog for each permission not yet granted and records the answers (kept in the
        /// data folder); one refused twice is not asked again (Android 11's "don't ask again").</summary>
        internal static bool[] RequestPermissions(string[] permissions)
        {
            var answers = new bool[permissions.Length];
            for (int n = 0; n < permissions.Length; n++) {
                bool never;
                lock (gate) never = neverAsk.Contains(permissions[n]);
                bool ok = IsGranted(permissions[n]) || !never && AnswerPermission(permissions[n]);
                lock (gate) {
                    if (ok) { granted.Add(permissions[n]); refused.Remove(permissions[n]); }
                    else if (!refused.Add(permissions[n])) neverAsk.Add(permissions[n]);
                }
                answers[n] = ok;
            }
            SavePermissions();
            return answers;
        }

        /// <summary>The user allows a permission on the app's settings screen.</summary>
        public static void Grant(string permission)
        {
            lock (gate) { granted.Add(permission); refused.Remove(permission); neverAsk.Remove(permission); }
            SavePermissions();
        }

        internal static bool WasRefused(string permission)
        {
            lock (gate) return refused.Contains(permission) && !neverAsk.Contains(permission);
        }

        static string PermissionsFile => Path.Combine(DataDirectory, "permissions.txt");

        /// <summary>permissions.txt: one line each, "PERMISSION granted|refused|never".</summary>
        static void LoadPermissions()
        {
            lock (gate) {
                granted.Clear(); refused.Clear(); neverAsk.Clear();
                if (!File.Exists(PermissionsFile)) return;
                foreach (var line in File.ReadAllLines(PermissionsFile).Select(l => l.Split(' '))) {
                    if (line[1] == "granted") granted.Add(line[0]);
                    else refused.Add(line[0]);
                    if (line[1] == "never") neverAsk.Add(line[0]);
                }
            }
        }

        static void SavePermissions()
        {
            lock (gate) {
                Directory.CreateDirectory(DataDirectory);
                File.WriteAllLines(PermissionsFile, granted.Select(p => p + " granted")
                    .Concat(refused.Select(p => p + (neverAsk.Contains(p) ? " never" : " refused"))));
            }
        }

        internal static void Toast(string text) => ToastShown?.Invoke(text);

        internal static void RegisterReceiver(Context owner, BroadcastReceiver receiver, IntentFilter filter)
        {
            lock (gate) receivers.Add((owner, receiver, filter));
        }

        internal static void UnregisterReceiver(BroadcastReceiver receiver)
        {
            lock (gate)
                if (receivers.RemoveAll(r => r.Receiver == receiver) == 0)
                    throw new Java.Lang.Exception("Receiver not registered: " + receiver);
        }

        /// <summary>Delivers a broadcast: to the receiver class it names, or to the registered and declared receivers whose filter takes its action.</summary>
        public static void SendBroadcast(Intent intent)
        {
            var targets = new List<(Context, BroadcastReceiver)>();
            if (intent.ComponentType != null)
                targets.Add((Application.Context, (BroadcastReceiver)Activator.CreateInstance(intent.ComponentType, true)));
            else {
                lock (gate) targets.AddRange(receivers.Where(r => r.Filter.HasAction(intent.Action)).Select(r => (r.Owner, r.Receiver)));
                foreach (var type in DeclaredReceivers(intent.Action))
                    targets.Add((Application.Context, (BroadcastReceiver)Activator.CreateInstance(type, true)));
            }
            foreach (var (context, receiver) in targets)
                Post(() => receiver.OnReceive(context, intent));
        }

        /// <summary>Receivers the app declares with [BroadcastReceiver] and an [IntentFilter] that names the action.</summary>
        static IEnumerable<Type> DeclaredReceivers(string action)
        {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies()) {
                if (asm.IsDynamic || asm == typeof(AndroidHost).Assembly) continue;
                Type[] types;
                try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (var t in types)
                    if (typeof(BroadcastReceiver).IsAssignableFrom(t) && t.GetCustomAttribute<BroadcastReceiverAttribute>() is BroadcastReceiverAttribute a
                        && a.Enabled && t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(action)))
                        yield return t;
            }
        }

        /// <summary>Starts (creating it first if it is not running) the service an intent names.</summary>
        internal static ComponentName StartService(Intent intent)
        {
            var type = intent.ComponentType ?? throw new ArgumentException("Service Intent must be explicit: " + intent);
            App.Service service;
            bool created = false;
            int id;
            lock (gate) {
                if (!services.TryGetValue(type, out service)) {
                    service = (App.Service)Activator.CreateInstance(type, true);
                    services[type] = service;
                    created = true;
                }
                id = ++startId;
            }
            Post(() => {
                if (created) service.OnCreate();
                service.OnStartCommand(intent, 0, id);
            });
            return new ComponentName(PackageName, type.FullName);
        }

        internal static bool StopService(Type type)
        {
            App.Service service;
            lock (gate) {
                if (type == null || !services.TryGetValue(type, out service)) return false;
                services.Remove(type);
            }
            Post(service.OnDestroy);
            return true;
        }

        /// <summary>The phone switches off: every running service is destroyed, so a next start creates them afresh.</summary>
        public static void StopServices()
        {
            List<Type> running;
            lock (gate) running = services.Keys.ToList();
            foreach (var type in running) StopService(type);
        }

        /// <summary>StartActivity: an explicit intent for an activity class launches it (or brings a single-instance one back
        /// with OnNewIntent); every intent is told to ActivityStarted.</summary>
        internal static void StartActivity(Intent intent)
        {
            ActivityStarted?.Invoke(intent);
            if (intent.ComponentType != null && typeof(Activity).IsAssignableFrom(intent.ComponentType))
                Post(() => Launch(intent.ComponentType, intent));
        }

        /// <summary>Launches an activity: a new one runs OnCreate/OnStart/OnResume; the one in front of the same class gets OnNewIntent.</summary>
        public static Activity Launch(Type activityType, Intent intent, OS.Bundle savedInstanceState = null)
        {
            var current = CurrentActivity;
            if (current != null && current.GetType() == activityType && !current.IsFinishing) {
                current.PerformNewIntent(intent);
                return current;
            }
            var activity = (Activity)Activator.CreateInstance(activityType, true);
            activity.Intent = intent;
            CurrentActivity = activity;
            activity.PerformCreate(savedInstanceState);
            activity.PerformStart();
            activity.PerformResume();
            return activity;
        }
    }
}
