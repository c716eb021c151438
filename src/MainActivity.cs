/*
 * Main launcher activity. On creation it paints the window white, records in Statics whether
 * system animations are on, asks for notification permission where Android requires it, passes the
 * launching intent to the Firebase messaging plugin, and creates the notification channel that the
 * plugin posts to. Because the launch mode is SingleTop, later intents reach OnNewIntent and take
 * the same path through HandleIntent.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Tasks;
using Android.OS;
using Android.Provider;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using Plugin.Firebase.CloudMessaging;

namespace ElroTor;

[Activity(Theme = "@style/Maui.SplashTheme", MainLauncher = true, LaunchMode = LaunchMode.SingleTop, ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize | ConfigChanges.Density)]
public class MainActivity : MauiAppCompatActivity
{
	protected override void OnCreate(Bundle savedInstanceState)
	{
		base.OnCreate(savedInstanceState);
		
		var colorDrawable = new Android.Graphics.Drawables.ColorDrawable(Android.Graphics.Color.White);
		Window.SetBackgroundDrawable(colorDrawable);
		
		// AnimationEnable is true unless the animator duration scale is zero or below, so a scale
		// of 0.5 keeps animations on.
		Statics.AnimationEnable = AnimationsAreDisabled() == false;
		
		// The runtime permission for posting notifications exists only from Android 13 (Tiramisu),
		// so older versions skip the request.
		if (Build.VERSION.SdkInt >= BuildVersionCodes.Tiramisu && ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.PostNotifications) != Android.Content.PM.Permission.Granted)
		{
			ActivityCompat.RequestPermissions(this, new[] { Android.Manifest.Permission.PostNotifications }, 0);
		}
		
		// The launching intent may come from a tapped notification, so it goes to the messaging
		// plugin on first creation as well.
		HandleIntent(Intent);

		CreateNotificationChannelIfNeeded();
	}
	
	public bool AnimationsAreDisabled()
	{
		// Android rounds to 3 digits corresponding to .NET single(float) precision
		float animationScale = Settings.Global.GetFloat(Application.ContentResolver, Settings.Global.AnimatorDurationScale, 1.0f);
		return animationScale <= 0.0f;
	}
	
	protected override void OnNewIntent(Intent? intent)
	{
		base.OnNewIntent(intent);
		HandleIntent(intent);
	}

	static void HandleIntent(Intent? intent)
	{
		FirebaseCloudMessagingImplementation.OnNewIntent(intent);
	}
	
	void CreateNotificationChannelIfNeeded()
	{
		CreateNotificationChannel();
	}
	
	void CreateNotificationChannel()
	{
		var channelName = "General";
		// The channel id is derived from the package name, and the same string is handed to the
		// plugin below so its notifications land in this channel.
		var channel = new NotificationChannel($"{PackageName}.general", channelName, NotificationImportance.Default);
		((NotificationManager)GetSystemService(NotificationService)!).CreateNotificationChannel(channel);

		FirebaseCloudMessagingImplementation.ChannelId = $"{PackageName}.general";
		FirebaseCloudMessagingImplementation.SmallIconRef = 2131165429;
	}
}
