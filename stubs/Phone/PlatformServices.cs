// Stand-in for what Xamarin.Forms.Platform.Android gives the Forms core at Forms.Init, with no Android screen under
// it: Device.PlatformServices (main thread = the phone's UiLoop, timers, named sizes, text measuring, opening URIs),
// Device.Info (the screen), the animation ticker and the system resources that Application asks DependencyService for.
using System;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    public sealed class PhonePlatformServices : IPlatformServices
    {
        static readonly HttpClient http = new HttpClient();
        readonly UiLoop loop;

        public PhonePlatformServices(UiLoop loop) { this.loop = loop; }

        public bool IsInvokeRequired => !loop.IsUiThread;
        public string RuntimePlatform => Device.Android;
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => loop.Post(action);

        public Ticker CreateTicker() => new LoopTicker(loop);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            var bytes = MD5.HashData(Encoding.UTF8.GetBytes(input));
            var sb = new StringBuilder(bytes.Length * 2);
            foreach (var b in bytes) sb.Append(b.ToString("x2"));
            return sb.ToString();
        }

        /// <summary>Android's text sizes (sp) for the named sizes.</summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch {
            NamedSize.Micro => 10,
            NamedSize.Small => 14,
            NamedSize.Medium => 17,
            NamedSize.Large => 22,
            NamedSize.Body => 16,
            NamedSize.Caption => 12,
            NamedSize.Header => 96,
            NamedSize.Title => 24,
            NamedSize.Subtitle => 16,
            _ => typeof(Button).IsAssignableFrom(targetElementType) || typeof(Label).IsAssignableFrom(targetElementType) ? 14 : 18,
        };

        public Color GetNamedColor(string name) => Color.Default;

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => http.GetStreamAsync(uri, cancellationToken);

        public IIsolatedStorageFile GetUserStoreForApplication() => new AppStorage(Path.Combine(Android.AndroidHost.DataDirectory, "isolated"));

        /// <summary>As on Android: an ACTION_VIEW intent for the address.</summary>
        public void OpenUriAction(Uri uri) =>
            Android.App.Application.Context.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(uri.ToString())).AddFlags(ActivityFlags.NewTask));

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => loop.Post(() => {
                if (callback()) timer.Change(interval, Timeout.InfiniteTimeSpan);
                else timer.Dispose();
            }), null, interval, Timeout.InfiniteTimeSpan);
        }

        public void QuitApplication() => Android.AndroidHost.CurrentActivity?.Finish();

        /// <summary>What the native view would ask for: text measured at about half an em a character, wrapped to the
        /// width given; input fields, buttons and switches at Android's usual touch heights.</summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            double font = view is IFontElement f && f.FontSize > 0 ? f.FontSize : 14;
            Size Text(string text, double padW, double minH)
            {
                var lines = (text ?? "").Split('\n');
                double width = 0;
                int rows = 0;
                foreach (var line in lines) {
                    double w = line.Length * font * 0.55;
                    double max = double.IsInfinity(widthConstraint) ? w : Math.Max(widthConstraint - padW, font);
                    rows += Math.Max(1, (int)Math.Ceiling(w / max));
                    width = Math.Max(width, Math.Min(w, max));
                }
                return new Size(width + padW, Math.Max(minH, rows * font * 1.3));
            }
            Size size = view switch {
                Label l => Text(l.FormattedText?.ToString() ?? l.Text, 0, 0),
                Button b => Text(b.Text, 32, 48),
                Editor e => Text(string.IsNullOrEmpty(e.Text) ? e.Placeholder : e.Text, 16, 48),
                InputView i => new Size(Math.Max(Text(i.Text, 16, 0).Width, 80), 48),
                Picker p => new Size(Math.Max(Text(p.SelectedItem?.ToString() ?? p.Title, 16, 0).Width, 80), 48),
                DatePicker or TimePicker => new Size(120, 48),
                Switch => new Size(52, 32),
                CheckBox or RadioButton => new Size(32, 32),
                ActivityIndicator => new Size(40, 40),
                ProgressBar => new Size(double.IsInfinity(widthConstraint) ? 100 : widthConstraint, 4),
                Slider or Stepper => new Size(double.IsInfinity(widthConstraint) ? 120 : widthConstraint, 40),
                _ => new Size(double.IsInfinity(widthConstraint) ? 40 : Math.Min(widthConstraint, 40), double.IsInfinity(heightConstraint) ? 40 : Math.Min(heightConstraint, 40)),
            };
            return new SizeRequest(size, new Size(Math.Min(size.Width, 40), Math.Min(size.Height, 40)));
        }

        /// <summary>The animation ticker: a 16 ms clock whose ticks run on the UI thread.</summary>
        sealed class LoopTicker : Ticker
        {
            readonly UiLoop loop;
            Timer timer;
            public LoopTicker(UiLoop loop) { this.loop = loop; }
            protected override void EnableTimer() => timer = new Timer(_ => loop.Post(() => SendSignals()), null, 16, 16);
            protected override void DisableTimer() { timer?.Dispose(); timer = null; }
        }

        /// <summary>The app's private storage (Forms' isolated store), a folder of the phone's data.</summary>
        sealed class AppStorage : IIsolatedStorageFile
        {
            readonly string root;
            public AppStorage(string root) { this.root = root; Directory.CreateDirectory(root); }
            string Full(string path) => Path.Combine(root, path);
            public Task CreateDirectoryAsync(string path) { Directory.CreateDirectory(Full(path)); return Task.CompletedTask; }
            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));
            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));
            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => Task.FromResult<Stream>(File.Open(Full(path), mode, access));
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(File.Open(Full(path), mode, access, share));
        }
    }

    /// <summary>The phone's screen: 360 x 640 dp at 2 pixels a dp, held upright.</summary>
    public sealed class PhoneDeviceInfo : DeviceInfo
    {
        public const double Width = 360, Height = 640, Density = 2;
        public PhoneDeviceInfo() { CurrentOrientation = DeviceOrientation.Portrait; }
        public override Size PixelScreenSize => new Size(Width * Density, Height * Density);
        public override Size ScaledScreenSize => new Size(Width, Height);
        public override double ScalingFactor => Density;
    }

    /// <summary>The system styles Application takes from the platform (Device.Styles keys).</summary>
    public sealed class PhoneSystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            var resources = new ResourceDictionary();
            void Add(string key, NamedSize size) => resources[key] = new Style(typeof(Label)) {
                Setters = { new Setter { Property = Label.FontSizeProperty, Value = Device.GetNamedSize(size, typeof(Label)) } }
            };
            Add(Device.Styles.TitleStyleKey, NamedSize.Title);
            Add(Device.Styles.SubtitleStyleKey, NamedSize.Subtitle);
            Add(Device.Styles.BodyStyleKey, NamedSize.Body);
            Add(Device.Styles.CaptionStyleKey, NamedSize.Caption);
            Add(Device.Styles.ListItemTextStyleKey, NamedSize.Default);
            Add(Device.Styles.ListItemDetailTextStyleKey, NamedSize.Small);
            return resources;
        }
    }
}
