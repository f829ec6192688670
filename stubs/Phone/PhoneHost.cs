// Stand-in for the Android phone around the app: the system's part of starting and running an activity
// (AndroidHost.Launch on the main thread, back, quit), Xamarin.Forms.Platform.Android's part of showing its pages
// (Forms.Init's platform services and registrations, the page shown in the window, each element's renderer, the page
// and popup layout, alerts and action sheets) and the user in front of it: commands read one a line, each followed by
// the screen as text. Device commands go to the device stand-ins: the USB card reader (VirtualUsbBus), the GPS
// (LocationManager.Shared), the network switch (Essentials' Connectivity), the camera/gallery (the picture handlers of
// Plugin.Media and Essentials' MediaPicker) and the notification shade (NotificationManager.Shared). The system's app
// details settings screen, when the app opens it, lists the permissions of the app's manifest not granted yet.
using System;
using System.Collections.Generic;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Android;
using Android.App;
using Android.Content;
using Android.Devices;
using Android.Locations;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using Application = Xamarin.Forms.Application;

namespace Phone
{
    public sealed class PhoneHost : IDisposable
    {
        /// <summary>Commands of devices that plug in later (e.g. "bt" for the vehicle unit): arguments -> reply (null: done).</summary>
        public static Dictionary<string, Func<string[], string>> DeviceCommands { get; } = new Dictionary<string, Func<string[], string>>();

        readonly TextWriter output;
        readonly UiLoop loop = new UiLoop();
        readonly List<string> events = new List<string>();
        readonly List<Dialog> dialogs = new List<Dialog>();
        readonly ConditionalWeakTable<Element, object> rendered = new ConditionalWeakTable<Element, object>();
        readonly ConditionalWeakTable<ItemsView, Dictionary<object, View>> itemViews = new ConditionalWeakTable<ItemsView, Dictionary<object, View>>();
        readonly HashSet<Page> laidOut = new HashSet<Page>();
        Application app;
        Page shownPage;
        Screen screen;
        string nextPhoto;
        readonly List<(double Latitude, double Longitude, Address Where)> places = new List<(double, double, Address)>();
        bool formsReady;
        /// <summary>The app details settings screen is in front: the permissions it offers (null: not shown).</summary>
        string[] settingsRows;
        static readonly Lazy<string[]> manifestPermissions = new Lazy<string[]>(() =>
            System.Xml.Linq.XDocument.Load(Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml")).Descendants("uses-permission")
                .Select(e => (string)e.Attribute(System.Xml.Linq.XName.Get("name", "http://schemas.android.com/apk/res/android"))).ToArray());

        /// <summary>The app has stopped (an exception nothing handled).</summary>
        public Exception Crash { get; private set; }

        /// <summary>How long a command's effects may take to settle before the screen is shown.</summary>
        static readonly TimeSpan SettleLimit = TimeSpan.FromSeconds(5);

        /// <summary>The activity in front (null: the home screen is shown).</summary>
        public Activity Activity => AndroidHost.CurrentActivity;
        Type launcherActivity;

        public PhoneHost(TextWriter output)
        {
            this.output = output;
            AndroidHost.Post = loop.Post;
            loop.Crashed += e => {
                Crash = e;
                lock (events) events.Add("!! the app stopped: " + e);
            };
            AndroidHost.ToastShown += OnToast;
            AndroidHost.ActivityStarted += OnActivityStarted;
            Forms.Initializing = (context, bundle) => InitForms();
            FormsAppCompatActivity.ApplicationLoaded += OnApplicationLoaded;
            Plugin.Media.MediaImplementation.PickPhotoHandler = options => TakePhoto();
            Xamarin.Essentials.MediaPicker.PickPhotoHandler = TakePhoto;
            Xamarin.Essentials.MediaPicker.CapturePhotoHandler = TakePhoto;
            Xamarin.Essentials.Launcher.OpenHandler = uri => { lock (events) events.Add("opened: " + uri); };
            Xamarin.Essentials.DeviceDisplay.MainDisplayInfo = new Xamarin.Essentials.DisplayInfo(PhoneDeviceInfo.Width * PhoneDeviceInfo.Density,
                PhoneDeviceInfo.Height * PhoneDeviceInfo.Density, PhoneDeviceInfo.Density, Xamarin.Essentials.DisplayOrientation.Portrait, Xamarin.Essentials.DisplayRotation.Rotation0);
        }

        /// <summary>The camera or the gallery gives the picture set with "photo PATH" (once); without one the user cancels.</summary>
        Task<string> TakePhoto()
        {
            var path = Interlocked.Exchange(ref nextPhoto, null);
            if (path == null) lock (events) events.Add("camera: no picture given (photo PATH gives the next one); cancelled");
            return Task.FromResult(path);
        }

        void OnToast(string text)
        {
            lock (events) events.Add("toast: " + text);
        }

        /// <summary>What the app opens outside itself (a document viewer, the settings...). Its app details settings screen
        /// comes in front: the app's activity pauses and stops.</summary>
        void OnActivityStarted(Intent intent)
        {
            if (intent.Action == Android.Provider.Settings.ActionApplicationDetailsSettings && Activity != null) {
                settingsRows = new string[0];
                loop.Post(() => { Activity.PerformPause(); Activity.PerformStop(); });
            }
            else if (intent.ComponentType == null) lock (events) events.Add($"opened: {intent.Action} {intent.Data} {intent.Type}".TrimEnd());
        }

        /// <summary>Sets the phone's home: the folder of the app's files. Its database lives in SpecialFolder.Personal, which .NET
        /// finds here as HOME/Documents (and, when that folder is missing, as "": the current folder), so it is made too.</summary>
        public static void SetHome(string home)
        {
            home = Path.GetFullPath(home);
            Directory.CreateDirectory(Path.Combine(home, "Documents"));
            Environment.SetEnvironmentVariable("HOME", home);
            AndroidHost.DataDirectory = home;
        }

        /// <summary>The launcher starts the activity (main thread: OnCreate, OnStart, OnResume); the first screen follows.</summary>
        public Activity Start(Type activityType)
        {
            launcherActivity = activityType;
            Preload(activityType.Assembly, new HashSet<string>());
            Open();
            ShowScreen(10);
            return Activity;
        }

        /// <summary>As Xamarin.Android does at start, every assembly of the app is loaded (Forms finds registrations in them).</summary>
        static void Preload(System.Reflection.Assembly assembly, HashSet<string> seen)
        {
            if (!seen.Add(assembly.FullName)) return;
            foreach (var name in assembly.GetReferencedAssemblies()) {
                if (name.Name.StartsWith("System", StringComparison.Ordinal) || name.Name.StartsWith("Microsoft", StringComparison.Ordinal) || name.Name == "netstandard") continue;
                try { Preload(System.Reflection.Assembly.Load(name), seen); }
                catch (IOException) { }
            }
        }

        void Open()
        {
            var intent = new Intent(Android.App.Application.Context, launcherActivity).SetAction("android.intent.action.MAIN");
            loop.Invoke(() => AndroidHost.Launch(launcherActivity, intent));
        }

        /// <summary>Forms.Init's platform part: main thread, timers, screen, system styles, the registered renderers and services.</summary>
        void InitForms()
        {
            Device.PlatformServices = new PhonePlatformServices(loop);
            Device.Info = new PhoneDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            Device.SetFlowDirection(FlowDirection.LeftToRight);
            if (formsReady) return;
            formsReady = true;
            DependencyService.Register<ISystemResourcesProvider, PhoneSystemResources>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, a) =>
                AddDialog(new Dialog($"alert: {a.Title} | {a.Message}", new[] { a.Accept, a.Cancel }.Where(x => x != null).ToArray(), a.Cancel,
                    answer => a.SetResult(answer != null && answer == a.Accept))));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, a) =>
                AddDialog(new Dialog("choose: " + a.Title, a.Buttons.Concat(new[] { a.Destruction, a.Cancel }).Where(x => x != null).ToArray(), a.Cancel,
                    answer => a.SetResult(answer))));
        }

        void AddDialog(Dialog dialog)
        {
            lock (dialogs) dialogs.Add(dialog);
        }

        void OnApplicationLoaded(FormsAppCompatActivity activity)
        {
            if (app == activity.FormsApplication) return;
            if (app != null) app.PropertyChanged -= OnApplicationChanged;
            app = activity.FormsApplication;
            app.PropertyChanged += OnApplicationChanged;
            ShowPage(app.MainPage);
        }

        void OnApplicationChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Application.MainPage)) ShowPage(app.MainPage);
        }

        /// <summary>The window shows a new page: the old one disappears and its platform goes off, the new one gets its renderers,
        /// appears and is laid out.</summary>
        void ShowPage(Page page)
        {
            if (page == shownPage) return;
            var old = shownPage;
            shownPage = page;
            if (old != null) {
                old.DescendantAdded -= OnDescendantAdded;
                old.DescendantRemoved -= OnDescendantRemoved;
                old.SendDisappearing();
                Unrender(old);
            }
            if (page == null) return;
            page.DescendantAdded += OnDescendantAdded;
            page.DescendantRemoved += OnDescendantRemoved;
            Render(page);
            page.SendAppearing();
            LayOut(page);
        }

        void OnDescendantAdded(object sender, ElementEventArgs e) => Render(e.Element);

        void OnDescendantRemoved(object sender, ElementEventArgs e) => Unrender(e.Element);

        /// <summary>What a renderer does for each element: the platform is on, and an app renderer exported for it is made and given it.</summary>
        void Render(Element element)
        {
            if (element is VisualElement v && !v.IsPlatformEnabled) v.IsPlatformEnabled = true;
            if (!rendered.TryGetValue(element, out _)) {
                object renderer = null;
                var type = Registrar.Registered.GetHandlerTypeForObject(element);
                if (type != null && typeof(Android.Views.View).IsAssignableFrom(type)) {
                    try {
                        renderer = Activator.CreateInstance(type, (Context)Activity ?? Android.App.Application.Context);
                        type.GetMethod("SetElement").Invoke(renderer, new object[] { element });
                    }
                    catch (Exception e) {
                        lock (events) events.Add($"!! {type.Name} failed on {element.GetType().Name}: {(e.InnerException ?? e).Message}");
                    }
                }
                rendered.Add(element, renderer ?? new DefaultRenderer((Context)Activity ?? Android.App.Application.Context, element));
            }
            foreach (var child in ((IElementController)element).LogicalChildren.ToList()) Render(child);
        }

        /// <summary>What the disposal of a renderer does when its element leaves the screen: the platform is off for it and
        /// for all under it, so Forms lays none of them out any more (shown again, Render turns it on).</summary>
        void Unrender(Element element)
        {
            if (element is VisualElement v) v.IsPlatformEnabled = false;
            foreach (var child in ((IElementController)element).LogicalChildren.ToList()) Unrender(child);
        }

        void LayOut(Page page)
        {
            if (laidOut.Add(page) || page.Width <= 0)
                page.Layout(new Rectangle(0, 0, PhoneDeviceInfo.Width, PhoneDeviceInfo.Height));
        }

        /// <summary>The screen now (on the main thread): the page, the popup on top, open dialogs, notifications and news.</summary>
        string ReadScreen()
        {
            return loop.Invoke(() => {
                Page popup = null;
                var stack = PopupNavigation.Instance.PopupStack;
                foreach (var p in stack) {
                    Render(p);
                    LayOut(p);
                }
                foreach (var gone in laidOut.Where(p => p != shownPage && !stack.Contains(p)).ToList()) {
                    laidOut.Remove(gone);
                    Unrender(gone);
                }
                popup = stack.LastOrDefault();
                if (shownPage != null) Render(shownPage);
                screen = Activity == null ? Screen.Read(null, null, itemViews, "home screen (the app is not in front; open starts it)")
                    : Screen.Read(shownPage, popup, itemViews, "(the app shows no page yet)");
                var text = screen.Text;
                if (settingsRows != null) {
                    settingsRows = manifestPermissions.Value
                        .Where(p => Android.App.Application.Context.CheckCallingOrSelfPermission(p) != Android.Content.PM.Permission.Granted).ToArray();
                    text = $"== app details settings: {AndroidHost.PackageName} (tap N allows; back returns to the app) ==\n"
                        + string.Join("", settingsRows.Select((p, i) => $"[{i + 1}] tap: allow {p}\n"));
                }
                lock (dialogs) {
                    dialogs.RemoveAll(d => d.Answered);
                    foreach (var d in dialogs) text += d.Text + "\n  answers: " + string.Join(" | ", d.Answers) + "\n";
                }
                var shade = NotificationManager.Shared.Active;
                if (shade.Count > 0)
                    text += "notifications:\n" + string.Join("", shade.Select((n, i) => $"  ({i + 1}) {n.Notification.Title}: {n.Notification.Text}\n"));
                return text;
            });
        }

        /// <summary>Waits until the main thread is idle and the screen holds still for a while (at most SettleLimit).</summary>
        string Settle(int stillPolls)
        {
            var clock = Stopwatch.StartNew();
            string last = null;
            int still = 0;
            while (true) {
                Thread.Sleep(100);
                if (Crash != null) return last ?? "";
                if (!loop.Idle && clock.Elapsed < SettleLimit) { still = 0; continue; }
                var now = ReadScreen();
                if (now == last) still++;
                else { last = now; still = 0; }
                if (still >= stillPolls || clock.Elapsed >= SettleLimit) return last;
            }
        }

        /// <summary>Prints what happened since the last screen (toasts, opened documents...) and the screen.</summary>
        public string ShowScreen(int stillPolls = 3)
        {
            string text;
            try { text = Settle(stillPolls); }
            catch (TimeoutException e) { text = "!! " + e.Message + "\n"; }
            List<string> news;
            lock (events) { news = events.ToList(); events.Clear(); }
            foreach (var line in news) output.WriteLine(line);
            output.Write(text);
            output.WriteLine();
            output.Flush();
            return text;
        }

        /// <summary>Runs one command line and shows the screen after it; false when the phone is done (quit, or the app stopped).</summary>
        public bool Execute(string line)
        {
            var words = (line ?? "quit").Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string reply;
            try {
                if (words.Length > 0 && words[0] == "quit") {
                    Quit();
                    return false;
                }
                reply = Run(words, (line ?? "").Trim());
            }
            catch (Exception e) {
                reply = "error: " + e.Message;
            }
            if (reply != null) output.WriteLine("> " + reply);
            ShowScreen();
            return Crash == null;
        }

        string Run(string[] w, string line)
        {
            if (w.Length == 0) return null;
            string Rest(int from) => string.Join(' ', line.Split(' ', from + 1, StringSplitOptions.RemoveEmptyEntries).Skip(from));
            switch (w[0]) {
                case "tap" when settingsRows != null && w.Length == 2:
                    if (!int.TryParse(w[1], out int row) || row < 1 || row > settingsRows.Length) return $"no element {w[1]} on the screen";
                    AndroidHost.Grant(settingsRows[row - 1]);
                    return null;
                case "back" when settingsRows != null:
                    settingsRows = null;
                    loop.Invoke(() => Activity?.PerformRestart());
                    return null;
                case "tap" or "type" or "pick" when OpenDialog() is Dialog open: return "answer the question first: " + string.Join(" | ", open.Answers);
                case "back" when OpenDialog() is Dialog open:
                    loop.Invoke(() => open.Answer(open.Cancel));
                    return null;
                case "tap" when w.Length == 2: return OnScreen(w[1], Screen.Tap);
                case "type" when w.Length >= 2: return OnScreen(w[1], item => Screen.Type(item, w.Length > 2 ? Rest(2) : ""));
                case "pick" when w.Length == 3: return OnScreen(w[1], item => Screen.Pick(item, int.Parse(w[2])));
                case "drag" when w.Length == 6: return OnScreen(w[1], item => Drag(item.Element, w.Skip(2).Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray()));
                case "answer" when w.Length >= 2: return Answer(Rest(1));
                case "back": loop.Invoke(() => Activity?.OnBackPressed()); return null;
                case "open": Open(); return null;
                case "wait" when w.Length == 2: Thread.Sleep(TimeSpan.FromSeconds(double.Parse(w[1], CultureInfo.InvariantCulture))); return null;
                case "card" when w.Length >= 3 && w[1] == "insert": VirtualUsbBus.InsertCard(Rest(2)); return null;
                case "card" when w.Length == 2 && w[1] == "remove": VirtualUsbBus.RemoveCard(); return null;
                case "gps" when w.Length == 4 || w.Length >= 6:
                    var fix = new Location(LocationManager.GpsProvider) {
                        Latitude = double.Parse(w[1], CultureInfo.InvariantCulture), Longitude = double.Parse(w[2], CultureInfo.InvariantCulture),
                        Speed = (float)(double.Parse(w[3], CultureInfo.InvariantCulture) / 3.6), Accuracy = 5,
                    };
                    if (w.Length >= 6) Place(fix.Latitude, fix.Longitude, w[4], Rest(5));
                    LocationManager.Shared.Report(fix);
                    return null;
                case "notify" when w.Length == 3 && w[1] == "tap":
                    var shade = NotificationManager.Shared.Active;
                    int n = int.Parse(w[2]);
                    if (n < 1 || n > shade.Count) return $"no notification {n}";
                    NotificationManager.Shared.Tap(shade[n - 1].Id);
                    return null;
                case "net" when w.Length == 2 && (w[1] == "on" || w[1] == "off"):
                    loop.Invoke(() => Xamarin.Essentials.Connectivity.NetworkAccess = w[1] == "on" ? Xamarin.Essentials.NetworkAccess.Internet : Xamarin.Essentials.NetworkAccess.None);
                    return null;
                case "photo" when w.Length >= 2:
                    var path = Path.GetFullPath(Rest(1));
                    if (!File.Exists(path)) return "no such file: " + path;
                    nextPhoto = path;
                    return "the next picture taken or picked is " + path;
                case "boot" when w.Length == 1:
                    SwitchOff();
                    AndroidHost.SendBroadcast(new Intent(Intent.ActionBootCompleted));
                    return null;
                case "help": return Help;
            }
            if (DeviceCommands.TryGetValue(w[0], out var device)) return device(w.Skip(1).ToArray());
            return "unknown command; " + Help;
        }

        const string Help = "commands: tap N | type N TEXT | pick N I | drag N X1 Y1 X2 Y2 | answer TEXT | back | open | wait SECONDS | quit | card insert PATH | card remove | " +
                            "gps LAT LON KMH [CC COUNTRY] | net on|off | notify tap N | photo PATH | boot" + " (and: bt ... once the vehicle unit is plugged in;" +
                            " on the app details settings screen: tap N allows a permission, back returns to the app)";

        /// <summary>"gps LAT LON KMH CC COUNTRY": the geocoder answers that country here and at the places nearest to here.</summary>
        void Place(double latitude, double longitude, string code, string country)
        {
            lock (places) places.Add((latitude, longitude, new Address { CountryCode = code, CountryName = country }));
            Geocoder.Resolver = (lat, lon, max) => {
                lock (places) return new List<Address> { places.OrderBy(p => Math.Pow(p.Latitude - lat, 2) + Math.Pow(p.Longitude - lon, 2)).First().Where };
            };
        }

        string OnScreen(string number, Func<ScreenItem, string> act)
        {
            if (!int.TryParse(number, out int n) || screen == null || n < 1 || n > screen.Items.Count) return $"no element {number} on the screen";
            var item = screen.Items[n - 1];
            return loop.Invoke(() => act(item));
        }

        /// <summary>"drag N X1 Y1 X2 Y2": a finger pressed on the element's native view at the first point (dp from its top
        /// left), moved to the second in steps and lifted there; the view gets them as motion events, in its pixels. On a
        /// slider, as on Android's SeekBar (0-1000 as Forms sets it), the value follows the finger along the slider's width.</summary>
        string Drag(Element element, float[] at)
        {
            const int moves = 5;
            if (element is Slider slider) {
                for (int i = 0; i <= moves; i++)
                    slider.Value = slider.Minimum + (slider.Maximum - slider.Minimum) * Math.Round(1000 * Math.Clamp((at[0] + (at[2] - at[0]) * i / moves) / slider.Width, 0, 1)) / 1000;
                return null;
            }
            if (!rendered.TryGetValue(element, out var native) || !(native is Android.Views.View view)) return "nothing there takes a touch";
            float density = view.Resources.DisplayMetrics.Density;
            long down = Environment.TickCount64;
            for (int i = 0; i <= moves + 1; i++) {
                float t = Math.Min(1f, (float)i / moves);
                var action = i == 0 ? Android.Views.MotionEventActions.Down : i <= moves ? Android.Views.MotionEventActions.Move : Android.Views.MotionEventActions.Up;
                var touch = Android.Views.MotionEvent.Obtain(down, down + 16 * i, action, density * (at[0] + t * (at[2] - at[0])), density * (at[1] + t * (at[3] - at[1])), 0);
                if (!view.DispatchTouchEvent(touch)) return "nothing there takes a touch";
            }
            return null;
        }

        Dialog OpenDialog()
        {
            lock (dialogs) return dialogs.LastOrDefault(d => !d.Answered);
        }

        string Answer(string text)
        {
            var dialog = OpenDialog();
            if (dialog == null) return "no question is open";
            var answer = dialog.Answers.FirstOrDefault(a => string.Equals(a, text, StringComparison.OrdinalIgnoreCase));
            if (answer == null) return "answers: " + string.Join(" | ", dialog.Answers);
            loop.Invoke(() => dialog.Answer(answer));
            return null;
        }

        /// <summary>The user closes the app: the activity finishes (OnPause, OnStop, OnDestroy on the main thread).</summary>
        public void Quit()
        {
            var activity = Activity;
            if (activity == null || activity.IsFinishing) return;
            loop.Invoke(activity.Finish);
            loop.Invoke(() => { });
            output.WriteLine("== the app is closed ==");
            output.Flush();
        }

        /// <summary>The phone is switched off: the activity in front finishes, its popups go with its window, its services
        /// stop and the notification shade empties, so a next start (a next phone, or "boot") starts the app afresh.</summary>
        void SwitchOff()
        {
            try {
                Quit();
                loop.Invoke(() => {
                    while (PopupNavigation.Instance.PopupStack.Count > 0) PopupNavigation.Instance.PopAsync(false);
                });
                AndroidHost.StopServices();
                loop.Invoke(() => { });
            }
            catch (TimeoutException) { }
            foreach (var shown in NotificationManager.Shared.Active) NotificationManager.Shared.Cancel(shown.Id);
        }

        public void Dispose()
        {
            SwitchOff();
            AndroidHost.Post = a => a();
            AndroidHost.ToastShown -= OnToast;
            AndroidHost.ActivityStarted -= OnActivityStarted;
            Forms.Initializing = null;
            FormsAppCompatActivity.ApplicationLoaded -= OnApplicationLoaded;
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
            loop.Dispose();
        }

        /// <summary>Forms' renderer of an element the app exports none for: a native view group that its platform effects attach to.</summary>
        sealed class DefaultRenderer : Android.Views.ViewGroup, IEffectControlProvider
        {
            public DefaultRenderer(Context context, Element element) : base(context) { element.EffectControlProvider = this; }
            public void RegisterEffect(Effect effect) => (effect as PlatformEffect)?.SetContainer(this);
        }

        sealed class Dialog
        {
            readonly Action<string> answer;
            public Dialog(string text, string[] answers, string cancel, Action<string> answer) { Text = text; Answers = answers; Cancel = cancel; this.answer = answer; }
            public string Text { get; }
            /// <summary>What back gives (the cancel answer; none: dismissed).</summary>
            public string Cancel { get; }
            public string[] Answers { get; }
            public bool Answered { get; private set; }
            public void Answer(string text) { Answered = true; answer(text); }
        }
    }
}
