// Stand-in for Plugin.Firebase (CloudMessaging, Crashlytics, Core): the device token and the two push-notification events,
// which the device raises through FirebaseCloudMessagingImplementation.RaiseNotificationReceived / RaiseNotificationTapped.
using Plugin.Firebase.CloudMessaging.EventArgs;

namespace Firebase
{
	/// <summary>Anchors the namespace (from the Firebase bindings), which the app imports without using anything from it.</summary>
	public static class FirebaseNamespace { }
}

namespace Plugin.Firebase.Core.Platforms.Android
{
	public static class CrossFirebase
	{
		/// <summary>Takes the Android activity (typed object so this stand-in needs no Android one). Nothing to set up here.</summary>
		public static void Initialize(object activity) { }
	}
}

namespace Plugin.Firebase.Crashlytics
{
	public interface IFirebaseCrashlytics
	{
		void SetCrashlyticsCollectionEnabled(bool enabled);
	}

	public static class CrossFirebaseCrashlytics
	{
		public static IFirebaseCrashlytics Current { get; } = new FirebaseCrashlyticsImplementation();
	}

	public sealed class FirebaseCrashlyticsImplementation : IFirebaseCrashlytics
	{
		public bool IsCollectionEnabled { get; private set; } = true;
		public void SetCrashlyticsCollectionEnabled(bool enabled) => IsCollectionEnabled = enabled;
	}
}

namespace Plugin.Firebase.CloudMessaging
{
	public sealed class FCMNotification
	{
		public string Title { get; init; }
		public string Body { get; init; }
		public IDictionary<string, string> Data { get; init; } = new Dictionary<string, string>();
	}

	public interface IFirebaseCloudMessaging
	{
		event EventHandler<FCMNotificationReceivedEventArgs> NotificationReceived;
		event EventHandler<FCMNotificationTappedEventArgs> NotificationTapped;
		Task CheckIfValidAsync();
		Task<string> GetTokenAsync();
	}

	public static class CrossFirebaseCloudMessaging
	{
		public static IFirebaseCloudMessaging Current => FirebaseCloudMessagingImplementation.Instance;
	}

	/// <summary>The messaging client. The device delivers pushes with the static Raise* methods.</summary>
	public sealed class FirebaseCloudMessagingImplementation : IFirebaseCloudMessaging
	{
		internal static readonly FirebaseCloudMessagingImplementation Instance = new();
		static readonly string token = Guid.NewGuid().ToString("N");

		public static string ChannelId { get; set; }
		public static int SmallIconRef { private get; set; }

		public event EventHandler<FCMNotificationReceivedEventArgs> NotificationReceived;
		public event EventHandler<FCMNotificationTappedEventArgs> NotificationTapped;

		public Task CheckIfValidAsync() => Task.CompletedTask;

		/// <summary>This install's device token (one per process).</summary>
		public Task<string> GetTokenAsync() => Task.FromResult(token);

		/// <summary>Takes the Android intent; taps on notifications reach the app through RaiseNotificationTapped here.</summary>
		public static void OnNewIntent(object intent) { }

		/// <summary>Device hook: the app's process ends, and the handlers its code added go with it.</summary>
		public static void Restart() => (Instance.NotificationReceived, Instance.NotificationTapped) = (null, null);

		/// <summary>Device hook: how many handlers the app's code has on NotificationReceived now.</summary>
		public static int ReceivedHandlers => Instance.NotificationReceived?.GetInvocationList().Length ?? 0;

		/// <summary>Device hook: a push notification arrives while the app runs.</summary>
		public static void RaiseNotificationReceived(FCMNotification notification) =>
			Instance.NotificationReceived?.Invoke(Instance, new FCMNotificationReceivedEventArgs(notification));

		/// <summary>Device hook: the user taps a push notification.</summary>
		public static void RaiseNotificationTapped(FCMNotification notification) =>
			Instance.NotificationTapped?.Invoke(Instance, new FCMNotificationTappedEventArgs(notification));
	}
}

namespace Plugin.Firebase.CloudMessaging.EventArgs
{
	public sealed class FCMNotificationReceivedEventArgs(FCMNotification notification) : System.EventArgs
	{
		public FCMNotification Notification { get; } = notification;
	}

	public sealed class FCMNotificationTappedEventArgs(FCMNotification notification) : System.EventArgs
	{
		public FCMNotification Notification { get; } = notification;
	}
}
