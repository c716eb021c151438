// Stands in for AndroidX.Core (Xamarin.AndroidX.Core): permission checks and requests, and the notification
// manager compat wrapper.
using Android.App;
using Android.Content;

namespace AndroidX.Core.Content
{
	public static class ContextCompat
	{
		public static Android.Content.PM.Permission CheckSelfPermission(Context context, string permission) => context.CheckSelfPermission(permission);
	}
}

namespace AndroidX.Core.App
{
	public static class ActivityCompat
	{
		/// <summary>The user allows every permission asked for.</summary>
		public static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
		{
			foreach (var p in permissions) Context.Grant(p);
		}
	}

	public class NotificationManagerCompat
	{
		readonly NotificationManager manager;
		NotificationManagerCompat(NotificationManager manager) => this.manager = manager;
		public static NotificationManagerCompat From(Context context) => new((NotificationManager)context.GetSystemService(Context.NotificationService));
		public bool AreNotificationsEnabled() => manager.AreNotificationsEnabled();
	}
}
