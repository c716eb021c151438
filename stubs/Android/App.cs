// Stands in for Android.App (Mono.Android): the application object, activities, their manifest attributes
// and the notification manager, which keeps the channels the app creates.
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Android.App;

[AttributeUsage(AttributeTargets.Class)]
public sealed class ActivityAttribute : Attribute
{
	public string Theme { get; set; }
	public bool MainLauncher { get; set; }
	public Content.PM.LaunchMode LaunchMode { get; set; }
	public Content.PM.ScreenOrientation ScreenOrientation { get; set; }
	public Content.PM.ConfigChanges ConfigurationChanges { get; set; }
}

[AttributeUsage(AttributeTargets.Class)]
public sealed class ApplicationAttribute : Attribute { }

/// <summary>The app's process-wide context. The last one created is <see cref="Context"/>.</summary>
public class Application : Context
{
	static Application current;
	public Application() => current = this;
	protected Application(IntPtr javaReference, JniHandleOwnership transfer) : this() { }
	public static Context Context => current ?? new Application();
	public virtual void OnCreate() { }
}

public class Activity : Context
{
	public Activity() => Application = (Application)Application.Context;
	public Application Application { get; }
	public Views.Window Window { get; } = new();
	public Intent Intent { get; set; } = new();
	public Views.View CurrentFocus { get; set; }
	internal static Activity Current;

	/// <summary>What the system does to start the activity: runs <see cref="OnCreate"/>.</summary>
	public void PerformCreate(Bundle savedInstanceState) => OnCreate(savedInstanceState);
	/// <summary>What the system does when an intent (a notification tap) reaches the running activity.</summary>
	public void PerformNewIntent(Intent intent) => OnNewIntent(intent);
	protected virtual void OnCreate(Bundle savedInstanceState) => Current = this;
	protected virtual void OnNewIntent(Intent intent) { }
}

public enum NotificationImportance { None = 0, Min = 1, Low = 2, Default = 3, High = 4, Max = 5 }

public class NotificationChannel(string id, string name, NotificationImportance importance)
{
	public string Id { get; } = id;
	public string Name { get; set; } = name;
	public NotificationImportance Importance { get; } = importance;
}

public class NotificationManager
{
	readonly Dictionary<string, NotificationChannel> channels = new();
	internal NotificationManager() { }
	public IList<NotificationChannel> NotificationChannels => channels.Values.ToList();
	public NotificationChannel GetNotificationChannel(string channelId) => channels.GetValueOrDefault(channelId);
	/// <summary>Creating a channel whose id exists only renames it, as on Android.</summary>
	public void CreateNotificationChannel(NotificationChannel channel)
	{
		if (channels.TryGetValue(channel.Id, out var old)) old.Name = channel.Name;
		else channels[channel.Id] = channel;
	}
	/// <summary>From Android 13 posting needs the POST_NOTIFICATIONS runtime permission.</summary>
	public bool AreNotificationsEnabled() => Build.VERSION.SdkInt < BuildVersionCodes.Tiramisu
		|| Application.Context.CheckSelfPermission(Manifest.Permission.PostNotifications) == Content.PM.Permission.Granted;
}
