// Stands in for the phone (an Android device and its host): starting the app as Android does (application, window,
// activity, lifecycle, to the background and back), the popups that Mopups draws on top, toasts, and push notifications
// arriving or tapped.
using Android.Runtime;
using Mopups.Services;
using Plugin.Firebase.CloudMessaging;

namespace ElroTor.Device;

public sealed partial class Phone
{
	MainActivity activity;

	IEnumerable<Page> Popups() => MopupService.Instance.PopupStack;
	void PopPopup() => MopupService.Instance.PopAsync();

	/// <summary>Starts the app: Android creates MainApplication (its base builds the MauiApp and resolves the App), the app is
	/// pointed at the back end (ELROTOR_API) as its developer-mode choice does, then MainActivity, the window and the window's
	/// lifecycle (which runs the App's OnStart). Returns with the first screen up.</summary>
	public Phone Start()
	{
		CommunityToolkit.Maui.Alerts.Toast.Shown += Toast;
		ui.Run(() =>
		{
			MopupService.Instance.PopAllAsync();
			FirebaseCloudMessagingImplementation.Restart();
			var android = new MainApplication(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
			android.OnCreate();
			Statics.ApiAddress = Environment.GetEnvironmentVariable("ELROTOR_API") is { Length: > 0 } api ? api : "http://127.0.0.1:5080/api/";
			// On Android the activity is current before its base OnCreate builds the window; its own OnCreate needs no window.
			activity = new MainActivity();
			activity.PerformCreate(null);
			CreateWindow((Application)android.Application, android.Services);
			((IWindow)Window).Created();
			((IWindow)Window).Activated();
		});
		Sync();
		return this;
	}

	/// <summary>`resume`: the user leaves the app (home button) and comes back to it; Android stops and restarts the activity.</summary>
	void Resume()
	{
		var window = (IWindow)Window;
		window.Deactivated();
		window.Stopped();
		window.Resumed();
		window.Activated();
	}

	/// <summary>`notify [tap] key=value...`: a push notification arrives (or the user taps it in the notification shade).
	/// title and body are the notification's; other keys are its data. A value runs up to the next key=.</summary>
	void Notify(string args)
	{
		bool tap = args.StartsWith("tap ") || args == "tap";
		var data = new Dictionary<string, string>();
		string key = null;
		foreach (var word in (tap ? args[3..] : args).Split(' ', StringSplitOptions.RemoveEmptyEntries))
		{
			int eq = word.IndexOf('=');
			if (eq > 0) data[key = word[..eq]] = word[(eq + 1)..];
			else if (key != null) data[key] += " " + word;
		}
		var notification = new FCMNotification { Title = data.Remove("title", out var t) ? t : null, Body = data.Remove("body", out var b) ? b : null, Data = data };
		ui.Run(() =>
		{
			if (!tap) { FirebaseCloudMessagingImplementation.RaiseNotificationReceived(notification); return; }
			activity?.PerformNewIntent(new Android.Content.Intent());
			FirebaseCloudMessagingImplementation.RaiseNotificationTapped(notification);
		});
	}

	partial void Stopping()
	{
		CommunityToolkit.Maui.Alerts.Toast.Shown -= Toast;
		ui.Run(() => MopupService.Instance.PopAllAsync());
	}
}
