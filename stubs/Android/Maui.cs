// Stands in for MAUI's Android layer (Microsoft.Maui on net10.0-android and Controls.Compatibility):
// MauiApplication, MauiAppCompatActivity, Platform.CurrentActivity, HideKeyboard, the Android lifecycle
// events and Color.ToAndroid().
using Android.OS;
using Android.Runtime;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.LifecycleEvents;

namespace Microsoft.Maui
{
	/// <summary>The Android application: <see cref="OnCreate"/> builds the MauiApp and resolves the app's IApplication.</summary>
	public abstract class MauiApplication : global::Android.App.Application, IPlatformApplication
	{
		protected MauiApplication(IntPtr handle, JniHandleOwnership ownership) : base(handle, ownership)
		{
			Current = this;
			IPlatformApplication.Current = this;
		}

		public static MauiApplication Current { get; private set; }
		public IServiceProvider Services { get; protected set; }
		public IApplication Application { get; protected set; }
		protected abstract MauiApp CreateMauiApp();

		public override void OnCreate()
		{
			Services = CreateMauiApp().Services;
			Application = Services.GetRequiredService<IApplication>();
			base.OnCreate();
		}
	}

	/// <summary>The activity: its OnCreate raises the AndroidLifecycle.OnCreate events registered with AddAndroid.</summary>
	public class MauiAppCompatActivity : global::Android.App.Activity
	{
		/// <summary>
		/// Only the registered OnCreate lifecycle events run here; MAUI's activity also creates the
		/// window and sets up its content.
		/// </summary>
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			var events = IPlatformApplication.Current?.Services?.GetService<ILifecycleEventService>();
			events?.InvokeEvents<AndroidLifecycle.OnCreate>(nameof(AndroidLifecycle.OnCreate), del => del(this, savedInstanceState));
		}
	}
}

namespace Microsoft.Maui.ApplicationModel
{
	public static class PlatformActivityExtensions
	{
		extension(Platform)
		{
			/// <summary>The activity created last.</summary>
			public static global::Android.App.Activity CurrentActivity => global::Android.App.Activity.Current;
		}
	}
}

namespace Microsoft.Maui.Platform
{
	public static class ContextExtensions
	{
		/// <summary>Hides the soft keyboard shown for the focused view: it loses focus.</summary>
		public static bool HideKeyboard(this global::Android.Content.Context self, global::Android.Views.View view)
		{
			// Only focus is cleared here; MAUI's HideKeyboard asks the input method manager to
			// hide the soft keyboard.
			if (view == null || self is not global::Android.App.Activity a || a.CurrentFocus != view) return false;
			a.CurrentFocus = null;
			return true;
		}
	}
}

namespace Microsoft.Maui.LifecycleEvents
{
	public static class AndroidLifecycle
	{
		public delegate void OnCreate(global::Android.App.Activity activity, Bundle savedInstanceState);
	}

	public interface IAndroidLifecycleBuilder : ILifecycleBuilder { }

	public static class AndroidLifecycleExtensions
	{
		public static ILifecycleBuilder AddAndroid(this ILifecycleBuilder builder, Action<IAndroidLifecycleBuilder> configureDelegate)
		{
			configureDelegate?.Invoke(new AndroidBuilder(builder));
			return builder;
		}

		sealed class AndroidBuilder(ILifecycleBuilder builder) : IAndroidLifecycleBuilder
		{
			public void AddEvent<TDelegate>(string eventName, TDelegate action) where TDelegate : Delegate => builder.AddEvent(eventName, action);
		}
	}

	public static class AndroidLifecycleBuilderExtensions
	{
		public static IAndroidLifecycleBuilder OnCreate(this IAndroidLifecycleBuilder lifecycle, AndroidLifecycle.OnCreate del)
		{
			lifecycle.AddEvent(nameof(AndroidLifecycle.OnCreate), del);
			return lifecycle;
		}
	}
}

namespace Microsoft.Maui.Controls.Compatibility.Platform.Android
{
	public static class ColorExtensions
	{
		public static global::Android.Graphics.Color ToAndroid(this Microsoft.Maui.Graphics.Color self) =>
			new((byte)(255 * self.Red), (byte)(255 * self.Green), (byte)(255 * self.Blue), (byte)(255 * self.Alpha));
	}
}
