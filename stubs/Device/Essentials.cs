// Stands in for the phone (an Android device and its host): the device services behind MAUI's Essentials,
// which have no implementation on plain net10.0. Installed by Phone through the internal SetDefault/SetCurrent.
using System.Reflection;
using System.Text.Json;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;

namespace ElroTor.Device;

/// <summary>The device services the app calls; what leaves the app (opened, shared, copied, mailed) is kept in <see cref="Outside"/>.</summary>
sealed class Essentials : IPreferences, IAppInfo, IConnectivity, IBattery, IFileSystem, ILauncher, IBrowser, IShare, IClipboard,
	IHapticFeedback, IDeviceDisplay, IDeviceInfo, IEmail, ISecureStorage
{
	readonly string dataDir, prefsFile, secureFile;
	readonly Dictionary<string, Dictionary<string, string>> prefs;
	readonly Dictionary<string, string> secure;
	public readonly List<string> Outside = new();
	string clip;

	public Essentials(string dataDir)
	{
		this.dataDir = dataDir;
		Directory.CreateDirectory(CacheDirectory);
		Directory.CreateDirectory(AppDataDirectory);
		prefsFile = Path.Combine(dataDir, "preferences.json");
		prefs = File.Exists(prefsFile) ? JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(prefsFile)) : new();
		secureFile = Path.Combine(dataDir, "securestorage.json");
		secure = File.Exists(secureFile) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(secureFile)) : new();
	}

	public void Install()
	{
		foreach (var type in new[] { typeof(Preferences), typeof(AppInfo), typeof(Connectivity), typeof(Battery), typeof(FileSystem), typeof(Launcher),
			typeof(Browser), typeof(Share), typeof(Clipboard), typeof(HapticFeedback), typeof(DeviceDisplay), typeof(DeviceInfo), typeof(Email), typeof(SecureStorage) })
			(type.GetMethod("SetDefault", BindingFlags.Static | BindingFlags.NonPublic) ?? type.GetMethod("SetCurrent", BindingFlags.Static | BindingFlags.NonPublic)).Invoke(null, new object[] { this });
	}

	public Action<string> Recorded;
	void Record(string what) { lock (Outside) Outside.Add(what); Recorded?.Invoke(what); }

	// Preferences: one JSON file in the data folder, so a saved login survives a restart.
	Dictionary<string, string> Shared(string name) { lock (prefs) return prefs.TryGetValue(name ?? "", out var d) ? d : prefs[name ?? ""] = new(); }
	/// <summary>
	/// Each change rewrites the whole preferences file, where MAUI on Android keeps preferences in
	/// the platform's SharedPreferences.
	/// </summary>
	void Save() { lock (prefs) File.WriteAllText(prefsFile, JsonSerializer.Serialize(prefs)); }
	public bool ContainsKey(string key, string sharedName = null) { lock (prefs) return Shared(sharedName).ContainsKey(key); }
	public void Remove(string key, string sharedName = null) { lock (prefs) Shared(sharedName).Remove(key); Save(); }
	public void Clear(string sharedName = null) { lock (prefs) Shared(sharedName).Clear(); Save(); }
	public void Set<T>(string key, T value, string sharedName = null)
	{
		lock (prefs)
		{
			if (value is null) Shared(sharedName).Remove(key);
			else Shared(sharedName)[key] = value is DateTime dt ? dt.ToBinary().ToString() : value is DateTimeOffset dto ? dto.ToString("O") : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
		}
		Save();
	}
	public T Get<T>(string key, T defaultValue, string sharedName = null)
	{
		string s;
		lock (prefs) if (!Shared(sharedName).TryGetValue(key, out s)) return defaultValue;
		object v = typeof(T) == typeof(DateTime) ? DateTime.FromBinary(long.Parse(s)) : typeof(T) == typeof(DateTimeOffset) ? DateTimeOffset.Parse(s)
			: Convert.ChangeType(s, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
		return (T)v;
	}

	// SecureStorage: the phone's Keystore-backed store, kept apart from the preferences in a file of its own.
	void SaveSecure() { lock (secure) File.WriteAllText(secureFile, JsonSerializer.Serialize(secure)); }
	/// <summary>
	/// Keys and values sit as plain JSON in securestorage.json, where MAUI on Android encrypts them
	/// with a key held in the Android Keystore.
	/// </summary>
	public Task<string> GetAsync(string key) { lock (secure) return Task.FromResult(secure.GetValueOrDefault(key)); }
	public Task SetAsync(string key, string value) { lock (secure) secure[key] = value; SaveSecure(); return Task.CompletedTask; }
	bool ISecureStorage.Remove(string key) { bool removed; lock (secure) removed = secure.Remove(key); SaveSecure(); return removed; }
	public void RemoveAll() { lock (secure) secure.Clear(); SaveSecure(); }

	// AppInfo: the package name decides which gym the app is for.
	public string PackageName { get; } = Environment.GetEnvironmentVariable("ELROTOR_PACKAGE") is { Length: > 0 } p ? p : "com.ralnolix.elrotor";
	public string Name => "ElroTor";
	public string VersionString => "1.0.0";
	public Version Version => new(1, 0, 0);
	public string BuildString => "1";
	public void ShowSettingsUI() => Record("settings: " + PackageName);
	public AppTheme RequestedTheme => AppTheme.Light;
	public AppPackagingModel PackagingModel => AppPackagingModel.Packaged;
	public LayoutDirection RequestedLayoutDirection => LayoutDirection.LeftToRight;

	// Connectivity, battery, display, device: a phone on Wi-Fi (which `network off|on` switches), charged, 1080x2340.
	public NetworkAccess NetworkAccess { get; private set; } = NetworkAccess.Internet;
	public IEnumerable<ConnectionProfile> ConnectionProfiles => NetworkAccess == NetworkAccess.Internet ? new[] { ConnectionProfile.WiFi } : Array.Empty<ConnectionProfile>();
	public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;
	public void Network(bool on)
	{
		NetworkAccess = on ? NetworkAccess.Internet : NetworkAccess.None;
		ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs(NetworkAccess, ConnectionProfiles));
	}
	public double ChargeLevel => 0.8;
	public BatteryState State => BatteryState.Discharging;
	public BatteryPowerSource PowerSource => BatteryPowerSource.Battery;
	public EnergySaverStatus EnergySaverStatus => EnergySaverStatus.Off;
	/// <summary>
	/// These events drop their handlers, so they never fire, while MAUI raises them when the
	/// battery, energy saver or display changes.
	/// </summary>
	public event EventHandler<BatteryInfoChangedEventArgs> BatteryInfoChanged { add { } remove { } }
	public event EventHandler<EnergySaverStatusChangedEventArgs> EnergySaverStatusChanged { add { } remove { } }
	public bool KeepScreenOn { get; set; }
	public DisplayInfo MainDisplayInfo => new(1080, 2340, 2.75, DisplayOrientation.Portrait, DisplayRotation.Rotation0, 60);
	public event EventHandler<DisplayInfoChangedEventArgs> MainDisplayInfoChanged { add { } remove { } }
	public string Model => "Phone";
	public string Manufacturer => "ElroTor.Device";
	string IDeviceInfo.Name => "Phone";
	string IDeviceInfo.VersionString => "14";
	Version IDeviceInfo.Version => new(14, 0);
	public DevicePlatform Platform => DevicePlatform.Android;
	public DeviceIdiom Idiom => DeviceIdiom.Phone;
	public DeviceType DeviceType => DeviceType.Physical;
	public bool IsSupported => true;
	/// <summary>
	/// Does nothing here, where MAUI on Android makes the device vibrate.
	/// </summary>
	public void Perform(HapticFeedbackType type) { }

	// Files: the app's folders are in the data folder.
	public string CacheDirectory => Path.Combine(dataDir, "cache");
	public string AppDataDirectory => Path.Combine(dataDir, "files");
	public Task<Stream> OpenAppPackageFileAsync(string filename) => Task.FromResult<Stream>(File.OpenRead(Path.Combine(AppContext.BaseDirectory, filename)));
	public Task<bool> AppPackageFileExistsAsync(string filename) => Task.FromResult(File.Exists(Path.Combine(AppContext.BaseDirectory, filename)));

	// What leaves the app: other apps opened, text shared or copied.
	public Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(true);
	/// <summary>
	/// CanOpenAsync answers true for any URI, unlike MAUI, which asks Android whether an app can
	/// handle it; opening, browsing, sharing and mail only add a line to Outside and always report
	/// success.
	/// </summary>
	public Task<bool> OpenAsync(Uri uri) { Record("opened: " + uri); return Task.FromResult(true); }
	public Task<bool> OpenAsync(OpenFileRequest request) { Record("opened file: " + request.File?.FullPath); return Task.FromResult(true); }
	public Task<bool> TryOpenAsync(Uri uri) => OpenAsync(uri);
	public Task<bool> OpenAsync(Uri uri, BrowserLaunchOptions options) { Record("browser: " + uri); return Task.FromResult(true); }
	public Task RequestAsync(ShareTextRequest request) { Record("shared: " + string.Join(" ", new[] { request.Title, request.Subject, request.Text, request.Uri }.Where(s => !string.IsNullOrEmpty(s)))); return Task.CompletedTask; }
	public Task RequestAsync(ShareFileRequest request) { Record("shared file: " + request.File?.FullPath); return Task.CompletedTask; }
	public Task RequestAsync(ShareMultipleFilesRequest request) { Record("shared files: " + string.Join(", ", request.Files.Select(f => f.FullPath))); return Task.CompletedTask; }
	public bool IsComposeSupported => true;
	public Task ComposeAsync(EmailMessage message)
	{
		var mail = string.Join(" ", new[] { string.Join(", ", message?.To ?? new()), message?.Subject, message?.Body }.Where(s => !string.IsNullOrEmpty(s)));
		Record("mail: " + (mail.Length > 0 ? mail : "new message"));
		return Task.CompletedTask;
	}
	public bool HasText => clip != null;
	public Task SetTextAsync(string text) { clip = text; Record("copied: " + text); return Task.CompletedTask; }
	public Task<string> GetTextAsync() => Task.FromResult(clip);
	/// <summary>
	/// Setting text never raises this event here, though MAUI raises it when the clipboard content
	/// changes.
	/// </summary>
	public event EventHandler<EventArgs> ClipboardContentChanged { add { } remove { } }
}
