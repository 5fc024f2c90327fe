using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace PhoneHost;

/// <summary>
/// The phone's side of MAUI Essentials. On plain net10.0 every Essentials API throws until its
/// default is set, and the setters are internal, so the phone sets them here by reflection, as the
/// platform start-up would. Preferences and secure storage are kept in JSON files in the phone's
/// folder, so a restart with the same folder keeps what the app stored.
/// </summary>
public static class PhoneEssentials
{
    /// <summary>
    /// Call this before the app touches any Essentials API; the folder is created if missing, and
    /// the same folder on a later run brings back stored preferences and secure values.
    /// </summary>
    public static void SetDefaults(string folder, Assembly appAssembly, Action<string> notify)
    {
        Directory.CreateDirectory(folder);
        var appInfo = new PhoneAppInfo(appAssembly);
        // Preferences must be set before the last call, which reads Preferences.Default and only
        // gets this file-backed instance after this line.
        Set(typeof(Preferences), new FilePreferences(Path.Combine(folder, "preferences.json")));
        Set(typeof(SecureStorage), new FileSecureStorage(Path.Combine(folder, "secure-storage.json")));
        Set(typeof(AppInfo), appInfo);
        Set(typeof(DeviceInfo), new PhoneDeviceInfo());
        Set(typeof(DeviceDisplay), new PhoneDeviceDisplay());
        Set(typeof(FileSystem), new PhoneFileSystem(folder));
        Set(typeof(Browser), new PrintingBrowser(notify));
        Set(typeof(Launcher), new PrintingLauncher(notify));
        Set(typeof(PhoneDialer), new PrintingPhoneDialer(notify));
        // Version tracking keeps its history in the preferences set above (MAUI's own
        // implementation, taken over the phone's preferences and app info).
        Set(typeof(VersionTracking), CreateVersionTracking(Preferences.Default, appInfo));
    }

    static void Set(Type essentials, object implementation)
    {
        // Tries SetDefault, then SetCurrent, whether public or not; a facade with neither stops
        // start-up with an exception naming it.
        var setter = essentials.GetMethod("SetDefault", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)
            ?? essentials.GetMethod("SetCurrent", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)
            ?? throw new InvalidOperationException($"{essentials.Name} has no SetDefault/SetCurrent");
        // The setter is static, so the target is null and the implementation is its only argument.
        setter.Invoke(null, new[] { implementation });
    }

    static IVersionTracking CreateVersionTracking(IPreferences preferences, IAppInfo appInfo)
    {
        // With throwOnError set, a missing type throws here instead of returning null.
        var type = typeof(VersionTracking).Assembly.GetType("Microsoft.Maui.ApplicationModel.VersionTrackingImplementation", throwOnError: true)!;
        // The constructor is looked up among non-public ones too and receives the preferences and
        // app info in that order.
        return (IVersionTracking)Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public,
            null, new object[] { preferences, appInfo }, null)!;
    }

    /// <summary>A JSON file of named sections holding string keys and JSON values; written on every change.</summary>
    sealed class JsonFile
    {
        readonly string _path;
        readonly JsonObject _root;

        public JsonFile(string path)
        {
            _path = path;
            // A missing file starts as an empty object and is only written on the first Save; an
            // existing file must hold a JSON object.
            _root = File.Exists(path) ? JsonNode.Parse(File.ReadAllText(path))!.AsObject() : new JsonObject();
        }

        public JsonObject Section(string name)
        {
            // A missing section, or one holding a non-object, becomes an empty object in memory;
            // even a read such as ContainsKey can add it, though it reaches disk only on the next
            // Save.
            if (_root[name] is not JsonObject section)
            {
                section = new JsonObject();
                _root[name] = section;
            }
            return section;
        }

        /// <summary>
        /// The whole tree is written on each Save, so every change costs a rewrite of all stored
        /// values.
        /// </summary>
        public void Save() => File.WriteAllText(_path, _root.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
    }

    sealed class FilePreferences : IPreferences
    {
        /// <summary>
        /// One lock per instance guards both the in-memory tree and the file writes, so concurrent
        /// Set calls cannot interleave a save.
        /// </summary>
        readonly object _gate = new();
        readonly JsonFile _file;

        public FilePreferences(string path) => _file = new JsonFile(path);

        /// <summary>
        /// Null and empty shared names both map to the "default" section, so Set("k", v) and
        /// Set("k", v, "") address the same value.
        /// </summary>
        static string SectionName(string? sharedName) => string.IsNullOrEmpty(sharedName) ? "default" : sharedName;

        public bool ContainsKey(string key, string? sharedName = null)
        {
            lock (_gate)
            {
                return _file.Section(SectionName(sharedName)).ContainsKey(key);
            }
        }

        public void Remove(string key, string? sharedName = null)
        {
            lock (_gate)
            {
                _file.Section(SectionName(sharedName)).Remove(key);
                _file.Save();
            }
        }

        public void Clear(string? sharedName = null)
        {
            lock (_gate)
            {
                _file.Section(SectionName(sharedName)).Clear();
                _file.Save();
            }
        }

        public void Set<T>(string key, T value, string? sharedName = null)
        {
            lock (_gate)
            {
                var section = _file.Section(SectionName(sharedName));
                // A null value deletes the key, so a later Get returns the caller's default rather
                // than null.
                if (value is null)
                {
                    section.Remove(key);
                }
                else
                {
                    // Stored with default serializer options; Get must read it back with the same
                    // T for the shape to match.
                    section[key] = JsonSerializer.SerializeToNode(value);
                }
                _file.Save();
            }
        }

        public T Get<T>(string key, T defaultValue, string? sharedName = null)
        {
            lock (_gate)
            {
                // A missing key and a stored JSON null both come back as null here and give the
                // default.
                if (_file.Section(SectionName(sharedName))[key] is not JsonNode node)
                {
                    return defaultValue;
                }
                // A stored value that does not fit T, such as "abc" read as int, yields the
                // default instead of throwing.
                try
                {
                    return node.Deserialize<T>()!;
                }
                catch (JsonException)
                {
                    return defaultValue;
                }
            }
        }
    }

    sealed class FileSecureStorage : ISecureStorage
    {
        readonly object _gate = new();
        readonly JsonFile _file;

        public FileSecureStorage(string path) => _file = new JsonFile(path);

        /// <summary>
        /// All secure values live in the one "values" section, with no shared-name split.
        /// </summary>
        JsonObject Values => _file.Section("values");

        public Task<string?> GetAsync(string key)
        {
            lock (_gate)
            {
                // The result is computed under the lock and handed back as an already completed
                // task; a missing key gives null.
                return Task.FromResult(Values[key]?.GetValue<string>());
            }
        }

        public Task SetAsync(string key, string value)
        {
            lock (_gate)
            {
                Values[key] = value;
                _file.Save();
            }
            return Task.CompletedTask;
        }

        public bool Remove(string key)
        {
            lock (_gate)
            {
                // The file is saved even when nothing was removed; the return value tells whether
                // the key existed.
                var removed = Values.Remove(key);
                _file.Save();
                return removed;
            }
        }

        public void RemoveAll()
        {
            lock (_gate)
            {
                Values.Clear();
                _file.Save();
            }
        }
    }

    /// <summary>The installed app's identity, read from the app's own assembly.</summary>
    sealed class PhoneAppInfo : IAppInfo
    {
        public PhoneAppInfo(Assembly appAssembly)
        {
            var name = appAssembly.GetName();
            PackageName = name.Name!;
            // Falls back to the assembly's simple name when no product attribute is present.
            Name = appAssembly.GetCustomAttribute<AssemblyProductAttribute>()?.Product ?? name.Name!;
            Version = name.Version ?? new Version(1, 0);
            VersionString = Version.ToString(3);
            BuildString = Version.Revision < 0 ? "0" : Version.Revision.ToString();
        }

        public string PackageName { get; }

        public string Name { get; }

        public string VersionString { get; }

        public Version Version { get; }

        public string BuildString { get; }

        public AppTheme RequestedTheme => AppTheme.Light;

        public AppPackagingModel PackagingModel => AppPackagingModel.Packaged;

        public LayoutDirection RequestedLayoutDirection => LayoutDirection.LeftToRight;

        /// <summary>
        /// Intentionally empty: there is no settings screen to show.
        /// </summary>
        public void ShowSettingsUI()
        {
        }
    }

    /// <summary>The app runs as on an Android phone (its platform services are Android's).</summary>
    sealed class PhoneDeviceInfo : IDeviceInfo
    {
        public string Model => "PhoneHost";

        public string Manufacturer => "PhoneHost";

        /// <summary>
        /// Name and version come from the machine running the host, not from a phone.
        /// </summary>
        public string Name => Environment.MachineName;

        public string VersionString => Version.ToString();

        public Version Version => Environment.OSVersion.Version;

        public DevicePlatform Platform => DevicePlatform.Android;

        public DeviceIdiom Idiom => DeviceIdiom.Phone;

        public DeviceType DeviceType => DeviceType.Virtual;
    }

    /// <summary>The 320 by 568 screen the app sizes its window to.</summary>
    sealed class PhoneDeviceDisplay : IDeviceDisplay
    {
        public bool KeepScreenOn { get; set; }

        /// <summary>
        /// Width 320, height 568, density 1, portrait, no rotation, 60 as the refresh rate.
        /// </summary>
        public DisplayInfo MainDisplayInfo { get; } = new DisplayInfo(320, 568, 1, DisplayOrientation.Portrait, DisplayRotation.Rotation0, 60);

        public event EventHandler<DisplayInfoChangedEventArgs>? MainDisplayInfoChanged
        {
            // Handlers are accepted and dropped, since the display never changes and the event is
            // never raised.
            add { }
            remove { }
        }
    }

    sealed class PhoneFileSystem : IFileSystem
    {
        public PhoneFileSystem(string folder)
        {
            // CreateDirectory returns the folder whether or not it already existed, giving its
            // absolute path.
            CacheDirectory = Directory.CreateDirectory(Path.Combine(folder, "cache")).FullName;
            AppDataDirectory = Directory.CreateDirectory(Path.Combine(folder, "appdata")).FullName;
        }

        public string CacheDirectory { get; }

        public string AppDataDirectory { get; }

        // The app's package files are the files beside the app's assemblies.
        public Task<Stream> OpenAppPackageFileAsync(string filename) =>
            Task.FromResult<Stream>(File.OpenRead(Path.Combine(AppContext.BaseDirectory, filename)));

        /// <summary>
        /// Checks the same place OpenAppPackageFileAsync reads, so a true here means that open
        /// finds the file.
        /// </summary>
        public Task<bool> AppPackageFileExistsAsync(string filename) =>
            Task.FromResult(File.Exists(Path.Combine(AppContext.BaseDirectory, filename)));
    }

    sealed class PrintingBrowser(Action<string> notify) : IBrowser
    {
        public Task<bool> OpenAsync(Uri uri, BrowserLaunchOptions options)
        {
            notify($"browser opens {uri}");
            // Reports success to the app though nothing is opened.
            return Task.FromResult(true);
        }
    }

    sealed class PrintingLauncher(Action<string> notify) : ILauncher
    {
        /// <summary>
        /// Every address is reported as openable.
        /// </summary>
        public Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(true);

        public Task<bool> OpenAsync(Uri uri)
        {
            notify($"launcher opens {uri}");
            return Task.FromResult(true);
        }

        public Task<bool> OpenAsync(OpenFileRequest request)
        {
            // A file's ContentType, when not given, asks the platform (which throws here): only its path is printed.
            notify($"launcher opens file {request.File?.FullPath}");
            return Task.FromResult(true);
        }

        /// <summary>
        /// Goes through OpenAsync, so it prints the address and reports success.
        /// </summary>
        public Task<bool> TryOpenAsync(Uri uri) => OpenAsync(uri);
    }

    sealed class PrintingPhoneDialer(Action<string> notify) : IPhoneDialer
    {
        public bool IsSupported => true;

        /// <summary>
        /// The number is printed exactly as the app passed it.
        /// </summary>
        public void Open(string number) => notify($"phone dials {number}");
    }
}
