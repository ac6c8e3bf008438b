// Stand-in for what Android gives MAUI Essentials on a phone: stored preferences, the device and
// app descriptions, the network, the apps that open links, mail and phone numbers, and the app's
// folders. Installed into Essentials through its internal static setters (by reflection, here only).
using System.Globalization;
using System.Reflection;
using System.Text.Json;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;

namespace Android.StandIn
{
    /// <summary>What the app asked other apps (browser, launcher, mail, dialer, settings) to open, oldest first.</summary>
    public static class Outside
    {
        static readonly List<string> opened = new();

        public static IReadOnlyList<string> Opened { get { lock (opened) return opened.ToList(); } }

        internal static void Open(string what)
        {
            lock (opened) opened.Add(what);
        }

        public static void Clear()
        {
            lock (opened) opened.Clear();
        }
    }

    /// <summary>The phone's own data: a folder per phone (setting <c>RALTEREX_PHONE_DATA</c>, default ~/.ralterex-phone).</summary>
    public static class PhoneData
    {
        public const string Setting = "RALTEREX_PHONE_DATA";

        public static string Folder
        {
            get
            {
                var folder = Environment.GetEnvironmentVariable(Setting);
                if (string.IsNullOrWhiteSpace(folder))
                    folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".ralterex-phone");
                Directory.CreateDirectory(folder);
                return Path.GetFullPath(folder);
            }
        }
    }

    static class Essentials
    {
        /// <summary>Installs the phone's device services for the app in <paramref name="appAssembly"/>.</summary>
        public static void Install(Assembly appAssembly)
        {
            var data = PhoneData.Folder;
            Set(typeof(Preferences), "SetDefault", new FilePreferences(Path.Combine(data, "shared_prefs.json")));
            Set(typeof(DeviceInfo), "SetCurrent", new Phone());
            Set(typeof(AppInfo), "SetCurrent", new App(appAssembly));
            Set(typeof(Connectivity), "SetCurrent", new Network());
            Set(typeof(Launcher), "SetDefault", new Apps());
            Set(typeof(Browser), "SetDefault", new Apps());
            Set(typeof(Email), "SetDefault", new Apps());
            Set(typeof(PhoneDialer), "SetDefault", new Apps());
            Set(typeof(FileSystem), "SetCurrent", new Folders(data, appAssembly));
            DependencyService.Register<IFontNamedSizeService, FontSizes>();
        }

        static void Set(Type type, string setter, object service) =>
            (type.GetMethod(setter, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)
                ?? throw new MissingMethodException(type.FullName, setter)).Invoke(null, new[] { service });
    }

    /// <summary>Android's SharedPreferences: one file, groups by shared name, values kept as invariant text.</summary>
    sealed class FilePreferences : IPreferences
    {
        readonly string file;
        readonly Dictionary<string, Dictionary<string, string>> groups;

        public FilePreferences(string file)
        {
            this.file = file;
            groups = File.Exists(file)
                ? JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(file))
                : new();
        }

        Dictionary<string, string> Group(string sharedName)
        {
            sharedName ??= "";
            if (!groups.TryGetValue(sharedName, out var group))
                groups[sharedName] = group = new();
            return group;
        }

        void Save() => File.WriteAllText(file, JsonSerializer.Serialize(groups, new JsonSerializerOptions { WriteIndented = true }));

        public bool ContainsKey(string key, string sharedName = null)
        {
            lock (groups) return Group(sharedName).ContainsKey(key);
        }

        public void Remove(string key, string sharedName = null)
        {
            lock (groups) { Group(sharedName).Remove(key); Save(); }
        }

        public void Clear(string sharedName = null)
        {
            lock (groups) { Group(sharedName).Clear(); Save(); }
        }

        /// <summary>
        /// Accepts any type and stores its invariant text, where MAUI's Preferences throws
        /// NotSupportedException for a type it does not support.
        /// </summary>
        public void Set<T>(string key, T value, string sharedName = null)
        {
            lock (groups)
            {
                if (value == null)
                    Group(sharedName).Remove(key);   // as on Android: a null value removes the key
                else
                    Group(sharedName)[key] = value switch
                    {
                        DateTime d => d.ToBinary().ToString(CultureInfo.InvariantCulture),
                        DateTimeOffset d => d.ToString("O", CultureInfo.InvariantCulture),
                        IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
                        _ => value.ToString()
                    };
                Save();
            }
        }

        public T Get<T>(string key, T defaultValue, string sharedName = null)
        {
            string text;
            lock (groups)
                if (!Group(sharedName).TryGetValue(key, out text))
                    return defaultValue;
            var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            object value = type == typeof(DateTime) ? DateTime.FromBinary(long.Parse(text, CultureInfo.InvariantCulture))
                : type == typeof(DateTimeOffset) ? DateTimeOffset.Parse(text, CultureInfo.InvariantCulture)
                : Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            return (T)value;
        }
    }

    /// <summary>A physical Android 15 phone.</summary>
    sealed class Phone : IDeviceInfo
    {
        /// <summary>
        /// Fixed values, where MAUI on Android reports the running device's model, maker and name.
        /// </summary>
        public string Model => "Pixel 8";
        public string Manufacturer => "Google";
        public string Name => "Pixel 8";
        public string VersionString => "15";
        public Version Version => new(15, 0);
        public DevicePlatform Platform => DevicePlatform.Android;
        public DeviceIdiom Idiom => DeviceIdiom.Phone;
        public DeviceType DeviceType => DeviceType.Physical;
    }

    /// <summary>The installed app: its name and version come from its assembly (the csproj's Version).</summary>
    sealed class App : IAppInfo
    {
        readonly Assembly assembly;

        public App(Assembly assembly) => this.assembly = assembly;

        /// <summary>
        /// Built from the assembly name, where Android's AppInfo gives the package id from the
        /// app's manifest.
        /// </summary>
        public string PackageName => "com.companyname." + Name.ToLowerInvariant();
        public string Name => assembly.GetName().Name;
        public string VersionString =>
            assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion.Split('+')[0]
            ?? assembly.GetName().Version.ToString(3);
        public Version Version => Version.TryParse(VersionString, out var v) ? v : assembly.GetName().Version;
        /// <summary>
        /// Fixed, where Android gives the installed package's version code.
        /// </summary>
        public string BuildString => "1";
        public void ShowSettingsUI() => Outside.Open("settings: " + PackageName);
        /// <summary>
        /// Always light, where Android follows the device's theme setting; the layout direction
        /// below is likewise always left to right instead of following the device's language.
        /// </summary>
        public AppTheme RequestedTheme => AppTheme.Light;
        public AppPackagingModel PackagingModel => AppPackagingModel.Packaged;
        public LayoutDirection RequestedLayoutDirection => LayoutDirection.LeftToRight;
    }

    sealed class Network : IConnectivity
    {
        /// <summary>
        /// Always online over Wi-Fi, and ConnectivityChanged never fires, where Android reports the
        /// actual network and raises the event when it changes.
        /// </summary>
        public IEnumerable<ConnectionProfile> ConnectionProfiles => new[] { ConnectionProfile.WiFi };
        public NetworkAccess NetworkAccess => NetworkAccess.Internet;
        public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged { add { } remove { } }
    }

    /// <summary>The other apps on the phone: they only note what they were asked to open.</summary>
    sealed class Apps : ILauncher, IBrowser, IEmail, IPhoneDialer
    {
        /// <summary>
        /// Every URI counts as openable and nothing is launched, where Android answers false for a
        /// URI that no installed app handles.
        /// </summary>
        public Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(true);

        public Task<bool> OpenAsync(Uri uri) => Opened("launcher: " + uri);

        public Task<bool> OpenAsync(OpenFileRequest request) => Opened("launcher: file " + request.File?.FullPath);

        public Task<bool> TryOpenAsync(Uri uri) => Opened("launcher: " + uri);

        public Task<bool> OpenAsync(Uri uri, BrowserLaunchOptions options) => Opened("browser: " + uri);

        public bool IsComposeSupported => true;

        public Task ComposeAsync(EmailMessage message) => Opened(
            $"mail: to {string.Join(", ", message?.To ?? new())}; subject {message?.Subject}; body {message?.Body}");

        public bool IsSupported => true;

        public void Open(string number) => Opened("dialer: " + number);

        static Task<bool> Opened(string what)
        {
            Outside.Open(what);
            return Task.FromResult(true);
        }
    }

    /// <summary>The app's private folders in the phone's data folder; its packaged files next to its assembly.</summary>
    sealed class Folders : IFileSystem
    {
        readonly string package;

        public Folders(string data, Assembly app)
        {
            AppDataDirectory = Directory.CreateDirectory(Path.Combine(data, "files")).FullName;
            CacheDirectory = Directory.CreateDirectory(Path.Combine(data, "cache")).FullName;
            package = Path.GetDirectoryName(app.Location);
        }

        public string CacheDirectory { get; }
        public string AppDataDirectory { get; }

        public Task<Stream> OpenAppPackageFileAsync(string filename) =>
            Task.FromResult<Stream>(File.OpenRead(Path.Combine(package, filename)));

        public Task<bool> AppPackageFileExistsAsync(string filename) =>
            Task.FromResult(File.Exists(Path.Combine(package, filename)));
    }

    /// <summary>Android's named font sizes (sp).</summary>
    sealed class FontSizes : IFontNamedSizeService
    {
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10,
            NamedSize.Small => 14,
            NamedSize.Medium => 17,
            NamedSize.Large => 22,
            NamedSize.Body => 16,
            NamedSize.Caption => 12,
            NamedSize.Header => 96,
            NamedSize.Title => 24,
            NamedSize.Subtitle => 16,
            _ => 14
        };
    }
}
